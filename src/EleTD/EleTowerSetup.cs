/*
 * The stats step every placed or upgraded tower goes through: the tower's definition for its level,
 * then nextLevelTower, a hidden prefab of the same type one level up carrying that level's stats,
 * while the definition has that level (null otherwise). The hidden prefabs are copies of the TowerDB
 * prefabs kept under an inactive holder, one per type and level, so a copy made of one comes out
 * active, as from any prefab.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Assets.TowerDefinitions;

using TDTK;

namespace EleTD{
public class EleTowerSetup {
	
	private static GameObject holder;
	private static Dictionary<string, UnitTower> levelPrefabs=new Dictionary<string, UnitTower>();
	
	public static UnitTower GetTowerStats(UnitTower tower){
		tower=tower.SetTowerStats();
		
		int nextLevel=tower.level+1;
		bool hasNextLevel=TowerUtility.GetTowerByType(tower.type).LevelStats.Any(x=>x.Level==nextLevel);
		tower.nextLevelTower=hasNextLevel ? GetLevelPrefab(tower.type, nextLevel) : null;
		
		return tower;
	}
	
	private static UnitTower GetLevelPrefab(_TowerType type, int level){
		if(holder==null){	//gone with its scene
			holder=new GameObject("NextLevelTowers");
			holder.SetActive(false);
			levelPrefabs.Clear();
		}
		
		string key=type+"_"+level;
		if(!levelPrefabs.ContainsKey(key)){
			GameObject obj=Object.Instantiate(TowerDB.Load()[(int)type].gameObject, holder.transform);
			UnitTower prefab=obj.GetComponent<UnitTower>();
			prefab.level=level;
			BuildManager.AddPrefab(prefab);
			levelPrefabs[key]=prefab;
			GetTowerStats(prefab);
		}
		return levelPrefabs[key];
	}
	
}}
