using System;
using System.Collections;
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// A list of dates that can be stored as a dictionary value.
	/// </summary>
	public class ListDate : IEnumerable<DateTime>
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
