/*
 * Runs the settings panel as a single instance set in Awake. Awake wires each button and slider to
 * its handler, then hides the panel. Start syncs the audio toggles and sliders with AudioManager.
 * _Show refreshes the score and name labels before fading in. Escape returns via UIM_Main.OnPlay,
 * except while the name input is open.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

using TDTK;

namespace ELETD_UI{
	public class UIM_Setting : MonoBehaviour {

		public UIButton buttonScore;
		public UIButton buttonName;
		public UIButton buttonTutorial;
		
		public UIButton buttonMusic;
		public UIButton buttonSFX;
		
		public Slider sliderMusic;
		public Slider sliderSFX;
		
		public CanvasGroup cgMusic;
		public CanvasGroup cgSFX;


		private GameObject thisObj;
		private RectTransform rectT;

		private CanvasGroup canvasGroup;
		
		/// <summary>
		/// Set in Awake; the static Show, Hide, UpdateName and EndEditingName all reach the panel
		/// through it.
		/// </summary>
		private static UIM_Setting instance;
		
		/// <summary>
		/// Seconds left to show the tutorial-reset notice; above zero means ResetTutorialTimer is
		/// still counting down.
		/// </summary>
		private float resetTimer=0;
		
		/// <summary>
		/// True from OnNameButton until EndEditingName, so Escape while typing a name does not
		/// leave the settings.
		/// </summary>
		private bool editingName=false;

		public void Awake(){
			instance=this;
			
			thisObj=gameObject;
			rectT=thisObj.GetComponent<RectTransform>();
			
			canvasGroup=thisObj.GetComponent<CanvasGroup>();
			if(canvasGroup==null) canvasGroup=thisObj.AddComponent<CanvasGroup>();
			
			buttonScore.Init();
			buttonScore.SetCallback(null, null, OnScoreButton, null);

			buttonName.Init();
			buttonName.SetCallback(null, null, OnNameButton, null);
			
			buttonTutorial.Init();
			buttonTutorial.SetCallback(null, null, OnTutorialButton, null);
			// The alternate label is the reset notice, shown only while ResetTutorialTimer runs.
			buttonTutorial.labelAlt.gameObject.SetActive(false);
			
			buttonMusic.Init();
			buttonSFX.Init();
			
			buttonMusic.SetCallback(null, null, OnMusicButton, null);
			buttonSFX.SetCallback(null, null, OnSFXButton, null);
			
			sliderMusic.onValueChanged.AddListener(delegate {MusicValueChangeCheck();});
			sliderSFX.onValueChanged.AddListener(delegate {SFXValueChangeCheck();});
			
			// The inspector values are replaced by each slider's own CanvasGroup, added if absent,
			// so the toggle updates can hide the slider itself.
			cgMusic=sliderMusic.gameObject.GetComponent<CanvasGroup>();
			if(cgMusic==null) cgMusic=sliderMusic.gameObject.AddComponent<CanvasGroup>();
			cgSFX=sliderSFX.gameObject.GetComponent<CanvasGroup>();
			if(cgSFX==null) cgSFX=sliderSFX.gameObject.AddComponent<CanvasGroup>();
			
			// Starts invisible and inactive at the anchored origin; _Show fades it in.
			canvasGroup.alpha=0;
			thisObj.SetActive(false);
			rectT.anchoredPosition=new Vector3(0,0,0);
		}
		
		public void Start(){
			UpdateMusicButton(AudioManager.GetMusic());
			UpdateSFXButton(AudioManager.GetSFX());
			
			sliderMusic.value=AudioManager.GetMusicVolume();
			sliderSFX.value=AudioManager.GetSFXVolume();	
		}
		
		
		
		private void Update(){
			//return to main menu upon escape in setting menu
			if(editingName) return;
			
			// Android tests the key while it is held, other platforms only on the frame it goes
			// down.
			if(Application.platform==RuntimePlatform.Android){
				if(Input.GetKey(KeyCode.Escape)) { UIM_Main.OnPlay(); return; }
			}
			else{
				if(Input.GetKeyDown(KeyCode.Escape)) { UIM_Main.OnPlay(); return; }
			}
		}
		
		
		
		public void OnScoreButton(GameObject butObj, int pointerID){
			EleTD.EleLeaderBoard.enableSubmission=!EleTD.EleLeaderBoard.enableSubmission;
			UpdateSubmitScore(EleTD.EleLeaderBoard.enableSubmission);
		}
		public void UpdateSubmitScore(bool submitScore){
			buttonScore.label.text=(submitScore ? "Enable" : "Disable");
			buttonScore.imgHighlight.enabled=(submitScore ? true : false);
		}
		
		public void OnNameButton(GameObject butObj, int pointerID){
			editingName=true;
			UIM_NameInput.Show();
		}
		/// <summary>
		/// Every press writes the flag. A press during the countdown only refills the timer to 3.5
		/// s, so pressing at 0 s and again at 2 s hides the notice at about 5.5 s.
		/// </summary>
		public void OnTutorialButton(GameObject butObj, int pointerID){
			PlayerPrefs.SetInt("EleTutorial", 1);
			if(resetTimer<=0) StartCoroutine(ResetTutorialTimer());
			else resetTimer=3.5f;
		}
		private IEnumerator ResetTutorialTimer(){
			resetTimer=3.5f;
			buttonTutorial.labelAlt.gameObject.SetActive(true);
			while(resetTimer>0){
				resetTimer-=Time.deltaTime;
				yield return null;
			}
			buttonTutorial.labelAlt.gameObject.SetActive(false);
		}

		public void OnMusicButton(GameObject butObj, int pointerID){
			bool musicOn=AudioManager.GetMusic();
			musicOn=!musicOn;
			AudioManager.SetMusic(musicOn);  
			UpdateMusicButton(musicOn);
		}
		public void OnSFXButton(GameObject butObj, int pointerID){
			bool sfxOn=AudioManager.GetSFX();
			sfxOn=!sfxOn;
			AudioManager.SetSFX(sfxOn);
			UpdateSFXButton(sfxOn);
		}
		
		/// <summary>
		/// Assigning the sliders in Start also fires these when the value changes, writing the
		/// stored volume back.
		/// </summary>
		public void MusicValueChangeCheck(){
		    AudioManager.SetMusicVolume(sliderMusic.value);
		}
		public void SFXValueChangeCheck(){
		    AudioManager.SetSFXVolume(sliderSFX.value);
		}

		/// <summary>
		/// Off hides the volume slider and blocks input to it through its CanvasGroup; On restores
		/// both.
		/// </summary>
		public void UpdateMusicButton(bool flag){
			buttonMusic.label.text=(flag ? "On" : "Off");
			buttonMusic.imgHighlight.enabled=(flag ? true : false);

		    cgMusic.interactable=flag;
		    cgMusic.alpha=(flag ? 1 : 0);
		}

		public void UpdateSFXButton(bool flag){
			buttonSFX.label.text=(flag ? "On" : "Off");
			buttonSFX.imgHighlight.enabled=(flag ? true : false);
			
		    cgSFX.interactable=flag;
		    cgSFX.alpha=(flag ? 1 : 0);
		}



		public static void EndEditingName(){
			instance.editingName=false;
		}
		public static void UpdateName(){
			instance.buttonName.labelAlt.text=EleTD.EleLeaderBoard.playerName;
		}


		public static void Show(){ instance._Show(); }
	 	public void _Show(){
			UpdateSubmitScore(EleTD.EleLeaderBoard.enableSubmission);
			UpdateName();
			UIMainControl.FadeIn(canvasGroup, 0.25f, thisObj);
		}
	
		public static void Hide(){ instance._Hide(); }
	 	public void _Hide(){
			UIMainControl.FadeOut(canvasGroup, 0.25f, thisObj);
		}
	}
}
