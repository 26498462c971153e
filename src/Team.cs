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
		/// one step when it exceeds 10 either way. The managed club keeps its chosen formation
		/// and line-up (see PickPlayers); other clubs play 4-5-1, 4-4-2 or 4-3-3 by mentality.
		/// helpOn is set when neither side is the managed club; both are then picked the same way.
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
			PickPlayers(tm, date, competitionType, competitionID);
		}

		/// <summary>
		/// Before the managed club's match (at its preview) its side in Game.g_tm is picked again
		/// from its tactics, so the match plays a change made on the tactics screen.
		/// </summary>
		public static void ReloadManagedSide()
		{
			Game game = Game.instance;
			Fixture fixture = game.g_matchday_nextfix;
			if (game.g_matchday_flowpos != Matchday.FLOWPOS_PREVIEW || fixture == null)
			{
				return;
			}
			foreach (Team tm in game.g_tm)
			{
				if (tm != null && tm.clubid == Game.GetCurrentUserClubID())
				{
					tm.formationid = ChooseFormation(tm.clubid, tm.mentality);
					PickPlayers(tm, game.g_fixtureTime, fixture.competitiontype, fixture.competitionid);
				}
			}
		}

		/// <summary>
		/// The managed club's line-up as its tactics screen shows it: the eleven and the bench
		/// that its next match would play today, then the rest of the squad, first-team players
		/// first, each group by rating.
		/// </summary>
		public static int[] GetManagedLineUp()
		{
			Game game = Game.instance;
			Fixture fixture = game.g_matchday_nextfix;
			Team tm = new Team();
			tm.clubid = Game.GetCurrentUserClubID();
			tm.formationid = ChooseFormation(tm.clubid, tm.mentality);
			PickPlayers(tm, game.CurrentDate, fixture != null ? fixture.competitiontype : 0, fixture != null ? fixture.competitionid : 0);

			List<int> lineUp = tm.lineup.ToList();
			lineUp.AddRange(Transfers.GetSquadForMatches(tm.clubid)
				.Where(pid => PlayerData.PlayerExists(pid) && !lineUp.Contains(pid))
				.OrderByDescending(pid => Player.GetFirstTeam(pid))
				.ThenByDescending(pid => (int)Player.GetRating(pid)));
			return lineUp.ToArray();
		}

		/// <summary>
		/// Fills the side's line-up for its formation. The managed club's saved line-up (its
		/// tactics' lineUp, player ids by slot) keeps each first-team player who can play in his
		/// slot; the slots left are picked as LoadTeam says.
		/// </summary>
		private static void PickPlayers(Team tm, DateTime date, int competitionType, int competitionID)
		{
			short clubID = tm.clubid;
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

			ManagedClub managedClub = Game.GetCurrentUserClub(Game.instance.g_currUser);
			int[] savedLineUp = managedClub != null && managedClub.ClubID == clubID && managedClub.currentTactics.lineUp != null ? managedClub.currentTactics.lineUp : new int[0];
			int[] kept = new int[NUM_STARTERS + NUM_SUBS];
			for (int slot = 0; slot < kept.Length && slot < savedLineUp.Length; slot++)
			{
				if (available.Contains(savedLineUp[slot]) && Player.GetFirstTeam(savedLineUp[slot]))
				{
					kept[slot] = savedLineUp[slot];
				}
			}
			// Taken: the players picked and those kept for a later slot.
			List<int> taken = kept.Where(pid => pid != 0).ToList();

			List<int> picked = new List<int>();
			FormationPosData[] slots = FormationData.g_formations[tm.formationid];
			for (int slot = 0; slot < slots.Length && slot < NUM_STARTERS; slot++)
			{
				int slotMask = GetSlotPositionMask(slots[slot].pos);
				int pid = kept[slot] != 0 ? kept[slot] : PickForSlot(available, taken, slotMask);
				if (pid != 0)
				{
					picked.Add(pid);
					taken.Add(pid);
				}
			}

			// The bench: the kept substitutes, a goalkeeper if it has none and one is free, then
			// the best of the rest.
			List<int> bench = kept.Skip(NUM_STARTERS).Where(pid => pid != 0).ToList();
			int benchKeeper = available.FirstOrDefault(pid => !taken.Contains(pid) && (Player.GetPosition(pid) & (int)Player.Positions.GK) != 0);
			if (benchKeeper != 0 && bench.Count < NUM_SUBS && !bench.Any(pid => (Player.GetPosition(pid) & (int)Player.Positions.GK) != 0))
			{
				bench.Add(benchKeeper);
			}
			foreach (int pid in available)
			{
				if (bench.Count >= NUM_SUBS)
				{
					break;
				}
				if (!taken.Contains(pid) && !bench.Contains(pid))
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

		#region match AI manager
		// ChangeTactics result bits
		private const uint TACTIC_CHANGE_INST = 1;
		private const uint TACTIC_CHANGE_SUB = 2;
		private const uint TACTIC_CHANGE_FORMATION = 4;

		/// <summary>
		/// The match AI manager. Reads the side's state from SeController.seTacticInfo (filled by
		/// the engine just before) and writes the wanted tactics into SeController.seTacticAction:
		/// a keeper from the bench when an outfield player is in goal, injured starters replaced,
		/// mentality, tempo and pressing by score and minute (chasing a game from the hour, holding
		/// a lead from 75 minutes, safer with fewer men), and late in the game an attacking or a
		/// defensive formation. Scores are home and away; isAway 1 = the away side.
		/// Returns 0 for no change, else TACTIC_CHANGE_* bits.
		/// </summary>
		public static uint ChangeTactics(int minute, byte homeScore, byte awayScore, int isAway)
		{
			SeController se = SeController.instance;
			if (se == null || se.seTacticInfo == null || se.seTacticAction == null)
			{
				return 0;
			}
			TacticInfo info = se.seTacticInfo;
			TacticAction action = se.seTacticAction;
			CopyTacticInfo(info, action);

			string side = isAway != 0 ? "away" : "home";
			int goalDiff = isAway != 0 ? awayScore - homeScore : homeScore - awayScore;
			uint change = 0;
			int subsLeft = TacticInfo.MAX_SUBS - info.numsubsmade;
			List<int> broughtOn = new List<int>();

			// an outfield player in goal makes way for a bench keeper
			if (subsLeft > 0)
			{
				int inGoal = PlayerInSlot(action.plyix, 0);
				if (inGoal >= 0 && !IsKeeper(side, inGoal))
				{
					int keeper = PickSub(side, action.plyix, 0, action.formationid, broughtOn);
					if (keeper >= 0)
					{
						SwapSlots(action.plyix, inGoal, keeper);
						broughtOn.Add(keeper);
						subsLeft--;
						change |= TACTIC_CHANGE_SUB;
					}
				}
			}

			// injured starters come off
			for (int i = 0; i < info.numinj && i < info.injinfo.Length && subsLeft > 0; i++)
			{
				int injured = info.injinfo[i].plyoff;
				if (injured < 0 || injured >= action.plyix.Length || broughtOn.Contains(injured))
				{
					continue;
				}
				int slot = action.plyix[injured];
				if (slot >= NUM_STARTERS || IsSentOff(info, injured))
				{
					continue;
				}
				int sub = PickSub(side, action.plyix, slot, action.formationid, broughtOn);
				if (sub >= 0)
				{
					SwapSlots(action.plyix, injured, sub);
					broughtOn.Add(sub);
					subsLeft--;
					change |= TACTIC_CHANGE_SUB;
				}
			}

			// mentality (3 neutral, 5 all-out attack), tempo and pressing by the score
			int mentality = info.mentality >= 1 && info.mentality <= 5 ? info.mentality : 3;
			int wanted = mentality;
			if (goalDiff < 0 && minute >= 60)
			{
				wanted = Math.Max(mentality, (goalDiff <= -2 || minute >= 75) ? 5 : 4);
			}
			else if (goalDiff > 0 && minute >= 75)
			{
				wanted = Math.Min(mentality, 2);
			}
			if (info.numreds > info.numreds_opp && goalDiff >= 0)
			{
				wanted = Math.Min(wanted, 2);
			}
			if (wanted != mentality)
			{
				action.mentality = (byte)wanted;
				action.tempoid = (byte)(wanted >= 4 ? 3 : (wanted <= 2 ? 1 : 2));
				action.pressingid = (byte)(wanted >= 4 ? 1 : 2);
				action.counterattack = (byte)(wanted <= 2 ? 1 : 0);
				change |= TACTIC_CHANGE_INST;
			}

			// 4-4-2 A (0), 4-3-3 A (1), 4-5-1 A (2) share their back five, so the AI moves
			// between them only
			int formation = info.formationid;
			if (formation == 0 || formation == 1 || formation == 2)
			{
				int wantedFormation = formation;
				if (goalDiff < 0 && minute >= 75)
				{
					wantedFormation = 1;
				}
				else if (goalDiff > 0 && minute >= 80 && info.numreds <= info.numreds_opp)
				{
					wantedFormation = 2;
				}
				if (wantedFormation != formation)
				{
					action.formationid = wantedFormation;
					change |= TACTIC_CHANGE_FORMATION;
				}
			}

			return change;
		}

		/// <summary>
		/// The bench player (0-based squad index) best suited to take over line-up slot slot,
		/// for the side isAway (1 = away), or -1 when there is none or the player in that slot
		/// can't be replaced. Refreshes SeController.seTacticInfo and seTacticAction from the
		/// engine for that side first, so the engine's plyix swap builds on its current line-up.
		/// </summary>
		public static int GetBestSub(int isAway, int slot)
		{
			SeController se = SeController.instance;
			if (se == null || cMatch.instance == null || se.seTacticInfo == null || se.seTacticAction == null)
			{
				return -1;
			}
			string side = isAway != 0 ? "away" : "home";
			cMatch match = cMatch.instance;
			cTeam team = match.teams[side];
			team.fillTacticObjectFromSETactics(se.seTacticInfo, match.getTeamTactics(side, false));
			CopyTacticInfo(se.seTacticInfo, se.seTacticAction);

			int[] plyix = se.seTacticAction.plyix;
			int current = PlayerInSlot(plyix, slot);
			if (current < 0 || slot < 0 || slot >= NUM_STARTERS)
			{
				return -1;
			}
			cSquad squad = match.squads[side];
			if (current < squad.totalPlayers && !squad.isAvailable(current) && !IsInjured(match, side, current))
			{
				// a man sent off (or already gone) leaves no place to fill
				return -1;
			}
			// the substitutions already made and those queued share the limit
			int subsMade = match.matchStats.teams[side].sub.Count + squad.testPendingInstructions().subs[0].Count;
			if (subsMade >= TacticInfo.MAX_SUBS)
			{
				return -1;
			}
			return PickSub(side, plyix, slot, se.seTacticAction.formationid, null);
		}

		private static void CopyTacticInfo(TacticInfo info, TacticAction action)
		{
			action.formationid = info.formationid;
			action.attackingstyle = (byte)info.attackingstyle;
			action.passingstyleid = (byte)info.passingstyleid;
			action.pressingid = (byte)info.pressingid;
			action.tempoid = (byte)info.tempoid;
			action.mentality = (byte)info.mentality;
			action.width = (byte)info.width;
			action.backline = (byte)info.backline;
			action.creativity = (byte)info.creativity;
			action.counterattack = (byte)info.counterattack;
			action.menbehindball = (byte)info.menbehindball;
			action.tacklingstyle = (byte)info.tacklingstyle;
			action.tightmarking = (byte)info.tightmarking;
			action.useplaymaker = (byte)info.useplaymaker;
			action.usetargetman = (byte)info.usetargetman;
			action.attforwards = (byte)info.attforwards;
			action.attmidfielders = (byte)info.attmidfielders;
			action.attwingers = (byte)info.attwingers;
			action.playoffside = info.playoffside;
			action.captain = (byte)info.captain;
			// the manager's view holds one taker per kind; both sides get it
			action.cornertakerleft = (byte)info.cornertakerleft;
			action.cornertakerright = (byte)info.cornertakerleft;
			action.deadballtakerleft = (byte)info.deadballtakerleft;
			action.deadballtakerright = (byte)info.deadballtakerleft;
			action.penaltytaker = (byte)info.penaltytaker;
			Array.Copy(info.plyix, action.plyix, Math.Min(info.plyix.Length, action.plyix.Length));
			Array.Copy(info.plyrinst, action.plyrinst, Math.Min(info.plyrinst.Length, action.plyrinst.Length));
			Array.Copy(info.playerRoles, action.playerRoles, Math.Min(info.playerRoles.Length, action.playerRoles.Length));
		}

		// plyix[squad index] = line-up slot
		private static int PlayerInSlot(int[] plyix, int slot)
		{
			return Array.IndexOf(plyix, slot);
		}

		private static void SwapSlots(int[] plyix, int a, int b)
		{
			int temp = plyix[a];
			plyix[a] = plyix[b];
			plyix[b] = temp;
		}

		private static bool IsSentOff(TacticInfo info, int player)
		{
			for (int i = 0; i < info.numreds && i < info.redinfo.Length; i++)
			{
				if (info.redinfo[i].plyoff == player)
				{
					return true;
				}
			}
			return false;
		}

		private static bool IsInjured(cMatch match, string side, int player)
		{
			return match.matchStats.teams[side].injIDs.Contains(player + 1);
		}

		private static SeFixtureInfo.SePlayerInfo GetMatchPlayer(string side, int player)
		{
			if (cMatch.instance == null)
			{
				return null;
			}
			SeFixtureInfo.SePlayerInfo[] players = cMatch.instance.teams[side].teamInfo.players;
			if (player < 0 || player + 1 >= players.Length)
			{
				return null;
			}
			return players[player + 1];
		}

		private static bool IsKeeper(string side, int player)
		{
			SeFixtureInfo.SePlayerInfo p = GetMatchPlayer(side, player);
			return p != null && (p.pos & (int)Player.Positions.GK) != 0;
		}

		/// <summary>
		/// The best available bench player for slot of the given formation: a keeper for slot 0
		/// (none else), otherwise an outfield player, one of the slot's position before one of
		/// its line, the higher rating first. -1 when there is none.
		/// </summary>
		private static int PickSub(string side, int[] plyix, int slot, int formationID, List<int> exclude)
		{
			if (cMatch.instance == null)
			{
				return -1;
			}
			cSquad squad = cMatch.instance.squads[side];

			int slotMask = 0;
			if (formationID >= 0 && formationID < FormationData.g_formations.Length && slot < FormationData.g_formations[formationID].Length)
			{
				slotMask = GetSlotPositionMask(FormationData.g_formations[formationID][slot].pos);
			}
			int lineMask = GetLineMask(slotMask);

			int best = -1;
			int bestScore = int.MinValue;
			for (int player = 0; player < squad.totalPlayers && player < plyix.Length; player++)
			{
				if (plyix[player] < NUM_STARTERS || !squad.isAvailable(player) || (exclude != null && exclude.Contains(player)))
				{
					continue;
				}
				SeFixtureInfo.SePlayerInfo p = GetMatchPlayer(side, player);
				if (p == null)
				{
					continue;
				}
				bool keeper = (p.pos & (int)Player.Positions.GK) != 0;
				if ((slot == 0) != keeper)
				{
					continue;
				}
				int score = p.rating;
				if ((p.pos & slotMask) != 0)
				{
					score += 40;
				}
				else if ((p.pos & lineMask) != 0)
				{
					score += 20;
				}
				if (score > bestScore)
				{
					bestScore = score;
					best = player;
				}
			}
			return best;
		}
		#endregion

		private static int Clamp(int value, int min, int max)
		{
			return value < min ? min : (value > max ? max : value);
		}
	}
}
