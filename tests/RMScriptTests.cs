/*
 * Runs the whole script and checks the text lines it adds to RandomMap.Log. Prepare sets the map
 * variables and quest objects and then builds an RMScript. The RandomMap base constructor clears
 * the log, areas, triggers, armies and ids. Run calls Main and returns the shared Log, and Lines
 * filters that log by prefix. Most assertions match the exact text formats that RandomMap, Area
 * and ObjectDef write.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The engine stand-in's state is shared.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RMScriptTests
{
    /// <summary>
    /// A null size or level leaves that variable unset, so the script's default applies, and every
    /// quest object is put in Quest_Area_A. Both dictionaries are cleared here because the
    /// RandomMap constructor does not clear them.
    /// </summary>
    private static RMScript Prepare(string size, string level, params string[] questObjects)
    {
        RandomMap.Variables.Clear();
        if (size != null)
            RandomMap.Variables["mapSize"] = size;
        if (level != null)
            RandomMap.Variables["playerLevel"] = level;
        RandomMap.ExternalObjects.Clear();
        foreach (string key in questObjects)
            RandomMap.ExternalObjects[key] = "Quest_Area_A";
        return new RMScript();
    }

    private static List<string> Run(string size = null, string level = null, params string[] questObjects)
    {
        Prepare(size, level, questObjects).Main();
        // This is the shared static list, so it holds only this run's lines until the next
        // RMScript is built.
        return RandomMap.Log;
    }

    private static List<string> Lines(List<string> log, string start) => log.FindAll(line => line.StartsWith(start));

    /// <summary>
    /// Sizes compare without regard to case, and an unknown size or none gives the 309 m map at
    /// scale 2, so the first gold-mine placement is 5 × 2 = x10.
    /// </summary>
    [Theory]
    [InlineData("sMaLl", 219, 1)]
    [InlineData("LARGE", 357, 4)]
    [InlineData("Huge", 309, 2)]
    [InlineData(null, 309, 2)]
    public void MapSizeAndScaleFollowTheSizeVariable(string size, int side, int mp)
    {
        List<string> log = Run(size);
        Assert.Contains($"Info Map size={side}m x {side}m", log);
        Assert.Contains($"Map size {side} x {side}", log);
        Assert.Contains($" x{5 * mp} at (0.75, 0.75)", Lines(log, "Place GoldMine")[0]);
    }

    [Fact]
    public void LandCliffForestsTreesAndAnimalsUseThePickedTerrain()
    {
        RMScript script = Prepare(null, null);
        TerrainData terrain = script.terrainList["Greek Inland"];
        AnimalCollective animals = script.animalList[terrain.region];
        script.Main();
        List<string> log = RandomMap.Log;
        Assert.Contains("Land mix " + terrain.baseMix, log);
        Assert.Contains("cliff " + terrain.cliffType + ", class cliff, mix " + terrain.baseMix, Lines(log, "Area north island")[0]);
        Assert.All(Lines(log, "Area forest"), line => Assert.Contains("; forest " + terrain.forestType + ",", line));
        Assert.Contains("; class treeCluster, 3 " + terrain.stragglerTreeType + ";", Lines(log, "Place Trees")[0]);
        Assert.All(Lines(log, "Place herd"), line => Assert.EndsWith(" " + animals.huntableType, line));
        Assert.Contains(" " + animals.predatorType + ";", Lines(log, "Place predator")[0]);
        Assert.All(Lines(log, "Place dangerous"), line => Assert.Contains($"; {animals.suggestedDangerousTypeNum} {animals.dangerousType};", line));
    }

    [Fact]
    public void LayoutBuildsTheCliffFirstThenPlayerQuestZonesAndQuestObjects()
    {
        List<string> log = Run(null, null, "ClitusSpawn");
        Assert.Equal(new[] { "Elevation ElevationNone", "Land mix DryGrass", "Map type grass" }, log.GetRange(3, 3));
        // The cliff area must be logged before the first line that uses its edge constraint, and
        // that line must exist.
        int cliff = log.FindIndex(line => line.StartsWith("Area north island at (0.9, 0.9) size 0.2-0.2;"));
        int cliffEdgeUse = log.FindIndex(line => line.Contains("cliff edge constraint (cliff edge of north island 15 m)"));
        Assert.InRange(cliff, 0, cliffEdgeUse - 1);
        Assert.Contains("Players of team 0 placed on circle radius 0.24-0.24, section 0.55-0.7", log);
        Assert.Contains("Player areas class player max pop 200", log);
        // 400 tiles of 2 m × 2 m on a 309 m map.
        Assert.Equal(new[] { "A at (0.3, 0.75)", "B at (0.75, 0.3)", "C at (0.5, 0.5)", "D at (0.8, 0.8)", "E at (0.2, 0.2)" }
            .Select(zone => $"Area Quest_Area_{zone} size 0.017-0.017; quest"), Lines(log, "Area Quest_Area_"));
        // ClitusSpawn lands on Quest_Area_A's location, (0.3, 0.75), because Prepare puts every
        // quest object in that zone and PlaceExternalObjects places at the zone's location.
        Assert.Matches(@"^Place ClitusSpawn #\d+ x1 at \(0.3, 0.75\) .*; 1 ClitusSpawn, class questTargets$", Lines(log, "Place ClitusSpawn")[0]);
    }

    [Fact]
    public void FiveForestFailuresInARowStopTheForestsAndASuccessResetsTheCount()
    {
        // With no failures, 12 forest areas are logged.
        Assert.Equal(12, Lines(Run(), "Area forest").Count);
        try
        {
            // forest0–3 fail, forest4 succeeds and resets the count, and then forest5–9 fail five
            // times in a row, so tries stop there and exactly ten forest lines appear.
            Area.Fails = name => name.StartsWith("forest") && name != "forest4";
            List<string> log = Run();
            Assert.Equal(Enumerable.Range(0, 10).Select(i => i == 4 ? "Area forest4 at" : $"Area forest{i} failed"),
                Lines(log, "Area forest").Select(line => line.Split(" (")[0]));
        }
        finally
        {
            // Fails is static, so it is reset even when an assertion throws; otherwise later tests
            // would see failed forests.
            Area.Fails = name => false;
        }
    }

    [Fact]
    public void MinesArePlacedAtTheirSpotsWithinTheirDistances()
    {
        List<string> log = Run();
        // Split("; ")[0] drops the items and constraints, and Split(' ', 4)[3] drops "Place
        // GoldMine #id", leaving count, spot and distances. 77.25 m is 0.25 × 309 and 30.9 m is
        // 0.1 × 309.
        Assert.Equal(new[] { "x10 at (0.75, 0.75) within 0-77.25 m", "x1 at (0.15, 0.15) within 0-77.25 m" },
            Lines(log, "Place GoldMine").Select(line => line.Split("; ")[0].Split(' ', 4)[3]));
        Assert.Equal(new[] { "(0.5, 0.1)", "(0.1, 0.5)", "(0.3, 0.1)", "(0.1, 0.3)" }.Select(at => $"x2 at {at} within 0-30.9 m"),
            Lines(log, "Place StoneMine").Select(line => line.Split("; ")[0].Split(' ', 4)[3]));
    }

    [Fact]
    public void HerdsOfOneDrawnSizeStandInAreasWithTheMapsSixConstraints()
    {
        List<string> log = Run();
        List<string> herds = Lines(log, "Place herd");
        Assert.Equal(13, herds.Count);
        // The size is read from the first herd and must then match all 13, so one herd size in 6–8
        // holds for the whole map.
        int size = int.Parse(Regex.Match(herds[0], @"; (\d+) Deer$").Groups[1].Value);
        Assert.InRange(size, 6, 8);
        Assert.All(herds, herd => Assert.EndsWith($"; {size} Deer", herd));
        List<string> areas = Lines(log, "Area Hills hunting area");
        Assert.Equal(13, areas.Count);
        // The regex takes each constraint's name, the text before " (" at the start of the list or
        // after "), ", so the six names must also come in this order.
        Assert.All(areas, area => Assert.Equal(
            new[] { "quest target constraint", "avoid water", "deer vs deer", "deer vs gold", "deer vs stone", "deer vs tree" },
            Regex.Matches(area.Split("constraints: ")[1], @"(?:^|\), )([a-z ]+) \(").Select(match => match.Groups[1].Value)));
    }

    [Fact]
    public void PredatorsDangerousAnimalsBerriesAndTreesScaleWithTheMap()
    {
        List<string> log = Run();
        string predators = Assert.Single(Lines(log, "Place predator"));
        // One placement line of four groups at the centre, each with 1 to 3 wolves, away from
        // quest targets.
        Assert.Matches(@" x4 at \(0.5, 0.5\) .*; [123] Wolf; .*quest target constraint far", predators);
        // Five single placements at the centre, each of two bears, the suggested dangerous count.
        Assert.Equal(5, Lines(log, "Place dangerous").Count(line => line.Contains(" x1 at (0.5, 0.5)") && line.Contains("; 2 Bear;")));
        string berries = Assert.Single(Lines(log, "Place BerryBush"));
        Assert.Matches(@" x6 at .*; 4 BerryBush; .*keep away from the player \(class player 20 m\)", berries);
        Assert.Contains(" x30 at (0.5, 0.5)", Assert.Single(Lines(log, "Place Trees")));
    }

    [Theory]
    [InlineData("10", "150", "0.18", "0.15")]
    [InlineData(null, "150", "0.18", "0.15")]
    [InlineData("24", "150", "0.18", "0.15")]
    [InlineData("25", "180", "0.18", "0.15")]
    [InlineData("40", "700", "0.7", "0.7")]
    [InlineData("50", "700", "0.7", "0.7")]
    public void PlayerLevelGivesTheGuardiansTheirTiersStats(string level, string hp, string melee, string ranged)
    {
        List<string> log = Run(null, level);
        // No level, 10 and 24 give the first stats, 25 the next, and 40 and 50 the same top stats,
        // as UtilsGT_PreInit clamps the level before dividing it into tiers. The trigger name is
        // the same at every level.
        Assert.Equal(new[] { "Trigger GT_PlayerTier1001", "GT_PlayerTier1001: active",
            "GT_PlayerTier1001: effect SetUnitTypeValue NuggetGuardian HitPoints " + hp,
            "GT_PlayerTier1001: effect SetUnitTypeValue NuggetGuardian MeleeDps " + melee,
            "GT_PlayerTier1001: effect SetUnitTypeValue NuggetGuardian RangedDps " + ranged },
            log.FindAll(line => line.Contains("GT_PlayerTier")));
    }

    [Theory]
    [InlineData("SMALL", 4)]
    [InlineData("large", 16)]
    [InlineData("Huge", 8)]
    public void NuggetsScaleWithTheSizeAndKeepFromPlayerQuestTargetsAndCliff(string size, int count)
    {
        // 4, 16 and 8 are 4 × the scale of 1, 4 and 2 that GenerateNuggets picks, comparing sizes
        // without regard to case.
        string nuggets = Assert.Single(Lines(Run(size), "Place Nugget"));
        Assert.Matches($@" x{count} at .*; 1 Nugget, 2 NuggetGuardian; .*\(class player .*\(class questTargets .*\(class cliff ", nuggets);
    }

    [Fact]
    public void AttackOrdersTheQuestsArmyToTheCentreEvery13SecondsAfter780()
    {
        // "Other" sits between the two Clitus keys, and the army must take only ClitusSpawn and
        // ClitusEscort, matched by the ids in their placement lines.
        List<string> log = Run(null, null, "ClitusSpawn", "Other", "ClitusEscort");
        string Id(string key) => Regex.Match(Lines(log, "Place " + key)[0], @"#(\d+)").Groups[1].Value;
        Assert.Equal(new[]
        {
            "Trigger CLITUS_ATTACK_START", "Trigger CLITUS_ATTACK_LOOP", "Trigger CLITUS_ATTACK_MOVE",
            "CLITUS_ATTACK_START: active", "CLITUS_ATTACK_START: condition Timer 780 s", "CLITUS_ATTACK_START: effect FireEvent CLITUS_ATTACK_MOVE",
            "CLITUS_ATTACK_MOVE: inactive", "Army CLITUS_ATTACK of player 6",
            "Army CLITUS_ATTACK of player 6: unit #" + Id("ClitusSpawn"), "Army CLITUS_ATTACK of player 6: unit #" + Id("ClitusEscort"),
            "CLITUS_ATTACK_MOVE: effect ArmyMove player 6 army CLITUS_ATTACK to 154.5,154.5 true", "CLITUS_ATTACK_MOVE: effect FireEvent CLITUS_ATTACK_LOOP",
            "CLITUS_ATTACK_LOOP: inactive", "CLITUS_ATTACK_LOOP: condition Timer 13 s", "CLITUS_ATTACK_LOOP: effect FireEvent CLITUS_ATTACK_MOVE",
        }, log.GetRange(log.IndexOf("Trigger CLITUS_ATTACK_START"), 15));
        // With no Clitus object placed, no unit is added to the army.
        Assert.Empty(Lines(Run(null, null, "Other"), "Army CLITUS_ATTACK of player 6:"));
    }

    [Fact]
    public void ProgressRunsFromTheStartToTheEnd()
    {
        // Substring(7) cuts "Status ", leaving the progress value, which must rise from 0.01 to 1
        // in this order.
        Assert.Equal(new[] { "0.01", "0.1", "0.3", "0.4", "0.5", "0.6", "0.7", "0.8", "1" },
            Lines(Run(), "Status ").Select(line => line.Substring(7)));
    }
}
