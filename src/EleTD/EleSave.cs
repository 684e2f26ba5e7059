/*
 * Writes a snapshot of the running game to PlayerPrefs and restores it: mode flags, timers,
 * resources, element levels, wave, placed towers and the active boss. LoadMode and LoadMap read
 * their parts separately from Load. Each reader returns early unless the SaveExist flag, written
 * last by Save, is set.
 */
using UnityEngine;
using System.Collections.Generic;

using TDTK;

namespace EleTD{
public class EleSave : MonoBehaviour {

	public delegate void LoadHandler();
	public static event LoadHandler onLoadE;
	
	
	public static void Save(){
		// Nothing is written when save/load is disabled in GameControl.
		if(!GameControl.enableSaveLoad)return;
		
		PlayerPrefs.SetInt("EleMap",ELETD_UI.UIM_Play1.currentMapIndex);
		
		PlayerPrefs.SetInt("EleMode", (int)EleMode.GetMode());
		PlayerPrefs.SetInt("Difficulty", EleMode.GetDifficulty());
		PlayerPrefs.SetInt("EleRush", (EleMode.InRushMode())?1:0);
		PlayerPrefs.SetInt("EleChaos", (EleMode.InChaosMode())?1:0);
		PlayerPrefs.SetInt("EleRandom", (EleMode.InRandomMode())?1:0);
		PlayerPrefs.SetInt("EleGod", (EleMode.InDevMode())?1:0);
		
		
		PlayerPrefs.SetFloat("EleGameDuration",GameControl.GetGameDuration());
		PlayerPrefs.SetInt("EleLife",GameControl.GetPlayerLife());
		PlayerPrefs.SetInt("EleMana",GameControl.GetMana());
		PlayerPrefs.SetInt("EleStartMana",GameControl.GetStartMana());
		PlayerPrefs.SetFloat("EleInterest",GameControl.GetInterestTimer());
		
		PlayerPrefs.SetInt("EleGold", ResourceManager.GetResourceValue(0));
		PlayerPrefs.SetInt("EleEssence",ResourceManager.GetResourceValue(1));
		PlayerPrefs.SetInt("ElePureEssence",EleLogic.essence);
		
		PlayerPrefs.SetInt("EleScore",EleScoreManager.GetScore());

 		for(int i=0; i<6; i++)PlayerPrefs.SetInt("EleE"+i, EleLogic.GetPlayerElementProgress(i));
		
		PlayerPrefs.SetInt("waveIdx" , SpawnManager.GetCurrentWaveID());
		
		
		string prefTwr="EleTower_";
		
		// Clones and null entries are filtered out, so tower keys run from 0 to Count-1 over the
		// filtered list.
		List<UnitTower> towerList=BuildManager.GetAllTowerList().FindAll(x=>x!=null && !x.isClone);
		PlayerPrefs.SetInt(prefTwr+"Count", towerList.Count);
		for(int i=0; i<towerList.Count; i++){
			if(towerList[i]==null)continue;
			
			// Only the prefab index and position are kept; Load rebuilds each tower at a fixed
			// rotation.
			PlayerPrefs.SetInt(prefTwr+i+"_Index",towerList[i].index);
			PlayerPrefs.SetFloat(prefTwr+i+"_PosX",towerList[i].thisT.position.x);
			PlayerPrefs.SetFloat(prefTwr+i+"_PosY",towerList[i].thisT.position.y);
			PlayerPrefs.SetFloat(prefTwr+i+"_PosZ",towerList[i].thisT.position.z);
		}
		UnitCreep boss=EleBossManager.GetActiveBoss();
		PlayerPrefs.SetInt("EleBoss",(boss!=null)?1:0);
		if(boss!=null){
			PlayerPrefs.SetInt("EleBoss_Type",boss.isEleBoss);
			PlayerPrefs.SetFloat("EleBoss_HP",boss.HP);
			PlayerPrefs.SetInt("EleBoss_wpID",boss.waypointID);
			
			PlayerPrefs.SetFloat("EleBoss_PosX",boss.thisT.position.x);
			PlayerPrefs.SetFloat("EleBoss_PosY",boss.thisT.position.y);
			PlayerPrefs.SetFloat("EleBoss_PosZ",boss.thisT.position.z);
		}
		
		// Written last, so an interrupted save leaves the flag unset unless an earlier save had
		// set it.
		PlayerPrefs.SetInt("SaveExist", 1);
	}
	
	
	
	
	
