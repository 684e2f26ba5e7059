/*
 * The loading screen the menu shows while it loads a map.
 */
using UnityEngine;

namespace ELETD_UI{
public class UIM_Loading : MonoBehaviour {
	
	private GameObject thisObj;
	private RectTransform rectT;
	private CanvasGroup canvasGroup;
	
	private static UIM_Loading instance;
	
	public void Awake(){
		instance=this;
		
		thisObj = gameObject;
		rectT = thisObj.GetComponent<RectTransform>();
		
		canvasGroup = thisObj.GetComponent<CanvasGroup>();
		if(canvasGroup==null) canvasGroup = thisObj.AddComponent<CanvasGroup>();
		
		// Hidden until Show, whose FadeIn activates the object before raising alpha to 1.
		canvasGroup.alpha=0;
		thisObj.SetActive(false);	
		rectT.anchoredPosition = new Vector3(0,0);
	}
	
	public static void Show(){ instance._Show(); }
	public void _Show(){
		// The 0.25s fade uses unscaled time, so it also runs while the game is paused.
		UIMainControl.FadeIn(canvasGroup, 0.25f, thisObj);
	}
}
}
