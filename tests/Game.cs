using System;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using TDTK;
using EleTD;
using ELETD_UI;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh engine, a fresh prefs file, seed 1 and the game's statics as at launch.</summary>
static class Game {
	/// <summary>keepPrefs: a relaunch, with the last run's PlayerPrefs file.</summary>
	public static void Reset(bool keepPrefs=false){
		if(!keepPrefs){
			string last=Environment.GetEnvironmentVariable("ELETD_PREFS");
			if(last!=null && File.Exists(last)) File.Delete(last);
			Environment.SetEnvironmentVariable("ELETD_PREFS", Path.Combine(Path.GetTempPath(), "eletd-test-"+Guid.NewGuid()+".prefs"));
		}
		Environment.SetEnvironmentVariable("ELETD_SEED", "1");
		Engine.Reset();
		UIM_Play1.currentModeIndex=0; UIM_Play1.currentMapIndex=0;
		UIM_Play2.currentDiffIndex=0; UIM_Play2.rushMode=UIM_Play2.chaosMode=UIM_Play2.randomMode=UIM_Play2.godMode=false;
		EleMode.enableOverride=true; EleMode.SetMode(0); EleMode.SetDifficulty(2); EleMode.SetDevMode(false);
		EleMode.rushMode=EleMode.chaosMode=EleMode.randomMode=false;
		GameControl.enableSaveLoad=false;
		EleLeaderBoard.enableSubmission=true; EleLeaderBoard.playerName=string.Empty;
		EleLeaderBoard.globalClassicLoaded=EleLeaderBoard.globalExpressLoaded=false;
		EleLeaderBoard.globalClassicList.Clear(); EleLeaderBoard.globalExpressList.Clear();
		typeof(EleLeaderBoard).GetField("loaded", BindingFlags.NonPublic|BindingFlags.Static).SetValue(null, false);
		EleLeaderBoard.GetLocalList().Clear();
		UIGameOverMenu.isOn=true; EleBuildSetting.developmentBuild=false;
		Host.Scenes.Register();
	}

	/// <summary>Runs player commands, one a line.</summary>
	public static void Do(params string[] lines){ foreach(string l in lines) Host.Commands.Execute(l); }

	public static T Find<T>(string name) where T : Component { return Host.Commands.Find<T>(name); }
	public static string Text(string name){ Text t=Find<Text>(name); return t==null ? null : t.text; }
	/// <summary>Every active Text a player sees, one a line.</summary>
	public static string Screen(){ return string.Join("\n", Engine.AllObjects().Where(o=>o.activeInHierarchy).Select(o=>o.GetComponent<Text>()).Where(t=>t!=null && !string.IsNullOrEmpty(t.text)).Select(t=>Engine.Path(t.gameObject)+": "+t.text)); }

	/// <summary>The menu, opened as the host opens it.</summary>
	public static void Menu(bool keepPrefs=false){ Reset(keepPrefs); Engine.LoadScene(0); Engine.Run(1); }
	/// <summary>From the menu to a level: name set, then mode, map and difficulty pressed as a player.</summary>
	public static void NewGame(params string[] setup){
		Menu();
		Do("type nameField Alice", "press buttonConfirm");
		Do(setup);
		Do("press buttonNext", "wait 0.5", "press buttonStart", "wait 1.5");
	}
	/// <summary>Taps a build point and presses the tower's build button twice (preview, build), then waits out its construction.</summary>
	public static void Build(string at, string tower){ Do("tap "+at, "press Button"+tower, "press Button"+tower, "wait 1.1"); }
	public static int Gold(){ return ResourceManager.GetResourceValue(0); }
	public static List<UnitTower> Towers(){ return BuildManager.GetAllTowerList().Where(t=>t!=null).ToList(); }
	public static List<UnitCreep> Creeps(){ return Engine.AllObjects().Where(o=>o.activeInHierarchy).Select(o=>o.GetComponent<UnitCreep>()).Where(c=>c!=null && !c.dead).ToList(); }
	public static bool Active(string name){ return Find<Transform>(name)!=null; }
	/// <summary>Frames until cond holds (for replies over the network), at most 5 s of real time.</summary>
	public static bool Until(Func<bool> cond){
		var sw=System.Diagnostics.Stopwatch.StartNew();
		while(!cond()){ if(sw.ElapsedMilliseconds>5000) return false; Engine.Frame(); System.Threading.Thread.Sleep(2); }
		return true;
	}
}
