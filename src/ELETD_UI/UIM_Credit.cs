/*
 * The credit tab of the main menu; Escape goes back to the play tab, as in the other tabs.
 */
using UnityEngine;

namespace ELETD_UI{
public class UIM_Credit : MonoBehaviour {
	
	private GameObject thisObj;
	private RectTransform rectT;
	private CanvasGroup canvasGroup;
	
	private static UIM_Credit instance;
	
	public void Awake(){
		instance=this;
		
		thisObj = gameObject;
		rectT = thisObj.GetComponent<RectTransform>();
		
		canvasGroup = thisObj.GetComponent<CanvasGroup>();
		if(canvasGroup==null) canvasGroup = thisObj.AddComponent<CanvasGroup>();
		
		// The tab starts invisible and inactive, so the first FadeIn from Show reactivates it and
		// fades alpha up from 0.
		canvasGroup.alpha=0;
		thisObj.SetActive(false);	
		rectT.anchoredPosition = new Vector3(0,0);
	}
	
	void Update(){
		// On the macOS player, OnPlay is called every frame that Escape is held; on other
		// platforms, only on the frame it goes down.
		if(Application.platform == RuntimePlatform.OSXPlayer){
			if(Input.GetKey(KeyCode.Escape)){ UIM_Main.OnPlay(); }
		}
		else{
			if(Input.GetKeyDown(KeyCode.Escape)){ UIM_Main.OnPlay(); }
		}
	}
	
	public static void Show(){ instance._Show(); }
	public void _Show(){
		UIMainControl.FadeIn(canvasGroup, 0.25f, thisObj);
	}
	public static void Hide(){ instance._Hide(); }
	public void _Hide(){
		// When the fade reaches 0 it deactivates the tab, unless a newer fade has since started on
		// the same group.
		UIMainControl.FadeOut(canvasGroup, 0.25f, thisObj);
	}
}
}
