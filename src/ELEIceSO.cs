/*
 * Grows the particle start size while the object is enabled. The size is twice a value that is
 * lerped from min to max.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class EleIceSO : MonoBehaviour{
	private ParticleSystem pSystem;
	private float min=4.6511626f;
	private float max=13.953488f;
	
	private void Awake(){
		pSystem=GetComponent<ParticleSystem>();
	}
	
	private void OnEnable(){
		StartCoroutine(ExpandSize());
	}
	private IEnumerator ExpandSize(){
		float progress=0;
		float size=min;
		while(progress<1){
			size=Mathf.Lerp(min,max,progress);
			pSystem.startSize=size*2;
			// Progress moves at half of deltaTime per frame, so the growth takes about two
			// seconds.
			progress+=Time.deltaTime*0.5f;
			yield return null;
		}
	}
}
