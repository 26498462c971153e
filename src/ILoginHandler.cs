namespace cyberio
{
	/// <summary>
	/// The outcome of a login: whether it succeeded, the user id and the auth code.
	/// </summary>
	public interface ILoginHandler
	{
		bool GetLoginResult();
		string GetLoginUserId();
		string GetLoginAuthCode();
	}
}
