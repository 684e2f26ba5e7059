/*
 * Declares a game mode contract: Setup methods that each take a GameConfiguration and return it,
 * plus per-wave queries for delay, wave HP, starting mana, wave mana and bounty.
 */
using TDTK;

namespace Assets.GameModes
{
    public interface IModeTemplate
    {
        GameConfiguration SetupMultiplier(GameConfiguration config);
        GameConfiguration SetupHPList(GameConfiguration config);
        GameConfiguration SetupUnitList(GameConfiguration config);
        GameConfiguration SetupAbility(GameConfiguration config);
        GameConfiguration SetupRemainingValues(GameConfiguration config);

        int GetDelay(int waveId, int difficulty);
        float GetWaveHp(int waveId);
        int GetStartMana();
        Wave SetMana(Wave currentWave);
        int CalculateBounty(float bountyMultiplier, int waveId);
    }
}
