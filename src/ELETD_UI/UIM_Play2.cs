/*
 * Holds the second step of setting up a new game: a difficulty, four on/off modifiers, and Start.
 * These settings live in static fields, and Awake restores their highlights and icons from them.
 * Start shows the loading screen and clears the save, waits, then pushes the mode from UIM_Play1
 * and these settings into EleMode before loading the map scene. Escape goes back to the first step
 * through UIM_Main.OnPlay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

namespace ELETD_UI{
public class UIM_Play2 : MonoBehaviour {
	
	/// <summary>
	/// currentDiffIndex indexes both diffButtonList and the label text, and only indices 0 to 3
	/// have text.
	/// </summary>
	public Text lbDiff;	public static int currentDiffIndex=0;
	public List<UIButton> diffButtonList=new List<UIButton>();
	
	
	[Space(10)] public UIButton buttonRush;		public static bool rushMode;
	[Space(10)] public UIButton buttonChaos;	public static bool chaosMode;
	[Space(10)] public UIButton buttonRandom;	public static bool randomMode;
	[Space(10)] public UIButton buttonGod;		public static bool godMode;
	
	
	[Space(10)]
	public UIButton buttonStart;
	
	
	private GameObject thisObj;
	private RectTransform rectT;
	private CanvasGroup canvasGroup;
	
	private static UIM_Play2 instance;	
	
	
	public void Awake(){
		instance=this;
		
		thisObj = gameObject;
		rectT = thisObj.GetComponent<RectTransform>();
		
		canvasGroup = thisObj.GetComponent<CanvasGroup>();
		if(canvasGroup==null) canvasGroup = thisObj.AddComponent<CanvasGroup>();
		

		// All difficulty buttons share one callback, which works out the pressed button by
		// comparing butObj with each button's rootObj.
		for(int i=0; i<diffButtonList.Count; i++){
			diffButtonList[i].Init();
			diffButtonList[i].SetCallback(null, null, OnDiffButton);
		}
		// This restores the saved difficulty highlight, so diffButtonList needs more than
		// currentDiffIndex entries.
		diffButtonList[currentDiffIndex].imgHighlight.enabled=true;
		UpdateDiffLabel();
		
		
		buttonRush.Init();  buttonRush.SetCallback(null, null, OnRushButton);
		buttonChaos.Init(); buttonChaos.SetCallback(null, null, OnChaosButton);
		buttonRandom.Init();buttonRandom.SetCallback(null, null, OnRandomButton);
		buttonGod.Init();	buttonGod.SetCallback(null, null, OnGodButton);
		
		// When a modifier is on, both its highlight and its icon are visible.
		buttonRush.imgHighlight.enabled=rushMode;	buttonRush.imgIcon.enabled=rushMode;
		buttonChaos.imgHighlight.enabled=chaosMode;	buttonChaos.imgIcon.enabled=chaosMode;
		buttonRandom.imgHighlight.enabled=randomMode;buttonRandom.imgIcon.enabled=randomMode;
		buttonGod.imgHighlight.enabled=godMode;		buttonGod.imgIcon.enabled=godMode;
		
		
		buttonStart.Init();
		buttonStart.SetCallback(null, null, OnStartGameButton);
		
		
		canvasGroup.alpha=0;
		thisObj.SetActive(false);	
		rectT.anchoredPosition = new Vector3(0,0);
	}
	
	
	void Update(){
		
		if(Application.platform == RuntimePlatform.OSXPlayer){
			// A held Escape on OSXPlayer calls OnPlay every frame, but OnPlayButton returns early
			// once tab is Play1, so the panel switch happens only once.
			if(Input.GetKey(KeyCode.Escape)){ UIM_Main.OnPlay(); }
		}
		else{
			if(Input.GetKeyDown(KeyCode.Escape)){ UIM_Main.OnPlay(); }
		}
	}
	
	
	public void OnDiffButton(GameObject butObj, int pointerID=-1){
		
		// If butObj matches no button, newIndex stays 0 and the first difficulty is selected.
		int newIndex=0;
		for(int i=0; i<diffButtonList.Count; i++){
			if(butObj==diffButtonList[i].rootObj){ newIndex=i; break; }
		}
		
		// The old highlight is cleared before the index is overwritten. Pressing the same button
		// again turns its highlight off and then back on, so it stays lit.
		diffButtonList[currentDiffIndex].imgHighlight.enabled=false;
		diffButtonList[newIndex].imgHighlight.enabled=true;
		
		currentDiffIndex=newIndex;
		
		UpdateDiffLabel();
	}
	
	private void UpdateDiffLabel(){
		if(currentDiffIndex==0){
			lbDiff.text="- Creeps have 100% HP, grant 100% Bounty; 1x Score";
			// The label color moves from green toward red as the difficulty index rises.
			lbDiff.color=new Color(50/255f, 255/255f, 0.2f, 255/255f);
		}
		else if(currentDiffIndex==1){
			lbDiff.text="- Creeps have 130% HP, grant 110% Bounty; 2x Score";
			lbDiff.color=new Color(200/255f, 255/255f, 0.1f, 255/255f);
		}
		else if(currentDiffIndex==2){
			lbDiff.text="- Creeps have 160% HP, grant 120% Bounty; 3x Score";
			lbDiff.color=new Color(255/255f, 150/255f, 0/255f, 255/255f);
		}
		else if(currentDiffIndex==3){
			lbDiff.text="- Creeps have 200% HP, grant 130% Bounty; 4x Score";
			lbDiff.color=new Color(255/255f, 50/255f, 0/255f, 255/255f);
		}
	}
	
	
	public void OnRushButton(GameObject butObj, int pointerID=-1){
		// Each modifier button flips its static flag, then mirrors the new value on its highlight
		// and icon.
		rushMode=!rushMode;
		buttonRush.imgHighlight.enabled=rushMode;	buttonRush.imgIcon.enabled=rushMode;
	}
	public void OnChaosButton(GameObject butObj, int pointerID=-1){
		chaosMode=!chaosMode;
		buttonChaos.imgHighlight.enabled=chaosMode;	buttonChaos.imgIcon.enabled=chaosMode;
	}
	public void OnRandomButton(GameObject butObj, int pointerID=-1){
		randomMode=!randomMode;
		buttonRandom.imgHighlight.enabled=randomMode;buttonRandom.imgIcon.enabled=randomMode;
	}
	public void OnGodButton(GameObject butObj, int pointerID=-1){
		godMode=!godMode;
		buttonGod.imgHighlight.enabled=godMode;		buttonGod.imgIcon.enabled=godMode;
	}
	
	
	public void OnStartGameButton(GameObject butObj, int pointerID=-1){
		StartCoroutine( StartGameRoutine(butObj) );
	}
	
	
	/// <summary>
	/// The loading screen and ClearSave run before the 0.75 s wait. The settings reach EleMode only
	/// after the wait, just before LoadLevel.
	/// </summary>
	private IEnumerator StartGameRoutine(GameObject butObj){
		
		TDTK.AudioManager.OnGameStart();
		
		UIM_Loading.Show();
		
		EleTD.EleSave.ClearSave();
		
		yield return new WaitForSeconds(0.75f);
		
		EleTD.EleMode.enableOverride = false;
		TDTK.GameControl.enableSaveLoad=true;
		
		// The mode comes from UIM_Play1's static field. The godMode flag is passed to SetDevMode.
		EleTD.EleMode.SetMode(UIM_Play1.currentModeIndex);
		
		EleTD.EleMode.SetDifficulty(currentDiffIndex);
		EleTD.EleMode.SetRushMode(rushMode);
		EleTD.EleMode.SetChaosMode(chaosMode);
		EleTD.EleMode.SetRandomMode(randomMode);
		EleTD.EleMode.SetDevMode(godMode);
		
		// Uses the same scene mapping as resume: map index plus one.
		Application.LoadLevel(UIM_Play1.currentMapIndex+1);
	}
	
	
	
	public static void Show(){ instance._Show(); }
	public void _Show(){
		UIMainControl.FadeIn(canvasGroup, 0.25f, thisObj);
	}
	public static void Hide(){ instance._Hide(); }
	public void _Hide(){
		UIMainControl.FadeOut(canvasGroup, 0.25f, thisObj);
	}
}
}
