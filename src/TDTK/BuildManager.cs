/*
 * Keeps the level's tower catalogue and every built tower, and turns grid positions into build
 * spots. Init must run first: it stores the single instance, clamps and publishes the grid size,
 * loads tower stats through TowerDB into towerList, and squares each platform's scale to whole
 * grid cells. Start then creates hidden sample towers for each tower type. Placement works on
 * SelectionControl's build points: ShowSampleTower moves samples onto them with range indicators,
 * and BuildTower spends resources and instantiates as many towers as can be paid for.
 * PreBuildTower snaps a tower onto the tile under it through GetTilePos, and nearly every static
 * method goes through the instance that Init sets.
 */
using UnityEngine;
using System.Collections.Generic;

using Assets.TowerDefinitions;
using TowerType = EleTD._TowerType;

namespace TDTK {
	public class BuildManager : MonoBehaviour {
		/// <summary>
		/// Set only by Init; every static accessor reads it, so calls before Init find it null.
		/// </summary>
		private static BuildManager instance;
		
		public List<UnitTower> towerPrefabList=new List<UnitTower>();
		public List<int> unavailableTowerIDList=new List<int>();
		
		/// <summary>
		/// Stores the prefab's list position as its index, so GetTowerPrefab(tower.index) returns
		/// it again; indices follow insertion order.
		/// </summary>
		public static void AddPrefab(UnitTower tower){
			instance.towerPrefabList.Add(tower);
			tower.index=instance.towerPrefabList.Count-1;
		}
		
		public static UnitTower GetTowerPrefab(int idx){
			return instance.towerPrefabList[idx];
		}
		
		
		
		#region cursor indicator
		public enum _CursorIndicatorMode{
			All,
			ValidOnly,
			None,
		}
		public _CursorIndicatorMode cursorIndicatorMode;
		#endregion
		
		
		/// <summary>
		/// Incremented before each InitTower call in BuildTower, PlaceTower and PreBuildTower, so
		/// towers get 1, 2, 3 in creation order and GetTowerCount returns the last number handed
		/// out.
		/// </summary>
		private int towerCount=0;
		
		
		
		public List<UnitTower> allTowerList=new List<UnitTower>();		//a running list of all created towers
		public static List<UnitTower> GetAllTowerList(){ return instance.allTowerList; }
		public static void AddTower(UnitTower tower){
			instance.allTowerList.Add(tower);
		}
		/// <summary>
		/// Removing a tower that is not in the list leaves it unchanged.
		/// </summary>
		public static void RemoveTower(UnitTower tower){
			instance.allTowerList.Remove(tower);
		}
		
		
		public static List<UnitTower> GetTowerWithinRange(Vector3 pos, float range, float rangeMin=0){
			return instance._GetTowerWithinRange(pos, range, rangeMin);
		}
		/// <summary>
		/// Both radii are divided by 64.5 before being compared with world distance, and null
		/// entries are skipped. A tower passes when its distance is at most range and, only if
		/// rangeMin is positive, at least rangeMin. For example, range 129 becomes 2 world units,
		/// so with rangeMin 0 every tower within 2 units is returned.
		/// </summary>
		public List<UnitTower> _GetTowerWithinRange(Vector3 pos, float range, float rangeMin=0){
			range/=64.5f; rangeMin/=64.5f;
			
			List<UnitTower> list=new List<UnitTower>();
			
			if(allTowerList!=null && allTowerList.Count>0){
				for(int i=0; i<allTowerList.Count; i++){
					if(allTowerList[i]==null) continue;
					
					float distance=Vector3.Distance(allTowerList[i].thisT.position, pos);
					if(rangeMin>0 && distance<rangeMin) continue;
					if(distance>range) continue;
					
					list.Add(allTowerList[i]);
				}
			}
			return list;
		}

		
		public static int GetTowerCount(){ return instance.towerCount; }
		
		
		
		/// <summary>
		/// When set, InitPlatform replaces buildPlatforms with every PlatformTD found in the scene.
		/// </summary>
		public bool autoSearchForPlatform;
		
