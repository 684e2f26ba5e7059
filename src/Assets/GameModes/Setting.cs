namespace Assets.GameModes
{
    public static class Setting
    {
        // Rounds of an Express game; the game ends with the last.
        public const int NUMBER_OF_ROUND = 30;
        // Rounds of a Classic game; the waves after it are boss waves.
        public const int NUMBER_OF_ROUND_ENDLESS = 55;
    }
}
