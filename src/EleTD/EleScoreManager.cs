/*
 * Keeps the running score for a game. It adds points per creep kill and a WaveScore bonus per
 * cleared wave, and on the mode's last wave applies a net-worth bonus and a speed multiplier.
 * GameOver hands back the accumulated GameScore. perUnitModifier is set one frame after start: 5
 * in classic and 3 otherwise.
 */
using ELETD_UI;
using System.Collections;
using System.Collections.Generic;
using TDTK;
using UnityEngine;

namespace EleTD
{
    public class EleScoreManager : MonoBehaviour
    {
        private static EleScoreManager instance;

        private int score;
        private GameScore gameScore = new GameScore();
        private int perUnitModifier = 3;

        public static int GetScore()
        {
            return instance.score;
        }

        public static void SetScore(int val)
        {
            if (instance != null)
            {
                instance.score = val;
            }
        }

        /// <summary>
        /// Difficulty 0 yields a multiplier of 1.
        /// </summary>
        public static float GetDifficultyMultiplier()
        {
            return EleMode.GetDifficulty() + 1;
        }

        public static void CreepKillGainScore(int waveIndex)
        {
            instance._CreepKillGainScore(waveIndex);
        }

        public void _CreepKillGainScore(int waveIndex)
        {
			// Kills after game over add nothing.
			if (GameControl.IsGameOver())
				return;

			// Example: a kill in wave 10 of classic scores 10 + 5 = 15.
			int perCreepPoint = waveIndex + perUnitModifier;

			if (waveIndex <= Assets.GameModes.Setting.NUMBER_OF_ROUND_ENDLESS)
			{
				score += perCreepPoint;
			}
			else 
            {
				// Boss kills score 200 + 50 per boss wave: the second boss wave gives 300, also
				// tallied in bossBonus.
				int bossWaveIndex = waveIndex - Assets.GameModes.Setting.NUMBER_OF_ROUND_ENDLESS;
				//boss score: last tier reward plus an extra reward per boss round
				int point = 200 + 50 * bossWaveIndex;
                score += point;
				gameScore.bossBonus += point;
			}
            
        }

        public static void WaveCleared(int waveID, bool cleanWave, int missed, float duration)
        {
            instance._WaveCleared(waveID, cleanWave, missed, duration);
        }

        public void _WaveCleared(int waveID, bool cleanWave, int missed, float duration)
        {
            // The target duration uses the same per-creep formula as the kill points, times 30.
            int waveTargetDuration = 30 * (waveID + perUnitModifier);
            if (waveID > Assets.GameModes.Setting.NUMBER_OF_ROUND_ENDLESS)
			{
				int increasedWave = waveID - Assets.GameModes.Setting.NUMBER_OF_ROUND_ENDLESS;
				waveTargetDuration = 30 * (200 + 50 * increasedWave);
            }

            WaveScore ws = new WaveScore(waveID, waveTargetDuration, missed, duration);
            score += ws.totalBonus;
            UIScoreDisplay.Show(ws);

			if (EleMode.InExpressMode() &&  waveID == Assets.GameModes.Setting.NUMBER_OF_ROUND)
				FinalWave();
			if (EleMode.InClassicMode() && waveID == Assets.GameModes.Setting.NUMBER_OF_ROUND_ENDLESS)
			{
                FinalWave();
            }
		}

        /// <summary>
        /// gameScore.score keeps the pre-bonus score. Express finished in 16 minutes gives 20/16 =
        /// 1.25, so speedMul = 0.25 × 2 + 1 = 1.5. At 40 minutes, it gives 0, which zeroes the
        /// score.
        /// </summary>
        public void FinalWave()
        {
            gameScore.score = score;
            int playerNetWorth = GameControl.GetPlayerNetWorth();
            int worthBonus = (int)Mathf.Round(playerNetWorth * 0.5f);
            float targetMinute = EleMode.InExpressMode() ? 20f : 45f;
            float gameMinute = GameControl.GetGameDuration() / 60f;
            float speedMul = Mathf.Max(0f, ((targetMinute / gameMinute) - 1f) * 2f + 1f);

            score = (int)Mathf.Round((score + worthBonus) * speedMul);
            gameScore.worthBonus = worthBonus;
            gameScore.speedMul = speedMul;
		}

        public static GameScore GameOver()
        {
            return instance._GameOver();
        }

        public GameScore _GameOver()
        {
			gameScore.totalScore = score;
			return gameScore;
        }


        IEnumerator Start()
        {
            // Waits one frame before choosing the modifier. Kills before then use the default of
            // 3.
            yield return null;
            if (EleMode.InClassicMode())
                perUnitModifier = 5;
            else
                perUnitModifier = 3;
        }    

        void Awake()
        {
            instance = this;
        }

    }
}