		/// <summary>
		/// Static copy of gridSize so static helpers such as GetTilePos and PreBuildTower can use
		/// it; it stays zero until Init runs.
		/// </summary>
		private static float _gridSize=0;
		public static float GetGridSize(){ return _gridSize; }
		public float gridSize=1.5f;
		public List<PlatformTD> buildPlatforms=new List<PlatformTD>();	//level location for tower placement
		public bool AutoAdjustTextureToGrid=true;
		
		
		/// <summary>
		/// The instance must be set first, and gridSize is clamped to at least 0.25 before
		/// InitPlatform rounds platform scales to it.
		/// </summary>
		public void Init(){
			instance=this;
			
			gridSize=Mathf.Max(0.25f, gridSize);
			_gridSize=gridSize;
			
			InitTower();
			InitPlatform();
		}
		
		
		/// <summary>
		/// Relies on towerList having been filled by InitTower; an empty towerList yields no
		/// samples.
		/// </summary>
		void Start(){
			InitiateSampleTowerList();
		}
		

       /// <summary>
       /// Database towers with their stats applied, minus null entries and those flagged
       /// disableInBuildManager; list position is the ID used by BuildTower and the sample lookups.
       /// </summary>
       public List<UnitTower> towerList=new List<UnitTower>();		
	   public static List<UnitTower> GetTowerListDB(){ return instance.towerListDB; }
       public static int GetTowerListCount(){ return instance.towerList.Count; }
       public static List<UnitTower> GetTowerList(){ return instance.towerList; }
       
        /// <summary>
        /// Matches on prefabID, not list position; returns null when no tower has that ID.
        /// </summary>
        public static UnitTower GetTower(int ID){
	        foreach(UnitTower tower in instance.towerList){
		        if(tower.prefabID==(ID)) return tower;
	        }
	        return null;
        }
		
		private List<UnitTower> towerListDB;	//using the stats from database
		/// <summary>
		/// Stats are set up before Load so the loaded towers carry them. towerList is never cleared
		/// here, so a second call appends every tower again.
		/// </summary>
		public void InitTower(){		
			TowerDB.SetupAllTowerStats();
						
			this.towerListDB=TowerDB.Load();
			towerListDB.ForEach(delegate (UnitTower x) { if(x!=null && !x.disableInBuildManager) towerList.Add(x.SetTowerStats()); });
		}
		
