/*
 * Holds per-game element state: six element levels from 0 to 3 and an essence counter. Init resets
 * both and must run first, since the other methods index the six-slot list. Tower element lists
 * use 1-based ids (list index id-1), while GainElement and the random pick use 0-based indexes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Assets.Extensions;
using Assets.TowerDefinitions;

using TDTK;

namespace EleTD{
public class EleLogic {
	public static List<int> playerElementList = new List<int>();
	
	public static int essence=2;
	

	public delegate void GainElementHandler(int ele);
	public static event GainElementHandler onGainElementE;
	
	
	public static int GetPlayerElementProgress(int index){
		return playerElementList[index];
	}
	
	
	public static void SetPlayerElementProgress(int index, int value){
		playerElementList[index]=value;
	}
	
	
	public static void Init(int overrideMode){
		
		playerElementList=new List<int>();
		for(int i=0; i<6; i++){
			playerElementList.Add(0);
		}
		
		EleMode.Init(overrideMode);
		
		essence=2;
		
		//set to lvl 3 for dev purpose
		if(EleMode.InDevMode()){
			for(int i=0; i<playerElementList.Count; i++){
				playerElementList[i]=3;
			}
		}
	}
	
	
	
	public static void GainElement(int type){
		Debug.Log("GainElement");
		if(playerElementList[type]>=3)return;
		
		playerElementList[type]+=1;
		if(onGainElementE!=null)onGainElementE(type);
	}
	
	
	public static void GainEssence(int value=1){
		// Ignored once essence reaches 4. Otherwise it adds value to essence and to resource 1,
		// and takes one mana.
		if(essence>=4)return;	//if already at max, ignore
		
		essence+=value;
		
		
		List<int> resourceValues=new List<int>();
		resourceValues.Add(0);
		resourceValues.Add(value);
		TDTK.ResourceManager.GainResource(resourceValues);
		GameControl.GainMana(-1);
	}
	
	
	public static void UnlockElement(int type){
		GainElement(type);
	}
	
	
	
	public static int GetRandomElementEssence(){
		List<int> indexList=new List<int>{0,1,2,3,4,5};
		// Index 6 stands for essence rather than an element.
		if(CanUnlockEssence())indexList.Add(6);
		
		int waveId=SpawnManager.GetCurrentWaveID()+1;
		// Example: in Classic at wave ID 9, waveId is 10 and the cap is 1, so any element already
		// at level 1 cannot be picked.
		int cap=3;
		if(EleMode.InClassicMode()){
			if(waveId<15)cap=1;
			else if(waveId<30)cap=2;
			else cap=3;
		}
		if(EleMode.InExpressMode()){
			if(waveId<6)cap=1;
			else if(waveId<15)cap=2;
			else cap=3;
		}
		for(int i=0; i<6; i++){
			if(playerElementList[i]>=cap)indexList.Remove(i);
		}
		
		// Returns -1 when every element is capped and essence is unavailable.
		if(indexList.Count==0) return -1;
		else return indexList[Random.Range(0, indexList.Count)];
	}
	
	
	
	/// <summary>
	/// True when some element is at level 3 or all six are at least level 1, and essence is below
	/// 4.
	/// </summary>
	public static bool CanUnlockEssence(){
		if(essence>=4)return false;
		
		bool flag=false;
		
		int currTypeCount=0;
		for(int i=0; i<6; i++){
			if(playerElementList[i]>0)currTypeCount+=1;
			if(playerElementList[i]>=3){flag=true; break;}
		}
		
		if(!flag && currTypeCount>=6) flag=true;
		
		return flag;
	}


	public static _TowerType GetTowerType(List<int> eleList){
		// Sorts the caller's list in place. Its ReturnString form is matched against each
		// definition, and the result falls back to Arrow when none matches.
		eleList.Sort();
		
		_TowerType type;
		string typeText=eleList.ReturnString();
		type=_TowerType.Arrow;
		IElementTower tower=TowerDefinitions.GetTowers().FirstOrDefault(x=> x.ElementList.ReturnString()==typeText);
		if(tower!=null)type=tower.Type;
		
		return type;
	}
	
	
	
	/// <summary>
	/// Level caps are below 4 for one element, below 3 for two, and below 2 for three. Example: a
	/// mono tower of id 1 at level 2 upgrades only if element 0 is at level 3. Four or more
	/// elements return false.
	/// </summary>
	public static bool IsUpgradable(int lvl, List<int> eleList){//check is current tower type can be upgraded
		int typeCount=eleList.Count();
		
		//empty tower for no upgrade
		if(typeCount==0)return false;
		
		if(typeCount==1){	//mono type
			if(lvl<4){	//max to lvl 4
				int index=eleList[0]-1;
				if(playerElementList[index]==3 || playerElementList[index]>lvl)return true;
			}
		}
		else if(typeCount==2){	//dual type
			if(lvl<3){	//max to lvl 3
				int index0=eleList[0]-1;
				int index1=eleList[1]-1;
				if(playerElementList[index0]==3 && playerElementList[index1]==3) return true;
				else if(playerElementList[index0]>lvl && playerElementList[index1]>lvl) return true;
			}
		}
		else if(typeCount==3){
			if(lvl<2){	//max to lvl 2
				int index0=eleList[0]-1;
				int index1=eleList[1]-1;
				int index2=eleList[2]-1;
				if(playerElementList[index0]==3 && playerElementList[index1]==3 && playerElementList[index2]==3) return true;
				if(playerElementList[index0]>lvl && playerElementList[index1]>lvl && playerElementList[index2]>lvl) return true;
			}
		}
		
		return false;
	}
	

	/// <summary>
	/// Returns 1-based ids of elements the player has at level 1 or more that are not already in
	/// eleList.
	/// </summary>
	public static List<int> GetElementOption(List<int> eleList){
	
		List<int> tempList=new List<int>();
		for(int i=0; i<playerElementList.Count; i++){
			int _lvl=playerElementList[i];
			if(_lvl==0)continue;
			
			if(eleList.Contains(i+1))continue;
			
			tempList.Add(i+1);
		}
		return tempList;
	}
	
	
	
}}
