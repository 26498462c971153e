namespace cyberio
{
	// small maths helpers for the engine
	public static class cGameutil
	{
		// goal direction +1 gives pos, -1 gives neg (e.g. (dir, 0, 1) is the index of the team's own goal end)
		public static int convertGoalDir(int goalDirection, int pos, int neg)
		{
			return goalDirection >= 0 ? pos : neg;
		}

		// x mapped linearly from [inA, inB] to [outA, outB], clamped to that span; inA may be above inB
		public static float limitRange(float x, float inA, float inB, float outA, float outB)
		{
			if (inA == inB)
			{
				return x < inA ? outA : outB;
			}
			float t = (x - inA) / (inB - inA);
			if (t < 0)
			{
				t = 0;
			}
			else if (t > 1)
			{
				t = 1;
			}
			return outA + (outB - outA) * t;
		}

		// pairs = x0, y0, x1, y1 ... with x ascending: y at x by straight lines between the
		// points, the end values beyond them
		public static float scoreFromArray(float x, float[] pairs)
		{
			int n = pairs.Length / 2;
			if (n == 0)
			{
				return 0;
			}
			if (x <= pairs[0])
			{
				return pairs[1];
			}
			for (int i = 1; i < n; i++)
			{
				float x1 = pairs[i * 2];
				if (x <= x1)
				{
					float x0 = pairs[i * 2 - 2];
					float y0 = pairs[i * 2 - 1];
					float y1 = pairs[i * 2 + 1];
					if (x1 == x0)
					{
						return y1;
					}
					return y0 + (y1 - y0) * (x - x0) / (x1 - x0);
				}
			}
			return pairs[n * 2 - 1];
		}
	}
}
