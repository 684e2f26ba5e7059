/*
 * Shows a message to the player for a few seconds (real time, so also while paused) and writes it
 * to the console. A new message replaces the one shown and restarts the time.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ELETD_UI{

public class UIGameMessage : MonoBehaviour{
	
	public Text lbMessage;
	
	/// <summary>
	/// Seconds a message stays before it fades out (chosen).
	/// </summary>
	public float displayDuration=3f;
	private float hideTime=-1;
	
	private GameObject thisObj;
	private RectTransform rectT;
	private CanvasGroup canvasGroup;
	
	private static UIGameMessage instance;
	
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
	
	public static void DisplayMessage(string message){ instance._DisplayMessage(message); }
	public void _DisplayMessage(string message){
		Debug.Log(message);
		lbMessage.text=message;
		hideTime=Time.unscaledTime+displayDuration;
		UIMainControl.FadeIn(canvasGroup, 0.25f, thisObj);
	}
}

}
