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

		static bool Clashes(Color a, Color b)
		{
			float dr = a.r - b.r;
			float dg = a.g - b.g;
			float db = a.b - b.b;
			return Mathf.Sqrt(dr * dr + dg * dg + db * db) < CLASH_DISTANCE;
		}
	}
}
