/*
 * The build menu for the selected build points. buttonList holds one configured button; Awake
 * clones it so that button i stands for the tower of ID i (the _TowerType order BuildManager's
 * samples follow: Arrow, the six element towers, Cannon, Periodic). Show lays out, in a pie, the
 * towers the player can build now. The first tap on a button places the sample towers on the
 * build points and shows the cost; a second tap on it builds them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TDTK;
using EleTD;

namespace ELETD_UI{
	
	public class UIBuildButton : MonoBehaviour{
		
		public List<UIButton> buttonList=new List<UIButton>();
		
		public UIObject uiObjCost;
		
		private GameObject thisObj;
		private RectTransform rectT;
		private CanvasGroup canvasGroup;
		
		private static UIBuildButton instance;
		
		private int currentButtonID=-1;
		
		/// <summary>
		/// The towers with samples in BuildManager: Arrow, Water to Darkness, Cannon, Periodic.
		/// </summary>
		private const int buildableTowerCount=(int)_TowerType.Periodic+1;
		
		
		public void Awake(){
			instance=this;
			thisObj=gameObject;
			rectT=thisObj.GetComponent<RectTransform>();
			
			canvasGroup=thisObj.GetComponent<CanvasGroup>();
			if(canvasGroup==null) canvasGroup=thisObj.AddComponent<CanvasGroup>();
			canvasGroup.alpha=0;
			
			for(int i=1; i<buildableTowerCount; i++)
				buttonList.Add(UIButton.Clone(buttonList[0].rootObj, "Button"+(_TowerType)i, Vector3.zero));
			buttonList[0].rootObj.name="Button"+_TowerType.Arrow;
			
			for(int i=0; i<buttonList.Count; i++){
				buttonList[i].Init();
				buttonList[i].SetCallback(null, null, OnBuildButton);
				buttonList[i].imgHighlight.enabled=false;
			}
			
			uiObjCost.Init();
			
			rectT.anchoredPosition=new Vector3(0,0,0);
			thisObj.SetActive(false);
		}
		
		
		private bool CanBuild(int ID){
			if(ID==(int)_TowerType.Arrow || ID==(int)_TowerType.Cannon) return true;
			if(ID==(int)_TowerType.Periodic) return ResourceManager.GetResourceValue(1)>0;
			return EleLogic.GetPlayerElementProgress(ID-1)>0;	//Water..Darkness are 1..6, elements 0..5
		}
		
		
		public void OnBuildButton(GameObject butObj, int pointerID=-1){
			int ID=GetButtonID(butObj);
			
			if(currentButtonID!=ID){
				SetCurrentButton(ID);
				
				BuildManager.ClearSampleTower();
				BuildManager.ShowSampleTower(ID);
				
				int cost=BuildManager.GetSampleTower(ID).GetCost()[0]*SelectionControl.GetBuildPointCount();
				uiObjCost.label.text=cost.ToString();
				uiObjCost.rootObj.SetActive(true);
			}
			else{
				ClearCurrentButton();
				BuildManager.ClearSampleTower();
				
				string message=BuildManager.BuildTower(ID);
				if(message!=string.Empty) GameControl.DisplayMessage(message);
				
				if(SelectionControl.GetBuildPointCount()>0) _Show();
				else _Hide();
			}
		}
		
		private int GetButtonID(GameObject butObj){
			for(int i=0; i<buttonList.Count; i++){
				if(buttonList[i].rootObj==butObj) return i;
			}
			return 0;
		}
		
		private void SetCurrentButton(int ID){
			ClearCurrentButton();
			currentButtonID=ID;
			buttonList[ID].imgHighlight.enabled=true;
		}
		private void ClearCurrentButton(){
			if(currentButtonID==-1) return;
			buttonList[currentButtonID].imgHighlight.enabled=false;
			currentButtonID=-1;
		}
		
		
		/// <summary>
		/// Positions for num buttons of the given size, spread evenly around centre from startAngle
		/// (degrees, 90 is up), spacing apart at the closest, clockwise or not.
		/// </summary>
		public static List<Vector3> GetPieMenuPos(int num, Vector3 centre, float startAngle, float size, float spacing, bool clockwise){
			float radius=(num>1) ? (size+spacing)/(2*Mathf.Sin(Mathf.PI/num)) : 0;
			float step=(clockwise ? -360f : 360f)/Mathf.Max(1, num);
			
			List<Vector3> posList=new List<Vector3>();
			for(int i=0; i<num; i++){
				float angle=(startAngle+step*i)*Mathf.Deg2Rad;
				posList.Add(centre+new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0)*radius);
			}
			return posList;
		}
		
		
		public static void Show(){ instance._Show(); }
		public void _Show(){
			ClearCurrentButton();
			BuildManager.ClearSampleTower();
			
			List<UIButton> activeList=new List<UIButton>();
			for(int i=0; i<buttonList.Count; i++){
				bool canBuild=CanBuild(i);
				buttonList[i].SetActive(canBuild);
				if(!canBuild) continue;
				
				buttonList[i].label.text=BuildManager.GetSampleTower(i).unitName;
				activeList.Add(buttonList[i]);
			}
			
			List<Vector3> posList=GetPieMenuPos(activeList.Count, Vector3.zero, 90, 35, 0, false);
			for(int i=0; i<activeList.Count; i++) activeList[i].rectT.localPosition=posList[i];
			
			uiObjCost.rootObj.SetActive(false);
			
			UIMainControl.FadeIn(canvasGroup, 0.2f, thisObj);
		}
		
		public static void Hide(){ instance._Hide(); }
		public void _Hide(){
			ClearCurrentButton();
			BuildManager.ClearSampleTower();
			
			UIMainControl.FadeOut(canvasGroup, 0.2f, thisObj);
		}
		
	}
}
