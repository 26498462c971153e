using System.Collections.Generic;
using UnityEngine;

namespace cyberio
{
	public partial class cTeam
	{
		/// <summary>
		/// Why a player runs on his own, outside the team's formation moves.
		/// </summary>
		public enum indyTypes
		{
			NONE,
			SLIDING,
			THROWIN
		}

		// filled and returned by spaceBallScore
		public List<cSpaceBallResult> spaceBallPlayers = new List<cSpaceBallResult>();

		#region FORMATION GEOMETRY
		// metres of pitch length the formation covers from its back line to its front line
		private const float FORMATION_LENGTH = 52f;
		private const float FORMATION_WIDTH = 78f;

		/// <summary>
		/// Formation percentages (x = depth 0..100 from the back line, y = width 0..100) to metres:
		/// x = metres ahead of the back line (0..52), y = metres from the pitch's long axis
		/// (-39..39). Slot 0 is the keeper.
		/// </summary>
		public v2d[] formationToMetres(v2d[] formation)
		{
			v2d[] metres = new v2d[formation.Length];
			for (int i = 0; i < formation.Length; i++)
			{
				metres[i] = new v2d(formation[i].x / 100f * FORMATION_LENGTH, (formation[i].y - 50f) / 100f * FORMATION_WIDTH);
			}
			return metres;
		}

		/// <summary>
		/// The formation laid out in the team's own half (team frame, own goal at x = -52), as at
		/// kick-off: the keeper 6 m off his line, the back line at -34, the front line at -2.
		/// Returns new positions, one per slot.
		/// </summary>
		public v2d[] formationToOwnHalf(v2d[] formationMetres)
		{
			float backLine = -34f;
			float frontLine = -2f;
			float widthScale = 0.85f;
			v2d[] ownHalf = new v2d[11];

			for (int i = 0; i < 11; i++)
			{
				if (i == 0 || i >= formationMetres.Length)
				{
					ownHalf[i] = new v2d(-46f, 0f);
					continue;
				}
				float x = backLine + formationMetres[i].x / FORMATION_LENGTH * (frontLine - backLine);
				ownHalf[i] = new v2d(x, formationMetres[i].y * widthScale);
			}
			return ownHalf;
		}

		/// <summary>
		/// Squeezes the formation between the edges from getFormationEdges (x from the own goal
		/// line 0..104, y from the touchline 0..78): the deepest outfield slots on the back line,
		/// the most advanced on the right (front) line, the width across top..bottom. deepness
		/// 0.6 spaces the lines evenly, less holds the middle lines back, more pushes them up.
		/// Out of possession (isRight false) the shape is a little narrower. The keeper stays
		/// near his goal. Returns team-frame positions (own goal at x = -52), one per slot.
		/// </summary>
		public v2d[] formationCompress(v2d[] formation, float back, float right, float top, float bottom, bool isRight, string tip, float deepness)
		{
			float pitchLeft = 52f;
			float pitchDown = 39f;
			v2d[] compressed = new v2d[11];

			if (right < back + 5f)
			{
				right = Mathf.Min(back + 5f, 104f);
			}
			if (bottom < top)
			{
				float swap = top;
				top = bottom;
				bottom = swap;
			}
			if (!isRight)
			{
				float centre = (top + bottom) * 0.5f;
				float half = (bottom - top) * 0.5f * 0.85f;
				top = centre - half;
				bottom = centre + half;
			}

			float minX = float.MaxValue;
			float maxX = float.MinValue;
			for (int i = 1; i < formation.Length && i < 11; i++)
			{
				minX = Mathf.Min(minX, formation[i].x);
				maxX = Mathf.Max(maxX, formation[i].x);
			}

			float exponent = Mathf.Sqrt(0.6f / Mathf.Max(deepness, 0.1f));

			for (int i = 0; i < 11; i++)
			{
				if (i >= formation.Length)
				{
					compressed[i] = new v2d(back - pitchLeft, 0f);
					continue;
				}
				float across = (formation[i].y + pitchDown) / (2f * pitchDown);
				float y = top + across * (bottom - top) - pitchDown;

				if (i == 0)
				{
					float keeperX = Mathf.Clamp(back * 0.25f, 2f, 14f);
					compressed[i] = new v2d(keeperX - pitchLeft, ((top + bottom) * 0.5f - pitchDown) * 0.15f);
					continue;
				}

				float depth = maxX > minX ? (formation[i].x - minX) / (maxX - minX) : 0.5f;
				depth = Mathf.Pow(depth, exponent);
				float x = back + depth * (right - back) - pitchLeft;
				compressed[i] = new v2d(x, y);
			}
			return compressed;
		}
		#endregion

		#region DEADBALL FORMATIONS
		/// <summary>
		/// Both teams take up their shape around formationPos (pitch frame) while a dead ball is
		/// fetched or set: the team in play with attackOptions, the other with defendOptions. Runs
		/// are stretched to end at time. Players already on a run keep it. Returns the longest
		/// run time.
		/// </summary>
		public float scaleFormations(v3d formationPos, string teamInPlay, cFormationOptions attackOptions, cFormationOptions defendOptions, float time)
		{
			cMatch match = this.soccerEngine.match;
			cTeam attackTeam = match.teams[teamInPlay];
			cTeam defendTeam = attackTeam.getOtherTeam();

			attackOptions.maxTime = time;
			defendOptions.maxTime = time;

			float t = attackTeam.formationToBallPos(formationPos, teamInPlay, attackOptions);
			t = Mathf.Max(t, defendTeam.formationToBallPos(formationPos, teamInPlay, defendOptions));
			return Mathf.Max(t, time);
		}

		/// <summary>
		/// Both teams set up for a throw-in at pos (pitch frame), the thrower left out. With mark
		/// set, the defending team also marks the men near the throw. Runs are stretched to end at
		/// time. Returns when the throw can be taken: time, or later while players are still
		/// getting into place (at most 4 s later).
		/// </summary>
		public float scaleThrowFormations(v3d pos, string teamInPlay, int throwerNum, float time, bool mark)
		{
			cMatch match = this.soccerEngine.match;
			cTeam attackTeam = match.teams[teamInPlay];
			cTeam defendTeam = attackTeam.getOtherTeam();

			cFormationOptions attackOptions = new cFormationOptions();
			attackOptions.speed = 4f;
			attackOptions.throwin = true;
			attackOptions.maxTime = time;
			// formationToBallPos matches playersToIgnore against team positions
			if (attackTeam.players.ContainsKey(throwerNum))
			{
				attackOptions.playersToIgnore = new List<int>() { attackTeam.players[throwerNum].teamPos };
			}

			cFormationOptions defendOptions = new cFormationOptions();
			defendOptions.speed = 4f;
			defendOptions.throwin = true;
			defendOptions.maxTime = time;

			float t = attackTeam.formationToBallPos(pos, teamInPlay, attackOptions);
			t = Mathf.Max(t, defendTeam.formationToBallPos(pos, teamInPlay, defendOptions));

			if (mark)
			{
				defendTeam.markThrowin(Mathf.Max(time, 0.5f), pos, throwerNum);
			}

			return Mathf.Max(time, Mathf.Min(t, time + 4f));
		}
		#endregion
	}
}
