/*
 * Loads as a BepInEx plugin for Rain World and hooks MoreSlugcats code once mods initialize. Gate
 * robot and OE locks become one-karma gates, in both the gate's requirements and its glyphs. The
 * OE, LC and HR regions are added to every character's optional regions. Two final-room scripts
 * are filtered by character. The HR guard trigger is rewritten so that any character but Saint
 * sets off a combat arena instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BepInEx;
using UnityEngine;
using MoreSlugcats;
using MonoMod;
using MonoMod.Cil;
using Mono.Cecil.Cil;
using BepInEx.Logging;
using RWCustom;

namespace OpenTheGates
{
    public static class PluginInfo
    {
        /// <summary>
        /// A unique handle that identifies this plugin.
        /// </summary>
        public const string PLUGIN_GUID = "OpenTheGates";

        /// <summary>
        /// The name of our plugin, this should be descriptive and simple
        /// </summary>
        public const string PLUGIN_NAME = "OpenTheGates";

        /// <summary>
        /// Simple version checker using standard major.minor.build versioning strategy.
        ///     When major: Rewrote the plugin or added a major feature that could impact existing savegames/achievements.
        ///     When minor: major bugfix or added new feature
        ///     When build: bugfix or tuned settings
        /// </summary>
        public const string PLUGIN_VERSION = "1.0.0";
    }

    /// <summary>
    /// Only the mod-init hook is set up on enable; all other hooks are installed lazily from it.
    /// </summary>
    [BepInPlugin(PluginInfo.PLUGIN_GUID, PluginInfo.PLUGIN_NAME, PluginInfo.PLUGIN_VERSION)]
    public class Plugin : BaseUnityPlugin
    {
        /// <summary>
        /// Set after the first successful hook install, so later OnModsInit calls don't register
        /// every hook a second time.
        /// </summary>
        bool IsInit;
        private void OnEnable()
        {
            On.RainWorld.OnModsInit += RainWorld_OnOnModsInit;
        }
        private void RainWorld_OnOnModsInit(On.RainWorld.orig_OnModsInit orig, RainWorld self)
        {
            // The game's own mod initialization runs first, before this plugin adds its hooks.
            orig(self);

            try
            {
                if (IsInit) return;
                IsInit = true;

                On.GateKarmaGlyph.ctor += GateKarmaGlyph_ctor;
                On.RegionGate.customKarmaGateRequirements += RegionGate_customKarmaGateRequirements;
                On.MoreSlugcats.MSCRoomSpecificScript.AddRoomSpecificScript += MSCRoomSpecificScript_AddRoomSpecificScript;
                On.SlugcatStats.getSlugcatOptionalRegions += SlugcatStats_getSlugcatOptionalRegions;
                IL.MoreSlugcats.HRGuardManager.Update += HRGuardManager_Update;

                Debug.Log("Plugin " + PluginInfo.PLUGIN_NAME + " is loaded!");
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                // The error is logged through the plugin's logger and then rethrown, so a failed
                // install is still seen by the caller.
                throw;
            }
        }

        private void HRGuardManager_Update(ILContext il)
        {
            var c = new ILCursor(il);

            // Targets the first read of Room.readyForAI in the update; if none is found, the
            // method is left unpatched.
            if (!c.TryGotoNext(
                    MoveType.Before,
                    i => i.MatchCallOrCallvirt<Room>("get_readyForAI")
                    )) return;
            c.MoveAfterLabels();

            // Removing the call leaves the Room it would have used on the stack, which becomes the
            // delegate's first argument, and ldarg.0 supplies the manager as the second.
            c.Remove();
            c.Emit(OpCodes.Ldarg_0);
            c.EmitDelegate((Room room, HRGuardManager self) =>
            {
                if (room.readyForAI)
                {
                    // For any character but Saint, a ready room triggers the arena once, guarded
                    // by triggered, and the original code then sees false. For Saint, or an
                    // unready room, it sees the real value.
                    if (room.game.StoryCharacter != MoreSlugcats.MoreSlugcatsEnums.SlugcatStatsName.Saint)
                    {
                        if (!self.triggered)
                        {
                            room.TriggerCombatArena();
                            self.triggered = true;
                            room.PlaySound(MoreSlugcats.MoreSlugcatsEnums.MSCSoundID.Chain_Lock, 0f, 1f, UnityEngine.Random.value * 0.5f + 0.8f);
                        }

                        return false;
                    }
                    else
                        return room.readyForAI;
                }
                else
                    return room.readyForAI;
            });
        }

        private string Region_GetProperRegionAcronym(On.Region.orig_GetProperRegionAcronym orig, SlugcatStats.Name character, string baseAcronym)
        {
            if (character == MoreSlugcats.MoreSlugcatsEnums.SlugcatStatsName.Saint && baseAcronym == "CL")
            {
            }
            return orig(character, baseAcronym);
        }

        private string[] SlugcatStats_getSlugcatOptionalRegions(On.SlugcatStats.orig_getSlugcatOptionalRegions orig, SlugcatStats.Name character)
        {
            // Copies the original array so entries can be appended. Each added region is checked
            // first, so a character that already lists OE, LC or HR keeps one copy, and new ones
            // go at the end.
            List<string> list = new List<string>(orig(character));

            if (!list.Contains("OE"))
            {
                list.Add("OE");
            }
            if (!list.Contains("LC"))
            {
                list.Add("LC");
            }
            if (!list.Contains("HR"))
            {
                list.Add("HR");
            }

            return list.ToArray();
        }

        private void MSCRoomSpecificScript_AddRoomSpecificScript(On.MoreSlugcats.MSCRoomSpecificScript.orig_AddRoomSpecificScript orig, Room room)
        {
            if(room.abstractRoom.name == "OE_FINAL03")
            {
                // && binds tighter than ||, so the original script runs only in a story session as
                // Gourmand, Yellow or White; any other session returns before GetStorySession is
                // read.
                if (!room.game.IsStorySession || room.game.GetStorySession.saveState.saveStateNumber != MoreSlugcats.MoreSlugcatsEnums.SlugcatStatsName.Gourmand
                && room.game.GetStorySession.saveState.saveStateNumber != SlugcatStats.Name.Yellow
                && room.game.GetStorySession.saveState.saveStateNumber != SlugcatStats.Name.White)
                {
                    return;
                }
            }
            else if (room.abstractRoom.name == "LC_FINAL")
            {
                // In a story session as any character but Artificer, the train-lizard spawner
                // replaces the room's own script, and orig is skipped.
                if (room.game.IsStorySession && room.game.GetStorySession.saveState.saveStateNumber != MoreSlugcats.MoreSlugcatsEnums.SlugcatStatsName.Artificer)
                {
                    room.AddObject(new LC_TrainLizard(room));
                    return;
                }
            }
            orig(room);
        }


        private void RegionGate_customKarmaGateRequirements(On.RegionGate.orig_customKarmaGateRequirements orig, RegionGate self)
        {
            // The game sets its custom requirements first, so these replacements override them on
            // both sides, index 0 and 1.
            orig(self);
            if (self.karmaRequirements[0] == MoreSlugcats.MoreSlugcatsEnums.GateRequirement.RoboLock || self.karmaRequirements[0] == MoreSlugcats.MoreSlugcatsEnums.GateRequirement.OELock)
            {
                self.karmaRequirements[0] = RegionGate.GateRequirement.OneKarma;
            }
            if (self.karmaRequirements[1] == MoreSlugcats.MoreSlugcatsEnums.GateRequirement.RoboLock || self.karmaRequirements[1] == MoreSlugcats.MoreSlugcatsEnums.GateRequirement.OELock)
            {
                self.karmaRequirements[1] = RegionGate.GateRequirement.OneKarma;
            }
        }

        private void GateKarmaGlyph_ctor(On.GateKarmaGlyph.orig_ctor orig, GateKarmaGlyph self, bool side, RegionGate gate, RegionGate.GateRequirement requirement)
        {
            orig(self, side, gate, requirement);
            // The glyph shows the requirement it was built with, so it is rewritten here to match
            // the gate. Unlike the gate hook, this is done only when MoreSlugcats is active.
            if (ModManager.MSC && (requirement == MoreSlugcats.MoreSlugcatsEnums.GateRequirement.RoboLock || requirement == MoreSlugcats.MoreSlugcatsEnums.GateRequirement.OELock))
            {
                self.requirement = RegionGate.GateRequirement.OneKarma;
            }
        }

        /// <summary>
        /// Spawns one train lizard into the room it was made for, on its first update.
        /// </summary>
        public class LC_TrainLizard : UpdatableAndDeletable
        {
            public LC_TrainLizard(Room room)
            {
                this.room = room;
            }

            /// <summary>
            /// Stays true after the first update, so later updates add no more lizards.
            /// </summary>
            private bool spawned = false;

            public override void Update(bool eu)
            {
                base.Update(eu);
                if (!spawned)
                {
                    spawned = true;

                    // A fixed tile position in this room, with no abstract node.
                    WorldCoordinate sPos = new WorldCoordinate
                    (
                        room.abstractRoom.index,
                        135,
                        27,
                        -1
                    );

                    AbstractCreature absCrit = new AbstractCreature(room.world, StaticWorld.GetCreatureTemplate(MoreSlugcats.MoreSlugcatsEnums.CreatureTemplateType.TrainLizard), null, sPos, room.game.GetNewID());
                    // The creature is added to the room's abstract entities and then realized at
                    // once, so it appears while the player is there.
                    absCrit.ignoreCycle = true;
                    room.abstractRoom.AddEntity(absCrit);
                    absCrit.RealizeInRoom();
                }
            }
        }
    }
}
