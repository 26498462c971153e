/*
 * Pairs a player with a position vector.
 */
namespace cyberio
{
    public class cPlayerPos
    {
        public cPlayer player;
        public v3d pos;

        public cPlayerPos(cPlayer player, v3d pos)
        {
            this.player = player;
            // Stores the caller's vector itself rather than a copy.
            this.pos = pos;
        }
    }
}
