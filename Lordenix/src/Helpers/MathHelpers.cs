/*
 * Clamps any IComparable value into an inclusive range with an extension method; for example
 * 15.Clamp(0, 10) returns 10 and -3 returns 0.
 */
using System;

namespace Lordenix.Helpers
{
    public static class MathHelpers
    {
        public static T Clamp<T>(this T value, T minValue, T maxValue)
            where T : IComparable
        {
            if (value.CompareTo(minValue) < 0)
            {
                return minValue;
            }
            if (value.CompareTo(maxValue) > 0)
            {
                return maxValue;
            }
            return value;
        }
    }
}
