using System.Collections;
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// A list of ints that can be stored as a dictionary value.
	/// </summary>
	public class ListInt : ICollection<int>
	{
		public List<int> List = new List<int>();

		public void Add(int value)
		{
			List.Add(value);
		}

		// The collection members a save needs to read the list back.
		int ICollection<int>.Count
		{
			get { return List.Count; }
		}

		bool ICollection<int>.IsReadOnly
		{
			get { return false; }
		}

		void ICollection<int>.Clear()
		{
			List.Clear();
		}

		void ICollection<int>.CopyTo(int[] array, int arrayIndex)
		{
			List.CopyTo(array, arrayIndex);
		}

		bool ICollection<int>.Remove(int value)
		{
			return List.Remove(value);
		}

		bool ICollection<int>.Contains(int value)
		{
			return List.Contains(value);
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
