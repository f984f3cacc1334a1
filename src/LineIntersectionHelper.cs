using System;

namespace Quarovan.WTIPiping
{
    public class LineIntersectionHelper
    {
        private const double Tolerance = 0.00000001;

        /// <summary>
        /// Gives in crossing where the line through a1 and a2 crosses the line through b1 and b2
        /// (null where they are parallel), and returns whether it lies on both segments.
        /// </summary>
        public bool DetermineIf2DLinesIntersectStrictly(PipingPoint a1, PipingPoint a2, PipingPoint b1, PipingPoint b2,
            out PipingPoint crossing)
        {
            var dxA = a2.X - a1.X;
            var dzA = a2.Z - a1.Z;
            var dxB = b2.X - b1.X;
            var dzB = b2.Z - b1.Z;
            var determinant = dxA*dzB - dzA*dxB;
            if (Math.Abs(determinant) < Tolerance)
            {
                crossing = null;
                return false;
            }

            // Fractions along a and along b where the lines meet.
            var fractionA = ((b1.X - a1.X)*dzB - (b1.Z - a1.Z)*dxB)/determinant;
            var fractionB = ((b1.X - a1.X)*dzA - (b1.Z - a1.Z)*dxA)/determinant;
            crossing = new PipingPoint(a1.X + fractionA*dxA, a1.Z + fractionA*dzA, PipingCharacteristicPointType.None);

            return IsOnSegment(fractionA) && IsOnSegment(fractionB);
        }

        private static bool IsOnSegment(double fraction)
        {
            return fraction >= -Tolerance && fraction <= 1 + Tolerance;
        }
    }
}
