/*
 * Checks the main menu through player commands: its tabs, how mode, map, difficulty and options
 * reach a level, the player name kept across a relaunch, and settings kept in PlayerPrefs. Output
 * captures console text, where the game's audio lines appear, so the settings case can tell
 * whether sounds played before and after they were switched off.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using TDTK;
using EleTD;
using ELETD_UI;
using static Game;

public class MenuTests {
	[Fact] public void MainMenuTabsShowOnePanelAtATime(){
		Menu();
		Assert.True(Active("UIM_Play1"));
		foreach(var (button, panel) in new[]{ ("buttonSetting", "UIM_Setting"), ("UIM_Main/buttonScore", "UIM_Score"), ("buttonCredit", "UIM_Credit"), ("buttonPlay", "UIM_Play1") }){
			Do("press "+button, "wait 0.3");
			Assert.True(Active(panel), panel);
			// Count(Active) requires exactly one of the four panels to be shown after each press.
			Assert.Equal(1, new[]{ "UIM_Play1", "UIM_Setting", "UIM_Score", "UIM_Credit" }.Count(Active));
		}
	}

	[Fact] public void NewGameTakesModeMapAndOptionsFromPlay1AndPlay2(){
		Menu();
		Do("type nameField Alice", "press buttonConfirm", "press buttonExpress", "press buttonNextMap", "press buttonNextMap");
		// Two NextMap presses move from the first map to the third, Ruins, which loads level 3
		// below.
		Assert.Equal("Ruins", Text("lbMap"));
		Assert.StartsWith("Mode with only 30 Waves", Text("lbMode"));
		Do("press buttonNext", "wait 0.5", "press buttonHard", "press buttonRush", "press buttonChaos");
		Assert.StartsWith("- Creeps have 130% HP", Text("lbDiff"));
		Do("press buttonStart", "wait 1.5");
		Assert.Equal(3, Application.loadedLevel);
		Assert.True(EleMode.InExpressMode());
		// Game.Reset starts the difficulty at 2, so a value of 1 here shows that the Hard press
		// took effect.
		Assert.Equal(1, EleMode.GetDifficulty());
		Assert.True(EleMode.InRushMode() && EleMode.InChaosMode() && !EleMode.InRandomMode() && !EleMode.InDevMode());
		Assert.Equal("GameMode: Express", Text("lbGameMode"));
	}

	[Fact] public void PlayerNameIsAskedOnceAndKept(){
		Menu();
		Assert.True(Active("UIM_NameInput"));
		Do("type nameField Alice", "press buttonConfirm", "wait 0.3");
		Assert.False(Active("UIM_NameInput"));
		Assert.Equal("Alice", EleLeaderBoard.playerName);
		// This relaunch keeps the prefs file, so the name is read back and the name prompt stays
		// hidden.
		Menu(keepPrefs: true);
		Assert.False(Active("UIM_NameInput"));
		Assert.Equal("Alice", EleLeaderBoard.playerName);
		Do("press buttonSetting", "wait 0.3");
		Assert.Equal("Alice", Text("buttonName/TextAlt"));
	}

	/// <summary>What the game printed while act ran, the stand-in's audio lines among it.</summary>
	static string Output(Action act){
		// Console.Out is restored in finally, so a failing act still leaves later output on the
		// real console.
		TextWriter was=Console.Out;
		var said=new StringWriter();
		Console.SetOut(said);
		try{ act(); } finally{ Console.SetOut(was); }
		return said.ToString();
	}
	/// <summary>In a level: a Muck tower (its elements and the gold given) against the first wave; it has a sound each shot, and each kill the gold sound.</summary>
	static string MuckAgainstAWave(){
		return Output(()=>{
			// Three elements and plenty of gold let the Arrow go through three combinations to
			// Muck; each wait 5 lets one combination finish before the next press.
			EleLogic.playerElementList=new List<int>{ 1, 0, 0, 1, 0, 1 };
			ResourceManager.SetResourceVal(new List<int>{ 9999, 0 });
			Build("0.75 7.5", "Arrow");
			Do("tap 0.75 7.5", "press buttonWater", "press buttonWater", "wait 1.1", "press buttonEarth", "press buttonEarth", "wait 5", "press buttonDarkness", "press buttonDarkness", "wait 5", "press butSpawn", "wait 20");
		});
	}

	[Fact] public void SettingsToggleSubmissionResetTutorialAndKeepSound(){
		NewGame();
		Do("press buttonNext", "press buttonNext", "press buttonClose");
		string said=MuckAgainstAWave();
		Assert.Contains("audio: MuckSound plays once", said);
		Assert.Contains("audio: gainGoldSound plays once", said);
		Do("press butPause", "press UIPauseMenu/buttonMainMenu", "wait 1");
		// Turns score submission off, resets the tutorial, sets music to 0.25, switches music and
		// effects off, and sets effects to 0.75; the output shows the music volume change and the
		// music stopping.
		said=Output(()=>Do("press buttonSetting", "wait 0.3", "press UIM_Setting/buttonScore", "press buttonTutorial", "slide sliderMusic 0.25", "press buttonMusic", "press buttonSFX", "slide sliderSFX 0.75"));
		Assert.Contains("audio: musicTrack now at volume 0.25", said);
		Assert.Contains("audio: musicTrack stops", said);
		Assert.False(EleLeaderBoard.enableSubmission);
		Assert.Equal("Disable", Text("UIM_Setting/buttonScore/Text"));
		Assert.True(Active("buttonTutorial/TextAlt"));
		// said now starts with this relaunch's output, so the final check also covers the menu
		// opening.
		said=Output(()=>Menu(keepPrefs: true));
		Do("press buttonSetting", "wait 0.3");
		Assert.Equal("Off", Text("buttonMusic/Text"));
		Assert.Equal("Off", Text("buttonSFX/Text"));
		Assert.Equal(0.25f, Find<Slider>("sliderMusic").value);
		Assert.Equal(0.75f, AudioManager.GetSFXVolume());
		said+=Output(()=>Do("press buttonPlay", "wait 0.3", "press buttonNext", "wait 0.5", "press buttonStart", "wait 1.5"));
		Assert.True(Active("UITutorial"));
		said+=MuckAgainstAWave();
		Assert.Equal(_TowerType.Muck, Towers().Single().type);
		// Muck fires and kills as before, yet with music and effects off, none of the gathered
		// output contains an audio line.
		Assert.DoesNotContain("audio:", said);
	}
}
