/*
 * Tolerant numeric helpers for the runtime. Equality is judged relative to the larger magnitude,
 * through InLeftNeighbourhoodOf and IsInClosedIntervalBetween. A tolerant floor builds on that
 * equality test and underlies the near-integer checks. Modulo gives floored remainders.
 */
using System;

namespace Telsalin.AplSharp.Interpreter.Runtime
{
    internal static class AplMath
    {
        public const double ComparisonTolerance = 1e-14;
        public const double IntegerTolerance = 1e-14;

        public static bool TolerantlyEqual(double a, double b)
        {
            return TolerantlyEqualWithin(a, b, ComparisonTolerance);
        }

        /// <summary>
        /// Compares the smaller magnitude against a window just below the larger one, so the
        /// tolerance scales with size. For example, with 1 and 1+1e-15 at 1e-14, the window is
        /// about [1-9e-15, 1+1e-15], which holds 1, so the result is true.
        /// </summary>
        public static bool TolerantlyEqualWithin(double a, double b, double tolerance)
        {
            if (a == b) return true;
            // Math.Sign(0) is 0, so a zero can only equal another zero, and that case is caught by
            // the exact test above.
            if (Math.Sign(a) != Math.Sign(b)) return false;
                    
            double absA = Math.Abs(a);
            double absB = Math.Abs(b);

            if (absB > absA) 
                return InLeftNeighbourhoodOf(absA, absB, tolerance);
            return InLeftNeighbourhoodOf(absB, absA, tolerance);            
        }

        public static bool InLeftNeighbourhoodOf(double x, double a, double b)
        {
            // a is in the left (b)-neighbourhood of x iff x is in [a, a-|a*b|]
            return IsInClosedIntervalBetween(x, a, a - Math.Abs(a * b));
        }

        public static bool IsInClosedIntervalBetween(double x, double a, double b)
        {
            // [a, b] is the closed interval from a to b
            // if a is less than b, this is so in the usual sense
            // if a is greater than b, [a, b] is the interval [b, a]
            if (a < b) return x >= a && x <= b;
            return x <= a && x >= b;
        }

        public static double IntegerNearestTo(this double a)
        {
            return TolerantFloor(a, IntegerTolerance);
        }

        public static bool IsANearInteger(this double a)
        {
            return IsIntegralWithin(a, IntegerTolerance);
        }

        /// <summary>
        /// A value is near an integer exactly when flooring it and flooring its negation agree. For
        /// 2.5, TolerantFloor gives 2 and TolerantFloor(-2.5) gives -3, so -2 ≠ -3 and the result
        /// is false; for 3 both sides give 3.
        /// </summary>
        public static bool IsIntegralWithin(double a, double b)
        {
            return TolerantFloor(-a, b) == -TolerantFloor(a, b);
        }
        /// <summary>
        /// Takes the nearest integer, breaking ties toward the larger magnitude. If that integer
        /// lies below a, it is the floor. Otherwise it is kept when tolerantly equal to a, and else
        /// one is taken off: 2.5 gives 3, which is not equal to 2.5, so the result is 2. A relative
        /// test is useless near zero, so a nearest of 0 uses the absolute band [-b, 0]: -1e-15
        /// gives 0 and -0.1 gives -1.
        /// </summary>
        public static double TolerantFloor(double a, double b) // Where b = Tolerance
        {
            double floorA = Math.Floor(a);
            double distFloorA = AplMath.DistanceBetween(floorA, a);
            double ceilA = Math.Ceiling(a);
            double distCeilA = AplMath.DistanceBetween(ceilA, a);

            double nearestIntegerToA;
            if (distFloorA < distCeilA) nearestIntegerToA = floorA;
            else if (distFloorA == distCeilA)
            {
                if (Math.Abs(floorA) > Math.Abs(ceilA)) nearestIntegerToA = floorA;
                else nearestIntegerToA = ceilA;
            }
            else nearestIntegerToA = ceilA;

            if (nearestIntegerToA < a) return nearestIntegerToA;
            else
            {
                if (nearestIntegerToA != 0)
                {
                    if (AplMath.TolerantlyEqualWithin(a, nearestIntegerToA, b))
                        return nearestIntegerToA;
                    return nearestIntegerToA - 1;
                }
                else if (AplMath.IsWithinClosedIntervalBetween(a, -b, 0)) return 0;
                return -1;
            }
        }

        private static bool IsWithinClosedIntervalBetween(double number, double lower, double upper)
        {
            if (upper < lower) return IsWithinClosedIntervalBetween(number, upper, lower);
            return number >= lower && number <= upper;
        }

        public static double DistanceBetween(double a, double b)
        {
            return Math.Abs(a - b);
        }

        /// <summary>
        /// Floored remainder, so the sign follows b: Modulo(-7, 3) is -7 - 3·(-3) = 2. With b = 0
        /// the quotient is infinite or NaN, which Convert.ToInt32 rejects by throwing.
        /// </summary>
        public static int Modulo(int a, int b)
        {
            return a - b * Convert.ToInt32(Math.Floor((double)a / (double)b));
        }
        public static double Modulo(double a, double b)
        {
            return a - b * Math.Floor(a / b);
        }
    }
}
