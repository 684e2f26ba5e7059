/*
 * Shows the bonus of a cleared wave for a few seconds and writes it to the console.
 */
using UnityEngine;
using UnityEngine.UI;

using EleTD;
using Assets.GameModes;

namespace ELETD_UI{

public class UIScoreDisplay : MonoBehaviour{
	
	public Text lbScore;
	
	/// <summary>
	/// Seconds the wave bonus stays before it fades out (chosen).
	/// </summary>
	public float displayDuration=3f;
	private float hideTime=-1;
	
	private GameObject thisObj;
	private RectTransform rectT;
	private CanvasGroup canvasGroup;
	
	private static UIScoreDisplay instance;
	
	public void Awake(){
		instance=this;
		
		thisObj=gameObject;
		rectT=thisObj.GetComponent<RectTransform>();
		
		canvasGroup=thisObj.GetComponent<CanvasGroup>();
		if(canvasGroup==null) canvasGroup=thisObj.AddComponent<CanvasGroup>();
		canvasGroup.alpha=0;
		thisObj.SetActive(false);
		
		rectT.anchoredPosition=new Vector3(0, 0, 0);
	}
	
	private void Update(){
		if(hideTime<0 || Time.unscaledTime<hideTime) return;
		hideTime=-1;
		UIMainControl.FadeOut(canvasGroup, 0.25f, thisObj);
	}
	
	/// <summary>
	/// A boss wave (past 55) is scored on the difficulty alone, without clean and speed multipliers.
	/// </summary>
	public static void Show(WaveScore ws){ instance._Show(ws); }
	public void _Show(WaveScore ws){
		string text="Wave "+ws.waveIndex+" cleared! Bonus: +"+ws.totalBonus;
		text+="\n"+ws.baseScore+" x"+ws.difficultyMul.ToString("f1")+" difficulty";
		if(ws.waveIndex<=Setting.NUMBER_OF_ROUND_ENDLESS) text+=" x"+ws.cleanMul.ToString("f1")+(ws.missed==0 ? " clean" : " ("+ws.missed+" missed)")+" x"+ws.speedMul.ToString("f2")+" speed";
		
		Debug.Log(text.Replace("\n", " - "));
		lbScore.text=text;
		hideTime=Time.unscaledTime+displayDuration;
		UIMainControl.FadeIn(canvasGroup, 0.25f, thisObj);
	}
}

}
