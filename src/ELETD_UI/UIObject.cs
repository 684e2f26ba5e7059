/*
 * A UI element kept by reference rather than as a component: rootObj is set in the inspector (or
 * by a constructor), and Init finds the parts by name: the RectTransform and Image on rootObj
 * itself, and the children "Text", "TextAlt", "Icon" and "Highlight".
 */
using UnityEngine;
using System;

using UnityEngine.UI;

namespace ELETD_UI{
[Serializable]
public class UIObject {
	
	public GameObject rootObj;
	[HideInInspector] public RectTransform rectT;
	[HideInInspector] public Image imgRoot;
	[HideInInspector] public Text label;
	[HideInInspector] public Text labelAlt;
	[HideInInspector] public Image imgIcon;
	[HideInInspector] public Image imgHighlight;
	
	public UIObject(){}
	
	public UIObject(GameObject obj){
		rootObj = obj;
		Init();
	}
	
	public virtual void Init(){
		rectT=rootObj.GetComponent<RectTransform>();
		imgRoot=rootObj.GetComponent<Image>();
		
		foreach(Transform child in rectT){
			if(child.name=="Text") 			label=child.GetComponent<Text>();
			if(child.name=="TextAlt") 		labelAlt=child.GetComponent<Text>();
			if(child.name=="Icon") 			imgIcon=child.GetComponent<Image>();
			if(child.name=="Highlight") 	imgHighlight=child.GetComponent<Image>();
		}
	}
	
	
	public static UIObject Clone(GameObject srcObj, string name="", Vector3 posOffset=new Vector3()){
		GameObject newObj = UI.Clone(srcObj, name, posOffset);
		return new UIObject(newObj);
	}
	
}
}
