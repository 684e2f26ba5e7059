/*
 * Puts a platform on the platform layer for cursor rays and shows a displaced, collider-less copy
 * in place of its own hidden mesh.
 */
using UnityEngine;

namespace TDTK{
public class PlatformTD : MonoBehaviour {

	[HideInInspector] public GameObject thisObj;
	[HideInInspector] public Transform thisT;
	
	public void Init(){
		thisObj=gameObject;
		thisT=transform;
		
		thisObj.layer=LayerManager.LayerPlatform();
		
		//create a mesh, it will be inset slightly to the elevated as a visual indicator for player where to build
		Transform trans=Instantiate(thisT, thisT.position, thisT.rotation);
		// Only the original keeps a collider, so cursor rays hit the platform itself and not its
		// copy.
		Destroy(trans.GetComponent<Collider>());
		Destroy(trans.GetComponent<PlatformTD>());
		
		// The camera's forward axis in world space; the copy is then moved five times this vector
		// along it.
		Vector3 camForward = Camera.main.transform.TransformPoint(new Vector3(0, 0, 1)) - Camera.main.transform.position;
		
		//so while it is built under the platform, it will stay parented under the platform
		trans.parent=thisT;
		//then translated toward the camera
		trans.Translate(camForward*5, Space.World);
		
		thisObj.GetComponent<Renderer>().enabled=false;
	}
	
}


}
