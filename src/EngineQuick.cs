using System;
using System.Collections.Generic;
using System.Linq;

namespace cyberio
{
	/// <summary>
	/// The quick result engine: plays a fixture without the 3D match, from the two squads loaded
	/// into Game.g_tm by Game.PreFixture, and writes the result into the fixture as the 3D engine's
	/// result would be written (score, events, squad rows, statistics, man of the match). Also
	/// answers the two-leg questions of continental ties.
	/// </summary>
	public static class EngineQuick
	{
		public class ContinentalSecondLegDetails
		{
			public bool isSecondLeg;
			public Fixture firstLegFix;
			public bool penaltiesRequired;
		}

		const int NUM_STARTING = 11;
		const int MATCH_MINUTES = 90;
		const int MAX_SUBS = 3;
		const int SECOND_LEG_MAX_DAYS = 42;
		const float BASE_GOALS = 1.3f;
		const float HOME_ADVANTAGE = 3f;
		const float RATING_SCALE = 20f;
		const int POS_GK = 1;
		const int POS_DEF = 14;
		const int POS_MID = 8176;
		const int POS_FWD = 57344;

		/// <summary>
		/// A continental tie's second leg: the same two clubs met the other way round in the same
		/// competition within the six weeks before, outside the group stage. Penalties are
		/// required once a played second leg leaves the aggregate and the away goals level, or a
		/// played final ends level.
		/// </summary>
		public static ContinentalSecondLegDetails IsContinentalSecondLeg(Fixture fixture)
		{
			ContinentalSecondLegDetails details = new ContinentalSecondLegDetails();
			if (fixture.competitiontype != (int)Fixture.CompetitionTypes.ContinentalFixture)
			{
				return details;
			}
			ContinentalComp comp;
			if (Game.instance.g_continentalCompetitions.TryGetValue(fixture.competitionid, out comp) && comp != null && comp.Status == ContinentalCompStatus.GroupStage)
			{
				return details;
			}

			foreach (FixtureSet set in Game.instance.g_season.Schedule.schedule)
			{
				if (set.Date >= fixture.Time)
				{
					break;
				}
				if (set.Date < fixture.Time.AddDays(-SECOND_LEG_MAX_DAYS))
				{
					continue;
				}
				foreach (Fixture other in set.Fixtures)
				{
					if (other != fixture && other.competitiontype == fixture.competitiontype && other.competitionid == fixture.competitionid
						&& other.clubid[0] == fixture.clubid[1] && other.clubid[1] == fixture.clubid[0])
					{
						details.isSecondLeg = true;
						details.firstLegFix = other;
					}
				}
			}

			if (fixture.possession[0] == 0)
			{
				return details;
			}
			if (details.isSecondLeg)
			{
				if (details.firstLegFix.possession[0] != 0)
				{
					details.penaltiesRequired = IsTieLevel(fixture, details.firstLegFix);
				}
			}
			else if (IsContinentalFinal(fixture))
			{
				details.penaltiesRequired = fixture.score[0] == fixture.score[1];
			}
			return details;
		}

		/// <summary>
		/// A continental fixture played at one of the competition's final grounds that is not
		/// the home club's own ground.
		/// </summary>
		public static bool IsContinentalFinal(Fixture fixture)
		{
			if (fixture.competitiontype != (int)Fixture.CompetitionTypes.ContinentalFixture)
			{
				return false;
			}
			ContinentalComp comp;
			if (!Game.instance.g_continentalCompetitions.TryGetValue(fixture.competitionid, out comp) || comp == null || comp.stadiums == null)
			{
				return false;
			}
			return comp.stadiums.Contains(fixture.stadiumid) && fixture.stadiumid != Club.GetStadiumDataID(fixture.clubid[0]);
		}

		/// <summary>
		/// Level on aggregate and on away goals; secondLeg's home club was away in firstLeg.
		/// </summary>
		static bool IsTieLevel(Fixture secondLeg, Fixture firstLeg)
		{
			int homeTotal = secondLeg.score[0] + firstLeg.score[1];
			int awayTotal = secondLeg.score[1] + firstLeg.score[0];
			return homeTotal == awayTotal && secondLeg.score[1] == firstLeg.score[1];
		}

