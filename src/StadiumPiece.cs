namespace cyberio
{
	/// <summary>
	/// One of the stand sections of a stadium.
	/// </summary>
	public class StadiumPiece
	{
		public bool underConstruction;
	}
}
