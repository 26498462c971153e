/*
 * Login provider whose Login at once invokes the callback with a failed result.
 */
namespace cyberio
{
	public class OneSDKLogin : ILogin
	{
		public OneSDKLogin ()
		{
		}

		public void Login(LoginCallBack loginCallback)
		{
			loginCallback.Invoke (new GenericLoginHandler (false));
		}
	}
}
