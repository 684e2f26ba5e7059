/*
 * Shows a legend panel opened from the wave list. It shows and hides with a 0.25 second fade
 * through its single static instance, without pausing or resuming the game.
 */
using System.Collections.Generic;

using UnityEngine;

using EleTD;

namespace ELETD_UI{

	public class UIWaveDisplayLegend : MonoBehaviour {
		
		public UIButton buttonClose;
		
		private GameObject thisObj;
		private RectTransform rectT;
		private CanvasGroup canvasGroup;
		
		private static UIWaveDisplayLegend instance;
		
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
		private void Start () {
			buttonClose.Init();
			buttonClose.SetCallback(null, null, OnCloseButton, null);
			
			// Deactivated after its close button is wired, so it stays hidden until Show is
			// called.
			thisObj.SetActive(false);
		}
		
		
		public void OnCloseButton(GameObject butObj, int pointerID=-1){
			Hide();
		}
		
		
		public static void Show(){ instance._Show(); }
		public void _Show () {
			buttonClose.SetActive(true);
			UIMainControl.FadeIn(canvasGroup, 0.25f, thisObj);
		}
		
		public static void Hide(){ instance._Hide(); }
		public void _Hide () {
			UIMainControl.FadeOut(canvasGroup, 0.25f, thisObj);
		}
		private System.Collections.IEnumerator DelayHide () {
			yield return new WaitForSeconds(0.25f);
			rectT.localPosition=new Vector3(-5000, -5000, 0);
		}
		
	}
	
}
