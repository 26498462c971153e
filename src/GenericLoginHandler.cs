/*
 * Holds a login result. The constructor stores a success flag plus an optional user ID and auth
 * code, each defaulting to an empty string, and the getters return those values unchanged.
 */
namespace cyberio
{
	public class GenericLoginHandler : ILoginHandler
	{
		private bool success;
		private string userId;
		private string authCode;

		public GenericLoginHandler(bool success, string userId = "", string authCode = "")
		{
			this.success = success;
			this.userId = userId;
			this.authCode = authCode;
		}

		public bool GetLoginResult()
		{
			return this.success;
		}

		public string GetLoginUserId()
		{
			return this.userId;
		}

		public string GetLoginAuthCode()
		{
			return this.authCode;
		}
	}
}
