using System.Collections.Generic;
using TDTK;
using UnityEngine;

namespace Assets.GameModes
{
    /// <summary>
    /// Classic: 55 rounds, then boss waves. The HP and bounty multipliers are those UIM_Play2's labels
    /// state; every other number here is chosen for this build and is named.
    /// ExpressModeTemplate changes the numbers and keeps the steps.
    /// </summary>
    public class ClassicModeTemplate : IModeTemplate
    {
        // By difficulty (Normal, Hard, VeryHard, Insane), as UIM_Play2's labels state.
        private static readonly float[] HpMultipliers = { 1f, 1.3f, 1.6f, 2f };
        private static readonly float[] BountyMultipliers = { 1f, 1.1f, 1.2f, 1.3f };

        protected virtual int Rounds { get { return Setting.NUMBER_OF_ROUND_ENDLESS; } }
        // Chosen: the first round's creep HP, and the factor it grows by each round.
        protected virtual float BaseHp { get { return 20f; } }
        protected virtual float HpGrowth { get { return 1.12f; } }
        // Chosen: a creep of wave w (1-based) pays (BaseBounty + BountyPerWave * w) gold, times the bounty multiplier.
        protected virtual float BaseBounty { get { return 2f; } }
        protected virtual float BountyPerWave { get { return 1f; } }
        // Chosen: seconds to the next wave at Normal; one less for each difficulty step.
        protected virtual int BaseDelay { get { return 15; } }
        // Chosen: every wave whose number is a multiple of this grants one mana.
        protected virtual int ManaWaveInterval { get { return 3; } }
        // Chosen: rounds (0-based) before this one have no ability; from it on, every second round has one.
        protected virtual int FirstAbilityRound { get { return 5; } }

        private List<float> hpList = new List<float>();

        // As EleMode.Init sets it.
        public virtual int GetStartMana() { return 1; }

        public GameConfiguration SetupMultiplier(GameConfiguration config)
        {
            config.hpMultiplier = HpMultipliers[config.difficulty];
            config.bountyMultiplier = BountyMultipliers[config.difficulty];
            return config;
        }

        public GameConfiguration SetupHPList(GameConfiguration config)
        {
            config.hpList = new List<float>();
            for (int i = 0; i < Rounds; i++) config.hpList.Add((float)System.Math.Round(BaseHp * System.Math.Pow(HpGrowth, i)));
            hpList = config.hpList;
            return config;
        }

        /// <summary>
        /// Each run of seven rounds holds the six elements in their order, then a composite round; in chaos
        /// mode each run is shuffled.
        /// </summary>
        public GameConfiguration SetupUnitList(GameConfiguration config)
        {
            config.creepList = new List<int>();
            while (config.creepList.Count < Rounds)
            {
                List<int> run = new List<int> { 0, 1, 2, 3, 4, 5, -1 };
                if (config.isInChaosMode)
                {
                    for (int i = run.Count - 1; i > 0; i--)
                    {
                        int j = Random.Range(0, i + 1);
                        int swap = run[i]; run[i] = run[j]; run[j] = swap;
                    }
                }
                config.creepList.AddRange(run);
            }
            config.creepList.RemoveRange(Rounds, config.creepList.Count - Rounds);
            return config;
        }

        /// <summary>
        /// From FirstAbilityRound on, every second round has an ability, Healing to Bulky in turn.
        /// </summary>
        public GameConfiguration SetupAbility(GameConfiguration config)
        {
            config.creepAbilityList = new List<_EleCreepSpecial>();
            int abilityCount = System.Enum.GetValues(typeof(_EleCreepSpecial)).Length - 1;
            int next = 0;
            for (int i = 0; i < Rounds; i++)
            {
                _EleCreepSpecial ability = _EleCreepSpecial.None;
                if (i >= FirstAbilityRound && (i - FirstAbilityRound) % 2 == 0)
                {
                    ability = (_EleCreepSpecial)(1 + next % abilityCount);
                    next++;
                }
                config.creepAbilityList.Add(ability);
            }
            return config;
        }

        public GameConfiguration SetupRemainingValues(GameConfiguration config)
        {
            config.upperBound = Rounds;
            return config;
        }

        public int GetDelay(int waveId, int difficulty)
        {
            return BaseDelay - difficulty;
        }

        public float GetWaveHp(int waveId)
        {
            return hpList[Mathf.Clamp(waveId, 0, hpList.Count - 1)];
        }

        public Wave SetMana(Wave currentWave)
        {
            currentWave.mana = currentWave.waveID % ManaWaveInterval == 0 ? 1 : 0;
            return currentWave;
        }

        public int CalculateBounty(float bountyMultiplier, int waveId)
        {
            return Mathf.RoundToInt((BaseBounty + BountyPerWave * waveId) * bountyMultiplier);
        }
    }
}
