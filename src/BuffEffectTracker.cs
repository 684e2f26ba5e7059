/*
 * Sits on a tower buff effect (Blacksmith, Well, Trickery): TrackTower ties it to its tower, it keeps
 * to the tower's position, and it goes back to the pool once the tower is gone, sold or dead.
 */
using UnityEngine;
using TDTK;

public class BuffEffectTracker : MonoBehaviour {
	
	private UnitTower tower;
	private bool tracking=false;
	
	public void TrackTower(UnitTower tgtTower){
		tower=tgtTower;
		tracking=true;
	}
	
	void Update(){
		if(!tracking) return;
		
		if(tower==null || tower.dead || !tower.thisObj.activeInHierarchy){
			tracking=false;
			ObjectPoolManager.Unspawn(gameObject);
			return;
		}
		
		transform.position=tower.thisT.position;
	}
	
	void OnDisable(){
		tracking=false;
		tower=null;
	}
}
