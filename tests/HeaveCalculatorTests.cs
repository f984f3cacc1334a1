/*
 * Checks the heave calculators against one hand-worked case, then the validation messages, the
 * exceptions, and the results for zero thickness and a downward gradient. Each test builds a fresh
 * calculator from the same base inputs.
 */
using Xunit;

namespace Quarovan.WTIPiping.Tests
{
    public class HeaveCalculatorTests
    {
        /// <summary>
        /// Base inputs that give short decimal results. Tests change single properties of this
        /// case.
        /// </summary>
        private static HeaveCalculator CreateCalculator()
        {
            return new HeaveCalculator { PhiExit = 2, HExit = 0, DTotal = 4, Ich = 0.3, PhiPolder = 0, RExit = 1 };
        }

        [Fact]
        public void Calculate_GivesGradientZhFoShAndHch()
        {
            var calculator = CreateCalculator();

            calculator.Calculate();

            // The last argument of Assert.Equal is the number of decimal places compared. Here 0.5
            // = (2 − 0) / 4, −0.2 = 0.3 − 0.5, 0.6 = 0.3 / 0.5 and 1.2 = 0.3 × 4.
            Assert.Equal(0.5, calculator.Gradient, 9);
            Assert.Equal(-0.2, calculator.Zh, 9);
            Assert.Equal(0.6, calculator.FoSh, 9);
            Assert.Equal(1.2, calculator.Hch, 9);
            Assert.Equal("FoS = 0.6", calculator.GetMainResult());
        }

        [Fact]
        public void NaNInputAndZeroRExit_AreListedByValidate_AndZeroRExitThrowsInCalculate()
        {
            var calculator = CreateCalculator();
            calculator.Ich = double.NaN;
            calculator.RExit = 0;

            // Validate lists every problem, in input order, rather than stopping at the first one.
            Assert.Equal(new[]
            {
                "Parameter Ich heeft geen waarde (NaN).",
                "De dempingsfactor bij het uittredepunt (RExit) mag niet 0 zijn."
            }, calculator.Validate());
            Assert.Throws<PipingException<HeaveCalculator>>(() => calculator.Calculate());
        }

        [Fact]
        public void FoSh_IsZeroForZeroDTotal_AndInfiniteWithoutUpwardGradient()
        {
            var calculator = CreateCalculator();
            calculator.DTotal = 0;
            calculator.Calculate();
            // With zero thickness the expected factor is 0 rather than an exception.
            Assert.Equal(0, calculator.FoSh);

            // The same calculator is reused, so Calculate must recompute from the changed inputs.
            // A negative exit potential gives a factor without bound.
            calculator.DTotal = 4;
            calculator.PhiExit = -2;
            calculator.Calculate();
            Assert.Equal(double.PositiveInfinity, calculator.FoSh);
        }

        [Fact]
        public void Cutoff_UsesTheGivenGradientAndIgnoresPhiExit()
        {
            // PhiExit is NaN on purpose. Validate stays empty, and the results match the first
            // test because the given gradient equals the 0.5 computed there.
            var calculator = new HeaveCutoffCalculator { Gradient = 0.5, PhiExit = double.NaN, DTotal = 4, Ich = 0.3 };

            Assert.Empty(calculator.Validate());
            calculator.Calculate();

            Assert.Equal(-0.2, calculator.Zh, 9);
            Assert.Equal(0.6, calculator.FoSh, 9);
            Assert.Equal(1.2, calculator.Hch, 9);
        }

        [Fact]
        public void Cutoff_ZeroGradient_IsListedByValidate_AndThrowsAfterZhAndHch()
        {
            var calculator = new HeaveCutoffCalculator { Gradient = 0, DTotal = 4, Ich = 0.3 };

            Assert.Equal(new[] { "De gradiënt mag niet 0 zijn." }, calculator.Validate());
            Assert.Throws<PipingException<HeaveCutoffCalculator>>(() => calculator.Calculate());
            // Zh and Hch are set before the throw: 0.3 − 0 = 0.3 and 0.3 × 4 = 1.2.
            Assert.Equal(0.3, calculator.Zh, 9);
            Assert.Equal(1.2, calculator.Hch, 9);
        }
    }
}
