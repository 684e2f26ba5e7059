/*
 * Pulses a UI element's width and height together along a sine wave, between 135 and 165, about
 * every 1.26 seconds.
 */
using UnityEngine;

public class CrossHairAnimation : MonoBehaviour {
	
	public RectTransform rectT;
	
	void Start(){}
	
	void Update() {
		float val=150+15*Mathf.Sin(Time.time*5);
		rectT.sizeDelta=new Vector2(val, val);
	}
}
