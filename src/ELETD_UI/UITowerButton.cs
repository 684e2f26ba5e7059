/*
 * Drives the ring of action buttons for the selected tower: the first button upgrades, the last
 * sells, and the ones between combine the tower with an element. A first click on a button only
 * highlights it and previews the cost and resulting stats through UITowerInfo. A second click on
 * the same button carries out the action on as many selected towers as can be afforded. Static
 * Show and Hide go through the single instance set in Awake, and UpdateButton decides which
 * buttons are usable from the selected tower's level, elements and clone flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TDTK;
using EleTD;

namespace ELETD_UI{
	
	public class UITowerButton : MonoBehaviour{
		
		/// <summary>
		/// Moved onto the chosen button to mark it, and parked far below the view when no button is
		/// chosen.
		/// </summary>
		public RectTransform selectHightlight;
		
		private Transform buttonsRootT;
		
		private GameObject thisObj;
		private RectTransform rectT;
		private CanvasGroup canvasGroup;
		
		public List<UIButton> buttonList=new List<UIButton>();
		
		private static UITowerButton instance;
		
		/// <summary>
		/// Index into buttonList of the button waiting for its confirming second click, or -1 when
		/// there is none.
		/// </summary>
		private int currentButtonID=-1;
		
		
		public float limitX;
		public float limitY;
		
		
		public UIObject uiObjCost;
		
		
		public void Awake(){
			instance=this;
			thisObj=gameObject;
			rectT=thisObj.GetComponent<RectTransform>();
			
			canvasGroup=thisObj.GetComponent<CanvasGroup>();
			if(canvasGroup==null) canvasGroup=thisObj.AddComponent<CanvasGroup>();
			// Starts fully transparent; UIMainControl.FadeIn raises it when the menu is shown.
			canvasGroup.alpha=0;
			
			rectT.anchoredPosition=new Vector3(0,0,0);
		}
		
		
		// Use this for initialization
		private void Start (){
			for(int i=0; i<buttonList.Count; i++){
				buttonList[i].Init();
				GameObject butObj=buttonList[i].rootObj;
				// butObj is declared inside the loop, so each listener captures its own button's
				// root object rather than the last one.
				buttonList[i].button.onClick.AddListener(() => { OnTowerButton(butObj); });
			}
			
			// Needs at least one entry in buttonList; this shared parent is switched on again each
			// time the menu is shown.
			buttonsRootT=(buttonList[0].rectT).parent;
			
			List<Vector3> posList=UIBuildButton.GetPieMenuPos(buttonList.Count, Vector3.zero, 90, 35, 0, false);
			
			for(int i=0; i<buttonList.Count; i++)
				buttonList[i].rectT.localPosition=posList[i];
			
			uiObjCost.Init();
			
			// Moved to last among its siblings so the highlight draws over the buttons.
			selectHightlight.SetAsLastSibling();
			selectHightlight.localPosition=new Vector3(0, -9999999, 0);
			
			thisObj.SetActive(false);
		}
		
		
		
		public void OnTowerButton(GameObject butObj, int pointerID=-1){
			
			int buttonID=GetButtonID(butObj);
			
			if(!buttonList[buttonID].button.interactable) return;
			
			
			// A click on a different button only selects and previews it; the same button clicked
			// again falls to the else branch and performs the action.
			if(currentButtonID!=buttonID){
				SetCurrentButton(buttonID);
				
				if(buttonID==0){
					ShowUpgradeCost();
					
					UnitTower tower = SelectionControl.GetSelectedTower();
					UITowerInfo.ShowUpgrade(tower.nextLevelTower);
				}
				else if(buttonID==buttonList.Count-1){
					ShowSellValue();
					
					UITowerInfo.UpdateDisplay();
				}
				else{
					ShowCombineCost();
					
					UnitTower tower = SelectionControl.GetSelectedTower();
					
					// Maps button index to element: 1 gives 5, 2 gives 6, and 3 to 6 give 1 to 4
					// (index 4 gives 2). This is the inverse of the mapping in UpdateButton.
					int ele=-1;
					if(buttonID==1) ele=5;
					else if(buttonID==2) ele=6;
					else ele=buttonID-2;
					
					// Periodic and Cannon towers keep their type and are previewed with the
					// element applied. Other towers are previewed as the prefab that their element
					// list plus the new element resolves to.
					if(tower.type==_TowerType.Periodic || tower.type==_TowerType.Cannon){
						UITowerInfo.ShowCompositeUpgrade(tower, ele);
					}
					else{
						List<int> eleTower=new List<int>(tower.eleList);
						eleTower.Add(ele);
						
						_TowerType newTowerType=EleLogic.GetTowerType(eleTower);
						UnitTower upgradedPrefab=BuildManager.GetTowerListDB()[(int)newTowerType];
						UITowerInfo.ShowUpgrade(upgradedPrefab);
					}
				}
			}
			else{
				ClearCurrentButton();
				
				UnitTower tower = SelectionControl.GetSelectedTower();
				List<UnitTower> towers=SelectionControl.GetSelectedTowerList();
				
				if(buttonID==0){
					List<int> upgradeCost=towers[0].GetUpgradeCost();
					
					List<Rsc> rscList=ResourceManager.GetResourceList();
					
					// Counts the towers affordable with the second resource; when that cost is
					// zero it does not limit the count. Example: 250 gold at a cost of 100 gives
					// maxGold 2, and a second cost of 0 with three towers gives count 3, so
					// maxInstant is 2.
					int count=(upgradeCost[1])==0 ? towers.Count : (int)Mathf.Floor(rscList[1].value/upgradeCost[1]);
					
					int maxGold=(int)Mathf.Floor(rscList[0].value/upgradeCost[0]);
					
					int maxInstant=Mathf.Min(maxGold, count);
					
					maxInstant=Mathf.Min(towers.Count, maxInstant);
					
					if(maxInstant>0){
						// Scales both cost entries to the number of towers actually upgraded, then
						// spends them in one call.
						for(int i=0; i<=1; i++) upgradeCost[i]*=maxInstant;
						ResourceManager.SpendResource(upgradeCost);
						
						UIMainControl.ClearSelectedTower(true);
						SelectionControl.ClearSelectedTower();
						
						for(int i=0; i<maxInstant; i++){
							// Upgrade returns the tower that replaces the old one, so the list
							// slot is overwritten with it.
							towers[i]=towers[i].Upgrade();
						}
						
						// When only some towers were upgraded, the upgraded ones at the front are
						// dropped and the selection is rebuilt from the rest. With three selected
						// and two affordable, only the third stays selected; when all are
						// upgraded, the new towers are reselected.
						if(maxInstant<towers.Count){
							for(int i=0; i<maxInstant; i++)
								towers.RemoveAt(0);
						}
						
						for(int i=0; i<towers.Count; i++)
							SelectionControl._SelectTower(towers[i], false);
						
						UIMainControl.ShowUpgradedTowerInfo(SelectionControl.GetSelectedTower());
					}
					else{
						GameControl.DisplayMessage("Insufficient Resource");
					}
				}
				else if(buttonID==buttonList.Count-1){
					// The UI selection is cleared before the towers are sold.
					UIMainControl.ClearSelectedTower(true);
					
					//lastly remove the towers
					for(int i=0; i<towers.Count; i++)
						towers[i].Sell();
					
					SelectionControl.ClearSelectedTower();
				}
				else{
					List<int> combineCost=towers[0].GetCombineCost();
					
					List<Rsc> rscList=ResourceManager.GetResourceList();
					
					// Uses the same affordability rule as the upgrade branch, with the combine
					// cost instead.
					int count=(combineCost[1])==0 ? towers.Count : (int)Mathf.Floor(rscList[1].value/combineCost[1]);
					int maxGold=(int)Mathf.Floor(rscList[0].value/combineCost[0]);
					int maxInstant=Mathf.Min(maxGold, count);
					maxInstant=Mathf.Min(towers.Count, maxInstant);
					
					if(maxInstant > 0){
						for(int i=0; i<2; i++) combineCost[i]*=maxInstant;
						ResourceManager.SpendResource(combineCost);

						int ele=-1;
						if(buttonID==1) ele=5;
						else if(buttonID==2) ele=6;
						else ele=buttonID-2;
						
						UIMainControl.ClearSelectedTower(true);
						SelectionControl.ClearSelectedTower();
						
						// Periodic and Cannon towers take the element in place. The rest are
						// replaced by the prefab found by indexing the tower database with the
						// resolved type, and that type comes from the primary tower's element list
						// for every tower.
						if(tower.type==_TowerType.Periodic || tower.type==_TowerType.Cannon){
							for(int i=0; i<maxInstant; i++){
								towers[i].UpgradeWithElement(ele);
							}
						}
						else{
							List<int> eleTower=new List<int>(tower.eleList);
							eleTower.Add(ele);
							
							_TowerType newTowerType=EleLogic.GetTowerType(eleTower);
							UnitTower upgradedPrefab=BuildManager.GetTowerListDB()[(int)newTowerType];
							
							for(int i=0; i<maxInstant; i++){
								towers[i].nextLevelTower=upgradedPrefab;
								towers[i]=towers[i].Upgrade();
							}
						}
						
						if(maxInstant<towers.Count){
							for(int i=0; i<maxInstant; i++)
								towers.RemoveAt(0);
						}
						
						for(int i=0; i<towers.Count; i++)
							SelectionControl._SelectTower(towers[i], false);
						
						UIMainControl.ShowUpgradedTowerInfo(SelectionControl.GetSelectedTower());
					}
					else{
						GameControl.DisplayMessage("Insufficient Resource");
					}
				}
			}
		}
		
		
		
		private int GetButtonID(GameObject butObj){
			for(int i=0; i<buttonList.Count; i++){
				if(buttonList[i].rootObj==butObj) return i;
			}
			// An object not found in the list resolves to index 0, the upgrade button.
			return 0;
		}
		
		
		public void SetCurrentButton(int ID){
			ClearCurrentButton();
			
			currentButtonID=ID;
			selectHightlight.localPosition=(buttonList[ID].rectT).localPosition;
		}
		public void ClearCurrentButton(){
			if(currentButtonID==-1) return;
			currentButtonID=-1;
			selectHightlight.localPosition=new Vector3(0, -9999999, 0);
		}
		
		
		
		private void UpdateButton(){
			UnitTower tower=SelectionControl.GetSelectedTower();
			if(tower==null) return;
			
			bool upgradeable=EleLogic.IsUpgradable(tower.GetLevel(), tower.eleList);
			// Upgrade is offered only when EleLogic allows it and the tower is not a clone. Every
			// element button starts off here, and the sell button keeps the state _Show gave it.
			buttonList[0].SetActive(upgradeable && !tower.isClone);
			for(int i=1; i<buttonList.Count-1; i++) buttonList[i].SetActive(false);
			
			bool forgeable=false;
			if(!tower.isClone){
				// An element can be added to a non-clone level-1 tower that either has no elements
				// and no element upgrade, or has one or two elements.
				if(tower.GetLevel()==1 && tower.eleList.Count==0 && !tower.UpgradedWithElement()) forgeable=true;
				else if(tower.GetLevel()==1 && tower.eleList.Count>0 && tower.eleList.Count<3) forgeable=true;
			}
			if(forgeable){
				List<int> eleOptions=EleLogic.GetElementOption(tower.eleList);
				
				for(int i=0; i<eleOptions.Count; i++){
					int buttonID=0;
					// Maps each element option to a button: 5 to index 1, 6 to index 2, and 1 to 4
					// to indices 3 to 6. The list therefore needs seven buttons for every option
					// to appear.
					if(eleOptions[i]==5) buttonID=0;
					else if(eleOptions[i]==6) buttonID=1;
					else if(eleOptions[i]==1) buttonID=2;
					else if(eleOptions[i]==2) buttonID=3;
					else if(eleOptions[i]==3) buttonID=4;
					else if(eleOptions[i]==4) buttonID=5;
					
					buttonList[buttonID+1].SetActive(true);
				}
			}
		}
		
		
		
		private void ShowUpgradeCost(){
			// Shows the first resource for the whole selection (50 per tower with three selected
			// shows 150), even if fewer towers can be afforded when the action is confirmed.
			int value=SelectionControl.GetSelectedTower().GetUpgradeCost()[0]*SelectionControl.GetSelectedTowerCount();
			uiObjCost.label.text=value.ToString();
			uiObjCost.rootObj.SetActive(true);	
		}
		
		private void ShowCombineCost(){
			int value=SelectionControl.GetSelectedTower().GetCombineCost()[0]*SelectionControl.GetSelectedTowerCount();
			uiObjCost.label.text=value.ToString();
			uiObjCost.rootObj.SetActive(true);
		}
		
		private void ShowSellValue(){
			int value=SelectionControl.GetSelectedTower().GetSellValue()[0]*SelectionControl.GetSelectedTowerCount();
			uiObjCost.label.text=value.ToString();
			uiObjCost.rootObj.SetActive(true);
		}
		
		private void HideValue(){
			uiObjCost.rootObj.SetActive(false);
		}
		
		
		public static void Show(UnitTower tower){ instance._Show(tower); }
		public void _Show(UnitTower tower){
			ClearCurrentButton();
			// Returns after clearing the highlight, leaving the menu in its current state.
			if(tower.IsInConstruction()) return; //hide if this tower is being constructed
			
			buttonsRootT.gameObject.SetActive(true);
			// Every button is switched on first, and UpdateButton then turns off the ones that
			// don't apply.
			for(int i=0; i<buttonList.Count; i++) buttonList[i].SetActive(true);
			
			UpdateButton();
			
			HideValue();
			
			UIMainControl.FadeIn(canvasGroup, 0.2f, thisObj);
		}
		
		public static void Hide(){ instance._Hide(); }
		public void _Hide(){
			ClearCurrentButton();
			
			UIMainControl.FadeOut(canvasGroup, 0.2f, thisObj);
		}
	
	}
}
