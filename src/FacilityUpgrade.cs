/*
 * Declares an empty class with no fields, properties or methods.
 */
namespace cyberio
{
	public class FacilityUpgrade
	{
	}
}
