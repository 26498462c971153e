namespace cyberio
{
    /// <summary>
    /// A run a player is to make: to dest at speed, starting at match time startTime.
    /// </summary>
    public class cTravel
    {
        public v3d dest;
        public float speed;
        public float startTime;

        public cTravel(v3d dest, float speed, float startTime)
        {
            this.dest = dest;
            this.speed = speed;
            this.startTime = startTime;
        }
    }
}
