/*
 * Builds a fixed table of 25 injuries with ids 1 to 25 in the order they are added. Each entry has
 * a height, direction and cause code looked up from the three string maps, and a severity from 1
 * to 5. Severity decides whether the physio comes on (2 and up) and whether the player must go off
 * (3 and up). getDuration turns severity into days out, drawing between that severity's minDays
 * and maxDays entries with the engine's random source. isInjuryRecordState names the engine states
 * that close an injury, which cMatch uses to record it in the stats.
 */
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// The injuries a challenge can cause, keyed by injury id (0 = none), with the codes their
	/// height, direction and cause are given in, and the treatment each needs.
	/// </summary>
	public class cInjuries
	{
		/// <summary>
		/// height, direction and cause hold the integer codes from the maps below, not their names.
		/// </summary>
		public class cInjuredPart
		{
			public string name;
			public int height;
			public int direction;
			public int cause;
			// 1 knock .. 5 the most serious
			public int severity;

			public cInjuredPart(string name, int height, int direction, int cause, int severity)
			{
				this.name = name;
				this.height = height;
				this.direction = direction;
				this.cause = cause;
				this.severity = severity;
			}
		}

		/// <summary>
		/// Field initialisers run before the constructor body, so these three maps are filled by
		/// the time the constructor reads codes from them.
		/// </summary>
		public Dictionary<string, int> height = new Dictionary<string, int>
		{
			{ "FOOT", 0 },
			{ "LOWLEG", 1 },
			{ "KNEE", 2 },
			{ "HIGHLEG", 3 },
			{ "BODY", 4 },
			{ "HEAD", 5 }
		};

		public Dictionary<string, int> direction = new Dictionary<string, int>
		{
			{ "FRONT", 0 },
			{ "BACK", 1 },
			{ "SIDE", 2 },
			{ "ANY", 3 }
		};

		/// <summary>
		/// direction and causes each have their own "ANY" key, with different codes (3 and 2), so
		/// the constructor keeps them apart as ANY and CANY.
		/// </summary>
		public Dictionary<string, int> causes = new Dictionary<string, int>
		{
			{ "CHALLENGE", 0 },
			{ "NONCONTACT", 1 },
			{ "ANY", 2 }
		};

		/// <summary>
		/// Keyed by the ids the constructor hands out from 1 upwards; no entry has id 0.
		/// </summary>
		public Dictionary<int, cInjuredPart> data = new Dictionary<int, cInjuredPart>();

		// days out for each severity (index = severity)
		internal static readonly int[] minDays = { 0, 1, 4, 14, 35, 90 };
		/// <summary>
		/// Both tables are indexed by severity, so severity 3 lasts 14 to 34 days and severity 5
		/// lasts 90 to 200; index 0 gives 0 days.
		/// </summary>
		internal static readonly int[] maxDays = { 0, 3, 13, 34, 89, 200 };

		/// <summary>
		/// Only used for the random draw in getDuration.
		/// </summary>
		private cSoccerEngine soccerEngine;

		public cInjuries(cSoccerEngine soccerEngine)
		{
			this.soccerEngine = soccerEngine;

			// Local copies of the map codes keep the table below short.
			int FOOT = height["FOOT"], LOWLEG = height["LOWLEG"], KNEE = height["KNEE"], HIGHLEG = height["HIGHLEG"];
			int BODY = height["BODY"], HEAD = height["HEAD"];
			int FRONT = direction["FRONT"], BACK = direction["BACK"], SIDE = direction["SIDE"], ANY = direction["ANY"];
			int CHALLENGE = causes["CHALLENGE"], NONCONTACT = causes["NONCONTACT"], CANY = causes["ANY"];

			// Post-increment gives the first entry id 1 and the last id 25.
			int id = 1;
			// knocks
			data.Add(id++, new cInjuredPart("dead leg", HIGHLEG, ANY, CHALLENGE, 1));
			data.Add(id++, new cInjuredPart("bruised ankle", FOOT, ANY, CHALLENGE, 1));
			data.Add(id++, new cInjuredPart("shin knock", LOWLEG, FRONT, CHALLENGE, 1));
			data.Add(id++, new cInjuredPart("winded", BODY, ANY, CHALLENGE, 1));
			data.Add(id++, new cInjuredPart("cut head", HEAD, ANY, CHALLENGE, 1));
			// minor
			data.Add(id++, new cInjuredPart("twisted ankle", FOOT, ANY, CANY, 2));
			data.Add(id++, new cInjuredPart("calf strain", LOWLEG, BACK, CANY, 2));
			data.Add(id++, new cInjuredPart("bruised knee", KNEE, ANY, CHALLENGE, 2));
			data.Add(id++, new cInjuredPart("bruised ribs", BODY, SIDE, CHALLENGE, 2));
			data.Add(id++, new cInjuredPart("back spasm", BODY, BACK, CANY, 2));
			data.Add(id++, new cInjuredPart("concussion", HEAD, ANY, CHALLENGE, 2));
			// moderate
			data.Add(id++, new cInjuredPart("sprained ankle", FOOT, ANY, CHALLENGE, 3));
			data.Add(id++, new cInjuredPart("hamstring strain", HIGHLEG, BACK, CANY, 3));
			data.Add(id++, new cInjuredPart("groin strain", HIGHLEG, ANY, NONCONTACT, 3));
			data.Add(id++, new cInjuredPart("knee ligament strain", KNEE, SIDE, CHALLENGE, 3));
			data.Add(id++, new cInjuredPart("shoulder sprain", BODY, ANY, CHALLENGE, 3));
			// serious
			data.Add(id++, new cInjuredPart("torn hamstring", HIGHLEG, BACK, CANY, 4));
			data.Add(id++, new cInjuredPart("fractured foot", FOOT, ANY, CHALLENGE, 4));
			data.Add(id++, new cInjuredPart("damaged knee cartilage", KNEE, ANY, CHALLENGE, 4));
			data.Add(id++, new cInjuredPart("broken ribs", BODY, ANY, CHALLENGE, 4));
			data.Add(id++, new cInjuredPart("dislocated shoulder", BODY, ANY, CHALLENGE, 4));
			// very serious
			data.Add(id++, new cInjuredPart("broken leg", LOWLEG, ANY, CHALLENGE, 5));
			data.Add(id++, new cInjuredPart("cruciate ligament rupture", KNEE, ANY, CANY, 5));
			data.Add(id++, new cInjuredPart("broken ankle", FOOT, BACK, CHALLENGE, 5));
			data.Add(id++, new cInjuredPart("fractured skull", HEAD, ANY, CHALLENGE, 5));
		}

		// the physio comes on for anything beyond a knock
		public bool needsPhysio(cInjuredPart part)
		{
			// A null part never needs the physio.
			return part != null && part.severity >= 2;
		}

		// the player has to go off
		public bool needsMedics(cInjuredPart part)
		{
			// Severity 3 and above; these parts also pass needsPhysio.
			return part != null && part.severity >= 3;
		}

		// the last state of each injury path (405 got up, 407 treated, 406 carried off) records it
		public bool isInjuryRecordState(int engineState)
		{
			return engineState == 405 || engineState == 406 || engineState == 407;
		}

		// days out
		public int getDuration(cInjuredPart part)
		{
			// No part means no time out.
			if (part == null)
			{
				return 0;
			}
			// Clamping keeps the index inside both six-entry tables, whatever severity a part
			// carries.
			int severity = part.severity < 0 ? 0 : (part.severity > 5 ? 5 : part.severity);
			int min = minDays[severity];
			int max = maxDays[severity];
			// rand.Int gets the size of the span (10 for severity 2: 4 to 13 days), and its draw
			// is added to the minimum.
			return min + soccerEngine.rand.Int(max - min + 1);
		}
	}
}