		/// <summary>
		/// Plays the fixture. Each side's strength is the average match-day rating of its
		/// starters, the home side getting a small edge away from neutral grounds; goals follow a
		/// Poisson draw around the expected goals that the rating gap gives. Scorers are picked by
		/// position (forwards most often), cards and substitutions at random minutes.
		/// </summary>
		public static void PlayFixture(Fixture fixture)
		{
			Game game = Game.instance;
			EngineQuick_TmStats[] stats = new EngineQuick_TmStats[2];
			SideState[] sides = new SideState[2];
			for (int side = 0; side < 2; side++)
			{
				stats[side] = game.g_eq_tmstats.Count > side ? game.g_eq_tmstats[side] : new EngineQuick_TmStats();
				stats[side].Reset();
				Team team = game.g_tm[side];
				bool loaded = team != null && team.clubid == fixture.clubid[side] && team.lineup != null;
				sides[side] = new SideState(loaded ? team.lineup : GetSquad(fixture.clubid[side]));
				sides[side].formationid = loaded ? (byte)team.formationid : (byte)0;
				stats[side].rating = sides[side].AverageRating();
			}

			bool neutral = fixture.stadiumid != 0 && fixture.stadiumid != Club.GetStadiumDataID(fixture.clubid[0]);
			float diff = stats[0].rating + (neutral ? 0f : HOME_ADVANTAGE) - stats[1].rating;
			stats[0].expectedGoals = Clamp(BASE_GOALS * (float)Math.Exp(diff / RATING_SCALE), 0.2f, 4.5f);
			stats[1].expectedGoals = Clamp(BASE_GOALS * (float)Math.Exp(-diff / RATING_SCALE), 0.2f, 4.5f);
			stats[0].possession = (int)Clamp((float)Math.Round(50 + diff * 0.8f + (Rand() - 0.5f) * 10f), 25, 75);
			stats[1].possession = 100 - stats[0].possession;

			for (int side = 0; side < 2; side++)
			{
				PlayCards(sides[side]);
				PlaySubs(sides[side]);
				PlayInjury(sides[side], fixture);
			}
			for (int side = 0; side < 2; side++)
			{
				EngineQuick_TmStats s = stats[side];
				s.goals = Poisson(s.expectedGoals);
				s.shots = s.goals + Poisson(s.expectedGoals * 7f);
				s.shotsOnTarget = s.goals + Binomial(s.shots - s.goals, 0.3f);
				s.corners = Poisson(2f + s.expectedGoals * 2.5f);
				PlayGoals(sides[side], s.goals, fixture.goal, fixture.assist);
			}

			fixture.goal.Sort((a, b) => a.time.CompareTo(b.time));
			fixture.assist.Sort((a, b) => a.time.CompareTo(b.time));
			for (int side = 0; side < 2; side++)
			{
				fixture.score[side] = (byte)Math.Min(stats[side].goals, 255);
				fixture.possession[side] = (byte)stats[side].possession;
				fixture.shotsongoal[side] = (byte)Math.Min(stats[side].shots, 255);
				fixture.shotsontarget[side] = (byte)Math.Min(stats[side].shotsOnTarget, 255);
				fixture.corners[side] = (byte)Math.Min(stats[side].corners, 255);
				Formation formation = new Formation();
				formation.formationid = sides[side].formationid;
				formation.clubid = fixture.clubid[side];
				formation.time = 0;
				fixture.formation[side] = formation;
				sides[side].WriteEvents(fixture);
			}
			for (int side = 0; side < 2; side++)
			{
				int result = Math.Sign(stats[side].goals - stats[1 - side].goals);
				sides[side].WriteRows(fixture, side, result, stats[1 - side].goals);
			}

			if (ShootoutRequired(fixture))
			{
				PlayShootout(fixture);
			}
			fixture.manofmatch = Game.FindSeMoM(fixture);
		}

