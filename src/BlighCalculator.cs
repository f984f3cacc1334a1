/*
 * Computes a critical head as the seepage length divided by a creep factor chosen from the D50
 * grain size band.
 */
using System.Collections.Generic;

namespace Quarovan.WTIPiping
{
    public class BlighCalculator : PipingBaseCalculator
    {
        public double D50 { get; set; }

        protected override double GetHc()
        {
            return SeepageLength/CCreep();
        }

        protected override List<string> PerformValidate()
        {
            var errors = base.PerformValidate();
            ParameterIsNaN(D50, "D50", errors);
            return errors;
        }

        private double CCreep()
        {
            // Multiplying by 1,000,000 gives micrometres for a D50 in metres. For example, 0.0002
            // becomes 200, which falls in the 150–300 band and yields 15; each band's lower bound
            // belongs to that band.
            var d50Micrometers = D50*1000000;

            if (d50Micrometers < 150)
            {
                return 18;
            }
            if (d50Micrometers < 300)
            {
                return 15;
            }
            if (d50Micrometers < 2000)
            {
                return 12;
            }
            if (d50Micrometers < 16000)
            {
                return 9;
            }

            return 4;
        }
    }
}
