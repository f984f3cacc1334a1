/*
 * Runs the piping checks in a chain, each feeding the next: ExitPointDeterminator searches the
 * polder for the exit point, and its grid result there supplies X, surface Z and head Phi.
 * EffectiveThicknessCalculator turns X and Z into the cover thickness, and HeaveCalculator
 * combines that thickness with the head. The Bligh check needs only the exit's X for its seepage
 * length. Each calculator is filled through properties, and Calculate must run before its results
 * are read.
 */
using System;
using System.Linq;

namespace Quarovan.WTIPiping.Example
{
    /// <summary>
    /// Finds the exit point behind a dike on 6 m of clay over sand, runs the heave check there and
    /// the Bligh check, and prints the results.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            // Clay runs from 0 down to the sand's top at -6, and sand down to -20. The sand is the
            // only aquifer, so it is the bottom aquifer and TopAquiferLayer is null.
            var profile = new PipingProfile
            {
                Layers =
                {
                    new PipingLayer { Name = "Clay", TopLevel = 0, AbovePhreaticLevel = 17, BelowPhreaticLevel = 18, DryUnitWeight = 15 },
                    new PipingLayer { Name = "Sand", TopLevel = -6, IsAquifer = true, AbovePhreaticLevel = 19, BelowPhreaticLevel = 20, DryUnitWeight = 17 }
                },
                BottomLevel = -20
            };
            // The dike slope comes down to the toe at X 0, then the polder falls to Z -1 at X 2,
            // so GetZatX gives -0.5 at X 1. There are no ditch points, so HasDitch is false.
            var surfaceLine = new PipingSurfaceLine
            {
                Points =
                {
                    new PipingPoint(-10, 5, PipingCharacteristicPointType.None),
                    new PipingPoint(0, 0, PipingCharacteristicPointType.DikeToeAtPolder),
                    new PipingPoint(2, -1, PipingCharacteristicPointType.None),
                    new PipingPoint(10, -1, PipingCharacteristicPointType.None)
                }
            };

            var exitPointDeterminator = new ExitPointDeterminator
            {
                SoilProfile = profile,
                SurfaceLine = surfaceLine,
                PhiPolder = 0,
                HRiver = 5,
                LeakageLength = 20,
                ModelFactorUplift = 1,
                RequiredFactorOfSafety = 0.9
            };
            exitPointDeterminator.Calculate();
            Console.WriteLine("Exit point: " + exitPointDeterminator.GetMainResult() + ", uplift factor = " + exitPointDeterminator.UpliftFactor);

            // The exit point's X is matched exactly against the grid results, and its Z and head
            // Phi are read from the match.
            var exit = exitPointDeterminator.GetUpliftLocationAndResultList().First(result => result.X == exitPointDeterminator.ExitPoint.X);
            // The phreatic level is put at the surface at the exit, so all of the cover counts
            // below it. For example, the cover at X 1 is 5.5 m, from -0.5 down to -6.
            var effectiveThicknessCalculator = new EffectiveThicknessCalculator
            {
                SoilProfile = profile,
                SurfaceLine = surfaceLine,
                ExitPointXCoordinate = exit.X,
                PhreaticLevel = exit.Z
            };
            effectiveThicknessCalculator.Calculate();
            Console.WriteLine("Cover layer: " + effectiveThicknessCalculator.GetMainResult());

            var heaveCalculator = new HeaveCalculator
            {
                Ich = 0.3,
                PhiExit = exit.Phi,
                HExit = exit.Z,
                DTotal = effectiveThicknessCalculator.EffectiveHeight,
                PhiPolder = 0
            };
            heaveCalculator.Calculate();
            Console.WriteLine("Heave: " + heaveCalculator.GetMainResult());

            // The water enters the aquifer 30 m on the river side of the dike toe.
            var blighCalculator = new BlighCalculator { SeepageLength = exit.X + 30, D50 = 0.0002 };
            // With D50 0.0002 the creep coefficient is 15, so an exit at X 1 gives Hc = 31/15 ≈
            // 2.07.
            blighCalculator.Calculate();
            Console.WriteLine("Bligh: Hc = " + blighCalculator.Hc);
        }
    }
}
