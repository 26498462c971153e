using System;
using System.Collections.Generic;
using UnityEngine;

namespace cyberio
{
	/// <summary>
	/// The match engine's root: builds the set-up, the places, the random source, the match with
	/// both squads and teams from the controller's fixture, and runs it with step.
	/// </summary>
	public class cSoccerEngine
	{
		public enum celebTypes
		{
			DEFAULT
		}

		public enum specialShotTypes
		{
			PEN
		}

		/// <summary>
		/// The engine's only random source, seeded from the match seed (xorshift128).
		/// </summary>
		public class cRand
		{
			private uint s0, s1, s2, s3;

			public cRand(int seed)
			{
				uint z = (uint)seed ^ 0x9E3779B9u;
				s0 = splitMix(ref z);
				s1 = splitMix(ref z);
				s2 = splitMix(ref z);
				s3 = splitMix(ref z);
				if ((s0 | s1 | s2 | s3) == 0)
				{
					s0 = 1;
				}
			}

			private static uint splitMix(ref uint z)
			{
				z += 0x9E3779B9u;
				uint r = z;
				r = (r ^ (r >> 16)) * 0x85EBCA6Bu;
				r = (r ^ (r >> 13)) * 0xC2B2AE35u;
				return r ^ (r >> 16);
			}

			private uint next()
			{
				uint t = s0 ^ (s0 << 11);
				s0 = s1;
				s1 = s2;
				s2 = s3;
				s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
				return s3;
			}

			// [0, 1)
			public float Float()
			{
				return (next() >> 8) * (1.0f / 16777216.0f);
			}

			// 0 .. n-1
			public int Int(int n)
			{
				if (n <= 1)
				{
					return 0;
				}
				int r = (int)(Float() * n);
				return r >= n ? n - 1 : r;
			}

			public float minMax(float min, float max)
			{
				return min + (max - min) * Float();
			}

			public float minMax(cRange range)
			{
				if (range == null)
				{
					return 0f;
				}
				return minMax(range.min, range.max);
			}

			public T list<T>(List<T> items)
			{
				if (items == null || items.Count == 0)
				{
					return default(T);
				}
				return items[Int(items.Count)];
			}

			// a point uniformly inside a circle of radius r (z 0)
			public v3d randXY(float r)
			{
				float angle = Float() * Mathf.PI * 2f;
				float d = r * Mathf.Sqrt(Float());
				return new v3d(Mathf.Cos(angle) * d, Mathf.Sin(angle) * d, 0f);
			}

			// +1 with probability p, else -1
			public int Toss(float p = 0.5f)
			{
				return Float() < p ? 1 : -1;
			}

			// mean of n uniform draws, centred on 0 (-0.5 .. 0.5)
			public float bellCurve(int n)
			{
				if (n < 1)
				{
					n = 1;
				}
				float sum = 0f;
				for (int i = 0; i < n; i++)
				{
					sum += Float();
				}
				return sum / n - 0.5f;
			}
		}

		public cMatch match;
		public cMatchSetup matchSetup;
		public cPlaces places;
		public cInjuries injuries;
		public cMovement movement;
		public cMatchStats matchStats;
		public cRand rand;
		public SeController seController;

		private bool finished;
		// the engine's clock: the sum of every step (the scene keeps seController.time the same)
		private float simTime;

		public cSoccerEngine(int seed, SeController seController)
		{
			this.seController = seController;
			this.rand = new cRand(seed);
			// The team code draws from the game's random source too, so it starts from the seed as well.
			Game.instance.Random.SetSeed(seed);

			SeFixtureInfo.SeFixtureInfoData fixture = seController.seFixInfo.fixtureInfo;

			this.matchSetup = new cMatchSetup();
			// the bench is whatever the fixture lists after the starting eleven
			int starting = this.matchSetup.playerSetup.starting;
			int listed = Mathf.Max(playerCount(fixture.home), playerCount(fixture.away));
			if (listed > starting)
			{
				this.matchSetup.playerSetup.subs = listed - starting;
			}

			this.places = new cPlaces(this.matchSetup.dimensions);
			this.injuries = new cInjuries(this);
			this.movement = new cMovement(this);

			this.match = new cMatch(this, fixture);
			this.matchStats = this.match.matchStats;

			cSquad homeSquad = new cSquad(fixture.home, this);
			cSquad awaySquad = new cSquad(fixture.away, this);
			this.match.squads.Add("home", homeSquad);
			this.match.squads.Add("away", awaySquad);

			cTeam home = new cTeam("home", fixture.home, homeSquad, this);
			cTeam away = new cTeam("away", fixture.away, awaySquad, this);
			this.match.teams.Add("home", home);
			this.match.teams.Add("away", away);

			this.match.ball.initState();
			home.initState(+1);
			away.initState(-1);

			this.match.startMatch();
		}

		private static int playerCount(SeFixtureInfo.SeFixtureInfoTeamData team)
		{
			if (team == null || team.players == null)
			{
				return 0;
			}
			return Mathf.Max(0, team.players.Length - 1);
		}

		public string otherTeam(string team)
		{
			return team == "home" ? "away" : "home";
		}

		public bool isOnPitch(v3d pos, float margin)
		{
			return Mathf.Abs(pos.vx) <= 52f - margin && Mathf.Abs(pos.vy) <= 39f - margin;
		}

		/// <summary>
		/// Advances the match by seconds of match time, running every engine state whose time has
		/// come. Returns true once the match is over.
		/// </summary>
		public bool step(float seconds)
		{
			if (finished)
			{
				return true;
			}
			simTime += Mathf.Max(0f, seconds);
			int guard = 0;
			while (!finished && match.nextStateTime <= simTime && guard < 20000)
			{
				// while a state runs the controller's clock reads the state's start
				seController.time = match.nextStateTime;
				match.runNextState();
				guard++;
				finished = match.over;
			}
			seController.time = simTime;
			return finished;
		}
	}
}
