/*
 * A heave variant in which the gradient is an input rather than derived from heads and thickness,
 * and the safety factor is Ich divided by that gradient without clamping.
 */
using System;
using System.Collections.Generic;
using Quarovan.Geo.Common.Standard;

namespace Quarovan.WTIPiping
{
    public class HeaveCutoffCalculator : HeaveCalculator
    {
        public override double Gradient
        {
            get { return gradient; }
            set { gradient = value; }
        }

        private string GradientError
        {
            get { return this.Translate("IGradientZero"); }
        }

        protected override void StartCalculation()
        {
            // Example: Ich 0.5 and Gradient 0.25 give Zh 0.25 and FoSh 2.
            zh = Ich - Gradient;

            if (Math.Abs(RExit) < 0.00000001)
            {
                throw new PipingException<HeaveCutoffCalculator>(RExitError);
            }
            hch = (Ich*DTotal + (HExit - PhiPolder))/RExit + PhiPolder;

            // Zh and Hch are already set when a near-zero gradient throws, while FoSh keeps its
            // previous value.
            if (Math.Abs(Gradient) < 0.00000001)
            {
                throw new PipingException<HeaveCutoffCalculator>(GradientError);
            }

            foSh = Ich/Gradient;
        }

        protected override void StartValidation(List<string> errors)
        {
            ParameterIsNaN(Ich, "Ich", errors);
            if (!ParameterIsNaN(Gradient, "Gradient", errors) && Math.Abs(Gradient) < 0.00000001)
            {
                errors.Add(GradientError);
            }
            ParameterIsNaN(DTotal, "DTotal", errors);
            ParameterIsNaN(HExit, "HExit", errors);
            ParameterIsNaN(PhiPolder, "PhiPolder", errors);

            if (!ParameterIsNaN(RExit, "RExit", errors) && Math.Abs(RExit) < 0.00000001)
            {
                errors.Add(RExitError);
            }
        }
    }
}
