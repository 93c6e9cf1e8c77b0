// Stand-in for MMHOOK, the hook classes that MonoMod's HookGen makes from the game.
using System;
using MonoMod.Cil;
using MonoMod.RuntimeDetour.HookGen;

namespace On
{
    public static class RainWorld
    {
        public delegate void orig_OnModsInit(global::RainWorld self);
        /// <summary>
        /// On hooks here are plain static fields, unlike MMHOOK's events, so assigning one replaces
        /// any earlier hook rather than adding another.
        /// </summary>
        public static Action<orig_OnModsInit, global::RainWorld> OnModsInit;
    }

    public static class GateKarmaGlyph
    {
        public delegate void orig_ctor(global::GateKarmaGlyph self, bool side, global::RegionGate gate, global::RegionGate.GateRequirement requirement);
        public static Action<orig_ctor, global::GateKarmaGlyph, bool, global::RegionGate, global::RegionGate.GateRequirement> ctor;
    }

    public static class RegionGate
    {
        public delegate void orig_customKarmaGateRequirements(global::RegionGate self);
        public static Action<orig_customKarmaGateRequirements, global::RegionGate> customKarmaGateRequirements;
    }

    public static class SlugcatStats
    {
        public delegate string[] orig_getSlugcatOptionalRegions(global::SlugcatStats.Name i);
        public static Func<orig_getSlugcatOptionalRegions, global::SlugcatStats.Name, string[]> getSlugcatOptionalRegions;
    }

    public static class Region
    {
        public delegate string orig_GetProperRegionAcronym(global::SlugcatStats.Name character, string baseAcronym);
    }
}

namespace On.MoreSlugcats
{
    public static class MSCRoomSpecificScript
    {
        public delegate void orig_AddRoomSpecificScript(Room room);
        public static Action<orig_AddRoomSpecificScript, Room> AddRoomSpecificScript;
    }
}

namespace IL.MoreSlugcats
{
    public static class HRGuardManager
    {
        public static event ILContext.Manipulator Update
        {
            add => HookEndpointManager.Modify(typeof(global::MoreSlugcats.HRGuardManager).GetMethod("Update"), value);
            // Removing throws here, whereas MMHOOK undoes the change.
            remove => throw new NotSupportedException();
        }
    }
}
