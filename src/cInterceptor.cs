namespace cyberio
{
    /// <summary>
    /// A player who can cut a ball's line: the point on the line, the ball-time to run-time ratio,
    /// the player's distance and run time to the point, the ball's distance and time to it.
    /// </summary>
    public class cInterceptor
    {
        public int playerNum;
        public v3d point;
        public float ratio;
        public float dPoint;
        public float runTime;
        public float dStart;
        public float ballTime;

        public cInterceptor(int playerNum, v3d point, float ratio, float dPoint, float runTime, float dStart, float ballTime)
        {
            this.playerNum = playerNum;
            this.point = point;
            this.ratio = ratio;
            this.dPoint = dPoint;
            this.runTime = runTime;
            this.dStart = dStart;
            this.ballTime = ballTime;
        }
    }
}
