/*
 * Turns cursor presses into a selection of either build spots or towers, never both at once. A ray
 * against the platform and tower layers decides the kind: platform hits become grid tile positions
 * in a list of at most ten, and tower hits join a list that only holds towers matching its first
 * entry. IndicatorManager is kept in step, and the static wrappers reach the instance stored in
 * Awake.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TDTK{
	public class CursorDownInfo{
		public bool isValid=false;
		
		public UnitTower tower;
		public bool isTower=false;
		
		public bool isBuildPoint=false;
		
		public bool select=true;
		
		/// <summary>
		/// Left at this far-below value when the press did not land on a platform.
		/// </summary>
		public Vector3 buildPoint=new Vector3(0,-9999,0);
	}
	
public class SelectionControl : MonoBehaviour {
	
	private static SelectionControl instance;
	
	private LayerMask mask;
	private LayerMask maskTower;
	private LayerMask maskPlatform;
	
	private RaycastHit hit;
	
	public List<Vector3> buildPointList=new List<Vector3>();
	public List<UnitTower> selectedTowerList=new List<UnitTower>();
	
	void Awake(){
		instance=this;
	}
	
	void Start () {
		maskTower = 1 << LayerManager.LayerTower();
		maskPlatform = 1 << LayerManager.LayerPlatform();
		// The cursor ray can only hit platforms and towers, so colliders on other layers are
		// looked through.
		mask = maskPlatform | maskTower;
	}

	//called when the player input a selection
	public static CursorDownInfo OnCursorDown(Vector3 pointer){ return instance._OnCursorDown(pointer); }
	public CursorDownInfo _OnCursorDown(Vector3 pointer){
		CursorDownInfo returnInfo=new CursorDownInfo();
		
		Ray ray = Camera.main.ScreenPointToRay(pointer);
		if (Physics.Raycast(ray, out hit, Mathf.Infinity, mask)){
			returnInfo.isValid=true;
			
			//hitting something
			
			//on platform
			if(hit.transform.gameObject.layer==LayerManager.LayerPlatform()){
				Vector3 buildPos=BuildManager.GetTilePos(hit.transform, hit.point);
				// select is true when the spot was added, and false when it was toggled off or
				// blocked by an existing tower.
				returnInfo.select=SelectBuildPos(buildPos);
				returnInfo.isBuildPoint=true;
				returnInfo.buildPoint=buildPos;
			}
			//hitting tower
			else if(hit.transform.gameObject.layer==LayerManager.LayerTower()){
				UnitTower tower=hit.transform.GetComponent<UnitTower>();
				returnInfo.select=SelectTower(tower);
				returnInfo.isTower=true;
				returnInfo.tower=tower;
			}
		}
		
		//removing all current selected build pos and build menu
		if(returnInfo.isTower && buildPointList.Count>0){
			IndicatorManager.ClearAllIndicator();
			buildPointList=new List<Vector3>();
		}
		
		//removing current selected tower if any
		if(returnInfo.isBuildPoint && selectedTowerList.Count>0){
			IndicatorManager.ClearAllIndicator();
			IndicatorManager.ClearRangeIndicator();
			selectedTowerList=new List<UnitTower>();
		}
		
		//if not valid, aka nothing is being hit, remove all selection
		if(!returnInfo.isValid){
			buildPointList=new List<Vector3>();
			selectedTowerList=new List<UnitTower>();
		}

		return returnInfo;
	}
	
	//select build pos, return should open build menu, will empty the set and close build menu if selecting the same build pos
	private bool SelectBuildPos(Vector3 buildPos){
		//avoiding building on existing towers
		if(Physics.OverlapSphere(buildPos, BuildManager.GetGridSize()/2*0.9f, ~maskPlatform).Length==0){
			// Pressing a spot already in the list deselects it and returns false.
			if(!buildPointList.Contains(buildPos)){
		
				//limiting build point selection, so that only a limited amount of gui element is displayed
					if(buildPointList.Count>=10){
						IndicatorManager.HideIndicator(buildPointList[0]);
						buildPointList.RemoveAt(0);
					}
	
				buildPointList.Add(buildPos);
				return true;
			}
			else{
				buildPointList.Remove(buildPos);
				return false;
			}
		}
		return false;
	}
	
	//select tower, return should open tower detail, will empty the set and close tower detail if selecting the same tower
	public static bool _SelectTower(UnitTower tower, bool doubleTap=false){ return instance.SelectTower(tower, doubleTap); } 
	private bool SelectTower(UnitTower tower, bool doubleTap=false){

		if(tower==null){
			Debug.LogWarning("Select tower is null?");
			return false;
		}
		
		bool returnStatus=true;
		
		if(selectedTowerList.Count==0){
			selectedTowerList.Add(tower);
		}
		else{
			// A matching tower not yet held is added. A held one is removed and false is returned,
			// unless doubleTap is set, which leaves it selected.
			if( tower.type==selectedTowerList[0].type && tower.level==selectedTowerList[0].level && tower.isClone==selectedTowerList[0].isClone ){
				if(!selectedTowerList.Contains(tower))
					selectedTowerList.Add(tower);
				else{
					if(!doubleTap){
						selectedTowerList.Remove(tower);
						returnStatus=false;
					}
				}
			}
			else if(!doubleTap){
				IndicatorManager.ClearAllIndicator();
				selectedTowerList=new List<UnitTower>{tower};
			}
		}
		
		// doubleTap skips indicator work so a batch of calls can refresh once through
		// RefreshTowerSelection.
		if(!doubleTap){
			if(selectedTowerList.Count>0)
				IndicatorManager.SetRangeIndicator(selectedTowerList);
			else
				IndicatorManager.ClearRangeIndicator();
		}
		
		return returnStatus;
	}
	//refresh tower selection for double tap selection
	public static void RefreshTowerSelection(){
		if(instance.selectedTowerList.Count>0)
			IndicatorManager.SetRangeIndicator(instance.selectedTowerList);
		else
			IndicatorManager.ClearRangeIndicator();
	}
	
	//select and remove a certain tower
	public static void RemoveSelectedTower(UnitTower tower){
		if(instance.selectedTowerList.Contains(tower)){
			instance.selectedTowerList.Remove(tower);
			IndicatorManager.HideIndicator(tower.thisT.position);
			RefreshTowerSelection();
		}
		else Debug.Log("false");
	}
	
	//select towers that are of the same type and level, for double tapping
	public static void SelectAllSimilarTower(UnitTower tower){
		// Each tower goes through the doubleTap path, so only towers matching the current first
		// selection are added and none already held are dropped. With nothing selected, the first
		// tower in this list becomes the reference.
		List<UnitTower> allTower=BuildManager.GetAllTowerList();
		for(int i=0; i<allTower.Count; i++){
			_SelectTower(allTower[i], true);
		}
		RefreshTowerSelection();
	}
	
	
	//get build point count
	public static int GetBuildPointCount(){ return instance.buildPointList.Count; }
	//get all selected build point
	public static List<Vector3> GetBuildPointList(){ return instance.buildPointList; }
	//set the build point to the given list, used for build following
	public static void SetBuildPoints(List<Vector3> newList){
		ClearBuildPoint();
		// The given list itself is stored, not copied, so later selection changes also alter the
		// caller's list.
		instance.buildPointList=newList;
		IndicatorManager.ShowIndicators(newList);

		
	}
	//clear the build point selection
	public static void ClearBuildPoint(){
		IndicatorManager.ClearAllIndicator();
		instance.buildPointList=new List<Vector3>();
	}
	
	 //get selected tower - first if there are multiple selection
	public static UnitTower GetSelectedTower(){ return (instance.selectedTowerList.Count>0) ? instance.selectedTowerList[0] : null; }
	//get the amount of selected tower
	public static int GetSelectedTowerCount(){ return instance.selectedTowerList.Count; }
	//get all selected tower
	public static List<UnitTower> GetSelectedTowerList(){ return instance.selectedTowerList; }
	//clear the tower selection
	public static void ClearSelectedTower(){ 
		IndicatorManager.ClearAllIndicator();
		instance.selectedTowerList=new List<UnitTower>();
		IndicatorManager.ClearRangeIndicator();
	}
	
	public static bool IsTowerSelected(UnitTower tower){ return instance.selectedTowerList.Contains(tower); }
		
}

}//end namespace
