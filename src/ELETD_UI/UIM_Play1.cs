/*
 * Holds the first step of setting up a new game: choosing the mode (0 Classic, 1 Express) and the
 * map (0 to 2). Both choices live in static fields that UIM_Play2 and UIM_Main read when loading
 * the map scene. Awake restores the highlights, labels and preview image from those statics, then
 * hides the panel. The Next button hands control to UIM_Main.OnPlay2.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;

namespace ELETD_UI{
public class UIM_Play1 : MonoBehaviour {
	
	public Image imgMapPreview;	
	/// <summary>
	/// This list is indexed by currentMapIndex, so it needs a sprite for each map index in use.
	/// </summary>
	public List<Sprite> previewImgList=new List<Sprite>();
	
	
	[Space(10)]
	public UIButton buttonClassic;
	public UIButton buttonExpress;
	public Text lbMode;	
	/// <summary>
	/// Being static, the choice keeps its value across panel instances for the whole run.
	/// </summary>
	public static int currentModeIndex=0;
	
	
	
	[Space(10)]
	public UIButton buttonLastMap;
	public UIButton buttonNextMap;
	public Text lbMap;
	/// <summary>
	/// The map index also picks the scene to load, which is this index plus one.
	/// </summary>
	public static int currentMapIndex;	
	
	
	[Space(10)]
	public UIButton buttonNext;	
	
	
	private GameObject thisObj;
	private RectTransform rectT;
	private CanvasGroup canvasGroup;
	
	private static UIM_Play1 instance;
	
	
	public void Awake(){
		instance=this;
		
		thisObj = gameObject;
		rectT = thisObj.GetComponent<RectTransform>();
		
		canvasGroup = thisObj.GetComponent<CanvasGroup>();
		if(canvasGroup==null) canvasGroup = thisObj.AddComponent<CanvasGroup>();
		
		
		buttonClassic.Init();
		buttonExpress.Init();
		
		buttonClassic.SetCallback(null, null, OnClassicButton);
		buttonExpress.SetCallback(null, null, OnExpressButton);
		
		
		buttonLastMap.Init();
		buttonNextMap.Init();
		
		buttonLastMap.SetCallback(null, null, OnLastMapButton);
		buttonNextMap.SetCallback(null, null, OnNextMapButton);
		
		
		buttonNext.Init();
		buttonNext.SetCallback(null, null, OnNextButton);
		
		
		
		buttonClassic.imgHighlight.enabled = currentModeIndex==0;
		buttonExpress.imgHighlight.enabled = currentModeIndex==1;
		UpdateModeLabel();
		
		
		// The preview is taken from the stored index, so returning to this panel shows the map
		// chosen last time.
		imgMapPreview.sprite = previewImgList[currentMapIndex];
		UpdateMapLabel();
		
		
		canvasGroup.alpha=0;
		thisObj.SetActive(false);	
		rectT.anchoredPosition = new Vector3(0,0);
	}
	
	
	void Update(){
		
		if(Application.platform == RuntimePlatform.OSXPlayer){
			// On OSXPlayer a held Escape quits the application. On other platforms a press only
			// writes a log line.
			if(Input.GetKey(KeyCode.Escape)){ Application.Quit(); }
		}
		else{
			if(Input.GetKeyDown(KeyCode.Escape)){ Debug.Log("Quit"); }
		}
	}
	
	
	public void OnClassicButton(GameObject butObj, int pointerID=-1){
		currentModeIndex=0;
		
		buttonClassic.imgHighlight.enabled = true;
		buttonExpress.imgHighlight.enabled = false;
		UpdateModeLabel();
	}
	public void OnExpressButton(GameObject butObj, int pointerID=-1){
		currentModeIndex=1;
		
		buttonClassic.imgHighlight.enabled = false;
		buttonExpress.imgHighlight.enabled = true;
		UpdateModeLabel();
	}
	
	private void UpdateModeLabel(){
		if(currentModeIndex==0){
			lbMode.text="Mode with 55 Waves, Elemental Summons, and an endless Boss Wave.";
		}
		else if(currentModeIndex==1){
			lbMode.text="Mode with only 30 Waves, no Elemental Summons, and no Boss Wave.";
		}
	}
	
	
	public void OnLastMapButton(GameObject butObj, int pointerID=-1){
		// The two arrow buttons wrap around three maps: 0 − 1 gives −1, which resets to 2, and 2 +
		// 1 gives 3, which resets to 0.
		currentMapIndex-=1;
		if(currentMapIndex<0) currentMapIndex=2;
		imgMapPreview.sprite = previewImgList[currentMapIndex];
		UpdateMapLabel();
	}
	public void OnNextMapButton(GameObject butObj, int pointerID=-1){
		currentMapIndex+=1;
		if(currentMapIndex>2) currentMapIndex=0;
		imgMapPreview.sprite = previewImgList[currentMapIndex];
		UpdateMapLabel();
	}
	
	private void UpdateMapLabel(){
		if(currentMapIndex==0) lbMap.text="Grove";
		else if(currentMapIndex==1) lbMap.text="Lava";
		else if(currentMapIndex==2) lbMap.text="Ruins";
		else lbMap.text="Secret Map";
	}
	
	
	public void OnNextButton(GameObject butObj, int pointerID=-1){
		UIM_Main.OnPlay2();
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
