/*
 * Declares ManagedRatingList, a class with no fields or methods of its own.
 */
namespace cyberio
{
	public class ManagedRatingList
	{
	}
}
