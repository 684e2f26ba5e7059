/*
 * Keeps pools of tile markers and range circles, plus one cursor marker, under this object, and
 * exposes static calls that route through the single instance set in Awake. Start sizes every
 * pooled marker to the build grid, and both pools begin with 20 inactive copies. A marker counts
 * as free while it is inactive, so showing one means taking an inactive copy and activating it.
 * Hiding or clearing only deactivates copies, so they return to the pool. The static methods need
 * an instance that has already run Awake.
 */
using UnityEngine;
using System.Collections.Generic;

using TDTK;

namespace TDTK {
	//handles indicators for selecting grids, range of weapon, etc
	public class IndicatorManager : MonoBehaviour {

		/// <summary>
		/// Holds the cursor prefab until Start, which replaces it with a scene instance.
		/// </summary>
		public GameObject indicatorCursor;

		public GameObject selectIndicator;
		public Transform rangeIndicator;
		public Vector3 rangeIndOffset;

		/// <summary>
		/// Every static method goes through this, so only the last IndicatorManager to run Awake
		/// receives calls.
		/// </summary>
		private static IndicatorManager instance;
		
		//used by other script to indicate selected point
		[HideInInspector] public List<GameObject> selectIndicatorList=new List<GameObject>();
		
		//used for displaying ranged of Tower and other model which utilize range
		[HideInInspector] public List<Transform> rangeIndicatorList=new List<Transform>();
		
		//doing instantiation in Awake instead of start so that the following code in other scripts can retrieve reference to any stuff they need in their Start
		public void Awake(){
			instance=this;
		}
		
		//promped the instantiation of indicator model at start
		public void Start(){
			float tileSize=BuildManager.GetGridSize();
			if(selectIndicator!=null){
				
				//pre-instantiate selectIndicator for the gird indication
				for(int i=0; i<20; i++){
					GameObject obj=Instantiate(selectIndicator);
					// Markers are stretched in x and z to the grid size, so a grid size of 2 gives
					// a 2 by 2 marker.
					obj.transform.localScale=new Vector3(tileSize, 1, tileSize);
					obj.transform.rotation=Quaternion.Euler(0, 45, 0);
					obj.transform.parent=transform;
					obj.SetActive(false);
					obj.name="TileIndicator_BuildPoint";
					selectIndicatorList.Add(obj);
				}
				//instantiate the indicator which will aligned to where cursor is pointing at
				indicatorCursor=Instantiate(indicatorCursor);
				// The cursor is 0.8 of a tile, so a grid size of 2 gives 1.6.
				indicatorCursor.transform.localScale=new Vector3(tileSize, 1, tileSize)*0.8f;
				indicatorCursor.transform.rotation=Quaternion.Euler(0, 45, 0);
				indicatorCursor.transform.parent=transform;
				indicatorCursor.SetActive(false);
				indicatorCursor.name="TileIndicator_Cursor";
			}
			
			//instantiate models for the range indicator
			if(rangeIndicator!=null){
				
				//a reference of the rangeIndicator
				rangeIndicator=Instantiate(rangeIndicator);
				rangeIndicator.transform.parent=transform;
				rangeIndicator.name="RangeIndicator";
				rangeIndicator.gameObject.SetActive(false);
				
				for(int i=0; i<20; i++){
					Transform obj=Instantiate(rangeIndicator);
					obj.parent=transform;
					obj.gameObject.SetActive(false);
					obj.name="RangeIndicator";
					rangeIndicatorList.Add(obj);
				}
			}
			
			// TransformPoint(0,0,1) minus the camera position is the camera's forward vector, so
			// the offset is 50 units of it reversed, and each circle is placed 50 units toward the
			// camera from its tower.
			rangeIndOffset=-(Camera.main.transform.TransformPoint(new Vector3(0, 0, 1)) - Camera.main.transform.position)*50;
		}

		/// <summary>
		/// Returns a marker that is still inactive, so the caller must activate it or the next call
		/// returns the same one. When the pool is exhausted, it grows by one.
		/// </summary>
		public GameObject GetUnsedSelectIndicator(){
			for(int i=0; i<selectIndicatorList.Count; i++){
				if(selectIndicatorList[i].activeInHierarchy) continue;
				return selectIndicatorList[i];
			}
			
			//wasn't any unused instance left in the list, then instantiate new one
			float tileSize=BuildManager.GetGridSize();
			GameObject obj=Instantiate(selectIndicator);
			obj.transform.localScale=new Vector3(tileSize, 1, tileSize);
			obj.transform.parent=transform;
			obj.transform.rotation=Quaternion.Euler(0, 45, 0);
			obj.SetActive(false);
			obj.name="TileIndicator_BuildPoint";
			selectIndicatorList.Add(obj);
			
			return obj;
		}


