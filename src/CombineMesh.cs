/*
 * Merges the meshes of this object's children into one mesh on its own MeshFilter and hides each
 * child's renderer. The object is moved to the origin with identity rotation while the child
 * matrices are captured. Only the rotation is restored afterwards, so the position is left at the
 * origin.
 */
using UnityEngine;

[RequireComponent (typeof (MeshFilter))]
[RequireComponent (typeof (MeshRenderer))]

public class CombineMesh : MonoBehaviour {
	
	void Start(){
		Quaternion orgRot=transform.localRotation;
		// The shift moves each child by the parent's position before the parent is moved to the
		// origin.
		foreach(Transform child in transform) { child.position += transform.position; }
		
	    transform.position = Vector3.zero;
		transform.rotation=Quaternion.identity;
		
	    // This includes the object's own MeshFilter as well as its children's.
	    MeshFilter[] filters = GetComponentsInChildren<MeshFilter>();  

	    CombineInstance[] combine = new CombineInstance[filters.Length - 1];

	    int i = 0;
	    for (int e=0; e<filters.Length; e++) {
	        // Filters without a mesh are skipped, and i only advances for filters that are used.
	        if (filters[e].sharedMesh == null) { continue; }

	        combine[i].mesh = filters[e].sharedMesh;

	        combine[i++].transform = filters[e].transform.localToWorldMatrix;
	        filters[e].GetComponent<Renderer>().enabled = false;
	    }
		
	    GetComponent<MeshFilter>().mesh = new Mesh();
	    GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
	    // The material is taken from the second filter found.
	    GetComponent<Renderer>().material=filters[1].GetComponent<Renderer>().sharedMaterial;
		
		transform.localRotation=orgRot;	//restore initial rot
	}
}
