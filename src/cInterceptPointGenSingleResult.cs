using System.Collections.Generic;

namespace cyberio
{
    /// <summary>
    /// Whether a player can reach a kicked ball: the ball's sampled points and the indices of the
    /// points the player can meet.
    /// </summary>
    public class cInterceptPointGenSingleResult
    {
        public bool hit;
        public v3d[] ballPoints;
        public List<int> idxList;

        public cInterceptPointGenSingleResult(bool hit, v3d[] ballPoints, List<int> idxList)
        {
            this.hit = hit;
            this.ballPoints = ballPoints;
            this.idxList = idxList;
        }
    }
}
