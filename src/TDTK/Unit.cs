/*
 * Scans each frame for a creep to target, applies hits and damage to its own HP, handles stuns and
 * sets the dead flag. ScanForTargetRoutine runs as a coroutine and fills target by the chosen
 * priority rule, then drops it once it is disabled, dead, out of range or invincible. Damage goes
 * through ApplyEffect or the ApplyDamage overloads into DamageHP, which also triggers creep
 * reactions and raises onDamagedE; a lethal result leads to Dead. Subclasses supply range, damage
 * and creep or tower identity through the virtual getters, and _Dead hands the object back to the
 * pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace TDTK {
	public class Unit : MonoBehaviour {
		
		public int prefabID=-1;
		public int instanceID=-1;
		public string unitName="unit";
		public string desp="";
		
		[HideInInspector] public float HPRegenRate=0;
		public Sprite iconSprite;
		
		
		#region Stats
		[Header("Stats")]
		public float defaultHP=10;
		public float fullHP=10;
		public float HP=10;
		[HideInInspector] public float HPStaggerDuration=10;
		
		public Vector3 shootPointOffset=new Vector3(0f, 1f, 0f);
		
		public float hitThreshold=0.25f;
		
		protected bool isCreep=false;//	used to tell if a unit is crep or tower without doing a GetComponent<>()
		protected bool isTower=false;//	used to tell if a unit is crep or tower without doing a GetComponent<>()
		public bool IsCreep(){ return isCreep; }
		public bool IsTower(){ return isTower; }
		
		public virtual UnitTower GetUnitTower(){ return null; }
		public virtual UnitCreep GetUnitCreep(){ return null; }
		#endregion
		
		
		public bool rotateTurretAimInXAxis=true;
		
		[HideInInspector] public bool dead=false;
		public bool isDead{ get{ return dead; } }
		
		[HideInInspector] public bool stunned=false;
		/// <summary>
		/// Remaining stun time in seconds, counted down by StunRoutine each frame; ApplyStun
		/// overwrites it rather than adding to it.
		/// </summary>
		private float stunDuration=0;
		
		public _TargetPriority targetPriority=_TargetPriority.Random;
		
		public Transform targetPoint;
		
		protected enum _Construction{ None, Constructing, Deconstructing }
		protected _Construction construction=_Construction.None;
		/// <summary>
		/// Any construction state other than None counts as in construction, which stops
		/// ScanForTarget.
		/// </summary>
		public bool IsInConstruction(){ return (construction==_Construction.None) ? false : true; }	
		
		[HideInInspector] public GameObject thisObj;
		[HideInInspector] public Transform thisT;
	
		public Transform turretObject;
		public Transform barrelObject;
		
		[HideInInspector] public Unit target;
		
		protected bool turretOnCooldown=false;
		
		public int damageType=0;
		public int armorType=0;
		
		[HideInInspector] public float damageReductionMultiplier=1;
		
		
		public GameObject deadEffectObj;

		
		private string red="<color=#c80000ff>";
		private string grey="<color=#808080ff>";
		private string endCol="</color>";
		public delegate void DamagedHandler(Unit unit);
		/// <summary>
		/// Static, so subscribers hear about damage to every unit, raised from DamageHP after each
		/// HP decrease.
		/// </summary>
		public static event DamagedHandler onDamagedE;
		
		/// <summary>
		/// Caches gameObject and transform, which the rest of the class uses throughout; overrides
		/// must keep these assignments.
		/// </summary>
		public virtual void Awake(){
			thisObj=gameObject;
			thisT=transform;
		}
		
		////call when instantiated, in case of repeated deployment
		public void Init(){
			dead=false;
			stunned=false;
			
			fullHP=GetFullHP();
			HP=fullHP;
		}
		
		public virtual void Start(){}
		public virtual void OnEnable(){}
		public virtual void OnDisable(){}
		public virtual void Update (){}
		public virtual void FixedUpdate (){}
		
		
		public virtual void SetupTargetMask(){}
		/// <summary>
		/// Runs until stopped: each pass scans, waits a frame, and when
		/// GameControl.ResetTargetAfterShoot() is true it holds until turretOnCooldown clears
		/// before scanning again.
		/// </summary>
		public IEnumerator ScanForTargetRoutine(){
			SetupTargetMask();
		
			while(true){
				ScanForTarget();
				
				yield return null;
				
				if(GameControl.ResetTargetAfterShoot()){
					while(turretOnCooldown) yield return null;  //wait while attack is on cooldown, then resume scaning
				}
			}
		}
		
		private void ScanForTarget(){
			if(dead || IsInConstruction() || stunned) return;
		
			// A new target is only searched for when there is none; an existing one is kept until
			// it fails the checks in the else branch.
			if(target==null){
                List<UnitCreep> creepSeen=SpawnManager.GetCreepWithinRange(thisT.position, GetRange()*64.5f);
				if(creepSeen.Count>0){
					
					// Each priority loop skips invincible creeps and keeps the best so far with a
					// strict comparison, so ties keep the earlier creep; if every creep is
					// invincible, target stays null.
					if(targetPriority==_TargetPriority.Nearest){
						float targetNearest=Mathf.Infinity;
						for(int i=0; i<creepSeen.Count; i++){
							if(creepSeen[i].IsInvincible()) continue;
							
							float dist=Vector3.Distance(thisT.position, creepSeen[i].thisT.position);
							if(dist<targetNearest){
								targetNearest=dist;
								target=creepSeen[i];
							}
						}
					}
					else if(targetPriority==_TargetPriority.Furthest){
						float targetFurthest=0;
						for(int i=0; i<creepSeen.Count; i++){
							if(creepSeen[i].IsInvincible()) continue;
							
							float dist=Vector3.Distance(thisT.position, creepSeen[i].thisT.position);
							if(dist>targetFurthest){
								targetFurthest=dist;
								target=creepSeen[i];
							}
						}
                    }
					else if(targetPriority==_TargetPriority.Weakest){
						float targetWeakest=Mathf.Infinity;
						for(int i=0; i<creepSeen.Count; i++){
							if(creepSeen[i].IsInvincible()) continue;
							
							float HP=creepSeen[i].HP;
							if(HP<targetWeakest){
								targetWeakest=HP;
								target=creepSeen[i];
							}
						}
                    }
					else if(targetPriority==_TargetPriority.Toughest){
						float targetToughest=0;
						for(int i=0; i<creepSeen.Count; i++){
							if(creepSeen[i].IsInvincible()) continue;
							
							float HP=creepSeen[i].HP;
							
							if(HP>targetToughest){
								targetToughest=HP;
								target=creepSeen[i];
							}
						}
                    }
					else if(targetPriority==_TargetPriority.First){
						// First takes the lowest instanceID and Last the highest; creeps with IDs
						// 4, 9 and 2 give 2 for First and 9 for Last.
						float refInstanceID=Mathf.Infinity;
						for(int i=0; i<creepSeen.Count; i++){
							if(creepSeen[i].IsInvincible()) continue;
							
							if(creepSeen[i].instanceID<refInstanceID){
								refInstanceID=creepSeen[i].instanceID;
								target=creepSeen[i];
							}
						}
                    }
					else if(targetPriority==_TargetPriority.Last){
						float refInstanceID=0;
						for(int i=0; i<creepSeen.Count; i++){
							if(creepSeen[i].IsInvincible()) continue;
							
							if(creepSeen[i].instanceID>refInstanceID){
								refInstanceID=creepSeen[i].instanceID;
								target=creepSeen[i];
							}
						}
                    }
					
					else{
						// Removes invincible creeps in place, stepping i back after each RemoveAt
						// so the shifted element is still checked; with [A,B,C] and B invincible,
						// i returns to 1 to check C.
						for(int i=0; i<creepSeen.Count; i++){
							if(creepSeen[i].IsInvincible()){
								creepSeen.RemoveAt(i);
								i-=1;
							}
						}
						if(creepSeen.Count>0){
							target=creepSeen[Random.Range(0, creepSeen.Count)];
						}
					}
				}
				
			}
			else{
				// Clearing target here lets the next pass search again.
				float dist=Vector3.Distance (thisT.position, target.thisT.position);
						
				if(!target.thisObj.activeInHierarchy || target.dead || dist>GetRange() || target.IsInvincible()){
					target=null;
				}
			}
		}
		
		
		
		/// <summary>
		/// Dead, invincible and missed are each reported to attInstance and stop before any damage;
		/// only a real hit lowers HP, and a lethal hit or the destroy flag calls Dead with the
		/// source unit.
		/// </summary>
		public void ApplyEffect(AttackInstance attInstance){ 
			if(dead){
				attInstance.HitDead();
				return;
			}
			
			if(GetUnitCreep().IsInvincible()){
				attInstance.HitInvincible();
				return;
			}
			
			if(attInstance.missed){
				attInstance.HitMissed();
				return;
			}
			
			attInstance.Hit();
			
			DamageHP(attInstance.damage);
			
			if(attInstance.destroy || HP<=0){
				Dead(attInstance.srcUnit);
			}
		}
		
		
		/// <summary>
		/// Calling this while stunned only resets the remaining time, which the running routine
		/// picks up; stunned 2s with 1.5s gone, ApplyStun(1) ends the stun 1s later.
		/// </summary>
		public void ApplyStun(float duration){
			stunDuration=duration;
			if(!stunned)StartCoroutine(StunRoutine());
		} 
		private IEnumerator StunRoutine(){
			stunned=true;
			while(stunDuration>0){
				stunDuration-=Time.deltaTime;
				yield return null;
			}
			stunned=false;
		}
		
		
		public void ApplyDamage(float dmg, int dmgType, string dmgSrc="", UnitTower tower=null){
			// Scales damage by the modifier for this unit's armor against dmgType before the plain
			// overload applies and logs it; 10 damage at modifier 1.5 becomes 15.
			float modifier=DamageTable.GetModifier(armorType, dmgType);
			ApplyDamage(dmg*modifier, dmgSrc, tower);
		}
		
		
		public void ApplyDamage(float dmg, string dmgSrc="", UnitTower tower=null){
			// Captured before damage so the log can tell a hit on an already dead unit from the
			// hit that kills it.
			bool alreadyDead=dead;
			DamageHP(dmg);
			
			if(HP<=0f){
				// An avenger creep applies its debuff to the given tower before Dead runs.
				UnitCreep creep=GetUnitCreep();
				if(creep.avenger && tower!=null) tower.ApplyAvengerDebuff();
				Dead();
			}
			
			if(alreadyDead) UILog.Show(grey+dmgSrc+" damages "+unitName+" for "+dmg+". Target already dead."+endCol);
			else if(dead)   UILog.Show(grey+dmgSrc+" damages "+unitName+" for "+dmg+". "+endCol+red+"target is destroyed."+endCol);
			else            UILog.Show(grey+dmgSrc+" damages "+unitName+" for "+dmg+". "+endCol); 
		}
		
		
		public void RestoreHP(float value){
			// Keeps HP within 0 and fullHP; HP 8 of 10 restoring 5 yields 10.
			HP=Mathf.Clamp(HP+value, 0, fullHP);
		}
		
		/// <summary>
		/// HP is not clamped and can go negative, so callers test HP&lt;=0. With fullHP 100, a hit
		/// leaving HP 40 calls Swarm and one leaving 20 calls both Swarm and TimeLapse, on every
		/// such hit.
		/// </summary>
		private void DamageHP(float dmg){
			HP-=dmg;
			
			if(GetUnitCreep()!=null){
				if(GetUnitCreep().polarBuff>0) GetUnitCreep().dmgTakenDuringPolarBuff+=dmg;
				
				if(GetUnitCreep().swarm){
					if(HP>0 && HP<=fullHP*0.5f) GetUnitCreep().Swarm();
				}
				if(GetUnitCreep().timeLapse){
					if(HP<=fullHP*0.25f) GetUnitCreep().TimeLapse();
				}
			}
			
			if(onDamagedE!=null) onDamagedE(this);
		}
		
		
		/// <summary>
		/// Returns true only on the first call, so overrides can call this and run their death
		/// logic once.
		/// </summary>
		public virtual bool Dead(Unit killerUnit=null){
			if(dead) return false;  //return false because dead=true;
			
			dead=true;
			return true;
		}
		
		/// <summary>
		/// Waits delay seconds, or one frame when delay is zero or less, before unspawning into the
		/// pool.
		/// </summary>
		protected IEnumerator _Dead(float delay=0){ 
			if(delay>0) yield return new WaitForSeconds(delay);
			else		yield return null;
			
			ObjectPoolManager.Unspawn(thisObj);
		}
		
		
		
		public Transform GetTargetT(){ return (targetPoint!=null) ? targetPoint : thisT; }
		
		public float GetHP(){ return HP; }
		/// <summary>
		/// fullHP comes from defaultHP, and Init copies it into HP.
		/// </summary>
		public float GetFullHP(){ return defaultHP; }
		private float GetHPRegenRate(){ return HPRegenRate; }
		private float GetHPStaggerDuration(){ return HPStaggerDuration; }
		
		public virtual float GetDamage(){ return 0; }
		public virtual float GetCooldown(){ return 1; }
		public virtual float GetRange(){ return 300; }
		public virtual float GetAOERadius(){ return 0; }
		public virtual Transform GetShootObject(){ return null; }
		
		public virtual float GetDistFromDestination(){ return 0; }
		public virtual int GetLevel(){ return 1; }
		
		public virtual bool IsInvincible(){ return false; }
		
		/// <summary>
		/// Draws an editor line to the current target.
		/// </summary>
		private void OnDrawGizmos(){
			if(target!=null) Gizmos.DrawLine(transform.position, target.thisT.position);
		}
	}

}//end namespace
