/*
 * Pulses the alpha of this object's own material instance by 0.15 plus the absolute sine of four
 * times the time, repeating every quarter pi seconds.
 */
using UnityEngine;

public class OscMaterialAlpha : MonoBehaviour {

	private Material mat;
	private Color color;

	// Use this for initialization
	void Start () {
		mat=gameObject.GetComponent<Renderer>().material;
	}
	
	// Update is called once per frame
	void Update () {
	
		color=mat.color;
		color.a=0.15f+1*Mathf.Abs(Mathf.Sin(Time.time*4));
		mat.color=color;
	}
}
