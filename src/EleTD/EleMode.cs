/*
 * Stores game mode, difficulty and modifier flags as static state. Init applies an optional
 * override, sets starting resources and mana for the chosen mode, and in random mode schedules the
 * random element picks that GetRandomPicks carries out.
 */
using UnityEngine;
using System.Collections.Generic;

using TDTK;

namespace EleTD{
public class EleMode : MonoBehaviour {
	public static bool enableOverride=true;
	
	
	private static _GameMode mode;
	private static _Difficulty difficulty=_Difficulty.VeryHard;

	public static bool rushMode=false;
	public static bool chaosMode=false;
	public static bool randomMode=false;

	private static bool devMode=false;
	
	
	
	public static void SetMode(int mod){
		mode=(_GameMode)mod;
	}
	
	public static bool InClassicMode(){
		return (mode==_GameMode.Classic)?true:false;
	}
	
	public static bool InExpressMode(){
		return (mode==_GameMode.Express)?true:false;
	}

	public static _GameMode GetMode(){
		return mode;
	}

	public static void SetRushMode(bool flag){
		rushMode=flag;
	}
	public static bool InRushMode(){
		return rushMode;
	}

	public static void SetChaosMode(bool flag){
		chaosMode=flag;
	}
	public static bool InChaosMode(){
		return chaosMode;
	}

	public static void SetRandomMode(bool flag){
		randomMode=flag;
	}
	public static bool InRandomMode(){
		return randomMode;
	}

	public static void SetDevMode(bool flag){
		devMode=flag;
	}
	public static bool InDevMode(){
		return devMode;
	}






	public static void SetDifficulty(int diff){
		difficulty=(_Difficulty)diff;
	}
	
	public static int GetDifficulty(){
		return (int)difficulty;
	}
	

	/// <summary>
	/// Codes 0 and 1 select that mode without dev mode, and codes 2 and 3 select mode code-2 with
	/// dev mode. For example, 3 gives mode 1 in dev mode. Any other code keeps the mode and dev
	/// flag set earlier, for example by EleSave.LoadMode.
	/// </summary>
	public static void Init(int overriedMode=-1){
		if(enableOverride){
			if(overriedMode==0 || overriedMode==1){
				mode=(_GameMode)overriedMode;
				devMode=false;
			}
			else if(overriedMode==2 || overriedMode==3){
				mode=(_GameMode)(overriedMode-2);
				devMode=true;
			}
		}
		
		if(devMode){ //for dev
			List<int> resourceValues=new List<int>();
			resourceValues.Add (99999);
			resourceValues.Add (99);
			TDTK.ResourceManager.SetResourceVal(resourceValues);
			
			GameControl.SetMana(99);
		}
		
		else if(mode==_GameMode.Express){
			List<int> resourceValues=new List<int>();
			resourceValues.Add (600);	
			resourceValues.Add (0);
			TDTK.ResourceManager.SetResourceVal(resourceValues);
		
			GameControl.SetStartMana(2);
			
			GameControl.SetMana (0);	//ensure that the player doesnt have any midway start mana we countdown in the next wave point
			
		}

		else if(mode==_GameMode.Classic){
			List<int> resourceValues=new List<int>();
			resourceValues.Add (250);
			resourceValues.Add (0);
			TDTK.ResourceManager.SetResourceVal(resourceValues);
			
			GameControl.SetStartMana(1);
			
			GameControl.SetMana (0);	//ensure that the player doesnt have any midway start mana we countdown in the next wave point
		}
		
		if(InRandomMode()){
			 GetRandomPicks_Delay();
		}
		
		
		
	}
	
	
	
	
	
	
	public static void GetRandomPicks_Delay(){
		GameControl.RandomModeDelayGainElement();
	}
	
	
	/// <summary>
	/// Start mana above 1 grants a second pick, so Express gets two picks and Classic one. Start
	/// mana is then zeroed so the picks are not repeated.
	/// </summary>
	public static void GetRandomPicks(){
		int ele=EleLogic.GetRandomElementEssence();
		if(ele>=0 && ele<6) EleLogic.GainElement(ele);
		
		if(GameControl.GetStartMana()>1){
			ele=EleLogic.GetRandomElementEssence();
			if(ele>=0 && ele<6) EleLogic.GainElement(ele);
		}
		
		GameControl.SetStartMana(0);
	}
}}
