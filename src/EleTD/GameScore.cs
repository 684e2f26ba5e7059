/*
 * WaveScore computes a wave's bonus once, in its constructor; GameScore only holds totals.
 */
using UnityEngine;
using System.Linq;
using TDTK;
using Assets.GameModes;

namespace EleTD{
public class WaveScore {
	public int waveIndex;
	public int baseScore=1;
	public int missed;
	public float cleanMul;
	public float speedMul;
	public float difficultyMul;
	public int totalBonus;
	
	public WaveScore(int idx, int baseS, int miss, float duration){
		waveIndex=idx;
		baseScore=baseS;

		difficultyMul=EleScoreManager.GetDifficultyMultiplier();

		//regular
		if(idx <= Setting.NUMBER_OF_ROUND_ENDLESS)
		{
			missed=miss;
			cleanMul=(missed==0)?1.3f:1.0f;
			// Example: a duration of 20.2 rounds up to 21, giving 1.9-0.63 = 1.27. With no misses
			// and base 100 at difficulty multiplier 1, the bonus is round(165.1) = 165. Durations
			// over 63 give 0.
			speedMul=Mathf.Max(0.0f, 1.9f-Mathf.Ceil(duration)*0.03f);
			float multiplier=Mathf.Max(0f, difficultyMul * cleanMul * speedMul);
			totalBonus=(int)Mathf.Round(baseScore * multiplier);
		}
		//boss
		else
		{
			float multiplier = Mathf.Max(0f, difficultyMul);
			totalBonus=(int)Mathf.Round(baseScore * multiplier);
		}
	}
}




public class GameScore {
	public int score;
	public int worthBonus;
	public float speedMul;
	public int bossBonus;
	public int totalScore;
	
	public GameScore(){}

}
}
