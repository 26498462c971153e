namespace cyberio
{
	/// <summary>
	/// Receives the outcome of an ILogin's login.
	/// </summary>
	public delegate void LoginCallBack(ILoginHandler loginHandler);
}
