/*
 * Builds each wave's creep group on demand from a game configuration resolved in Awake. The
 * configuration supplies the HP and bounty multipliers, per-wave type and ability lists, and a
 * bounty cutoff. A mode template, classic or express, supplies base HP, bounty, mana and
 * inter-wave delays. Awake also pools the ability indicator prefabs. Static accessors expose
 * indicators, wave types, abilities and HP through a singleton that Awake sets. In classic mode,
 * waves beyond the endless round count become boss waves with compounding HP and a random ability.
 * TimeLapseSnap holds a position, HP and waypoint index.
 */
using Assets.GameModes;
using EleTD;
using System.Collections.Generic;
using TDTK;
using UnityEngine;


/// <summary>
/// Plain value holder for a position, HP and waypoint index. The constructor always overwrites the
/// HP default of 10.
/// </summary>
public class TimeLapseSnap
{
    public Vector3 pos;
    public int waypointID;
    public float HP=10;

    public TimeLapseSnap(Vector3 p, float h, int wp)
    {
        pos = p;
        HP = h;
        waypointID = wp;
    }
}

public class EleSpawnInfo : MonoBehaviour
{
    public GameObject creepPrefab;

    [Header("Abilities Effect")]
    public GameObject healingIndicator;
    public GameObject fastIndicator;
    public GameObject undeadIndicator;
    public GameObject swarmIndicator;
    public GameObject imageIndicator;
    public GameObject mechanicalIndicator;
    public GameObject avengerIndicator;
    public GameObject timelapseIndicator;
    public GameObject bulkyIndicator;

    public GameObject avengerHitEffect;
    public GameObject healingEffect;
    public GameObject undeadEffect;
    public GameObject timelapseEffect;

    /// <summary>
    /// Static so GetWaveAbility can return the last boss wave's ability. It is written only when a
    /// classic boss wave is built.
    /// </summary>
    static _EleCreepSpecial bossAbility;
    private float HPMultiplier;
    private float bountyMultiplier;
    /// <summary>
    /// Indexed by zero-based wave index. Entries are element type values, and _GetWaveTypeIndex
    /// adds 1 to them.
    /// </summary>
    private List<int> typeList = new List<int>();
    private List<_EleCreepSpecial> creepABList = new List<_EleCreepSpecial>();
    /// <summary>
    /// Last one-based wave ID that still pays a bounty. Later waves pay 0.
    /// </summary>
    private int upperBound;
    private IModeTemplate mode;

    static EleSpawnInfo instance = null;

    /// <summary>
    /// All these accessors read the singleton, which is null until Awake runs.
    /// </summary>
    public static GameObject GetHealingIndicator() { return instance.healingIndicator; }
    public static GameObject GetFastIndicator() { return instance.fastIndicator; }
    public static GameObject GetUndeadIndicator() { return instance.undeadIndicator; }
    public static GameObject GetSwarmIndicator() { return instance.swarmIndicator; }
    public static GameObject GetImageIndicator() { return instance.imageIndicator; }
    public static GameObject GetMechanicalIndicator() { return instance.mechanicalIndicator; }
    public static GameObject GetRegenIndicator() { return instance.swarmIndicator; }
    public static GameObject GetAvengerIndicator() { return instance.avengerIndicator; }
    public static GameObject GetBulkyIndicator() { return instance.bulkyIndicator; }
    public static GameObject GetTimelapseIndicator() { return instance.timelapseIndicator; }


    public static GameObject GetAvengerHitEffect() { return instance.avengerHitEffect; }
    public static GameObject GetHealingEffect() { return instance.healingEffect; }
    public static GameObject GetUndeadEffect() { return instance.undeadEffect; }
    public static GameObject GetTimelapseEffect() { return instance.timelapseEffect; }

