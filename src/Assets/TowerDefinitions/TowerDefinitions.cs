/*
 * The 44 towers, one per _TowerType: elements, levels, stats and damage hooks. Element ids 1..6 are
 * Water..Darkness. Levels follow TowerUtility's cost table: single elements 4, duals 3, triples 2,
 * Arrow, Cannon and Periodic 1. Every number below is chosen for this build and named; a tower's
 * damage comes from the gold put into it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EleTD;
using TDTK;
using UnityEngine;

namespace Assets.TowerDefinitions
{
    public static class TowerDefinitions
    {
        // Chosen: a tower deals this much damage per second for each gold put into it.
        private const float DamagePerGoldPerSecond = 0.1f;
        // Chosen defaults, in the game units of UnitTower.range and aoeRadius.
        private const float DefaultRange = 400f;
        private const float DefaultCooldown = 1f;
        // Chosen: a level's AbilityDamage is this share of its Damage.
        private const float AbilityDamageShare = 0.5f;
        // Chosen: Light deals this much more for each hit in a row on the same creep.
        private const float LightBonusPerHit = 0.1f;
        // Chosen: Quark deals this much more per stack (UnitTower keeps up to 8).
        private const float QuarkBonusPerStack = 0.25f;
        // UnitTower's Hail turret calls DamageMethod itself on every (4 + 10)th attack.
        private const int HailStormInterval = 4 + 10;

        // Gold put into a tower by level: TowerUtility's sell values, i.e. its summed costs, by element
        // count. Repeated here because TowerUtility reads its costs from these definitions.
        private static readonly int[][] InvestedGold = {
            new[] { 50 }, new[] { 175, 750, 3000, 13000 }, new[] { 600, 1750, 4750 }, new[] { 1500, 5000 } };
        private const int PeriodicInvestedGold = 13000;

        public static List<IElementTower> GetTowers()
        {
            List<IElementTower> towers = new List<IElementTower>();
            foreach (_TowerType type in Enum.GetValues(typeof(_TowerType))) towers.Add(Define(type));
            return towers;
        }

        /// <summary>
        /// Copies the definition's stats for the tower's level onto the tower. A level the definition
        /// lacks (an Arrow, Cannon or Periodic raised by UpgradeWithElement) keeps the stats it has.
        /// </summary>
        public static UnitTower SetTowerProperties(UnitTower tower, IElementTower def)
        {
            def.Level = tower.level;
            LevelStat stat = def.LevelStats.FirstOrDefault(x => x.Level == tower.level);
            if (stat == null) return tower;

            tower.unitName = stat.Name;
            tower.description = stat.Description;
            tower.eleList = new List<int>(def.ElementList);
            tower.damageType = def.DamageType;
            tower.aoeRadius = def.AOERadius;
            tower.cooldown = def.CoolDown;
            tower.damage = stat.Damage;
            tower.range = def.Range;
            tower.minRange = def.MinRange;
            tower.targetPriority = def.TargetPriority;
            tower.useStandardTurretRoutine = def.UserStandardTurrentRoutine;
            tower.buffPriority = stat.BuffPriority;
            tower.abilityRange = def.AbilityRange;
            tower.abilityEffectMultiplier = def.AbilityEffectMultiplier;
            tower.abilityDamage = stat.AbilityDamage;
            tower.abilityMultiplier = stat.AbilityMultiplier;
            tower.buffMultiplier = stat.BuffMultiplier;
            tower.DamageMethod = def.DamageMethod;
            tower.AoeRadiusMethod = def.AoeRadiusMethod;
            return tower;
        }

        private static ElementTower Define(_TowerType type)
        {
            List<int> elements = ElementsOf(type);
            int count = elements.Count;
            float cooldown = DefaultCooldown, range = DefaultRange, aoe = 0, minRange = 0, abilityRange = 0;
            float abilityShare = AbilityDamageShare, abilityMultiplier = 0, buffMultiplier = 0;
            string description = count == 0 ? "Composite" : string.Join(" + ", elements.Select(x => ((_BaseElement)(x - 1)).ToString()));

            // Chosen per tower; each level multiplies abilityMultiplier and buffMultiplier by the level.
            switch (type)
            {
                case _TowerType.Cannon: cooldown = 1.5f; range = 350; aoe = 100; break;
                case _TowerType.Earth: cooldown = 1.5f; aoe = 100; break;
                case _TowerType.Gunpowder: cooldown = 1.5f; aoe = 100; break;
                case _TowerType.Obliteration: cooldown = 2f; aoe = 150; break;
                case _TowerType.Periodic: case _TowerType.Laser: range = 500; break;
                case _TowerType.Light: description = "Each hit in a row on the same creep deals more."; break;
                case _TowerType.Quark: description = "Hits in a row on the same creep build up to eight stacks of damage."; break;
                case _TowerType.Ephemeral: description = "Its damage fades while it keeps firing."; break;
                case _TowerType.Haste: description = "Fires faster with each attack in a row."; break;
                case _TowerType.Magic: range = 700; minRange = 150; description = "Its range shrinks with each shot."; break;
                case _TowerType.Tidal: aoe = 100; description = "Each shot in a row splashes less and hits harder."; break;
                case _TowerType.Darkness: abilityRange = 300; description = "Damage past a killed creep's HP carries to the nearest creep."; break;
                case _TowerType.Fire: description = "Sets its target ablaze."; break;
                case _TowerType.Flame: description = "Sets its target burning: creeps around it take damage for 5s."; break;
                case _TowerType.Hydro: abilityRange = 150; description = "Hit creeps may burst, damaging creeps around them."; break;
                case _TowerType.Erosion: description = "Hit creeps take damage over time and more damage."; break;
                case _TowerType.FlameThrower: abilityRange = 150; description = "Creeps it hit burst when they die."; break;
                case _TowerType.Vapor: case _TowerType.Nova:
                    cooldown = 1.5f; range = 300; abilityRange = 300; abilityShare = 1;
                    description = type == _TowerType.Vapor ? "Scalds every creep in range every 1.5s." : "Damages and slows every creep in range every 1.5s.";
                    break;
                case _TowerType.Quake: case _TowerType.Flooding: case _TowerType.Runic:
                    abilityRange = 150; description = "Its hits also damage creeps around the target."; break;
                case _TowerType.Blacksmith: abilityRange = 500; buffMultiplier = 0.15f; description = "Raises the damage of a tower in range for 60s."; break;
                case _TowerType.Well: abilityRange = 500; buffMultiplier = 0.1f; description = "Speeds up the attacks of a tower in range for 60s."; break;
                case _TowerType.Trickery: abilityRange = 500; description = "Clones a tower in range for a while."; break;
                case _TowerType.Polar: abilityRange = 300; abilityMultiplier = 0.1f; description = "Takes a share of the HP of creeps in range for 15s."; break;
                case _TowerType.Incantation: abilityRange = 300; description = "Creeps in range take more damage, most when alone."; break;
                case _TowerType.Jinx: abilityRange = 150; abilityMultiplier = 0.25f; description = "Creeps around its target later take a share of the HP they lost as damage."; break;
                case _TowerType.Hail: abilityRange = 300; abilityMultiplier = 1.5f; description = "Every 14th attack is a hail storm on every creep in range."; break;
                case _TowerType.Money: abilityMultiplier = 0.5f; description = "Creeps it kills pay more bounty."; break;
                case _TowerType.Life: abilityMultiplier = 0.02f; description = "A creep it kills may give back a life."; break;
            }

            int[] invested = type == _TowerType.Periodic ? new[] { PeriodicInvestedGold } : InvestedGold[count];
            List<LevelStat> levels = new List<LevelStat>();
            for (int level = 1; level <= invested.Length; level++)
            {
                float damage = DamagePerGoldPerSecond * invested[level - 1] * cooldown;
                levels.Add(new LevelStat
                {
                    Name = type.ToString(),
                    Level = level,
                    Description = description,
                    Damage = damage,
                    BuffPriority = BuffPriorityOf(type, count, level),
                    AbilityDamage = damage * abilityShare,
                    AbilityMultiplier = abilityMultiplier * level,
                    BuffMultiplier = buffMultiplier * level,
                });
            }

            return new ElementTower
            {
                Name = type.ToString(),
                Type = type,
                ElementList = elements,
                LevelStats = levels,
                AOERadius = aoe,
                CoolDown = cooldown,
                // Chosen: the tower's last element; Arrow, Cannon and Periodic are composite (0).
                DamageType = (count == 0 || count == 6) ? 0 : elements[count - 1],
                Level = 1,
                Range = range,
                MinRange = minRange,
                TargetPriority = _TargetPriority.First,
                // Vapor and Nova start their own target scan and act through their ability only.
                UserStandardTurrentRoutine = type != _TowerType.Vapor && type != _TowerType.Nova,
                AbilityRange = abilityRange,
                AbilityEffectMultiplier = 1,
                DamageMethod = DamageMethodOf(type),
                AoeRadiusMethod = AoeRadiusMethodOf(type),
            };
        }

        /// <summary>
        /// Singles are towers 1..6 (Water..Darkness); the duals (Vapor..Trickery) and then the triples
        /// (Impulse..Laser) take the element pairs and triples in lexicographic order; Periodic holds all six.
        /// </summary>
        private static List<int> ElementsOf(_TowerType type)
        {
            int index = (int)type;
            if (type == _TowerType.Arrow || type == _TowerType.Cannon) return new List<int>();
            if (type == _TowerType.Periodic) return new List<int> { 1, 2, 3, 4, 5, 6 };
            if (index <= (int)_TowerType.Darkness) return new List<int> { index };

            List<List<int>> combinations = new List<List<int>>();
            for (int a = 1; a <= 6; a++)
                for (int b = a + 1; b <= 6; b++) combinations.Add(new List<int> { a, b });
            for (int a = 1; a <= 6; a++)
                for (int b = a + 1; b <= 6; b++)
                    for (int c = b + 1; c <= 6; c++) combinations.Add(new List<int> { a, b, c });
            return combinations[index - (int)_TowerType.Vapor];
        }

        private static _BuffPriority BuffPriorityOf(_TowerType type, int count, int level)
        {
            if (count == 0 || type == _TowerType.Vapor || type == _TowerType.Nova) return _BuffPriority.None;
            if (type == _TowerType.Periodic) return _BuffPriority.Tier4Special;
            if (type == _TowerType.Blacksmith || type == _TowerType.Well || type == _TowerType.Trickery)
                return level == 1 ? _BuffPriority.Tier1Support : _BuffPriority.Tier2Support;
            if (count == 1)
            {
                _BuffPriority[] single = { _BuffPriority.Tier1Single, _BuffPriority.Tier2Single, _BuffPriority.Tier3Single, _BuffPriority.Tier4Special };
                return single[level - 1];
            }
            if (count == 2)
            {
                _BuffPriority[] dual = { _BuffPriority.Tier1Dual, _BuffPriority.Tier2Dual, _BuffPriority.Tier3Dual };
                return dual[level - 1];
            }
            return level == 1 ? _BuffPriority.Tier1Triple : _BuffPriority.Tier2Triple;
        }

        /// <summary>
        /// Identity, except for the towers whose counters UnitTower keeps.
        /// </summary>
        private static Func<float, Attack, float> DamageMethodOf(_TowerType type)
        {
            switch (type)
            {
                case _TowerType.Light: return (damage, attack) => damage * (1 + LightBonusPerHit * (attack.SourceTower.GetLightCounter() - 1));
                case _TowerType.Quark: return (damage, attack) => damage * (1 + QuarkBonusPerStack * attack.SourceTower.GetQuarkCounter());
                case _TowerType.Ephemeral: return (damage, attack) => damage * attack.SourceTower.ephemeralDmgMultiplier;
                case _TowerType.Tidal: return (damage, attack) => damage + attack.SourceTower.GetTidalDmgAddition();
                case _TowerType.Hail: return HailDamage;
                default: return (damage, attack) => damage;
            }
        }

        /// <summary>
        /// On the storm attack, every creep within the Hail tower's ability range takes its damage times
        /// its ability multiplier; other attacks keep their damage.
        /// </summary>
        private static float HailDamage(float damage, Attack attack)
        {
            if (attack.AttackCount % HailStormInterval != 0) return damage;

            UnitTower tower = attack.SourceTower;
            List<UnitCreep> creeps = SpawnManager.GetCreepWithinRange(tower.thisT.position, tower.abilityRange);
            for (int i = 0; i < creeps.Count; i++)
                creeps[i].ApplyDamage(damage * tower.abilityMultiplier, tower.damageType, "Hail-storm (lvl" + tower.level + ")", tower);
            return damage;
        }

        /// <summary>
        /// Identity, except Tidal: each shot in a row takes UnitTower's tidal reduction (game units) off
        /// its aoeRadius, so the splash shrinks in that proportion whatever unit the radius is given in.
        /// </summary>
        private static Func<float, HitShoot, float> AoeRadiusMethodOf(_TowerType type)
        {
            if (type != _TowerType.Tidal) return (radius, hit) => radius;
            return (radius, hit) =>
            {
                UnitTower tower = hit.AttackInstance.srcTower;
                return radius * Mathf.Max(0, 1 - hit.Shoot.GetTidalAOEReduction() / tower.aoeRadius);
            };
        }
    }
}
