/*
 * Builds a random map and its scripted events in a set order. Main reads the "mapSize" variable to
 * size the map and scale object counts, then lays terrain, a cliff plateau in the north-east
 * corner, player areas and five quest areas. It then places external objects, forests, mines,
 * animals, bushes, trees and nuggets. ClitusAttack runs last and uses the external objects to set
 * up a trigger chain that sends an army to the centre quest area, first after a delay and then
 * again on each loop. Constraints built early on are shared by many later placement steps.
 */
using System;
using System.Collections.Generic;

public partial class RMScript : RandomMap
{
    public Dictionary<string, TerrainData> terrainList = new Dictionary<string, TerrainData>();

    public Dictionary<TerrainPickerRegionType, AnimalCollective> animalList = new Dictionary<TerrainPickerRegionType, AnimalCollective>();

    private Class playerGroupingClass = new Class("player Grouping");
    private string m_PopupTextResourceBonus = "{61954}";
    private int m_CurrentCTTriggerIndex = 1001;
    private int m_CurrentCHTriggerIndex = 1001;
    private int m_TechStatusActive = 2;
    private int m_TechStatusObtainable = 1;
    /// <summary>
    /// Eight entries, matching the eight rows of each of the three 8x3 tables below, so one row
    /// index can be used across all four arrays.
    /// </summary>
    private int[] m_TechData_Start = new int[8] { 74, 113, 780, 833, 1916, 1420, 1576, 2364 };
    private int[,] m_TechData_Age = new int[8, 3]
    {
    {
            0,
            1,
            2
    },
    {
            110,
            111,
            112
    },
    {
            773,
            774,
            775
    },
    {
            830,
            831,
            832
    },
    {
            1917,
            1918,
            1919
    },
    {
            1483,
            1418,
            1419
    },
    {
            1573,
            1574,
            1575
    },
    {
            2365,
            2366,
            2367
    }
    };
    private int[,] m_TechData_ChampionAge = new int[8, 3]
    {
    {
            0,
            1498,
            1179
    },
    {
            110,
            111,
            112
    },
    {
            1777,
            1499,
            1181
    },
    {
            1757,
            1500,
            1180
    },
    {
            1917,
            1992,
            1993
    },
    {
            1483,
            1501,
            1505
    },
    {
            1744,
            1646,
            1648
    },
    {
            2365,
            2467,
            2468
    }
    };
    /// <summary>
    /// Most rows here are all -1; only rows 1 and 5 hold other values.
    /// </summary>
    private int[,] m_TechData_DummyAge = new int[8, 3]
    {
    {
            -1,
            -1,
            -1
    },
    {
            442,
            443,
            444
    },
    {
            -1,
            -1,
            -1
    },
    {
            -1,
            -1,
            -1
    },
    {
            -1,
            -1,
            -1
    },
    {
            1484,
            -1,
            -1
    },
    {
            -1,
            -1,
            -1
    },
    {
            -1,
            -1,
            -1
    }
    };
    private int _gtCurrentTrackingIndex = 1001;
    private readonly int _gtLevelsPerTier = 5;
    private readonly int _gtMaxPlayerLevel = 40;
    /// <summary>
    /// The three float arrays each have five entries, so one index reads the same position in each.
    /// </summary>
    private readonly float[] _gtNuggetHp = new float[] { 150f, 180f, 225f, 450f, 700f };
    private readonly float[] _gtNuggetMeleeDps = new float[] { 0.18f, 0.18f, 0.27f, 0.55f, 0.7f };
    private readonly float[] _gtNuggetRangedDps = new float[] { 0.15f, 0.15f, 0.27f, 0.55f, 0.7f };
    private readonly string _gtPlayerTier = "GT_PlayerTier";
    private readonly int _gtStartingPlayerLevel = 20;
    private int m_CurrentCampIndex = 1001;
    private int m_CurrentGroupIndex = 1001;
    private int m_CurrentForceCompleteIndex = 1;
    private int m_CurrentObjectIndex = 1;
    private int m_CurrentAreaIndex = 1;
    private int m_MaxPopAllowed = 180;

