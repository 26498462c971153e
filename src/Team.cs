using System;
using System.Collections.Generic;
using System.Linq;

namespace cyberio
{
	/// <summary>
	/// One side of a match: the club, its line-up (eleven starters in formation order, then the
	/// bench) and its instructions, as handed to the match engine by Game.LoadTeamToSE.
	/// Slot indices (captain, takers) are 0-based positions in the line-up.
	/// </summary>
	public class Team
	{
		public const int NUM_STARTERS = 11;
		public const int NUM_SUBS = 7;

		public short clubid;
		public int[] lineup;
		public byte formationid;

		public byte attackingstyle = 1;
		public byte captain;
		public byte cornertakerleft;
		public byte cornertakerright;
		public byte counterattack;
		public byte deadballtakerleft;
		public byte deadballtakerright;
		public byte menbehindball;
		public byte mentality = 3;
		public byte passingstyleid = 1;
		public byte penaltytaker;
		public bool playoffside;
		public byte pressingid = 2;
		public byte tacklingstyle = 1;
		public byte tempoid = 2;
		public byte tightmarking;
		public byte useplaymaker;
		public byte usetargetman;
		public byte width = 3;
		public byte creativity = 1;
		public byte backline = 3;
		public byte attforwards = 1;
		public byte attmidfielders = 1;
		public byte attwingers = 1;
		public int[] plyrinst;
		public int[] playerRoles;

		public Team()
		{
			lineup = new int[NUM_STARTERS + NUM_SUBS];
			plyrinst = new int[NUM_STARTERS];
			playerRoles = new int[NUM_STARTERS];
		}

		/// <summary>
		/// The summed rating of the club's best eleven players. A gap of more than 60 between two
		/// sides makes the weaker one play more cautiously.
		/// </summary>
		public static int GetStrength(short clubID)
		{
			List<int> ratings = Club.GetPlayers(clubID).Where(pid => PlayerData.PlayerExists(pid)).Select(pid => (int)Player.GetRating(pid)).ToList();
			ratings.Sort((a, b) => b.CompareTo(a));
			int strength = 0;
			for (int i = 0; i < ratings.Count && i < NUM_STARTERS; i++)
			{
				strength += ratings[i];
			}
			return strength;
		}

		/// <summary>
		/// Picks the side for a match on the given date: the best available players (not injured,
		/// not banned for this competition, not out on loan; first-team players before reserves)
		/// fitted to the formation slots, then the seven best left on the bench with a goalkeeper
		/// among them when one is free.
		/// attackChoice 0..2 sets the mentality (cautious, neutral, attacking) and tempoChoice 0..2
		/// the tempo; strengthDiff (own average rating minus the opponent's) shifts the mentality
		/// one step when it exceeds 10 either way. The managed club keeps its chosen formation;
		/// other clubs play 4-5-1, 4-4-2 or 4-3-3 by mentality. helpOn is set when neither side is
		/// the managed club; both are then picked the same way.
		/// </summary>
		public static void LoadTeam(Team tm, int side, short clubID, DateTime date, bool helpOn, int attackChoice, int tempoChoice, int competitionType, int competitionID, int strengthDiff)
		{
			tm.clubid = clubID;

			int mentality = 2 + Clamp(attackChoice, 0, 2);
			if (strengthDiff > 10)
			{
				mentality++;
			}
			else if (strengthDiff < -10)
			{
				mentality--;
			}
			tm.mentality = (byte)Clamp(mentality, 1, 5);
			tm.tempoid = (byte)(Clamp(tempoChoice, 0, 2) + 1);
			tm.pressingid = (byte)(tm.mentality >= 4 ? 1 : 2);
			tm.counterattack = (byte)(tm.mentality <= 2 ? 1 : 0);
			tm.backline = (byte)Clamp(tm.mentality, 1, 5);
			tm.width = 3;
			tm.playoffside = false;

			tm.formationid = ChooseFormation(clubID, tm.mentality);

			int associationID = (int)Club.GetAssociationID(clubID);
			List<int> available = new List<int>();
			foreach (int pid in Transfers.GetSquadForMatches(clubID))
			{
				if (!PlayerData.PlayerExists(pid))
				{
					continue;
				}
				if (Player.IsInjured(pid, date))
				{
					continue;
				}
				if (Player.IsSuspended(pid, associationID, competitionType, competitionID))
				{
					continue;
				}
				available.Add(pid);
			}
			// First-team players first, each group by rating, best first.
			available = available.OrderByDescending(pid => Player.GetFirstTeam(pid)).ThenByDescending(pid => (int)Player.GetRating(pid)).ToList();

			List<int> picked = new List<int>();
			FormationPosData[] slots = FormationData.g_formations[tm.formationid];
			for (int slot = 0; slot < slots.Length && slot < NUM_STARTERS; slot++)
			{
				int slotMask = GetSlotPositionMask(slots[slot].pos);
				int pid = PickForSlot(available, picked, slotMask);
				if (pid != 0)
				{
					picked.Add(pid);
				}
			}

			// The bench: a goalkeeper first if one is free, then the best of the rest.
			int benchKeeper = available.FirstOrDefault(pid => !picked.Contains(pid) && (Player.GetPosition(pid) & (int)Player.Positions.GK) != 0);
			List<int> bench = new List<int>();
			if (benchKeeper != 0)
			{
				bench.Add(benchKeeper);
			}
			foreach (int pid in available)
			{
				if (bench.Count >= NUM_SUBS)
				{
					break;
				}
				if (!picked.Contains(pid) && !bench.Contains(pid))
				{
					bench.Add(pid);
				}
			}
			picked.AddRange(bench);
			tm.lineup = picked.ToArray();

			tm.plyrinst = new int[NUM_STARTERS];
			tm.playerRoles = new int[NUM_STARTERS];
			SetTakers(tm);
		}

