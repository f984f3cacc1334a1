/*
 * Keeps the surface line as points in rising X and answers questions about it: the first point of
 * each characteristic type, whether all four ditch points are present, the surface height at any X
 * by linear interpolation, and where a segment crosses the line. Validate checks only that X never
 * decreases. GetZatX depends on that order, since it answers from the first segment whose X range
 * contains x.
 */
using System.Collections.Generic;
using System.Linq;
using Quarovan.Geo.Common.Standard;

namespace Quarovan.WTIPiping
{
    /// <summary>
    /// The surface of the dike and its hinterland in X and Z, with its characteristic points.
    /// </summary>
    public class PipingSurfaceLine
    {
        public List<PipingPoint> Points { get; set; } = new List<PipingPoint>();

        public PipingPoint DitchDikeSide
        {
            get { return GetPointOfType(PipingCharacteristicPointType.DitchDikeSide); }
        }

        public PipingPoint BottomDitchDikeSide
        {
            get { return GetPointOfType(PipingCharacteristicPointType.BottomDitchDikeSide); }
        }

        public PipingPoint BottomDitchPolderSide
        {
            get { return GetPointOfType(PipingCharacteristicPointType.BottomDitchPolderSide); }
        }

        public PipingPoint DitchPolderSide
        {
            get { return GetPointOfType(PipingCharacteristicPointType.DitchPolderSide); }
        }

        public bool HasDitch()
        {
            return DitchDikeSide != null && BottomDitchDikeSide != null && BottomDitchPolderSide != null &&
                   DitchPolderSide != null;
        }

        public PipingPoint GetDikeToeInward()
        {
            return GetPointOfType(PipingCharacteristicPointType.DikeToeAtPolder);
        }

        /// <summary>
        /// Interpolates linearly between the neighbouring points; NaN where X is outside the line.
        /// </summary>
        public double GetZatX(double x)
        {
            for (var i = 1; i < Points.Count; i++)
            {
                var left = Points[i - 1];
                var right = Points[i];
                // An x on a shared point matches the earlier segment first, and both segments give
                // that point's Z. For example, with (0, 0) and (2, -1), x = 1 gives -0.5.
                if (x >= left.X && x <= right.X)
                {
                    // A vertical step has no slope to follow, so it gives the left point's Z.
                    return right.X > left.X ? left.Z + (x - left.X)/(right.X - left.X)*(right.Z - left.Z) : left.Z;
                }
            }

            // This is also the result for fewer than two points, since the loop then does not run.
            return double.NaN;
        }

        public List<PipingPoint> IntersectionPointsXzWithLineXz(PipingPoint begin, PipingPoint end)
        {
            var intersectionPoints = new List<PipingPoint>();
            var intersectionHelper = new LineIntersectionHelper();
            for (var i = 1; i < Points.Count; i++)
            {
                PipingPoint crossing;
                // Parallel segments give no crossing. A crossing at a shared point lies on both
                // neighbouring segments and is added once for each.
                if (intersectionHelper.DetermineIf2DLinesIntersectStrictly(begin, end, Points[i - 1], Points[i], out crossing))
                {
                    intersectionPoints.Add(crossing);
                }
            }

            return intersectionPoints;
        }

        public void Validate()
        {
            for (var i = 1; i < Points.Count; i++)
            {
                // Equal X is allowed and gives a vertical step.
                if (Points[i].X < Points[i - 1].X)
                {
                    throw new PipingSurfaceLineException(this.Translate("SurfaceLineXDecreases"));
                }
            }
        }

        private PipingPoint GetPointOfType(PipingCharacteristicPointType type)
        {
            return Points.FirstOrDefault(point => point.Type == type);
        }
    }
}