		static bool ShootoutRequired(Fixture fixture)
		{
			switch (fixture.competitiontype)
			{
				case (int)Fixture.CompetitionTypes.CupFixture:
					return fixture.score[0] == fixture.score[1];
				case (int)Fixture.CompetitionTypes.ContinentalFixture:
					return IsContinentalSecondLeg(fixture).penaltiesRequired;
				case (int)Fixture.CompetitionTypes.PromotionFixture:
				case (int)Fixture.CompetitionTypes.RelegationFixture:
					List<Fixture> legs = fixture.competitiontype == (int)Fixture.CompetitionTypes.PromotionFixture
						? Game.instance.g_season.Schedule.GetPromotionPlayoffPlayedLegs(fixture.competitionid, fixture.clubid[0])
						: Game.instance.g_season.Schedule.GetRelegationPlayoffPlayedLegs(fixture.competitionid, fixture.clubid[0]);
					foreach (Fixture leg in legs)
					{
						if (leg != fixture && leg.clubid[0] == fixture.clubid[1] && leg.clubid[1] == fixture.clubid[0])
						{
							return IsTieLevel(fixture, leg);
						}
					}
					return false;
				default:
					return false;
			}
		}

		/// <summary>
		/// Five kicks each at three in four scored, then sudden death.
		/// </summary>
		static void PlayShootout(Fixture fixture)
		{
			int home = 0;
			int away = 0;
			for (int kick = 0; kick < 5; kick++)
			{
				home += Rand() < 0.75f ? 1 : 0;
				away += Rand() < 0.75f ? 1 : 0;
			}
			while (home == away)
			{
				home += Rand() < 0.75f ? 1 : 0;
				away += Rand() < 0.75f ? 1 : 0;
			}
			fixture.pen[0] = (short)home;
			fixture.pen[1] = (short)away;
		}

		static int[] GetSquad(short clubid)
		{
			int[] squad = new int[Fixture.SQUAD_SIZE];
			if (clubid == 0)
			{
				return squad;
			}
			List<int> players = ClubPlayer.GetPlayers(clubid);
			for (int i = 0; i < squad.Length && i < players.Count; i++)
			{
				squad[i] = players[i];
			}
			return squad;
		}

		static void PlaySubs(SideState side)
		{
			List<int> bench = new List<int>();
			for (int i = NUM_STARTING; i < side.squad.Length; i++)
			{
				if (side.squad[i] != 0)
				{
					bench.Add(i);
				}
			}
			float roll = Rand();
			int numSubs = roll < 0.6f ? 3 : roll < 0.9f ? 2 : 1;
			numSubs = Math.Min(Math.Min(numSubs, MAX_SUBS), bench.Count);
			List<int> minutes = new List<int>();
			for (int i = 0; i < numSubs; i++)
			{
				minutes.Add(55 + RandInt(31));
			}
			minutes.Sort();
			for (int i = 0; i < numSubs; i++)
			{
				int off = side.PickOnPitch(minutes[i], false, -1);
				if (off < 0)
				{
					break;
				}
				int on = bench[i];
				side.finished[off] = (short)minutes[i];
				side.started[on] = (short)minutes[i];
				side.finished[on] = MATCH_MINUTES;
				Sub sub = new Sub();
				sub.time = minutes[i];
				sub.playeroffid = side.squad[off];
				sub.playeronid = side.squad[on];
				side.subs.Add(sub);
			}
		}

		static void PlayCards(SideState side)
		{
			int numYellows = Poisson(1.6f);
			for (int i = 0; i < numYellows; i++)
			{
				int minute = 1 + RandInt(MATCH_MINUTES);
				int slot = side.PickOnPitch(minute, false, -1);
				if (slot < 0 || side.yellowCards[slot] > 0)
				{
					continue;
				}
				side.yellowCards[slot]++;
				side.AddEvent(side.yellows, slot, minute);
			}
			if (Rand() < 0.05f)
			{
				int minute = 20 + RandInt(MATCH_MINUTES - 20);
				int slot = side.PickOnPitch(minute, false, -1);
				if (slot >= 0)
				{
					side.finished[slot] = (short)minute;
					side.sentOff[slot] = true;
					side.AddEvent(side.reds, slot, minute);
				}
			}
		}

