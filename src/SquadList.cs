using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace cyberio
{
	/// <summary>
	/// A list of a club's players, one PlayerRow per player under the panel, with sortable column
	/// headers. In the squad modal (SetSquadModalFlag) only first-team players are listed.
	/// </summary>
	public class SquadList : MonoBehaviour
	{
		private short clubID;
		private bool isSquadModal;
		private GameObject panel;

		public void SetClubID(short clubID)
		{
			this.clubID = clubID;
		}

		public void SetSquadModalFlag(bool isSquadModal)
		{
			this.isSquadModal = isSquadModal;
		}

		public void SetPanel(GameObject panel)
		{
			this.panel = panel;
		}

		/// <summary>
		/// The players ordered by position (keepers, defenders, midfielders, forwards) and, within a
		/// position, by rating: best first when bestFirst is set. Each value holds the position
		/// order and the rating.
		/// </summary>
		public List<KeyValuePair<int, List<int>>> SortSquadByPosAndRating(List<int> players, bool bestFirst)
		{
			List<KeyValuePair<int, List<int>>> sorted = new List<KeyValuePair<int, List<int>>>();

			foreach (int playerID in players)
			{
				if (isSquadModal && !Player.GetFirstTeam(playerID))
				{
					continue;
				}

				int rating = Attributes.GetAttributesForDisplay(playerID).groupedAttrs[0];
				sorted.Add(new KeyValuePair<int, List<int>>(playerID, new List<int> { PositionOrder(Convert.ToInt32(Player.GetPosition(playerID))), rating }));
			}

			if (bestFirst)
			{
				return sorted.OrderBy(p => p.Value[0]).ThenByDescending(p => p.Value[1]).ToList();
			}
			return sorted.OrderBy(p => p.Value[0]).ThenBy(p => p.Value[1]).ToList();
		}

		/// <summary>
		/// Reorders the rows by the header's column, ascending while the header is on.
		/// </summary>
		public void SortPlayerRows(ToggleButton header, string column)
		{
			DateTime currentDate = Game.instance.CurrentDate;
			List<PlayerRow> rows = new List<PlayerRow>();
			foreach (Transform child in panel.transform)
			{
				PlayerRow row = child.GetComponent<PlayerRow>();
				if (row != null && child.gameObject.activeSelf && child.name != "PlayerRow")
				{
					rows.Add(row);
				}
			}

			List<PlayerRow> ordered;
			if (column == "Name" || column == "Nat")
			{
				Func<PlayerRow, string> textKey = row => column == "Name"
					? Player.GetName(row.playerID, false)
					: CountryData.GetCode(PlayerData.GetCountryDataID(row.playerID));
				ordered = header.isOn ? rows.OrderBy(textKey).ToList() : rows.OrderByDescending(textKey).ToList();
			}
			else
			{
				Func<PlayerRow, double> numberKey = row => ColumnValue(row, column, currentDate);
				ordered = header.isOn ? rows.OrderBy(numberKey).ToList() : rows.OrderByDescending(numberKey).ToList();
			}

			foreach (PlayerRow row in ordered)
			{
				row.transform.SetAsLastSibling();
			}
		}

		private double ColumnValue(PlayerRow row, string column, DateTime currentDate)
		{
			int playerID = row.playerID;
			switch (column)
			{
				case "Pos":
					return PositionOrder(row.playerPosition);
				case "Info":
					return row.onLoan ? 1 : 0;
				case "Age":
					return Convert.ToDouble(Player.GetAge(playerID));
				case "Wage":
					return Convert.ToDouble(Player.GetWages(playerID, clubID, currentDate));
				case "Value":
					return Convert.ToDouble(Player.GetValue(playerID, false, currentDate));
				case "Condition":
					return Convert.ToDouble(Player.GetFitness(playerID, currentDate));
				case "PlayerMoral":
					return Convert.ToDouble(Player.GetMorale(playerID, currentDate));
				case "Rating":
					return Attributes.GetAttributesForDisplay(playerID).groupedAttrs[0];
				default:
					return 0;
			}
		}

		// Positions are bit flags with the keeper in bit 0; the lowest set bit orders the player.
		private static int PositionOrder(int position)
		{
			for (int bit = 0; bit < 32; bit++)
			{
				if ((position & (1 << bit)) != 0)
				{
					return bit;
				}
			}
			return 32;
		}
	}
}
