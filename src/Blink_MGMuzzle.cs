/*
 * Makes a muzzle flash flicker. While the object is enabled, a coroutine toggles its renderer
 * every 0.05 seconds and jitters its local position by up to 0.025 per axis around (0, 0, 0.5).
 */
using UnityEngine;
using System.Collections;

public class Blink_MGMuzzle : MonoBehaviour {
	private Renderer ren;
	private Transform thisT;
	
	private float posOffset=0.025f;
	
	void Start(){
		thisT=transform;
		ren=transform.GetComponent<Renderer>();
	}
	
	/// <summary>
	/// The coroutine is started again on each enable, and the renderer is forced visible so each
	/// burst starts shown.
	/// </summary>
	void OnEnable(){
		if(ren!=null) ren.enabled=true;
		StartCoroutine(Blinking());
	}
	
	IEnumerator Blinking(){
		while(true){
			while(ren==null) yield return null;
			
			float x=Random.Range(-posOffset, posOffset);
			float y=Random.Range(-posOffset, posOffset);
			float z=Random.Range(-posOffset, posOffset);
			
			thisT.localPosition=new Vector3(0, 0, 0.5f)+new Vector3(x, y, z);
			
			// Toggling every 0.05 seconds gives 0.05 seconds on and 0.05 seconds off.
			ren.enabled=!ren.enabled;
			yield return new WaitForSeconds(0.05f);
		}
	}
	void Update(){}
}
