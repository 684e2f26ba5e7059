/*
 * Pulses an Image's alpha between min and max, keeping its colour.
 */
using UnityEngine;

public class OscImageAlpha : MonoBehaviour {

	public  float freq=1.5f;

	public float min;
	public float max=0.5f;

	private UnityEngine.UI.Image img;
	private Color color;
	
	private void Awake(){
		img=gameObject.GetComponent<UnityEngine.UI.Image>();
	}
	
	private void Update () {
		color=img.color;
		// |sin| repeats every 1/freq seconds, so freq 1.5 peaks every 0.67 s; unscaled time keeps
		// it pulsing when timeScale is zero.
		float alpha=min+(max-min)*Mathf.Abs(Mathf.Sin(freq*Time.unscaledTime*Mathf.PI));
		img.color=new Color(color.r, color.g, color.b, alpha);
	}
}
