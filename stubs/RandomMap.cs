// Stand-in for the game's random-map engine, which loads the script and calls Main(). It is not
// the engine: it records what the script asks, in order, as lines of text in Log, and computes
// only the plain things. No constraint solving, terrain, pathing or drawing.
using System;
using System.Collections.Generic;
using System.Globalization;

public enum ElevationType { ElevationNone }

public class ExternalObjectSet
{
    public Dictionary<string, ObjectDef> ObjectList = new Dictionary<string, ObjectDef>();
}

public abstract class RandomMap
{
    // What the host hands the script: the map variables, and the quest's external objects, each
    // key with the name of the quest zone it stands in.
    public static readonly Dictionary<string, string> Variables = new Dictionary<string, string>();
    public static readonly Dictionary<string, string> ExternalObjects = new Dictionary<string, string>();
    public static readonly List<string> Log = new List<string>();

    internal static readonly Random random = new Random();
    internal static readonly Dictionary<string, Area> builtAreas = new Dictionary<string, Area>();
    internal static int nextId;
    private static readonly List<string> triggers = new List<string>();
    private static readonly List<string> armies = new List<string>();
    private static int mapX, mapZ, currentTrigger, placementTeam;
    private static float sectionFrom, sectionTo;

    protected RandomMap()
    {
        Log.Clear();
        builtAreas.Clear();
        triggers.Clear();
        armies.Clear();
        nextId = 0;
    }

    public abstract void Main();

    internal static string F(float value) => value.ToString("0.###", CultureInfo.InvariantCulture);

    internal static string Details(List<string> parts, List<Constraint> constraints) =>
        (parts.Count > 0 ? "; " + string.Join(", ", parts) : "")
        + (constraints.Count > 0 ? "; constraints: " + string.Join(", ", constraints.ConvertAll(c => c.Text)) : "");

    public void SetStatusText(string text, float progress) => Log.Add($"Status {F(progress)} {text}".TrimEnd());

    public string VariableGet(string name, string defaultValue) =>
        Variables.TryGetValue(name, out string value) ? value : defaultValue;

    public void Info(string text) => Log.Add("Info " + text);

    public void SetMapSize(int x, int z)
    {
        mapX = x;
        mapZ = z;
        Log.Add($"Map size {x} x {z}");
    }

    public void SetMapElevationParameters(ElevationType type, float variation, int octaves, float persistence, float height) =>
        Log.Add("Elevation " + type);

    public void InitializeAsLandWithMix(string mix, float height, float variation) => Log.Add("Land mix " + mix);

    public void SetMapType(string type) => Log.Add("Map type " + type);

    public static void SetPlacementTeam(int team) => placementTeam = team;

    public static void SetPlacementSection(float from, float to)
    {
        sectionFrom = from;
        sectionTo = to;
    }

    public void PlacePlayersCircular(float radiusMin, float radiusMax, float angleVariation) =>
        Log.Add($"Players of team {placementTeam} placed on circle radius {F(radiusMin)}-{F(radiusMax)}, section {F(sectionFrom)}-{F(sectionTo)}");

    public void CreatePlayerAreas(Class playerClass, int maxPop, bool flag) =>
        Log.Add($"Player areas class {playerClass.Name} max pop {maxPop}");

    // A tile is 2 m × 2 m.
    public float AreaTilesToFraction(int tiles) => tiles * 4f / (mapX * mapZ);

    public float XFractionToMeters(float fraction) => fraction * mapX;

    public float ZFractionToMeters(float fraction) => fraction * mapZ;

    public int RandInt(int min, int max) => random.Next(min, max + 1);

    public Area FindArea(string name) => builtAreas[name];

    public ExternalObjectSet PlaceExternalObjects(Class objectClass, float distance)
    {
        ExternalObjectSet set = new ExternalObjectSet();
        foreach (KeyValuePair<string, string> entry in ExternalObjects)
        {
            ObjectDef objectDef = new ObjectDef(entry.Key);
            objectDef.AddItem(entry.Key, 1, 0.0f);
            objectDef.AddToClass(objectClass);
            Area zone = builtAreas[entry.Value];
            objectDef.PlaceAtLoc(0, zone.LocationX, zone.LocationZ, 1);
            set.ObjectList[entry.Key] = objectDef;
        }
        return set;
    }

    public static int CreateTrigger(string name)
    {
        triggers.Add(name);
        Log.Add("Trigger " + name);
        return triggers.Count;
    }

    public static void SwitchToTrigger(int index) => currentTrigger = index;

    public static void SetTriggerActive(bool active) => AddToTrigger(active ? "active" : "inactive");

    public void TriggerCondition_Timer(float seconds) => AddToTrigger($"condition Timer {F(seconds)} s");

    public void TriggerEffect_FireEvent(int index) => AddToTrigger("effect FireEvent " + triggers[index - 1]);

    public void TriggerEffect_ArmyMove(int player, int army, string place, string flag) =>
        AddToTrigger($"effect ArmyMove player {player} army {armies[army - 1]} to {place} {flag}");

    public void TriggerEffect_SetUnitTypeValue(string unitType, string field, float value) =>
        AddToTrigger($"effect SetUnitTypeValue {unitType} {field} {F(value)}");

    private static void AddToTrigger(string text) => Log.Add(triggers[currentTrigger - 1] + ": " + text);

    public static int CreateArmy(int player, string name)
    {
        armies.Add(name);
        Log.Add($"Army {name} of player {player}");
        return armies.Count;
    }

    public static void AddUnitsToArmy(int player, int army, int id) =>
        Log.Add($"Army {armies[army - 1]} of player {player}: unit #{id}");
}