    void Awake()
    {
        instance = this;

        // Difficulty and chaos flag go in, and SetupGame returns the config with multipliers,
        // lists and upperBound filled in for the chosen mode.
        GameConfiguration config = new GameConfiguration { 
            difficulty = EleMode.GetDifficulty(), isInChaosMode = EleMode.InChaosMode()
        };
        // mode must be set here because _GetWave and GetCreepHP call it for base HP, bounty and
        // mana.
        mode = GetMode();
        config = GameMode.SetupGame(config, mode);

        HPMultiplier = config.hpMultiplier;
        bountyMultiplier = config.bountyMultiplier;
        typeList = config.creepList;
        creepABList = config.creepAbilityList;
        upperBound = config.upperBound;


        // Each indicator that is assigned gets a pool of 30. Null prefabs are skipped.
        if (healingIndicator != null)
            ObjectPoolManager.New(healingIndicator, 30);
        if (fastIndicator != null)
            ObjectPoolManager.New(fastIndicator, 30);
        if (undeadIndicator != null)
            ObjectPoolManager.New(undeadIndicator, 30);
        if (swarmIndicator != null)
            ObjectPoolManager.New(swarmIndicator, 30);
        if (imageIndicator != null)
            ObjectPoolManager.New(imageIndicator, 30);
        if (mechanicalIndicator != null)
            ObjectPoolManager.New(mechanicalIndicator, 30);
        if (timelapseIndicator != null)
            ObjectPoolManager.New(timelapseIndicator, 30);
        if (avengerIndicator != null)
            ObjectPoolManager.New(avengerIndicator, 30);
        if (bulkyIndicator != null)
            ObjectPoolManager.New(bulkyIndicator, 30);
        if (timelapseEffect != null)
            ObjectPoolManager.New(timelapseEffect, 30);
    }

    /// <summary>
    /// Classic mode gets the classic template, and every other mode gets the express one.
    /// </summary>
    public IModeTemplate GetMode()
    {
        IModeTemplate temp = null;
        if (EleMode.InClassicMode())
        {
            temp = new ClassicModeTemplate();
        }
        else
        {
            temp = new ExpressModeTemplate();
        }
        return temp;
    }

    //waveId passed starts from 0 (index)
    public static Wave GetWave(int waveID)
    {
        return instance._GetWave(waveID);
    }
    /// <summary>
    /// Example: index 0 becomes waveID 1 and modWave 0. An index past the last round raises waveID
    /// but caps modWave, so HP, ability and type repeat the last round's values while the bounty
    /// and boss checks use the uncapped waveID.
    /// </summary>
    public Wave _GetWave(int waveID)
    {
        //waveId passed starts from 0 (index)
        waveID += 1; 
        
        //last wave index: express 29, classic 54
        int lastWaveIndex = EleMode.InExpressMode() ? Setting.NUMBER_OF_ROUND - 1 : Setting.NUMBER_OF_ROUND_ENDLESS - 1;

        //wave index is capped at the last round
        int modWave = Mathf.Min(waveID - 1, lastWaveIndex);

        //base hp for the wave
        float foeHP = mode.GetWaveHp(modWave);

        SubWave subwave = new SubWave();

        // Every map spawns 30 creeps. Only the spawn interval and move speed differ, and any
        // unlisted map ID takes the last branch.
        int mapId = ELETD_UI.UIM_Play1.currentMapIndex;
        if (mapId == 0) //demoonslough
        {
            subwave.count = 30;
            subwave.interval = 0.5f;
            subwave.overrideMoveSpd = 4.6f;

        }
        else if (mapId == 1) //suioifall
        {
            subwave.count = 30;
            subwave.interval = 0.6f;
            subwave.overrideMoveSpd = 3.8f;

        }
        else if (mapId == 2) //sparkfort
        {
            subwave.count = 30;
            subwave.interval = 0.42f;
            subwave.overrideMoveSpd = 5.5f;

        }
        else //tutorialmap
        {
            subwave.count = 30;
            subwave.interval = 0.5f;
            subwave.overrideMoveSpd = 4.6f;
        }


        subwave.unit = creepPrefab;
        // Base wave HP from the template, scaled by the difficulty-based multiplier from the
        // config.
        subwave.overrideHP = foeHP * HPMultiplier;
        subwave.overrideLifeCost = 1;
        // Needs creepABList to have an entry for every index up to lastWaveIndex, or this indexer
        // throws.
        subwave.specialAB = creepABList[modWave];
        subwave.eleType = GetWaveTypeIndex(modWave);

        CreepSpritePair cAsset = _CreepSpriteManager.GetCreepSprite(GetWaveTypeIndex(modWave));
        subwave.spriteF = cAsset.spriteF;
        subwave.spriteB = cAsset.spriteB;
        subwave.spriteScale = cAsset.scale;

        //Reward
        int foeCash = 0;
        // The bounty uses the one-based waveID. Once waveID passes upperBound, creeps pay 0.
        if (waveID <= upperBound)
            foeCash = mode.CalculateBounty(bountyMultiplier, waveID);
        subwave.overrideValue = new List<int> { foeCash, 0 };

        Wave _wave = new Wave();
        _wave.subWaveList.Add(subwave);
        _wave.duration = 30;
        _wave.waveID = waveID;
        // SetMana returns the wave, which is reassigned here.
        _wave = mode.SetMana(_wave);

        //Boss Wave
        if (EleMode.InClassicMode() && _wave.waveID > Setting.NUMBER_OF_ROUND_ENDLESS)
        {
            Debug.Log("boss wave " + (_wave.waveID - Setting.NUMBER_OF_ROUND_ENDLESS));
            // HP compounds by 1.2 per boss wave. The second boss wave, for example, multiplies it
            // by 1.2^2 = 1.44.
            subwave.overrideHP *= (float)System.Math.Pow(1.2, (_wave.waveID - Setting.NUMBER_OF_ROUND_ENDLESS));
            subwave.overrideLifeCost = 3;
            subwave.overrideValue = new List<int> { 0, 0 };
            // The integer Random.Range excludes its maximum, so the boss ability is one of the
            // enum values 1 to 7.
            subwave.specialAB = (_EleCreepSpecial)Random.Range(1, 8);

            bossAbility = subwave.specialAB;
        }

        return _wave;
    }

