/// <summary>
/// Reward kinds in which LADDOO is 0, which also makes it the default value.
/// </summary>
public enum RewardType
{
    LADDOO,
    BOOSTER
};
