namespace cyberio
{
	/// <summary>
	/// The transfer status filter of the player search (ClubSearchScreen.transferStatus).
	/// </summary>
	public static class TRANSFER_STATUS
	{
		public const int any = 0;
		public const int not_listed = 1;
		public const int transfer_listed = 2;
		public const int loan_listed = 3;
		public const int free_agent = 4;
	}
}
