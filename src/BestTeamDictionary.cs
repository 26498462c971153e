using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// A team of the month or season, keyed by line: "gk", "def", "mid" and "forward".
	/// </summary>
	public class BestTeamDictionary
	{
		public Dictionary<string, PlayerForBestTeamList> List = new Dictionary<string, PlayerForBestTeamList>();

		public PlayerForBestTeamList this[string line]
		{
			get
			{
				return List[line];
			}
			set
			{
				List[line] = value;
			}
		}

		public void Add(string line, PlayerForBestTeamList players)
		{
			List.Add(line, players);
		}
	}
}
