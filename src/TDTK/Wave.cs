/*
 * One wave of creeps as EleSpawnInfo builds it: its SubWaves, the 1-based waveID, the duration and
 * the mana the game mode grants when it starts. A SubWave is count creeps of unit spawned interval
 * seconds apart, each taking the override values, sprites, element and special ability given.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TDTK {
	[System.Serializable]
	public class Wave{
		public int waveID=0;
		public List<SubWave> subWaveList=new List<SubWave>();
		public float duration=0;
		public int mana=0;		//mana the player gains as the wave starts (IModeTemplate.SetMana)
	}
	
	[System.Serializable]
	public class SubWave{
		public GameObject unit;
		public int count=1;
		public float interval=1;
		
		public float overrideHP=-1;
		public float overrideMoveSpd=-1;
		public int overrideLifeCost=-1;
		public List<int> overrideValue=new List<int>();
		
		public int eleType=0;		//armour of the creeps: 0 composite, 1..6 the elements
		public _EleCreepSpecial specialAB=_EleCreepSpecial.None;
		
		public Sprite spriteF;
		public Sprite spriteB;
		public float spriteScale=0.3f;
	}
}
