/*
 * Each time the object is enabled, the particle system emits for delay seconds and then stops
 * emitting. Particles already emitted are left to finish.
 */
using UnityEngine;
using System.Collections;

public class DelayStopParticle : MonoBehaviour {
	
	private ParticleSystem pSystem;
	public float delay=0.5f;
	
	void Awake () {
		pSystem=gameObject.GetComponent<ParticleSystem>();
	}

	void OnEnable () {
		StartCoroutine(DisableRoutine());
	}
	
	IEnumerator DisableRoutine(){
		pSystem.enableEmission=true;
		yield return new WaitForSeconds(delay);
	
		pSystem.enableEmission=false;
		
	}

}
