/*
 * Plays levels through commands and checks waves and the spawn button, rush mode, lives, interest,
 * damage rules, creep traits, mana, elements and bosses, scoring, pause and fast forward, save and
 * resume, game over with leaderboard submission, local high scores, the tutorial and the tower
 * test tool. Each wait advances simulated time, and SetCurrentWaveID chooses the wave the next
 * spawn sends. Unit.onDamagedE handlers record hits and are removed in finally, so later cases see
 * no stray handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using TDTK;
using EleTD;
using ELETD_UI;
using static Game;

public class PlayTests {
	/// <summary>
	/// Deals 1e6 damage to every live creep, then runs one frame so the game processes the deaths
	/// before any check.
	/// </summary>
	static void KillAll(){ foreach(UnitCreep c in Creeps()) c.ApplyDamage(1e6f); Engine.Frame(); }

	[Fact] public void SpawnButtonStartsAWaveAndTheCountdownCallsTheNext(){
		NewGame();
		Do("press butSpawn");
		// Wave IDs count from 0; after 14.6 s all 30 creeps are out, and 15 s later the countdown
		// has called wave ID 1 on its own.
		Assert.Equal(0, SpawnManager.GetCurrentWaveID());
		Assert.False(Active("butSpawn"));
		Do("wait 14.6");
		Assert.Equal(30, Creeps().Count);
		Assert.True(Active("butSpawn"));
		Assert.StartsWith("Next Wave in", Text("lbTimer"));
		Do("wait 15");
		Assert.Equal(1, SpawnManager.GetCurrentWaveID());
	}

	[Fact] public void RushModeCallsTheNextWaveAtOnceAndHidesTheSpawnButton(){
		NewGame("press buttonExpress", "press buttonNext", "wait 0.5", "press buttonRush", "press buttonPrev");
		Do("press butSpawn", "wait 14.6");
		// In rush mode, wave 1 has already been called by 14.6 s, and the spawn button stays
		// hidden.
		Assert.Equal(1, SpawnManager.GetCurrentWaveID());
		Assert.False(Active("butSpawn"));
	}

	[Fact] public void ACreepAtThePathsEndCostsALifeAndLoopsBack(){
		NewGame();
		Do("press butSpawn", "wait 39.5");
		// After 39.5 s one creep has reached the end, so life drops by one to 49.
		Assert.Equal(49, GameControl.GetPlayerLife());
		Assert.Equal("49", Text("lbLife"));
		// The creep with the lowest instanceID must be at x < −15 and z > 10 after looping back.
		Vector3 first=Creeps().OrderBy(c=>c.instanceID).First().thisT.position;
		Assert.True(first.x<-15 && first.z>10, first.ToString());
	}

	[Fact] public void InterestPaysAShareOfTheGoldEachPeriod(){
		NewGame();
		Do("press butSpawn", "wait 14.9");
		// The interest payout falls between 14.9 s and 15.1 s: 5 gold, which is 2% of 250.
		Assert.Equal(250, Gold());
		Do("wait 0.2");
		Assert.Equal(255, Gold());
	}

	[Fact] public void DamageIsScaledByTheArmourTable(){
		NewGame("press buttonNext", "wait 0.5", "press buttonGod");
		Build("0.75 7.5", "Darkness");
		// Wave 13 is chosen so that the table gives ×2 damage for this Darkness tower against that
		// wave's creeps.
		SpawnManager.SetCurrentWaveID(13);
		UnitTower tower=Towers().Single();
		var hits=new List<float>();
		Unit.DamagedHandler record=u=>hits.Add(u.fullHP-u.HP);
		Unit.onDamagedE+=record;
		try{ Do("press butSpawn"); Until(()=>hits.Count>0); }
		finally{ Unit.onDamagedE-=record; }
		// The first hit, measured as fullHP − HP of the hit unit, must equal twice the tower's
		// damage to 3 decimals.
		Assert.Equal(tower.GetDamage()*2, hits[0], 3);
	}

	[Fact] public void ALightTowerHitsHarderInARowOnTheSameCreep(){
		NewGame("press buttonNext", "wait 0.5", "press buttonInsane", "press buttonGod");
		Build("0.75 7.5", "Light");
		SpawnManager.SetCurrentWaveID(29);
		var hp=new Dictionary<Unit, float>(); var hits=new List<(Unit, float)>();
		// Each hit is the drop from the unit's last recorded HP, or from fullHP on that unit's
		// first hit.
		Unit.DamagedHandler record=u=>{ float before=hp.TryGetValue(u, out float h) ? h : u.fullHP; hits.Add((u, before-u.HP)); hp[u]=u.HP; };
		Unit.onDamagedE+=record;
		try{ Do("press butSpawn"); Until(()=>hits.Count>=3); }
		finally{ Unit.onDamagedE-=record; }
		// The first and third hits must land on the same creep, and the third must do more damage.
		Assert.Equal(hits[0].Item1, hits[2].Item1);
		Assert.True(hits[2].Item2>hits[0].Item2, hits[0].Item2+" then "+hits[2].Item2);
	}

	[Fact] public void FastCreepsSpeedUpAfterThreeSeconds(){
		NewGame("press buttonExpress");
		SpawnManager.SetCurrentWaveID(4);
		Do("press butSpawn", "wait 0.1");
		UnitCreep creep=Creeps().Single();
		Assert.True(creep.fast);
		float speed=creep.GetMoveSpeed();
		Do("wait 3");
		// After 3 more seconds, the fast creep moves 2.5 times as fast.
		Assert.Equal(speed*2.5f, creep.GetMoveSpeed(), 3);
	}

	[Fact] public void AReusedRegenCreepHealsAgain(){
		NewGame("press buttonExpress");
		SpawnManager.SetCurrentWaveID(8);
		Do("press butSpawn", "wait 0.1");
		UnitCreep creep=Creeps().Single();
		Assert.True(creep.regen);
		// On its first run the creep is set to 1 HP twice over 44 s and then killed, so the next
		// spawn of wave 8 can reuse it.
		creep.HP=1; Do("wait 42"); creep.HP=1; Do("wait 2");
		KillAll(); Do("wait 2");
		SpawnManager.SetCurrentWaveID(8);
		Do("press butSpawn", "wait 0.1");
		// Assert.Same requires the spawned creep to be the very object killed before.
		Assert.Same(creep, Creeps().Single());
		creep.HP=1; Do("wait 1.1");
		Assert.True(creep.HP>1, "a reused regen creep heals");
	}

	[Fact] public void ManaSummonsAnElementBossWhoseDeathGrantsTheElement(){
		NewGame();
		Do("press mainButton", "press EleButton1", "press mainButton", "wait 0.3", "press mainButton", "press EleButton1");
		// Closing the element menu dropped the earlier press, so one press after reopening grants
		// nothing; the next press completes the pair.
		Assert.Equal(0, EleLogic.GetPlayerElementProgress(0));
		Do("press EleButton1");
		SpawnManager.SetCurrentWaveID(1);
		Do("press butSpawn");
		// The spawn gives 1 mana, which the two EleButton2 presses spend to summon a boss with
		// 1000 HP.
		Assert.Equal(1, GameControl.GetMana());
		Do("press EleButton2", "press EleButton2");
		UnitCreep boss=EleBossManager.GetActiveBoss();
		Assert.Equal(1, boss.isEleBoss);
		Assert.Equal(1000f, boss.fullHP);
		Assert.Equal(0, GameControl.GetMana());
		boss.ApplyDamage(1e6f);
		// Killing the boss grants its element and clears the active boss.
		Assert.Equal(1, EleLogic.GetPlayerElementProgress(1));
		Assert.Null(EleBossManager.GetActiveBoss());
	}

	[Fact] public void ManaBuysPureEssenceOnceEveryElementIsUnlocked(){
		NewGame("press buttonExpress");
		for(int i=0; i<6; i++) EleLogic.GainElement(i);
		GameControl.GainMana(1);
		Do("press mainButton", "press EleButton7", "press EleButton7");
		Assert.Equal(1, ResourceManager.GetResourceValue(1));
		// With all six elements unlocked, one mana buys pure essence: resource 1 becomes 1 and
		// essence becomes 3.
		Assert.Equal(3, EleLogic.essence);
		Assert.Equal(0, GameControl.GetMana());
	}

	[Fact] public void RandomModePicksTheStartElements(){
		NewGame("press buttonExpress", "press buttonNext", "wait 0.5", "press buttonRandom", "press buttonPrev");
		// Before the first frame the start mana is still 2; one second in, random mode has spent
		// it on two elements.
		Assert.Equal(2, GameControl.GetStartMana());
		Do("wait 1");
		Assert.Equal(0, GameControl.GetStartMana());
		Assert.Equal(2, EleLogic.playerElementList.Sum());
	}

	[Fact] public void KillsAndACleanFastWaveAddToTheScore(){
		NewGame();
		Do("press butSpawn", "wait 14.6");
		KillAll();
		// 30 kills at 6 points each plus the clean-wave bonus: 180 + 339 = 519.
		Assert.Equal(30*6+339, EleScoreManager.GetScore());
		Assert.StartsWith("Wave 1 cleared! Bonus: +339", Text("UIScoreDisplay/lbScore"));
	}

	[Fact] public void ClearingExpresssLastWaveEndsTheLevelWithTheFinalBonusOnce(){
		NewGame("press buttonExpress", "press buttonNext", "wait 0.5", "press buttonRush", "press buttonPrev");
		SpawnManager.SetCurrentWaveID(27);
		Do("press butSpawn", "wait 29.1");
		// Kills only the creeps with wave ID 29, so the label reports that wave cleared while
		// later creeps stay alive.
		foreach(UnitCreep c in Creeps().Where(c=>c.waveID==29)) c.ApplyDamage(1e6f);
		Engine.Frame();
		Assert.StartsWith("Wave 29 cleared! Bonus: +", Text("UIScoreDisplay/lbScore"));
		Assert.Contains("\n960 x", Text("UIScoreDisplay/lbScore"));
		// Each remaining creep adds 33 on death, so before is the expected score once all of them
		// die, without the final bonus.
		int before=EleScoreManager.GetScore()+33*Creeps().Count;
		KillAll();
		string shown=Text("UIScoreDisplay/lbScore");
		Assert.StartsWith("Wave 30 cleared! Bonus: +", shown);
		Assert.Equal("Level Cleared!", Text("txtTitle"));
		GameScore score=GameControl.GetGameScore();
		// The final bonus is read from the label, between + and the line break, and must have been
		// added exactly once.
		Assert.Equal(before+int.Parse(shown.Split('+')[1].Split('\n')[0]), score.score);
		Assert.Equal("Networth Bonus: +"+Mathf.Round(Gold()*0.5f), Text("lbNetworth"));
		Assert.True(score.speedMul>1);
		// The total is round((score + networth bonus) × speed multiplier), where the networth
		// bonus is half the gold, rounded.
		Assert.Equal(Mathf.Round((score.score+score.worthBonus)*score.speedMul), score.totalScore);
	}

	[Fact] public void PauseStopsTimeAndFastForwardSpeedsItUp(){
		NewGame();
		Do("press butFF");
		Assert.Equal(2.5f, Time.timeScale);
		Do("press butFF");
		Assert.Equal(1f, Time.timeScale);
		Do("press butSpawn", "press butFF", "key Escape");
		Assert.True(UIPauseMenu.IsActive());
		// Opening the pause menu sets timeScale to 0, even right after fast forward was turned on;
		// Resume then restores 1, not 2.5.
		Assert.Equal(0f, Time.timeScale);
		Vector3 pos=Creeps()[0].thisT.position;
		Do("wait 1");
		Assert.Equal(pos, Creeps()[0].thisT.position);
		Do("press buttonResume", "wait 0.3");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(UIPauseMenu.IsActive());
	}

	[Fact] public void AClearedWaveSavesTheGameAndResumeReopensItsModeAndMap(){
		Menu();
		// With no save yet, Resume is not interactable.
		Assert.False(Find<Button>("buttonResume").interactable);
		Do("type nameField Alice", "press buttonConfirm", "press buttonExpress", "press buttonNextMap", "press buttonNext", "wait 0.5", "press buttonRandom", "press buttonStart", "wait 1.5");
		Build("-15 0.75", "Arrow");
		Do("press butSpawn", "wait 17.5");
		// Set before the wave clear, so the save written when the wave clears must carry essence
		// 3.
		EleLogic.essence=3;
		KillAll();
		int gold=Gold(), score=EleScoreManager.GetScore();
		List<int> elements=EleLogic.playerElementList.ToList();
		Assert.Equal(2, elements.Sum());
		for(int i=0; i<2; i++){
			// The first round returns through the pause menu and the second relaunches with the
			// prefs kept; both must resume the same Express level, state and Arrow tower, with the
			// next wave counting down.
			if(i==0) Do("press butPause", "press UIPauseMenu/buttonMainMenu", "wait 1");
			else Menu(keepPrefs: true);
			Do("press buttonResume", "wait 2.5");
			Assert.Equal(2, Application.loadedLevel);
			Assert.True(EleMode.InExpressMode());
			Assert.Equal(0, SpawnManager.GetCurrentWaveID());
			Assert.Equal(gold, Gold());
			Assert.Equal(score, EleScoreManager.GetScore());
			Assert.Equal(elements, EleLogic.playerElementList);
			Assert.Equal(3, EleLogic.essence);
			Assert.Equal(_TowerType.Arrow, Towers().Single().type);
			Assert.True(SpawnManager.GetTimeUntilNextWave()>0);
		}
	}

	[Fact] public void GameOverClearsTheSaveRecordsTheScoreAndSubmitsIt(){
		var server=new Stubs.LeaderboardServer(0).Start();
		try{
			Environment.SetEnvironmentVariable("ELETD_HOST_MAP", "www.leaderboard.example=127.0.0.1:"+server.Port);
			NewGame();
			Do("press butSpawn", "wait 14.6");
			KillAll();
			Assert.True(EleSave.IsSaveExist());
			EleScoreManager.SetScore(1005020);
			// With a large score set and one life left, the next creep to reach the end ends the
			// game.
			GameControl.SetPlayerLife(1);
			Do("press butSpawn", "wait 40");
			Assert.Equal("Game Over!", Text("txtTitle"));
			Assert.Equal("Your score: 1,005,020", Text("UIGameOverMenu/lbScore"));
			Assert.False(EleSave.IsSaveExist());
			EleLeaderBoard.Entry entry=EleLeaderBoard.GetLocalList().Single();
			// Mode 0 is Classic, matching the Classic list used by the high score case below.
			Assert.Equal(("Alice", 1005020, 3, 0), (entry.name, entry.score, entry.wave, entry.mode));
			Do("press buttonContinue", "wait 1.5");
			Assert.Equal(2, Application.loadedLevel);
			// The submission reply comes over the network, so frames run until the global Classic
			// list fills.
			Assert.True(Until(()=>EleLeaderBoard.globalClassicList.Count>0));
			Do("press butPause", "press UIPauseMenu/buttonMainMenu", "wait 1", "press UIM_Main/buttonScore", "wait 0.3");
			Assert.Equal("Global High Score - Classic Mode", Text("lbTitle"));
			Assert.Equal(("Alice", "1005020", "3", "Normal"), (Text("item1/TextName"), Text("item1/TextScore"), Text("item1/TextWave"), Text("item1/TextDiff")));
		}
		finally{ server.Stop(); Environment.SetEnvironmentVariable("ELETD_HOST_MAP", null); }
	}

	[Fact] public void LocalHighScoresAreKeptAndShownPerMode(){
		Menu();
		// One entry goes into the Classic list at wave 12 and the other into Express with 65 s;
		// the relaunch shows that both were saved.
		EleLeaderBoard.InsertToLocalList(new EleLeaderBoard.Entry{ name="Bob", mode=0, score=900, wave=12 });
		EleLeaderBoard.InsertToLocalList(new EleLeaderBoard.Entry{ name="Cy", mode=1, score=700, duration=65 });
		Menu(keepPrefs: true);
		Do("press UIM_Main/buttonScore", "wait 0.3", "press buttonMode");
		Assert.Equal("Personal High Score - Classic Mode", Text("lbTitle"));
		Assert.Equal(("Bob", "900", "12"), (Text("item1/TextName"), Text("item1/TextScore"), Text("item1/TextWave")));
		Assert.False(Active("item2"));
		Do("press UIM_Score/buttonExpress");
		// Express shows the time in the wave column, so 65 s appears as 1:05.
		Assert.Equal(("Cy", "1:05"), (Text("item1/TextName"), Text("item1/TextWave")));
	}

	[Fact] public void TutorialPagesStepAndCloseForGood(){
		NewGame();
		Assert.Equal("Page - 1/3", Text("labelPage"));
		Assert.False(Active("UITutorial/buttonPrev"));
		Do("press UITutorial/buttonNext", "press UITutorial/buttonNext");
		Assert.Equal("Page - 3/3", Text("labelPage"));
		Assert.True(Active("Page3") && !Active("Page1"));
		Assert.False(Active("UITutorial/buttonNext"));
		Do("press buttonPrev");
		Assert.Equal("Page - 2/3", Text("labelPage"));
		Do("press UITutorial/buttonNext", "press buttonClose", "wait 0.3");
		Assert.False(Active("UITutorial"));
		// Returns to the menu and starts a new game on the default map, which is level 1; the
		// tutorial stays closed.
		Do("press butPause", "press UIPauseMenu/buttonMainMenu", "wait 1", "press buttonNext", "wait 0.5", "press buttonStart", "wait 1.5");
		Assert.Equal(1, Application.loadedLevel);
		Assert.False(Active("UITutorial"));
	}

	[Fact] public void TowerTestToolBuildsTheChosenTowerOnEverySpot(){
		Reset();
		// Loads scene 4 directly and presses the button labelled < twice.
		Do("load 4", "gui <", "gui <");
		// Presses the button labelled with the tower type one below the highest enum value.
		Do("gui "+(_TowerType)((int)Enum.GetValues(typeof(_TowerType)).Cast<_TowerType>().Max()-1));
		var built=Engine.AllObjects().Where(o=>o.activeInHierarchy).Select(o=>o.GetComponent<UnitTower>()).Where(t=>t!=null).ToList();
		Assert.Equal(4, built.Count);
		Assert.All(built, t=>Assert.Equal(Enum.GetValues(typeof(_TowerType)).Cast<_TowerType>().Max()-1, t.type));
		GameControl.SetPlayerLife(3);
		Engine.Frame();
		// In this scene, a life set to 3 is back at 50 after one frame.
		Assert.Equal(50, GameControl.GetPlayerLife());
	}
}
