namespace Assets.GameModes
{
    /// <summary>
    /// Express: 30 rounds and the game ends. Classic's steps with shorter, steeper numbers, all chosen
    /// for this build except the start mana, which EleMode.Init gives.
    /// </summary>
    public class ExpressModeTemplate : ClassicModeTemplate
    {
        protected override int Rounds { get { return Setting.NUMBER_OF_ROUND; } }
        protected override float BaseHp { get { return 25f; } }
        protected override float HpGrowth { get { return 1.2f; } }
        protected override float BaseBounty { get { return 4f; } }
        protected override float BountyPerWave { get { return 2f; } }
        protected override int BaseDelay { get { return 10; } }
        protected override int ManaWaveInterval { get { return 2; } }
        protected override int FirstAbilityRound { get { return 3; } }

        public override int GetStartMana() { return 2; }
    }
}
