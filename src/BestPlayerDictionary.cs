using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// The players of the month, one per league, keyed by the league's index in the season's
	/// league list.
	/// </summary>
	public class BestPlayerDictionary
	{
		public Dictionary<int, BestPlayer> List = new Dictionary<int, BestPlayer>();

		public BestPlayer this[int key]
		{
			get
			{
				return List[key];
			}
			set
			{
				List[key] = value;
			}
		}

		public bool ContainsKey(int key)
		{
			return List.ContainsKey(key);
		}

		public void Add(int key, BestPlayer player)
		{
			List.Add(key, player);
		}

		public int Count()
		{
			return List.Count;
		}
	}
}
