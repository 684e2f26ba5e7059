/*
 * Singleton that summons one element boss at a time. SpawnBoss checks mana, wave and element level
 * with GetMessage. It then either unlocks the element outright in express mode or spawns a boss
 * whose HP grows with the wave. UnitDestroyed grants the boss's element and frees the slot for the
 * next summon. LoadSpawnBoss spawns without spending mana and without wave scaling.
 */
using UnityEngine;
using TDTK;

public class EleBossManager: MonoBehaviour{
	public static EleBossManager instance;
	private TDTK.UnitCreep activeUnit = null;
	public TDTK.UnitCreep creepPrefab;

	private void Awake(){ instance = this; }

	public static TDTK.UnitCreep GetActiveBoss(){ return instance.activeUnit; }

	public static bool CanSummon()	{
		if( instance.activeUnit == null )
			return true;
		return false;
	}

	// summon boss.
	public static void SpawnBoss(int type) { instance._SpawnBoss(type); }
	public void _SpawnBoss(int type){
		int mana          = GameControl.GetMana();					// mana
		// The wave ID is offset by one so the checks and scaling use a 1-based wave number.
		int currentWave   = SpawnManager.GetCurrentWaveID()+1;		// wave
		int level         = EleTD.EleLogic.GetPlayerElementProgress(type);  // element level
		bool hasTheGameStarted = GameControl.IsGameStarted();	// wave has started?
		string spawnReason = GetMessage(mana, level, currentWave, activeUnit, hasTheGameStarted);
		// Any non-empty message blocks the summon before mana is spent.
		if(spawnReason!= string.Empty){
			GameControl.DisplayMessage(spawnReason);
			return;
		}
		if(EleTD.EleMode.InExpressMode()) {
			GameControl.GainMana(-1);
			EleTD.EleLogic.UnlockElement(type);
			return;
		}
		CreepSpritePair csPair = _CreepSpriteManager.GetBossSprite(type, level);

		GameControl.GainMana(-1);

		float hp = GetBossHP(level);
		// HP grows by 1.5 times for each full step of 5 waves above wave 5. For example, a level 1
		// boss at wave 12 goes 5000, then 7500 at wave 7, then 11250 at wave 2.
		while(currentWave>5){
			hp*=1.5f;
			currentWave-=5;
		}
		activeUnit = SpawnManager.SpawnBossUnit(
			creepPrefab, level + 1, type, hp, GetMoveSpeed(), csPair);
	}

	public static UnitCreep LoadSpawnBoss(int type) { return instance._LoadSpawnBoss(type); }
	public UnitCreep _LoadSpawnBoss(int type) {
		int level = EleTD.EleLogic.GetPlayerElementProgress(type);
		CreepSpritePair csPair = _CreepSpriteManager.GetBossSprite(type, level);
		activeUnit = SpawnManager.SpawnBossUnit(
			creepPrefab, level + 1, type, GetBossHP(level), GetMoveSpeed(), csPair);
		return activeUnit;
	}

	/// <summary>
	/// Speed depends on the map index; any index other than 0 to 2 falls back to the map 0 speed.
	/// </summary>
	public static float GetMoveSpeed() {
		int currentMap = ELETD_UI.UIM_Play1.currentMapIndex; // 0 ~ 2
		if( currentMap==0 ) return 4.6f;
		if( currentMap==1 ) return 3.8f;
		if( currentMap==2 ) return 5.5f;
		return 4.6f;
	}

	public static void UnitDestroyed() {
		// Reads activeUnit before clearing it, so this must only run while a boss is active.
		EleTD.EleLogic.GainElement( instance.activeUnit.isEleBoss );
		instance.activeUnit = null;
	}

	public static float GetBossHP(int level) {
		// Level 0, and any level other than 1 or 2, gives 1000.
		float hp = 1000f;
		if( level == 1 )
			hp = 5000f;
		else if( level == 2 )
			hp = 25000f;

		return hp;
	}

	public static string GetMessage(int mana, int level, int currentWave, UnitCreep activeUnit, bool hasTheGameStarted) {
		
		// Checks run in order and the first match wins. For example, level 2 at wave 4 reports the
		// wave 6 limit, not the wave 15 limit.
		if (mana <= 0 && !EleTD.EleMode.InDevMode()) {
			return "Insufficient Mana";
		}
		if (level >= 1 && currentWave < 6) {
			return "Can unlock level 2 element before wave 6";
		}
		if (level >= 2 && currentWave < 15) {
			return "Can unlock level 3 element before wave 15";
		}
		if (activeUnit != null) {
			return "Cannot summon more than one boss";
		}
		return string.Empty;
	}
}