	public static void Load(){
		if(!IsSaveExist())return;
		
		
		GameControl.SetGameDuration(PlayerPrefs.GetFloat("EleGameDuration"));
		GameControl.SetPlayerLife(PlayerPrefs.GetInt("EleLife"));
		GameControl.SetMana(PlayerPrefs.GetInt("EleMana"));
		GameControl.SetStartMana(PlayerPrefs.GetInt("EleStartMana"));
		// Missing keys fall back to 15 for the interest timer and 2 for essence.
		GameControl.SetInterestTimer(PlayerPrefs.GetFloat("EleInterest", 15));
		
		int gold=PlayerPrefs.GetInt("EleGold");
		int essence=PlayerPrefs.GetInt("EleEssence");
		List<int> tempResourceValues=new List<int>();
		tempResourceValues.Add (gold);
		tempResourceValues.Add (essence);
		ResourceManager.SetResourceVal(tempResourceValues);
		EleLogic.essence=PlayerPrefs.GetInt("ElePureEssence", 2);
		
		EleScoreManager.SetScore(PlayerPrefs.GetInt("EleScore"));
	
		// Requires EleLogic.Init to have filled the six-slot list; otherwise this indexes out of
		// range.
		for(int i=0; i<6; i++)EleLogic.SetPlayerElementProgress(i, PlayerPrefs.GetInt("EleE"+i));
		
		SpawnManager.SetCurrentWaveID(PlayerPrefs.GetInt("waveIdx"));
		
		
		
		
		
		string prefTwr="EleTower_";
		int count=PlayerPrefs.GetInt(prefTwr+"Count");
		for(int i=0; i<count; i++){
			int index=PlayerPrefs.GetInt(prefTwr+i+"_Index");
			
			float posX=PlayerPrefs.GetFloat(prefTwr+i+"_PosX");
			float posY=PlayerPrefs.GetFloat(prefTwr+i+"_PosY");
			float posZ=PlayerPrefs.GetFloat(prefTwr+i+"_PosZ");
			Vector3 pos=new Vector3(posX, posY, posZ);
			
			UnitTower towerRef=BuildManager.GetTowerPrefab(index);
			GameObject obj=GameObject.Instantiate(towerRef.gameObject, pos, Quaternion.Euler(0, 45, 0));
			BuildManager.PlaceTower(obj.GetComponent<UnitTower>());
		}
		if(PlayerPrefs.GetInt("EleBoss")==1){
			int type=PlayerPrefs.GetInt("EleBoss_Type");
			float posX=PlayerPrefs.GetFloat("EleBoss_PosX");
			float posY=PlayerPrefs.GetFloat("EleBoss_PosY");
			float posZ=PlayerPrefs.GetFloat("EleBoss_PosZ");
			Vector3 pos=new Vector3(posX, posY, posZ);
			
			// The boss is respawned by type, then given its saved position, HP and waypoint.
			var boss=EleBossManager.LoadSpawnBoss(type);
			boss.transform.position=pos;
			boss.HP=PlayerPrefs.GetFloat("EleBoss_HP");
			boss.NewWaypointID(PlayerPrefs.GetInt("EleBoss_wpID"));
		}
		
		
		// Listeners run before the game and the next-wave countdown start.
		if(onLoadE!=null)onLoadE();
		
		GameControl.StartGame();
		SpawnManager.StartCountDownToNextWave();
	}
	
	
	
	public static void LoadMode(){
		if(!IsSaveExist())return;
		
		EleMode.SetMode(PlayerPrefs.GetInt("EleMode"));
		EleMode.SetDifficulty(PlayerPrefs.GetInt("Difficulty"));
		
		EleMode.SetRushMode((PlayerPrefs.GetInt("EleRush")==1)?true:false);
		EleMode.SetChaosMode((PlayerPrefs.GetInt("EleChaos")==1)?true:false);
		EleMode.SetRandomMode((PlayerPrefs.GetInt("EleRandom")==1)?true:false);
		
		EleMode.SetDevMode((PlayerPrefs.GetInt("EleGod")==1)?true:false);
	}
	
	
	
	public static int LoadMap(){
		return PlayerPrefs.GetInt("EleMap", 0);
	}
	
	
	
	public static bool IsSaveExist(){
		return (PlayerPrefs.GetInt("SaveExist", 0)==0)?false:true;
	}
	
	
	/// <summary>
	/// Deletes only the flag; the other keys stay but are ignored while the flag is absent.
	/// </summary>
	public static void ClearSave(){
		PlayerPrefs.DeleteKey("SaveExist");
	}
	
	
	
		
	
}}
