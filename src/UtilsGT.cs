using System;

public partial class RMScript
{
    private const string _gtGuardianType = "NuggetGuardian";
    private int _gtTier;

    /// <summary>
    /// The player's level (map variable playerLevel), kept within the starting and the maximum
    /// level, gives the tier: _gtLevelsPerTier levels a tier.
    /// </summary>
    private void UtilsGT_PreInit()
    {
        int level = int.Parse(VariableGet("playerLevel", _gtStartingPlayerLevel.ToString()));
        level = Math.Clamp(level, _gtStartingPlayerLevel, _gtMaxPlayerLevel);
        _gtTier = (level - _gtStartingPlayerLevel) / _gtLevelsPerTier;
    }

    /// <summary>
    /// Creates the tier's trigger, active from the start, which gives the nugget guardians the
    /// tier's hit points and damage.
    /// </summary>
    private void UtilsGT_Init()
    {
        RandomMap.SwitchToTrigger(RandomMap.CreateTrigger(_gtPlayerTier + _gtCurrentTrackingIndex++));
        RandomMap.SetTriggerActive(true);
        TriggerEffect_SetUnitTypeValue(_gtGuardianType, "HitPoints", _gtNuggetHp[_gtTier]);
        TriggerEffect_SetUnitTypeValue(_gtGuardianType, "MeleeDps", _gtNuggetMeleeDps[_gtTier]);
        TriggerEffect_SetUnitTypeValue(_gtGuardianType, "RangedDps", _gtNuggetRangedDps[_gtTier]);
    }

    /// <summary>
    /// Places 4 nuggets for Small, 16 for Large and 8 for any other size, each with two guardians,
    /// away from the three classes. Unless allowWater is set, the nuggets avoid water.
    /// </summary>
    private void GenerateNuggets(string size, Class avoidPlayer, Class avoidQuestTargets, Class avoidCliff, bool allowWater)
    {
        int scale = string.Compare(size, "Small", true) == 0 ? 1 : string.Compare(size, "Large", true) == 0 ? 4 : 2;
        ObjectDef nuggetOD = new ObjectDef("Nugget");
        nuggetOD.AddItem("Nugget", 1, 0.0f);
        nuggetOD.AddItem(_gtGuardianType, 2, 4.0f);
        nuggetOD.SetMinDistance(0.0f);
        nuggetOD.SetMaxDistance(XFractionToMeters(.5f));
        nuggetOD.AddConstraint(new ClassDistanceConstraint("nugget vs player", avoidPlayer, 30.0f));
        nuggetOD.AddConstraint(new ClassDistanceConstraint("nugget vs quest targets", avoidQuestTargets, 10.0f));
        nuggetOD.AddConstraint(new ClassDistanceConstraint("nugget vs cliff", avoidCliff, 10.0f));
        if (!allowWater)
            nuggetOD.AddConstraint(new TerrainDistanceConstraint("nugget avoid water", "Land", false, 10.0f));
        nuggetOD.PlaceAtLoc(0, 0.5f, 0.5f, 4 * scale);
    }
}
