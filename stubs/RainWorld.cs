// Stand-in for Rain World with More Slugcats; a hooked method runs through its On hook.
using System.Collections.Generic;

public class RainWorld
{
    /// <summary>
    /// The original body is empty, unlike the game's, so calling this only runs the On hook if one
    /// is set.
    /// </summary>
    public void OnModsInit() => (On.RainWorld.OnModsInit ?? ((orig, self) => orig(self)))(self => { }, this);
}

public static class ModManager { public static bool MSC; }

public class SlugcatStats
{
    public class Name { public static readonly Name White = new(), Yellow = new(); }

    public static string[] getSlugcatOptionalRegions(Name i) =>
        (On.SlugcatStats.getSlugcatOptionalRegions ?? ((orig, i) => orig(i)))(i => i == MoreSlugcats.MoreSlugcatsEnums.SlugcatStatsName.Artificer ? new[] { "LC" } : new string[0], i);
}

public class RegionGate
{
    public class GateRequirement { public static readonly GateRequirement OneKarma = new(); }

    public GateRequirement[] karmaRequirements;

    /// <summary>
    /// The original leaves karmaRequirements unchanged, whereas the game sets them for particular
    /// gates.
    /// </summary>
    public void customKarmaGateRequirements() => (On.RegionGate.customKarmaGateRequirements ?? ((orig, self) => orig(self)))(self => { }, this);
}

public class GateKarmaGlyph
{
    public RegionGate.GateRequirement requirement;

    public GateKarmaGlyph(bool side, RegionGate gate, RegionGate.GateRequirement requirement) =>
        (On.GateKarmaGlyph.ctor ?? ((orig, self, side, gate, requirement) => orig(self, side, gate, requirement)))((self, _, _, requirement) => self.requirement = requirement, this, side, gate, requirement);
}

public class World { }
public class SoundID { }
public class EntityID { }

public class SaveState { public SlugcatStats.Name saveStateNumber; }

public class StoryGameSession { public SaveState saveState; }

public class RainWorldGame
{
    public StoryGameSession GetStorySession;
    public bool IsStorySession => GetStorySession != null;
    public SlugcatStats.Name StoryCharacter => GetStorySession?.saveState.saveStateNumber;
    public EntityID GetNewID() => new();
}

public class AbstractRoom
{
    public string name;
    public int index;
    public List<AbstractCreature> entities = new();
    public void AddEntity(AbstractCreature ent) => entities.Add(ent);
}

public class Room
{
    public RainWorldGame game;
    public World world;
    public AbstractRoom abstractRoom;
    public bool readyForAI { get; set; }
    public List<UpdatableAndDeletable> updateList = new();
    public List<SoundID> playedSounds = new();
    public int combatArenaTriggers;

    public void AddObject(UpdatableAndDeletable obj) => updateList.Add(obj);
    /// <summary>
    /// Only records the ID and ignores pan, volume and pitch, where the game plays the sound.
    /// </summary>
    public void PlaySound(SoundID soundId, float pan, float vol, float pitch) => playedSounds.Add(soundId);
    public void TriggerCombatArena() => combatArenaTriggers++;
}

public class UpdatableAndDeletable
{
    public Room room;
    public virtual void Update(bool eu) { }
}

public record struct WorldCoordinate(int room, int x, int y, int abstractNode);

public class CreatureTemplate
{
    public class Type { }

    public Type type;
    public CreatureTemplate(Type type) => this.type = type;
}

public static class StaticWorld { public static CreatureTemplate GetCreatureTemplate(CreatureTemplate.Type type) => new(type); }

public class AbstractCreature
{
    public CreatureTemplate creatureTemplate;
    public WorldCoordinate pos;
    public bool ignoreCycle, realized;

    public AbstractCreature(World world, CreatureTemplate creatureTemplate, object realizedCreature, WorldCoordinate pos, EntityID ID) => (this.creatureTemplate, this.pos) = (creatureTemplate, pos);
    public void RealizeInRoom() => realized = true;
}

namespace RWCustom { public static class Custom { } }

namespace MoreSlugcats
{
    public static class MoreSlugcatsEnums
    {
        public static class SlugcatStatsName { public static readonly SlugcatStats.Name Saint = new(), Gourmand = new(), Artificer = new(); }
        public static class GateRequirement { public static readonly RegionGate.GateRequirement RoboLock = new(), OELock = new(); }
        public static class MSCSoundID { public static readonly SoundID Chain_Lock = new(); }
        public static class CreatureTemplateType { public static readonly CreatureTemplate.Type TrainLizard = new(); }
    }

    public static class MSCRoomSpecificScript
    {
        /// <summary>
        /// The original adds a bare object to any room, whereas the game adds scripts only for
        /// particular rooms.
        /// </summary>
        public static void AddRoomSpecificScript(Room room) =>
            (On.MoreSlugcats.MSCRoomSpecificScript.AddRoomSpecificScript ?? ((orig, room) => orig(room)))(room => room.AddObject(new UpdatableAndDeletable { room = room }), room);
    }

    public class HRGuardManager : UpdatableAndDeletable
    {
        public bool triggered;

        public override void Update(bool eu)
        {
            if (room.readyForAI && !triggered)
            {
                triggered = true;
                room.TriggerCombatArena();
            }
        }
    }
}
