/*
 * Checks how EffectiveThicknessCalculator finds the cover at the exit. Outside a ditch it runs
 * from the surface down to the aquifer, with the top aquifer taking precedence over the bottom
 * one; in a ditch it follows rules that depend on the ditch's shape. Also checks the effective
 * ditch width and Validate's messages, which are Dutch by default. The stress checks use a water
 * weight of 9.81, with clay at 17 above and 18 below the phreatic level.
 */
using System;
using System.Collections.Generic;
using Xunit;
using static Quarovan.WTIPiping.PipingCharacteristicPointType;
using static Quarovan.WTIPiping.Tests.TestData;

namespace Quarovan.WTIPiping.Tests
{
    public class EffectiveThicknessCalculatorTests
    {
        private static EffectiveThicknessCalculator CreateCalculator()
        {
            // The surface falls from Z 1 at X 0 to -1 at X 40, so it is at Z 0 at the exit X 20;
            // the sand starts at -5.
            return new EffectiveThicknessCalculator
            {
                SoilProfile = Profile(Clay(0), Sand(-5)),
                SurfaceLine = SurfaceLine(Point(0, 1), Point(40, -1)),
                ExitPointXCoordinate = 20,
                PhreaticLevel = -1
            };
        }

        [Fact]
        public void Calculate_OutsideADitch_GivesTheCoverAboveTheBottomAquifer()
        {
            var calculator = CreateCalculator();

            calculator.Calculate();

            // Surface Z 0 at X 20: 1 m of clay above the phreatic level and 4 m below it.
            Assert.Equal(5, calculator.EffectiveHeight, 9);
            // That is 17 + 4 × 8.19 = 49.76.
            Assert.Equal(1*17 + 4*(18 - 9.81), calculator.EffectiveStress, 9);
            Assert.Equal("Eff height = 5", calculator.GetMainResult());
        }

        [Fact]
        public void Calculate_WithATopAquifer_GivesTheCoverAboveTheTopAquifer()
        {
            var calculator = CreateCalculator();
            calculator.SoilProfile = Profile(Clay(0), Sand(-3, "Top"), Clay(-5), Sand(-10));

            calculator.Calculate();

            // The cover stops at the upper sand at -3, so the clay at -5 and the lower sand do not
            // count: 3 m, with stress 17 + 2 × 8.19 = 33.38.
            Assert.Equal(3, calculator.EffectiveHeight, 9);
            Assert.Equal(1*17 + 2*(18 - 9.81), calculator.EffectiveStress, 9);
        }

        /// <summary>
        /// Clay from 0 to the aquifer at -4, and a ditch 2 m deep with both banks at Z 0: a narrow
        /// ditch gives the depth below the banks, a wide bottom the cover under it, and otherwise
        /// the lowest crossing of the slanted lines, here (8.5, -1) and (11.5, -1).
        /// </summary>
        [Theory]
        [InlineData(10, 11, 12, 13, 11.5, 4)]
        [InlineData(10, 11, 19, 20, 10.5, 2)]
        [InlineData(7.5, 9.5, 10.5, 12.5, 10, 3)]
        public void Calculate_InADitch_FollowsTheDitchRules(double dikeSideX, double bottomDikeSideX,
            double bottomPolderSideX, double polderSideX, double exitX, double expectedHeight)
        {
            var calculator = new EffectiveThicknessCalculator
            {
                SoilProfile = Profile(Clay(0), Sand(-4)),
                SurfaceLine = SurfaceLine(Point(0, 0), Point(dikeSideX, 0, DitchDikeSide),
                    Point(bottomDikeSideX, -2, BottomDitchDikeSide), Point(bottomPolderSideX, -2, BottomDitchPolderSide),
                    Point(polderSideX, 0, DitchPolderSide), Point(30, 0)),
                ExitPointXCoordinate = exitX
            };

            calculator.Calculate();

            // A bottom 1 m wide gives the 4 m below the banks at Z 0. A bottom 8 m wide gives the
            // 2 m under it, from -2. The third row's slopes give 3 m, from -1.
            Assert.Equal(expectedHeight, calculator.EffectiveHeight, 9);
        }

