/*
 * Float constants for pi, the two infinities and the degree–radian factors, usable where a
 * compile-time constant is needed.
 */
using UnityEngine;

namespace IxneNo.Core
{
    public class MathConstant
    {
        public const float PI = 3.1415927f;
        public const float Infinity = float.PositiveInfinity;
        public const float NegativeInfinity = float.NegativeInfinity;
        public const float Deg2Rad = 0.017453292f;
        public const float Rad2Deg = 57.29578f;
    }
}