    public override void Main()
    {
        // Runs before any map setup; its partner UtilsGT_Init runs only after the quest areas and
        // external objects exist.
        UtilsGT_PreInit();

        // Passed to CreatePlayerAreas; it is not changed by the size choice below.
        int playerMaxPop = 200; //default to standard size

        SetStatusText("", 0.01f);
        //Set up map parameters
        string size = VariableGet("mapSize", "Standard");
        // These are the Standard values, kept for "Standard" and for any value that matches
        // neither case below.
        int maxPlayers = 2;
        int mapArea = 24000;
        // The comparison ignores case, so "small" or "SMALL" also pick this branch; maxPlayers
        // scales every resource and animal count later on.
        if (string.Compare(size, "Small", true) == 0)
        { //small
            mapArea = 12000;
            maxPlayers = 1;
        }
        else if (string.Compare(size, "Large", true) == 0)
        { //large
            mapArea = 32000;
            maxPlayers = 4;
        }

        // The side length is 2·sqrt(area), truncated: Standard gives 2·154.92 = 309, Small gives
        // 2·109.54 = 219, Large gives 2·178.89 = 357.
        int mapSize = (int)(2 * Math.Sqrt(mapArea));
        Info("Map size=" + mapSize + "m x " + mapSize + "m");
        SetMapSize(mapSize, mapSize);


        // Called before any step that reads baseMix, cliffType, forestType or the animal type
        // names.
        GetTerrain("Greek Inland");

        SetMapElevationParameters(ElevationType.ElevationNone, 0.02f, 7, 0.5f, 8.0f);
        InitializeAsLandWithMix(baseMix, 5.0f, 0.0f);
        SetMapType("grass");

        SetStatusText("", 0.1f);


        //Player Areas
        Class classPlayer = new Class("player");

        //Other classes
        Class classCliff = new Class("cliff");
        Class classForest = new Class("forest");
        Class classTreeCluster = new Class("treeCluster");
        Class classQuestTargets = new Class("questTargets");

        //Global constraints
        Constraint defaultConstraint = new ClassDistanceConstraint("avoid all", Class.All, 2.0f);
        Constraint landConstraintNoWater = new TerrainDistanceConstraint("avoid water", "Land", false, 10.0f);
        Constraint landConstraint = new TerrainDistanceConstraint("land constraint", "Land", true, 10.0f);
        Constraint playerConstraintFar = new ClassDistanceConstraint("keep away from the player", classPlayer, 20.0f);

        Constraint QuestConstraint_Close = new ClassDistanceConstraint("quest target constraint", classQuestTargets, 5.0f);
        Constraint QuestConstraint_Far = new ClassDistanceConstraint("quest target constraint far", classQuestTargets, 30.0f);

        //Constraints
        Constraint avoidForest = new ClassDistanceConstraint("avoid forest", classForest, 5.0f);
        Constraint forestObjectConstraint = new TypeDistanceConstraint("forest", "resource", 4.0f);
        Constraint forestConstraint = new ClassDistanceConstraint("forest vs forest", classForest, 50.0f);

        // Minimum distances between animal herds and between herds and mines or trees; the gold,
        // stone and tree ones also get a 10 buffer.
        Constraint deerVsDeerConstraint = new TypeDistanceConstraint("deer vs deer", huntableType, 40.0f);
        Constraint deerVsGoldConstraint = new TypeDistanceConstraint("deer vs gold", "gold", 5.0f);
        deerVsGoldConstraint.SetBufferDistance(10.0f);
        Constraint deerVsStoneConstraint = new TypeDistanceConstraint("deer vs stone", "stone", 5.0f);
        deerVsStoneConstraint.SetBufferDistance(10.0f);
        Constraint deerVsTreeConstraint = new TypeDistanceConstraint("deer vs tree", "tree", 6.0f);
        deerVsTreeConstraint.SetBufferDistance(10.0f);

        // The predator and dangerous spacing (80 and 60) is much wider than the deer spacing, so
        // few such groups fit on small maps.
        Constraint predatorConstraint = new TypeDistanceConstraint("predator vs predator", predatorType, 80.0f);
        Constraint avoidforestConstraint = new ClassDistanceConstraint("predator vs forest", classForest, 10.0f);

        Constraint dangerousConstraint = new TypeDistanceConstraint("dangerous vs dangerous", dangerousType, 60.0f);
        Constraint avoidforestConstraint_dangerous = new ClassDistanceConstraint("dangerous vs forest", classForest, 10.0f);

        Constraint treeClusterConstraint = new ClassDistanceConstraint("tree cluster vs tree cluster", classTreeCluster, 20.0f);
        Constraint berryConstraint = new TypeDistanceConstraint("berry vs berry", "BerryBush", 40.0f);

        Constraint goldMineConstraint = new TypeDistanceConstraint("gold vs gold", "MineGold", 30.0f);
        Constraint stoneMineConstraint = new TypeDistanceConstraint("stone vs stone", "MineStone", 20.0f);

        SetStatusText("", 0.3f);
        //Player Placements

        //North Cliff Area
        Area northIsland = new Area("north island");
        northIsland.SetSize(0.2f, 0.2f);
        northIsland.SetWarnFailure(false);
        northIsland.SetCliffType(cliffType);
        northIsland.AddToClass(classCliff);
        northIsland.SetCliffEdge(2, 0.45f, 0.0f, 1.0f, 0);
        northIsland.SetCliffHeight(6.0f, 1.0f, 1.0f, false);
        northIsland.AddInfluenceSegment(1.0f, 0.85f, 0.85f, 1.0f);
        northIsland.SetLocation(0.9f, 0.9f);
        northIsland.SetCoherence(0.7f);
        northIsland.SetSmoothDistance(10);
        northIsland.SetMix(baseMix);
        northIsland.Build();

        // Can only be created once northIsland is built; forests use it to stay 15 away from the
        // cliff edge.
        Constraint cliffEdgeDistance1 = new CliffEdgeDistanceConstraint("cliff edge constraint", northIsland, 15.0f);


        // The team and section must be set before PlacePlayersCircular, which places players at
        // radius 0.24.
        RandomMap.SetPlacementTeam(0);
        RandomMap.SetPlacementSection(0.55f, 0.7f);

        PlacePlayersCircular(0.24f, 0.24f, 0);

        // classPlayer gets its members here, which playerConstraintFar and GenerateNuggets then
        // depend on.
        CreatePlayerAreas(classPlayer, playerMaxPop, false);

        SetStatusText("", 0.4f);

        // Each quest area covers 400 tiles with full coherence. The area names are looked up as
        // strings later, so renaming "Quest_Area_C" also requires changing ClitusAttack.
        Area questAreaA = new Area("Quest_Area_A");
        questAreaA.SetQuest(true);
        questAreaA.SetSize(AreaTilesToFraction(400), AreaTilesToFraction(400));
        questAreaA.SetLocation(0.3f, 0.75f);
        questAreaA.SetCoherence(1.0f);
        questAreaA.Build();
        Area ClitusEnd = new Area("Quest_Area_B");
        ClitusEnd.SetQuest(true);
        ClitusEnd.SetSize(AreaTilesToFraction(400), AreaTilesToFraction(400));
        ClitusEnd.SetLocation(0.75f, 0.3f);
        ClitusEnd.SetCoherence(1.0f);
        ClitusEnd.Build();
        Area towerArea = new Area("Quest_Area_C");
        towerArea.SetQuest(true);
        towerArea.SetSize(AreaTilesToFraction(400), AreaTilesToFraction(400));
        towerArea.SetLocation(0.5f, 0.5f);
        towerArea.SetCoherence(1.0f);
        towerArea.Build();
        Area questAreaD = new Area("Quest_Area_D");
        questAreaD.SetQuest(true);
        questAreaD.SetSize(AreaTilesToFraction(400), AreaTilesToFraction(400));
        questAreaD.SetLocation(0.8f, 0.8f);
        questAreaD.SetCoherence(1.0f);
        questAreaD.Build();
        Area questAreaE = new Area("Quest_Area_E");
        questAreaE.SetQuest(true);
        questAreaE.SetSize(AreaTilesToFraction(400), AreaTilesToFraction(400));
        questAreaE.SetLocation(0.2f, 0.2f);
        questAreaE.SetCoherence(1.0f);
        questAreaE.Build();
        // Must follow the quest areas. The objects join classQuestTargets, which the close and far
        // quest constraints avoid, and the returned set is later handed to ClitusAttack.
        ExternalObjectSet externalObjects = PlaceExternalObjects(classQuestTargets, 0f);

        UtilsGT_Init();

        SetStatusText("", 0.5f);


        SetStatusText("", 0.6f);


        // Standard gives 12 forest attempts, Small 6 and Large 24.
        int forestCount = 6 * maxPlayers;
        int failuresInARow = 0;
        for (int areaIndex = 0; areaIndex < forestCount; areaIndex++)
        {
            Area forest = new Area("forest" + areaIndex);
            forest.SetWarnFailure(false);
            forest.SetSize(AreaTilesToFraction(250), AreaTilesToFraction(350));
            forest.SetForestType(forestType);
            forest.SetForestDensity(1.0f);
            forest.SetForestClumpiness(0.5f);
            forest.SetForestUnderbrush(0.0f);
            forest.SetMinBlobs(3);
            forest.SetMaxBlobs(5);
            forest.SetMinBlobDistance(10.0f);
            forest.SetMaxBlobDistance(30.0f);
            forest.SetCoherence(0.30f);
            forest.SetSmoothDistance(5);
            forest.AddToClass(classForest);
            forest.AddConstraint(defaultConstraint);
            forest.AddConstraint(cliffEdgeDistance1);

            forest.AddConstraint(forestConstraint);
            forest.AddConstraint(forestObjectConstraint);
            forest.AddConstraint(QuestConstraint_Close);
            // A failed build still uses up an index. Five failures in a row end the loop early,
            // and any success resets the count, so fewer forests than forestCount may exist.
            if (!forest.Build())
            {
                failuresInARow++;
                if (failuresInARow < 5)
                {
                    continue;
                }
                break;
            }
            failuresInARow = 0;
        }

        SetStatusText("", 0.7f);


        // Standard asks for 10 gold mines near (0.75, 0.75) within a quarter of the map width,
        // plus one more near (0.15, 0.15).
        int numQuartsGold = 5 * maxPlayers;

        ObjectDef goldMineOD = new ObjectDef("GoldMine");
        goldMineOD.AddItem("MineGold", 1, 0.0f);
        goldMineOD.SetMinDistance(0.0f);
        goldMineOD.SetMaxDistance(XFractionToMeters(0.25f));
        goldMineOD.AddConstraint(defaultConstraint);
        goldMineOD.AddConstraint(QuestConstraint_Close);
        goldMineOD.AddConstraint(goldMineConstraint);
        goldMineOD.PlaceAtLoc(0, 0.75f, 0.75f, numQuartsGold);
        goldMineOD.PlaceAtLoc(0, 0.15f, 0.15f, 1);

        // maxPlayers stone mines are requested at each of four points near the south-west edges,
        // for example 2 × 4 = 8 on Standard, each within a tenth of the map width.
        int numQuartsStone = maxPlayers;

        ObjectDef stoneMineOD = new ObjectDef("StoneMine");
        stoneMineOD.AddItem("MineStone", 1, 0.0f);
        stoneMineOD.SetMinDistance(0.0f);
        stoneMineOD.SetMaxDistance(XFractionToMeters(0.1f));
        stoneMineOD.AddConstraint(defaultConstraint);
        stoneMineOD.AddConstraint(QuestConstraint_Close);
        stoneMineOD.AddConstraint(stoneMineConstraint);
        stoneMineOD.PlaceAtLoc(0, 0.50f, 0.10f, numQuartsStone);
        stoneMineOD.PlaceAtLoc(0, 0.10f, 0.50f, numQuartsStone);
        stoneMineOD.PlaceAtLoc(0, 0.30f, 0.10f, numQuartsStone);
        stoneMineOD.PlaceAtLoc(0, 0.10f, 0.30f, numQuartsStone);

        SetStatusText("", 0.8f);

        //Deer

        int deerHerdSize = RandInt(6, 8);
        // The index starts at 1, so 7·maxPlayers − 1 herds are placed: 13 on Standard, 6 on Small,
        // 27 on Large.
        for (int index = 1; index < 7 * maxPlayers; index++)
        {
            GenericHuntingArea animalArea = new GenericHuntingArea(region, huntableType, deerHerdSize);
            animalArea.MainArea.AddConstraint(QuestConstraint_Close);
            animalArea.MainArea.AddConstraint(landConstraintNoWater);
            animalArea.MainArea.AddConstraint(deerVsDeerConstraint);
            animalArea.MainArea.AddConstraint(deerVsGoldConstraint);
            animalArea.MainArea.AddConstraint(deerVsStoneConstraint);
            animalArea.MainArea.AddConstraint(deerVsTreeConstraint);
            animalArea.Place();
        }

        //Predator
        ObjectDef predatorOD = new ObjectDef("predator");
        // Drawn once; every one of the 2·maxPlayers groups placed below uses this same count.
        int predatorCount = RandInt(1, suggestedPredatorNum);
        predatorOD.AddItem(predatorType, predatorCount, 4.0f);
        predatorOD.SetMinDistance(0.0f);
        predatorOD.SetMaxDistance(XFractionToMeters(.5f));
        predatorOD.AddConstraint(defaultConstraint);
        predatorOD.AddConstraint(predatorConstraint);
        predatorOD.AddConstraint(avoidforestConstraint);
        // Predators keep 30 from quest targets, while the other placements here use the 5 close
        // constraint.
        predatorOD.AddConstraint(QuestConstraint_Far);
        predatorOD.PlaceAtLoc(0, 0.5f, 0.5f, 2 * maxPlayers);

        //Dangerous
        ObjectDef dangerousOD = new ObjectDef("dangerous");
        dangerousOD.AddItem(dangerousType, suggestedDangerousTypeNum, 4.0f);
        dangerousOD.SetMinDistance(0.0f);
        dangerousOD.SetMaxDistance(XFractionToMeters(.5f));
        dangerousOD.AddConstraint(defaultConstraint);
        dangerousOD.AddConstraint(dangerousConstraint);
        dangerousOD.AddConstraint(avoidforestConstraint_dangerous);
        dangerousOD.AddConstraint(QuestConstraint_Close);
        // Starting at 1 places 3·maxPlayers − 1 single groups: 5 on Standard, 2 on Small.
        for (int index = 1; index < 3 * maxPlayers; index++)
        {
            dangerousOD.PlaceAtLoc(0, 0.5f, 0.5f, 1);
        }

        //BerryBush
        ObjectDef bushOD = new ObjectDef("BerryBush");
        // 3×maxPlayers groups of 4 bushes each.
        int bushGroupCount = 3 * maxPlayers;
        bushOD.AddItem("BerryBush", 4, 3.0f);
        bushOD.SetMinDistance(0.0f);
        bushOD.SetMaxDistance(XFractionToMeters(.5f));
        bushOD.AddConstraint(defaultConstraint);
        bushOD.AddConstraint(landConstraintNoWater);
        bushOD.AddConstraint(avoidForest);
        bushOD.AddConstraint(berryConstraint);
        // Keeps bushes 20 away from player areas, so they fill the open middle of the map.
        bushOD.AddConstraint(playerConstraintFar);
        bushOD.AddConstraint(QuestConstraint_Close);
        bushOD.PlaceAtLoc(0, 0.5f, 0.5f, bushGroupCount);

        //Straggler Trees
        int stragglerTreeSize = 15 * maxPlayers;
        ObjectDef stragglerTreeOD = new ObjectDef("Trees");
        stragglerTreeOD.AddToClass(classTreeCluster);
        stragglerTreeOD.AddItem(stragglerTreeType, 3, 8.0f);
        stragglerTreeOD.SetMinDistance(0.0f);
        stragglerTreeOD.SetMaxDistance(XFractionToMeters(.5f));
        stragglerTreeOD.AddConstraint(treeClusterConstraint);
        stragglerTreeOD.AddConstraint(defaultConstraint);
        stragglerTreeOD.PlaceAtLoc(0, 0.5f, 0.5f, stragglerTreeSize);

        // Runs after all other placement so that nuggets fit around what is already on the map.
        GenerateNuggets(size, classPlayer, classQuestTargets, classCliff, false);

        SetStatusText("", 1.0f);
        // Must come last, because it needs the external object set and the "Quest_Area_C" area
        // built above.
        ClitusAttack(externalObjects);
    }

