/*
 * Wraps one shared System.Random behind a lock so the static helpers can be called from several
 * threads.
 */
using System;

namespace IxneNo.Core
{
    public class GRandom
    {
        public static readonly float SCALER = 100000f;
        private static readonly Random mRandom = new Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            lock (mRandom)
            {
                return mRandom.Next(minInclusive, maxExclusive);
            }
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            lock (mRandom)
            {
                // Scales both bounds by 100000 and draws an integer, so results come in steps of
                // 0.00001; for example, Range(0, 1f) draws from Next(0, 100000) and divides back.
                return mRandom.Next((int)(minInclusive * SCALER), (int)(maxInclusive * SCALER)) / SCALER;
            }
        }

        public static double Range(double minInclusive, double maxInclusive)
        {
            lock (mRandom)
            {
                return mRandom.NextDouble() * (maxInclusive - minInclusive) + minInclusive;
            }
        }

        public static float Next => Range(0, 1f);
    }
}
