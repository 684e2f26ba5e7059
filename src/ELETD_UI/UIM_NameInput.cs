/*
 * Shows a dialog for entering the player name. Confirm stores the field text on the leaderboard,
 * refreshes the name shown in settings, and fades the dialog out. Show fills the field with the
 * stored name when one has been set. Any hide, whether from confirm or Escape, also ends name
 * editing in settings.
 */
using UnityEngine;

using UnityEngine.UI;

namespace ELETD_UI{
public class UIM_NameInput : MonoBehaviour {
	
	public InputField nameField;
	public UIButton buttonConfirm;
	
	private GameObject thisObj;
	private RectTransform rectT;
	private CanvasGroup canvasGroup;
	
	private static UIM_NameInput instance;
	
	public void Awake(){
		instance=this;
		
		thisObj = gameObject;
		rectT = thisObj.GetComponent<RectTransform>();
		
		canvasGroup = thisObj.GetComponent<CanvasGroup>();
		if(canvasGroup==null) canvasGroup = thisObj.AddComponent<CanvasGroup>();
		
		
		buttonConfirm.Init();
		buttonConfirm.SetCallback(null, null, OnConfirmButton);
		
		
		// The dialog starts transparent and inactive, anchored at the center, so Show fades it in
		// at that spot.
		canvasGroup.alpha=0;
		thisObj.SetActive(false);	
		rectT.anchoredPosition = new Vector3(0,0);
	}
	
	
	void Update(){
		
		// On OSXPlayer, Escape is read with GetKey, so Hide fires on every frame the key is held.
		// On other platforms it fires only on the frame the key is pressed.
		if(Application.platform == RuntimePlatform.OSXPlayer){
			if(Input.GetKey(KeyCode.Escape)){ Hide(); }
		}
		else{
			if(Input.GetKeyDown(KeyCode.Escape)){ Hide(); }
		}
	}
	
	
	public void OnConfirmButton(GameObject butObj, int pointerID=-1){
		EleTD.EleLeaderBoard.SetName(nameField.text);
		UIM_Setting.UpdateName();
		Hide();
	}
	
	
	public static void Show(){ instance._Show(); }
	public void _Show(){
		// When no name has been set, the field keeps whatever text it already holds.
		if(EleTD.EleLeaderBoard.HasPlayerNameBeenSet()) nameField.text=EleTD.EleLeaderBoard.playerName;
		UIMainControl.FadeIn(canvasGroup, 0.25f, thisObj);
	}
	public static void Hide(){ instance._Hide(); }
	public void _Hide(){
		UIM_Setting.EndEditingName();
		UIMainControl.FadeOut(canvasGroup, 0.25f, thisObj);
	}
}
}
