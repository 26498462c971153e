namespace cyberio
{
	/// <summary>
	/// One effect of a facility: a translation template with {Beneficiary} and {Increase}, and
	/// the boost each level adds (0.05 = 5%).
	/// </summary>
	public class FacilityBenefit
	{
		public string TemplateText;
		public string Beneficiary;
		public float BoostPerLevel;
	}
}
