namespace cyberio
{
	/// <summary>
	/// Answer of a FacebookManager request: whether it succeeded, and the SDK's result (an
	/// IGraphResult for Graph requests, a message otherwise).
	/// </summary>
	public delegate void FacebookCallback(bool success, object result);
}
