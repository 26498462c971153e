/*
 * Fills the level's trait offer and checks it holds fifteen distinct ids, each one from
 * ManagerTraitData.AllManagerTraits.
 */
using System.Linq;
using cyberio;
using Xunit;

public class ManagerTraitsTests
{
	[Fact]
	public void OffersFifteenDistinctTraitsFromTheTraitList()
	{
		ManagerTraits.fillLevelManagerTraits();

		var offered = ManagerTraits.getAvailableTraits();
		Assert.Equal(15, offered.Count);
		Assert.Equal(15, offered.Distinct().Count());
		Assert.All(offered, id => Assert.Contains(id, ManagerTraitData.AllManagerTraits));
	}
}
