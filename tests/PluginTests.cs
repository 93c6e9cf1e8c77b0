/*
 * Tests the plugin's hooks by driving the stub game. The static constructor loads the plugin and
 * runs mod init with More Slugcats on, so each test's stub calls go through the hooks installed
 * then. RoomIn builds a room for a campaign and runs its room scripts for the tests to inspect.
 * ModManager.MSC is shared static state that one test flips and restores.
 */
using MoreSlugcats;
using OpenTheGates;
using Xunit;
using static MoreSlugcats.MoreSlugcatsEnums.GateRequirement;
using static MoreSlugcats.MoreSlugcatsEnums.SlugcatStatsName;
using static RegionGate.GateRequirement;
using static SlugcatStats.Name;

public class PluginTests
{
    static readonly RegionGate.GateRequirement Other = new();

    static PluginTests()
    {
        new UnityEngine.GameObject().AddComponent<Plugin>();
        ModManager.MSC = true;
        new RainWorld().OnModsInit();
    }

    /// <summary>
    /// A null campaign leaves the game without a story session. Index 7 reappears as the room in
    /// the lizard's expected spawn position.
    /// </summary>
    static Room RoomIn(string name, SlugcatStats.Name campaign, bool readyForAI = false)
    {
        var room = new Room { abstractRoom = new() { name = name, index = 7 }, game = new(), readyForAI = readyForAI };
        if (campaign != null) room.game.GetStorySession = new() { saveState = new() { saveStateNumber = campaign } };
        MSCRoomSpecificScript.AddRoomSpecificScript(room);
        return room;
    }

    /// <summary>
    /// Assert.Single fails the test unless exactly one object was added, so a false result means
    /// one object that is not the train lizard.
    /// </summary>
    static bool HoldsLizard(string name, SlugcatStats.Name campaign) => Assert.Single(RoomIn(name, campaign).updateList) is Plugin.LC_TrainLizard;

    [Fact]
    public void HooksInstallOnce()
    {
        // A second mod init must still leave exactly one script in LC_FINAL.
        new RainWorld().OnModsInit();
        Assert.True(HoldsLizard("LC_FINAL", White));
    }

    [Fact]
    public void LockedGatesNeedOneKarma()
    {
        var gate = new RegionGate { karmaRequirements = new[] { RoboLock, Other } };
        gate.customKarmaGateRequirements();
        Assert.Equal(new[] { OneKarma, Other }, gate.karmaRequirements);
        gate.karmaRequirements = new[] { Other, OELock };
        gate.customKarmaGateRequirements();
        Assert.Equal(new[] { Other, OneKarma }, gate.karmaRequirements);
    }

    [Fact]
    public void LockedGlyphsShowOneKarmaWithMoreSlugcats()
    {
        Assert.Same(OneKarma, new GateKarmaGlyph(false, null, RoboLock).requirement);
        Assert.Same(OneKarma, new GateKarmaGlyph(true, null, OELock).requirement);
        Assert.Same(Other, new GateKarmaGlyph(true, null, Other).requirement);
        ModManager.MSC = false;
        try { Assert.Same(RoboLock, new GateKarmaGlyph(false, null, RoboLock).requirement); }
        finally { ModManager.MSC = true; }
    }

    [Fact]
    public void EveryCampaignMayVisitOeLcAndHr()
    {
        // The stub gives White no regions and Artificer only LC, so OE and HR follow what is
        // already there and LC is not repeated.
        Assert.Equal(new[] { "OE", "LC", "HR" }, SlugcatStats.getSlugcatOptionalRegions(White));
        Assert.Equal(new[] { "LC", "OE", "HR" }, SlugcatStats.getSlugcatOptionalRegions(Artificer));
    }

    [Fact]
    public void OeEndingRunsOnlyInItsCampaigns()
    {
        // Empty lists mean neither the lizard nor the stub original's bare object is added here.
        Assert.Empty(RoomIn("OE_FINAL03", Saint).updateList);
        Assert.Empty(RoomIn("OE_FINAL03", null).updateList);
        Assert.False(HoldsLizard("OE_FINAL03", Gourmand) || HoldsLizard("OE_FINAL03", Yellow) || HoldsLizard("OE_FINAL03", White));
    }

    [Fact]
    public void LcFinalHoldsOneTrainLizardOutsideArtificersCampaign()
    {
        var room = RoomIn("LC_FINAL", Saint);
        // Updating twice still yields one entity, so the lizard is spawned once.
        room.updateList[0].Update(false);
        room.updateList[0].Update(false);
        var lizard = Assert.Single(room.abstractRoom.entities);
        Assert.Equal((MoreSlugcatsEnums.CreatureTemplateType.TrainLizard, new WorldCoordinate(7, 135, 27, -1), true, true), (lizard.creatureTemplate.type, lizard.pos, lizard.ignoreCycle, lizard.realized));
        Assert.False(HoldsLizard("LC_FINAL", Artificer) || HoldsLizard("LC_FINAL", null) || HoldsLizard("SU_A01", Saint));
    }

    [Theory, InlineData(false, true), InlineData(true, true), InlineData(false, false)]
    public void RubiconGuardsFightOnceOutsideSaintsCampaign(bool saint, bool readyForAI)
    {
        var guards = new HRGuardManager { room = RoomIn("HR_C01", saint ? Saint : White, readyForAI) };
        guards.Update(false);
        guards.Update(false);
        Assert.Equal(readyForAI ? 1 : 0, guards.room.combatArenaTriggers);
        // Arena triggers depend only on readiness, but Chain_Lock plays only when the room is
        // ready outside Saint's campaign.
        Assert.Equal(readyForAI && !saint ? new[] { MoreSlugcatsEnums.MSCSoundID.Chain_Lock } : new SoundID[0], guards.room.playedSounds);
    }
}