		private void InitPlatform(){
			if(autoSearchForPlatform){
				buildPlatforms=new List<PlatformTD>();
				PlatformTD[] fPlatformTDList=FindObjectsOfType(typeof(PlatformTD)) as PlatformTD[];
				for(int i=0; i<fPlatformTDList.Length; i++){
					buildPlatforms.Add(fPlatformTDList[i]);
				}
			}
			
			for(int i=0; i<buildPlatforms.Count; i++){
				FormatPlatform(buildPlatforms[i].transform);
			}
		}
		
		
		private bool initMask=false;
		private LayerMask maskPlatformTower;
		/// <summary>
		/// Builds the combined platform-and-tower mask once. Because towers are in the mask, a
		/// tower standing on a platform blocks the spot under it.
		/// </summary>
		private void InitMask(){
			if(initMask) return;
			initMask=true;
		
			LayerMask maskTower = 1<< LayerManager.LayerTower();
			LayerMask maskPlatform = 1<< LayerManager.LayerPlatform();
			
			maskPlatformTower=maskPlatform | maskTower;
		}
		
		
		private Transform dummyT;
		public static Vector3 GetNearestBuildPoint(Vector3 origin){ return instance._GetNearestBuildPoint(origin); }
		/// <summary>
		/// Searches outward in square rings around origin, up to ten rings, on a grid turned 45
		/// degrees. Each candidate is raycast down from 5 units above, and it counts only when the
		/// first hit within 10 units is a platform rather than a tower. The first ring with any
		/// valid point returns one of those points at random; if nothing is found, the result is
		/// (0, 99999, 0).
		/// </summary>
		public Vector3 _GetNearestBuildPoint(Vector3 origin){
			InitMask();
			
			// Created once and parented under this object; its 45-degree yaw makes TransformPoint
			// step along the rotated grid.
			if(dummyT==null){
				dummyT= new GameObject().transform;
				dummyT.name="Dummy";
				dummyT.localRotation=Quaternion.Euler(0, 45, 0);
				dummyT.parent=instance.transform;
			}
			
			dummyT.position=origin;
			
			for(int loops=1; loops<=10; loops++){
				// Ring n has n*2+1 points per side: ring 1 is 3 by 3, ring 2 is 5 by 5.
				int lineCount=loops*2+1;
				
				List<Vector3> list=new List<Vector3>();
				
				for(int i=0; i<lineCount; i++){
					dummyT.position=origin;
					
					// The first and last lines are full columns stepped by gridSize along -z from
					// a corner; the middle lines add only their two end points.
					if(i==0 || i==lineCount-1){
						int mult=(i==0)? -1:1;
						Vector3 pos=dummyT.TransformPoint(new Vector3(loops*mult, 0, loops)*gridSize);
						dummyT.position=pos;
						for(int k=0; k<lineCount; k++){
							list.Add(pos);
							dummyT.position=pos;
							pos=dummyT.TransformPoint(0, 0, -gridSize);
						}
					}
					else{
						Vector3 pos=dummyT.TransformPoint(new Vector3(-loops+i, 0, loops)*gridSize);	
						dummyT.position=pos;
						
						list.Add(pos);
						
						list.Add(dummyT.TransformPoint(0, 0, (-lineCount+1)*gridSize));
						
						
					}
				}
				
				List<Vector3> validList=new List<Vector3>();
				for(int i=0; i<list.Count; i++){
					RaycastHit hit;
					if(Physics.Raycast(list[i]+new Vector3(0, 5, 0), Vector3.down, out hit, 10, maskPlatformTower)){
						if(hit.transform.gameObject.layer==LayerManager.LayerPlatform()) validList.Add(list[i]);
					}
				}
				
				if(validList.Count>0) return validList[Random.Range(0, validList.Count)];
			}
			
			return new Vector3(0, 99999, 0);
		}
		
		
		/// <summary>
		/// Keeps only the platform's yaw, then scales x and z to the nearest whole number of cells,
		/// at least one, with y set to 1. For example, with gridSize 1.5 a world width of 4 gives
		/// round(2.67) = 3 cells and scale 4.5. When texture adjusting is on, the material tiles by
		/// world size over gridSize with a half-tile offset.
		/// </summary>
		private void FormatPlatform(Transform platformT){
			ClearPlatformColliderRecursively(platformT);
			
			platformT.eulerAngles=new Vector3(0, platformT.rotation.eulerAngles.y, 0);
			
			float xScale=Mathf.Max(1, Mathf.Round(Utility.GetWorldScale(platformT).x/gridSize)) *gridSize;
			float zScale=Mathf.Max(1, Mathf.Round(Utility.GetWorldScale(platformT).z/gridSize)) *gridSize;
			platformT.localScale=new Vector3(xScale, 1, zScale);
			
			if(AutoAdjustTextureToGrid){
				Material mat=platformT.GetComponent<Renderer>().material;
				float xTextureScale = Utility.GetWorldScale(platformT).x/gridSize;
				float yTextureScale = Utility.GetWorldScale(platformT).z/gridSize;
				mat.mainTextureOffset		= new Vector2((0.5f), (0.5f));
				mat.mainTextureScale		= new Vector2(xTextureScale, yTextureScale);
			}
		}
		
