using System;

namespace cyberio
{
	/// <summary>
	/// State of the free pack given for connecting a Facebook account.
	/// </summary>
	[Serializable]
	public class FacebookRewardData
	{
		public int connectFreePackAvailable;
		public bool connectFreePackUnlocked;
		public bool connectFreePackClaimed;
		public bool hasConnectedFacebook;
	}
}
