/*
 * Shows the leaderboard. One button toggles between local and global lists, two buttons pick
 * Classic or Express, and each change reruns UpdateDisplay. UpdateDisplay picks one of four lists
 * from EleLeaderBoard and writes it into a fixed pool of 50 rows. Rows past the end of the list
 * are deactivated, and the scroll content is sized to the number of visible rows. UpdateDisplay is
 * static and checks for null, so it does nothing when no instance exists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using UnityEngine.UI;

using EleTD;

namespace ELETD_UI{
public class UIM_Score : MonoBehaviour {

	/// <summary>
	/// isLocal starts true, but Awake calls OnModeButton once, which flips it to false, so the
	/// screen opens on the global list. The button label names the view a click switches to, and
	/// reads "Global" while the local list is shown.
	/// </summary>
	public UIButton buttonMode;	private bool isLocal=true;
	public UIButton buttonClassic;
	public UIButton buttonExpress;	private bool isClassic=true;
	
	public UIButton buttonRefresh;
	
	
	[Space(10)]
	public Text lbTitle;
	public Text lbWaveDur;
	
	public List<ScoreItem> itemList=new List<ScoreItem>();
	public RectTransform contentRect;
	
	private GameObject thisObj;
	private RectTransform rectT;
	private CanvasGroup canvasGroup;
	
	private static UIM_Score instance;
	
	
	public void OnModeButton(GameObject butObj=null, int pointerID=-1){
		isLocal=!isLocal;
		buttonMode.label.text = isLocal ? "Global" : "Local";
		
		UpdateDisplay();
	}
	
	public void OnClassicButton(GameObject butObj=null, int pointerID=-1){
		buttonClassic.imgHighlight.enabled=true;
		buttonExpress.imgHighlight.enabled=false;
		isClassic=true;
		UpdateDisplay();
	}
	
	public void OnExpressButton(GameObject butObj=null, int pointerID=-1){
		buttonExpress.imgHighlight.enabled=true;
		buttonClassic.imgHighlight.enabled=false;
		isClassic=false;
		UpdateDisplay();
	}
	
	public void OnRefreshButton(GameObject butObj=null, int pointerID=-1){
		EleLeaderBoard.Refresh();
	}
	
	public void Awake(){
		instance=this;
		
		thisObj = gameObject;
		rectT = thisObj.GetComponent<RectTransform>();
		
		canvasGroup = thisObj.GetComponent<CanvasGroup>();
		if(canvasGroup==null) canvasGroup = thisObj.AddComponent<CanvasGroup>();
		
		
		buttonMode.Init();
		buttonClassic.Init();
		buttonExpress.Init();
		buttonRefresh.Init();
		
		buttonMode.SetCallback(null, null, OnModeButton);
		buttonClassic.SetCallback(null, null, OnClassicButton);
		buttonExpress.SetCallback(null, null, OnExpressButton);
		buttonRefresh.SetCallback(null, null, OnRefreshButton);
		
		// Builds the pool of 50 rows. itemList[0] must already be the row placed in the scene. The
		// other rows are clones named item2 to item50, and rows with even indices show their
		// background so the lines alternate.
		for(int i=0; i<50; i++){
			if(i==0){ itemList[i].Init(); }
			else itemList.Add(ScoreItem.Clone(itemList[0].rootObj, "item"+(i+1), new Vector3()));
			itemList[i].bg.enabled=i%2==0;
		}
		
		// Every row first gets a consecutive rank counting up from a random start between 1000000
		// and 9999998. ShowList later overwrites the ranks of the rows it fills.
		int firstRank=UnityEngine.Random.Range(1000000, 9999999);
		for(int i=0; i<itemList.Count; i++){
			itemList[i].labelRank.text=(firstRank+i).ToString();
		}
		
		// These two calls switch to the global view and select Classic, and each call runs
		// UpdateDisplay.
		OnModeButton();
		OnClassicButton();
		
		canvasGroup.alpha=0;
		thisObj.SetActive(false);	
		rectT.anchoredPosition = new Vector3(0,0);
	}
	
	void Update(){
		if(Application.platform == RuntimePlatform.OSXPlayer){
			if(Input.GetKey(KeyCode.Escape)){ UIM_Main.OnPlay(); }
		}
		else{
			if(Input.GetKeyDown(KeyCode.Escape)){ UIM_Main.OnPlay(); }
		}
	}
	
	public static void UpdateDisplay(){ if(instance!=null) instance._UpdateDisplay(); }
	private void _UpdateDisplay(){
		if(isLocal){
			if(isClassic){
				lbTitle.text="Personal High Score - Classic Mode";
				lbWaveDur.text="Wave";
				ShowList(EleLeaderBoard.GetLocalList((int)_GameMode.Classic));
			}
			else{
				lbTitle.text="Personal High Score - Express Mode";
				lbWaveDur.text="Time";
				ShowList(EleLeaderBoard.GetLocalList((int)_GameMode.Express));
			}
		}
		else if(!isLocal){
			if(isClassic){
				lbTitle.text="Global High Score - Classic Mode";
				lbWaveDur.text="Wave";
				ShowList(EleLeaderBoard.GetGlobalClassicList());
			}
			else{
				lbTitle.text="Global High Score - Express Mode";
				lbWaveDur.text="Time";
				ShowList(EleLeaderBoard.GetGlobalExpressList());
			}
		}
	}
	
	private void ShowList(List<EleLeaderBoard.Entry> entryList){
		for(int i=0; i<itemList.Count; i++){
			if(i<entryList.Count){
				itemList[i].labelRank.text=(i+1).ToString();
				itemList[i].labelName.text=entryList[i].name;
				itemList[i].labelScore.text=entryList[i].score.ToString();
				// The stored difficulty integer is cast to _Difficulty and shown by its enum name.
				itemList[i].labelDiff.text=((_Difficulty)entryList[i].diff).ToString();
				
				if(!isClassic){
					// Duration in seconds is shown as minutes:seconds with the seconds padded to
					// two digits, so 125 becomes "2:05" and 600 becomes "10:00".
					string waveDurStr=(entryList[i].duration/60)+string.Empty;
					int seconds=entryList[i].duration%60; waveDurStr+=":"+(seconds>9 ? string.Empty+seconds : "0"+seconds);
					itemList[i].labelWave.text=waveDurStr;
				}
				else{
					itemList[i].labelWave.text=entryList[i].wave.ToString();
				}
				
				itemList[i].rootObj.SetActive(true);
			}
			else{
				itemList[i].rootObj.SetActive(false);
			}
		}
		// The content height is 32 per visible row, capped at the pool size, so 12 entries give a
		// height of 384.
		contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, Mathf.Min(itemList.Count, entryList.Count)*32);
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
