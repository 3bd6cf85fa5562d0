/*
 * Range checks with replacement values, plus away-from-zero rounding, for several numeric types.
 * The six-argument Clip forms do the work: a value above max becomes default_max, and one below
 * min becomes default_min. The shorter forms pass the bounds themselves as replacements, which
 * gives a plain clamp, and the ref forms write the result back.
 */
using System;

namespace SupportLibrary.Numbers
{
    public static class cNumbers
    {
        /// <summary>
        /// Parameters run max before min. The upper test comes first, so if max &lt; min a value
        /// above max takes default_max. NaN fails both comparisons and passes through unchanged.
        /// Example: Clip(150, 100, 0, 50, 0, false) gives 50, not 100.
        /// </summary>
        public static double Clip(double value, double max, double min, double default_max, double default_min, bool round)
        {
            if (value > max)
            {
                value = default_max;
            }
            else if (value < min)
            {
                value = default_min;
            }
            if (round)
            {
                return Round(value);
            }
            else
            {
                return value;
            }
        }
        /// <summary>
        /// Rounds even when the value is in range: Clip(7.25, 10, 0, 10, 0, 1) gives 7.3.
        /// </summary>
        public static double Clip(double value, double max, double min, double default_max, double default_min, int digits)
        {
            if (value > max)
            {
                value = default_max;
            }
            else if (value < min)
            {
                value = default_min;
            }
            return Round(value, digits);
        }
        public static int Clip(int value, int max, int min, int default_max, int default_min)
        {
            if (value > max)
            {
                value = default_max;
            }
            else if (value < min)
            {
                value = default_min;
            }
            return value;
        }
        public static uint Clip(uint value, uint max, uint min, uint default_max, uint default_min)
        {
            if (value > max)
            {
                value = default_max;
            }
            else if (value < min)
            {
                value = default_min;
            }
            return value;
        }
        public static byte Clip(byte value, byte max, byte min, byte default_max, byte default_min)
        {
            if (value > max)
            {
                value = default_max;
            }
            else if (value < min)
            {
                value = default_min;
            }
            return value;
        }
        public static ushort Clip(ushort value, ushort max, ushort min, ushort default_max, ushort default_min)
        {
            if (value > max)
            {
                value = default_max;
            }
            else if (value < min)
            {
                value = default_min;
            }
            return value;
        }

        public static double Clip(double value, double max, double min)
        {
            return Clip(value, max, min, max, min, false);
        }
        public static double Clip(double value, double max, double min, int digits)
        {
            return Clip(value, max, min, max, min, digits);
        }
        /// <summary>
        /// The replacements equal the bounds, so out-of-range values are pinned: Clip(-3, 10, 0)
        /// gives 0.
        /// </summary>
        public static int Clip(int value, int max, int min)
        {
            return Clip(value, max, min, max, min);
        }
        public static uint Clip(uint value, uint max, uint min)
        {
            return Clip(value, max, min, max, min);
        }
        public static byte Clip(byte value, byte max, byte min)
        {
            return Clip(value, max, min, max, min);
        }
        public static ushort Clip(ushort value, ushort max, ushort min)
        {
            return Clip(value, max, min, max, min);
        }

        /// <summary>
        /// Writes the clamped value back into the caller's variable instead of returning it.
        /// </summary>
        public static void Clip(ref double value, double max, double min)
        {
            value = Clip(value, max, min, max, min, false);
        }
        public static void Clip(ref double value, double max, double min, int digits)
        {
            value = Clip(value, max, min, max, min, digits);
        }
        public static void Clip(ref int value, int max, int min)
        {
            value = Clip(value, max, min, max, min);
        }
        public static void Clip(ref uint value, uint max, uint min)
        {
            value = Clip(value, max, min, max, min);
        }
        public static void Clip(ref byte value, byte max, byte min)
        {
            value = Clip(value, max, min, max, min);
        }
        public static void Clip(ref ushort value, ushort max, ushort min)
        {
            value = Clip(value, max, min, max, min);
        }




        public static double Round(double value)
        {
            // AwayFromZero sends halves outward: 2.5 gives 3 and -2.5 gives -3, where Math.Round's
            // default would give 2 and -2.
            return Math.Round(value, MidpointRounding.AwayFromZero);
        }

        public static double Round(double value, int digits)
        {
            return Math.Round(value, digits, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Keeps a nonzero value from rounding to zero: 0.3 becomes 1 and -0.4 becomes -1, while
        /// exactly 0 stays 0 and 0.6 rounds to 1 as usual.
        /// </summary>
        public static double RoundWithZeroProtection(double value)
        {
            double rounded_value = Round(value);
            if (rounded_value == 0 && value > 0)
            {
                rounded_value = 1;
            }
            else if (rounded_value == 0 & value < 0)
            {
                rounded_value = -1;
            }
            return rounded_value;
        }
    }
}
