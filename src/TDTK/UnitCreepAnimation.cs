/*
 * A creep's animation hook: UnitCreep.Hit plays the hit animation through it once
 * UnitCreep.SetAnimationComponent has handed one in. The creeps here are sprites
 * (CreepSpriteAnimation) and nothing hands one in, so there is no animation to play.
 */
using UnityEngine;

namespace TDTK {
	public class UnitCreepAnimation : MonoBehaviour {
		public void PlayHit(){}
	}
}
