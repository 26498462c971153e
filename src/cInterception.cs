namespace cyberio
{
    /// <summary>
    /// Who intercepts a ball path and at which entry of the index list (-1 and a null player when
    /// nobody does; t then holds the nearest miss).
    /// </summary>
    public class cInterception
    {
        public cPlayer player;
        public int index;
        public float t;

        public cInterception(cPlayer player, int index, float t)
        {
            this.player = player;
            this.index = index;
            this.t = t;
        }
    }
}
