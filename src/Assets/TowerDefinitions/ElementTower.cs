/*
 * Holds one tower's settable definition and looks up its per-level numbers. GetLevelStats matches
 * the tower's Level against the LevelStats list. Attack and HitShoot bundle the TDTK objects
 * handed to the DamageMethod and AoeRadiusMethod hooks, each of which maps a float to a float.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TDTK;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.TowerDefinitions
{
    public class ElementTower : IElementTower
    {
        /// <summary>
        /// Returns the first entry whose Level equals this.Level, so any later duplicates for that
        /// level are ignored. With no match it returns a new LevelStat whose numbers are zero and
        /// whose strings are null, never null itself. LevelStats must be assigned first, since
        /// FirstOrDefault throws on a null source.
        /// </summary>
        public LevelStat GetLevelStats()
        {
            LevelStat returner = new LevelStat();
            LevelStat found = LevelStats.FirstOrDefault(x => x.Level == this.Level);
            if (found != null)
            {
                // This is the stored instance, not a copy, so a caller's edits change the list
                // entry.
                returner = found;
            }

            return returner;
        }

        public string Name { get; set; }

        public EleTD._TowerType Type { get; set; }

        public List<int> ElementList { get; set; }
        public List<LevelStat> LevelStats { get; set; }

        public float AOERadius { get; set; }

        public float CoolDown { get; set; }

        public int DamageType { get; set; }

        public int Level { get; set; }

        public float Range { get; set; }

        public float MinRange { get; set; }

        public _TargetPriority TargetPriority { get; set; }

        public bool UserStandardTurrentRoutine { get; set; }

        public float AbilityRange { get; set; }

        public float AbilityEffectMultiplier { get; set; }

        public Func<float, Attack, float> DamageMethod { get; set; }

        public Func<float, HitShoot, float> AoeRadiusMethod { get; set; }
    }

    public class Attack
    {
        public UnitTower SourceTower { get; set; }
        public Unit SourceUnit { get; set; }
        public Unit TargetUnit { get; set; }
        public ShootObject Shoot { get; set; }
        public int AttackCount { get; set; }
    }

    public class HitShoot
    {
        public AttackInstance AttackInstance { get; set; }
        public ShootObject Shoot { get; set; }
    } 

    public class LevelStat
    {
        public string Name { get; set; }
        public int Level { get; set; }
        public string Description { get; set; }
        public float Damage { get; set; }
        public _BuffPriority BuffPriority { get; set; }
        public float AbilityDamage { get; set; }
        public float AbilityMultiplier { get; set; }
        public float BuffMultiplier { get; set; }
    }
}