    public static _EleCreepSpecial GetWaveAbility(int index)
    {
        // Any index outside the configured list, such as a boss wave, gets the last recorded boss
        // ability.
        if (index < 0 || index >= instance.creepABList.Count)
            return bossAbility;
        return instance.creepABList[index];
    }

    public static string GetWaveType(int index)
    {
        return instance._GetWaveType(index);
    }
    public string _GetWaveType(int index)
    {
        // An index past the list reports Composite. Within range, a stored value of -1 yields 0,
        // which also means Composite, and any other value v names _BaseElement v.
        if (index >= typeList.Count)
            return "Composite";

        int matchIndex = GetWaveTypeIndex(index);
        if (matchIndex == 0)
            return "Composite";

        return ((_BaseElement)(matchIndex - 1)).ToString();
    }

    public static int GetWaveTypeIndex(int index)
    {
        return instance._GetWaveTypeIndex(index);
    }
    public int _GetWaveTypeIndex(int index)
    {
        // The index is clamped into the list, so out-of-range indices reuse the first or last
        // entry. This expects typeList to be non-empty.
        index = Mathf.Clamp(index, 0, typeList.Count - 1);
        return typeList[index] + 1;
    }

    public static int GetDurationToNextWave(int waveId)
    {
        int timeout = 8;
        int difficulty = EleMode.GetDifficulty();
        // Rush mode skips the template: 30 seconds on classic waves divisible by 5, and 0
        // otherwise.
        if (EleMode.InRushMode())
        {
            return EleMode.InClassicMode() && waveId % 5 == 0 ? 30 : 0;
        }

        IModeTemplate temp = null;
        if (EleMode.InClassicMode())
        {
            temp = new ClassicModeTemplate();
        }
        else
        {
            temp = new ExpressModeTemplate();
        }

        timeout = temp.GetDelay(waveId, difficulty);
        return timeout;
    }


    public static float GetCreepHP(int waveIndex)
    {
        // Base HP is clamped to the last endless round. Above that round, the same 1.2-per-wave
        // boss compounding as _GetWave is applied.
        float HP = instance.mode.GetWaveHp(Mathf.Clamp(waveIndex,0, Setting.NUMBER_OF_ROUND_ENDLESS - 1)) * instance.HPMultiplier;

        if (waveIndex > Setting.NUMBER_OF_ROUND_ENDLESS)
        {
            HP *= (float)System.Math.Pow(1.2, waveIndex - Setting.NUMBER_OF_ROUND_ENDLESS);
        }

        return HP;
    }

}
