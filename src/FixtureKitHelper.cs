using UnityEngine;

namespace cyberio
{
	/// <summary>
	/// Picks the kits both sides wear in a fixture. The home side wears its home kit; the away
	/// side wears its home kit too unless that clashes with the home side's first colour, in
	/// which case it changes to its away kit.
	/// </summary>
	public class FixtureKitHelper
	{
		const float CLASH_DISTANCE = 0.3f;

		public Color homeColour1;
		public Color homeColour2;
		public Color awayColour1;
		public Color awayColour2;
		bool awayWearsAwayKit;
		int homeKitStyle;
		int awayKitStyle;
		int awayHomeKitStyle;
		int awayAwayKitStyle;

		public void SetFixtureKits(Color homeHome1, Color homeHome2, Color awayHome1, Color awayHome2, Color awayAway1, Color awayAway2)
		{
			homeColour1 = homeHome1;
			homeColour2 = homeHome2;

			awayWearsAwayKit = Clashes(homeHome1, awayHome1);
			if (awayWearsAwayKit)
			{
				awayColour1 = awayAway1;
				awayColour2 = awayAway2;
			}
			else
			{
				awayColour1 = awayHome1;
				awayColour2 = awayHome2;
			}
			awayKitStyle = awayWearsAwayKit ? awayAwayKitStyle : awayHomeKitStyle;
		}

		public void SetKitStyle(int homeStyle, int awayHomeStyle, int awayAwayStyle)
		{
			homeKitStyle = homeStyle;
			awayHomeKitStyle = awayHomeStyle;
			awayAwayKitStyle = awayAwayStyle;
			awayKitStyle = awayWearsAwayKit ? awayAwayKitStyle : awayHomeKitStyle;
		}

		/// <summary>
		/// The shirt and number colours a figure wears: the sides' kits for their players, and
		/// fixed kits for the keepers (yellow and green), the referee (black) and the staff (white).
		/// </summary>
		public Color[] GetColourUsingPlayerType(SeController.PitchPlayerType type)
		{
			switch (type)
			{
			case SeController.PitchPlayerType.HOME_PLAYER:
				return new[] { homeColour1, homeColour2 };
			case SeController.PitchPlayerType.AWAY_PLAYER:
				return new[] { awayColour1, awayColour2 };
			case SeController.PitchPlayerType.HOME_GOALKEEPER:
				return new[] { Color.yellow, Color.black };
			case SeController.PitchPlayerType.AWAY_GOALKEEPER:
				return new[] { Color.green, Color.black };
			case SeController.PitchPlayerType.REFEREE:
				return new[] { Color.black, Color.white };
			default:
				return new[] { Color.white, Color.black };
			}
		}

		static bool Clashes(Color a, Color b)
		{
			float dr = a.r - b.r;
			float dg = a.g - b.g;
			float db = a.b - b.b;
			return Mathf.Sqrt(dr * dr + dg * dg + db * db) < CLASH_DISTANCE;
		}
	}
}
