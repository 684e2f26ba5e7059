/*
 * Small transform helpers: GetWorldScale multiplies a transform's local scale by every parent's.
 */
using UnityEngine;

namespace TDTK {
	public class Utility {
		public static Vector3 GetWorldScale(Transform t){
			Vector3 scale=t.localScale;
			for(Transform p=t.parent; p!=null; p=p.parent){
				scale=new Vector3(scale.x*p.localScale.x, scale.y*p.localScale.y, scale.z*p.localScale.z);
			}
			return scale;
		}
	}
}
