/*
 * Test tool that loads every tower prefab from TowerDB and draws three buttons at the bottom of
 * the screen. The arrows step through the prefabs, wrapping at both ends. The middle button builds
 * the shown prefab at every listed transform.
 */
using UnityEngine;
using System.Collections.Generic;

using TDTK;

using EleTD;

public class Test_FillTower : MonoBehaviour {
	
	private int towerIdx=0;
	
	public List<Transform> transformList=new List<Transform>();
	public List<UnitTower> towerPrefabList=new List<UnitTower>();
	
	public void Awake(){
		towerPrefabList = TowerDB.Load();
	}
	
	private void Update(){
		// Reset every frame, so player life stays at 50 throughout testing.
		GameControl.instance.playerLife=50;
	}
	
	public void Build(){
		for(int i=0; i<transformList.Count; i++){
			// Each copy is turned 45 degrees about y, then initialised, built and passed to
			// EleTowerSetup.GetTowerStats in that order.
			GameObject towerObj=Instantiate(towerPrefabList[towerIdx].gameObject, transformList[i].position, Quaternion.Euler(0,45,0));
			
			UnitTower tower=towerObj.GetComponent<UnitTower>();
			tower.InitTower(0);
			tower.Build();
			
			EleTowerSetup.GetTowerStats(tower);
		}
	}
	
	public void OnGUI(){
		if(GUI.Button(new Rect(Screen.width/2 -120, Screen.height -60, +60, 40), "<" )){
			towerIdx-=1;
			if(towerIdx <0) towerIdx=towerPrefabList.Count-1;
		}
		if(GUI.Button(new Rect(Screen.width/2 -60, Screen.height -60, 120, 40), towerPrefabList[towerIdx].name )){
			Build();
		}
		
		if(GUI.Button(new Rect(Screen.width/2 +60, Screen.height -60, +60, 40), ">" )){
			towerIdx+=1;
			if(towerIdx >= towerPrefabList.Count) towerIdx=0;
		}
	}
}
