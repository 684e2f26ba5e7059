/*
 * The creep sprites by wave type and the element bosses' sprites; the scene fills both lists (blank
 * placeholder sprites here). A boss is drawn larger with each element level.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CreepSpritePair{
	public Sprite spriteF;
	public Sprite spriteB;
	public float scale=0.3f;
}

public class _CreepSpriteManager : MonoBehaviour {
	
	public List<CreepSpritePair> creepSpriteList=new List<CreepSpritePair>();	//by wave type: 0 Composite, 1..6 Water..Darkness
	public List<CreepSpritePair> bossSpriteList=new List<CreepSpritePair>();	//by element: 0..5 Water..Darkness
	
	public float bossScaleGrowth=0.25f;	//chosen: a boss's sprite grows by this share of its scale per element level
	
	private static _CreepSpriteManager instance;
	
	void Awake(){
		instance=this;
	}
	
	public static CreepSpritePair GetCreepSprite(int type){
		return instance.creepSpriteList[type];
	}
	
	public static CreepSpritePair GetBossSprite(int type, int level){
		CreepSpritePair boss=instance.bossSpriteList[type];
		CreepSpritePair pair=new CreepSpritePair();
		pair.spriteF=boss.spriteF;
		pair.spriteB=boss.spriteB;
		pair.scale=boss.scale*(1+instance.bossScaleGrowth*level);
		return pair;
	}
}
