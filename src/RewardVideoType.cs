namespace cyberio
{
	/// <summary>
	/// What a rewarded video is watched for.
	/// </summary>
	public enum RewardVideoType
	{
		DoubleMatchReward,
		FirstFreePackReward,
		ExtraFreePackReward,
		PreMatchPlayerBoost
	}
}
