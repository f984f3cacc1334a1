/*
 * Holds a point of a surface line in X and Z, with its characteristic type.
 */
namespace Quarovan.WTIPiping
{
    public class PipingPoint
    {
        /// <summary>
        /// XmlSerializer needs a parameterless constructor for any type it handles.
        /// </summary>
        public PipingPoint() {}

        public PipingPoint(double x, double z, PipingCharacteristicPointType type)
        {
            X = x;
            Z = z;
            Type = type;
        }

        /// <summary>
        /// Copies X and Z from another point but takes the new type.
        /// </summary>
        public PipingPoint(PipingPoint point, PipingCharacteristicPointType type)
            : this(point.X, point.Z, type) {}

        public double X { get; set; }
        public double Z { get; set; }
        public PipingCharacteristicPointType Type { get; set; }
    }
}
