/*
 * Runs the main menu, where each of four buttons swaps the visible panel and a fifth resumes a
 * saved game. The tab field records which panel is showing. Every switch calls ClearTab first to
 * hide that panel and turn off every button highlight, then sets tab and shows the new panel, so
 * ClearTab must run before tab is overwritten. Each switch also sets highlightPos, and Update
 * eases a marker toward it once Start has run. Static wrappers let other panels reach the single
 * instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

namespace ELETD_UI{
public class UIM_Main : MonoBehaviour {

	private _UIMTab tab;
	
	/// <summary>
	/// The marker sits 105 units to the left of whichever button is selected.
	/// </summary>
	public RectTransform selectHighlight;	private Vector3 highlightOffset = new Vector3(-105f, 0, 0);
	public Vector3 highlightPos;
	
	public UIButton buttonResume;
	public UIButton buttonPlay;
	public UIButton buttonSetting;
	public UIButton buttonScore;
	public UIButton buttonCredit;
	
	
	public static UIM_Main instance;	
	
	void Awake(){
		instance = this;
		
		buttonResume.Init();
		buttonPlay.Init();
		buttonSetting.Init();
		buttonScore.Init();
		buttonCredit.Init();
		
		buttonResume.SetCallback(null, null, OnResumeButton);
		buttonPlay.SetCallback(null, null, OnPlayButton);
		buttonSetting.SetCallback(null, null, OnSettingButton);
		buttonScore.SetCallback(null, null, OnScoreButton);
		buttonCredit.SetCallback(null, null, OnCreditButton);
		
		// Resume can only be clicked while a save exists, and OnResumeButton checks this flag
		// again before acting.
		buttonResume.button.interactable=EleTD.EleSave.IsSaveExist();		
	}
	
	private bool init;
	
	/// <summary>
	/// Start waits one frame, then takes the marker's current spot as its first target. The init
	/// flag keeps Update from moving the marker before highlightPos has been captured.
	/// </summary>
	IEnumerator Start(){
		yield return null;
		init = true;
		highlightPos = selectHighlight.localPosition;

		// Setting tab to Credit gets past OnPlayButton's early return for Play1, and it makes
		// ClearTab hide the credit panel, so the menu opens on the play panel.
		tab=_UIMTab.Credit;
		OnPlayButton(null, -1);
		
		if(!EleTD.EleLeaderBoard.HasPlayerNameBeenSet()){
			UIM_NameInput.Show();
		}
	}
	
	
	public void OnResumeButton(GameObject butObj=null, int pointerID=-1){
		
		if(!buttonResume.button.interactable) return;
		
		StartCoroutine( ResumeGameRoutine() );
	}
	
	private IEnumerator ResumeGameRoutine(){
		
		TDTK.AudioManager.OnGameStart();
		
		UIM_Loading.Show();
		
		yield return new WaitForSeconds(0.75f);
		
		// Resume loads the saved mode and map. The scene index is the map index plus one, so map 0
		// loads scene 1.
		EleTD.EleMode.enableOverride = false;
		TDTK.GameControl.enableSaveLoad=true;
		EleTD.EleSave.LoadMode();
		UIM_Play1.currentMapIndex=EleTD.EleSave.LoadMap();
		Application.LoadLevel(UIM_Play1.currentMapIndex+1);
	}
	
	
	
	public static void OnPlay2(){ instance._OnPlay2(); }
	/// <summary>
	/// Unlike the other switches, this one has no same-tab check. It highlights the play button
	/// because the second setup step still belongs to Play.
	/// </summary>
	public void _OnPlay2(){
		ClearTab();
		tab=_UIMTab.Play2;
		UIM_Play2.Show();
		highlightPos = buttonPlay.rectT.localPosition + highlightOffset;
		buttonPlay.imgHighlight.enabled=true;
	}
	
	public static void OnPlay(){ instance.OnPlayButton(); }
	public void OnPlayButton(GameObject butObj=null, int pointerID=-1){
		if(tab==_UIMTab.Play1) return;
		ClearTab();
		tab=_UIMTab.Play1;
		UIM_Play1.Show();
		highlightPos = buttonPlay.rectT.localPosition + highlightOffset;
		buttonPlay.imgHighlight.enabled=true;
	}
	
	public void OnSettingButton(GameObject butObj=null, int pointerID=-1){
		if(tab==_UIMTab.Setting) return;
		ClearTab();
		tab=_UIMTab.Setting;
		UIM_Setting.Show();
		highlightPos = buttonSetting.rectT.localPosition + highlightOffset;
		buttonSetting.imgHighlight.enabled=true;
	}
	
	public void OnScoreButton(GameObject butObj=null, int pointerID=-1){
		if(tab==_UIMTab.Score) return;
		ClearTab();
		tab=_UIMTab.Score;
		UIM_Score.Show();
		highlightPos = buttonScore.rectT.localPosition + highlightOffset;
		buttonScore.imgHighlight.enabled=true;
	}
	
	public void OnCreditButton(GameObject butObj=null, int pointerID=-1){
		if(tab==_UIMTab.Credit) return;
		
		ClearTab();
		tab=_UIMTab.Credit;
		UIM_Credit.Show();
		highlightPos = buttonCredit.rectT.localPosition + highlightOffset;
		buttonCredit.imgHighlight.enabled=true;
	}
	
	
	void Update(){
		// Each frame the marker closes 5×deltaTime of the remaining gap, which is about 8% per
		// frame at 60 fps, so it slows as it arrives.
		if(init) selectHighlight.localPosition = Vector3.Lerp(selectHighlight.localPosition, highlightPos, Time.deltaTime * 5);
	}
	
	
	/// <summary>
	/// Only the panel that matches the current tab is hidden. The resume button's highlight is left
	/// as it is.
	/// </summary>
	public void ClearTab(){
		if(tab==_UIMTab.Play1) 		UIM_Play1.Hide();
		
		if(tab==_UIMTab.Play2) 		UIM_Play2.Hide();
		if(tab==_UIMTab.Setting) 	UIM_Setting.Hide();
		if(tab==_UIMTab.Score) 		UIM_Score.Hide();
		if(tab==_UIMTab.Credit) 	UIM_Credit.Hide();
		
		buttonPlay.imgHighlight.enabled=false;
		buttonSetting.imgHighlight.enabled=false;
		buttonScore.imgHighlight.enabled=false;
		buttonCredit.imgHighlight.enabled=false;
	}
	
}
}