		/// <summary>
		/// Visits every descendant but not the platform itself, and destroys only colliders that
		/// are disabled.
		/// </summary>
		private void ClearPlatformColliderRecursively(Transform t){
			foreach(Transform child in t){
				ClearPlatformColliderRecursively(child);
				
				Collider col=child.gameObject.GetComponent<Collider>();
				if(col!=null && !col.enabled) Destroy(col);
			}
		}
		
		
		/// <summary>
		/// Snaps a hit point to a cell centre on the platform. xScale and zScale are the cell
		/// counts modulo 2, that is 1 for odd and 0 for even counts. The hit offset is rebuilt in
		/// platform axes from the angle and distance to the platform centre. For even counts, half
		/// a cell is subtracted in the offset's direction before rounding and added back after.
		/// Example with gridSize 1.5: 2 cells and offset 0.5 give round(-0.25/1.5) = 0, plus 0.75,
		/// so the point lands at 0.75.
		/// </summary>
		public static Vector3 GetTilePos(Transform platformT, Vector3 hitPos){
			float xScale = Utility.GetWorldScale(platformT).x/_gridSize % 2;
			float zScale = Utility.GetWorldScale(platformT).z/_gridSize % 2;
			
			
			Quaternion quat = Quaternion.LookRotation(hitPos - platformT.position);
			float distance = Vector3.Distance(hitPos, platformT.position);
			
			float xOffset = Mathf.Sin((quat.eulerAngles.y- platformT.rotation.eulerAngles.y) * Mathf.Deg2Rad) * distance;
			float zOffset = Mathf.Cos((quat.eulerAngles.y- platformT.rotation.eulerAngles.y) * Mathf.Deg2Rad) * distance;
			
			
			float xMult=(xOffset!=0) ? xOffset/Mathf.Abs(xOffset) : 1;
			float zMult=(zOffset!=0) ? zOffset/Mathf.Abs(zOffset) : 1;
			
			
			float xPos=Mathf.Round( (xOffset+(xScale-1) * (xMult*_gridSize/2)) /_gridSize);
			float zPos=Mathf.Round( (zOffset+(zScale-1) * (zMult*_gridSize/2)) /_gridSize);
			
			float xOffset2=-(xScale-1)*xMult * (_gridSize/2);
			float zOffset2=-(zScale-1)*zMult * (_gridSize/2);
			
			
			Vector3 pos=platformT.TransformDirection( new Vector3(xPos, 0, zPos)*_gridSize );
			pos+= platformT.TransformDirection(new Vector3(xOffset2, 0, zOffset2));
			
			return pos+platformT.position;
		}

		
		/// <summary>
		/// Builds the chosen tower on as many build points as both resources allow. Each resource
		/// allows floor(amount/cost) towers, a zero cost in resource 1 sets no limit, and the
		/// result is capped by the point count. For example, 3 points, costs 10 and 0, and amount
		/// 25 give 2 towers and one spend of 20. Returns an empty string only when every point got
		/// a tower.
		/// </summary>
		public static string BuildTower(int ID){
			List<Vector3> posList = SelectionControl.GetBuildPointList();
			if(posList.Count==0) return "Select a Build Point First";
			
			UnitTower tower=GetSampleTower(ID);
			List<int> cost=tower.GetCost();
			
			int numRsc1=(cost[1]==0) ? posList.Count : Mathf.FloorToInt(ResourceManager.GetResourceList()[1].value/cost[1]);
			int numRsc0=Mathf.FloorToInt(ResourceManager.GetResourceList()[0].value/cost[0]);
			int numCanBuild=Mathf.Min(numRsc0, numRsc1);
			
			numCanBuild=Mathf.Min(posList.Count, numCanBuild);
			bool allBuilt=(numCanBuild==posList.Count);
			
			if(numCanBuild>0){
				for(int i=0; i<2; i++) cost[i]*=numCanBuild;
				ResourceManager.SpendResource(cost);
			
				for(int i=0; i<numCanBuild; i++){
					// The prefab is taken from towerList by position ID while the cost comes from
					// the sample of the same ID, so both must follow the TowerType order.
					GameObject obj = Instantiate(instance.towerList[ID].gameObject, posList[i], Quaternion.Euler(0, 45, 0) );
					UnitTower script=obj.GetComponent<UnitTower>();
					script.InitTower(++instance.towerCount);
					// Stats are applied after InitTower and before Build.
					script=EleTD.EleTowerSetup.GetTowerStats(script);	
					
					script.Build();
				}
				
				if(numCanBuild==posList.Count){
					SelectionControl.ClearBuildPoint();
				}
				else{
					for(int i=0; i<numCanBuild; i++){
						// The used points are always the first numCanBuild entries, so removing
						// index 0 that many times drops exactly those.
						posList.RemoveAt(0);	//removing build point as they are used for towerbuilding
					}
					SelectionControl.SetBuildPoints(posList);
				}
			}
			return allBuilt ? string.Empty :"Insufficient Resource";
		}
		
		
		
		
		/// <summary>
		/// For a tower already in the scene: gives it the next count number and applies stats,
		/// without grid snapping.
		/// </summary>
		public static void PlaceTower(UnitTower tower){
			tower.InitTower(++instance.towerCount);
			EleTD.EleTowerSetup.GetTowerStats(tower);	
		}
		
