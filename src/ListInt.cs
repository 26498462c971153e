using System.Collections;
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// A list of ints that can be stored as a dictionary value.
	/// </summary>
	public class ListInt : IEnumerable<int>
	{
		public List<int> List = new List<int>();

		public void Add(int value)
		{
			List.Add(value);
		}

		public IEnumerator<int> GetEnumerator()
		{
			return List.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return List.GetEnumerator();
		}
	}
}
