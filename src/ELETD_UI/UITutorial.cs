/*
 * Pages through a tutorial made of page objects, showing one at a time with previous, next and
 * close buttons. Closing it records a PlayerPrefs flag so that later loads start with the panel
 * hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using ELETD_UI;
using TDTK;

namespace ELETD_UI{
	public class UITutorial : MonoBehaviour {

		public List<GameObject> pageObjList=new List<GameObject>();
		
		private int page;

		public Text labelPage;
		
		public UIButton buttonPrev;
		public UIButton buttonNext;
		public UIButton buttonClose;
		
		private GameObject thisObj;
		private RectTransform rectT;
		private CanvasGroup canvasGroup;

		private static UITutorial instance;

		// Use this for initialization
		public void Awake(){
			instance=this;
			thisObj=gameObject;
			rectT=thisObj.GetComponent<RectTransform>();
			
			canvasGroup=thisObj.GetComponent<CanvasGroup>();
			if(canvasGroup==null) canvasGroup=thisObj.AddComponent<CanvasGroup>();
			
			buttonPrev.Init();
			buttonNext.Init();
			buttonClose.Init();
			
			buttonPrev.SetCallback(null, null, OnPrevButton, null);
			buttonNext.SetCallback(null, null, OnNextButton, null);
			buttonClose.SetCallback(null, null, OnCloseButton, null);
			
			UpdateDisplay();
			
			rectT.anchoredPosition=new Vector3(0,0,0);
			
			//hide the tutorial if it has been seen before
			if(PlayerPrefs.GetInt("EleTutorial",1)==0){
				thisObj.SetActive(false);
			}
			
		}
		
		
		
		public void OnPrevButton(GameObject butObj, int pointerID){
			if(page<=0) return;
			page-=1;
			UpdateDisplay();
		}
		public void OnNextButton(GameObject butObj, int pointerID){
			if(page>=pageObjList.Count-1) return;
				page+=1;
			UpdateDisplay();
		}
		
		public void OnCloseButton(GameObject butObj, int pointerID){
			PlayerPrefs.SetInt("EleTutorial", 0); //record tutorial as seen
			Hide();
		}
		
		
		
		private void UpdateDisplay(){
			labelPage.text="Page - "+(page+1)+"/"+pageObjList.Count;
			for(int i=0; i<pageObjList.Count; i++) pageObjList[i].SetActive(i==page);
			
			buttonPrev.SetActive(page>0);
			buttonNext.SetActive(page<pageObjList.Count-1);
			// Close appears only on the last page. With three pages on page index 2, the label
			// reads "Page - 3/3", previous shows and next is hidden.
			buttonClose.SetActive(page>=pageObjList.Count-1);
		}
		
		
		
		
		
		public static void Hide(){ instance._Hide(); }
		public void _Hide () {
			UIMainControl.FadeOut(canvasGroup, 0.25f, thisObj);
		}
		
	}
	
}
