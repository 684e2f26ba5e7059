/*
 * Checks the game's rules through xUnit theories and facts: cost, sell and combine tables, element
 * and essence checks, boss messages, wave and final scores, the leaderboard text and local list,
 * then building, selection, targeting and tower abilities in a running game. Several rules read
 * static state (EleLogic.playerElementList, EleLogic.essence, EleMode difficulty and dev mode,
 * Unit.onDamagedE), so each test sets or resets that state before it asserts anything. The
 * gameplay tests call NewGame or Reset first, then script the game with command strings passed to
 * Do: "tap x y", "press name" and "wait seconds".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using TDTK;
using EleTD;
using ELETD_UI;
using Assets.TowerDefinitions;
using static Game;

public class RuleTests {
	/// <summary>
	/// Each row gives level-1 cost and sell value; at most levels here the sell value exceeds the
	/// cost (Water level 2: 575 vs 750), while Arrow level 2 and Periodic expect equal figures.
	/// </summary>
	[Theory]
	[InlineData(_TowerType.Arrow, 1, 50, 50)]
	[InlineData(_TowerType.Arrow, 2, 0, 0)]
	[InlineData(_TowerType.Water, 1, 175, 175)]
	[InlineData(_TowerType.Water, 2, 575, 750)]
	[InlineData(_TowerType.Water, 3, 2250, 3000)]
	[InlineData(_TowerType.Water, 4, 10000, 13000)]
	[InlineData(_TowerType.Vapor, 1, 425, 600)]
	[InlineData(_TowerType.Vapor, 2, 1150, 1750)]
	[InlineData(_TowerType.Vapor, 3, 3000, 4750)]
	[InlineData(_TowerType.Impulse, 1, 900, 1500)]
	[InlineData(_TowerType.Impulse, 2, 3500, 5000)]
	[InlineData(_TowerType.Periodic, 1, 13000, 13000)]
	public void TowerUtilityCostAndSellValueByElementCountAndLevel(_TowerType type, int level, int cost, int sell){
		Assert.Equal(cost, TowerUtility.GetCost(level, type));
		Assert.Equal(sell, TowerUtility.GetSellValue(level, type));
	}

	[Theory]
	[InlineData(_TowerType.Water, 1, 425)]
	[InlineData(_TowerType.Vapor, 1, 900)]
	[InlineData(_TowerType.Impulse, 1, 0)]
	public void TowerUtilityCombineCost(_TowerType type, int level, int cost){ Assert.Equal(cost, TowerUtility.GetCombineCost(level, type)); }

	/// <summary>
	/// The first row (random true) expects 1 whatever the element count; the other rows expect 0.98
	/// for zero elements and 0.9 for two, all for an Arrow tower.
	/// </summary>
	[Theory]
	[InlineData(true, 0, 1f)]
	[InlineData(false, 0, 0.98f)]
	[InlineData(false, 2, 0.9f)]
	public void TowerUtilitySellMultiplier(bool random, int eleCount, float mul){ Assert.Equal(mul, TowerUtility.GetSellMultiplier(random, eleCount, _TowerType.Arrow)); }

	/// <summary>
	/// Replaces the player's element levels, a static list indexed by element, so the IsUpgradable
	/// and CanUnlockEssence rows do not depend on earlier tests.
	/// </summary>
	static void Elements(params int[] levels){ EleLogic.playerElementList=levels.ToList(); }

	/// <summary>
	/// Rows trace the rule case by case: a lone element at level 3 allows upgrading level 3 but not
	/// 4, and {2,1} fails where {2,2} passes, so every listed element must meet the bar. An empty
	/// list is never upgradable.
	/// </summary>
	[Theory]
	[InlineData(new[]{0,0,0,0,0,0}, 1, new int[0], false)]
	[InlineData(new[]{1,0,0,0,0,0}, 1, new[]{1}, false)]
	[InlineData(new[]{3,0,0,0,0,0}, 3, new[]{1}, true)]
	[InlineData(new[]{3,0,0,0,0,0}, 4, new[]{1}, false)]
	[InlineData(new[]{2,2,0,0,0,0}, 1, new[]{1,2}, true)]
	[InlineData(new[]{2,1,0,0,0,0}, 1, new[]{1,2}, false)]
	[InlineData(new[]{3,3,0,0,0,0}, 2, new[]{1,2}, true)]
	[InlineData(new[]{3,3,0,0,0,0}, 3, new[]{1,2}, false)]
	[InlineData(new[]{2,2,2,0,0,0}, 1, new[]{1,2,3}, true)]
	[InlineData(new[]{2,2,1,0,0,0}, 1, new[]{1,2,3}, false)]
	[InlineData(new[]{3,3,3,0,0,0}, 2, new[]{1,2,3}, false)]
	public void EleLogicIsUpgradableByElementLevels(int[] levels, int level, int[] eles, bool upgradable){
		Elements(levels);
		Assert.Equal(upgradable, EleLogic.IsUpgradable(level, eles.ToList()));
	}

	/// <summary>
	/// Element lists are unordered: {2,1} and {6,5} resolve as their sorted forms would. A
	/// duplicated element, {1,1}, and the empty list both fall back to Arrow.
	/// </summary>
	[Theory]
	[InlineData(new int[0], _TowerType.Arrow)]
	[InlineData(new[]{4}, _TowerType.Earth)]
	[InlineData(new[]{2,1}, _TowerType.Vapor)]
	[InlineData(new[]{6,5}, _TowerType.Trickery)]
	[InlineData(new[]{3,2,1}, _TowerType.Impulse)]
	[InlineData(new[]{1,1}, _TowerType.Arrow)]
	public void EleLogicGetTowerTypeFromElementsInAnyOrder(int[] eles, _TowerType type){ Assert.Equal(type, EleLogic.GetTowerType(eles.ToList())); }

	/// <summary>
	/// Six level-1 elements with 2 essence pass, but five level-2 elements with a zero sixth fail,
	/// as does 4 essence with every element at 3.
	/// </summary>
	[Theory]
	[InlineData(new[]{3,0,0,0,0,0}, 2, true)]
	[InlineData(new[]{1,1,1,1,1,1}, 2, true)]
	[InlineData(new[]{2,2,2,2,2,0}, 2, false)]
	[InlineData(new[]{3,3,3,3,3,3}, 4, false)]
	public void EleLogicCanUnlockEssence(int[] levels, int essence, bool can){
		Elements(levels); EleLogic.essence=essence;
		Assert.Equal(can, EleLogic.CanUnlockEssence());
	}

	/// <summary>
	/// Checks run in a fixed order and the first failure is returned: with mana 0 and a boss
	/// active, "Insufficient Mana" wins over the boss message. A wave below the level's threshold
	/// names the required wave. Dev mode returns "" even with no mana.
	/// </summary>
	[Theory]
	[InlineData(0, 2, 3, true, false, "Insufficient Mana")]
	[InlineData(1, 2, 4, false, false, "Can unlock level 2 element before wave 6")]
	[InlineData(1, 2, 10, false, false, "Can unlock level 3 element before wave 15")]
	[InlineData(1, 0, 10, true, false, "Cannot summon more than one boss")]
	[InlineData(1, 2, 15, false, false, "")]
	[InlineData(0, 0, 1, false, true, "")]
	public void EleBossManagerGetMessageFirstFailingCheckWins(int mana, int level, int wave, bool active, bool dev, string message){
		Reset();
		EleMode.SetDevMode(dev);
		// Only a non-null UnitCreep counts as an active boss, so a bare component on a new
		// GameObject is enough.
		UnitCreep boss=active ? new GameObject("boss").AddComponent<UnitCreep>() : null;
		Assert.Equal(message, EleBossManager.GetMessage(mana, level, wave, boss, true));
	}

	/// <summary>
	/// The rows give difficultyMul as difficulty plus one (0→1, 1→2, 3→4). cleanMul is 1.3 with
	/// none missed and 1 with two missed. The wave-56 row expects both clean and speed multipliers
	/// of 0 but still a bonus of 200.
	/// </summary>
	[Theory]
	[InlineData(0, 10, 0, 9.1f, 10, 1f, 1.3f, 1.6f, 21)]
	[InlineData(3, 10, 2, 64f, 10, 4f, 1f, 0f, 0)]
	[InlineData(1, 100, 0, 20f, 56, 2f, 0f, 0f, 200)]
	public void WaveScoreMultipliesDifficultyCleanAndSpeed(int diff, int baseScore, int missed, float seconds, int wave, float diffMul, float cleanMul, float speedMul, int bonus){
		// Difficulty is static, so every row sets its own before WaveScore reads it.
		EleMode.SetDifficulty(diff);
		var ws=new WaveScore(wave, baseScore, missed, seconds);
		Assert.Equal((diffMul, cleanMul, bonus), (ws.difficultyMul, ws.cleanMul, ws.totalBonus));
		Assert.Equal(speedMul, ws.speedMul, 4);
	}

	/// <summary>
	/// Net worth is the 600 gold set below, so worthBonus is 300. The expected scores are (1000 +
	/// 300) × speedMul: 1300 × 3 = 3900 for Express and 1300 × 8 = 10400 for Classic. An hour-long
	/// Express game gives speedMul 0 and so a score of 0.
	/// </summary>
	[Theory]
	[InlineData("buttonExpress", 600f, 3f, 3900)]
	[InlineData("buttonClassic", 600f, 8f, 10400)]
	[InlineData("buttonExpress", 3600f, 0f, 0)]
	public void FinalWaveAddsHalfTheNetWorthTimesTheSpeedMultiplier(string mode, float seconds, float speedMul, int score){
		NewGame("press "+mode);
		ResourceManager.SetResourceVal(new List<int>{ 600, 0 });
		EleScoreManager.SetScore(1000);
		GameControl.SetGameDuration(seconds);
		Find<EleScoreManager>("EleScoreManager").FinalWave();
		GameScore gs=GameControl.GetGameScore();
		// The score checked is the one left after FinalWave, not the 1000 set earlier.
		Assert.Equal((300, score), (gs.worthBonus, EleScoreManager.GetScore()));
		Assert.Equal(speedMul, gs.speedMul, 4);
	}

	[Fact] public void LeaderboardEntriesParseFromTheServersText(){
		// The text is read as ':'-separated fields in groups of five (name, score, wave, duration,
		// difficulty), ignoring line breaks: the "\n" inside "Bo\nb" is dropped, giving the name
		// "Bob", and the trailing empty field is ignored.
		var list=EleLeaderBoard.GetEntryListFromString("Ann:900:12:340:2:Bo\nb:50:3:60:0:");
		Assert.Equal(new[]{ ("Ann", 900, 12, 340, 2), ("Bob", 50, 3, 60, 0) }, list.Select(e=>(e.name, e.score, e.wave, e.duration, e.diff)));
		Assert.Empty(EleLeaderBoard.GetEntryListFromString(""));
	}

	/// <summary>
	/// The 13 scores plus a later 70 make 14 entries; the list keeps 12, so 10 and 5 fall off. Mode
	/// is 1 for the scores divisible by 20 (20, 40, 60, 80, 100).
	/// </summary>
	[Fact] public void LocalListKeepsTheTwelveBestHighestFirstAndFiltersByMode(){
		Reset();
		foreach(int s in new[]{ 50, 70, 60, 70, 10, 20, 30, 40, 80, 90, 100, 110, 5 })
			EleLeaderBoard.InsertToLocalList(new EleLeaderBoard.Entry{ name="p"+s, score=s, mode=s%20==0 ? 1 : 0 });
		EleLeaderBoard.InsertToLocalList(new EleLeaderBoard.Entry{ name="late70", score=70 });
		List<EleLeaderBoard.Entry> all=EleLeaderBoard.GetLocalList();
		Assert.Equal(new[]{ 110, 100, 90, 80, 70, 70, 70, 60, 50, 40, 30, 20 }, all.Select(e=>e.score));
		// Among the three 70s, the one inserted last sits after the earlier two, at index 6.
		Assert.Equal("late70", all[6].name);
		Assert.All(EleLeaderBoard.GetLocalList(1), e=>Assert.Equal(1, e.mode));
		// The mode filters split the list with nothing lost or doubled; late70 has the default
		// mode 0.
		Assert.Equal(all.Count, EleLeaderBoard.GetLocalList(0).Count+EleLeaderBoard.GetLocalList(1).Count);
	}

	/// <summary>
	/// Three build points are selected, and the number built is limited by whichever resource runs
	/// out first. Arrows cost 50, so 120 gold builds 2 and leaves 20. A Periodic costs 13000 gold
	/// and one essence, so 1 essence builds 1 and 5 essence builds 3 and leaves 2. "Insufficient
	/// Resource" is returned whenever fewer than all points are filled.
	/// </summary>
	[Theory]
	[InlineData(_TowerType.Arrow, 120, 0, 2, 20, 0, "Insufficient Resource")]
	[InlineData(_TowerType.Periodic, 99999, 1, 1, 99999-13000, 0, "Insufficient Resource")]
	[InlineData(_TowerType.Periodic, 99999, 5, 3, 99999-39000, 2, "")]
	public void BuildTowerBuildsAsManyAsBothResourcesPayFor(_TowerType type, int gold, int essence, int built, int goldLeft, int essenceLeft, string message){
		NewGame();
		Do("tap -17.25 7.5", "tap -14.25 7.5", "tap -11.25 7.5");
		ResourceManager.SetResourceVal(new List<int>{ gold, essence });
		Assert.Equal(message, BuildManager.BuildTower((int)type));
		Assert.Equal(built, Towers().Count);
		Assert.Equal((goldLeft, essenceLeft), (Gold(), ResourceManager.GetResourceValue(1)));
		// Each built tower uses up its build point; unused points stay selected.
		Assert.Equal(3-built, SelectionControl.GetBuildPointCount());
	}

	/// <summary>
	/// Selecting an empty point drops the tower selection. After a 0.4-second pause, a second tap
	/// on the same point unselects it.
	/// </summary>
	[Fact] public void BuildPointsToggleAreCappedAtTenAndSkipTowers(){
		NewGame();
		Build("-17.25 7.5", "Arrow");
		Do("tap -17.25 7.5", "tap -17.25 -7.5");
		Assert.Equal(0, SelectionControl.GetSelectedTowerCount());
		Assert.Equal(1, SelectionControl.GetBuildPointCount());
		Do("wait 0.4", "tap -17.25 -7.5");
		Assert.Equal(0, SelectionControl.GetBuildPointCount());
		// Eleven taps 3 units apart from -14.25; the cap of 10 drops the oldest, so the list
		// starts at -11.25.
		for(int i=0; i<11; i++) Do("tap "+(-14.25f+3*i)+" 7.5");
		Assert.Equal(10, SelectionControl.GetBuildPointCount());
		Assert.Equal(-11.25f, SelectionControl.GetBuildPointList()[0].x);
		// A tap away from any point clears all build points.
		Do("tap 0 -12.5");
		Assert.Equal(0, SelectionControl.GetBuildPointCount());
	}

	[Fact] public void TowerSelectionHoldsOnlyTowersLikeTheFirst(){
		NewGame("press buttonNext", "wait 0.5", "press buttonGod");
		Build("-17.25 7.5", "Arrow"); Build("-14.25 7.5", "Arrow"); Build("-11.25 7.5", "Water");
		// A tower unlike the first selected one (Water after Arrows) replaces the selection rather
		// than joining it.
		Do("tap -17.25 7.5", "tap -14.25 7.5");
		Assert.Equal(2, SelectionControl.GetSelectedTowerCount());
		Do("tap -11.25 7.5");
		Assert.Equal(_TowerType.Water, SelectionControl.GetSelectedTowerList().Single().type);
		// After a 0.4-second pause, tapping the same tower again unselects it.
		Do("tap -17.25 7.5", "wait 0.4", "tap -17.25 7.5");
		Assert.Equal(0, SelectionControl.GetSelectedTowerCount());
		// Selecting a build point clears the tower selection, as it does for build points in the
		// test above.
		Do("tap -17.25 7.5", "tap -8.25 7.5");
		Assert.Equal(0, SelectionControl.GetSelectedTowerCount());
		Assert.Equal(1, SelectionControl.GetBuildPointCount());
	}

	[Theory]
	[InlineData(_TargetPriority.Nearest, 2)]
	[InlineData(_TargetPriority.Furthest, 0)]
	[InlineData(_TargetPriority.Weakest, 1)]
	[InlineData(_TargetPriority.Toughest, 2)]
	[InlineData(_TargetPriority.First, 0)]
	[InlineData(_TargetPriority.Last, 2)]
	public void TowerTargetsByItsPriority(_TargetPriority priority, int expected){
		NewGame();
		Build("-17.25 9", "Arrow");
		Do("press butSpawn", "wait 1.1");
		UnitTower tower=Towers().Single();
		List<UnitCreep> creeps=Creeps().OrderBy(c=>c.instanceID).ToList();
		// Creeps sit at x -13, -15, -17 with HP 10, 5, 15 and the tower at x -17.25. So the
		// nearest is index 2, the furthest index 0, the weakest index 1 and the toughest index 2.
		// First and Last pick indices 0 and 2.
		float[] x={ -13f, -15f, -17f }, hp={ 10, 5, 15 };
		for(int i=0; i<3; i++){ creeps[i].thisT.position=new Vector3(x[i], 0, 11); creeps[i].HP=hp[i]; }
		tower.targetPriority=priority;
		// Clearing the target makes the tower choose again on the next frame under the new
		// priority.
		tower.target=null;
		Engine.Frame();
		Assert.Same(creeps[expected], tower.target);
	}

	[Fact] public void ACannonSplashesAnElectricityShotChainsAndABlacksmithRaisesItsNeighboursDamage(){
		NewGame("press buttonNext", "wait 0.5", "press buttonGod");
		Do("press butSpawn", "wait 14.6");
		Build("-17.25 9", "Cannon"); Build("5.25 9", "Fire");
		Do("tap 5.25 9", "press buttonLight", "press buttonLight");
		List<UnitCreep> c=Creeps();
		foreach(UnitCreep creep in c.Skip(5)) creep.ApplyDamage(1e6f);
		// The Cannon at -17.25 should hit the creeps at -16 and -16.5 but not -19.5. The Fire
		// tower upgraded with Light at 5.25 hits the creep at 3 and should chain to the one at 1.
		float[] x={ -16f, -16.5f, -19.5f, 3f, 1f };
		for(int i=0; i<5; i++){ c[i].thisT.position=new Vector3(x[i], 0, 11); c[i].moveSpeed=0; c[i].HP=1e4f; }
		var hit=new Dictionary<Unit, float>();
		// Records each hit's damage and restores HP, so no creep dies and the same hits can be
		// measured again after the Blacksmith is built.
		Unit.DamagedHandler record=u=>{ hit[u]=1e4f-u.HP; u.HP=1e4f; };
		Unit.onDamagedE+=record;
		// onDamagedE is static, so the handler is removed in finally even if an assertion fails;
		// otherwise later tests would keep recording.
		try{
			Until(()=>hit.ContainsKey(c[0]) && hit.ContainsKey(c[3]));
			Assert.True(hit.ContainsKey(c[1]) && !hit.ContainsKey(c[2]), "the Cannon hits every creep within its AOE radius");
			Assert.True(hit.ContainsKey(c[4]), "the Electricity shot chains");
			float unbuffed=hit[c[3]];
			Build("11.25 9", "Fire");
			Do("tap 11.25 9", "press buttonEarth", "press buttonEarth", "wait 0.3");
			hit.Clear();
			Until(()=>hit.ContainsKey(c[3]));
			Assert.True(hit[c[3]]>unbuffed, "the Blacksmith raises the Electricity's damage");
		}
		finally{ Unit.onDamagedE-=record; }
	}

	[Fact] public void AnAbilityKillOfAnAvengerWeakensItsTowerAndAFlameThrowerVictimBurstsByItsBuffs(){
		NewGame("press buttonNext", "wait 0.5", "press buttonGod");
		// Wave 14 is chosen so that the first creep spawned is an avenger, as the next assertion
		// requires.
		SpawnManager.SetCurrentWaveID(14);
		Do("press butSpawn", "wait 14.6");
		Build("-17.25 9", "Water"); Build("5.25 9", "Fire");
		Do("tap -17.25 9", "press buttonFire", "press buttonFire");
		Do("tap 5.25 9", "press buttonEarth", "press buttonEarth", "tap 5.25 9", "press buttonDarkness", "press buttonDarkness");
		Do("tap 5.25 9", "press buttonUpgrade", "press buttonUpgrade", "wait 0.1");
		UnitTower vapor=Towers().Single(t=>t.type==_TowerType.Vapor), flame=Towers().Single(t=>t.type==_TowerType.FlameThrower);
		List<UnitCreep> c=Creeps();
		Assert.True(c[0].avenger);
		foreach(UnitCreep creep in c.Skip(3)) creep.ApplyDamage(1e6f);
		float[] x={ -17f, 5f, 5.5f };
		for(int i=0; i<3; i++){ c[i].thisT.position=new Vector3(x[i], 0, 11); c[i].moveSpeed=0; }
		c[0].HP=1; c[1].HP=c[2].HP=1e6f;
		Assert.True(Until(()=>vapor.avengerDebuffStack==1), "the Vapor that killed the avenger is weakened");
		Until(()=>c[1].flameThrowerBuffList.Count+c[2].flameThrowerBuffList.Count>=2);
		// The victim is the creep holding more flame-thrower buffs, and the other one is the creep
		// expected to take the burst.
		UnitCreep victim=c[1].flameThrowerBuffList.Count>=c[2].flameThrowerBuffList.Count ? c[1] : c[2], other=victim==c[1] ? c[2] : c[1];
		int hits=victim.flameThrowerBuffList.Count;
		float before=other.HP;
		victim.ApplyDamage(1e6f);
		Assert.Equal(2, flame.level);
		// The burst expected is abilityDamage × 5 × the victim's buff count, scaled by the armour
		// modifier of the other creep.
		Assert.Equal(flame.abilityDamage*5*hits*DamageTable.GetModifier(other.armorType, flame.damageType), before-other.HP, 0);
		Assert.Empty(victim.FlameThrowerTowers);
	}

	[Fact] public void ATrickeryCloneLeavesTheTowerListWhenItExpiresAndIsNotSaved(){
		NewGame("press buttonNext", "wait 0.5", "press buttonGod");
		Do("press butSpawn", "wait 14.6");
		List<UnitCreep> c=Creeps();
		foreach(UnitCreep creep in c.Skip(1)) creep.ApplyDamage(1e6f);
		c[0].thisT.position=new Vector3(-14f, 0, 11); c[0].moveSpeed=0; c[0].HP=1e6f;
		Build("-17.25 9", "Light"); Build("-14.25 9", "Water");
		Do("tap -17.25 9", "press buttonDarkness", "press buttonDarkness");
		Assert.True(Until(()=>Towers().Any(t=>t.isClone)), "the Trickery clones the Water tower");
		c[0].ApplyDamage(1e6f);
		// The 10.5-second wait lets the clone expire, so only the Light-built tower and the Water
		// tower remain.
		Do("wait 10.5");
		Assert.Equal(2, BuildManager.GetAllTowerList().Count);
		// Returning to the menu and resuming reloads the game; only the two real towers come back,
		// so the clone was not saved.
		Menu(keepPrefs: true);
		Do("press buttonResume", "wait 2.5");
		Assert.Equal(2, Towers().Count);
	}

}
