using System.Linq;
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
			Assert.Equal(1, new[]{ "UIM_Play1", "UIM_Setting", "UIM_Score", "UIM_Credit" }.Count(Active));
		}
	}

	[Fact] public void NewGameTakesModeMapAndOptionsFromPlay1AndPlay2(){
		Menu();
		Do("type nameField Alice", "press buttonConfirm", "press buttonExpress", "press buttonNextMap", "press buttonNextMap");
		Assert.Equal("Ruins", Text("lbMap"));
		Assert.StartsWith("Mode with only 30 Waves", Text("lbMode"));
		Do("press buttonNext", "wait 0.5", "press buttonHard", "press buttonRush", "press buttonChaos");
		Assert.StartsWith("- Creeps have 130% HP", Text("lbDiff"));
		Do("press buttonStart", "wait 1.5");
		Assert.Equal(3, Application.loadedLevel);
		Assert.True(EleMode.InExpressMode());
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
		Menu(keepPrefs: true);
		Assert.False(Active("UIM_NameInput"));
		Assert.Equal("Alice", EleLeaderBoard.playerName);
		Do("press buttonSetting", "wait 0.3");
		Assert.Equal("Alice", Text("buttonName/TextAlt"));
	}

	[Fact] public void SettingsToggleSubmissionResetTutorialAndKeepSound(){
		NewGame();
		Do("press buttonNext", "press buttonNext", "press buttonClose", "press butPause", "press UIPauseMenu/buttonMainMenu", "wait 1");
		Do("press buttonSetting", "wait 0.3", "press UIM_Setting/buttonScore", "press buttonTutorial", "press buttonMusic", "press buttonSFX");
		Assert.False(EleLeaderBoard.enableSubmission);
		Assert.Equal("Disable", Text("UIM_Setting/buttonScore/Text"));
		Assert.True(Active("buttonTutorial/TextAlt"));
		Find<Slider>("sliderMusic").value=0.25f;
		Find<Slider>("sliderSFX").value=0.75f;
		Menu(keepPrefs: true);
		Do("press buttonSetting", "wait 0.3");
		Assert.Equal("Off", Text("buttonMusic/Text"));
		Assert.Equal("Off", Text("buttonSFX/Text"));
		Assert.Equal(0.25f, Find<Slider>("sliderMusic").value);
		Assert.Equal(0.75f, AudioManager.GetSFXVolume());
		Do("press buttonPlay", "wait 0.3", "press buttonNext", "wait 0.5", "press buttonStart", "wait 1.5");
		Assert.True(Active("UITutorial"));
	}
}