    /// <summary>
    /// Sets up three triggers. START is active and, after a timer of 780, fires MOVE. MOVE gathers
    /// the ClitusSpawn and ClitusEscort objects into an army for player 6, orders it to the centre
    /// quest area and fires LOOP. LOOP waits 13 and fires MOVE again, so the move order repeats for
    /// as long as the chain runs.
    /// </summary>
    private void ClitusAttack(ExternalObjectSet objSet)
    {
        float ClitusDelay = 780;
        // The name must match an area built in Main, or the army has no valid destination.
        string ClitusCutscene_NavPoint = UtilsAH_ConvertAreaToTriggerString("Quest_Area_C");

        int startingTriggerIndex = RandomMap.CreateTrigger("CLITUS_ATTACK_START");
        int loopTriggerIndex = RandomMap.CreateTrigger("CLITUS_ATTACK_LOOP");
        int moveTriggerIndex = RandomMap.CreateTrigger("CLITUS_ATTACK_MOVE");
        // The active flag, condition and effect calls that follow apply to whichever trigger is
        // current, so each group must come after its SwitchToTrigger.
        RandomMap.SwitchToTrigger(startingTriggerIndex);
        RandomMap.SetTriggerActive(true);
        TriggerCondition_Timer(ClitusDelay);
        TriggerEffect_FireEvent(moveTriggerIndex);
        //Clitus Orders

        RandomMap.SwitchToTrigger(moveTriggerIndex);
        // Left inactive so that MOVE runs only when fired by START or LOOP, not on its own.
        RandomMap.SetTriggerActive(false);
        // Units are added to this army id below, so it must be created before the foreach loop.
        int clitusArmy = RandomMap.CreateArmy(6, "CLITUS_ATTACK");
        // Both keys add their objects to the same army, and any other key in the set is ignored.
        foreach (KeyValuePair<string, ObjectDef> entry in objSet.ObjectList)
        {
            if (entry.Key == "ClitusSpawn")
                RandomMap.AddUnitsToArmy(6, clitusArmy, entry.Value.mID);

            if (entry.Key == "ClitusEscort")
                RandomMap.AddUnitsToArmy(6, clitusArmy, entry.Value.mID);
        }
        TriggerEffect_ArmyMove(6, clitusArmy, ClitusCutscene_NavPoint, "true");

        // Fired after the move effect, which makes each MOVE run start the 13 wait before the next
        // one.
        TriggerEffect_FireEvent(loopTriggerIndex);
        RandomMap.SwitchToTrigger(loopTriggerIndex);
        // Inactive until fired, so the loop does not begin before the first move order at 780.
        RandomMap.SetTriggerActive(false);
        TriggerCondition_Timer(13.0f);
        TriggerEffect_FireEvent(moveTriggerIndex);
    }
}
