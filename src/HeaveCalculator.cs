/*
 * Computes heave: the exit gradient as head difference over thickness, the margin Zh to the
 * critical gradient Ich, a safety factor Ich over the gradient, and a critical head Hch. The
 * results sit in protected fields that HeaveCutoffCalculator also writes.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Quarovan.Geo.Common.Standard;

namespace Quarovan.WTIPiping
{
    public class HeaveCalculator : BaseCalculator
    {
        protected double gradient;
        protected double foSh;
        protected double hch;
        protected double zh;

        public double Ich { get; set; }
        public double RExit { get; set; } = 1.0;
        public double PhiExit { get; set; }
        public double DTotal { get; set; }
        public double PhiPolder { get; set; }
        public double HExit { get; set; }

        public virtual double Gradient
        {
            get { return gradient; }
            // The setter ignores the value, so Gradient always holds the last calculated one;
            // HeaveCutoffCalculator overrides it to accept an input.
            set { }
        }

        public double Zh
        {
            get { return zh; }
        }

        public double FoSh
        {
            get { return foSh; }
        }

        public double Hch
        {
            get { return hch; }
        }

        protected string RExitError
        {
            get { return this.Translate("RexitIsZero"); }
        }

        protected override void StartValidation(List<string> errors)
        {
            ParameterIsNaN(Ich, "Ich", errors);
            ParameterIsNaN(PhiExit, "PhiExit", errors);
            ParameterIsNaN(DTotal, "DTotal", errors);
            ParameterIsNaN(PhiPolder, "PhiPolder", errors);
            if(!ParameterIsNaN(RExit, "RExit", errors) && Math.Abs(RExit) < 0.00000001)
            {
                errors.Add(RExitError);
            }
            ParameterIsNaN(HExit, "HExit", errors);
        }

        protected override void StartCalculation()
        {
            gradient = GetGradient();

            // Example: PhiExit 3, HExit 1 and DTotal 4 give a gradient of 0.5; with Ich 0.3, Zh is
            // -0.2 and FoSh is 0.6.
            zh = Ich - gradient;
            DetermineFactorOfSafety();

            // Zh and FoSh are already set when this throws.
            if (Math.Abs(RExit) < 0.00000001)
            {
                throw new PipingException<HeaveCalculator>(RExitError);
            }
            hch = (Ich*DTotal + (HExit - PhiPolder))/RExit + PhiPolder;
        }

        private void DetermineFactorOfSafety()
        {
            if (Math.Abs(DTotal) < 0.00000001)
            {
                foSh = 0.0;
                return;
            }

            // A negative gradient, or equal exit and phreatic heads, gives a zero divisor; double
            // division then yields infinity for a positive Ich.
            var divisor = Math.Abs(PhiExit - HExit) < 0.00000001 ? 0.0 : Math.Max(0.0, gradient);

            foSh = Ich/divisor;
        }

        private double GetGradient()
        {
            return (PhiExit - HExit)/DTotal;
        }

        public HeaveCalculator FillFromDebugFile(string filename)
        {
            var serialize = new XmlSerializer(GetType());
            if (!System.IO.File.Exists(filename))
                return null;
            using (System.IO.TextReader reader = new System.IO.StreamReader(filename))
            {
                return (HeaveCalculator)serialize.Deserialize(reader);
            }
        }

        public string GetMainResult()
        {
            return "FoS = " + foSh;
        }
    }
}
