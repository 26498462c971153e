namespace cyberio
{
	/// <summary>
	/// Manager points given for an event, with the translation key of the reason shown in the
	/// toast. A value type, so an award handed on and doubled for VIP leaves the shared constant
	/// as it was.
	/// </summary>
	public struct ManagerPointAward
	{
		public int ManagerPoints;
		public string ReasonTextKey;
	}
}
