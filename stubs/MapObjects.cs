// Stand-in for the game's random-map engine: its classes, constraints, areas and object
// definitions. Constraints are only named; Build() succeeds unless a test makes it fail.
using System;
using System.Collections.Generic;

public class Class
{
    public static readonly Class All = new Class("all");
    public readonly string Name;

    public Class(string name) { Name = name; }
}

public class Constraint
{
    public readonly string Text;

    protected Constraint(string name, string rule) { Text = name + " (" + rule + ")"; }

    public void SetBufferDistance(float distance) { }
}

public class ClassDistanceConstraint : Constraint
{
    public ClassDistanceConstraint(string name, Class avoid, float distance)
        : base(name, $"class {avoid.Name} {RandomMap.F(distance)} m") { }
}

public class TerrainDistanceConstraint : Constraint
{
    public TerrainDistanceConstraint(string name, string terrain, bool within, float distance)
        : base(name, $"terrain {terrain} {within} {RandomMap.F(distance)} m") { }
}

public class TypeDistanceConstraint : Constraint
{
    public TypeDistanceConstraint(string name, string type, float distance)
        : base(name, $"type {type} {RandomMap.F(distance)} m") { }
}

public class CliffEdgeDistanceConstraint : Constraint
{
    public CliffEdgeDistanceConstraint(string name, Area cliff, float distance)
        : base(name, $"cliff edge of {cliff.Name} {RandomMap.F(distance)} m") { }
}

public class Area
{
    // A test may make the builds of the areas it names fail.
    public static Predicate<string> Fails = name => false;

    public readonly string Name;
    private readonly List<string> parts = new List<string>();
    private readonly List<Constraint> constraints = new List<Constraint>();
    private string size = "";
    private float? x, z;

    public Area(string name) { Name = name; }

    public float LocationX => x.Value;
    public float LocationZ => z.Value;

    public void SetSize(float min, float max) => size = $" size {RandomMap.F(min)}-{RandomMap.F(max)}";
    public void SetLocation(float x, float z) { this.x = x; this.z = z; }
    public void AddToClass(Class areaClass) => parts.Add("class " + areaClass.Name);
    public void SetMix(string mix) => parts.Add("mix " + mix);
    public void SetCliffType(string type) => parts.Add("cliff " + type);
    public void SetForestType(string type) => parts.Add("forest " + type);
    public void SetQuest(bool quest) { if (quest) parts.Add("quest"); }
    public void AddConstraint(Constraint constraint) => constraints.Add(constraint);
    public void SetWarnFailure(bool warn) { }
    public void SetCliffEdge(int count, float size, float variance, float spacing, int mapEdge) { }
    public void SetCliffHeight(float height, float variance, float ramp, bool scale) { }
    public void AddInfluenceSegment(float x1, float z1, float x2, float z2) { }
    public void SetCoherence(float coherence) { }
    public void SetSmoothDistance(int distance) { }
    public void SetForestDensity(float density) { }
    public void SetForestClumpiness(float clumpiness) { }
    public void SetForestUnderbrush(float underbrush) { }
    public void SetMinBlobs(int count) { }
    public void SetMaxBlobs(int count) { }
    public void SetMinBlobDistance(float distance) { }
    public void SetMaxBlobDistance(float distance) { }

    public bool Build()
    {
        if (Fails(Name))
        {
            RandomMap.Log.Add($"Area {Name} failed");
            return false;
        }
        x ??= (float)RandomMap.random.NextDouble();
        z ??= (float)RandomMap.random.NextDouble();
        RandomMap.builtAreas[Name] = this;
        RandomMap.Log.Add($"Area {Name} at ({RandomMap.F(LocationX)}, {RandomMap.F(LocationZ)}){size}" + RandomMap.Details(parts, constraints));
        return true;
    }
}

public class ObjectDef
{
    public readonly int mID = ++RandomMap.nextId;
    private readonly string name;
    private readonly List<string> parts = new List<string>();
    private readonly List<Constraint> constraints = new List<Constraint>();
    private float minDistance, maxDistance;

    public ObjectDef(string name) { this.name = name; }

    public void AddItem(string type, int count, float clusterDistance) => parts.Add(count + " " + type);
    public void AddToClass(Class objectClass) => parts.Add("class " + objectClass.Name);
    public void SetMinDistance(float distance) => minDistance = distance;
    public void SetMaxDistance(float distance) => maxDistance = distance;
    public void AddConstraint(Constraint constraint) => constraints.Add(constraint);

    public void PlaceAtLoc(int player, float x, float z, int count) =>
        RandomMap.Log.Add($"Place {name} #{mID} x{count} at ({RandomMap.F(x)}, {RandomMap.F(z)}) within {RandomMap.F(minDistance)}-{RandomMap.F(maxDistance)} m"
            + RandomMap.Details(parts, constraints));
}
