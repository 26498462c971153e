using System;

namespace cyberio
{
	/// <summary>
	/// The managed club's stadium: its stand pieces and the pitch's grass cut.
	/// </summary>
	public static class Stadium
	{
		const int NumPieces = 8;

		public static int yourGrassCut;
		public static StadiumPiece[] yourStadium = new StadiumPiece[0];

		/// <summary>
		/// Builds a stadium's pieces, none under construction. For clubId -1, the managed club,
		/// they become yourStadium; with reset, any building work and added seats are dropped too.
		/// </summary>
		public static StadiumPiece[] SetupStadium(int clubId, bool reset)
		{
			StadiumPiece[] pieces = new StadiumPiece[NumPieces];
			for (int i = 0; i < pieces.Length; i++)
			{
				pieces[i] = new StadiumPiece();
			}

			if (clubId == -1)
			{
				yourStadium = pieces;

				if (reset)
				{
					Game.instance.g_StadiumUpgradeInProgress = false;
					Game.instance.g_StadiumPieceConstructionFinish = DateTime.MinValue;
					Game.instance.g_BuildingSeats = 0;
					Game.instance.g_AddedStadiumSeats = 0;
				}
			}

			return pieces;
		}
	}
}
