/*
 * A short text floating up from a world position, such as the gold a killed creep gives; it also
 * goes to the console.
 */
using UnityEngine;

namespace ELETD_UI{
	public class TextOverlay{
		
		public Vector3 pos;
		public string text;
		
		public TextOverlay(Vector3 p, string txt){
			pos=p;
			text=txt;
			
			Debug.Log(text+" at ("+pos.x.ToString("f1")+", "+pos.z.ToString("f1")+")");
			UIMainControl.ShowTextOverlay(this);
		}
		
	}
}
