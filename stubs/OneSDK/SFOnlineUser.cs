// Stand-in for OneSDK's SFOnlineUser, the signed-in channel user. No one signs in through OneSDK here, so
// the game never gets one (Game.sfUser stays null); the class holds what the SDK would give.
public class SFOnlineUser
{
	readonly string channelId, channelUserId, token, productCode;

	public SFOnlineUser(long id, string channelId, string channelUserId, string userName, string token, string productCode)
	{
		this.channelId = channelId; this.channelUserId = channelUserId; this.token = token; this.productCode = productCode;
	}

	public string getChannelId() { return channelId; }
	public string getChannelUserId() { return channelUserId; }
	public string getToken() { return token; }
	public string getProductCode() { return productCode; }
}
