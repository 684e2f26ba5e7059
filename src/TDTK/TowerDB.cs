/*
 * Holds the tower prefabs on a prefab in Resources (DB_ELETD/TowerDB), one per _TowerType in the
 * enum's order, so a list position is a tower type. Load returns them; SetupAllTowerStats registers
 * each with BuildManager, then gives it its stats, which registers its higher levels in turn, so a
 * saved tower's index finds its prefab and level again on loading.
 */
using UnityEngine;
using System.Collections.Generic;

using Assets.TowerDefinitions;

namespace TDTK {
	public class TowerDB : MonoBehaviour {
		public List<UnitTower> towerList=new List<UnitTower>();
		
		private static TowerDB LoadDB(){
			GameObject dbObj=Resources.Load("DB_ELETD/TowerDB", typeof(GameObject)) as GameObject;
			return dbObj.GetComponent<TowerDB>();
		}
		
		public static List<UnitTower> Load(){
			return new List<UnitTower>(LoadDB().towerList);
		}
		
		/// <summary>
		/// Needs BuildManager's instance, so it runs from BuildManager.Init.
		/// </summary>
		public static void SetupAllTowerStats(){
			List<UnitTower> list=LoadDB().towerList;
			for(int i=0; i<list.Count; i++){
				if(list[i]==null) continue;
				list[i].prefabID=i;
				BuildManager.AddPrefab(list[i]);
				EleTD.EleTowerSetup.GetTowerStats(list[i]);
			}
		}
	}
}