		// The injuries the match engine knows, for their severities.
		static readonly cInjuries injuries = new cInjuries(null);

		/// <summary>
		/// In about one match in five a player on the pitch is hurt: a knock most often, rarely a
		/// long injury, out for the days its severity gives.
		/// </summary>
		static void PlayInjury(SideState side, Fixture fixture)
		{
			if (Rand() >= 0.2f)
			{
				return;
			}
			int minute = 1 + RandInt(MATCH_MINUTES);
			int slot = side.PickOnPitch(minute, false, -1);
			if (slot < 0)
			{
				return;
			}
			float roll = Rand();
			int severity = roll < 0.45f ? 1 : roll < 0.75f ? 2 : roll < 0.9f ? 3 : roll < 0.97f ? 4 : 5;
			List<int> types = injuries.data.Where(d => d.Value.severity == severity).Select(d => d.Key).ToList();
			Injury injury = new Injury();
			injury.time = minute;
			injury.playerid = side.squad[slot];
			injury.type = types[RandInt(types.Count)];
			injury.length = cInjuries.minDays[severity] + RandInt(cInjuries.maxDays[severity] - cInjuries.minDays[severity] + 1);
			fixture.injury.Add(injury);
		}

		static void PlayGoals(SideState side, int numGoals, List<Goal> goals, List<Assist> assists)
		{
			for (int i = 0; i < numGoals; i++)
			{
				int minute = 1 + RandInt(MATCH_MINUTES);
				int scorer = side.PickOnPitch(minute, true, -1);
				if (scorer < 0)
				{
					continue;
				}
				bool penalty = Rand() < 0.08f;
				Goal goal = new Goal();
				goal.time = minute;
				goal.playerid = side.squad[scorer];
				goal.type = penalty ? 1 : 0;
				goals.Add(goal);
				side.goals[scorer]++;

				if (!penalty && Rand() < 0.7f)
				{
					int assister = side.PickOnPitch(minute, true, scorer);
					if (assister >= 0)
					{
						Assist assist = new Assist();
						assist.time = minute;
						assist.playerid = side.squad[assister];
						assist.type = 0;
						assists.Add(assist);
						side.assists[assister]++;
					}
				}
			}
		}

		static float Rand()
		{
			return (float)Game.instance.Random.GetRand(0d, 1d);
		}

		static int RandInt(int count)
		{
			int value = (int)(Rand() * count);
			return value >= count ? count - 1 : value;
		}

		static int Poisson(float mean)
		{
			double limit = Math.Exp(-mean);
			double product = Rand();
			int count = 0;
			while (product > limit && count < 20)
			{
				product *= Rand();
				count++;
			}
			return count;
		}

		static int Binomial(int trials, float chance)
		{
			int count = 0;
			for (int i = 0; i < trials; i++)
			{
				if (Rand() < chance)
				{
					count++;
				}
			}
			return count;
		}

		static float Clamp(float value, float min, float max)
		{
			return value < min ? min : value > max ? max : value;
		}

		/// <summary>
		/// One side's squad through the match. Slots follow the squad: 11 starters, then the bench.
		/// </summary>
		class SideState
		{
			public int[] squad;
			public byte formationid;
			public short[] started;
			public short[] finished;
			public int[] goals;
			public int[] assists;
			public int[] yellowCards;
			public bool[] sentOff;
			public List<Sub> subs = new List<Sub>();
			public List<GameEvent> yellows = new List<GameEvent>();
			public List<GameEvent> reds = new List<GameEvent>();

			public SideState(int[] lineup)
			{
				squad = new int[Fixture.SQUAD_SIZE];
				for (int i = 0; i < squad.Length && i < lineup.Length; i++)
				{
					squad[i] = lineup[i];
				}
				started = new short[squad.Length];
				finished = new short[squad.Length];
				goals = new int[squad.Length];
				assists = new int[squad.Length];
				yellowCards = new int[squad.Length];
				sentOff = new bool[squad.Length];
				for (int i = 0; i < squad.Length; i++)
				{
					bool starter = i < NUM_STARTING && squad[i] != 0;
					started[i] = (short)(starter ? 0 : -1);
					finished[i] = (short)(starter ? MATCH_MINUTES : -1);
				}
			}

