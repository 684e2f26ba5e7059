/*
 * The element towers' specials. UnitTower's AbilitySupportRoutine calls the Process...Target
 * routines on their cooldowns with the tower, its position and its abilityRange; AttackInstance
 * calls the ...Hit and ...Kill routines. Each acts through the UnitCreep or UnitTower method made for
 * it, and what has no log line of its own is written to the combat log.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.TowerDefinitions;

namespace TDTK {
public class EleTowerMechanicManager {
	
	private static string grey="<color=#808080ff>";
	private static string endCol="</color>";
	
	//support towers: the best buffable tower in range that holds no buff of this level yet
	public static void ProcessBlackSmithTarget(UnitTower tower, Vector3 pos, float range){
		UnitTower target=GetBuffTarget(tower, pos, range, x=>x.blacksmithBuff<tower.level);
		if(target==null) return;
		target.ApplyBlackSmithBuff(tower);
		Log(tower, "raises the damage of "+target.unitName+" by "+(tower.buffMultiplier*100).ToString("f0")+"%.");
	}
	
	public static void ProcessWellTarget(UnitTower tower, Vector3 pos, float range){
		UnitTower target=GetBuffTarget(tower, pos, range, x=>x.wellBuff<tower.level);
		if(target==null) return;
		target.ApplyWellBuff(tower);
		Log(tower, "speeds up the attacks of "+target.unitName+" by "+(tower.buffMultiplier*100).ToString("f0")+"%.");
	}
	
	private static UnitTower GetBuffTarget(UnitTower tower, Vector3 pos, float range, Func<UnitTower, bool> notBuffed){
		List<UnitTower> list=GameControl.GetUnitWithinRange<UnitTower>(pos, GameControl.TowerMask, range);
		list=list.Where(x=>x!=tower && !x.IsInConstruction() && TowerUtility.IsBuffAble(x) && notBuffed(x)).ToList();
		return TowerUtility.GetBuffTarget(list);
	}
	
	//creeps in range: each Polar level takes its share of HP once, until that debuff ends
	public static void ProcessPolarTarget(UnitTower tower, Vector3 pos, float range){
		List<UnitCreep> list=SpawnManager.GetCreepWithinRange(pos, range);
		for(int i=0; i<list.Count; i++){
			if(list[i].polarBuff<tower.level) list[i].ApplyPolarBuff(tower);
		}
	}
	
	public static void ProcessIncantationTarget(UnitTower tower, Vector3 pos, float range){
		List<UnitCreep> list=SpawnManager.GetCreepWithinRange(pos, range);
		for(int i=0; i<list.Count; i++) list[i].ApplyIncantationBuff(tower);
		if(list.Count>0) Log(tower, "curses "+list.Count+" creep(s).");
	}
	
	public static void ProcessNovaTarget(UnitTower tower, Vector3 pos, float range){
		List<UnitCreep> list=SpawnManager.GetCreepWithinRange(pos, range);
		for(int i=0; i<list.Count; i++){
			list[i].ApplyNovaBuff(tower);
			list[i].ApplyDamage(tower.abilityDamage, tower.damageType, "Nova-effect (lvl"+tower.level+")", tower);
		}
	}
	
	public static void ProcessVaporTarget(UnitTower tower, Vector3 pos, float range){
		AreaDamage(tower, pos, range, "Vapor-effect");
	}
	
	
	//Life: a kill may give back a life, with the tower's abilityMultiplier as the chance
	public static void LifeTowerKill(UnitTower tower, Vector3 pos){
		if(UnityEngine.Random.value>=tower.abilityMultiplier) return;
		GameControl.SetPlayerLife(GameControl.GetPlayerLife()+1);
		Log(tower, "gives back 1 life.");
	}
	
	//Money: a creep about to die to it pays abilityMultiplier more bounty, which its death hands out
	public static void MoneyTowerKill(UnitTower tower, Vector3 pos, UnitCreep creep){
		List<int> value=new List<int>(creep.valueRsc);
		value[0]=Mathf.RoundToInt(value[0]*(1+tower.abilityMultiplier));
		creep.valueRsc=value;
	}
	
	public static void MoneyTowerHit(UnitTower tower, Vector3 pos, UnitCreep creep){
		Log(tower, "takes a bounty of "+creep.valueRsc[0]+" gold from "+creep.unitName+".");
	}
	
	//Darkness: the damage past the killed creep's HP goes to the nearest creep around it
	public static void DarknessTowerHit(UnitTower tower, Vector3 pos, UnitCreep creep, float damage){
		float overflow=damage-creep.HP;
		if(overflow<=0) return;
		
		UnitCreep nearest=SpawnManager.GetCreepWithinRange(creep.thisT.position, tower.abilityRange).Where(x=>x!=creep)
			.OrderBy(x=>Vector3.Distance(x.thisT.position, creep.thisT.position)).FirstOrDefault();
		if(nearest!=null) nearest.ApplyDamage(overflow, "Darkness-overflow (lvl"+tower.level+")", tower);
	}
	
	public static void FireTowerHit(UnitTower tower, Vector3 pos, UnitCreep creep){
		creep.FireTowerHit();
		Log(tower, "sets "+creep.unitName+" ablaze.");
	}
	
	public static void FlameTowerHit(UnitTower tower, Vector3 pos, UnitCreep creep){
		creep.FlameTowerDebuff(tower);
	}
	
	public static void JinxTowerHit(UnitTower tower, Vector3 pos){
		List<UnitCreep> list=SpawnManager.GetCreepWithinRange(pos, tower.abilityRange);
		for(int i=0; i<list.Count; i++) list[i].ApplyJinxDebuff(tower);
		if(list.Count>0) Log(tower, "jinxes "+list.Count+" creep(s).");
	}
	
	public static void QuakeTowerHit(UnitTower tower, Vector3 pos){
		AreaDamage(tower, pos, tower.abilityRange, "Quake-effect");
	}
	
	public static void FloodingTowerHit(UnitTower tower, Vector3 pos){
		AreaDamage(tower, pos, tower.abilityRange, "Flooding-effect");
	}
	
	public static void RunicTowerHit(UnitTower tower, Vector3 pos, UnitCreep creep){
		AreaDamage(tower, creep.thisT.position, tower.abilityRange, "Runic-effect");
	}
	
	
	private static void AreaDamage(UnitTower tower, Vector3 pos, float range, string source){
		List<UnitCreep> list=SpawnManager.GetCreepWithinRange(pos, range);
		for(int i=0; i<list.Count; i++){
			list[i].ApplyDamage(tower.abilityDamage, tower.damageType, source+" (lvl"+tower.level+")", tower);
		}
	}
	
	private static void Log(UnitTower tower, string text){
		UILog.Show(grey+tower.unitName+" - lvl"+tower.level+" "+text+endCol);
	}
}
}
