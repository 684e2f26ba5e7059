/*
 * Pulses the sprite's alpha between 0.25 and 1 using the absolute sine of time, repeating every pi
 * seconds and leaving its RGB unchanged.
 */
using UnityEngine;

public class OscAlpha : MonoBehaviour {

	private SpriteRenderer spriteR;
	private Color color;

	// Use this for initialization
	void Start () {
		spriteR=gameObject.GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
	
		color=spriteR.color;
		color.a=0.25f+0.75f*Mathf.Abs(Mathf.Sin(Time.time));
		spriteR.color=color;
	}
}
