/*
 * Rocks the object around one local axis toward random angles: after a one to five second delay, a
 * coroutine picks a new target angle between min and max every three to five seconds, while Update
 * eases the rotation toward it.
 */
using UnityEngine;
using System.Collections;

public class RandomRotate : MonoBehaviour {
	
	public enum _Axis{	X, Y, Z	}
	public _Axis	rotateAxis;
	
	private Quaternion targetRot;
	private float rotateSpeed;
	
	public float min=-30;
	public float max=30;
	
	// Use this for initialization
	void Start () {
		StartCoroutine(RotateRoutine());
	}
	
	IEnumerator RotateRoutine(){
		
		yield return new WaitForSeconds(Random.Range(1f, 5f));
		
		while(true){
			// The integer overload excludes the upper bound, so speed is 3, 4 or 5.
			rotateSpeed=Random.Range(3,6);
			
			float val=Random.Range(min, max);
			
			if(rotateAxis==_Axis.X) targetRot=Quaternion.Euler(val,0,0);
			else if(rotateAxis==_Axis.Y) targetRot=Quaternion.Euler(0,val,0);
			else if(rotateAxis==_Axis.Z) targetRot=Quaternion.Euler(0,0,val);
			
			yield return new WaitForSeconds(Random.Range(3f, 5f));
		}
	}
	
	void Update () {
		// During the first delay rotateSpeed is 0, so the object stays still until the first
		// target is picked.
		transform.localRotation=Quaternion.Slerp(transform.localRotation, targetRot, Time.deltaTime*rotateSpeed);
	}
}
