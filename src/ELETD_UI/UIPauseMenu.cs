/*
 * The in-game pause menu. Show cancels fast-forward, pauses the game and fades the panel in; the
 * resume button resumes and fades it out; the main menu button sets the time scale back to 1 and
 * loads the menu, as UIGameOverMenu's buttons do.
 */
using UnityEngine;

using TDTK;

namespace ELETD_UI{

public class UIPauseMenu : MonoBehaviour{
	
	private GameObject thisObj;
	private RectTransform rectT;
	private CanvasGroup canvasGroup;
	
	private static UIPauseMenu instance;
	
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
	
	public void OnResumeButton(){
		Hide();
	}
	public void OnMainMenuButton(){
		Time.timeScale=1;
		GameControl.LoadMainMenu();
	}
	
	
	public static bool IsActive(){ return instance!=null && instance.thisObj.activeInHierarchy; }
	
	public static void Show(){ instance._Show(); }
	public void _Show(){
		UIHUD.CancelFastForward();
		GameControl.PauseGame();
		UIMainControl.FadeIn(canvasGroup, 0.25f, thisObj);
	}
	
	public static void Hide(){ instance._Hide(); }
	public void _Hide(){
		GameControl.ResumeGame();
		UIMainControl.FadeOut(canvasGroup, 0.25f, thisObj);
	}
}

}
