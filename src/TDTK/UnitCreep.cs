/*
 * Runs one enemy creep. It places the creep on a waypoint path, moves it with a NavMeshAgent whose
 * speed is recomputed every physics step, and applies its own abilities and the tower debuffs that
 * hit it. Init has to run after Awake has added the agent: it resets per-life state, starts one
 * coroutine per enabled ability flag and aims the agent at the first target waypoint. Update
 * counts the debuff timers down, and FixedUpdate reads them through GetMoveSpeed. Swarm and
 * _Resurrect set dead directly, which ends the fast and mechanical loops at their next check.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TDTK {

    /// <summary>
    /// Extends Unit with creep movement, abilities and debuffs. The IUnit interface is satisfied by
    /// exposing the inherited isDead flag explicitly.
    /// </summary>
    public class UnitCreep : Unit, Assets.TowerDefinitions.IUnit {
        public delegate void NewCreepHandler(UnitCreep unit);
        /// <summary>
        /// Raised at the end of Init and again when an undead creep comes back, so listeners can
        /// see the same creep twice in one life.
        /// </summary>
        public static event NewCreepHandler onNewCreepE;

        [Header("Creep Settings")]
        public int		    isEleBoss=-1;
        /// <summary>
        /// Read from the parent when a child is initialised with parentUnit. The child's fullHP
        /// becomes the parent's fullHP times this value.
        /// </summary>
        public float        spawnUnitHPMultiplier=0.5f;

        public GameObject     spawnUponDestroyed;
        public int            spawnUponDestroyedCount;
        public int            waveID;

        public int            lifeValue;

        public int            lifeCost=1;
        public int            scoreValue=1;
        /// <summary>
        /// Passed to ResourceManager.GainResource on death. Dead also reads element 0 for the gold
        /// sound and the floating text, so the list needs at least one entry.
        /// </summary>
        public List<int>      valueRsc=new List<int>();

        
        [Header("Creep Ability Settings")]
        public bool         healing;
        public bool         fast;
        public bool         undead;
        public bool         mechanical;
        public bool         regen;
        public bool         avenger;
        public bool         bulky;
        public bool         swarm;
        /// <summary>
        /// The two halves of a split swarm creep point at each other through swarmPartner. The
        /// first half to die only flags its partner, so SpawnManager.OnUnitDestroyed is called once
        /// per pair, by the second half.
        /// </summary>
        public bool         swarmChild;
        public UnitCreep  swarmPartner;
        public bool         swarmPartnerKilled;
        public bool         timeLapse;

        /// <summary>
        /// Fast creeps show this object during their bursts and hide it otherwise.
        /// ClearCreepAbilityIndicator detaches it and hands it to ObjectPoolManager.Unspawn when an
        /// ability is spent or the creep dies.
        /// </summary>
        public Transform    abIndicatorT;

        [Header("Animation and PathFinding")]
        public CreepSpriteAnimation spAnim;

        public float        rotateSpd=10.0f;
        public float        moveSpeed=3.0f;


        [HideInInspector] public NavMeshAgent agent;

        private Hover hover;

        /// <summary>
        /// Index of the waypoint the agent is heading for. A fresh creep starts at 1, and children
        /// copy the value from their parent so they keep the same target.
        /// </summary>
        public int waypointID=1;

        /// <summary>
        /// Added to every waypoint position used as a destination or an arrival check. Swarm halves
        /// store their sideways spawn displacement here, so each half follows the path shifted to
        /// its own side.
        /// </summary>
        private Vector3     pathDynamicOffset;
        public void SetPathDynamicOffset(Vector3 pos){ pathDynamicOffset=pos; }
        public Vector3 GetPathDynamicOffset(){ return pathDynamicOffset; }


        public PathTD path;

        private UnitCreepAnimation  aniInstance;

        public float        distFromDestination;


        /// <summary>
        /// Becomes 2.5 for one second out of every four while FastCreepRoutine runs, and is 1
        /// otherwise.
        /// </summary>
        private float eleFastCreepSpeedMultiplier=1;

        public bool			invincible=false;
        public ParticleSystem	invincibleEffect;

        /// <summary>
        /// Also caps regeneration: once this reaches one fullHP, the regen routine stops for the
        /// rest of the life.
        /// </summary>
        private float		healedAmount=0;  // for the regen ability

        public GameObject       swarmPrefab;
		
        /// <summary>
        /// Set when the undead creep comes back, so CanBeResurrect permits only one resurrection
        /// until Init or ClearCreepAbilityFlag resets it.
        /// </summary>
        private bool resurrected=false;
        /// <summary>
        /// Stops snapshot recording and blocks any second call to TimeLapse.
        /// </summary>
        private bool timeLapsed=false;
        /// <summary>
        /// Holds at most 30 snapshots taken 0.1 s apart, so the oldest one is about three seconds
        /// old.
        /// </summary>
        public List<TimeLapseSnap> timeLapseList=new List<TimeLapseSnap>();
		
        
        public override UnitCreep GetUnitCreep(){ return this; }

        bool Assets.TowerDefinitions.IUnit.isDead { get { return isDead; } }

        /// <summary>
        /// The layer is set before base.Awake runs. A SphereCollider is added only when the object
        /// has no collider yet. The agent gets zero angular speed and a very large acceleration, so
        /// it never turns itself and reaches full speed almost at once; facing is left to
        /// spAnim.ChangeDirection.
        /// </summary>
        public override void Awake(){
            isCreep=true;

            gameObject.layer=LayerManager.LayerCreep();

            base.Awake();

            if(thisObj.GetComponent<Collider>()==null){
                thisObj.AddComponent<SphereCollider>();
            }

            hover=thisObj.GetComponentInChildren<Hover>();

            agent=thisObj.AddComponent<NavMeshAgent>();
            agent.angularSpeed=0f;
            agent.acceleration=10000f;
            agent.stoppingDistance=0f; 
            agent.radius=0.1f;
        }

        public override void Start() { base.Start(); }
        /// <summary>
        /// Called after a pooled spawn, as Swarm does. It resets the per-life flags and picks the
        /// starting waypoint. With a parentUnit, the child takes over its parent's waypoint and a
        /// scaled fullHP instead of starting at waypoint 1 with its own values.
        /// </summary>
        public void Init(PathTD p, int ID, int wID, int priority=0, UnitCreep parentUnit=null) {
            Init();

            path=p;
            instanceID=ID;
            waveID=wID;

            agent.avoidancePriority=priority;

            if(parentUnit==null) waypointID=1;
            else{		
                waypointID=parentUnit.waypointID;
                // These two lines overwrite whatever Init() set. For example, a parent with fullHP
                // 400 and multiplier 0.5 gives the child 200 full HP and 200 current HP.
                fullHP=parentUnit.fullHP*parentUnit.spawnUnitHPMultiplier;
                HP=fullHP;
            }
			
            resurrected=false;

            eleFastCreepSpeedMultiplier=1;

            invincible=false;

            healedAmount=0;

            // Each ability starts its own coroutine on every Init. A creep with several flags runs
            // several of these loops at the same time.
            if(fast) StartCoroutine(FastCreepRoutine());

            if(mechanical) StartCoroutine(MechanicalCreepRoutine());

            if(regen) StartCoroutine(RegenCreepRoutine());

            if(timeLapse) StartCoroutine(TimeLapseCreepRoutine());


            // The destination includes the lane offset, and CheckWayPoint measures arrival against
            // that same offset point.
            agent.destination = path.GetWPPos(waypointID)+pathDynamicOffset;

            if(onNewCreepE!=null) onNewCreepE(this);
        }


        public override void Update() {
            base.Update();
			
            // Counts the tower-effect timers down by frame time, so those timers are measured in
            // seconds.
            CheckEleTDBuff();
        }

        public override void OnEnable() {
            // Replaces the base behaviour with sprite reactivation only; base.OnEnable is not
            // called.
            if(spAnim!=null) spAnim.gameObject.SetActive(true);
        }
        public override void OnDisable() {}


        /// <summary>
        /// When the creep is within 0.25 units of its offset waypoint, it moves on to the next one.
        /// Once the index reaches the waypoint count, ReachDestination runs; on a looping path it
        /// rewinds the index. For example, with 5 waypoints, arriving at index 4 gives 5 &gt;= 5.
        /// The agent and the sprite are then retargeted at whatever index results.
        /// </summary>
        private void CheckWayPoint () {
            float dist=Vector3.Distance(path.GetWPPos(waypointID)+pathDynamicOffset, thisT.position);
            if (dist < 0.25f) {
                waypointID++;
                if (waypointID >= path.GetPathWPCount()) ReachDestination();
				
				
                agent.destination = path.GetWPPos(waypointID)+pathDynamicOffset;
				
				
                if(spAnim!=null) spAnim.ChangeDirection(path.GetWPPos(waypointID));
            }
        }

        /// <summary>
        /// Public jump to another waypoint. The agent uses the lane offset, but the sprite faces
        /// the raw waypoint position.
        /// </summary>
        public void NewWaypointID (int idx) {
            waypointID=idx;
            agent.destination = path.GetWPPos(waypointID)+pathDynamicOffset;
			
            if(spAnim!=null) spAnim.ChangeDirection(path.GetWPPos(waypointID));
        }
	

        public override void FixedUpdate () {
            base.FixedUpdate();
			
            // Speed is recomputed every physics step, so fast bursts, slows and the zero speed
            // during resurrection all take effect within one step.
            agent.speed=GetMoveSpeed();

            CheckWayPoint();
        }

        /// <summary>
        /// On a looping path, this reports the arrival, clears the agent's route before teleporting
        /// to the loop point, and then sets the index one past that point, so the next target is
        /// the waypoint after it.
        /// </summary>
        private void ReachDestination () {
            if (path.loop) {
                GameControl.OnUnitReachDestination(this);
				
                waypointID=path.GetLoopPoint();
                agent.ResetPath();
                thisT.position=path.GetWPPos(waypointID);
                waypointID++;
            }
        }
		
		/// <summary>
		/// An undead creep that has not come back yet is resurrected instead and returns false.
		/// Otherwise, if base.Dead agrees, the on-death abilities fire, rewards are paid and the
		/// spawn bookkeeping is updated. The body is removed only after the death animation has
		/// played.
		/// </summary>
		public override bool Dead(Unit killerUnit=null){
			if(CanBeResurrect()){ Resurrect(); return false; }
			
            if(!base.Dead()) return false;
			
            if(healing) EleHealingCreep();
			
            if(avenger) EleAvengerCreep(killerUnit);
			
            // Has to run before ClearCreepBuff, which replaces hydroTowerList with an empty list.
            if(hydroTowerList.Count>0) ActivateHydroDebuff();
			
            if (abIndicatorT != null) ClearCreepAbilityIndicator();
			
			ResourceManager.GainResource(valueRsc, null, true);

            // Bosses, swarm halves and ordinary creeps each report their death through a different
            // call.
            if(isEleBoss>=0) {SpawnManager.RemoveUnit(this); EleBossManager.UnitDestroyed();}
            else if(swarmChild){ 
                if(swarmPartnerKilled) SpawnManager.OnUnitDestroyed(this);
                else{ swarmPartner.swarmPartnerKilled=true; SpawnManager.SwarmChildKilled(); }
            }
            else SpawnManager.OnUnitDestroyed(this);
			
            // Only the first tower in the list is passed in. Its abilityDamage and abilityRange
            // therefore apply to the stacks added by every tower.
            if(FlameThrowerTowers != null && FlameThrowerTowers.Count() > 0) OnDeadTriggerFlameThrower(FlameThrowerTowers.FirstOrDefault());

            // Element 0 is treated as gold. A positive value plays the gold sound and floats "+N"
            // one unit above the creep, formatted with no decimals.
            if (valueRsc[0] > 0) {
                AudioManager.OnGainGold();
                new ELETD_UI.TextOverlay(thisT.position + new UnityEngine.Vector3(0, 1f, 0), "+" + valueRsc[0].ToString("f0"));
            }

            agent.Stop();

            ClearCreepBuff();

            // spAnim.Dead returns a delay, and 0.1 s is added to it before _Dead runs. The
            // coroutine is started only while the object is active, because Unity cannot start
            // coroutines on inactive objects.
            float delay = spAnim.Dead() + 0.1f;
            if(thisObj.activeInHierarchy) StartCoroutine(_Dead(delay));
			
            return true;
        }


        /// <summary>
        /// Resets every ability flag along with the runtime state tied to it, which leaves a plain
        /// creep. isEleBoss also returns to -1.
        /// </summary>
        public void ClearCreepAbilityFlag(){
            healing=false;
            fast=false; eleFastCreepSpeedMultiplier=1;
            undead=false; resurrected=false;
            regen=false;
            avenger=false;
            bulky=false;
            swarm=false; swarmChild=false; swarmPartner=null; swarmPartnerKilled=false;
            mechanical=false; invincible=false;
            timeLapse=false; timeLapsed=false; timeLapseList=new List<TimeLapseSnap>();

            isEleBoss=-1;
        }

        public void SetAnimationComponent(UnitCreepAnimation ani){ aniInstance=ani; }
        /// <summary>
        /// Plays the hit animation only if a component was registered through
        /// SetAnimationComponent.
        /// </summary>
        public void Hit(){
            if(aniInstance!=null) aniInstance.PlayHit();
        }



        /// <summary>
        /// Example: a base speed of 3 during a fast burst (2.5), under a level 2 root and a level 1
        /// muck (0.7 * 0.9 = 0.63), gives 3 * 2.5 * 0.63 = 4.725.
        /// </summary>
        public float GetMoveSpeed(){ return moveSpeed*eleFastCreepSpeedMultiplier*GetTowerEleSpeedBuff(); }
        public override float GetDistFromDestination() { return distFromDestination; }

        /// <summary>
        /// Heals each creep returned within 300 units by a quarter of the dying healer's defaultHP.
        /// For example, a healer with 400 defaultHP restores 100 HP to each creep.
        /// </summary>
        private void EleHealingCreep(){
            List<UnitCreep> list=GameControl.GetUnitWithinRange<UnitCreep>(thisT.position, GameControl.CreepMask, 300, 0);
            for(int i=0; i<list.Count; i++){
                ObjectPoolManager.Spawn(EleSpawnInfo.GetHealingEffect(), list[i].thisT.position, Quaternion.identity, 1.5f);
                list[i].RestoreHP(defaultHP*0.25f);
            }
        }
        /// <summary>
        /// Does nothing when the killer is unknown. The debuff reaches towers within 250 units of
        /// the killer, not of the creep. Random.Range with int arguments gives the effect a yaw of
        /// 0 to 59 degrees.
        /// </summary>
        private void EleAvengerCreep(Unit tgtTower){
            if(tgtTower==null) return;

            ObjectPoolManager.Spawn(EleSpawnInfo.GetAvengerHitEffect(), tgtTower.thisT.position+new Vector3(0,0.5f,0), Quaternion.Euler(0, UnityEngine.Random.Range(0, 60), 0), 1.5f);

            List<UnitTower> list=GameControl.GetUnitWithinRange<UnitTower>(tgtTower.thisT.position, GameControl.TowerMask, 250, 0);
            for(int i=0; i<list.Count; i++) list[i].ApplyAvengerDebuff();
        }
		
        /// <summary>
        /// Repeats a four-second cycle: three seconds at normal speed with the indicator hidden,
        /// then one second at 2.5 times speed with it shown. dead is checked only between cycles.
        /// </summary>
        private System.Collections.IEnumerator FastCreepRoutine(){
            if(abIndicatorT!=null) abIndicatorT.gameObject.SetActive(false);
			
            while(!dead){
                yield return new WaitForSeconds(3);
                eleFastCreepSpeedMultiplier=2.5f;

                if(abIndicatorT!=null) abIndicatorT.gameObject.SetActive(true);
				
                yield return new WaitForSeconds(1);
                eleFastCreepSpeedMultiplier=1;

                if(abIndicatorT!=null) abIndicatorT.gameObject.SetActive(false);
            }
        }



        public override bool IsInvincible(){ return invincible; }
        /// <summary>
        /// A random start delay of up to 9 s staggers creeps. After that the creep is invincible
        /// for 3 s and vulnerable for 9 s, repeating until dead is seen.
        /// </summary>
        private System.Collections.IEnumerator MechanicalCreepRoutine(){
            yield return new WaitForSeconds(UnityEngine.Random.Range(0,9f));
			
            while(!dead){
                invincible=true;
                if(invincibleEffect!=null) invincibleEffect.Emit(1);
                yield return new WaitForSeconds(3);

                invincible=false;
                if(invincibleEffect!=null) invincibleEffect.Clear();
                yield return new WaitForSeconds(9);
            }
        }
		
        /// <summary>
        /// Heals at most 2.5% of fullHP per second and never beyond fullHP. It stops for good once
        /// this life's total healing reaches healLimit. Example: fullHP 200 at 190 HP heals min(10,
        /// 5) = 5. At full HP, the routine polls every fixed step instead of waiting a second.
        /// </summary>
        private System.Collections.IEnumerator RegenCreepRoutine(){
            // Captured when the routine starts, so a later change to fullHP does not move the cap.
            float healLimit=fullHP*1;
            while(true){
                if(HP<fullHP){
                    float heal=Mathf.Min(fullHP-HP, fullHP*0.025f);
                    heal=Mathf.Min(healLimit-healedAmount, heal);
                    healedAmount+=heal;
                    HP+=heal;
				
                    if(healedAmount>=healLimit) break;
                    yield return new WaitForSeconds(1);
                }
                yield return new WaitForSeconds(Time.fixedDeltaTime);
            }
        }
		
        
        /// <summary>
        /// Splits this creep into two pooled halves on either side of its path and then returns
        /// this object to the pool. The halves copy armour, damage type, sprites, speed, wave and
        /// rewards, and are linked as partners.
        /// </summary>
        public void Swarm(){
            dead=true;
            if(abIndicatorT != null) ClearCreepAbilityIndicator();


            Vector3 offset=(path.GetWPPos(waypointID)-thisT.position).normalized;
            // Turns the direction to the waypoint into a perpendicular in the XZ plane: (x, y, z)
            // becomes (z, 0, -x). For example, heading (1,0,0) gives (0,0,-1).
            offset=new Vector3(offset.z, 0, -offset.x);
            // A random sign decides which half goes on which side. TransformPoint treats the
            // scaled offset as local to this creep's transform.
            int multiplier=UnityEngine.Random.Range(0f,1f)>0.5f ? 1 : -1;

            Vector3 pos1= thisT.TransformPoint((offset)*0.65f*multiplier);
            Vector3 pos2= thisT.TransformPoint((offset)*0.65f*-multiplier);

            List<UnitCreep> list=new List<UnitCreep>();
            for(int i=0; i<2; i++){
                GameObject obj=ObjectPoolManager.Spawn(swarmPrefab, (i==0) ? pos1 : pos2, thisT.rotation);
                UnitCreep unit=obj.GetComponent<UnitCreep>();
                unit.armorType=this.armorType;
                unit.damageType=this.damageType;

                unit.spAnim.SetSprite(this.spAnim.spriteBack, this.spAnim.spriteFront, this.spAnim.spriteScale);

                // Each half keeps its spawn displacement as its lane offset.
                unit.pathDynamicOffset=((i==0) ? pos1 : pos2)-thisT.position;

                // defaultHP is set before Init. Init, with this creep as parent, then sets fullHP
                // and HP to this creep's fullHP times its spawnUnitHPMultiplier.
                unit.defaultHP=fullHP*0.5f;
                unit.moveSpeed=this.moveSpeed;


                // The list is shared by reference with the parent and both halves, not copied.
                unit.valueRsc=this.valueRsc;
                unit.waveID=this.waveID;

                // The first half reuses this creep's instanceID. The second half gets a new ID
                // from SpawnManager.AddDestroyedSpawn.
                int ID=(i>0) ? SpawnManager.AddDestroyedSpawn(unit) : instanceID;

                unit.Init(path, ID, waveID, this.agent.avoidancePriority, this);
                // The swarm fields are set after Init, which never touches them. Of the methods
                // here, only ClearCreepAbilityFlag clears them.
                unit.swarmChild=true;
                unit.swarmPartnerKilled=false;

                list.Add(unit);
            }

            list[0].swarmPartner=list[1];
            list[1].swarmPartner=list[0];

            // Effects parented to this creep go back to the pool before the creep itself does.
            ClearCreepBuff();

            ObjectPoolManager.Unspawn(thisObj);
        }
		
		
		
        public bool CanBeResurrect(){ return undead && !resurrected; }
        public void Resurrect(){	StartCoroutine(_Resurrect()); }
        /// <summary>
        /// Keeps the creep still and marked dead for 3 s in total: 2.5 s, then the effect, then 0.5
        /// s. It then returns at half of fullHP with its speed restored and raises onNewCreepE
        /// again.
        /// </summary>
        private IEnumerator _Resurrect(){
            dead=true;
            resurrected=true;
            if(abIndicatorT != null) ClearCreepAbilityIndicator();
            hover.enabled=false;
            // Speed is cached and set to zero rather than stopping the agent, because FixedUpdate
            // reads moveSpeed every step.
            float cachedSpeed=moveSpeed;
            moveSpeed=0;
            yield return new WaitForSeconds(2.5f);

            ObjectPoolManager.Spawn(EleSpawnInfo.GetUndeadEffect(), thisT.position, Quaternion.identity, 1.5f);
            yield return new WaitForSeconds(0.5f);

            hover.enabled=true;

            HP=fullHP*0.5f;
            dead=false;
            moveSpeed=cachedSpeed;
			
            if(onNewCreepE!=null) onNewCreepE(this);
        }
		
        /// <summary>
        /// Records position, HP and target waypoint every 0.1 s, dropping the oldest snapshot once
        /// there are 30, until TimeLapse fires.
        /// </summary>
        private IEnumerator TimeLapseCreepRoutine(){
            while(!timeLapsed){
                TimeLapseSnap snap=new TimeLapseSnap(thisT.position, HP, waypointID);
                if(timeLapseList.Count>=30) timeLapseList.RemoveAt(0);
                timeLapseList.Add(snap);
                yield return new WaitForSeconds(0.1f);
            }
        }
        /// <summary>
        /// Rewinds once to the oldest snapshot, about three seconds back, restoring position, HP
        /// and target waypoint. It needs at least one snapshot to have been recorded.
        /// </summary>
        public void TimeLapse(){
			if(timeLapsed) return;
			timeLapsed=true;
            ObjectPoolManager.Spawn(EleSpawnInfo.GetTimelapseEffect(), thisT.position, Quaternion.identity, 1.5f);
            thisT.position=timeLapseList[0].pos;
            HP=timeLapseList[0].HP;
            waypointID=timeLapseList[0].waypointID;
            agent.destination = path.GetWPPos(waypointID)+pathDynamicOffset;


            if(abIndicatorT!=null) ClearCreepAbilityIndicator();
        }

        public void SetAbilityIndicator(Transform indObjT){
            this.abIndicatorT=indObjT;
            // For a mechanical creep, the indicator's ParticleSystem becomes the invincibility
            // effect and emits at once if the creep is already invincible, so such an indicator
            // needs that component.
            if(mechanical){ invincibleEffect=abIndicatorT.GetComponent<ParticleSystem>(); if(invincible) invincibleEffect.Emit(1);  }
        }
        /// <summary>
        /// Detaches the indicator before pooling it, so it stops following the creep.
        /// invincibleEffect is dropped as well, since it can point at the same object.
        /// </summary>
        public void ClearCreepAbilityIndicator(){
            if(abIndicatorT == null) return;

            abIndicatorT.parent=null;
            ObjectPoolManager.Unspawn(abIndicatorT);
            abIndicatorT=null;

            invincibleEffect=null;
        }




        /// <summary>
        /// Resets the tower debuff timers, lists and tint, and returns each attached effect to the
        /// pool. Called on death and when swarming. Polar HP is reset without being given back.
        /// </summary>
        private void ClearCreepBuff(){
            fireTowerHit=0;
            spAnim.SetTint(Color.white);
            flameThrowerBuffList=new List<int>();
            FlameThrowerTowers=new List<UnitTower>();
            if(flameThrowerEff!=null){ ObjectPoolManager.Unspawn(flameThrowerEff);  flameThrowerEff=null; }

            jinxed=false;
            if(jinxedEff!=null){ ObjectPoolManager.Unspawn(jinxedEff);  jinxedEff=null; }

            polarBuff=0; currentPolarBuffValue=0; dmgTakenDuringPolarBuff=0;
            if(polarBuffEff!=null){ ObjectPoolManager.Unspawn(polarBuffEff);  polarBuffEff=null; }

            rootBuff1=0; rootBuff2=0;
            if(rootEff!=null){ ObjectPoolManager.Unspawn(rootEff);  rootEff=null; }
            erosionBuff1=0; erosionBuff2=0;
            if(erosionEff!=null){ ObjectPoolManager.Unspawn(erosionEff);  erosionEff=null; }
            incantationBuff1=0; incantationBuff2=0;
            if(incantationEff!=null){ ObjectPoolManager.Unspawn(incantationEff);  incantationEff=null; }
            muckBuff1=0; muckBuff2=0;
            if(muckEff!=null){ ObjectPoolManager.Unspawn(muckEff);  muckEff=null; }
            novaBuff1=0; novaBuff2=0;
            if(novaEff!=null){ ObjectPoolManager.Unspawn(novaEff);  novaEff=null; }
            windStormBuff1=0; windStormBuff2=0;
            if(windstormEff!=null){ ObjectPoolManager.Unspawn(windstormEff);  windstormEff=null; }


            hydroTowerList=new List<UnitTower>();
            if(hydroEff!=null){ ObjectPoolManager.Unspawn(hydroEff);  hydroEff=null; }

            // The flame effect is told its target was killed. The null assignment runs whether or
            // not an effect was set.
            if(flameEffect!=null) flameEffect.TargetKilled();  flameEffect=null;
        }

        /// <summary>
        /// Counts overlapping fire hits, each lasting 3 s, and clears the red tint only when the
        /// last one expires. For example, hits at 0 s and 2 s keep the creep red until 5 s.
        /// </summary>
        private int fireTowerHit=0;
        public void FireTowerHit(){ StartCoroutine(_FireTowerHit()); }
        private IEnumerator _FireTowerHit(){
            fireTowerHit+=1;
            spAnim.SetTint(Color.red);
            yield return new WaitForSeconds(3f);
            fireTowerHit-=1;
            if(fireTowerHit==0){ spAnim.SetTint(Color.white); }
        }



        //Flame Thrower
        public List<int> flameThrowerBuffList=new List<int>();
        /// <summary>
        /// Kept parallel to flameThrowerBuffList, with one entry per application.
        /// </summary>
        public List<UnitTower> FlameThrowerTowers = new List<UnitTower>();
        private GameObject flameThrowerEff=null;
        public void ApplyFlameThrowerBuff(UnitTower tower){
            if(flameThrowerEff==null){
                flameThrowerEff=ObjectPoolManager.Spawn(EleTD.EleTowerEffect.GetEffFlameThrower(), thisT.position, Quaternion.identity);
                flameThrowerEff.transform.parent=thisT;
            }

            FlameThrowerTowers.Add(tower);
            // Stack weight: a level 1 tower adds 1, and any other level adds 5.
            flameThrowerBuffList.Add((tower.level==1 ? 1 : 5));
        }
        /// <summary>
        /// Adds up the given tower's abilityDamage times each stack weight and deals the total to
        /// each creep returned within that tower's abilityRange. For example, abilityDamage 20 with
        /// stacks [1, 5] gives 20 + 100 = 120.
        /// </summary>
        public void OnDeadTriggerFlameThrower(UnitTower tower){
            
            if(flameThrowerBuffList.Count==0) return;
            AudioManager.PlaySound(tower.AbilitySound);

            float totalDamage=0;
            for(int i=0; i<flameThrowerBuffList.Count; i++){
                int buff=flameThrowerBuffList[i];
                totalDamage+=tower.abilityDamage*buff;
            }
            
            List<UnitCreep> list=GameControl.GetUnitWithinRange<UnitCreep>(thisT.position, GameControl.CreepMask, tower.abilityRange, 0);
			for(int i=0; i<list.Count; i++){
				list[i].ApplyDamage(totalDamage, tower.damageType, "FlameThrower-Death-effect (lvl"+tower.level+")", tower);
			}	
		}
        /// <summary>
        /// Resets the tint and the effect only; the stack lists stay as they are.
        /// </summary>
        public void ClearFlameThrowerEffect(){
            spAnim.SetTint(new Color(1, 1, 1, 1));
            flameThrowerEff=ClearEffect(flameThrowerEff);
        }
        /// <summary>
        /// Only forgets the reference; the effect object itself is left untouched here.
        /// </summary>
        public void RemoveFlameBuff(){ flameEffect=null; }
        //Flame Effect
        public EleFlameDebuffEffect flameEffect=null;
        /// <summary>
        /// One shared debuff effect per creep, created on the first flame tower hit. Later towers
        /// are added to it.
        /// </summary>
        public void FlameTowerDebuff(UnitTower tower){
            if(flameEffect==null){
                GameObject obj=ObjectPoolManager.Spawn(EleTD.EleTowerEffect.GetEffFlame(), thisT.position, Quaternion.identity);
                flameEffect=obj.GetComponent<EleFlameDebuffEffect>();
                flameEffect.Init(this);
            }
            flameEffect.AddTower(tower);
        }


        //Jinx
        private bool jinxed=false;
        private GameObject jinxedEff=null;
        /// <summary>
        /// Only one jinx at a time. Further applications during its 7.5 s are ignored.
        /// </summary>
        public void ApplyJinxDebuff(UnitTower tower){ 
            if(!jinxed) StartCoroutine(JinxBuff(tower)); 
        }
        /// <summary>
        /// Fires three times, every 2.5 s. Each tick deals the HP lost since the jinx began times
        /// abilityMultiplier, with damage type 0. Earlier ticks' damage counts toward later ones:
        /// starting at 100 HP with multiplier 0.5, being at 60 HP on the first tick deals 20.
        /// Max(0, ...) keeps any healing from producing negative damage.
        /// </summary>
        public IEnumerator JinxBuff(UnitTower tower){
            jinxed=true;
            jinxedEff=ObjectPoolManager.Spawn(EleTD.EleTowerEffect.GetEffJinx(), thisT.position, Quaternion.identity);
            jinxedEff.transform.parent=thisT;
            float startingHP=HP;

            for(int i=0; i<3; i++){
                yield return new WaitForSeconds(2.5f);
                float HPLost=Mathf.Max(0, startingHP-HP);
                ApplyDamage(HPLost*tower.abilityMultiplier, 0, "Jinx-effect (lvl"+tower.level+")", tower);
            }
            jinxed=false;
            jinxedEff=ClearEffect(jinxedEff);
        }

        //Polar
        public int polarBuff=0;
        private float currentPolarBuffValue=0;
        private GameObject polarBuffEff=null;
        public void ApplyPolarBuff(UnitTower tower){ StartCoroutine(PolarBuff(tower)); }
        /// <summary>
        /// Undoes any current polar effect, then removes abilityMultiplier of the current HP and
        /// stores it to hand back after 15 s. For example, 200 HP with 0.3 removes 60. The timed
        /// clear runs only if polarBuff still equals this tower's level.
        /// </summary>
        public IEnumerator PolarBuff(UnitTower tower){
            ClearPolarBuff(tower);
            polarBuff=tower.level;
            currentPolarBuffValue=HP*tower.abilityMultiplier;
            HP-=currentPolarBuffValue;
            ApplyDamage(0, 0, "polar debuff", tower);

            polarBuffEff=ObjectPoolManager.Spawn(EleTD.EleTowerEffect.GetEffPolar(), thisT.position, Quaternion.identity);
            polarBuffEff.transform.parent=thisT;

            yield return new WaitForSeconds(15);

            if(polarBuff==tower.level) ClearPolarBuff(tower);
        }
        /// <summary>
        /// Gives back the stored HP. Does nothing when no polar effect is active.
        /// </summary>
        public void ClearPolarBuff(UnitTower tower){
            if(polarBuff<=0) return;
            HP+=currentPolarBuffValue;
            ApplyDamage(0, 0, "restore polar debuff", tower);
            polarBuff=0;
            currentPolarBuffValue=0;
            dmgTakenDuringPolarBuff=0;
            if(polarBuffEff!=null){ ObjectPoolManager.Unspawn(polarBuffEff);  polarBuffEff=null; }
        }
        [HideInInspector] public float dmgTakenDuringPolarBuff;

        /// <summary>
        /// Buff and damage modification effects
        /// </summary>
        private float rootBuff1=0, rootBuff2=0;
        /// <summary>
        /// Like the other Buff1/Buff2 pairs, these hold the seconds left on the level 1 and level 2
        /// effect. Above zero means active, and CheckEleTDBuff keeps counting them down past zero.
        /// </summary>
        public float erosionBuff1=0, erosionBuff2=0;
        private float incantationBuff1=0, incantationBuff2=0;
        private float muckBuff1=0, muckBuff2=0;
        private float novaBuff1=0, novaBuff2=0;
        private float windStormBuff1=0, windStormBuff2=0;

        /// <summary>
        /// Running sum of abilityDamage from the active root routines, clamped back to zero before
        /// each addition.
        /// </summary>
        private float rootDamage;
        public float erosionDamage;

        private GameObject rootEff=null;
        public GameObject erosionEff=null;
        public GameObject incantationEff=null;
        public GameObject muckEff=null;
        public GameObject novaEff=null;
        private GameObject windstormEff=null;

        //Root
        public void ApplyRootBuff(UnitTower tower){ StartCoroutine(RootBuffRoutine(tower)); }
        /// <summary>
        /// Does nothing while either root timer is active, so root never stacks. Otherwise it deals
        /// abilityDamage once a second for five seconds; 10 damage gives 50 in total. Only tower
        /// levels 1 and 2 set a timer.
        /// </summary>
        public IEnumerator RootBuffRoutine(UnitTower tower){
            if(rootBuff1>0 || rootBuff2>0) yield break;

            rootEff=ClearEffect(rootEff);
            rootEff=ObjectPoolManager.Spawn(EleTD.EleTowerEffect.GetEffRootBuff(), thisT.position, Quaternion.identity);
            rootEff.transform.parent=thisT;
            AudioManager.PlaySound(tower.AbilitySound);

            if(tower.level==1) rootBuff1=5;
            else if(tower.level==2) rootBuff2=5;

            if(rootDamage<0) rootDamage=0;
            rootDamage+=tower.abilityDamage;

            for(int i=0; i<5; i++){
                yield return new WaitForSeconds(1);
                ApplyDamage(tower.abilityDamage, tower.damageType, "Root-effect (lvl"+tower.level+")", tower);
            }
            rootDamage-=tower.abilityDamage;
        }

        //Erosion
        public void ApplyErosionBuff(UnitTower tower){ StartCoroutine(ErosionBuffRoutine(tower)); }
        /// <summary>
        /// Uses the same gate and five ticks as root, but each tick adds GetErosionDamageAddition.
        /// While the level 2 timer is active, 10 damage becomes 13.6 per tick.
        /// </summary>
        public IEnumerator ErosionBuffRoutine(UnitTower tower){
            if(erosionBuff1>0 || erosionBuff2>0) yield break;

            erosionEff=ClearEffect(erosionEff);
            erosionEff=ObjectPoolManager.Spawn(EleTD.EleTowerEffect.GetEffErosion(), thisT.position, Quaternion.identity);
            erosionEff.transform.parent=thisT;

            if(tower.level==1) erosionBuff1=5;
            else if(tower.level==2) erosionBuff2=5;

            if(erosionDamage<0) erosionDamage=0;
            erosionDamage+=tower.abilityDamage;

            for(int i=0; i<5; i++){
                yield return new WaitForSeconds(1);
                float dmg=tower.abilityDamage+GetErosionDamageAddition(tower.abilityDamage);
                ApplyDamage(dmg, tower.damageType, "Erosion-effect (lvl"+tower.level+")", tower);
            }
            erosionDamage-=tower.abilityDamage;
        }

        //Incantation
        public void ApplyIncantationBuff(UnitTower tower){
            if(incantationEff==null){
                incantationEff=ObjectPoolManager.Spawn(EleTD.EleTowerEffect.GetEffIncantation(), thisT.position, Quaternion.identity);
                incantationEff.transform.parent=thisT;
            }

            if(tower.level==1) incantationBuff1=15;
            else if(tower.level==2) incantationBuff2=15;
        }

        //Muck
        public void ApplyMuckBuff(UnitTower tower){
            if(tower.level==1) muckBuff1=5;
            else if(tower.level==2) muckBuff2=5;

            if(muckEff==null){
                muckEff=ObjectPoolManager.Spawn(EleTD.EleTowerEffect.GetEffMuckBuff(), thisT.position, Quaternion.identity);
                muckEff.transform.parent=thisT;
            }
        }

        //Nova
        public void ApplyNovaBuff(UnitTower tower){
            if(tower.level==1) novaBuff1=3;
            else if(tower.level==2) novaBuff2=3;

            if(novaEff==null){
                novaEff=ObjectPoolManager.Spawn(EleTD.EleTowerEffect.GetEffNovaBuff(), thisT.position, Quaternion.identity);
                novaEff.transform.parent=thisT;
            }
        }

        //Windstorm
        public void ApplyWindStormBuff(UnitTower tower){
            if(tower.level==1) windStormBuff1=1;
            else if(tower.level==2) windStormBuff2=1;

            if(windstormEff==null){
                windstormEff=ObjectPoolManager.Spawn(EleTD.EleTowerEffect.GetEffWindstormBuff(), thisT.position, Quaternion.identity);
                windstormEff.transform.parent=thisT;
            }
        }

        //Hydro
        private List<UnitTower> hydroTowerList=new List<UnitTower>();
        private GameObject hydroEff=null;
        public void ApplyHydroBuff(UnitTower tower){ StartCoroutine(HydroRoutine(tower)); }
        /// <summary>
        /// Each application attaches a charge about half the time. An attached charge explodes
        /// around this creep after 1.5 s, using that tower's range and damage. The bubble effect is
        /// cleared once no charge remains.
        /// </summary>
        private IEnumerator HydroRoutine(UnitTower tower){
            if(UnityEngine.Random.Range(0f, 1f)<=0.5f){
                hydroTowerList.Add(tower);
                if(hydroEff==null){
                    hydroEff=ObjectPoolManager.Spawn(EleTD.EleTowerEffect.GetEffHydro(), thisT.position-CameraControl.camDir*2, Quaternion.identity);
                    hydroEff.transform.parent=thisT;
                }

                yield return new WaitForSeconds(1.5f);

                HydroExplode(tower);
                hydroTowerList.Remove(tower);
                AudioManager.PlaySound(tower.AbilitySound);
            }

            if(hydroTowerList.Count<=0) hydroEff=ClearEffect(hydroEff);
        }
        /// <summary>
        /// Called from Dead to set off every pending charge at once before the list is emptied.
        /// </summary>
        public void ActivateHydroDebuff(){
            for(int i=0; i<hydroTowerList.Count; i++) HydroExplode(hydroTowerList[i]);
            hydroTowerList=new List<UnitTower>();
            hydroEff=ClearEffect(hydroEff);
        }
        /// <summary>
        /// Deals the tower's abilityDamage to each creep the range query returns around this creep.
        /// </summary>
        public void HydroExplode(UnitTower tower){
            ObjectPoolManager.Spawn(EleTD.EleTowerEffect.GetEffHydroExplode(), thisT.position-CameraControl.camDir*2, Quaternion.identity);
            List<UnitCreep> list=GameControl.GetUnitWithinRange<UnitCreep>(thisT.position, GameControl.CreepMask, tower.abilityRange, 0);
            for(int i=0; i<list.Count; i++){
                list[i].ApplyDamage(tower.abilityDamage, tower.damageType, "Hydro-effect (lvl"+tower.level+")", tower);
            }
        }

        /// <summary>
        /// Returns null after unspawning, so callers have to write the result back to their own
        /// field; clearing the parameter alone would leave the caller's reference intact.
        /// </summary>
        public GameObject ClearEffect(GameObject effect){
            if(effect!=null){ ObjectPoolManager.Unspawn(effect);  effect=null; }
            return effect;
        }

        /// <summary>
        /// An effect object is removed once both levels of its timer have run out.
        /// </summary>
        private void CheckEleTDBuff(){
            rootBuff1-=Time.deltaTime;
            rootBuff2-=Time.deltaTime;
            if(rootBuff1<=0 && rootBuff2<=0 && rootEff!=null){ rootEff=ClearEffect(rootEff); }
            erosionBuff1-=Time.deltaTime;
            erosionBuff2-=Time.deltaTime;	
            if(erosionBuff1<=0 && erosionBuff2<=0 && erosionEff!=null){ erosionEff=ClearEffect(erosionEff); }
            incantationBuff1-=Time.deltaTime;
            incantationBuff2-=Time.deltaTime; 
            if(incantationBuff1<=0 && incantationBuff2<=0 && incantationEff!=null){ incantationEff=ClearEffect(incantationEff); }
            muckBuff1-=Time.deltaTime;
            muckBuff2-=Time.deltaTime; 
            if(muckBuff1<=0 && muckBuff2<=0 && muckEff!=null){ muckEff=ClearEffect(muckEff); }
            novaBuff1-=Time.deltaTime;
            novaBuff2-=Time.deltaTime; 
            if(novaBuff1<=0 && novaBuff2<=0 && novaEff!=null){ novaEff=ClearEffect(novaEff); }
            windStormBuff1-=Time.deltaTime;
            windStormBuff2-=Time.deltaTime; 
            if(windStormBuff1<=0 && windStormBuff2<=0 && windstormEff!=null){ windstormEff=ClearEffect(windstormEff); }
        }


        /// <summary>
        /// For each slow, level 2 (0.7) takes precedence over level 1 (0.9). Different slows
        /// multiply, so all four at level 2 give about 0.24.
        /// </summary>
        public float GetTowerEleSpeedBuff(){
    		float spdBuff=1;
    		if(rootBuff2>0) spdBuff*=0.7f;
    		else if(rootBuff1>0) spdBuff*=0.9f;
    		
    		if(muckBuff2>0) spdBuff*=0.7f;
    		else if(muckBuff1>0) spdBuff*=0.9f;
    		
    		if(novaBuff2>0) spdBuff*=0.7f;
    		else if(novaBuff1>0) spdBuff*=0.9f;
    		
    		if(windStormBuff2>0) spdBuff*=0.7f;
    		else if(windStormBuff1>0) spdBuff*=0.9f;

            return spdBuff;
    	}
        
        /// <summary>
        /// With one or two creeps within 150 units, it returns 145% (level 2) or 115% (level 1) of
        /// the damage. With none or more than two, it returns 115% or 105%. For example, 100 damage
        /// at level 2 with at most two nearby creeps returns 145.
        /// </summary>
        public float GetIncantationDamageAddition(float damage){
            float dmgBuff=0;
			if(incantationBuff2<=0 && incantationBuff1<=0) return dmgBuff;
			List<UnitCreep> list=GameControl.GetUnitWithinRange<UnitCreep>(thisT.position, GameControl.CreepMask, 150);
			if(list!=null && list.Count>0 && list.Count<=2){
				if(incantationBuff2>0){ dmgBuff=damage*1.45f; }
				else if(incantationBuff1>0){ dmgBuff=damage*1.15f; }
			}
			else{
				if(incantationBuff2>0) dmgBuff=damage*1.15f;
				else if(incantationBuff1>0) dmgBuff=damage*1.05f;
			}
            return dmgBuff;
        }
        /// <summary>
        /// Returns only the extra damage: 36% at level 2, 12% at level 1, otherwise 0.
        /// ErosionBuffRoutine adds it to the base damage.
        /// </summary>
        public float GetErosionDamageAddition(float damage){
            float dmgBuff=0;
            if(erosionBuff2>0) dmgBuff=damage*0.36f;
            else if(erosionBuff1>0) dmgBuff=damage*0.12f;
			return dmgBuff;
        }
    }
}
