/*
 * Shows an end-of-level panel that starts invisible and inactive. Show freezes game time, fills
 * the title and score labels, and fades the panel in. Each button sets the time scale back to 1
 * before asking GameControl to load a scene, because Time.timeScale is global and survives scene
 * loads. FormatScore inserts a comma between each group of three digits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using TDTK;
using EleTD;
using ELETD_UI;

namespace ELETD_UI{

public class UIGameOverMenu : MonoBehaviour{
	public Text txtTitle;
	
	public Text lbScore;
	public Text lbNetworth;
	public Text lbSpeed;
	public Text lbBossBonus;
	public Text lbTotalScore;
	
	private GameObject thisObj;
	private RectTransform rectT;
	
	private CanvasGroup canvasGroup;
	
	private static UIGameOverMenu instance;


	public static bool isOn=true;


	public void Awake(){
		instance=this;
		
		thisObj=gameObject;
		rectT=thisObj.GetComponent<RectTransform>();

		canvasGroup=thisObj.GetComponent<CanvasGroup>();
		if(canvasGroup==null) canvasGroup=thisObj.AddComponent<CanvasGroup>();
		canvasGroup.alpha=0;
		thisObj.SetActive(false);
		
		rectT.anchoredPosition=new Vector3(0, 0, 0);
	}

	public void OnContinueButton(){
		Time.timeScale=1;
		
		GameControl.LoadNextScene();
	}
	public void OnRestartButton(){
		Time.timeScale=1;
		GameControl.RestartScene();
	}
	public void OnMainMenuButton(){
		Time.timeScale=1;
		GameControl.LoadMainMenu();
	}
	
	
	public void UpdateDisplay(bool playerWon){

		GameScore score=GameControl.GetGameScore();
		
		if(playerWon) txtTitle.text="Level Cleared!";
		else{ 
			txtTitle.text="Game Over!";
		}

		
		// The headline score comes from EleScoreManager, while the total comes from GameControl's
		// GameScore.
		string scoreText=FormatScore(EleScoreManager.GetScore());
		string totalScoreText=FormatScore(score.totalScore);

		lbScore.text="Your score: "+scoreText;
		
		lbNetworth.text="Networth Bonus: +"+score.worthBonus;
		lbSpeed.text="Speed Multiplier: x"+score.speedMul.ToString("f1");
		lbBossBonus.text="Bonus Wave: "+score.bossBonus;
		lbTotalScore.text="Total Score: "+totalScoreText;
		
		isOn=true;
		thisObj.SetActive(isOn);
	}

	/// <summary>
	/// Splits the score into groups of three digits: the leading group is unpadded and later groups
	/// are zero-padded. Example: 1234005 gives millions=1, thousands=234 and a remainder of 5, which
	/// formats as "1,234,005". 1000000005 gives billions=1, millions=0 and thousands=0, which formats
	/// as "1,000,000,005". A negative score passes no branch and prints plainly.
	/// </summary>
	private string FormatScore(int score){
		int billions=0;
		int millions=0;
		int thousands=0;
		if(score>=1000000000){ billions=score/1000000000;  score=score%1000000000; }
		if(score>=1000000){ millions=score/1000000;  score=score%1000000; }
		if(score>=1000){ thousands=score/1000;  score=score%1000; }
		
		string s=string.Empty;
		if(billions>0) s+=billions+",";
		if(billions>0) s+=millions.ToString("000")+",";
		else if(millions>0) s+=millions+",";
		if(billions>0 || millions>0) s+=thousands.ToString("000")+",";
		else if(thousands>0) s+=thousands+",";
		s+=(billions>0 || millions>0 || thousands>0) ? score.ToString("000") : score.ToString();
		return s;
	}
	
	
	
	public static void Show(bool playerWon){ instance._Show(playerWon); }
	public void _Show(bool playerWon){
		// Pauses the game; the three buttons undo this before changing scenes.
		Time.timeScale=0;
		
		UpdateDisplay(playerWon);
		UIMainControl.FadeIn(canvasGroup, 0.25f, thisObj);
	}
	
	public static void Hide(){ instance._Hide(); }
	public void _Hide(){ 
		UIMainControl.FadeOut(canvasGroup, 0.25f, thisObj);
	}
	private IEnumerator DelayHide(){
		yield return new WaitForSeconds(0.25f);
		rectT.localPosition=new Vector3(-5000, -5000, 0);
	}
}

}
