using System;
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// The ball's free path from a start position and velocity, t in seconds from the start:
	/// flight under gravity with air drag, bounces that lose height and speed, then a roll slowed
	/// by friction until it rests. The goal net (checkGoal) and the boards around the pitch
	/// (checkSides) stop the ball. The path is a list of sections, each in closed form.
	/// </summary>
	public class p3d
	{
		public const float GRAVITY = 9.81f;
		public const float AIR_DRAG = 0.15f;		// linear air drag, 1/s
		public const float BOUNCE = 0.55f;			// vertical speed kept at a bounce
		public const float BOUNCE_FRICTION = 0.85f;	// ground speed kept at a bounce
		public const float MIN_BOUNCE = 1.0f;		// slower bounces (m/s up) become a roll
		public const float ROLL_DECEL = 0.8f;		// rolling friction, m/s2
		public const float ROLL_DRAG = 0.25f;		// speed-dependent rolling loss, 1/s
		public const float MIN_ROLL = 0.05f;		// slower rolls stop
		public const float GOAL_LINE = 52f;
		public const float TOUCH_LINE = 39f;
		public const float GOAL_HALF_WIDTH = 3.66f;
		public const float GOAL_HEIGHT = 2.44f;
		public const float NET_DEPTH = 2f;
		public const float BOARDS = 5f;			// boards this far outside the lines
		public const float REACH_HEIGHT = 2.6f;	// highest ball a player can play (header, keeper)
		public const float FOOT_HEIGHT = 1.2f;	// highest ball played without a header

		// one piece of the path, from t0 to t1 (rest: t1 is infinite)
		public class cSection
		{
			public const int FLIGHT = 0;
			public const int ROLL = 1;
			public const int REST = 2;

			public int type;
			public float t0;
			public float t1;
			public v3d pos;
			public v3d vel;

			public cSection(int type, float t0, v3d pos, v3d vel)
			{
				this.type = type;
				this.t0 = t0;
				this.t1 = float.PositiveInfinity;
				this.pos = pos;
				this.vel = vel;
			}

			public v3d position(float t)
			{
				float tau = t - t0;
				if (tau < 0)
				{
					tau = 0;
				}
				if (type == FLIGHT)
				{
					float f = drift(AIR_DRAG, tau);
					float vt = GRAVITY / AIR_DRAG;
					return new v3d(pos.x + vel.x * f, pos.y + vel.y * f, pos.z + (vel.z + vt) * f - vt * tau);
				}
				if (type == ROLL)
				{
					float s0 = groundSpeed(vel);
					if (s0 <= 0)
					{
						return new v3d(pos.x, pos.y, 0);
					}
					float d = rollDistance(s0, Math.Min(tau, rollTime(s0)));
					return new v3d(pos.x + vel.x / s0 * d, pos.y + vel.y / s0 * d, 0);
				}
				return new v3d(pos.x, pos.y, pos.z);
			}

			public v3d velocity(float t)
			{
				float tau = t - t0;
				if (tau < 0)
				{
					tau = 0;
				}
				if (type == FLIGHT)
				{
					float e = (float)Math.Exp(-AIR_DRAG * tau);
					float vt = GRAVITY / AIR_DRAG;
					return new v3d(vel.x * e, vel.y * e, (vel.z + vt) * e - vt);
				}
				if (type == ROLL)
				{
					float s0 = groundSpeed(vel);
					if (s0 <= 0 || tau >= rollTime(s0))
					{
						return new v3d(0, 0, 0);
					}
					float s = rollSpeed(s0, tau);
					return new v3d(vel.x / s0 * s, vel.y / s0 * s, 0);
				}
				return new v3d(0, 0, 0);
			}

			// natural end of the section (landing or stop), from t0
			public float naturalEnd()
			{
				if (type == FLIGHT)
				{
					return t0 + landingTime(pos.z, vel.z);
				}
				if (type == ROLL)
				{
					return t0 + rollTime(groundSpeed(vel));
				}
				return float.PositiveInfinity;
			}
		}

		public List<cSection> curveSections = new List<cSection>();
		public int numSections;
		public v3d vInitPosition;
		public v3d vInitVelocity;
		public bool checkGoal = true;
		public bool checkSides = true;

		public p3d(v3d pos, v3d vel)
		{
			vInitPosition = v3d.clone(pos);
			vInitVelocity = v3d.clone(vel);
		}

		// position at t (a new vector)
		public v3d position(float t)
		{
			return sectionAt(t).position(t);
		}

		// velocity at t (a new vector)
		public v3d velocity(float t)
		{
			return sectionAt(t).velocity(t);
		}

		cSection sectionAt(float t)
		{
			if (numSections == 0)
			{
				preCalcSections(checkGoal, checkSides);
			}
			for (int i = 0; i < numSections; i++)
			{
				if (t < curveSections[i].t1)
				{
					return curveSections[i];
				}
			}
			return curveSections[numSections - 1];
		}

		// works out the path's sections; checkGoal: the net stops a ball going into the goal,
		// checkSides: the boards stop a ball leaving the pitch
		public void preCalcSections(bool checkGoal, bool checkSides)
		{
			this.checkGoal = checkGoal;
			this.checkSides = checkSides;
			curveSections.Clear();
			v3d pos = v3d.clone(vInitPosition);
			v3d vel = v3d.clone(vInitVelocity);
			if (pos.z < 0)
			{
				pos.z = 0;
			}
			float t = 0;
			bool stopped = false;
			for (int n = 0; n < 64; n++)
			{
				cSection s = nextSection(t, pos, vel);
				curveSections.Add(s);
				if (s.type == cSection.REST)
				{
					break;
				}
				float end = s.naturalEnd();
				if (!stopped)
				{
					float hit = barrierTime(s, end);
					if (hit < end)
					{
						// the ball meets the net or the boards: its ground speed is lost there
						s.t1 = hit;
						pos = s.position(hit);
						vel = s.velocity(hit);
						vel.x = 0;
						vel.y = 0;
						t = hit;
						stopped = true;
						continue;
					}
				}
				s.t1 = end;
				pos = s.position(end);
				vel = s.velocity(end);
				t = end;
				if (s.type == cSection.FLIGHT)
				{
					pos.z = 0;
					vel.z = -vel.z * BOUNCE;
					vel.x *= BOUNCE_FRICTION;
					vel.y *= BOUNCE_FRICTION;
				}
				else
				{
					vel = new v3d(0, 0, 0);
				}
			}
			cSection last = curveSections[curveSections.Count - 1];
			if (last.type != cSection.REST)
			{
				last.t1 = Math.Max(last.t1, last.t0);
				curveSections.Add(new cSection(cSection.REST, last.t1, last.position(last.t1), new v3d(0, 0, 0)));
			}
			numSections = curveSections.Count;
		}

		// the section that starts at t from pos with vel
		static cSection nextSection(float t, v3d pos, v3d vel)
		{
			if (pos.z > 0.001f || vel.z >= MIN_BOUNCE)
			{
				return new cSection(cSection.FLIGHT, t, pos, vel);
			}
			v3d ground = new v3d(vel.x, vel.y, 0);
			if (groundSpeed(ground) > MIN_ROLL)
			{
				return new cSection(cSection.ROLL, t, new v3d(pos.x, pos.y, 0), ground);
			}
			return new cSection(cSection.REST, t, new v3d(pos.x, pos.y, 0), new v3d(0, 0, 0));
		}

		// first time in [s.t0, end) that the ball meets the back of the net or the boards, else end
		float barrierTime(cSection s, float end)
		{
			float best = end;
			if (checkGoal)
			{
				for (int side = -1; side <= 1; side += 2)
				{
					float tc = crossTime(s, end, 0, side * (GOAL_LINE + NET_DEPTH));
					if (tc < best)
					{
						v3d p = s.position(tc);
						if (Math.Abs(p.y) < GOAL_HALF_WIDTH && p.z < GOAL_HEIGHT)
						{
							best = tc;
						}
					}
				}
			}
			if (checkSides)
			{
				for (int side = -1; side <= 1; side += 2)
				{
					best = Math.Min(best, crossTime(s, best, 0, side * (GOAL_LINE + BOARDS)));
					best = Math.Min(best, crossTime(s, best, 1, side * (TOUCH_LINE + BOARDS)));
				}
			}
			return best;
		}

		// time in [s.t0, end) when coordinate axis (0 x, 1 y) reaches value moving outwards, else end;
		// along a section the ground position only moves one way, so halving the span finds it
		static float crossTime(cSection s, float end, int axis, float value)
		{
			float a = s.t0;
			float b = end;
			if (float.IsInfinity(b) || b <= a)
			{
				return end;
			}
			float pa = s.position(a)[axis];
			float pb = s.position(b)[axis];
			bool outwards = value > 0 ? (pa < value && pb >= value) : (pa > value && pb <= value);
			if (!outwards)
			{
				return end;
			}
			for (int i = 0; i < 40; i++)
			{
				float m = (a + b) * 0.5f;
				float pm = s.position(m)[axis];
				bool reached = value > 0 ? pm >= value : pm <= value;
				if (reached)
				{
					b = m;
				}
				else
				{
					a = m;
				}
			}
			return b;
		}

		// (1 - e^-kt) / k: how far a unit start speed carries in t under linear drag k
		static float drift(float k, float t)
		{
			return (1f - (float)Math.Exp(-k * t)) / k;
		}

		static float groundSpeed(v3d v)
		{
			return (float)Math.Sqrt(v.x * v.x + v.y * v.y);
		}

		// time for a ball at height z0 going up at vz0 to reach the ground
		static float landingTime(float z0, float vz0)
		{
			float vt = GRAVITY / AIR_DRAG;
			float apex = 0;
			if (vz0 > 0)
			{
				apex = (float)Math.Log((vz0 + vt) / vt) / AIR_DRAG;
			}
			float a = apex;
			float b = apex + 0.5f;
			while (height(z0, vz0, b) > 0 && b < 600)
			{
				a = b;
				b *= 2;
			}
			for (int i = 0; i < 50; i++)
			{
				float m = (a + b) * 0.5f;
				if (height(z0, vz0, m) > 0)
				{
					a = m;
				}
				else
				{
					b = m;
				}
			}
			return b;
		}

		static float height(float z0, float vz0, float t)
		{
			float vt = GRAVITY / AIR_DRAG;
			return z0 + (vz0 + vt) * drift(AIR_DRAG, t) - vt * t;
		}

		// rolling: dv/dt = -ROLL_DECEL - ROLL_DRAG v
		static float rollTime(float s0)
		{
			float c = ROLL_DECEL / ROLL_DRAG;
			return (float)Math.Log((s0 + c) / c) / ROLL_DRAG;
		}

		static float rollSpeed(float s0, float t)
		{
			float c = ROLL_DECEL / ROLL_DRAG;
			return Math.Max(0f, (s0 + c) * (float)Math.Exp(-ROLL_DRAG * t) - c);
		}

		static float rollDistance(float s0, float t)
		{
			float c = ROLL_DECEL / ROLL_DRAG;
			return (s0 + c) * drift(ROLL_DRAG, t) - c * t;
		}

		// the path sampled every step seconds from 0 to duration; useBallBuffer: written into
		// ball.posList (at most its length) with ball.posListLength set, else a new array
		public v3d[] genPoints(cBall ball, float duration, float step, bool useBallBuffer)
		{
			int n = (int)Math.Floor(duration / step + 0.001f) + 1;
			v3d[] points;
			if (useBallBuffer && ball != null && ball.posList != null)
			{
				points = ball.posList;
				n = Math.Min(n, points.Length);
				ball.posListLength = n;
			}
			else
			{
				points = new v3d[n];
			}
			for (int i = 0; i < n; i++)
			{
				v3d p = position(i * step);
				if (points[i] == null)
				{
					points[i] = p;
				}
				else
				{
					points[i].x = p.x;
					points[i].y = p.y;
					points[i].z = p.z;
				}
			}
			return points;
		}

		// indices (ascending) of the first length points low enough to be played: up to a header's
		// reach when allowHeaders, else up to chest height
		public static List<int> prunePoints(v3d[] points, int length, bool allowHeaders)
		{
			float maxHeight = allowHeaders ? REACH_HEIGHT : FOOT_HEIGHT;
			List<int> idx = new List<int>();
			int n = Math.Min(length, points.Length);
			for (int i = 0; i < n; i++)
			{
				if (points[i] != null && points[i].z <= maxHeight)
				{
					idx.Add(i);
				}
			}
			return idx;
		}

		// the saved form of a path (into state when given)
		public static p3dState serialize(p3d m, p3dState state)
		{
			if (state == null)
			{
				state = new p3dState();
			}
			state.vInitPosition = v3d.clone(m.vInitPosition);
			state.vInitVelocity = v3d.clone(m.vInitVelocity);
			state.checkGoal = m.checkGoal;
			state.checkSides = m.checkSides;
			return state;
		}

		public static p3d deserialize(p3dState state)
		{
			p3d m = new p3d(state.vInitPosition, state.vInitVelocity);
			m.preCalcSections(state.checkGoal, state.checkSides);
			return m;
		}
	}
}
