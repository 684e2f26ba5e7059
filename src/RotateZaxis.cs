/*
 * Spins the object about its local z axis at speed×35 degrees per second, 175 by default.
 */
using UnityEngine;

public class RotateZaxis : MonoBehaviour {
	
	public float speed=5;
	
	private Transform thisT;

	// Use this for initialization
	private void Start () {
		thisT=this.transform;
	}
	
	// Update is called once per frame
	private void Update () {
		thisT.Rotate(Vector3.forward*speed*Time.deltaTime*35);
	}

}
