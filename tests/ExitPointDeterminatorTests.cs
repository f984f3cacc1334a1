/*
 * Checks the exit point search on a grid from the dike toe to the end of the surface line, the
 * point it picks and its uplift data, and the case with no exit point. Also checks Validate, which
 * gathers its own messages and those of the uplift and soil calculators it sets up, in its
 * Language.
 */
using System.Linq;
using Quarovan.Geo.Common.Standard;
using Xunit;
using static Quarovan.WTIPiping.PipingCharacteristicPointType;
using static Quarovan.WTIPiping.Tests.TestData;

namespace Quarovan.WTIPiping.Tests
{
    public class ExitPointDeterminatorTests
    {
        /// <summary>
        /// 6 m of clay over sand; the polder falls from the dike toe at X 0 to Z -1 at X 2, and the
        /// head falls from 5 at the toe over a leakage length of 20 m.
        /// </summary>
        internal static ExitPointDeterminator CreateDeterminator()
        {
            return new ExitPointDeterminator
            {
                SoilProfile = Profile(Clay(0), Sand(-6)),
                SurfaceLine = SurfaceLine(Point(-10, 5), Point(0, 0, DikeToeAtPolder), Point(2, -1), Point(10, -1)),
                PhiPolder = 0,
                HRiver = 5,
                LeakageLength = 20,
                ModelFactorUplift = 1,
                RequiredFactorOfSafety = 0.9
            };
        }

        [Fact]
        public void Calculate_TakesTheFirstGridPointWithUplift()
        {
            var determinator = CreateDeterminator();

            determinator.Calculate();

            // At X 0.5 the factor is 0.936; at X 1 the cover is 5.5 m, so the factor is
            // 5.5 (18 - 9.81) / 9.81 / (5 e^-0.05 + 0.5) = 0.874.
            Assert.Equal(1, determinator.ExitPoint.X, 9);
            Assert.Equal(-0.5, determinator.ExitPoint.Z, 9);
            // A point qualifies when its factor is below RequiredFactorOfSafety 0.9: X 0.5 with
            // 0.936 does not, and X 1 with 0.874 does.
            Assert.Equal(0.8735948618, determinator.UpliftFactor, 9);
            // The layer id is the Name of the bottom aquifer here, and of the top aquifer once
            // there is one.
            Assert.Equal("Sand", determinator.LayerWhereUpliftOccuresId);
            var results = determinator.GetUpliftLocationAndResultList();
            // The grid runs from the dike toe at X 0 to the line's end at X 10 in steps of 0.5 m,
            // giving 21 points.
            Assert.Equal(Enumerable.Range(0, 21).Select(i => i*0.5), results.Select(result => result.X));
            Assert.Equal(0.9363917503, results[1].UpliftFactor, 9);

            var withTopAquifer = CreateDeterminator();
            withTopAquifer.SoilProfile = Profile(Clay(0), Sand(-4, "Upper sand"), Clay(-5), Sand(-6));
            withTopAquifer.Calculate();
            Assert.Equal("Upper sand", withTopAquifer.LayerWhereUpliftOccuresId);
        }

        [Fact]
        public void Calculate_LeavesTheExitPointUnsetWhereNoPointHasUplift()
        {
            var determinator = CreateDeterminator();
            // At 0.7 no grid point qualifies, including X 1 with 0.874, so ExitPoint stays null
            // and GetMainResult gives a Dutch message.
            determinator.RequiredFactorOfSafety = 0.7;

            determinator.Calculate();

            Assert.Null(determinator.ExitPoint);
            Assert.Equal("Er is geen uittredepunt gevonden.", determinator.GetMainResult());
        }

        [Fact]
        public void Validate_ListsItsOwnAndTheUpliftAndSoilCalculatorsMessages_InItsLanguage()
        {
            var determinator = CreateDeterminator();
            determinator.Language = LanguageType.English;
            Assert.Empty(determinator.Validate());

            determinator.PhiPolder = double.NaN;
            determinator.MinimumThicknessCoverLayer = 10;
            // The NaN PhiPolder is reported twice, once by the determinator and once by the uplift
            // calculator, and it also makes PhiExit NaN. A 10 m minimum exceeds the cover, so the
            // soil calculator adds its message, and all of them come in English.
            Assert.Equal(new[]
            {
                "Parameter PhiPolder is not a number (NaN).",
                "Parameter PhiPolder is not a number (NaN).",
                "Parameter PhiExit is not a number (NaN).",
                "The cover layer is thinner than the minimum thickness."
            }, determinator.Validate());

            determinator.SoilProfile = Profile(Clay(0));
            // Contains is used because other messages can accompany these.
            Assert.Contains("The soil profile has no aquifer.", determinator.Validate());
            determinator.SoilProfile = null;
            Assert.Contains("The soil profile is not defined.", determinator.Validate());
            determinator.SoilProfile = Profile(Clay(0), Sand(-6));
            determinator.SurfaceLine = null;
            Assert.Contains("The surface line is not defined.", determinator.Validate());
        }
    }
}