		/// <summary>
		/// Snaps only when a platform collider lies within one grid size; with several in range,
		/// the first one returned is used, and with none the position is unchanged.
		/// </summary>
		public static void PreBuildTower(UnitTower tower){
			//check for grid snapping
			PlatformTD platformTD=null;
			
			LayerMask mask = 1<< LayerManager.LayerPlatform();

			var coll = Physics.OverlapSphere(tower.thisT.position, _gridSize, mask);
			if(coll.Length > 0) platformTD=coll[0].GetComponent<PlatformTD>();
			
			
			if(platformTD!=null){
				Vector3 snappedPos=GetTilePos(platformTD.thisT, tower.thisT.position);
				tower.thisT.position=snappedPos;
			}
			
			tower.InitTower(++instance.towerCount);
			
			tower=EleTD.EleTowerSetup.GetTowerStats(tower);	
		}
		
		
		
		/// <summary>
		/// Fills the sample list for each towerList position that equals a TowerType value; other
		/// positions get no samples.
		/// </summary>
		public void InitiateSampleTowerList(){
			for(int i=0; i<towerList.Count; i++){
				if(i==(int)TowerType.Arrow)				CreateSampleTower(towerList[i], sampleArrow);
				else if(i==(int)TowerType.Cannon)		CreateSampleTower(towerList[i], sampleCannon);
				else if(i==(int)TowerType.Water)		CreateSampleTower(towerList[i], sampleWater);
				else if(i==(int)TowerType.Fire)			CreateSampleTower(towerList[i], sampleFire);
				else if(i==(int)TowerType.Nature)		CreateSampleTower(towerList[i], sampleNature);
				else if(i==(int)TowerType.Earth)		CreateSampleTower(towerList[i], sampleEarth);
				else if(i==(int)TowerType.Light)		CreateSampleTower(towerList[i], sampleLight);
				else if(i==(int)TowerType.Darkness)		CreateSampleTower(towerList[i], sampleDarkness);
				else if(i==(int)TowerType.Periodic)		CreateSampleTower(towerList[i], samplePeriodic);
			}
		}
		/// <summary>
		/// Ten preview copies per type, parented here. Their collider is removed so raycasts cannot
		/// hit them, and they start inactive.
		/// </summary>
		public void CreateSampleTower(UnitTower towerPrefab, List<UnitTower> list){
			for(int i=0; i<10; i++){
				GameObject obj=Instantiate(towerPrefab.gameObject);
				obj.transform.parent=this.transform;
				if(obj.GetComponent<Collider>()!=null) Destroy(obj.GetComponent<Collider>());
				obj.SetActive(false);
				
				UnitTower tower=obj.GetComponent<UnitTower>();
				tower.SetAsSampleTower(towerPrefab);
				
				list.Add(tower);
			}
		}
		
				
		public static UnitTower GetSampleTower(int ID){ return instance._GetSampleTower(ID); }
		/// <summary>
		/// BuildTower reads its cost from this first sample; IDs outside TowerType return null.
		/// </summary>
		public UnitTower _GetSampleTower(int ID){ 
			if(ID==(int)TowerType.Arrow)			return sampleArrow[0];
			else if(ID==(int)TowerType.Cannon)		return sampleCannon[0];
			else if(ID==(int)TowerType.Water)		return sampleWater[0];
			else if(ID==(int)TowerType.Fire)		return sampleFire[0];
			else if(ID==(int)TowerType.Nature)		return sampleNature[0];
			else if(ID==(int)TowerType.Earth)		return sampleEarth[0];
			else if(ID==(int)TowerType.Light)		return sampleLight[0];
			else if(ID==(int)TowerType.Darkness)	return sampleDarkness[0];
			else if(ID==(int)TowerType.Periodic)	return samplePeriodic[0];
			return null;
		}
		 public static UnitTower GetSampleTower(UnitTower tower){
		 	for(int i=0; i<instance.sampleTowerList.Count; i++){
		 		if(instance.sampleTowerList[i].prefabID==tower.prefabID){
		 			return instance.sampleTowerList[i];
		 		}
		 	}
		 	return null;
		 }
		
