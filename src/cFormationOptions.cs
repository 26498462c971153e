using System.Collections.Generic;

namespace cyberio
{
    /// <summary>
    /// Options of the off-ball positioning (formationToBallPos and formationToCornerBallPos).
    /// </summary>
    public class cFormationOptions
    {
        // 0: speed set by the distance from the ball; otherwise 4 to 8 by the distance to go
        public float speed = 0f;
        // offside line taken from where the other team is going rather than where it is
        public bool destOffside = false;
        public bool freeKick = false;
        // 0 leaves the distance to the ball alone, 1 applies the full pull towards it
        public float pullScale = 0f;
        // runs ending sooner are stretched to end at maxTime (0: none)
        public float maxTime = 0f;
        // team positions to leave alone
        public List<int> playersToIgnore = null;
        public float biasMod = 0f;
        // 0: every slot is jiggled; otherwise only those within jiggleDist of the ball
        public float jiggleDist = 0f;
        // when set, players come to a halt and wait a random time in this range before moving
        public cRange pause = null;
        public bool throwin = false;
    }
}
