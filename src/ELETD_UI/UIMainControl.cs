/*
 * One per scene, menu and maps alike. It runs the fades of every panel (in unscaled time, so they
 * also run while the game is paused), keeps the tower whose info and buttons are shown, opens the
 * pause menu, hands out the icon sprites, and shows the floating texts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using TDTK;

namespace ELETD_UI{

public class UIMainControl : MonoBehaviour{
	
	/// <summary>
	/// Six elements in _BaseElement order, then pure essence (index 6).
	/// </summary>
	public List<Sprite> eleIconList=new List<Sprite>();
	/// <summary>
	/// Indexed by EleSpawnInfo.GetWaveTypeIndex: 0 composite, then the six elements.
	/// </summary>
	public List<Sprite> creepIconList=new List<Sprite>();
	/// <summary>
	/// One per _EleCreepSpecial after None, in enum order.
	/// </summary>
	public List<Sprite> cAbilityIconList=new List<Sprite>();
	
	/// <summary>
	/// The canvas width the panels are laid out for (chosen); GetScaleFactor turns screen pixels
	/// into canvas units with it.
	/// </summary>
	public float referenceWidth=1024;
	
	/// <summary>
	/// An inactive Text under the canvas that each TextOverlay is cloned from.
	/// </summary>
	public Text overlayTextTemplate;
	/// <summary>
	/// Seconds a floating text stays, and the world units it rises in that time (chosen).
	/// </summary>
	public float overlayDuration=1f;
	public float overlayRise=1f;
	
	private UnitTower selectedTower;
	
	/// <summary>
	/// The latest fade started on each CanvasGroup; an older fade on the same group stops.
	/// </summary>
	private Dictionary<CanvasGroup, int> fadeIDList=new Dictionary<CanvasGroup, int>();
	private int fadeCount=0;
	
	private static UIMainControl instance;
	
	void Awake(){
		instance=this;
	}
	
	
	public static void FadeIn(CanvasGroup canvasGroup, float duration, GameObject obj){
		obj.SetActive(true);
		instance.StartCoroutine(instance.FadeRoutine(canvasGroup, duration, 1, obj));
	}
	public static void FadeOut(CanvasGroup canvasGroup, float duration, GameObject obj){
		instance.StartCoroutine(instance.FadeRoutine(canvasGroup, duration, 0, obj));
	}
	private IEnumerator FadeRoutine(CanvasGroup canvasGroup, float duration, float target, GameObject obj){
		int ID=++fadeCount;
		fadeIDList[canvasGroup]=ID;
		
		float startAlpha=canvasGroup.alpha;
		float startTime=Time.unscaledTime;
		float progress=0;
		while(progress<1){
			progress=duration>0 ? Mathf.Min(1, (Time.unscaledTime-startTime)/duration) : 1;
			canvasGroup.alpha=Mathf.Lerp(startAlpha, target, progress);
			if(progress<1) yield return null;
			if(fadeIDList[canvasGroup]!=ID) yield break;
		}
		
		if(target==0) obj.SetActive(false);
	}
	
	
	public static void SelectTower(UnitTower tower){
		instance.selectedTower=tower;
		UITowerInfo.Show(tower);
		UITowerButton.Show(tower);
	}
	
	/// <summary>
	/// clearRangeIndicator is set when the player drops the selection; an expired clone leaves the
	/// range indicators to SelectionControl.RemoveSelectedTower.
	/// </summary>
	public static void ClearSelectedTower(bool clearRangeIndicator=false){
		instance.selectedTower=null;
		if(clearRangeIndicator) IndicatorManager.ClearRangeIndicator();
		UITowerInfo.Hide();
		UITowerButton.Hide();
	}
	
	public static UnitTower GetSelectedTower(){ return instance.selectedTower; }
	
	/// <summary>
	/// The upgraded tower is under construction: its info shows at once, its buttons once it is
	/// built, if it is still the one selected.
	/// </summary>
	public static void ShowUpgradedTowerInfo(UnitTower tower){
		instance.selectedTower=tower;
		UITowerInfo.Show(tower);
		instance.StartCoroutine(instance.ShowButtonWhenBuilt(tower));
	}
	private IEnumerator ShowButtonWhenBuilt(UnitTower tower){
		while(tower!=null && tower.IsInConstruction()) yield return null;
		if(tower!=null && selectedTower==tower) UITowerButton.Show(tower);
	}
	
	
	public static void PauseGame(){
		UIPauseMenu.Show();
	}
	
	
	public static Sprite GetEleIcon(int ID){ return instance.eleIconList[ID]; }
	public static Sprite GetCreepIcon(int ID){ return instance.creepIconList[ID]; }
	/// <summary>
	/// None (0) has no icon and gives null.
	/// </summary>
	public static Sprite GetCAbilityIcon(int ID){ return ID<=0 ? null : instance.cAbilityIconList[ID-1]; }
	
	public static float GetScaleFactor(){ return instance.referenceWidth/Screen.width; }
	
	
	public static void ShowTextOverlay(TextOverlay overlay){
		if(instance==null || instance.overlayTextTemplate==null) return;
		instance.StartCoroutine(instance.TextOverlayRoutine(overlay));
	}
	private IEnumerator TextOverlayRoutine(TextOverlay overlay){
		GameObject obj=UI.Clone(overlayTextTemplate.gameObject, "TextOverlay");
		obj.GetComponent<Text>().text=overlay.text;
		obj.SetActive(true);
		
		float duration=0;
		while(duration<overlayDuration){
			Vector3 pos=overlay.pos+new Vector3(0, overlayRise*duration/overlayDuration, 0);
			obj.transform.position=Camera.main.WorldToScreenPoint(pos);
			duration+=Time.deltaTime;
			yield return null;
		}
		
		Destroy(obj);
	}
	
}

}
