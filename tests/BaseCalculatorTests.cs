/*
 * Checks two things the calculators share. Messages are written in each calculator's own Language,
 * while the static LocalizationManager.CurrentLanguage is back to Dutch afterwards. After
 * EnableDebugOutput, each Calculate or Validate writes numbered XML dumps to the current
 * directory, which FillFromDebugFile loads into a new calculator.
 */
using System.IO;
using Quarovan.Geo.Common.Standard;
using Xunit;

// The calculators switch the static LocalizationManager.CurrentLanguage and write dumps to the
// current directory, so the tests do not run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Quarovan.WTIPiping.Tests
{
    public class BaseCalculatorTests
    {
        [Fact]
        public void Messages_AreInTheCalculatorsLanguage_AndTheCurrentLanguageIsRestored()
        {
            var calculator = new BlighCalculator { SeepageLength = double.NaN };
            // Language is Dutch unless set, so the NaN message comes in Dutch.
            Assert.Equal(new[] { "Parameter SeepageLength heeft geen waarde (NaN)." }, calculator.Validate());

            calculator.Language = LanguageType.English;
            Assert.Equal(new[] { "Parameter SeepageLength is not a number (NaN)." }, calculator.Validate());
            // The switch to English lasts only for the call, and the static language is Dutch
            // again afterwards.
            Assert.Equal(LanguageType.Dutch, LocalizationManager.CurrentLanguage);

            var heaveCalculator = new HeaveCalculator { RExit = 0, Language = LanguageType.English };
            // A zero RExit is not listed as a message: Calculate throws an exception typed by the
            // calculator's class, with the text still in English.
            var exception = Assert.Throws<PipingException<HeaveCalculator>>(() => heaveCalculator.Calculate());
            Assert.StartsWith("The damping factor at the exit point (RExit) must not be 0.", exception.Message);
            Assert.Equal(LanguageType.Dutch, LocalizationManager.CurrentLanguage);
        }

        [Fact]
        public void DebugOutput_IsWrittenBeforeAndAfterTheRun_AndReadBackIntoANewCalculator()
        {
            var calculator = new HeaveCalculator { PhiExit = 2, DTotal = 4, Ich = 0.3 };
            calculator.Calculate();
            // Without EnableDebugOutput no dump is written.
            Assert.False(File.Exists("HeaveCalculator_1.xml"));

            calculator.EnableDebugOutput();
            calculator.Calculate();
            var determinator = ExitPointDeterminatorTests.CreateDeterminator();
            determinator.EnableDebugOutput();
            determinator.Validate();
            var blighCalculator = new BlighCalculator();
            blighCalculator.EnableDebugOutput();
            blighCalculator.Calculate();
            try
            {
                // One debugged Calculate writes two dumps, numbered 1 and 2 by the dumper, so
                // HeaveCalculator_1 exists and _2 is read back below.
                Assert.True(File.Exists("BlighCalculator_2.xml"));
                Assert.True(File.Exists("HeaveCalculator_1.xml"));
                var heaveReadBack = new HeaveCalculator().FillFromDebugFile("HeaveCalculator_2.xml");
                Assert.Equal(new[] { 2, 4, 0.3 }, new[] { heaveReadBack.PhiExit, heaveReadBack.DTotal, heaveReadBack.Ich });

                // Validate dumps as well, and the determinator's first file holds its inputs,
                // including the nested soil profile and surface line.
                var determinatorReadBack = new ExitPointDeterminator().FillFromDebugFile("ExitPointDeterminator_1.xml");
                Assert.Equal(determinator.HRiver, determinatorReadBack.HRiver);
                Assert.Equal(determinator.SurfaceLine.Points.Count, determinatorReadBack.SurfaceLine.Points.Count);
                Assert.Equal("Sand", determinatorReadBack.SoilProfile.BottomAquiferLayer.Name);
            }
            finally
            {
                // The finally block removes the dumps even when an assert fails; File.Delete
                // ignores a file that does not exist.
                File.Delete("HeaveCalculator_1.xml");
                File.Delete("HeaveCalculator_2.xml");
                File.Delete("ExitPointDeterminator_1.xml");
                File.Delete("ExitPointDeterminator_2.xml");
                File.Delete("BlighCalculator_1.xml");
                File.Delete("BlighCalculator_2.xml");
            }

            // A missing file gives null instead of an exception.
            Assert.Null(new EffectiveThicknessCalculator().FillFromDebugFile("Missing.xml"));
        }
    }
}
