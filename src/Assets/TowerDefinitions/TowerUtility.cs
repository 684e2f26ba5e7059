/*
 * Static helpers that price, time and look up towers. Cost, sell value and combine cost each find
 * the definition matching a _TowerType in TowerDefinitions.GetTowers(), require a LevelStat for
 * the given level, then pick a fixed amount from the element count and level; any miss yields 0.
 * Lookups by type fall back to the Arrow definition, and SetTowerStats and GetElementTower pair a
 * UnitTower with that definition. Buff helpers rank towers by _BuffPriority.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EleTD;
using TDTK;
using UnityEngine;

namespace Assets.TowerDefinitions
{
    public static class TowerUtility
    {
        public static int GetCost(int level, _TowerType type)
        {
            // The first definition with this type wins; a missing type or a level without a
            // LevelStat leaves cost at 0.
            var item = TowerDefinitions.GetTowers().FirstOrDefault(x => x.Type == type);
            int cost = 0;
            if (item != null)
            {
                var levelStat = item.LevelStats.FirstOrDefault(x => x.Level == level);
                if (levelStat != null)
                {
                    // The element count picks the price table. Counts 4 and 5, and levels absent
                    // from a table, fall through to 0; for example, one element at level 3 costs
                    // 2250.
                    var elementCount = item.ElementList.Count();
                    if (elementCount == 0)
                    {
                        if (level == 1) cost = 50;
                        else if (level == 2) cost = 80;
                    }
                    else if (elementCount == 1)
                    {
                        if (level == 1) cost = 175;
                        else if (level == 2) cost = 575;
                        else if (level == 3) cost = 2250;
                        else if (level == 4) cost = 10000;
                    }
                    else if (elementCount == 2)
                    {
                        if (level == 1) cost = 425;
                        else if (level == 2) cost = 1150;
                        else if (level == 3) cost = 3000;
                    }
                    else if (elementCount == 3)
                    {
                        if (level == 1) cost = 900;
                        else if (level == 2) cost = 3500;
                    }
                    else if (elementCount == 6)
                    {
                        cost = 13000;
                    }
                }
            }
            return cost;

        }

        /// <summary>
        /// Same lookup and fallbacks as GetCost, with separate amounts; several exceed the build
        /// cost, for example two elements at level 1 sells for 600 against a cost of 425.
        /// </summary>
        public static int GetSellValue(int level, _TowerType type)
        {
            var item = TowerDefinitions.GetTowers().FirstOrDefault(x => x.Type == type);
            int sell = 0;
            if (item != null)
            {
                var levelStat = item.LevelStats.FirstOrDefault(x => x.Level == level);
                if (levelStat != null)
                {
                    var elementCount = item.ElementList.Count();
                    if (elementCount == 0)
                    {
                        if (level == 1) sell = 50;
                        else if (level == 2) sell = 130;
                    }
                    else if (elementCount == 1)
                    {
                        if (level == 1) sell = 175;
                        else if (level == 2) sell = 750;
                        else if (level == 3) sell = 3000;
                        else if (level == 4) sell = 13000;
                    }
                    else if (elementCount == 2)
                    {
                        if (level == 1) sell = 600;
                        else if (level == 2) sell = 1750;
                        else if (level == 3) sell = 4750;
                    }
                    else if (elementCount == 3)
                    {
                        if (level == 1) sell = 1500;
                        else if (level == 2) sell = 5000;
                    }
                    else if (elementCount == 6)
                    {
                        sell = 13000;
                    }
                }
            }
            return sell;

        }

        /// <summary>
        /// Only element counts 1 and 2 have a combine price, 425 and 900; the level matters only in
        /// that a LevelStat for it must exist.
        /// </summary>
        public static int GetCombineCost(int level, _TowerType type)
        {
            var item = TowerDefinitions.GetTowers().FirstOrDefault(x => x.Type == type);
            int cost = 0;
            if (item != null)
            {
                var levelStat = item.LevelStats.FirstOrDefault(x => x.Level == level);
                if (levelStat != null)
                {
                    var elementCount = item.ElementList.Count();

                    if (elementCount == 1)
                    {
                        cost = 425;
                    }
                    else if (elementCount == 2)
                    {
                        cost = 900;
                    }
                }
            }
            return cost;

        }


        /// <summary>
        /// Cases are checked in order: dev mode gives 0, then periodic gives 6 regardless of
        /// elements, then element count and level decide. For example, one element at level 4 gives
        /// 3, two elements give 2, and any count not listed, such as 6, gives 10.
        /// </summary>
        public static float GetBuildDuration(int eleCount, int level, bool isPeriodic)
        {
            if (EleMode.InDevMode())
            {
                return 0;
            }
            else if (isPeriodic)
            {
                return 6;

            }
            else if (eleCount == 0 || ((eleCount == 1) && (level < 4)))
            {
                return 1;
            }
            else if (eleCount == 1 && level == 4)
            {
                return 3;
            }
            else if (eleCount == 2)
            {
                return 2;
            }
            else if (eleCount == 3)
            {
                return 3;
            }
            else
            {
                return 10;
            }
        }

        /// <summary>
        /// Returns the index of the first tower with the strictly highest GetCost, so ties keep the
        /// earlier index. Because value starts at -1, any non-empty list yields an index even when
        /// every cost is 0; an empty list yields -1.
        /// </summary>
        public static int GetTowerWithHighestValue(List<UnitTower> towerList)
        {
            int index = -1;
            int value = -1;
            for (int i = 0; i < towerList.Count; i++)
            {
                int cost = TowerUtility.GetCost(towerList[i].level, towerList[i].type);
                if (cost > value)
                {
                    value = cost;
                    index = i;
                }
            }
            return index;
        }


        public static UnitTower GetBuffTarget(List<UnitTower> towers)
        {
            // OrderBy is stable and ascending, so the lowest-numbered priority wins and ties go to
            // the earliest tower; an empty list gives null.
            return towers.OrderBy(x => x.buffPriority).FirstOrDefault();
        }

        public static bool IsBuffAble(UnitTower tower)
        {
            var result = true;
            // Only the two lowest-ranked values block buffs; every other priority counts as
            // buffable.
            if (tower.buffPriority == _BuffPriority.None || tower.buffPriority == _BuffPriority.NonBuffable)
            {
                result = false;
            }
            return result;


        }


        /// <summary>
        /// Random towers sell at the full rate. Otherwise zero-element towers keep 98% and any
        /// elemental tower keeps 90%.
        /// </summary>
        public static float GetSellMultiplier(bool isRandom, int eleCount, _TowerType type)
        {
            if (isRandom)
            {
                return 1;
            }
            else if (eleCount == 0)
            {
                return 0.98f;
            }
            else
            {
                return 0.90f;
            }
        }

        public static IElementTower GetTowerByType(_TowerType type)
        {
            var tower = TowerDefinitions.GetTowers().FirstOrDefault(x => x.Type == type);
            // Unknown types fall back to the Arrow definition, so the result is null only if Arrow
            // is also absent.
            if (tower == null)
            {
                tower = TowerDefinitions.GetTowers().FirstOrDefault(x => x.Type == _TowerType.Arrow);
            }
            return tower;
        }

        /// <summary>
        /// Extension method: resolves the definition with the Arrow fallback and returns whatever
        /// TowerDefinitions.SetTowerProperties gives back for the tower and that definition.
        /// </summary>
        public static UnitTower SetTowerStats(this UnitTower tower)
        {
            var towerConfig = GetTowerByType(tower.type);
            return TowerDefinitions.SetTowerProperties(tower, towerConfig);

        }

        public static IElementTower GetElementTower(UnitTower tower)
        {
            var towerConfig = GetTowerByType(tower.type);
            // Level is the definition's only settable member; it is set here so the returned
            // definition carries this tower's level.
            towerConfig.Level = tower.level;
            return towerConfig;
        }
    }
}
