/*
 * Defines the tower unit: it sets up a tower, runs its build and sell timers, fires it at targets,
 * and tracks per-type mechanics such as stacks, clones and buffs. InitTower is the entry point. It
 * registers the tower with BuildManager, prices it and starts the coroutines that fit its type.
 * Build or UnBuild then run the shared Building coroutine; a reversed run refunds the tower,
 * removes it and ends in Dead. TurretRoutine fires through Shoot, and the time stamp Shoot leaves
 * in lastShootTime lets the Ephemeral, Magic and Tidal routines drop their stacks after two idle
 * seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.TowerDefinitions;
using EleTD;
using ELETD_UI;
using UnityEngine;


namespace TDTK {
    public class UnitTower : Unit, IUnit {
        public delegate void TowerSoldHandler(UnitTower tower);
        /// <summary>
        /// These events are static, so one subscriber hears from every tower; each handler receives
        /// the tower that raised it.
        /// </summary>
        public static event TowerSoldHandler onSoldE;

        public delegate void ConstructionStartHandler(UnitTower tower);
        public static event ConstructionStartHandler onConstructionStartE;

        public delegate void TowerUpgradedHandler(UnitTower tower);
        public static event TowerUpgradedHandler onUpgradedE;

        public delegate void ConstructionCompleteHandler(UnitTower tower);
        public static event ConstructionCompleteHandler onConstructionCompleteE;
        
        public delegate void PlayConstructAnimation();
        public PlayConstructAnimation playConstructAnimation;

        public delegate void PlayDeconstructAnimation();
        public PlayDeconstructAnimation playDeconstructAnimation;

        //these are used to notified fx and sound manager about tower's attack, which should spawn/play the appropriate effect/sounds
        public delegate float PlayShootAnimation();
        public PlayShootAnimation playShootAnimation;

        /// <summary>
        /// Set by outside code; nothing shown here reads it.
        /// </summary>
        public int index;

        [HideInInspector] public string description = string.Empty;
        [Header("Tower Settings")]
        public _TowerType type;

        public SpriteRenderer spRenderer;

        /// <summary>
        /// Only its Count is read here: it feeds the build duration and the sell multiplier in
        /// TowerUtility.
        /// </summary>
        public List<int> eleList = new List<int>();

        [HideInInspector] public bool useStandardTurretRoutine = true;

        [Space(10)] public float aoeRadius = 0f;
        public float cooldown = 0;
        public float damage = 0;
        public float range = 0;
        [HideInInspector] public float minRange;

        public _BuffPriority buffPriority;
        public float abilityRange = 0f;
        [HideInInspector] public float abilityEffectMultiplier = 0f;
        [HideInInspector] public float abilityDamage = 0f;

        [HideInInspector] public float abilityMultiplier = 0;
        [HideInInspector] public float buffMultiplier = 0;

        /// <summary>
        /// Hail towers call this directly every fourteenth attack, so it must be assigned before a
        /// Hail tower gets a target.
        /// </summary>
        [HideInInspector] public Func<float, Attack, float> DamageMethod = null;
        [HideInInspector] public Func<float, HitShoot, float> AoeRadiusMethod = null;

        [HideInInspector] public _TargetMode targetMode;

        [HideInInspector] public AudioClip HitSound;
        public AudioClip AbilitySound;

        [HideInInspector] public bool disableInBuildManager = false;

        [HideInInspector] public GameObject buildingEffect = null;
        [HideInInspector] public GameObject builtEffect = null;

        [HideInInspector] public float builtDuration = 0;
        [HideInInspector] public float buildDuration;

        [HideInInspector] public bool sold = false;

        /// <summary>
        /// Set by SetAsSampleTower, which also moves the tower far above the play area.
        /// </summary>
        private bool isSampleTower = false;

        private float fadeDuration = 0.35f;

        public Transform shootObject;

        private int attackCounter = 0;

        [HideInInspector] public Unit lastTargetAttacked;

        /// <summary>
        /// Written each time Shoot fires; the Ephemeral, Magic and Tidal routines compare it with
        /// Time.time to reset their stacks after two idle seconds.
        /// </summary>
        protected float lastShootTime = 0;

        [Space(10)] public Transform poisonSuperShootObject;

        [HideInInspector] public UnitTower prevLevelTower = null;
        /// <summary>
        /// Prefab that UpgradeToNextTower instantiates; null means there is no further level and
        /// the upgrade returns null.
        /// </summary>
        public UnitTower nextLevelTower = null;
        private bool upgradedWithElement = false;

        #region Stackable Towers

        #region QUARK

        /// <summary>
        /// Capped at 8 by IncreaseQuark and halved, rounding down, by ResetQuark.
        /// </summary>
        private int quarkCounter;

        #endregion

        #region HASTE

        /// <summary>
        /// Counts attacks that came less than four seconds apart, up to 15; each one shortens the
        /// Haste cooldown.
        /// </summary>
        private int hasteCounter;
        private float lastHasteIncreaseTime;

        #endregion

        #region EPHEMERAL

        public Renderer rendEphemeral;
        public float ephemeralDmgMultiplier = 1;
        public float ephemeralTimer = 2;
        /// <summary>
        /// Seconds the damage multiplier has spent at its floor; after two of them the multiplier
        /// jumps back to 1.
        /// </summary>
        private float ephemeralMaxTimer;

        #endregion

        #region MAGIC

        /// <summary>
        /// Zero or negative: each Magic shot lowers it by 75 and MagicRoutine clears it after two
        /// idle seconds.
        /// </summary>
        private float magicRangeExtension = 0f;

        #endregion

        #region TIDAL

        private float tidalAOEReduction = 0f;
        private float tidalDmgAddition = 0f;

        #endregion

        #region TRICKERY

        [HideInInspector] public bool isClone = false;
        private UnitTower cloneParent = null;
        /// <summary>
        /// Clones this tower spawned; CloneExpired removes entries, and selling the tower destroys
        /// one of them at random.
        /// </summary>
        private List<UnitTower> cloneList = new List<UnitTower>();
        /// <summary>
        /// Starts far in the past so OnClonedCD is false until the first clone is made.
        /// </summary>
        private float clonedTime = -100;

        #endregion

        #region BLACKSMITH

        public float blacksmithBuff = 0;
        public float blacksmithBuffMultiplier = 0;

        #endregion

        #region WELL

        public float wellBuff = 0;
        public float wellBuffMultiplier = 0;

        #endregion

        #region AVENGER

        public int avengerDebuffStack = 0;
        /// <summary>
        /// Damage factor built from avengerDebuffStack as 0.95 to the power of the stack count.
        /// </summary>
        private float avengerDebuff = 1;

        #endregion

        #endregion

        /// <summary>
        /// Debug points shared by all towers; AddPoint keeps both lists the same length so index i
        /// of each describes one sphere.
        /// </summary>
        public static List<Vector3> posList = new List<Vector3>();
        public static List<float> radiusList = new List<float>();


        public int level = 1;

        /// <summary>
        /// Two entries set in InitTower: the TowerUtility cost for the level and type, then 1 for
        /// Periodic towers and 0 otherwise.
        /// </summary>
        [HideInInspector] public List<int> value = new List<int>();

        /// <summary>
        /// Starts at 1 and returns to 1 on ResetLight.
        /// </summary>
        private int lightCounter = 1;

        public override UnitTower GetUnitTower() {
            return this;
        }

        public override float GetDamage() {
            // Negative damage is clamped to 0 before the Avenger factor applies; two stacks give
            // 0.95 × 0.95 = 0.9025 of base.
            return Mathf.Max(0, damage) * avengerDebuff;
        }

        public override float GetCooldown() {
            float output = cooldown;
            // Haste towers use the stack-reduced cooldown that UpdateHasteCD keeps; the 0.05 floor
            // then applies to every type.
            if (type == _TowerType.Haste) output = GetHasteTowerCD();
            return Mathf.Max(0.05f, output);
        }

        public override float GetRange() {
            if (type == _TowerType.Magic) {
                // Magic towers add their range extension (zero or negative) before scaling; other
                // types clamp negative range to 0. Both divide by the same constant as
                // GetAOERadius.
                return (range + GetMagicRangeExtension()) / 64.5f;
            }
            return Mathf.Max(0, range) / 64.5f;
        }

		public override float GetAOERadius() {
            return aoeRadius / 64.5f;
        }

        public override void Awake() {
			isTower = true;
            
            // The layer is set before base.Awake runs.
            gameObject.layer = LayerManager.LayerTower();
            
            base.Awake();
            // The first child must carry a SpriteRenderer; the fade, tint and flash code all draw
            // through it.
            spRenderer = thisT.GetChild(0).GetComponent<SpriteRenderer>();
        }

        public override void Start() {
            base.Start();
        }

        /// <summary>
        /// Must run before the tower acts. It sets instanceID, registers with BuildManager and
        /// starts coroutines. Calling it again, as SetClone does on a copied tower, starts another
        /// set.
        /// </summary>
        public void InitTower(int Id) {
            Init();
            instanceID = Id;

            BuildManager.AddTower(this);

            bool isPeriodicTower = type == _TowerType.Periodic;

            // Periodic towers get a second entry of 1, matching what GetValue and GetCost return
            // for that type.
            value = new List<int>(new[] {Assets.TowerDefinitions.TowerUtility.GetCost(level, type), isPeriodicTower ? 1 : 0});

            if (useStandardTurretRoutine) StartCoroutine(ScanForTargetRoutine());
            if (useStandardTurretRoutine) StartCoroutine(TurretRoutine());

            // The number passed to each ability routine is its cooldown in seconds: 15 for the
            // Blacksmith and Well buffs, 1 for Polar and Incantation, and 1.5 for Nova and Vapor.
            if (type == _TowerType.Blacksmith)
                StartCoroutine(AbilitySupportRoutine(15, EleTowerMechanicManager.ProcessBlackSmithTarget));
            if (type == _TowerType.Well) StartCoroutine(AbilitySupportRoutine(15, EleTowerMechanicManager.ProcessWellTarget));

            if (type == _TowerType.Polar)
                StartCoroutine(AbilitySupportRoutine(1, EleTowerMechanicManager.ProcessPolarTarget));
            if (type == _TowerType.Incantation)
                StartCoroutine(AbilitySupportRoutine(1, EleTowerMechanicManager.ProcessIncantationTarget));

            // Nova and Vapor get their own target scan because their ability routine waits until a
            // target exists.
            if (type == _TowerType.Nova) {
                StartCoroutine(AbilitySupportRoutine(1.5f, EleTowerMechanicManager.ProcessNovaTarget));
                StartCoroutine(ScanForTargetRoutine());
            }

            if (type == _TowerType.Vapor) {
                StartCoroutine(AbilitySupportRoutine(1.5f, EleTowerMechanicManager.ProcessVaporTarget));
                StartCoroutine(ScanForTargetRoutine());
            }

            if (type == _TowerType.Ephemeral) StartCoroutine(EphemeralRoutine());
            if (type == _TowerType.Runic) StartCoroutine(RunicCDRoutine());

            if (type == _TowerType.Magic) StartCoroutine(MagicRoutine());
            if (type == _TowerType.Tidal) StartCoroutine(TidalRoutine());

            if (type == _TowerType.Trickery) StartCoroutine(TrickeryRoutine());

            // These five types get no generic shoot object here; Periodic gets its own on the next
            // check.
            if (type != _TowerType.Windstorm &&
                type != _TowerType.Roots &&
                type != _TowerType.Ice &&
                type != _TowerType.Periodic &&
                type != _TowerType.Electricity)
                shootObject = EleShootObjectManager.SetupShootObject(damageType, aoeRadius).transform;

            if (type == _TowerType.Periodic)
                shootObject = EleShootObjectManager.GetPeriodicShootObject().transform;
        }

        public float GetBuildDuration() {
            // Duration depends on element count, level and whether the tower is Periodic, as
            // computed by TowerUtility.
            return Assets.TowerDefinitions.TowerUtility.GetBuildDuration(eleList.Count, level, type == _TowerType.Periodic);
        }

        public void UnBuild() {
            // A zero-length reversed build: it skips the timed loop and goes straight to the sell
            // steps in the same frame.
            StartCoroutine(Building(0, true));
        }

        public float Build() {
            float duration = GetBuildDuration();
            StartCoroutine(Building(duration));
            return duration;
        }

        /// <summary>
        /// One coroutine serves both building and selling. It sets the construction state, waits
        /// buildDuration seconds by summing Time.deltaTime, then clears the state and runs either
        /// the completion or the sell branch.
        /// </summary>
        IEnumerator Building(float duration, bool reverse = false) {
            construction = !reverse ? _Construction.Constructing : _Construction.Deconstructing;

            builtDuration = 0;
            buildDuration = duration;

            if (buildingEffect != null) ObjectPoolManager.Spawn(buildingEffect, thisT.position, thisT.rotation);

            // Only forward builds announce their start; a sale raises onSoldE at the end instead.
            if (!reverse && onConstructionStartE != null) onConstructionStartE(this);

            if (buildDuration > 0) {
                // The one-frame wait puts the animation callbacks in the frame after the start
                // event.
                yield return null;

                if (!reverse && playConstructAnimation != null) playConstructAnimation();
                else if (reverse && playDeconstructAnimation != null) playDeconstructAnimation();

                while (true) {
                    yield return null;

                    builtDuration += Time.deltaTime;
                    // The loop ends on the first frame the accumulated time passes the duration;
                    // with 2s at 60 fps that is about frame 121.
                    if (builtDuration > buildDuration) break;
                }
            }

            // Clearing this releases the turret, ability and stack routines that wait on
            // IsInConstruction.
            construction = _Construction.None;

            if (!reverse) {
                if (onConstructionCompleteE != null) onConstructionCompleteE(this);

                if (builtEffect != null) ObjectPoolManager.Spawn(builtEffect, thisT.position, thisT.rotation);
            }

            // Sell branch. It announces the sale, removes the tower from BuildManager, refunds
            // GetSellValue unless this is a clone, destroys one random clone if any exist, then
            // calls Dead.
            if (reverse) {
                if (onSoldE != null) onSoldE(this);

                //THIS REMOVES THE TOWER FROM THE BUILDMANAGER
                BuildManager.RemoveTower(this);

                if (!isClone) ResourceManager.GainResource(GetSellValue());

                if (cloneList.Count > 0) cloneList[UnityEngine.Random.Range(0, cloneList.Count)].DestroyClone();

                Dead();
            }
        }

        /// <summary>
        /// A ratio from 0 to 1. Build counts up and deconstruction counts down. With a zero
        /// duration the state is cleared in the same frame, so the divisions only run while
        /// buildDuration is positive.
        /// </summary>
        public float GetBuildProgress() {
            if (construction == _Construction.Constructing) return builtDuration / buildDuration;
            if (construction == _Construction.Deconstructing) return (buildDuration - builtDuration) / buildDuration;
            return 0f;
        }

        /// <summary>
        /// Returns an empty string on success or a message when the tower was already sold; the
        /// flag keeps a second call from refunding twice.
        /// </summary>
        public string Sell() {
            if (sold) {
                return "Tower already sold";
            }

            sold = true;
            UnBuild();

            return string.Empty;
        }

        /// <summary>
        /// Fades the sprite's alpha from 1 to 0. The step is deltaTime / 0.35 each frame, so the
        /// fade takes about fadeDuration seconds.
        /// </summary>
        public IEnumerator _SoldFadeOut() {
            var duration = 0f;
            while (duration < 1) {
                spRenderer.color = new Color(spRenderer.color.r, spRenderer.color.g, spRenderer.color.b,
                    Mathf.Lerp(1, 0, duration));
                duration += Time.deltaTime * (1 / fadeDuration);
                yield return null;
            }
        }

        public void SetAsSampleTower(UnitTower tower) {
            isSampleTower = true;

            thisT.position = new Vector3(0, 9999, 0);
        }

        public bool IsSampleTower() {
            return isSampleTower;
        }

        public IEnumerator DragNDropRoutine() {
            yield return null;
        }

        public override void Update() {
            base.Update();

            if (type == _TowerType.Haste) CheckHasteCounter();
        }

        public override void FixedUpdate() {
            base.FixedUpdate();
        }

        public int GetAttackCounter() {
            return attackCounter;
        }

        /// <summary>
        /// Main attack loop. It waits one frame, pre-pools three shoot objects and waits again,
        /// then repeats: wait for a target while not stunned or building, attack, and wait out the
        /// cooldown. turretOnCooldown stays true from the attack until the wait ends.
        /// </summary>
        public IEnumerator TurretRoutine() {
            yield return null;

            ObjectPoolManager.New(shootObject.gameObject, 3);

            yield return null;

            while (true) {
                var delay = 0f;
                while (target == null || stunned || IsInConstruction()) {
                    yield return null;
                }

                turretOnCooldown = true;

                // The target is captured now because the cooldown wait may clear target or swap it
                // for another.
                var currentTarget = target;

                attackCounter++;

                if (type == _TowerType.Haste) IncreaseHasteCounter();

                // 4 + 10 makes every fourteenth attack (14th, 28th, ...) a Hail strike. The strike
                // waits 0.25s and then calls DamageMethod on whatever target holds at that moment,
                // without spawning a projectile.
                if (type == _TowerType.Hail && attackCounter % (4 + 10) == 0) {
                    delay = 0.25f;

                    ObjectPoolManager.Spawn(EleTowerEffect.GetEffHail(), thisT.position,
                        Quaternion.identity, 2);

                    yield return new WaitForSeconds(delay);

                    var attack = new Attack() {
                        SourceTower = this,
                        SourceUnit = this,
                        TargetUnit = target,
                        Shoot = null,
                        AttackCount = attackCounter
                    };

                    DamageMethod(GetDamage(), attack);
                }
                else {
                    StartCoroutine(Shoot(currentTarget));

                    lastTargetAttacked = currentTarget;
                }

                // If only one of the two Well values is set, both are cleared, so a partial buff
                // never shortens the wait.
                if (wellBuff == 0 || wellBuffMultiplier == 0) {
                    wellBuff = 0;
                    wellBuffMultiplier = 0;
                }

                var wellAlteration = 0f;
                if (wellBuffMultiplier > 0)
                    wellAlteration = GetCooldown() * wellBuffMultiplier / 1;

                // The Hail delay already spent is subtracted, so the time between attacks still
                // matches the cooldown.
                yield return new WaitForSeconds(GetCooldown() - wellAlteration - delay);
                
                if(GameControl.ResetTargetAfterShoot()) target = null;

                turretOnCooldown = false;
            }
        }

        /// <summary>
        /// Fires one projectile. It resolves the attack instance first, spawns the pooled shoot
        /// object at the shoot point offset, then adjusts the projectile for its type before
        /// launch.
        /// </summary>
        private IEnumerator Shoot(Unit currentTarget) {
            var attInstance = new AttackInstance();
            attInstance.srcUnit = this;
            attInstance.tgtUnit = currentTarget;

            attInstance.Process();

            var objT = ObjectPoolManager.Spawn(GetShootObject(),
                transform.position + shootPointOffset, Quaternion.identity);

            var shootObj = objT.GetComponent<ShootObject>();

            // Base projectile speed; Obliteration and Haste halve it to 23.25 below.
            shootObj.speed = 46.5f;

            if (type == _TowerType.Ice)
                shootObj.type = _ShootObjectType.Ice;
            else if (type == _TowerType.Tidal) {
                shootObj.SetTidalAOEReduction(tidalAOEReduction);
            }
            else if (type == _TowerType.Obliteration) shootObj.speed *= 0.5f;
            else if (type == _TowerType.Haste) shootObj.speed *= 0.5f;

            shootObj.Shoot(attInstance, thisT, HitCallBack);

            if (type == _TowerType.Muck) AudioManager.PlaySound(AbilitySound);

            // Recorded after launch so the two-second idle checks in the stack routines measure
            // from this shot.
            lastShootTime = Time.time;

            if (type == _TowerType.Magic) MagicActivate();
            if (type == _TowerType.Tidal) TidalActivate();

            yield return null;
        }

        public override Transform GetShootObject() {
            // attackCounter is raised before Shoot runs, so Poison's 4th, 8th, 12th... attacks use
            // the special object.
            if (type == _TowerType.Poison && attackCounter % 4 == 0) return poisonSuperShootObject;
            return shootObject;
        }

        public void HitCallBack() {
            AudioManager.PlaySound(HitSound);
        }

        public override int GetLevel() {
            return level;
        }

        public UnitTower Upgrade() {
            return UpgradeToNextTower();
        }

        public bool UpgradedWithElement() {
            return upgradedWithElement;
        }

        /// <summary>
        /// Upgrades in place rather than swapping prefabs. It raises level, triples damage (40
        /// becomes 120), switches damageType to the chosen element, swaps the shoot object, tints
        /// the sprite, then rebuilds.
        /// </summary>
        public void UpgradeWithElement(int ele) {
            upgradedWithElement = true;

            level++;

            damage *= 3;

            damageType = ele;

            shootObject = EleShootObjectManager.GetElementalComposite(damageType, aoeRadius).transform;

            // Each colour is given as 0–255 components and divided by 255 into Unity's 0–1 range;
            // values of ele outside 1–6 leave the colour unchanged.
            if (spRenderer != null) {
                if (ele == 1)
                    spRenderer.color = new Color(90, 180, 255, 255) / 255;
                if (ele == 2)
                    spRenderer.color = new Color(255, 92, 92, 255) / 255;
                if (ele == 3)
                    spRenderer.color = new Color(70, 255, 125, 255) / 255;
                if (ele == 4)
                    spRenderer.color = new Color(235, 80, 0, 255) / 255;
                if (ele == 5)
                    spRenderer.color = new Color(240, 255, 60, 255) / 255;
                if (ele == 6)
                    spRenderer.color = new Color(200, 20, 255, 255) / 255;
            }

            Build();
        }

        //called by upgrade button
        //returns the upgraded towerScript for the purpose of upgrading selected tower
        public UnitTower UpgradeToNextTower(int ID = 0) {
            // The new tower comes from the prefab at this tower's position. It keeps this tower's
            // instanceID, takes stats from EleTowerSetup and starts building. This tower is then
            // unregistered and destroyed, so callers must use the returned instance.
            if (nextLevelTower == null) return null;

            var tObj = Instantiate(nextLevelTower.gameObject, thisT.position, thisT.rotation);
            var tower = tObj.GetComponent<UnitTower>();
            tower.InitTower(instanceID);

            tower = EleTowerSetup.GetTowerStats(tower);

            tower.Build();

            //remove this tower from buildmanager
            BuildManager.RemoveTower(this);
            //delete this tower
            Destroy(thisObj);

            return tower;
        }

        public List<int> GetUpgradeCost() {
            if (nextLevelTower != null) return nextLevelTower.GetCost();
            return new List<int> {0, 0};
        }

        public List<int> GetCombineCost() {
            // Level-1 Arrow and Cannon towers have a fixed combine cost of 75; every other case
            // comes from TowerUtility.
            if ((type == _TowerType.Arrow || type == _TowerType.Cannon) && level == 1)
                return new List<int> {75, 0};

            var combineCost = Assets.TowerDefinitions.TowerUtility.GetCombineCost(level, type);

            return new List<int> {combineCost, 0};
        }

        public List<int> GetCost() {
            var cost = Assets.TowerDefinitions.TowerUtility.GetCost(level, type);

            // The second entry is 1 for Periodic towers or any tower above level 3.
            return new List<int>(new[] {
                cost,
                (type == _TowerType.Periodic || level > 3) ? 1 : 0
            });
        }

        public List<int> GetValue() {
            // Level-2 Arrow and Cannon towers have a fixed value of 125. Unlike GetSellValue, this
            // skips the sell multiplier and flags only Periodic in the second entry.
            if ((type == _TowerType.Arrow || type == _TowerType.Cannon) && level == 2)
                return new List<int> {125, 0};

            var sellValue = Assets.TowerDefinitions.TowerUtility.GetSellValue(level, type);

            return new List<int>(new[] {
                sellValue,
                type == _TowerType.Periodic ? 1 : 0
            });
        }

        public List<int> GetSellValue() {
            if ((type == _TowerType.Arrow || type == _TowerType.Cannon) && level == 2)
                return new List<int> {125, 0};

            var value = new List<int>();

            var sellValue = Assets.TowerDefinitions.TowerUtility.GetSellValue(level, type);
            // The base sell value is scaled by a multiplier that depends on random mode, element
            // count and type, then rounded. For example, 200 × 0.75 gives 150.
            sellValue = (int)Mathf.Round(sellValue * Assets.TowerDefinitions.TowerUtility.GetSellMultiplier(EleMode.InRandomMode(), eleList.Count, type));

            value.Add(Mathf.RoundToInt(sellValue));
            value.Add(type == _TowerType.Periodic || level > 3 ? 1 : 0);

            return value;
        }

        public override bool Dead(Unit killerUnit = null) {
            // Nothing happens if the base class reports the unit already dead. Otherwise the
            // sprite fades, and _Dead is started with the same 0.35s delay if the object is still
            // active.
            if (!base.Dead()) return false;

            StartCoroutine(_SoldFadeOut());
            if (thisObj.activeInHierarchy)
                StartCoroutine(_Dead(fadeDuration));

            return true;
        }

        /// <summary>
        /// Runs a tower ability on a fixed cadence. After a short start delay it waits while the
        /// tower is dead, building or stunned; Nova and Vapor also wait until they have a target.
        /// It then calls processTarget with this tower, its position and abilityRange, and sleeps
        /// for the given cooldown.
        /// </summary>
        public IEnumerator AbilitySupportRoutine(float cooldown, Action<UnitTower, Vector3, float> processTarget) {
            yield return new WaitForSeconds(0.15f);
            
            while (true) {
                var nova = type == _TowerType.Nova && target == null;
                var vapor = type == _TowerType.Vapor && target == null;

                while (dead || IsInConstruction() || stunned || nova || vapor) {
                    // The Nova and Vapor checks are re-read each frame because a target can appear
                    // while the loop is waiting.
                    nova = type == _TowerType.Nova && target == null;
                    vapor = type == _TowerType.Vapor && target == null;
                    yield return null;
                }

                processTarget(this, thisT.position, abilityRange);

                yield return new WaitForSeconds(cooldown);
            }
        }

        //LIGHT
        public int GetLightCounter() {
            return lightCounter;
        }

        public void IncreaseLight() {
            lightCounter ++;
        }

        public void ResetLight() {
            lightCounter = 1;
        }

        //QUARK
        #region

        public int GetQuarkCounter() {
            return quarkCounter;
        }

        public void IncreaseQuark() {
            if (dead) return;

            // Stacks stop at 8. Each stack lowers the blue channel by 0.25, so two stacks give a
            // blue of 0.5.
            quarkCounter = Mathf.Min(8, quarkCounter += 1);
            spRenderer.color = new Color(1, 1, 1 - quarkCounter * 0.25f);
        }

        public void ResetQuark() {
            if (dead) return;

            // Halves the stacks and rounds down: 5 becomes 2 and 1 becomes 0.
            quarkCounter = (int)Mathf.Floor(quarkCounter / 2f);

            spRenderer.color = Color.white;
        }

        #endregion

        //RUNIC
        #region

        private bool runicOnCD = true;

        public bool IsRunicOnCD() {
            return runicOnCD;
        }
        
        /// <summary>
        /// Runic cycle: once a target exists, the rune is active (runicOnCD false) for 3 seconds
        /// with a sound, then on cooldown for 6 seconds, so a new activation can start at most
        /// every 9 seconds.
        /// </summary>
        private IEnumerator RunicCDRoutine() {
            StartCoroutine(RunicVisualRoutine());

            while (true) {
                while (target == null || IsInConstruction()) {
                    yield return null;
                }

                runicOnCD = false;
                AudioManager.PlaySound(AbilitySound);
                yield return new WaitForSeconds(3);

                runicOnCD = true;
                yield return new WaitForSeconds(6);
            }
        }

        /// <summary>
        /// While the rune is active the sprite flashes between red and white every 0.2s. The dead
        /// checks around each wait end the routine once the tower dies.
        /// </summary>
        private IEnumerator RunicVisualRoutine() {
            while (true) {
                while (runicOnCD) {
                    yield return null;
                }

                while (!runicOnCD) {
                    if (dead) yield break;

                    spRenderer.color = new Color(1, 0.3f, 0.3f, 1);
                    yield return new WaitForSeconds(0.2f);
                    if (dead) yield break;
                    spRenderer.color = Color.white;
                    yield return new WaitForSeconds(0.2f);
                }
            }
        }

        #endregion

        //HASTE
        #region

        private float hasteCD = 1;

        public void IncreaseHasteCounter() {
            if (type == _TowerType.Haste) {
                // The timestamp is refreshed even at the 15-stack cap, so constant firing keeps
                // the stacks from resetting.
                lastHasteIncreaseTime = Time.time;

                if (hasteCounter == 15) return;

                hasteCounter++;
                UpdateHasteCD();
            }
        }

        public void CheckHasteCounter() {
            // Called every frame from Update for Haste towers. Four seconds without an attack
            // clears all stacks.
            if (Time.time - lastHasteIncreaseTime >= 4) {
                hasteCounter = 0;
                UpdateHasteCD();
            }
        }

        public void UpdateHasteCD() {
            hasteCD = cooldown;
            // Each stack multiplies the cooldown by 0.92. A cooldown of 1 with 3 stacks gives
            // 0.92³ ≈ 0.779; at 15 stacks it is about 0.286.
            for (var i = 0; i < hasteCounter; i++) hasteCD *= 0.92f;
        }

        public float GetHasteTowerCD() {
            return hasteCD;
        }

        #endregion

        //EPHEMERAL
        #region

        public IEnumerator EphemeralRoutine() {
            var minDamagePercent = 0.3f;
            var amountDecrease = 0.1f;

            var mat = rendEphemeral.material;

            while (true) {
                while (IsInConstruction()) {
                    yield return null;
                }

                if (Time.time - lastShootTime > 2) {
                    ephemeralDmgMultiplier = 1;
                    ephemeralTimer = 0;
                }
                else {
                    ephemeralTimer += Time.deltaTime;
                    if (ephemeralTimer > 1) {
                        ephemeralTimer = 0;
                        // Clamping to the floor stops float error from leaving a value just above
                        // 0.3. For example, 0.4 - 0.1 snaps to exactly 0.3.
                        if (ephemeralDmgMultiplier - amountDecrease <= minDamagePercent)
                            ephemeralDmgMultiplier = minDamagePercent;
                        else
                            ephemeralDmgMultiplier = ephemeralDmgMultiplier - amountDecrease;
                    }

                    if (ephemeralDmgMultiplier <= minDamagePercent) {
                        ephemeralMaxTimer += Time.deltaTime;
                        if (ephemeralMaxTimer > 2) {
                            ephemeralDmgMultiplier = 1;
                            ephemeralTimer = 0;
                        }
                    }
                    else {
                        ephemeralMaxTimer = 0;
                    }
                }

                mat.SetColor("_Color", new Color(1, 1, 1, ephemeralDmgMultiplier));
                yield return null;
            }
        }

        #endregion

        //MAGIC
        #region

        public float GetMagicRangeExtension() {
            return magicRangeExtension;
        }

        /// <summary>
        /// Clears the range extension once the tower has gone more than two seconds without
        /// shooting.
        /// </summary>
        public IEnumerator MagicRoutine() {
            while (true) {
                while (IsInConstruction()) {
                    yield return null;
                }

                if (Time.time - lastShootTime > 2) {
                    magicRangeExtension = 0;
                }

                yield return null;
            }
        }

        /// <summary>
        /// Each shot shrinks range by 75 while the result still exceeds minRange. Otherwise the
        /// extension drops to -900. With range 300 and minRange 100: -75, then -150, then 300 - 225
        /// = 75 fails the check and the extension becomes -900.
        /// </summary>
        public void MagicActivate() {
            var newExtension = magicRangeExtension - 75f;

            if (minRange < range + newExtension) magicRangeExtension = newExtension;
            else magicRangeExtension = -900f;

            // The selection display is redrawn so a selected tower shows its new range.
            if (SelectionControl.IsTowerSelected(this)) SelectionControl.RefreshTowerSelection();
        }

        #endregion

        //TIDAL
        #region

        public float GetTidalAOEReduction() {
            return tidalAOEReduction;
        }

        public float GetTidalDmgAddition() {
            return tidalDmgAddition;
        }

        /// <summary>
        /// Clears both Tidal stacks after two seconds without a shot.
        /// </summary>
        public IEnumerator TidalRoutine() {
            while (true) {
                while (IsInConstruction()) {
                    yield return null;
                }

                if (Time.time - lastShootTime > 2) {
                    tidalAOEReduction = 0;
                    tidalDmgAddition = 0;
                }

                yield return null;
            }
        }

        /// <summary>
        /// Each shot adds 10 to the AOE reduction; when the sum exactly equals aoeRadius it wraps
        /// to 0. With aoeRadius 30 the sequence is 10, 20, 0. Bonus damage of abilityDamage is
        /// added only on shots that leave a nonzero reduction.
        /// </summary>
        public void TidalActivate() {
            var newReduction = tidalAOEReduction + 10f;

            tidalAOEReduction = newReduction != aoeRadius ? newReduction : 0;

            if (tidalAOEReduction != 0) tidalDmgAddition += abilityDamage;
        }

        #endregion

        #region TRICKERY

        /// <summary>
        /// Turns a freshly instantiated copy into a temporary clone. It lives 10s at level 1, 20s
        /// at level 2 and 70s at level 3. It is then initialised as a tower with ID 0 and given
        /// stats. Because isClone is set, a sale refunds nothing.
        /// </summary>
        public void SetClone(UnitTower tower, int lvl) {
            isClone = true;
            cloneParent = tower;

            float duration = 10;
            if (lvl == 2) duration = 20;
            else if (lvl == 3) duration = 70;
            
            StartCoroutine(CloneTimer(duration));
            
            var obj = ObjectPoolManager.Spawn(EleTowerEffect.GetEffTrickery(),
                thisT.position, Quaternion.identity, duration);

            obj.GetComponent<BuffEffectTracker>().TrackTower(this);

            InitTower(0);

            EleTowerSetup.GetTowerStats(this);
        }

        /// <summary>
        /// Tells the parent first, so its clone list drops the entry before the clone is destroyed.
        /// </summary>
        private IEnumerator CloneTimer(float duration = 10) {
            yield return new WaitForSeconds(duration);
            if (cloneParent != null) cloneParent.CloneExpired(this);
            DestroyClone();
        }

        /// <summary>
        /// Does nothing on non-clones. A clone is removed from UI selection, SelectionControl and
        /// BuildManager before its GameObject is destroyed.
        /// </summary>
        public void DestroyClone() {
            if (!isClone) return;
            
            
            if (UIMainControl.GetSelectedTower() == this) UIMainControl.ClearSelectedTower();
            
            SelectionControl.RemoveSelectedTower(this);
            BuildManager.RemoveTower(this);
            Destroy(thisObj);
        }

        public void Clone(int lvl) {
            // A y above 100 is treated as no build point being available, and no clone is made.
            var pos = BuildManager.GetNearestBuildPoint(thisT.position);
            if (pos.y > 100) return;

            AudioManager.PlaySound(AbilitySound);
            clonedTime = Time.time;

            // Copies this tower's whole GameObject, which is then marked as a clone through
            // SetClone.
            var obj = Instantiate(thisObj, pos, Quaternion.Euler(0, 45, 0));
            var clone = obj.GetComponent<UnitTower>();
            clone.SetClone(this, lvl);

            cloneList.Add(clone);
        }

        public void CloneExpired(UnitTower cloneInstance) {
            cloneList.Remove(cloneInstance);
        }

        /// <summary>
        /// A tower can be cloned again only 60 seconds after its last clone.
        /// </summary>
        public bool OnClonedCD() {
            return Time.time - clonedTime < 60f ? true : false;
        }

        /// <summary>
        /// Scans abilityRange for other towers that are not clones, are off clone cooldown, are
        /// buffable and have a target. TowerUtility picks one and clones it at this tower's level.
        /// The loop then waits 15 seconds; if nothing qualifies it polls again after 0.1s.
        /// </summary>
        private IEnumerator TrickeryRoutine() {
            yield return new WaitForSeconds(0.5f);
            while (true) {
                while (IsInConstruction()) {
                    yield return null;
                }

                var unitList =
                    GameControl.GetUnitWithinRange<UnitTower>(thisT.position, GameControl.TowerMask, abilityRange, 0, false);
                var towerList = unitList.Where(
                        x => x != this && !x.isClone && !x.OnClonedCD() && Assets.TowerDefinitions.TowerUtility.IsBuffAble(x) && x.target != null).ToList();

                if (towerList.Count > 0) {
                    var tower = Assets.TowerDefinitions.TowerUtility.GetBuffTarget(towerList);
                    if (tower != null) {
                        tower.Clone(level);
                        yield return new WaitForSeconds(15);
                    }
                }
                else {
                    yield return new WaitForSeconds(0.1f);
                }
            }
        }

        #endregion

        #region BLACKSMITH BUFF

        public void ApplyBlackSmithBuff(UnitTower tower) {
            StartCoroutine(BlackSmithBuff(tower));
        }

        /// <summary>
        /// Sets the buff to the source tower's level and buffMultiplier for 60 seconds. At the end
        /// it clears only if the value still equals that level, so a newer buff from a tower of a
        /// different level outlives this timer.
        /// </summary>
        public IEnumerator BlackSmithBuff(UnitTower tower) {
            var obj = ObjectPoolManager.Spawn(EleTowerEffect.GetEffBlacksmith(), thisT.position,
                Quaternion.identity, 60f);
            obj.GetComponent<BuffEffectTracker>().TrackTower(this);

            blacksmithBuff = tower.level;
            blacksmithBuffMultiplier = tower.buffMultiplier;

            yield return new WaitForSeconds(60);

            if (blacksmithBuff == tower.level) {
                blacksmithBuff = 0;
                blacksmithBuffMultiplier = 0;
            }
        }

        #endregion

        #region WELL BUFF

        public void ApplyWellBuff(UnitTower tower) {
            StartCoroutine(WellBuff(tower));
        }

        /// <summary>
        /// Same scheme as the Blacksmith buff. TurretRoutine reads wellBuffMultiplier to shorten
        /// the wait between attacks.
        /// </summary>
        public IEnumerator WellBuff(UnitTower tower) {
            var obj = ObjectPoolManager.Spawn(EleTowerEffect.GetEffWell(), thisT.position, Quaternion.identity, 60);
            obj.GetComponent<BuffEffectTracker>().TrackTower(this);

            wellBuff = tower.level;
            wellBuffMultiplier = tower.buffMultiplier;

            yield return new WaitForSeconds(60);

            if (wellBuff == tower.level) {
                wellBuff = 0;
                wellBuffMultiplier = 0;
            }
        }

        #endregion

        #region AVENGER DEBUFF

        public void ApplyAvengerDebuff() {
            // Each stack gets its own 6-second coroutine, so stacks expire one at a time in the
            // order they were added.
            avengerDebuffStack += 1;

            StartCoroutine(AvengerDebuff());
        }

        public IEnumerator AvengerDebuff() {
            UpdateAvengerDebuff();

            yield return new WaitForSeconds(6);
            // Clamped at zero so an expiring stack can never push the count negative.
            avengerDebuffStack = Mathf.Max(0, avengerDebuffStack - 1);
            UpdateAvengerDebuff();
        }

        private void UpdateAvengerDebuff() {
            avengerDebuff = 1;
            for (var i = 0; i < avengerDebuffStack; i++) avengerDebuff *= 0.95f;
        }

        public bool HasAvengerDebuff() {
            return avengerDebuffStack > 0 ? true : false;
        }

        #endregion

        public static void AddPoint(Vector3 pos, float radius) {
            posList.Add(pos);
            radiusList.Add(radius);
        }

        /// <summary>
        /// Every tower draws the full shared static list, so each point added by AddPoint appears
        /// once per tower in the scene.
        /// </summary>
        public void OnDrawGizmos() {
            for (var i = 0; i < posList.Count; i++) {
                Gizmos.DrawWireSphere(posList[i], radiusList[i]);
            }
        }

        bool IUnit.isDead {
            get { return isDead; }
        }

        public IElementTower GetElementTower() {
            return Assets.TowerDefinitions.TowerUtility.GetElementTower(this);
        }

        public LevelStat GetLevelStats(IElementTower elementTower = null) {
            if (elementTower == null) elementTower = GetElementTower();

            var levelStat = new LevelStat();

            // Picks the stat entry whose Level equals the element tower's current level; with no
            // match a default LevelStat is returned instead of null.
            var match = elementTower.LevelStats.FirstOrDefault(x => x.Level == elementTower.Level);

            if (match != null) {
                levelStat = match;
            }

            return levelStat;
        }
    }
}
