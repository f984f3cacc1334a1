using System.Collections.Generic;

namespace Quarovan.WTIPiping
{
    /// <summary>
    /// Base of the calculators that give a critical head Hc over a seepage length.
    /// </summary>
    public abstract class PipingBaseCalculator : BaseCalculator
    {
        public double SeepageLength { get; set; }

        public double Hc { get; set; }

        protected abstract double GetHc();

        protected virtual List<string> PerformValidate()
        {
            var errors = new List<string>();
            ParameterIsNaN(SeepageLength, "SeepageLength", errors);
            return errors;
        }

        protected override void StartCalculation()
        {
            Hc = GetHc();
        }

        protected override void StartValidation(List<string> errors)
        {
            errors.AddRange(PerformValidate());
        }
    }
}
