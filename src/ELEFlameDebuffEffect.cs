/*
 * Burning effect attached to one creep and shared by every tower that sets it alight. Init parents
 * the effect to the creep. Each AddTower starts its own five-second damage routine and raises the
 * particle rate. The last routine to end clears the creep's flame buff and returns the object to
 * the pool. OnDisable resets the effect for reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TDTK;

public class EleFlameDebuffEffect : MonoBehaviour {
	
	public ParticleSystem pSystem;
	
	[Space(10)]
	public UnitCreep tgtCreep;
	public float range;
	public int towerCount=0;
	
	public int dmgType=2;
	
	private Transform thisT;
	private GameObject thisObj;
	
	public void Awake(){
		thisT=transform;
		thisObj=gameObject;
		
		pSystem.emissionRate=70;
	}
	
	public void Init(UnitCreep creep){
		if(creep==null || creep.dead)return;
		tgtCreep=creep;
		
		transform.parent=creep.thisT;	//for particle
		transform.localPosition=Vector3.zero;
	}
	
	public void AddTower(UnitTower tower){
		towerCount++;
		UpdateParticle();
		StartCoroutine(UpdateRoutine(tower));
	}
	
	public void UpdateParticle(){
		// The rate is 60 plus 15 per active tower, capped at 350. For example, 3 towers give 105,
		// and the cap is reached at 20 towers.
		pSystem.emissionRate=Mathf.Min(350, 60+towerCount*15);
	}
	
	public void OnDisable(){
		tgtCreep=null;
		// Resets to the same rate Awake uses, so a pooled effect starts fresh.
		pSystem.emissionRate=70;
		pSystem.Clear();
	}
	
	IEnumerator UpdateRoutine(UnitTower tower){
		int count=0;
		// The damage is read once, so later changes to the tower do not alter ticks already
		// scheduled.
		float damage=tower.damage;
		while(count<5){
			yield return new WaitForSeconds(1);
			
			// Each of the five ticks, one second apart, hits every creep GetUnitWithinRange
			// returns around the effect's position, not only tgtCreep.
			List<UnitCreep> tgtList=GameControl.GetUnitWithinRange<UnitCreep>(thisT.position, GameControl.CreepMask, 300, 0);
			for(int i=0; i<tgtList.Count; i++){
				tgtList[i].ApplyDamage(damage, dmgType, "Flame-effect (lvl ?)", tower);
			}
			
			count++;
		}
		
		towerCount--;
		
		if(towerCount<=0){
			if(tgtCreep!=null)tgtCreep.RemoveFlameBuff();

			ObjectPoolManager.Unspawn(thisObj);
		}
		else{
			UpdateParticle();
		}
	}
	
	public void TargetKilled(){
		// Unparenting leaves the effect where the creep died, and its running routines keep
		// ticking there.
		thisT.parent=null;
		tgtCreep=null;
	}
	
}
