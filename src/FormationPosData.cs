namespace cyberio
{
	/// <summary>
	/// One player's cell on the 7 x 9 formation grid: pos[0] is the column, pos[1] the row.
	/// </summary>
	public class FormationPosData
	{
		public int[] pos;

		public FormationPosData(int col, int row)
		{
			pos = new int[] { col, row };
		}
	}
}
