/*
 * Holds the terrain and animal types a map is drawn with, and places herds. The constructor files
 * one terrain under its name and one animal set under that terrain's region. GetTerrain then picks
 * both, and the private properties read through them, so they throw a NullReferenceException until
 * GetTerrain has run. GenericHuntingArea places its herd only after its area has been built.
 */
using System.Collections.Generic;

public enum TerrainPickerRegionType { Hills }

public class TerrainData
{
    public string baseMix, cliffType, forestType, stragglerTreeType;
    public TerrainPickerRegionType region;
}

public class AnimalCollective
{
    public string huntableType, predatorType, dangerousType;
    public int suggestedPredatorNum, suggestedDangerousTypeNum;
}

public partial class RMScript
{
    private TerrainData terrain;
    private AnimalCollective animals;

    /// <summary>
    /// Each of these reads the picked terrain or animals when it is used, so a later GetTerrain
    /// call changes what they return.
    /// </summary>
    private string baseMix => terrain.baseMix;
    private string cliffType => terrain.cliffType;
    private string forestType => terrain.forestType;
    private string stragglerTreeType => terrain.stragglerTreeType;
    private TerrainPickerRegionType region => terrain.region;
    private string huntableType => animals.huntableType;
    private string predatorType => animals.predatorType;
    private string dangerousType => animals.dangerousType;
    private int suggestedPredatorNum => animals.suggestedPredatorNum;
    private int suggestedDangerousTypeNum => animals.suggestedDangerousTypeNum;

    public RMScript()
    {
        // The region set here must be a key of animalList, since GetTerrain looks the animals up
        // by it.
        terrainList["Greek Inland"] = new TerrainData { baseMix = "DryGrass", cliffType = "RockCliff", forestType = "PineForest", stragglerTreeType = "PineTree", region = TerrainPickerRegionType.Hills };
        animalList[TerrainPickerRegionType.Hills] = new AnimalCollective { huntableType = "Deer", predatorType = "Wolf", dangerousType = "Bear", suggestedPredatorNum = 3, suggestedDangerousTypeNum = 2 };
    }

    /// <summary>
    /// Picks the terrain's types from terrainList, then the animals of its region from animalList.
    /// </summary>
    private void GetTerrain(string name)
    {
        terrain = terrainList[name];
        animals = animalList[terrain.region];
    }
}

/// <summary>
/// A herd: MainArea is the area it stands in. Place() builds that area with the constraints the map
/// added to it, and puts the animals at its location.
/// </summary>
public class GenericHuntingArea
{
    public readonly Area MainArea;
    private readonly string type;
    private readonly int count;

    public GenericHuntingArea(TerrainPickerRegionType region, string type, int count)
    {
        // The name is the region's enum name plus a suffix, e.g. "Hills hunting area" for Hills,
        // so every herd area of one region shares this name.
        MainArea = new Area(region + " hunting area");
        this.type = type;
        this.count = count;
    }

    public void Place()
    {
        // If the area cannot be built, the herd is skipped, so no herd is placed without a built
        // area.
        if (!MainArea.Build())
            return;
        ObjectDef herdOD = new ObjectDef("herd");
        // All count animals go into one item, with 4 passed as the cluster distance.
        herdOD.AddItem(type, count, 4.0f);
        // The location is a map fraction, the same value that XFractionToMeters converts
        // elsewhere, and the herd is placed once there.
        herdOD.PlaceAtLoc(0, MainArea.LocationX, MainArea.LocationZ, 1);
    }
}
