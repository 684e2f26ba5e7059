using System.Collections.Generic;

namespace Assets.GameModes
{
    /// <summary>
    /// A game's wave settings: the caller sets difficulty and chaos mode, GameMode.SetupGame fills the rest
    /// through the mode's Setup steps.
    /// </summary>
    public class GameConfiguration
    {
        public int difficulty;
        public bool isInChaosMode;

        public float hpMultiplier = 1;
        public float bountyMultiplier = 1;

        // Base creep HP of each round, 0-based.
        public List<float> hpList = new List<float>();
        // Element of each round: -1 composite, 0..5 Water..Darkness.
        public List<int> creepList = new List<int>();
        public List<_EleCreepSpecial> creepAbilityList = new List<_EleCreepSpecial>();
        // Last wave (1-based) whose creeps pay a bounty.
        public int upperBound;
    }
}
