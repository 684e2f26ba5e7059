/*
 * Sits on the level's camera and publishes the direction it looks in, so effects can be drawn a
 * little toward the camera (thisT.position-CameraControl.camDir*2).
 */
using UnityEngine;

namespace TDTK {
	public class CameraControl : MonoBehaviour {
		public static Vector3 camDir=new Vector3(0, -1, 0);
		
		void Awake(){
			camDir=transform.TransformPoint(new Vector3(0, 0, 1))-transform.position;
		}
	}
}
