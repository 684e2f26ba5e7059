/*
 * A UIObject whose rootObj also carries a Button. SetCallback hands the click to the third
 * argument as (rootObj, pointerID -1).
 */
using UnityEngine;
using System;

using UnityEngine.UI;

namespace ELETD_UI{
[Serializable]
public class UIButton : UIObject {
	
	[HideInInspector] public Button button;
	
	public UIButton(){}
	
	public UIButton(GameObject obj){
		rootObj = obj;
		Init();
	}
	
	public override void Init(){
		base.Init();
		button=rootObj.GetComponent<Button>();
	}
	
	
	/// <summary>
	/// Only the click is a button event here; no caller passes the enter, exit or release
	/// handlers, which are kept for the callers' form.
	/// </summary>
	public void SetCallback(Callback onEnter, Callback onExit, CallbackInputDependent onClick, CallbackInputDependent onRelease=null){
		GameObject obj=rootObj;
		if(onClick!=null) button.onClick.AddListener(() => { onClick(obj, -1); });
	}
	
	public void SetActive(bool flag){
		rootObj.SetActive(flag);
	}
	
	
	public static new UIButton Clone(GameObject srcObj, string name="", Vector3 posOffset=new Vector3()){
		GameObject newObj = UI.Clone(srcObj, name, posOffset);
		return new UIButton(newObj);
	}
	
}
}
