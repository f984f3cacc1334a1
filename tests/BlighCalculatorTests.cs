/*
 * Checks that Hc is the seepage length divided by a creep coefficient picked by the D50 class, and
 * that Validate lists NaN inputs in order.
 */
using Xunit;

namespace Quarovan.WTIPiping.Tests
{
    public class BlighCalculatorTests
    {
        [Fact]
        public void Calculate_GivesSeepageLengthOverCreepCoefficient()
        {
            var calculator = new BlighCalculator { SeepageLength = 60, D50 = 0.0002 };

            calculator.Calculate();

            // D50 0.0002 falls in the class with coefficient 15, so 60/15 = 4.
            Assert.Equal(4, calculator.Hc, 9);
        }

        [Theory]
        [InlineData(0.0001, 18)]
        [InlineData(0.00015, 15)]
        [InlineData(0.0003, 12)]
        [InlineData(0.002, 9)]
        [InlineData(0.016, 4)]
        public void CreepCoefficient_FollowsTheGrainSizeClasses_WithExclusiveUpperBounds(double d50, double creepCoefficient)
        {
            var calculator = new BlighCalculator { SeepageLength = 36, D50 = d50 };

            calculator.Calculate();

            // With 36 m the rows give Hc 2, 2.4, 3, 4 and 9.
            Assert.Equal(36/creepCoefficient, calculator.Hc, 9);
        }

        [Fact]
        public void Validate_ListsNaNSeepageLengthAndD50()
        {
            var calculator = new BlighCalculator { SeepageLength = double.NaN, D50 = double.NaN };

            // SeepageLength's message comes before D50's, in Dutch by default.
            Assert.Equal(new[]
            {
                "Parameter SeepageLength heeft geen waarde (NaN).",
                "Parameter D50 heeft geen waarde (NaN)."
            }, calculator.Validate());
        }
    }
}
