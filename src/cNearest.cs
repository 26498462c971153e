namespace cyberio
{
    /// <summary>
    /// A player and a distance (or a score ranked like one).
    /// </summary>
    public class cNearest
    {
        public cPlayer player;
        public float dist;

        public cNearest(cPlayer player, float dist)
        {
            this.player = player;
            this.dist = dist;
        }
    }
}