			public float AverageRating()
			{
				float total = 0;
				int count = 0;
				for (int i = 0; i < NUM_STARTING; i++)
				{
					if (squad[i] != 0)
					{
						total += (float)Player.GetMatchDayRating(squad[i]);
						count++;
					}
				}
				return count > 0 ? total / count : 0f;
			}

			bool OnPitch(int slot, int minute)
			{
				return squad[slot] != 0 && started[slot] >= 0 && started[slot] <= minute && finished[slot] >= minute;
			}

			/// <summary>
			/// A random slot on the pitch at the minute; weighted towards forwards when scoring,
			/// never the keeper otherwise. -1 if there is none.
			/// </summary>
			public int PickOnPitch(int minute, bool byAttack, int exclude)
			{
				float total = 0;
				float[] weights = new float[squad.Length];
				for (int i = 0; i < squad.Length; i++)
				{
					if (i == exclude || !OnPitch(i, minute))
					{
						continue;
					}
					int position = PlayerData.GetPosition(squad[i]);
					if (byAttack)
					{
						weights[i] = (position & POS_FWD) != 0 ? 6f : (position & POS_MID) != 0 ? 3f : (position & POS_DEF) != 0 ? 1f : 0.02f;
					}
					else
					{
						weights[i] = (position & POS_GK) != 0 && (position & (POS_DEF | POS_MID | POS_FWD)) == 0 ? 0f : 1f;
					}
					total += weights[i];
				}
				if (total <= 0)
				{
					return -1;
				}
				float pick = Rand() * total;
				for (int i = 0; i < squad.Length; i++)
				{
					if (weights[i] <= 0)
					{
						continue;
					}
					pick -= weights[i];
					if (pick <= 0)
					{
						return i;
					}
				}
				for (int i = squad.Length - 1; i >= 0; i--)
				{
					if (weights[i] > 0)
					{
						return i;
					}
				}
				return -1;
			}

			public void AddEvent(List<GameEvent> events, int slot, int minute)
			{
				GameEvent gameEvent = new GameEvent();
				gameEvent.time = minute;
				gameEvent.playerid = squad[slot];
				events.Add(gameEvent);
			}

			public void WriteEvents(Fixture fixture)
			{
				fixture.sub.AddRange(subs);
				fixture.yellow.AddRange(yellows);
				fixture.red.AddRange(reds);
			}

			/// <summary>
			/// The squad rows: times on the pitch and a 1-10 performance from a base of 6, moved by
			/// the player's rating against the side's, goals, assists, the result, a red card and,
			/// for a keeper, the goals let in.
			/// </summary>
			public void WriteRows(Fixture fixture, int side, int result, int conceded)
			{
				int[] playerIDs = side == 0 ? fixture.tm1_playerid : fixture.tm2_playerid;
				byte[] performance = side == 0 ? fixture.tm1_performance : fixture.tm2_performance;
				short[] timeStarted = side == 0 ? fixture.tm1_timestarted : fixture.tm2_timestarted;
				short[] timeFinished = side == 0 ? fixture.tm1_timefinished : fixture.tm2_timefinished;
				float average = AverageRating();
				for (int i = 0; i < squad.Length && i < playerIDs.Length; i++)
				{
					playerIDs[i] = squad[i];
					timeStarted[i] = started[i];
					timeFinished[i] = finished[i];
					if (squad[i] == 0 || started[i] < 0)
					{
						performance[i] = 0;
						continue;
					}
					float perf = 6f + ((float)Player.GetMatchDayRating(squad[i]) - average) / 10f + (Rand() * 2f - 1f);
					perf += Math.Min(goals[i], 2) + Math.Min(assists[i], 1) + result;
					if (sentOff[i])
					{
						perf -= 2f;
					}
					int position = PlayerData.GetPosition(squad[i]);
					if ((position & POS_GK) != 0)
					{
						perf += conceded == 0 ? 1f : conceded >= 3 ? -1f : 0f;
					}
					performance[i] = (byte)Clamp((float)Math.Round(perf), 1f, 10f);
				}
			}
		}
	}
}