		private static byte ChooseFormation(short clubID, byte mentality)
		{
			ManagedClub managedClub = Game.GetCurrentUserClub(Game.instance.g_currUser);
			if (managedClub != null && managedClub.ClubID == clubID)
			{
				byte chosen = managedClub.currentTactics.inst.formationid;
				if (IsValidFormation(chosen))
				{
					return chosen;
				}
			}
			// 4-5-1 A, 4-4-2 A, 4-3-3 A
			if (mentality <= 2)
			{
				return 2;
			}
			if (mentality >= 4)
			{
				return 1;
			}
			return 0;
		}

		private static bool IsValidFormation(byte formationID)
		{
			return formationID < FormationData.g_formations.Length
				&& !FormationData.invalidFormationIds.Contains(formationID)
				&& FormationData.g_formations[formationID].Length >= NUM_STARTERS;
		}

		/// <summary>
		/// The position bit of a formation slot {column, row}: columns 0-1 are the left, 2-4 the
		/// centre and 5-6 the right; rows 1-2 defence, 3-4 holding midfield, 5 midfield, 6-7
		/// attacking midfield, 8 forwards (the bit layout of FormationData.posarray).
		/// </summary>
		private static int GetSlotPositionMask(int[] pos)
		{
			int col = pos[0];
			int row = pos[1];
			if (row <= 0)
			{
				return (int)Player.Positions.GK;
			}
			int sideIndex = col <= 1 ? 0 : (col >= 5 ? 2 : 1);
			int lineIndex;
			if (row <= 2)
			{
				lineIndex = 0;
			}
			else if (row <= 4)
			{
				lineIndex = 1;
			}
			else if (row == 5)
			{
				lineIndex = 2;
			}
			else if (row <= 7)
			{
				lineIndex = 3;
			}
			else
			{
				lineIndex = 4;
			}
			return 1 << (1 + lineIndex * 3 + sideIndex);
		}

		/// <summary>
		/// The best free player for the slot: one who plays that exact position, else one from
		/// the same line, else the best outfield player (for a keeper slot, anyone).
		/// </summary>
		private static int PickForSlot(List<int> available, List<int> picked, int slotMask)
		{
			int lineMask = GetLineMask(slotMask);
			int[] masks = new int[] { slotMask, lineMask };
			foreach (int mask in masks)
			{
				foreach (int pid in available)
				{
					if (!picked.Contains(pid) && (Player.GetPosition(pid) & mask) != 0)
					{
						return pid;
					}
				}
			}
			foreach (int pid in available)
			{
				if (picked.Contains(pid))
				{
					continue;
				}
				if (slotMask == (int)Player.Positions.GK || (Player.GetPosition(pid) & (int)Player.Positions.GK) == 0)
				{
					return pid;
				}
			}
			foreach (int pid in available)
			{
				if (!picked.Contains(pid))
				{
					return pid;
				}
			}
			return 0;
		}

		private static int GetLineMask(int positionMask)
		{
			if ((positionMask & Player.DEFENDER_MASK) != 0)
			{
				return Player.DEFENDER_MASK;
			}
			if ((positionMask & Player.MIDFIELDER_MASK) != 0)
			{
				return Player.MIDFIELDER_MASK;
			}
			if ((positionMask & Player.FORWARD_MASK) != 0)
			{
				return Player.FORWARD_MASK;
			}
			return positionMask;
		}

		/// <summary>
		/// Captain: the best-rated starter. Penalties: the best finisher; corners and free kicks:
		/// the best crosser and free-kick taker among the outfield starters.
		/// </summary>
		private static void SetTakers(Team tm)
		{
			int starters = Math.Min(tm.lineup.Length, NUM_STARTERS);
			int captain = 0;
			int penalties = -1;
			int corners = -1;
			int freekicks = -1;
			int bestRating = -1;
			int bestFinishing = -1;
			int bestCrossing = -1;
			int bestFreekicks = -1;
			for (int i = 0; i < starters; i++)
			{
				int pid = tm.lineup[i];
				int rating = Player.GetRating(pid);
				if (rating > bestRating)
				{
					bestRating = rating;
					captain = i;
				}
				PlayerAttributes attributes = Attributes.GetAttributesForMatchEngine(pid);
				if (attributes.isKeeper)
				{
					continue;
				}
				if (attributes.attrs[Attributes.FINISHING] > bestFinishing)
				{
					bestFinishing = attributes.attrs[Attributes.FINISHING];
					penalties = i;
				}
				if (attributes.attrs[Attributes.CROSSING] > bestCrossing)
				{
					bestCrossing = attributes.attrs[Attributes.CROSSING];
					corners = i;
				}
				if (attributes.attrs[Attributes.FREEKICKS] > bestFreekicks)
				{
					bestFreekicks = attributes.attrs[Attributes.FREEKICKS];
					freekicks = i;
				}
			}
			tm.captain = (byte)captain;
			tm.penaltytaker = (byte)Math.Max(penalties, 0);
			tm.cornertakerleft = (byte)Math.Max(corners, 0);
			tm.cornertakerright = (byte)Math.Max(corners, 0);
			tm.deadballtakerleft = (byte)Math.Max(freekicks, 0);
			tm.deadballtakerright = (byte)Math.Max(freekicks, 0);
		}

		private static int Clamp(int value, int min, int max)
		{
			return value < min ? min : (value > max ? max : value);
		}
	}
}
