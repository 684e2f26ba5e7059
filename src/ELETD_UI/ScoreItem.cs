/*
 * Wraps one row of a score table around an existing or cloned GameObject, and Init binds the row's
 * background image and its text labels by looking up child objects by exact name. The score screen
 * then writes its entry fields into these labels; Clone copies a source row and wraps the copy
 * straight away.
 */
using UnityEngine;
using System;

using UnityEngine.UI;

namespace ELETD_UI{
[Serializable]
public class ScoreItem : UIObject {
	
	[HideInInspector] public Image bg;
	[HideInInspector] public Text	labelRank;
	[HideInInspector] public Text 	labelName;
	[HideInInspector] public Text	labelScore;
	[HideInInspector] public Text	labelWave;
	[HideInInspector] public Text	labelDiff;
	
	public ScoreItem(){}
	
	public ScoreItem(GameObject obj){
		rootObj = obj;
		Init();
	}
	
	public override void Init(){
		base.Init();
		
		// Only direct children of rectT are checked, and any label whose exact child name is
		// absent stays null.
		foreach(Transform child in rectT){
			if(child.name=="Line") 		bg=child.GetComponent<Image>();
			if(child.name=="TextRank") 	labelRank=child.GetComponent<Text>();
			if(child.name=="TextName") 	labelName=child.GetComponent<Text>();
			if(child.name=="TextScore") labelScore=child.GetComponent<Text>();
			if(child.name=="TextWave") 	labelWave=child.GetComponent<Text>();
			if(child.name=="TextDiff") 	labelDiff=child.GetComponent<Text>();
		}
	}
	
	
	/// <summary>
	/// The new modifier hides the inherited Clone, so callers get back a ScoreItem whose labels are
	/// already bound.
	/// </summary>
	public static new ScoreItem Clone(GameObject srcObj, string name="", Vector3 posOffset=new Vector3()){
		GameObject newObj = UI.Clone(srcObj, name, posOffset);
		return new ScoreItem(newObj);
	}
	
}
}
