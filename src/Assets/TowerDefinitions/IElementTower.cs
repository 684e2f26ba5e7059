/*
 * Describes one tower definition: its type, element list, per-level stats, targeting and ability
 * values, and delegates for damage and AOE radius. TowerUtility looks definitions up by Type and
 * writes Level before handing one out.
 */
using EleTD;
using System;
using System.Collections.Generic;
using TDTK;

namespace Assets.TowerDefinitions
{
    public interface IElementTower
    {
        string Name { get; }
        _TowerType Type { get; }
        List<int> ElementList { get; }
        List<LevelStat> LevelStats { get; }
        float AOERadius { get; }
        float CoolDown { get; }
        int DamageType { get; }

        int Level { get; set; }
        float Range { get; }


        _TargetPriority TargetPriority { get; }
        bool UserStandardTurrentRoutine { get; }
        float AbilityRange { get; }
        float AbilityEffectMultiplier { get; }

        float MinRange { get; }
        LevelStat GetLevelStats();
        Func<float, Attack, float> DamageMethod { get; }
        Func<float, HitShoot, float> AoeRadiusMethod { get; }
    }
}
