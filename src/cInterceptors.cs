using System.Collections.Generic;

namespace cyberio
{
    /// <summary>
    /// The players who can cut a ball's line, with the best ratio and its index in the list of
    /// players looked at.
    /// </summary>
    public class cInterceptors
    {
        public float bestRatio;
        public int index;
        public List<cInterceptor> interceptors;

        public cInterceptors(float bestRatio, int index, List<cInterceptor> interceptors)
        {
            this.bestRatio = bestRatio;
            this.index = index;
            this.interceptors = interceptors;
        }
    }
}