		public static void ShowSampleTower(int ID){ 
			instance._ShowSampleTowerList(ID);
		}
		private int currentSampleID=-1;
		/// <summary>
		/// Returns early when the same ID is already shown, so ClearSampleTower must run before the
		/// type is shown again on changed points. Places one sample on each build point, activates
		/// it, and hands the placed samples to IndicatorManager for range display.
		/// </summary>
		public void _ShowSampleTowerList(int ID){ 
			if(currentSampleID==ID) return;
			
			currentSampleID=ID;
			
			List<UnitTower> sampleList=GetSampleTowerList(currentSampleID);
			
			List<Vector3> posList=SelectionControl.GetBuildPointList();
			List<UnitTower> towerList=new List<UnitTower>();
			for(int i=0; i<posList.Count; i++){
				sampleList[i].thisT.position=posList[i];
				sampleList[i].thisObj.SetActive(true);
				towerList.Add(sampleList[i]);
			}
			
			IndicatorManager.SetRangeIndicator(towerList);
		}
		
		public static void ClearSampleTower(){
			instance._ClearSampleTower();
		}
		/// <summary>
		/// Deactivates all samples of the type, not only the placed ones, and resets the ID so the
		/// next show redraws.
		/// </summary>
		public void _ClearSampleTower(){
			if(currentSampleID<0) return;
			
			List<UnitTower> sampleList=GetSampleTowerList(currentSampleID);
			
			IndicatorManager.ClearRangeIndicator();
			
			for(int i=0; i<sampleList.Count; i++){
				sampleList[i].thisObj.SetActive(false);
			}
			currentSampleID=-1;
		}
		
		public List<UnitTower> GetSampleTowerList(int ID){ 
			if(ID==(int)TowerType.Arrow)			return sampleArrow;
			else if(ID==(int)TowerType.Cannon)		return sampleCannon;
			else if(ID==(int)TowerType.Water)		return sampleWater;
			else if(ID==(int)TowerType.Fire)		return sampleFire;
			else if(ID==(int)TowerType.Nature)		return sampleNature;
			else if(ID==(int)TowerType.Earth)		return sampleEarth;
			else if(ID==(int)TowerType.Light)		return sampleLight;
			else if(ID==(int)TowerType.Darkness)	return sampleDarkness;
			else if(ID==(int)TowerType.Periodic)	return samplePeriodic;
			return null;
 		}
		
		
		/// <summary>
		/// Pooled preview instances per tower type, filled by CreateSampleTower and looked up by
		/// the TowerType value.
		/// </summary>
		private List<UnitTower> sampleArrow=new List<UnitTower>();
		private List<UnitTower> sampleCannon=new List<UnitTower>();
		private List<UnitTower> sampleWater=new List<UnitTower>();
		private List<UnitTower> sampleFire=new List<UnitTower>();
		private List<UnitTower> sampleNature=new List<UnitTower>();
		private List<UnitTower> sampleEarth=new List<UnitTower>();
		private List<UnitTower> sampleLight=new List<UnitTower>();
		private List<UnitTower> sampleDarkness=new List<UnitTower>();
		private List<UnitTower> samplePeriodic=new List<UnitTower>();
		
		private List<UnitTower> sampleTowerList=new List<UnitTower>();
		
		
	}
	
}
