/*
 * Plain data holders with no behaviour: a SeFixtureInfo owns one SeFixtureInfoData, which points
 * to a home and an away SeFixtureInfoTeamData. Each team holds its kit colours, tactics and an
 * array of SePlayerInfo with looks and skill values. Nothing here checks or fills the values. Only
 * the outer fixtureInfo and the two player size defaults are set when an object is created.
 */
using UnityEngine;

namespace cyberio
{
	/// <summary>
	/// The fixture as handed to the 3D match engine: venue, crowd, leg details and both sides.
	/// Player arrays are 1-based (index 0 unused), as the engine numbers its players.
	/// </summary>
	public class SeFixtureInfo
	{
		public class SePlayerInfo
		{
			public int id;
			public string foreName;
			public string surName;
			public int pos;
			public string foot;
			public int rating;
			public float fitness;
			public int injType;

			public int skinColour;
			public int hairStyle;
			public int hairColour;
			public int facialHair;
			/// <summary>
			/// These two defaults are the only player fields given a value at construction. A
			/// player whose size is never assigned still gets 1.8 and 75 instead of zero.
			/// </summary>
			public float height = 1.8f;
			public float weight = 75f;

			public float aggression;
			public float composure;
			public float concentration;
			public float pace;
			public float strength;
			public float aerialAbility;
			public float leadership;
			public float positioning;
			public float commandOfArea;
			public float distribution;
			public float handling;
			public float oneOnOnes;
			public float shotStopping;
			public float savingPenalties;
			public float flair;
			public float marking;
			public float tackling;
			public float creativity;
			public float movement;
			public float finishing;
			public float dribbling;
			public float longshots;
			public float crossing;
			public float control;
			public float longPassing;
			public float passing;
			public float corners;
			public float freekicks;
			public float penalties;
			public float stamina;
			public float workRate;
		}

		public class SeFixtureInfoTeamData
		{
			public short clubDataID;
			public string name;
			public string manager;
			public bool isAI;
			public string kitID;
			public string kitIDAway;
			public Color colour;
			public Color numberColour;
			public Color colourAway;
			public Color numberColourAway;
			public int formationID;
			public cInstructions inst;
			public SePlayerInfo[] players;
		}

		public class SeFixtureInfoData
		{
			public int seed;
			public string date;
			public string stadium;
			public int capacity;
			public int attendance;
			public bool extraTime;
			public bool penalties;
			public bool isLeg2;
			public int leg1HomeScore;
			public int leg1AwayScore;
			public SeFixtureInfoTeamData home;
			public SeFixtureInfoTeamData away;
		}

		/// <summary>
		/// It is created with the object, but its home and away teams start null. Both must be
		/// assigned before either side is read.
		/// </summary>
		public SeFixtureInfoData fixtureInfo = new SeFixtureInfoData();
	}
}
