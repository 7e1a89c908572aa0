/// <summary>
/// Reward rarity tiers numbered by declaration order: COMMON 0, MEDIUM 1, RARE 2.
/// </summary>
public enum RewardCategory
{
    COMMON,
    MEDIUM,
    RARE
};
