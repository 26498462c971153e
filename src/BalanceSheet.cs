namespace cyberio
{
	/// <summary>
	/// One week of the managed club's income and costs.
	/// </summary>
	public class BalanceSheet
	{
		public double GateReceipts;
		public double SeasonTicketReceipts;
		public double TVRevenue;
		public double Sponsor;
		public double Merchandise;
		public double PrizeMoney;
		public double TransfersIn;
		public double OtherIncome;

		public double PlayerWages;
		public double StaffWages;
		public double TrainingGround;
		public double YouthAcademy;
		public double Administration;
		public double Overheads;
		public double GroundMaintenance;
	}
}
