using System;
using System.Collections.Generic;
using Quarovan.Geo.Common.Standard;

namespace Quarovan.WTIPiping
{
    /// <summary>
    /// Computes the effective stress at the top of a layer from the soil between it and the
    /// surface.
    /// </summary>
    public class SoilVolumicMassCalculator : BaseCalculator
    {
        public double SurfaceLevel { get; set; }
        public double TopOfLayerToBeEvaluated { get; set; }
        public double PhreaticLevel { get; set; }
        public double VolumicWeightOfWater { get; set; }
        public double MinimumThicknessCoverLayer { get; set; }
        public bool IsUseOvenDryUnitWeight { get; set; }

        /// <summary>
        /// Soil above the phreatic level weighs the layer's weight above it (or its oven dry
        /// weight); soil below it weighs its weight below it less the water's. Soil above the top
        /// layer counts with the top layer's weights.
        /// </summary>
        public double CalculateEffectiveStress()
        {
            var layers = SoilProfile.Layers;
            var effectiveStress = 0.0;
            for (var i = 0; i < layers.Count; i++)
            {
                var top = i == 0 ? SurfaceLevel : Math.Min(layers[i].TopLevel, SurfaceLevel);
                var bottom = Math.Max(i + 1 < layers.Count ? layers[i + 1].TopLevel : SoilProfile.BottomLevel,
                    TopOfLayerToBeEvaluated);
                if (top <= bottom)
                {
                    continue;
                }

                var thicknessAbovePhreaticLevel = Math.Max(0.0, top - Math.Max(bottom, PhreaticLevel));
                var thicknessBelowPhreaticLevel = top - bottom - thicknessAbovePhreaticLevel;
                var weightAbovePhreaticLevel = IsUseOvenDryUnitWeight ? layers[i].DryUnitWeight : layers[i].AbovePhreaticLevel;
                effectiveStress += thicknessAbovePhreaticLevel*weightAbovePhreaticLevel +
                                   thicknessBelowPhreaticLevel*(layers[i].BelowPhreaticLevel - VolumicWeightOfWater);
            }

            return effectiveStress;
        }

        protected override void StartValidation(List<string> errors)
        {
            ParameterIsNaN(SurfaceLevel, "SurfaceLevel", errors);
            ParameterIsNaN(TopOfLayerToBeEvaluated, "TopOfLayerToBeEvaluated", errors);
            ParameterIsNaN(PhreaticLevel, "PhreaticLevel", errors);
            ParameterIsNaN(VolumicWeightOfWater, "VolumicWeightOfWater", errors);
            ParameterIsNaN(MinimumThicknessCoverLayer, "MinimumThicknessCoverLayer", errors);
            errors.AddRange(ValidateSoilProfile());

            if (SurfaceLevel - TopOfLayerToBeEvaluated < MinimumThicknessCoverLayer)
            {
                errors.Add(this.Translate("CoverLayerTooThin"));
            }
        }
    }
}
