/*
 * Plays from the menu into a level through typed player commands, then checks gold, labels and
 * towers for the start resources, selecting build points and towers, building, tower info,
 * upgrading, combining an Arrow with an unlocked element, and selling. Each case begins with Menu
 * or NewGame from the Game helpers, which reset the engine, the prefs and the game's statics
 * before any command runs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using TDTK;
using EleTD;
using ELETD_UI;
using static Game;

public class LevelTests {
	/// <summary>
	/// Classic on Normal starts with 250 gold and 1 mana, and its first creep has 20 HP; Express on
	/// Insane starts with 600 gold, 2 mana and 50 HP.
	/// </summary>
	[Theory]
	[InlineData("buttonClassic", "buttonNormal", 250, 1, 20f)]
	[InlineData("buttonExpress", "buttonInsane", 600, 2, 50f)]
	public void LevelStartsWithTheModesResourcesAndTheDifficultysCreepHP(string mode, string diff, int gold, int mana, float hp){
		Menu();
		Do("type nameField Alice", "press buttonConfirm", "press "+mode, "press buttonNext", "wait 0.5", "press "+diff, "press buttonStart", "wait 1.5");
		Assert.Equal(gold.ToString(), Text("lbRscList"));
		Assert.Equal(mana.ToString(), Text("lbMana"));
		Do("press butSpawn");
		Assert.Equal(hp, Creeps().Single().fullHP);
	}

	[Fact] public void TapSelectsAndDeselectsBuildPointsAndDoubleTapSelectsSimilarTowers(){
		NewGame();
		Do("tap 0.75 7.5");
		Assert.Equal(1, SelectionControl.GetBuildPointCount());
		Assert.True(Active("UIBuildButton"));
		// The waits keep these taps apart, so the second one deselects the point; the taps on the
		// built tower below come back to back, and the second then adds the other Arrow tower to
		// the selection.
		Do("wait 0.5", "tap 0.75 7.5", "wait 0.5");
		Assert.Equal(0, SelectionControl.GetBuildPointCount());
		Assert.False(Active("UIBuildButton"));
		Do("tap 0.75 7.5", "tap 3.75 7.5", "press ButtonArrow", "press ButtonArrow", "wait 1.1");
		Do("tap 0.75 7.5");
		Assert.Equal(1, SelectionControl.GetSelectedTowerCount());
		Do("tap 0.75 7.5");
		Assert.Equal(2, SelectionControl.GetSelectedTowerCount());
	}

	[Fact] public void BuildingSpendsGoldAndPlacesTheTowerOnEachPoint(){
		NewGame();
		Do("tap 0.75 7.5", "tap 3.75 7.5", "press ButtonArrow");
		// One press previews a build on both selected points, so the cost shown is 2 × 50 = 100.
		Assert.Equal("100", Text("uiObjCost/Text"));
		Do("press ButtonArrow", "wait 1.1");
		Assert.Equal(150, Gold());
		Assert.Equal(new[]{ 0.75f, 3.75f }, Towers().Select(t=>t.thisT.position.x).OrderBy(x=>x));
		Assert.All(Towers(), t=>Assert.False(t.IsInConstruction()));
		Assert.Equal(0, SelectionControl.GetBuildPointCount());
	}

	[Fact] public void TappingATowerShowsItsInfo(){
		NewGame();
		Build("0.75 7.5", "Arrow");
		Do("tap 0.75 7.5");
		Assert.Equal("<color=#ffffffff>Arrow</color>", Text("UITowerInfo/lbName"));
		Assert.Equal("50", Text("UITowerInfo/lbBuildCost"));
		Assert.True(Active("UITowerButton"));
		Assert.True(Active("buttonSell"));
	}

	[Fact] public void UpgradeRaisesTheTowerALevelForItsCost(){
		NewGame("press buttonNext", "wait 0.5", "press buttonGod");
		Build("0.75 7.5", "Water");
		int gold=Gold();
		// The two presses take the Water tower to level 2 for 575 gold.
		Do("tap 0.75 7.5", "press buttonUpgrade", "press buttonUpgrade", "wait 0.1");
		UnitTower tower=Towers().Single();
		Assert.Equal(_TowerType.Water, tower.type);
		Assert.Equal(2, tower.level);
		Assert.Equal(gold-575, Gold());
	}

	[Fact] public void UnlockingAnElementLetsAnArrowCombineIntoItsTower(){
		NewGame();
		Do("press mainButton", "press EleButton1", "press EleButton1");
		Assert.Equal(1, EleLogic.GetPlayerElementProgress(0));
		Assert.Equal(0, GameControl.GetTotalMana());
		Build("0.75 7.5", "Arrow");
		Do("tap 0.75 7.5");
		Assert.False(Active("buttonFire"));
		Do("press buttonWater", "press buttonWater", "wait 1.1");
		Assert.Equal(_TowerType.Water, Towers().Single().type);
		// 250 start gold, minus 50 for the Arrow, minus 75 for turning it into Water.
		Assert.Equal(250-50-75, Gold());
	}

	[Fact] public void SellingRefundsTheSellValueAndRemovesTheTower(){
		NewGame();
		Build("0.75 7.5", "Arrow");
		Do("tap 0.75 7.5", "press buttonSell");
		// The first Sell press shows the refund, 49 for an Arrow bought at 50; the second press
		// sells it, leaving 250 − 50 + 49 = 249.
		Assert.Equal("49", Text("uiObjCost/Text"));
		Do("press buttonSell", "wait 1");
		Assert.Empty(Towers());
		Assert.Equal(250-50+49, Gold());
	}
}
