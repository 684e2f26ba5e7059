/*
 * Sets a tower's sprite every frame to one of four diagonal views, by the flattened yaw from the
 * tower to its target. When the tower has no target, the last sprite stays.
 */
using UnityEngine;
using TDTK;

public class ELETD_TowerSprite : MonoBehaviour {

	public SpriteRenderer spRenderer;
	
	public Sprite NW;
	public Sprite NE;
	public Sprite SE;
	public Sprite SW;
	
	private UnitTower tower;
	
	public void Awake () {
		tower=gameObject.GetComponent<UnitTower>();
		spRenderer=gameObject.GetComponentInChildren<SpriteRenderer>();
	}
	
	public void Update () {
		if(tower.target==null)return;
		
		Vector3 tgt=tower.target.GetTargetT().position;
		Vector3 cur=tower.thisT.position;
		
		tgt.y=0; cur.y=0;
		Quaternion targetRot=Quaternion.LookRotation(tgt-cur);
		float val=targetRot.eulerAngles.y;
		// Each view covers a 90 degree sector. For example, a target straight along +x gives a yaw
		// of 90, which shows NE; a yaw of exactly 0 or 360 falls through to NW.
		if(val>45 && val<=135){
			spRenderer.sprite=NE;
		}
		else if(val>135 && val<=225){
			spRenderer.sprite=SE;
		}
		
		else if(val>225 && val<=315){
			spRenderer.sprite=SW;
		}
		else{
			spRenderer.sprite=NW;
		}
	}
	
	
}