		public GameObject GetIndicatorInPos(Vector3 pos){
			for(int i=0; i<selectIndicatorList.Count; i++){
				if(!selectIndicatorList[i].activeInHierarchy) continue;
				// This uses Unity's Vector3 equality, which tolerates tiny differences, so the
				// position must match what _ShowIndicator set. Only active markers are checked.
				if(selectIndicatorList[i].transform.position==pos){
					return selectIndicatorList[i];
				}
			}
			return null;
		}
		
		public static void ShowIndicators(List<Vector3> posList){
			for(int i=0; i<posList.Count; i++){
				instance._ShowIndicator(posList[i]);
			}
		}
		
		public static void ShowIndicator(Vector3 pos){
			instance._ShowIndicator(pos);
		}
		public void _ShowIndicator(Vector3 pos){
			GameObject obj=GetUnsedSelectIndicator();
			obj.transform.position=pos;
			obj.SetActive(true);
		}
		
		public static void HideIndicator(Vector3 pos){
			instance._HideIndicator(pos);
		}
		public void _HideIndicator(Vector3 pos){
			GameObject gObj=GetIndicatorInPos(pos);
			if(gObj!=null) gObj.SetActive(false);
		}

		public static void ClearAllIndicator(){
			instance._ClearAllIndicator();
		}
		public void _ClearAllIndicator(){
			for(int i=0; i<selectIndicatorList.Count; i++){
				selectIndicatorList[i].SetActive(false);
			}
		}
		
		
		//align the indicatorCursor to the point pointed at by cursor, only show it if its over buildable area
		public void SetIndicator(Vector3 pointer){
			// The raycast is limited to the platform layer, so the cursor only appears over
			// buildable surfaces.
			LayerMask layer=1<<LayerManager.LayerPlatform();
			Camera cam=Camera.main;
			if(cam!=null){
				
				Ray ray=cam.ScreenPointToRay(pointer);
				RaycastHit hit;
			
				if(Physics.Raycast(ray, out hit, Mathf.Infinity, layer)){
					// The hit is snapped to a tile centre before the cursor is moved.
					Vector3 tilePos=BuildManager.GetTilePos(hit.transform, hit.point);
					indicatorCursor.transform.position=tilePos;
					indicatorCursor.SetActive(true);
				}
				else{ indicatorCursor.SetActive(false); }
				
			}
			else{ indicatorCursor.SetActive(false); }
		}


		//show the range indicator, based on the hightlight in UnitTower
		public static void SetRangeIndicator(List<UnitTower> towerList){
			instance._SetRangeIndicator(towerList);
		}
		
		/// <summary>
		/// All towers in the list are drawn with the first tower's range.
		/// </summary>
		public void _SetRangeIndicator(List<UnitTower> towerList){
			ClearRangeIndicator();
			if(towerList.Count==0) return;
			ShowRangeIndicator(towerList, towerList[0].GetRange());
		}
		
		public static void ClearRangeIndicator(){
			for(int i=0; i<instance.rangeIndicatorList.Count; i++){
				instance.rangeIndicatorList[i].gameObject.SetActive(false);
			}
		}
		
		
		public static void PreviewRangeIndicator(UnitTower previewTower){
			instance._PreviewRangeIndicator(previewTower);
		}
		
		public void _PreviewRangeIndicator(UnitTower previewTower){
			ClearRangeIndicator();

			// The circles are centred on the currently selected towers but sized to the previewed
			// tower's range.
			ShowRangeIndicator(SelectionControl.GetSelectedTowerList(), previewTower.GetRange());
		}
		
		/// <summary>
		/// Circle i follows tower i, and null entries leave their circle hidden.
		/// </summary>
		void ShowRangeIndicator(List<UnitTower> towerList, float range){

			for(int i=0; i<towerList.Count; 	i++){
				if(towerList[i]==null) continue;
				rangeIndicatorList[i].position=towerList[i].thisT.position+rangeIndOffset;
				// With a range of 3, the scale is 6, which gives a circle of radius 3.
				rangeIndicatorList[i].localScale=new Vector3(range*2, 1, range*2);		//since the model is 0.5 unit in radius, therefore the 2*
				rangeIndicatorList[i].gameObject.SetActive(true);
			}
			
		}
		
	}
}
