namespace cyberio
{
    /// <summary>
    /// The nearest point on a line to a point: vStartToIntercept runs from the line's start to
    /// it, dPointToIntercept is its distance from the point, dStartToIntercept from the start.
    /// </summary>
    public class cMinPath
    {
        public v3d vStartToIntercept;
        public float dPointToIntercept;
        public float dStartToIntercept;
    }
}