        [Fact]
        public void GetEffectiveWidthDitch_CutsTheHigherBanksSlopeAtTheLowerBanksLevel()
        {
            var calculator = new EffectiveThicknessCalculator
            {
                SurfaceLine = SurfaceLine(Point(10, 1, DitchDikeSide), Point(12, 0, BottomDitchDikeSide),
                    Point(18, 0, BottomDitchPolderSide), Point(20, 2, DitchPolderSide))
            };
            // The dike bank is lower, at Z 1. The polder slope from (18, 0) to (20, 2) reaches Z 1
            // at X 19, so the width is 19 − 10 = 9.
            Assert.Equal(9, calculator.GetEffectiveWidthDitch(), 9);

            calculator.SurfaceLine = SurfaceLine(Point(10, 2, DitchDikeSide), Point(12, 0, BottomDitchDikeSide),
                Point(18, 0, BottomDitchPolderSide), Point(20, 1, DitchPolderSide));
            // The polder bank is lower, at Z 1. The dike slope from (10, 2) to (12, 0) is at Z 1
            // at X 11, so the width is 20 − 11 = 9.
            Assert.Equal(9, calculator.GetEffectiveWidthDitch(), 9);
        }

        /// <summary>
        /// Applies one change to a valid calculator and returns Validate's messages, so each assert
        /// sees only that change's effect.
        /// </summary>
        private static List<string> ValidateAfter(Action<EffectiveThicknessCalculator> change)
        {
            var calculator = CreateCalculator();
            change(calculator);
            return calculator.Validate();
        }

        [Fact]
        public void Validate_ListsAMissingOrInvalidProfile()
        {
            Assert.Empty(ValidateAfter(calculator => {}));
            // A missing profile gives one message, not the aquifer message as well.
            Assert.Equal(new[] { "Het grondprofiel is niet gedefinieerd." }, ValidateAfter(calculator => calculator.SoilProfile = null));
            Assert.Equal(new[] { "Het grondprofiel heeft geen watervoerende laag." }, ValidateAfter(calculator => calculator.SoilProfile = Profile(Clay(0))));
            // The profile's own Validate throws on these, and its text starts the single entry
            // listed. Layer tops must fall strictly and the bottom must lie strictly below the
            // last top, so a bottom at -5 under sand at -5 is rejected.
            Assert.StartsWith("Het grondprofiel heeft geen lagen.",
                Assert.Single(ValidateAfter(calculator => calculator.SoilProfile = Profile())));
            Assert.StartsWith("De bovenkanten van de lagen moeten van boven naar beneden afnemen.",
                Assert.Single(ValidateAfter(calculator => calculator.SoilProfile = Profile(Clay(-5), Sand(0)))));
            Assert.StartsWith("De onderkant van het grondprofiel moet onder de bovenkant van de onderste laag liggen.",
                Assert.Single(ValidateAfter(calculator => calculator.SoilProfile.BottomLevel = -5)));
        }

        [Fact]
        public void Validate_ListsAMissingOrInvalidSurfaceLineAndNaNInputs()
        {
            Assert.Equal(new[] { "De maaiveldlijn is niet gedefinieerd." }, ValidateAfter(calculator => calculator.SurfaceLine = null));
            Assert.Equal(new[] { "De maaiveldlijn moet minstens twee punten hebben." },
                ValidateAfter(calculator => calculator.SurfaceLine = SurfaceLine(Point(0, 0))));
            // The surface line works the same way: its exception's text starts the entry.
            Assert.StartsWith("De X-coördinaten van de maaiveldlijn mogen niet afnemen.",
                Assert.Single(ValidateAfter(calculator => calculator.SurfaceLine = SurfaceLine(Point(0, 0), Point(-1, 0)))));
            Assert.Equal(new[] { "Parameter PhreaticLevel heeft geen waarde (NaN)." },
                ValidateAfter(calculator => calculator.PhreaticLevel = double.NaN));
        }
    }
}
