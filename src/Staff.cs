using System;
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// A member of the clubs' backroom staff; the statics run the staff pool. Every club of the
	/// chosen countries has one member per role. A member's skills (1 to 20, one per role, in
	/// role order) are in Game.g_staffdata_attributes under his id; his rating is the skill of
	/// his own role. A bid for a member (Game.g_stafftransferbids, the member's id in playerID)
	/// takes him to the bidding club, and the club he left is queued for a replacement
	/// (Game.staffcreationqueue).
	/// </summary>
	public class Staff
	{
		public enum Role
		{
			AssistantManager = 0,
			Coach = 1,
			Physio = 2,
			Scout = 3
		}

		public const int NUM_ROLES = 4;

		// Inbox messages: a member joined the managed club, a member left it.
		public const int MESSAGE_STAFF_JOINED = 501;
		public const int MESSAGE_STAFF_LEFT = 502;

		public int StaffID;
		public short ClubID;
		public Role StaffRole;
		public string Forename = string.Empty;
		public string Surname = string.Empty;
		public int CountryDataID;
		public DateTime DateOfBirth;

		public string Name
		{
			get { return (Forename + " " + Surname).Trim(); }
		}

		/// <summary>
		/// A new career: every club of the chosen countries gets a member for each role.
		/// </summary>
		public static void GenerateStaff()
		{
			Game game = Game.instance;
			game.g_staffdata.Clear();
			game.g_staffdata_attributes.Clear();
			game.g_stafftransferbids.Clear();
			game.g_staffdata_nextstaffid = 1;
			game.staffcreationqueue = new List<int>();

			foreach (int associd in game.ChosenCountries)
			{
				foreach (short clubID in Association.GetClubList(associd))
				{
					CreateMissingStaff(clubID);
				}
			}
		}

		/// <summary>
		/// Daily: carries out the bids for staff and replaces the members that left. True when the
		/// managed club gained or lost a member, so that the game stops to show the message.
		/// </summary>
		public static bool ProcessTransfers()
		{
			Game game = Game.instance;
			if (game.staffcreationqueue == null)
			{
				game.staffcreationqueue = new List<int>();
			}
			short managedClubID = Game.GetCurrentUserClubID();
			bool managedClubChanged = false;

			foreach (TransferBid bid in game.g_stafftransferbids)
			{
				Staff member;
				if (bid.processed || !game.g_staffdata.TryGetValue(bid.playerID, out member) || member.ClubID == bid.clubID)
				{
					bid.processed = true;
					continue;
				}

				short oldClubID = member.ClubID;
				// The member's old role at the new club is taken by him; the one he replaces leaves
				// the game.
				Staff replaced = GetClubStaff(bid.clubID, member.StaffRole);
				if (replaced != null)
				{
					game.g_staffdata.Remove(replaced.StaffID);
					game.g_staffdata_attributes.Remove(replaced.StaffID);
				}
				member.ClubID = bid.clubID;
				bid.processed = true;
				if (oldClubID != 0 && !game.staffcreationqueue.Contains(oldClubID))
				{
					game.staffcreationqueue.Add(oldClubID);
				}

				if (managedClubID != 0 && bid.clubID == managedClubID)
				{
					Messages.Add(MESSAGE_STAFF_JOINED, member.Name, Club.GetName(oldClubID));
					managedClubChanged = true;
				}
				else if (managedClubID != 0 && oldClubID == managedClubID)
				{
					Messages.Add(MESSAGE_STAFF_LEFT, member.Name, Club.GetName(bid.clubID));
					managedClubChanged = true;
				}
			}
			game.g_stafftransferbids.RemoveAll(b => b.processed);

			foreach (int clubID in game.staffcreationqueue)
			{
				CreateMissingStaff((short)clubID);
			}
			game.staffcreationqueue.Clear();

			return managedClubChanged;
		}

		static Staff GetClubStaff(short clubID, Role role)
		{
			foreach (Staff member in Game.instance.g_staffdata.Values)
			{
				if (member.ClubID == clubID && member.StaffRole == role)
				{
					return member;
				}
			}
			return null;
		}

		static void CreateMissingStaff(short clubID)
		{
			for (int role = 0; role < NUM_ROLES; role++)
			{
				if (GetClubStaff(clubID, (Role)role) == null)
				{
					CreateStaff(clubID, (Role)role);
				}
			}
		}

		// A member as good as the club: its reputation (0 to 100) sets the middle of his skills,
		// his own role's skill is raised above the others. Named like a player of the club's
		// country, aged 35 to 64.
		static Staff CreateStaff(short clubID, Role role)
		{
			Game game = Game.instance;
			RNG random = game.Random;

			Staff member = new Staff();
			member.StaffID = game.g_staffdata_nextstaffid++;
			member.ClubID = clubID;
			member.StaffRole = role;
			member.CountryDataID = Club.GetCountryDataID(clubID);
			member.DateOfBirth = game.CurrentDate.Date.AddYears(-random.GetRand(35, 64)).AddDays(-random.GetRand(364));

			if (game.g_player_respawnprofile.firstRespawnPlayerId <= 0)
			{
				game.g_player_respawnprofile.FillRespawnProfile();
			}
			string[] name = Generator.GetPlayerName(member.StaffID, member.DateOfBirth, member.CountryDataID).Split(',');
			member.Forename = name[0];
			member.Surname = name.Length > 1 ? name[1] : string.Empty;

			int level = Math.Max(1, Math.Min(20, Club.GetReputation(clubID) / 5));
			ArrayInt skills = new ArrayInt();
			skills.Array = new int[NUM_ROLES];
			for (int i = 0; i < NUM_ROLES; i++)
			{
				int skill = level + random.GetRand(-3, 3);
				if (i == (int)role)
				{
					skill += 3;
				}
				skills.Array[i] = Math.Max(1, Math.Min(20, skill));
			}

			game.g_staffdata.Add(member.StaffID, member);
			game.g_staffdata_attributes.Add(member.StaffID, skills);
			return member;
		}
	}
}
