/*
 * Keeps the heads-up display in step with the game. Events for life, resources, a new wave,
 * spawning being enabled and a save being loaded each refresh their own labels. Update polls the
 * wave countdown and the interest timer every frame. A coroutine started in Start eases the shown
 * score toward EleScoreManager's value. The spawn, fast-forward, pause and wave-info buttons call
 * into SpawnManager, Time.timeScale and other panels, and a static instance lets other scripts
 * cancel fast-forward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using TDTK;
using EleTD;

namespace ELETD_UI{

public class UIHUD: MonoBehaviour{
	
	/// <summary>
	/// Only the first entry is ever filled, by OnResourceChanged.
	/// </summary>
	public List<Text> lbRscList=new List<Text>();
	
	public Text lbLife;

	public Text lbWave;
	
	public Slider interestSlider;
	public Text lbInterestTimer;
	
	public Text lbScore;
	
	public Image lbTimerScreen;
	public Text lbTimer;
	
	public UIButton butSpawn;
	public UIButton butFF;
	
	public UIButton butSpawnInfo;
	
	public Text lbGameMode;
	
	
	private GameObject thisObj;
	private RectTransform rectT;
	private CanvasGroup canvasGroup;
	
	private static UIHUD instance;
	
	private void Awake(){
		instance=this;
	
		thisObj=gameObject;
		rectT=thisObj.GetComponent<RectTransform>();
		
		canvasGroup=thisObj.GetComponent<CanvasGroup>();
		if(canvasGroup==null) canvasGroup=thisObj.AddComponent<CanvasGroup>();
		
		rectT.anchoredPosition=new Vector3(0, 0, 0);
	}
	
	private void Start(){
		//disable the timer countdown
		lbTimerScreen.enabled=false;
		lbTimer.text=string.Empty;
		
		
		butSpawn.Init();
		butFF.Init();
		butSpawnInfo.Init();
		
		// Only the third callback slot gets a handler.
		butSpawnInfo.SetCallback(null, null, OnSpawnInfoButton, null);

		// Primes every label at start, showing wave 1 before any event arrives.
		OnLife();
		OnNewWave(1);
		OnResourceChanged(new List<int>{0,0});

		OnEnableSpawn();
		
		lbGameMode.text="GameMode: "+EleMode.GetMode();
		
		StartCoroutine(ScoreLerping());
	}

	private void OnEnable(){
		GameControl.onLifeE+=OnLife;
		SpawnManager.onNewWaveE+=OnNewWave;
		SpawnManager.onEnableSpawnE+=OnEnableSpawn;

		ResourceManager.onRscChangedE+=OnResourceChanged;
		
		EleSave.onLoadE+=OnLoad;
	}
	
	private void OnDisable(){
		GameControl.onLifeE-=OnLife;
		SpawnManager.onNewWaveE-=OnNewWave;
		SpawnManager.onEnableSpawnE-=OnEnableSpawn;
		
		ResourceManager.onRscChangedE-=OnResourceChanged;

		EleSave.onLoadE-=OnLoad;
	}
		
	private void OnLoad(){
		OnLife();
		OnResourceChanged(null);
		// The current wave ID is offset by one here, and OnNewWave subtracts one again before
		// querying EleSpawnInfo.
		OnNewWave(SpawnManager.GetCurrentWaveID()+1);
	}
	
	private void OnLife(int changedvalue=0){
		lbLife.text=GameControl.GetPlayerLife().ToString();
	}
	private void OnResourceChanged(List<int> valueChangedList=null){
		
		List<Rsc> rscList=ResourceManager.GetResourceList();
		// The argument is ignored, so the null passed from OnLoad works; only the first resource
		// is shown.
		lbRscList[0].text=rscList[0].value.ToString();
		
	}
	
	private void OnNewWave(int waveID){
		string waveType = EleSpawnInfo.GetWaveType(waveID-1);
		_EleCreepSpecial ability = EleSpawnInfo.GetWaveAbility(waveID-1);

		// An ability other than None is added on a second line in parentheses.
		if(ability!=_EleCreepSpecial.None) waveType+="\n("+ability+")";
		    
		butSpawnInfo.label.text = waveID.ToString();
		butSpawnInfo.labelAlt.text = waveType;


		butSpawnInfo.imgRoot.sprite = UIMainControl.GetCreepIcon(EleSpawnInfo.GetWaveTypeIndex(waveID-1));
		butSpawnInfo.imgIcon.sprite = UIMainControl.GetCAbilityIcon((int)ability);

		// An image whose lookup returned no sprite is hidden, so Unity does not draw it as a blank
		// white box.
		butSpawnInfo.imgRoot.enabled  = butSpawnInfo.imgRoot.sprite!=null;
		butSpawnInfo.imgIcon.enabled  = butSpawnInfo.imgIcon.sprite!=null;

		// Once the game has started, a new wave hides the spawn button until onEnableSpawnE shows
		// it again.
		if(GameControl.IsGameStarted()) butSpawn.SetActive(false);
	}
	
	private void OnEnableSpawn(){
		// In rush mode the spawn button is never shown.
		if(EleMode.InRushMode()) return;
		butSpawn.SetActive(true);
	}
	
	
	
	
	public void OnSpawnButton(){
		butSpawn.SetActive(false);
		SpawnManager.Spawn();
	}
	public void OnFFButton(){
		butFF.Init();
		
		// A time scale of exactly 1 becomes 2.5, and any other value returns to 1; the icon marks
		// that fast-forward is on.
		if(Time.timeScale==1){
			butFF.imgIcon.enabled=true;
			Time.timeScale=2.5f;
		}
		else{
			butFF.imgIcon.enabled=false;
			Time.timeScale=1;
		}
	}
	public static void CancelFastForward(){
		instance.butFF.imgIcon.enabled=false;
		Time.timeScale=1;
	}
	
	
	public void OnPauseMenuButton(){
		UIMainControl.PauseGame();
	}
	
	
	
	public void OnSpawnInfoButton(GameObject butObj, int pointerID=-1){
		UIWaveDisplay.Show();
	}
	
	
	
	private void Update(){
		
		float time=SpawnManager.GetTimeUntilNextWave();
		lbTimer.text= time<=0 ? string.Empty : "Next Wave in "+time.ToString("f1")+"s";
		// The countdown backdrop is switched only when its state differs from whether time
		// remains.
		if(lbTimerScreen.enabled && time<=0){
			lbTimerScreen.enabled=false;
		}
		else if(!lbTimerScreen.enabled && time>0){
			lbTimerScreen.enabled=true;
		}
		
		
		float interestTimer=GameControl.GetInterestTimer();
		// Example: a timer of 3 with a duration of 10 sets the slider to 0.7.
		interestSlider.value=1f-interestTimer/GameControl.GetInterestDuration();
		
		lbScore.text="Score: "+score;
	}
	
	
	
	/// <summary>
	/// Stored as a float but always holds whole numbers, because ScoreLerping rounds each step.
	/// </summary>
	private float score=0;
	
	private IEnumerator ScoreLerping(){
		
		yield return null;
		
		float minUpdateSpeed=0.05f;
		float updateSpeed=0;
		while(true){
			int scoreTgt=EleScoreManager.GetScore();
			if(score!=scoreTgt){
				// The fraction is at least 0.05. It becomes 1/gap once the gap is 20 or less, so
				// the last steps move exactly one point per frame. Example: 0 toward 1000 moves to
				// 50 on the first frame, and a gap of 1 is closed in one frame.
				updateSpeed=Mathf.Max(minUpdateSpeed, Mathf.Abs(1f/(scoreTgt-score)));  //minimum speec
				score=(int)Mathf.Round( Mathf.Lerp(score, scoreTgt, updateSpeed) );          
			}
			yield return null;
		}
	}
}

}
