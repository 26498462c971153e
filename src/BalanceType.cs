/*
 * Names the span a balance is kept over; Season is its only member.
 */
namespace cyberio
{
	public enum BalanceType
	{
		Season
	}
}
