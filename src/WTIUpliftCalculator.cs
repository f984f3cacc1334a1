/*
 * Computes the uplift check from values the caller sets. The cover's effective stress is turned
 * into a head DeltaPhiCu, Zu is its margin over the head difference PhiExit − HExit, and FoSu is
 * their ratio, both with ModelFactorUplift applied. Validation only reports NaN inputs.
 */
using System;
using System.Collections.Generic;

namespace Quarovan.WTIPiping
{
    /// <summary>
    /// Uplift check at the exit: the cover layer's weight against the head below it.
    /// </summary>
    public class WTIUpliftCalculator : BaseCalculator
    {
        public double HExit { get; set; }
        public double HRiver { get; set; }
        public double RExit { get; set; }
        public double PhiPolder { get; set; }
        public double PhiExit { get; set; }
        public double ModelFactorUplift { get; set; }
        public double VolumetricWeightOfWater { get; set; }
        public double EffectiveStress { get; set; }

        public double DeltaPhiCu { get; set; }
        public double Zu { get; set; }
        public double FoSu { get; set; }

        protected override void StartCalculation()
        {
            // Example: EffectiveStress 45.045 (5.5 m at 18 − 9.81) over water 9.81 gives
            // DeltaPhiCu 4.592. With PhiExit − HExit = 5.256 and model factor 1, Zu = −0.664 and
            // FoSu = 0.874.
            DeltaPhiCu = EffectiveStress/VolumetricWeightOfWater;
            var headDifference = PhiExit - HExit;
            Zu = ModelFactorUplift*DeltaPhiCu - headDifference;
            // A head difference that is not positive gives a divisor of 0, so FoSu is infinite.
            FoSu = ModelFactorUplift*DeltaPhiCu/Math.Max(0.0, headDifference);
        }

        protected override void StartValidation(List<string> errors)
        {
            ParameterIsNaN(HExit, "HExit", errors);
            ParameterIsNaN(HRiver, "HRiver", errors);
            ParameterIsNaN(RExit, "RExit", errors);
            ParameterIsNaN(PhiPolder, "PhiPolder", errors);
            ParameterIsNaN(PhiExit, "PhiExit", errors);
            ParameterIsNaN(ModelFactorUplift, "ModelFactorUplift", errors);
            ParameterIsNaN(VolumetricWeightOfWater, "VolumetricWeightOfWater", errors);
            ParameterIsNaN(EffectiveStress, "EffectiveStress", errors);
        }
    }
}
