/*
 * Fills a game's configuration by running the mode's five Setup steps in a fixed order, each step
 * receiving what the previous one returned.
 */
namespace Assets.GameModes
{
    public static class GameMode
    {
        public static GameConfiguration SetupGame(GameConfiguration config, IModeTemplate mode)
        {
            config = mode.SetupMultiplier(config);
            config = mode.SetupHPList(config);
            config = mode.SetupUnitList(config);
            config = mode.SetupAbility(config);
            config = mode.SetupRemainingValues(config);
            return config;
        }
    }
}
