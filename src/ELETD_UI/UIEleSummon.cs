/*
 * Builds a panel of seven buttons cloned from one template: six element buttons and a last button
 * for essence. The first tap on a button moves a highlight onto it. A second tap on the same
 * button acts on it: it unlocks the element while start mana remains, otherwise it spawns a boss
 * for that index, and for the last button it buys one essence. Mana, element and resource events
 * refresh the labels, which buttons can be pressed, and the glow on the main button. The main
 * button toggles the panel with a fade, and a static instance lets other scripts query or close
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using TDTK;
using EleTD;

namespace ELETD_UI{

public class UIEleSummon : MonoBehaviour{
	
	/// <summary>
	/// Must hold one configured button from the inspector. Awake clones it six times so the list
	/// ends with seven, and the last entry (index 6) is the essence button.
	/// </summary>
	public List<UIButton> buttonList=new List<UIButton>();
	public Text lbMana;

	/// <summary>
	/// Hidden by parking it far off-screen rather than disabling it.
	/// </summary>
	public RectTransform selectHightlight;

	public UIButton mainButton;
	public Image mainButtonGlow;


	//reference for buttonList's canvasGroup
	public CanvasGroup canvasButton;
	private GameObject buttonsObj;

	private GameObject thisObj;
	private RectTransform rectT;
	
	private CanvasGroup canvasGroup;
	
	/// <summary>
	/// Set in Awake; the static IsOn and HideSummonButton read it directly, so they need this
	/// component to have woken first.
	/// </summary>
	private static UIEleSummon instance;
	private bool showSummonButton=false;
	
    /// <summary>
    /// -1 means nothing is selected; OnEleButton compares against it to tell a first tap from a
    /// confirming second tap.
    /// </summary>
    private int currentButtonID = -1;

	public GameObject cheatButtonObj;

	public void Awake(){
		instance=this;
	
		thisObj=gameObject;
		rectT=thisObj.GetComponent<RectTransform>();
		
		canvasGroup=thisObj.GetComponent<CanvasGroup>();
		if(canvasGroup==null) canvasGroup=thisObj.AddComponent<CanvasGroup>();
		
		//Initiating all of the UIButtons in buttonList
		for(int i=0; i<7; i++){
			// Every clone is made from entry 0's rootObj, so the first entry must already be
			// assigned when Awake runs.
			if(i>0) buttonList.Add(UIButton.Clone(buttonList[0].rootObj, "EleButton"+(i+1), Vector3.zero));
			buttonList[i].Init();
			
			//adding event to the button
			GameObject butObj=buttonList[i].rootObj;
			// butObj is declared inside the loop, so each delegate captures its own button object
			// instead of the last one.
			buttonList[i].button.onClick.AddListener(delegate () { OnEleButton(butObj); });
		}
		mainButton.Init();

		rectT.anchoredPosition=new Vector3(0, 0, 0);
	}
	
	// Use this for initialization
	IEnumerator Start(){
		for(int i=0; i<7; i++){
			buttonList[i].imgIcon.sprite = UIMainControl.GetEleIcon(i);
		}
		
		//hide the canvas group
		buttonsObj=canvasButton.gameObject;
		canvasButton.alpha=0;
		
		// Moving 5 to the front and then 4 leaves button 4 first and button 5 second among the
		// siblings.
		buttonList[5].rootObj.transform.SetAsFirstSibling();
		buttonList[4].rootObj.transform.SetAsFirstSibling();
		selectHightlight.SetAsLastSibling(); //highlight last so that it will be drawn at last
		
		selectHightlight.localPosition=new Vector3(0, -9999999, 0);//hide it in the far lands
		
		yield return null;
		yield return null;
		
		buttonsObj.SetActive(false);
		
		// A zero gain refreshes the mana label and glow without showing a message.
		OnMana(0);
	}


	private void OnEnable(){
		GameControl.onManaE+=OnMana;
		EleLogic.onGainElementE+=OnGainElement;

		ResourceManager.onRscChangedE+=OnRscChanged;
	}
	private void OnDisable(){	
		GameControl.onManaE-=OnMana;
		EleLogic.onGainElementE-=OnGainElement;

		ResourceManager.onRscChangedE-=OnRscChanged;
	}
	

	//receive a number as argument stating how much more resource is npw available
	private void OnMana(int gain){
		// A message appears only for a real gain after the game has started, so the zero-gain
		// refreshes from Start and after a boss spawn stay silent.
		if(gain>0 && GameControl.IsGameStarted()){
			UIGameMessage.DisplayMessage("You have received "+gain+" Mana!");
		}
		
		lbMana.text=GameControl.GetTotalMana().ToString();

		OnUpdateSummonGlow();
		
		// Button states are recomputed here only while the panel is open; OnManaButton recomputes
		// them whenever it opens.
		if(showSummonButton) UpdateSummonButton();
	}
	
	private void OnGainElement(int ele){
		string eleName=string.Empty;
		// Any index past 5 leaves the name empty.
		if(ele==0) eleName="Water";
		else if(ele==1) eleName="Fire";
		else if(ele==2) eleName="Nature";
		else if(ele==3) eleName="Earth";
		else if(ele==4) eleName="Light";
		else if(ele==5) eleName="Darkness";
			
		string displayText="You have acquired Level "+EleLogic.GetPlayerElementProgress(ele)+" "+eleName+" Element!";
		
		UIGameMessage.DisplayMessage(displayText);
		
		//update the UI
		for(int i=0; i<buttonList.Count-1; i++){
			buttonList[i].label.text=EleLogic.GetPlayerElementProgress(i).ToString();
		}
		
		UpdateSummonButton();
	}
	
	private void OnRscChanged(List<int> list){
		// The list argument is ignored; only resource 1 is read, for the essence button.
		buttonList[buttonList.Count-1].label.text=ResourceManager.GetResourceValue(1).ToString();
	}
	
		
	public void UpdateSummonButton(){
		
		
		for(int i=0; i<buttonList.Count-1; i++){ //the essnce button is not included
			int value=EleLogic.GetPlayerElementProgress(i);
			
			//we deactivate the non-interactable buttons for element unlock (but not for essence)
			if(value>=3 || (GameControl.GetMana()<=0 && GameControl.GetStartMana()<=0)){ 
				buttonList[i].button.interactable=false;
			}
			else{
				buttonList[i].button.interactable=true;
				buttonList[i].SetActive(true);
			}
			
			buttonList[i].label.text=value.ToString();
		}
		
		buttonList[buttonList.Count-1].label.text=ResourceManager.GetResourceValue(1).ToString();
		// Whether essence can be bought depends only on EleLogic.CanUnlockEssence.
		buttonList[buttonList.Count-1].button.interactable = EleLogic.CanUnlockEssence();
		
		lbMana.text=GameControl.GetTotalMana().ToString();

		OnUpdateSummonGlow();
	}

	public static bool IsOn(){ return instance.showSummonButton; }



	/// <summary>
	/// Each branch reads the state before the toggle, because the flag is flipped only at the end.
	/// </summary>
	public void OnManaButton(){
		if(showSummonButton){
			mainButton.imgHighlight.enabled=false;
			canvasButton.interactable=false;
			canvasButton.blocksRaycasts=false;
			UIMainControl.FadeOut(canvasButton, 0.2f, buttonsObj);
		}
		else{
			mainButton.imgHighlight.enabled=true;
			canvasButton.interactable=true;
			canvasButton.blocksRaycasts=true;
			selectHightlight.localPosition=new Vector3(0, -9999999, 0);
			currentButtonID=-1;
			
			// All seven buttons are shown again before UpdateSummonButton decides which can be
			// pressed.
			for(int i=0; i<buttonList.Count; i++) buttonList[i].SetActive(true);
			UpdateSummonButton();
			
			UIMainControl.FadeIn(canvasButton, 0.2f, buttonsObj);
		}
		
		showSummonButton=!showSummonButton;
	}
	
	
	public void OnUpdateSummonGlow(){
		mainButtonGlow.enabled = (GameControl.GetTotalMana()>0);
		
	}
	
	

	/// <summary>
	/// Example: tapping button 1 sets currentButtonID to 1. Tapping it again clears the highlight
	/// and then unlocks element 1 if start mana is above 0, or otherwise spawns boss 1. Tapping a
	/// different button only moves the highlight.
	/// </summary>
	public void OnEleButton(GameObject butObj, int pointerID=-1){
		if(EleMode.InDevMode()) return;
		
		int butID=GetButtonID(butObj);
		
		if(!buttonList[butID].button.interactable) return;

		if(currentButtonID!=butID){
			SetCurrentButton(butID);
		}
		else{
			ClearCurrentButton();
			
			if(butID==6){
				// At 4 or more essence the cap message is shown; otherwise the prerequisites are
				// not yet met.
				if(!EleLogic.CanUnlockEssence()){
					if(EleLogic.essence>=4) GameControl.DisplayMessage("Max available Pure Essence reached");
					else GameControl.DisplayMessage("Cannot unlock Pure Essence yet.\nMust have a level-3 element or all elements at level-1");
					return;
				}
				if(GameControl.GetMana()<=0) { GameControl.DisplayMessage("Insufficient Mana"); return; }
				EleLogic.GainEssence(1);
				UpdateSummonButton();
			}
			else{
				// Free start mana is spent first, one per unlock. Once none is left, the same
				// button spawns a boss instead.
				if(GameControl.GetStartMana()>0){
					EleLogic.UnlockElement(butID);
					int startMana = GameControl.GetStartMana();
					GameControl.SetStartMana(startMana-1);
					UpdateSummonButton();
				}
				else{
					EleBossManager.SpawnBoss(butID);
					OnMana(0);
				}
			}
		}
	}
	
	/// <summary>
	/// An object that matches no button maps to 0 and acts as the first element button.
	/// </summary>
	private int GetButtonID(GameObject butObj){
		for(int i=0; i<buttonList.Count; i++){
			if(buttonList[i].rootObj==butObj) return i;
		}
		return 0;
	}


    //for the highlighted style
    public void SetCurrentButton(int ID){
            ClearCurrentButton();

            currentButtonID = ID;

            // The highlight is a sibling of the buttons (see Start), so copying localPosition lays
            // it over the chosen button.
            selectHightlight.localPosition=buttonList[ID].rectT.localPosition;
    }
    public void ClearCurrentButton(){
            if(currentButtonID==-1) return;

            currentButtonID = -1;
            selectHightlight.localPosition=new Vector3(0, -9999999, 0);
    }
	
	
	public static void HideSummonButton(){
		// Closing goes through OnManaButton so the fade and the flag stay in step; it does nothing
		// when the panel is already closed.
		if(!instance.showSummonButton) return;
		
		instance.OnManaButton();
	}
	
	
	public void OnGainElementButton(){
		GameControl.DisplayMessage("All elements has gain 1 level");
		// Raises each of the six elements by one level; the essence slot is skipped.
		for(int i=0; i<6; i++){
			EleLogic.GainElement(i);
		}
	}

}


}
