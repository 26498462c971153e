using System;
using System.Collections;
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// A list of dates that can be stored as a dictionary value.
	/// </summary>
	public class ListDate : ICollection<DateTime>
	{
		public List<DateTime> List = new List<DateTime>();

		public void Add(DateTime value)
		{
			List.Add(value);
		}

		public bool Contains(DateTime value)
		{
			return List.Contains(value);
		}

		// The collection members a save needs to read the list back.
		int ICollection<DateTime>.Count
		{
			get { return List.Count; }
		}

		bool ICollection<DateTime>.IsReadOnly
		{
			get { return false; }
		}

		void ICollection<DateTime>.Clear()
		{
			List.Clear();
		}

		void ICollection<DateTime>.CopyTo(DateTime[] array, int arrayIndex)
		{
			List.CopyTo(array, arrayIndex);
		}

		bool ICollection<DateTime>.Remove(DateTime value)
		{
			return List.Remove(value);
		}

		public IEnumerator<DateTime> GetEnumerator()
		{
			return List.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return List.GetEnumerator();
		}
	}
}
