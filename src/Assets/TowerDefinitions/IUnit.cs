/*
 * Holds a unit contract that reports death, and a tower buff ranking where smaller values win.
 */
namespace Assets.TowerDefinitions
{
    public interface IUnit
    {
        bool isDead { get; }

    }

    /// <summary>
    /// GetBuffTarget sorts ascending on this; None and NonBuffable make IsBuffAble false.
    /// </summary>
    public enum _BuffPriority { Tier4Special=1, Tier3Dual=2, Tier2Triple=3, Tier2Support=4, Tier3Single=5, Tier2Dual=6, Tier1Triple=7, Tier1Support=8, Tier2Single=9, Tier1Dual=10, Tier1Single=11, None=12, NonBuffable=13 };
}
