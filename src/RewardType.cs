/// <summary>Rewards of a rewarded ad.</summary>
public enum RewardType { FreeHint }
