/*
 * Runs a level. Awake sets up the build grid (BuildManager.Init and PlatformTD.Init of each build
 * platform); Start sets up the game mode, resources and elements (EleLogic.Init) and resumes the
 * saved game when saving is on and a save exists. It keeps the player's life, mana and start mana,
 * the game state and play time, and the interest timer: every interestDuration seconds of play the
 * player gains interest on the gold held. Life reaching 0 loses the game; SpawnManager wins it in
 * Express. Either way the score goes to the leaderboard, the save is cleared and the game-over
 * panel shows. Also answers unit range queries, in game units (64.5 to a world unit).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using EleTD;
using ELETD_UI;

namespace TDTK {
	public class GameControl : MonoBehaviour {
		public delegate void LifeHandler(int changedValue);
		public static event LifeHandler onLifeE;
		
		public delegate void ManaHandler(int gain);
		public static event ManaHandler onManaE;
		
		public static GameControl instance;
		
		public static bool enableSaveLoad=false;
		
		public int overrideMode=-1;				//mode forced on this level when EleMode.enableOverride (see EleMode.Init); -1 none
		
		public int playerLife=50;				//chosen: the life Test_FillTower holds a level at
		
		public float interestDuration=15;		//EleSave's default for the timer
		public float interestRate=0.02f;		//chosen: share of the gold held paid as interest
		public float randomPickDelay=1;			//chosen: seconds before random mode picks the elements
		
		public bool resetTargetAfterShoot=false;	//chosen: towers keep their target while it stays valid
		
		private _GameState gameState=_GameState.Play;
		private bool gameStarted=false;
		private float gameDuration=0;
		private float interestTimer;
		
		private int mana=0;
		private int startMana=0;
		
		public static int CreepMask{ get{ return 1<<LayerManager.LayerCreep(); } }
		public static int TowerMask{ get{ return 1<<LayerManager.LayerTower(); } }
		
		
		void Awake(){
			instance=this;
			interestTimer=interestDuration;
			
			BuildManager buildManager=(FindObjectsOfType(typeof(BuildManager)) as BuildManager[])[0];
			buildManager.Init();
			for(int i=0; i<buildManager.buildPlatforms.Count; i++) buildManager.buildPlatforms[i].Init();
		}
		
		void Start(){
			EleLogic.Init(overrideMode);
			if(enableSaveLoad && EleSave.IsSaveExist()) EleSave.Load();
		}
		
		void Update(){
			if(!gameStarted || gameState==_GameState.Over) return;
			
			gameDuration+=Time.deltaTime;
			
			interestTimer-=Time.deltaTime;
			if(interestTimer<=0){
				interestTimer+=interestDuration;
				int interest=Mathf.FloorToInt(ResourceManager.GetResourceValue(0)*interestRate);
				if(interest>0) ResourceManager.GainResource(new List<int>{ interest, 0 });
			}
		}
		
		
		/// <summary>
		/// range and rangeMin in game units; the dead are left out unless excludeDead is false.
		/// </summary>
		public static List<T> GetUnitWithinRange<T>(Vector3 pos, int mask, float range, float rangeMin=0, bool excludeDead=true) where T : Unit {
			range/=64.5f; rangeMin/=64.5f;
			
			List<T> list=new List<T>();
			Collider[] cols=Physics.OverlapSphere(pos, range, mask);
			for(int i=0; i<cols.Length; i++){
				T unit=cols[i].gameObject.GetComponent<T>();
				if(unit==null || list.Contains(unit)) continue;
				if(excludeDead && unit.dead) continue;
				if(rangeMin>0 && Vector3.Distance(pos, unit.thisT.position)<rangeMin) continue;
				list.Add(unit);
			}
			return list;
		}
		
		
		public static int GetMana(){ return instance.mana; }
		public static void SetMana(int value){
			instance.mana=value;
			if(onManaE!=null) onManaE(0);
		}
		public static void GainMana(int value){
			instance.mana+=value;
			if(onManaE!=null) onManaE(value);
		}
		public static int GetStartMana(){ return instance.startMana; }
		public static void SetStartMana(int value){
			instance.startMana=value;
			if(onManaE!=null) onManaE(0);
		}
		public static int GetTotalMana(){ return instance.mana+instance.startMana; }
		
		
		public static int GetPlayerLife(){ return instance.playerLife; }
		public static void SetPlayerLife(int value){
			int change=value-instance.playerLife;
			instance.playerLife=value;
			if(onLifeE!=null) onLifeE(change);
		}
		
		public static void OnUnitReachDestination(UnitCreep creep){ instance._OnUnitReachDestination(creep); }
		public void _OnUnitReachDestination(UnitCreep creep){
			if(gameState==_GameState.Over) return;
			
			playerLife=Mathf.Max(0, playerLife-creep.lifeCost);
			SpawnManager.AddMiss(creep.waveID);
			if(onLifeE!=null) onLifeE(-creep.lifeCost);
			
			if(playerLife<=0) GameOver(false);
		}
		
		
		public static _GameState GetGameState(){ return instance.gameState; }
		public static bool IsGameOver(){ return instance.gameState==_GameState.Over; }
		public static bool IsGameStarted(){ return instance.gameStarted; }
		public static void StartGame(){ instance.gameStarted=true; }
		
		public static float GetGameDuration(){ return instance.gameDuration; }
		public static void SetGameDuration(float value){ instance.gameDuration=value; }
		
		public static float GetInterestTimer(){ return instance.interestTimer; }
		public static void SetInterestTimer(float value){ instance.interestTimer=value; }
		public static float GetInterestDuration(){ return instance.interestDuration; }
		
		public static bool ResetTargetAfterShoot(){ return instance.resetTargetAfterShoot; }
		
		
		public static void DisplayMessage(string msg){ UIGameMessage.DisplayMessage(msg); }
		
		
		public static void PauseGame(){
			if(instance.gameState==_GameState.Over) return;
			instance.gameState=_GameState.Pause;
			Time.timeScale=0;
		}
		public static void ResumeGame(){
			if(instance.gameState==_GameState.Over) return;
			instance.gameState=_GameState.Play;
			Time.timeScale=1;
		}
		
		
		public static void LoadMainMenu(){ Application.LoadLevel(0); }
		public static void RestartScene(){ Application.LoadLevel(Application.loadedLevel); }
		/// <summary>
		/// The maps are scenes 1 to 3; after the last comes the first.
		/// </summary>
		public static void LoadNextScene(){
			UIM_Play1.currentMapIndex=(UIM_Play1.currentMapIndex+1)%3;
			Application.LoadLevel(UIM_Play1.currentMapIndex+1);
		}
		
		
		public static void RandomModeDelayGainElement(){ instance.StartCoroutine(instance.RandomModeDelayGainElementRoutine()); }
		private IEnumerator RandomModeDelayGainElementRoutine(){
			yield return new WaitForSeconds(randomPickDelay);
			if(GetStartMana()>0) EleMode.GetRandomPicks();
		}
		
		
		public static int GetPlayerNetWorth(){
			int worth=ResourceManager.GetResourceValue(0);
			List<UnitTower> towerList=BuildManager.GetAllTowerList();
			for(int i=0; i<towerList.Count; i++){
				if(towerList[i]!=null) worth+=towerList[i].GetValue()[0];
			}
			return worth;
		}
		
		public static GameScore GetGameScore(){ return EleScoreManager.GameOver(); }
		
		
		public static void GameOver(bool playerWon){
			if(instance.gameState==_GameState.Over) return;
			instance.gameState=_GameState.Over;
			
			EleLeaderBoard.GameOver();
			EleSave.ClearSave();
			UIGameOverMenu.Show(playerWon);
		}
	}
}
