/*
 * What a tower fires. Shoot flies it toward the target (toward its last position once the target
 * is gone) at speed world units a second; on arrival it applies the attack to the target and,
 * when the tower has an AOE radius (through its AoeRadiusMethod), to every other creep within it
 * as isMainTarget=false copies. A Root or WindStorm shot also puts the creep's root or windstorm
 * buff on each creep it hits; an Electricity shot then chains to the nearest creeps not yet hit.
 * Finally it shows its hit effect, calls the tower back and returns to the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Assets.TowerDefinitions;

namespace TDTK {
	public class ShootObject : MonoBehaviour {
		public delegate void HitCallback();
		
		public _ShootObjectType type=_ShootObjectType.Projectile;
		public float speed=10;
		
		public GameObject hitEffect;
		public float hitEffectDuration=1f;	//chosen: seconds the hit effect stays
		
		public int chainCount=4;			//chosen: creeps an Electricity shot jumps to after its target
		public float chainRange=200;		//chosen: jump range in game units, when the tower has no ability range
		
		private float tidalAOEReduction=0;
		public void SetTidalAOEReduction(float value){ tidalAOEReduction=value; }
		public float GetTidalAOEReduction(){ return tidalAOEReduction; }
		
		private AttackInstance attInstance;
		private HitCallback callback;
		
		public void Shoot(AttackInstance attInst, Transform srcT, HitCallback hitCallback){
			attInstance=attInst;
			attInstance.shootObj=this;
			callback=hitCallback;
			StartCoroutine(ShootRoutine());
		}
		
		private IEnumerator ShootRoutine(){
			Unit target=attInstance.tgtUnit;
			Vector3 targetPos=target.GetTargetT().position;
			while(true){
				if(target.thisObj.activeInHierarchy && !target.dead) targetPos=target.GetTargetT().position;
				
				Vector3 dir=targetPos-transform.position;
				float step=speed*Time.deltaTime;
				if(dir.magnitude<=step) break;
				
				transform.position+=dir.normalized*step;
				yield return null;
			}
			transform.position=targetPos;
			Hit(targetPos);
		}
		
		private void Hit(Vector3 pos){
			attInstance.impactPoint=pos;
			Unit target=attInstance.tgtUnit;
			
			List<Unit> hitList=new List<Unit>{ target };
			if(target.thisObj.activeInHierarchy){
				target.ApplyEffect(attInstance);
				ApplyBuff(target);
			}
			
			float aoeRadius=GetAOERadius();
			if(aoeRadius>0){
				List<UnitCreep> list=SpawnManager.GetCreepWithinRange(pos, aoeRadius);
				for(int i=0; i<list.Count; i++){
					if(hitList.Contains(list[i])) continue;
					hitList.Add(list[i]);
					HitOther(list[i]);
				}
			}
			
			if(type==_ShootObjectType.Electricity) Chain(pos, hitList);
			
			if(hitEffect!=null) ObjectPoolManager.Spawn(hitEffect, pos, Quaternion.identity, hitEffectDuration);
			if(callback!=null) callback();
			
			tidalAOEReduction=0;
			ObjectPoolManager.Unspawn(gameObject);
		}
		
		private float GetAOERadius(){
			UnitTower tower=attInstance.srcTower;
			if(tower==null || tower.aoeRadius<=0) return 0;
			if(tower.AoeRadiusMethod==null) return tower.aoeRadius;
			return tower.AoeRadiusMethod(tower.aoeRadius, new HitShoot(){ AttackInstance=attInstance, Shoot=this });
		}
		
		/// <summary>
		/// A copy of the main attack for another creep; whether it kills is judged on that creep's HP.
		/// </summary>
		private void HitOther(Unit unit){
			AttackInstance inst=attInstance.Clone();
			inst.isMainTarget=false;
			inst.tgtUnit=unit;
			inst.shootObj=this;
			inst.impactPoint=attInstance.impactPoint;
			inst.destroy=inst.damage>=unit.HP;
			unit.ApplyEffect(inst);
			ApplyBuff(unit);
		}
		
		private void ApplyBuff(Unit unit){
			UnitCreep creep=unit.GetUnitCreep();
			UnitTower tower=attInstance.srcTower;
			if(creep==null || creep.dead || tower==null) return;
			
			if(type==_ShootObjectType.Root) creep.ApplyRootBuff(tower);
			else if(type==_ShootObjectType.WindStorm) creep.ApplyWindStormBuff(tower);
		}
		
		private void Chain(Vector3 pos, List<Unit> hitList){
			UnitTower tower=attInstance.srcTower;
			float range=(tower!=null && tower.abilityRange>0) ? tower.abilityRange : chainRange;
			
			for(int n=0; n<chainCount; n++){
				List<UnitCreep> list=SpawnManager.GetCreepWithinRange(pos, range);
				UnitCreep next=null;
				float nearest=Mathf.Infinity;
				for(int i=0; i<list.Count; i++){
					if(hitList.Contains(list[i])) continue;
					float dist=Vector3.Distance(pos, list[i].thisT.position);
					if(dist<nearest){ nearest=dist; next=list[i]; }
				}
				if(next==null) return;
				
				hitList.Add(next);
				HitOther(next);
				pos=next.thisT.position;
			}
		}
	}
}
