/*
 * Contract for login providers: Login reports its outcome through the supplied callback.
 */
namespace cyberio
{
	public interface ILogin
	{
		void Login(LoginCallBack loginCallback);
	}
}
