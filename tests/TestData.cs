/*
 * Factory methods that keep test setup to one call per layer, profile, surface line or point.
 */
using System.Linq;

namespace Quarovan.WTIPiping.Tests
{
    /// <summary>
    /// Builds the profiles and surface lines of the tests: clay of 17 kN/m³ above and 18 kN/m³
    /// below the phreatic level, over sand.
    /// </summary>
    internal static class TestData
    {
        public static PipingLayer Clay(double topLevel)
        {
            return new PipingLayer { Name = "Clay", TopLevel = topLevel, AbovePhreaticLevel = 17, BelowPhreaticLevel = 18, DryUnitWeight = 15 };
        }

        /// <summary>
        /// Sand is the only aquifer layer. The optional name lets one profile hold several sand
        /// layers that can be told apart.
        /// </summary>
        public static PipingLayer Sand(double topLevel, string name = "Sand")
        {
            return new PipingLayer { Name = name, TopLevel = topLevel, IsAquifer = true, AbovePhreaticLevel = 19, BelowPhreaticLevel = 20, DryUnitWeight = 17 };
        }

        public static PipingProfile Profile(params PipingLayer[] layers)
        {
            // Every profile gets the same bottom level of −20. The layers go into a new list in
            // the order they are given.
            return new PipingProfile { Layers = layers.ToList(), BottomLevel = -20 };
        }

        public static PipingSurfaceLine SurfaceLine(params PipingPoint[] points)
        {
            return new PipingSurfaceLine { Points = points.ToList() };
        }

        /// <summary>
        /// The point type defaults to None, so only characteristic points need to name one.
        /// </summary>
        public static PipingPoint Point(double x, double z, PipingCharacteristicPointType type = PipingCharacteristicPointType.None)
        {
            return new PipingPoint(x, z, type);
        }
    }
}
