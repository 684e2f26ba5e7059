/*
 * Builds a panel listing every wave, made once by cloning a template item and filling each copy
 * with the wave's number, creep icon and ability icon. Showing the panel cancels fast-forward and
 * pauses the game, and hiding it resumes play. The legend panel is opened from here.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using TDTK;
using EleTD;
using Assets.GameModes;

namespace ELETD_UI{
	
	public class UIWaveDisplay : MonoBehaviour {
		
		public UIButton buttonClose;
		public UIButton buttonLegend;
		
		public List<UIButton> itemList=new List<UIButton>();
		
		private GameObject thisObj;
		private RectTransform rectT;
		private CanvasGroup canvasGroup;
		
		private static UIWaveDisplay instance;
		
		// Use this for initialization
		public void Awake(){
			instance=this;
			thisObj=gameObject;
			rectT=thisObj.GetComponent<RectTransform>();
			
			canvasGroup=thisObj.GetComponent<CanvasGroup>();
			if(canvasGroup==null) canvasGroup=thisObj.AddComponent<CanvasGroup>();
			canvasGroup.alpha=0;
			
			rectT.anchoredPosition=new Vector3(0,0,0);
			
		}
		
		
		
		// Use this for initialization
		private System.Collections.IEnumerator Start () {
			buttonClose.Init();
			buttonClose.SetCallback(null, null, OnCloseButton, null);
			
			buttonLegend.Init();
			buttonLegend.SetCallback(null, null, OnLegendButton, null);
			
			// The item list is built half a second after Start, and the panel is then deactivated.
			yield return new WaitForSeconds(0.5f);
			
			// Classic mode uses the endless round count.
			int count = (EleMode.InClassicMode()) ? Setting.NUMBER_OF_ROUND_ENDLESS : Setting.NUMBER_OF_ROUND;
			for(int i=0; i<count; i++){
				if(i==0){
					// Item 0 is the template; later items are clones named "Item2", "Item3" and so
					// on.
					itemList[0].Init();
				}
				else if(i>0)
					itemList.Add(UIButton.Clone(itemList[0].rootObj, "Item"+(i+1), new Vector3(0, 0, 0)));
				
				itemList[i].label.text="";
				itemList[i].labelAlt.text=(i+1).ToString();
				
				itemList[i].imgRoot.sprite=UIMainControl.GetCreepIcon(EleSpawnInfo.GetWaveTypeIndex(i));
				itemList[i].imgIcon.sprite=UIMainControl.GetCAbilityIcon((int)EleSpawnInfo.GetWaveAbility(i));
				// The ability icon is hidden for waves whose ability has no icon.
				itemList[i].imgIcon.enabled=!(itemList[i].imgIcon.sprite==null);
			}
			
			thisObj.SetActive(false);
		}
		
		
		public void OnCloseButton(GameObject butObj, int pointerID=-1){
			Hide();
		}
		
		
		public void OnLegendButton(GameObject butObj, int pointerID=-1){
			UIWaveDisplayLegend.Show();
		}
		
		
		/// <summary>
		/// False when no instance has woken up yet.
		/// </summary>
		public static bool IsActive(){ return instance!=null && instance.thisObj.activeInHierarchy; }
		
		public static void Show(){ instance._Show(); }
		public void _Show () {
			UIHUD.CancelFastForward();
			buttonClose.SetActive(true);
			GameControl.PauseGame();
			UIMainControl.FadeIn(canvasGroup, 0.25f, thisObj);
		}
		
		public static void Hide(){ instance._Hide(); }
		public void _Hide () {
			GameControl.ResumeGame();
			UIMainControl.FadeOut(canvasGroup, 0.25f, thisObj);
		}
		private System.Collections.IEnumerator DelayHide () {
			yield return new WaitForSeconds(0.25f);
			rectT.localPosition=new Vector3(-5000, -5000, 0);
		}
		
	}
	
}
