/*
 * Shows a stats panel for the selected tower, plus previews of what an upgrade or element combine
 * would give. _Show stores the tower in currentTower and fills the labels. The preview methods
 * overwrite the same labels and clear updateCDValue, so that Update stops rewriting cooldown and
 * damage. Update also keeps the panel each frame on the half of the screen away from the tower.
 * The previews compare against currentTower, so Show must run before them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TDTK;
using EleTD;

namespace ELETD_UI{
	
	public class UITowerInfo : MonoBehaviour{

		public RectTransform panelT;
		
		public Text lbName;
		public Text lbLvl;
		public Text lbDesp;
		
		public Text lbBuildTime;
		public Text lbBuildCost;
		public Text lbBuildCost2;
		
		public Text lbStatsDmg;
		public Text lbStatsCD;
		public Text lbStatsRange;
		public Text lbStatsAOE;
		
		public List<Image> eleSpriteList=new List<Image>();
		
		public Image imgBuffDmg;
		public Image imgBuffSpd;
		
		public GameObject buildCost2Obj;
		public GameObject statsAOEObj;
		
		private GameObject thisObj;
		private RectTransform rectT;
		private CanvasGroup canvasGroup;
		
		private static UITowerInfo instance;
		
		/// <summary>
		/// True while the labels show the current tower's own stats, and false while a preview is
		/// shown.
		/// </summary>
		private bool updateCDValue;
		private string colorW="<color=#ffffffff>";
		private string colorG="<color=#0fff0fff>";
		private string colorEnd="</color>";
		
		private UnitTower currentTower;
		
		
		public void Awake(){
			instance=this;
			thisObj=gameObject;
			rectT=thisObj.GetComponent<RectTransform>();
			
			canvasGroup=thisObj.GetComponent<CanvasGroup>();
			if(canvasGroup==null) canvasGroup=thisObj.AddComponent<CanvasGroup>();
			canvasGroup.interactable=false;
			canvasGroup.blocksRaycasts=false;
			canvasGroup.alpha=0;
			
			thisObj.SetActive(false);
			
			rectT.anchoredPosition=new Vector3(0,0,0);
		}
		
		
		private void Update(){
			
			if(currentTower==null) return;
			
			Vector3 screenPos=Camera.main.WorldToScreenPoint(currentTower.thisT.position);
			
			// The panel sits on the opposite half of the screen from the tower. It goes to x 190
			// when the tower is right of centre, otherwise to the screen width times the scale
			// factor minus 190.
			if(screenPos.x > Screen.width/2)
				panelT.localPosition=new Vector3(190, 90, 0);
			else
				panelT.localPosition=new Vector3(Screen.width*UIMainControl.GetScaleFactor()-190, 90, 0);
			
			
			if(updateCDValue){
				float offsetCd = 0;
				
				//calc CD offset
				if(currentTower.wellBuff>0) {
					// Cooldown is shortened by cooldown times the well multiplier, so 2.0 with
					// 0.25 shows 1.50s. Damage below is raised by base damage times the blacksmith
					// multiplier, so 100 with 0.2 shows 120.
					offsetCd = currentTower.GetCooldown()*currentTower.wellBuffMultiplier;
				}
				
				lbStatsCD.text=(currentTower.GetCooldown()-offsetCd).ToString("f2")+"s";
				
				
				float offsetDmg = 0;
				//calc DMG offset
				if(currentTower.blacksmithBuff>0){
					offsetDmg = currentTower.damage*currentTower.blacksmithBuffMultiplier;
				}
				lbStatsDmg.text=(currentTower.GetDamage()+offsetDmg).ToString("f0");
				
			}
			
		}
		
		
		/// <summary>
		/// Maps damage types 1 to 6 to a rich-text colour tag, and any other value to white.
		/// </summary>
		private string GetTowerColor(int dmgType){
			if(dmgType==1) return "<color=#3291ffff>";
			else if(dmgType==2) return "<color=#ff2c2cff>";
			else if(dmgType==3) return "<color=#1ec326ff>";
			else if(dmgType==4) return "<color=#dd5400ff>";
			else if(dmgType==5) return "<color=#ffee90ff>";
			else if(dmgType==6) return "<color=#d852ffff>";
			return "<color=#ffffffff>";
		}
		
		
		public static void UpdateDisplay(){ instance._UpdateDisplay(); }
		private void _UpdateDisplay(){
			if(currentTower==null) return;
			
			updateCDValue=true;
			
			lbName.text=GetTowerColor(currentTower.damageType)+currentTower.unitName+"</color>";
			UnitTower tower=currentTower;
			
			lbLvl.text=string.Empty;
			
			string desp=string.Empty;
			lbDesp.text=desp+tower.description;
			
			List<int> cost=tower.GetValue();
			lbBuildTime.text=tower.GetBuildDuration().ToString("f1")+"s";
			lbBuildCost.text=cost[0].ToString();
			lbBuildCost2.text=cost[1].ToString();
			
			
			float offsetCd = 0;
			//calc CD offset
			if(tower.wellBuff>0) {
				offsetCd = tower.GetCooldown()*tower.wellBuffMultiplier;
			}
			
			float offsetDmg = 0;
			//calc DMG offset
			if(tower.blacksmithBuff>0){
				offsetDmg = tower.damage*tower.blacksmithBuffMultiplier;
			}
			
			lbStatsDmg.text=(tower.GetDamage()+offsetDmg).ToString("f0");
			lbStatsCD.text=(tower.GetCooldown()-offsetCd).ToString("f2")+"s";
			// Range and AOE are scaled by 64.5 for display, so a range of 4 shows as 258.
			lbStatsRange.text=(tower.GetRange()*64.5f).ToString("f0");
			lbStatsAOE.text=(tower.GetAOERadius()*64.5f).ToString("f0");
			
			if(currentTower.GetAOERadius()>0) statsAOEObj.SetActive(true);
			else statsAOEObj.SetActive(false);
			
			// The second cost row is shown only when that cost is above zero.
			if(cost[1]>0) buildCost2Obj.SetActive(true);
			else buildCost2Obj.SetActive(false);
			
			imgBuffDmg.enabled=tower.blacksmithBuff>0;
			imgBuffSpd.enabled=tower.wellBuff>0;
			
			
			List<int> eleList=tower.eleList;
			//set element icon
			if(tower.type==_TowerType.Periodic){
				eleSpriteList[0].sprite=UIMainControl.GetEleIcon(6);
				eleSpriteList[0].enabled=true;

				eleSpriteList[1].enabled=false;
				eleSpriteList[2].enabled=false;
			}
			else{
				for(int i=0; i<3; i++){
					if(i<eleList.Count){
						eleSpriteList[i].sprite=UIMainControl.GetEleIcon(eleList[i]-1);
						eleSpriteList[i].enabled=true;
					}
					else{
						eleSpriteList[i].enabled=false;
					}
				}
			}
			
			// Applies the panel position and the buffed cooldown and damage at once, instead of
			// waiting for the next frame.
			Update();
		}
		
		
		
		
		public static void ShowUpgrade(UnitTower tower){ instance._ShowUpgrade(tower); }
		private void _ShowUpgrade(UnitTower tower){
			updateCDValue=false;
			
			string desp=string.Empty;
			
			lbName.text=GetTowerColor(tower.damageType)+tower.unitName+colorEnd;
			
			List<int> cost=tower.GetValue();
			lbBuildCost.text=colorW+cost[0].ToString()+colorEnd;
			lbBuildCost2.text=colorW+cost[1].ToString()+colorEnd;
			
			
			if(cost[1]>0) buildCost2Obj.SetActive(true);
			else buildCost2Obj.SetActive(false);
			
			
			float valA=0;
			float valB=0;
			
			valA=tower.GetDamage();
			valB=currentTower.GetDamage();
			// Stats that differ from the current tower are green, and unchanged ones are white.
			if(valA!=valB) lbStatsDmg.text=colorG+valA.ToString("f0")+colorEnd;
			else lbStatsDmg.text=colorW+valA.ToString("f0")+colorEnd;
			
			valA=tower.GetCooldown();
			valB=currentTower.GetCooldown();
			if(valA!=valB) lbStatsCD.text=colorG+valA.ToString("f2")+"s"+colorEnd;
			else lbStatsCD.text=colorW+valA.ToString("f2")+"s"+colorEnd;
			
			valA=(tower.GetRange()*64.5f);
			valB=(currentTower.GetRange()*64.5f);
			if(valA!=valB) lbStatsRange.text=colorG+valA.ToString("f0")+colorEnd;
			else lbStatsRange.text=colorW+valA.ToString("f0")+colorEnd;
			
			valA=(tower.GetAOERadius()*64.5f);
			valB=(currentTower.GetAOERadius()*64.5f);
			if(valA!=valB) lbStatsAOE.text=colorG+valA.ToString("f0")+colorEnd;
			else lbStatsAOE.text=colorW+valA.ToString("f0")+colorEnd;
			
			// The AOE row is only ever switched on here; when neither tower has an AOE, it keeps
			// its previous state.
			if(valA>0 || valB>0) statsAOEObj.SetActive(true);

			lbDesp.text=colorG+desp+tower.description+colorEnd;
			
		}
		

		public static void ShowUpgradeDiff(UnitTower tower){ instance._ShowUpgradeDiff(tower); }
		private void _ShowUpgradeDiff(UnitTower tower){
			updateCDValue=false;
			IndicatorManager.PreviewRangeIndicator(tower);
			
			string col=string.Empty;
			string colG="<color=#0fff0fff>";
			string colR="<color=#ff0f0fff>";
			string sign="+";
			string desp=string.Empty;
			
			lbName.text=GetTowerColor(tower.damageType)+tower.unitName+colorEnd;
			
			List<int> cost=tower.GetValue();
			lbBuildCost.text=colorW+cost[0].ToString()+colorEnd;
			lbBuildCost2.text=colorW+cost[1].ToString()+colorEnd;
			
			if(cost[1]>0) buildCost2Obj.SetActive(true);
			else buildCost2Obj.SetActive(false);
			
			
			float val=0;
			
			// Damage, range and AOE show gains in green with a plus and losses in red, with the
			// number carrying its minus sign. A zero difference shows as a dash.
			val=tower.GetDamage()-currentTower.GetDamage();
			if(val!=0) col=val>=0 ? colG+sign : colR;
			if(val!=0) lbStatsDmg.text=col+val.ToString("f0")+colorEnd;
			else lbStatsDmg.text="-";
			
			val=tower.GetCooldown()-currentTower.GetCooldown();
			// For cooldown a decrease counts as the gain: 1.5 against 2.0 shows -0.50 in green,
			// while an increase is red with a plus.
			if(val!=0) col=val<0 ? colG : colR+sign;
			if(val!=0) lbStatsCD.text=col+val.ToString("f2")+colorEnd;
			else lbStatsCD.text="-";
			
			val=(tower.GetRange()-currentTower.GetRange()) *64.5f;
			if(val!=0) col=val>=0 ? colG+sign : colR;
			if(val!=0) lbStatsRange.text=col+val.ToString("f0")+colorEnd;
			else lbStatsRange.text="-";
			
			val=(tower.GetAOERadius()-currentTower.GetAOERadius()) *64.5f;
			if(val!=0) col=val>=0 ? colG+sign : colR;
			if(val!=0) lbStatsAOE.text=col+val.ToString("f0")+colorEnd;
			else lbStatsAOE.text="-";
			
			if(currentTower.GetAOERadius()>0 || tower.GetAOERadius()>0) statsAOEObj.SetActive(true);

			lbDesp.text=colorG+desp+tower.description+colorEnd;
			
		}
		
		
		public static void ShowCompositeUpgrade(UnitTower tower, int dmgType){ instance._ShowCompositeUpgrade(tower, dmgType); }
		private void _ShowCompositeUpgrade(UnitTower tower, int dmgType){
			updateCDValue=false;
			
			string col=string.Empty;
			string colG="<color=#0fff0fff>";
			string colR="<color=#ff0f0fff>";
			string colEnd="</color>";
			string sign="+";
			string desp=string.Empty;
			
			// The name is coloured by the element passed in, not by the tower's own damage type.
			lbName.text=GetTowerColor(dmgType)+tower.unitName+colEnd;
			
			lbBuildCost.text="<color=#ffffffff>"+"125"+colEnd;
			
			
			float val=0;
			
			// Compares three times the given tower's damage with the current tower's, so 40
			// against 50 shows +70. Only the name, first cost, damage and description are
			// rewritten, so the other stat labels keep their earlier text.
			val=tower.GetDamage()*3-currentTower.GetDamage();
			if(val!=0) col=val>=0 ? colG+sign : colR;
			if(val!=0) lbStatsDmg.text=col+val.ToString("f0")+colEnd;
			else lbStatsDmg.text="-";
			
			lbDesp.text=colG+desp+tower.description+colorEnd;
			
		}
		
		
		public static void Show(UnitTower tower){ instance._Show(tower); }
		public void _Show(UnitTower tower){
			// Set before UpdateDisplay, which returns early while currentTower is null.
			currentTower=tower;
			UpdateDisplay();
			
			UIMainControl.FadeIn(canvasGroup, 0.2f, thisObj);
		}
		
		public static void Hide(){ instance._Hide(); }
		public void _Hide(){
			UIMainControl.FadeOut(canvasGroup, 0.2f, thisObj);
		}
		
	}
	
}
