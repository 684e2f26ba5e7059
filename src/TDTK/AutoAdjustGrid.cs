/*
 * Tiles the renderer's texture once per gridSize world units, e.g. world scale 10 by 6 with
 * gridSize 2 repeats 5 by 3 times.
 */
using UnityEngine;


namespace TDTK {
public class AutoAdjustGrid : MonoBehaviour {

	public float gridSize=2;
	// Use this for initialization
	void Start () {
	
		Renderer r=transform.GetComponent<Renderer>();
		if(r==null) return;
		
		Material mat=r.material;
		Vector3 scale=Utility.GetWorldScale(transform);
		mat.mainTextureScale=new Vector2(scale.x/gridSize, scale.y/gridSize);	
	}
}
	
}
