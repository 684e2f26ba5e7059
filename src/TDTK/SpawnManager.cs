/*
 * Spawns the waves. Spawn takes the next wave from EleSpawnInfo, starts the game on the first,
 * grants the wave's mana, raises onNewWaveE and sends its creeps one by one along the path with
 * the SubWave's values. Once a wave is out, onEnableSpawnE lets the player call the next early and
 * the countdown to it starts (EleSpawnInfo.GetDurationToNextWave; 0, as in rush mode, calls it at
 * once). Every creep on the field is kept in a list; when the last creep of a spawned wave dies,
 * the wave is scored (clean when none of its creeps reached the end) and the game saved, and in
 * Express the last wave cleared wins the game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using EleTD;
using Assets.GameModes;

namespace TDTK {
	public class SpawnManager : MonoBehaviour {
		public delegate void NewWaveHandler(int waveID);
		public static event NewWaveHandler onNewWaveE;		//the 1-based number of the wave that starts
		
		public delegate void EnableSpawnHandler();
		public static event EnableSpawnHandler onEnableSpawnE;
		
		public PathTD defaultPath;
		
		private int currentWaveID=-1;		//index of the latest wave spawned
		private float timeToNextWave=-1;	//the countdown; not running while 0 or less
		private int spawnCount=0;			//instance IDs handed to creeps
		
		private class WaveProgress{
			public int waveID;
			public bool spawned=false;
			public int missed=0;
			public float startTime;
		}
		private List<WaveProgress> waveList=new List<WaveProgress>();	//waves spawning or on the field
		private List<UnitCreep> unitList=new List<UnitCreep>();		//creeps on the field
		
		private static SpawnManager instance;
		
		void Awake(){
			instance=this;
		}
		
		void OnEnable(){ UnitCreep.onNewCreepE+=OnNewCreep; }
		void OnDisable(){ UnitCreep.onNewCreepE-=OnNewCreep; }
		
		private void OnNewCreep(UnitCreep creep){
			if(!unitList.Contains(creep)) unitList.Add(creep);
		}
		
		public static int GetCurrentWaveID(){ return instance.currentWaveID; }
		public static void SetCurrentWaveID(int ID){ instance.currentWaveID=ID; }
		
		/// <summary>
		/// Express ends with its last round; Classic goes on into the boss waves.
		/// </summary>
		private bool HasNextWave(){
			return !EleMode.InExpressMode() || currentWaveID+1<Setting.NUMBER_OF_ROUND;
		}
		
		public static void Spawn(){ instance._Spawn(); }
		public void _Spawn(){
			if(GameControl.IsGameOver() || !HasNextWave()) return;
			
			timeToNextWave=-1;
			currentWaveID+=1;
			Wave wave=EleSpawnInfo.GetWave(currentWaveID);
			
			GameControl.StartGame();
			if(wave.mana>0) GameControl.GainMana(wave.mana);
			
			if(onNewWaveE!=null) onNewWaveE(currentWaveID+1);
			
			StartCoroutine(SpawnWave(wave));
		}
		
		private IEnumerator SpawnWave(Wave wave){
			WaveProgress progress=new WaveProgress(){ waveID=wave.waveID, startTime=Time.time };
			waveList.Add(progress);
			
			for(int i=0; i<wave.subWaveList.Count; i++){
				SubWave subWave=wave.subWaveList[i];
				for(int n=0; n<subWave.count; n++){
					if(GameControl.IsGameOver()) yield break;
					SpawnUnit(subWave, wave.waveID);
					if(n<subWave.count-1) yield return new WaitForSeconds(subWave.interval);
				}
			}
			progress.spawned=true;
			
			if(!HasNextWave()) yield break;
			if(onEnableSpawnE!=null) onEnableSpawnE();
			StartCountDownToNextWave();
		}
		
		private UnitCreep SpawnUnit(SubWave subWave, int waveID){
			UnitCreep creep=NewCreep(subWave.unit);
			
			if(subWave.overrideHP>=0) creep.defaultHP=subWave.overrideHP;
			if(subWave.overrideMoveSpd>=0) creep.moveSpeed=subWave.overrideMoveSpd;
			if(subWave.overrideLifeCost>=0) creep.lifeCost=subWave.overrideLifeCost;
			if(subWave.overrideValue.Count>0) creep.valueRsc=new List<int>(subWave.overrideValue);
			creep.armorType=subWave.eleType;
			creep.spAnim.SetSprite(subWave.spriteB, subWave.spriteF, subWave.spriteScale);
			
			GameObject indicator=SetAbility(creep, subWave.specialAB);
			
			creep.Init(defaultPath, ++spawnCount, waveID);
			
			if(indicator!=null){
				Transform indT=ObjectPoolManager.Spawn(indicator, creep.thisT.position, Quaternion.identity).transform;
				indT.parent=creep.thisT;
				creep.SetAbilityIndicator(indT);
			}
			return creep;
		}
		
		/// <summary>
		/// A pooled creep keeps what it had, so its flags and offset are cleared first.
		/// </summary>
		private UnitCreep NewCreep(GameObject prefab){
			GameObject obj=ObjectPoolManager.Spawn(prefab, defaultPath.GetWPPos(0), Quaternion.identity);
			UnitCreep creep=obj.GetComponent<UnitCreep>();
			creep.ClearCreepAbilityFlag();
			creep.SetPathDynamicOffset(Vector3.zero);
			return creep;
		}
		
		/// <summary>
		/// Sets the creep's flag for the ability and returns the ability's indicator prefab.
		/// </summary>
		private GameObject SetAbility(UnitCreep creep, _EleCreepSpecial ability){
			if(ability==_EleCreepSpecial.Healing){ creep.healing=true; return EleSpawnInfo.GetHealingIndicator(); }
			if(ability==_EleCreepSpecial.Fast){ creep.fast=true; return EleSpawnInfo.GetFastIndicator(); }
			if(ability==_EleCreepSpecial.Undead){ creep.undead=true; return EleSpawnInfo.GetUndeadIndicator(); }
			if(ability==_EleCreepSpecial.Regen){ creep.regen=true; return EleSpawnInfo.GetRegenIndicator(); }
			if(ability==_EleCreepSpecial.Mechanical){ creep.mechanical=true; return EleSpawnInfo.GetMechanicalIndicator(); }
			if(ability==_EleCreepSpecial.Avenger){ creep.avenger=true; return EleSpawnInfo.GetAvengerIndicator(); }
			if(ability==_EleCreepSpecial.TimeLapse){ creep.timeLapse=true; return EleSpawnInfo.GetTimelapseIndicator(); }
			if(ability==_EleCreepSpecial.Swarm){ creep.swarm=true; return EleSpawnInfo.GetSwarmIndicator(); }
			if(ability==_EleCreepSpecial.Image) return EleSpawnInfo.GetImageIndicator();
			if(ability==_EleCreepSpecial.Bulky){ creep.bulky=true; return EleSpawnInfo.GetBulkyIndicator(); }
			return null;
		}
		
		/// <summary>
		/// type is the element (isEleBoss); the boss belongs to no wave and gives no bounty.
		/// </summary>
		public static UnitCreep SpawnBossUnit(UnitCreep prefab, int level, int type, float HP, float speed, CreepSpritePair csPair){
			return instance._SpawnBossUnit(prefab, level, type, HP, speed, csPair);
		}
		public UnitCreep _SpawnBossUnit(UnitCreep prefab, int level, int type, float HP, float speed, CreepSpritePair csPair){
			UnitCreep creep=NewCreep(prefab.gameObject);
			creep.isEleBoss=type;
			creep.unitName=(_BaseElement)type+" Boss (lvl"+level+")";
			creep.defaultHP=HP;
			creep.moveSpeed=speed;
			creep.armorType=type+1;
			creep.valueRsc=new List<int>{ 0, 0 };
			creep.spAnim.SetSprite(csPair.spriteB, csPair.spriteF, csPair.scale);
			creep.Init(defaultPath, ++spawnCount, 0);
			return creep;
		}
		
		
		public static void StartCountDownToNextWave(){ instance._StartCountDownToNextWave(); }
		public void _StartCountDownToNextWave(){
			if(!HasNextWave()){
				if(waveList.Count==0) GameControl.GameOver(true);	//a game saved during Express's last wave
				return;
			}
			timeToNextWave=EleSpawnInfo.GetDurationToNextWave(currentWaveID+1);
			if(timeToNextWave<=0) _Spawn();
		}
		
		public static float GetTimeUntilNextWave(){ return instance.timeToNextWave; }
		
		void Update(){
			if(timeToNextWave<=0 || GameControl.IsGameOver()) return;
			timeToNextWave-=Time.deltaTime;
			if(timeToNextWave<=0) _Spawn();
		}
		
		
		public static List<UnitCreep> GetCreepWithinRange(Vector3 pos, float range){
			return GameControl.GetUnitWithinRange<UnitCreep>(pos, GameControl.CreepMask, range);
		}
		
		
		/// <summary>
		/// A creep of the wave got to the end of the path.
		/// </summary>
		public static void AddMiss(int waveID){
			for(int i=0; i<instance.waveList.Count; i++){
				if(instance.waveList[i].waveID==waveID) instance.waveList[i].missed+=1;
			}
		}
		
		public static void OnUnitDestroyed(UnitCreep creep){
			EleScoreManager.CreepKillGainScore(creep.waveID);
			instance.unitList.Remove(creep);
			instance.CheckWaveCleared();
		}
		
		public static void RemoveUnit(UnitCreep creep){
			instance.unitList.Remove(creep);
		}
		
		/// <summary>
		/// The second creep a swarm creep splits into is one more creep to kill.
		/// </summary>
		public static int AddDestroyedSpawn(UnitCreep creep){
			instance.OnNewCreep(creep);
			return ++instance.spawnCount;
		}
		
		/// <summary>
		/// The first of a swarm pair killed; the other counts as the kill when it dies.
		/// </summary>
		public static void SwarmChildKilled(){
			instance.unitList.RemoveAll(x => x.swarmChild && x.dead);
			instance.CheckWaveCleared();
		}
		
		/// <summary>
		/// A creep that was unspawned without dying (one that split into a swarm) no longer counts.
		/// </summary>
		private void CheckWaveCleared(){
			unitList.RemoveAll(x => x==null || !x.thisObj.activeInHierarchy);
			
			for(int i=0; i<waveList.Count; i++){
				WaveProgress wave=waveList[i];
				if(!wave.spawned) continue;
				if(unitList.Exists(x => x.waveID==wave.waveID && x.isEleBoss<0)) continue;
				
				waveList.RemoveAt(i);	i-=1;
				
				EleScoreManager.WaveCleared(wave.waveID, wave.missed==0, wave.missed, Time.time-wave.startTime);
				EleSave.Save();
				
				if(EleMode.InExpressMode() && !HasNextWave() && waveList.Count==0) GameControl.GameOver(true);
			}
		}
	}
}
