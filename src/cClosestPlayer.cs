namespace cyberio
{
    /// <summary>
    /// The player who gets to a point first, and the time it takes.
    /// </summary>
    public class cClosestPlayer
    {
        public cPlayer player;
        public float t;

        public cClosestPlayer(cPlayer player, float t)
        {
            this.player = player;
            this.t = t;
        }
    }
}
