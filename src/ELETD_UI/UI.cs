/*
 * Static UI helpers that duplicate an object beside its source and test whether a pointer is over
 * UI.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;



namespace ELETD_UI{
	public class UI {
		
	    public static GameObject Clone(GameObject srcObj, string name="", Vector3 posOffset=new Vector3()){
	        GameObject newObj=GameObject.Instantiate(srcObj);
	        // An empty name keeps the source's name; the copy shares its parent, sits at its
	        // position plus posOffset, and has its scale reset to one.
	        newObj.name=(name==string.Empty ? srcObj.name : name);
	        newObj.transform.SetParent(srcObj.transform.parent);
	        newObj.transform.localPosition=srcObj.transform.localPosition+posOffset;
	        newObj.transform.localScale=new Vector3(1f, 1f, 1f);
	        return newObj;
	    }
	    
	    /// <summary>
	    /// The default of -1 checks the mouse pointer; pass a touch's finger id for touch input.
	    /// </summary>
	    public static bool IsCursorOnUI(int inputID=-1) {
	        EventSystem eventSystem=UnityEngine.EventSystems.EventSystem.current;
	        return eventSystem.IsPointerOverGameObject(inputID);
	    }
	}
	
}
