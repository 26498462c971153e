namespace cyberio
{
	/// <summary>
	/// An array of ints that can be stored as a dictionary value.
	/// </summary>
	public class ArrayInt
	{
		public int[] Array = new int[0];
	}
}
