using System;
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// One match. Index 0 of every two-slot array is the home side. An unplayed fixture has
	/// possession 0; pen holds -1 while no shoot-out took place. The tm1_/tm2_ rows hold the match
	/// squads, 11 starters then the substitutes.
	/// </summary>
	[Serializable]
	public class Fixture
	{
		public const int SQUAD_SIZE = 18;

		public enum CompetitionTypes
		{
			LeagueFixture = 2,
			CupFixture = 3,
			ContinentalFixture = 4,
			RandomFixture = 5,
			PromotionFixture = 7,
			RelegationFixture = 8
		}

		public DateTime Time;
		public int dateoffset;
		public int competitiontype;
		public int competitionid;
		public int countryid;
		public int stadiumid;
		public int attendance;

		public short[] clubid = new short[2];
		public byte[] score = new byte[2];
		public short[] pen = new short[] { -1, -1 };
		public byte[] possession = new byte[2];
		public byte[] shotsongoal = new byte[2];
		public byte[] shotsontarget = new byte[2];
		public byte[] corners = new byte[2];
		public Formation[] formation = new Formation[2];
		public int manofmatch;

		public List<Goal> goal = new List<Goal>();
		public List<Assist> assist = new List<Assist>();
		public List<GameEvent> yellow = new List<GameEvent>();
		public List<GameEvent> red = new List<GameEvent>();
		public List<Injury> injury = new List<Injury>();
		public List<Sub> sub = new List<Sub>();

		public int[] tm1_playerid = new int[SQUAD_SIZE];
		public byte[] tm1_performance = new byte[SQUAD_SIZE];
		public short[] tm1_timestarted = new short[SQUAD_SIZE];
		public short[] tm1_timefinished = new short[SQUAD_SIZE];
		public int[] tm2_playerid = new int[SQUAD_SIZE];
		public byte[] tm2_performance = new byte[SQUAD_SIZE];
		public short[] tm2_timestarted = new short[SQUAD_SIZE];
		public short[] tm2_timefinished = new short[SQUAD_SIZE];

		public static bool IsFixtureForClub(Fixture fixture, int clubid)
		{
			return clubid != 0 && (fixture.clubid[0] == clubid || fixture.clubid[1] == clubid);
		}

		/// <summary>
		/// A derby, a continental tie or a promotion or relegation play-off.
		/// </summary>
		public static bool IsBigMatch(Fixture fixture)
		{
			if (fixture.competitiontype == (int)CompetitionTypes.ContinentalFixture
				|| fixture.competitiontype == (int)CompetitionTypes.PromotionFixture
				|| fixture.competitiontype == (int)CompetitionTypes.RelegationFixture)
			{
				return true;
			}
			return Club.AreRivals(fixture.clubid[0], fixture.clubid[1]);
		}

		/// <summary>
		/// Round-robin pairings for numClubs slots met numRounds times: [turn][match][0 home, 1 away].
		/// The circle method keeps slot 0 fixed and rotates the rest; each club alternates home and
		/// away, and every further round repeats the first with home and away swapped.
		/// </summary>
		public static int[][][] GetFixtureArray(int numClubs, int numRounds)
		{
			int slots = numClubs % 2 == 0 ? numClubs : numClubs + 1;
			int turnsPerRound = slots - 1;
			int matchesPerTurn = slots / 2;
			if (numRounds < 1)
			{
				numRounds = 1;
			}

			int[][][] single = new int[turnsPerRound][][];
			int[] circle = new int[slots];
			for (int i = 0; i < slots; i++)
			{
				circle[i] = i;
			}

			for (int turn = 0; turn < turnsPerRound; turn++)
			{
				List<int[]> pairs = new List<int[]>();
				for (int m = 0; m < matchesPerTurn; m++)
				{
					int a = circle[m];
					int b = circle[slots - 1 - m];
					if (a >= numClubs || b >= numClubs)
					{
						continue;
					}
					bool swap = m == 0 ? turn % 2 == 1 : m % 2 == 1;
					pairs.Add(swap ? new int[] { b, a } : new int[] { a, b });
				}
				single[turn] = pairs.ToArray();

				int last = circle[slots - 1];
				for (int i = slots - 1; i > 1; i--)
				{
					circle[i] = circle[i - 1];
				}
				circle[1] = last;
			}

			int[][][] result = new int[turnsPerRound * numRounds][][];
			for (int round = 0; round < numRounds; round++)
			{
				for (int turn = 0; turn < turnsPerRound; turn++)
				{
					int[][] source = single[turn];
					int[][] copy = new int[source.Length][];
					for (int m = 0; m < source.Length; m++)
					{
						copy[m] = round % 2 == 0 ? new int[] { source[m][0], source[m][1] } : new int[] { source[m][1], source[m][0] };
					}
					result[round * turnsPerRound + turn] = copy;
				}
			}
			return result;
		}
	}
}
