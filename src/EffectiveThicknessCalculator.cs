/*
 * Computes the cover-layer thickness above an aquifer at an exit X coordinate, and the effective
 * stress that this cover produces. StartCalculation evaluates the bottom aquifer layer and, when
 * present, the top aquifer layer. EffectiveHeight and EffectiveStress then return the top-layer
 * results if that layer exists, otherwise the bottom-layer ones. Away from a ditch the thickness
 * is surface level minus aquifer top; inside a ditch it is derived from the ditch geometry,
 * possibly by intersecting two slanted lines with the surface line. The stress comes from a
 * SoilVolumicMassCalculator set up with that thickness.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Quarovan.Geo.Common.Standard;

namespace Quarovan.WTIPiping
{
    public class EffectiveThicknessCalculatorException : Exception
    {
        public EffectiveThicknessCalculatorException(string message) : base(message) {}
    }

    public class EffectiveThicknessCalculator : BaseCalculator
    {
        /// <summary>
        /// Results start as NaN, so reading them before a calculation gives NaN.
        /// </summary>
        private double bottomAquiferLayerEffectiveHeight = double.NaN;
        private double bottomAquiferLayerEffectiveStress = double.NaN;
        private double inbetweenAquiferLayerEffectiveHeight = double.NaN;
        private double inbetweenAquiferLayerEffectiveStress = double.NaN;

        public EffectiveThicknessCalculator()
        {
            VolumicWeightOfWater = 9.81;
        }

        public double VolumicWeightOfWater { get; set; }
        public double ExitPointXCoordinate { get; set; }
        public double PhreaticLevel { get; set; }

        public double EffectiveStress
        {
            // SoilProfile must be set. The choice follows whether the profile has a top aquifer
            // layer at the time of reading.
            get {  return SoilProfile.TopAquiferLayer == null ? bottomAquiferLayerEffectiveStress : inbetweenAquiferLayerEffectiveStress; }
        }

        public double EffectiveHeight
        {
            get { return SoilProfile.TopAquiferLayer == null ? bottomAquiferLayerEffectiveHeight : inbetweenAquiferLayerEffectiveHeight; }
        }

        /// <summary>
        /// Determines the effective width of the ditch.
        /// </summary>
        /// <returns>The effective ditch width.</returns>
        public double GetEffectiveWidthDitch()
        {
            // When the polder-side crest is higher, the dike-side crest height is projected
            // horizontally onto the polder-side slope, and the width runs from the dike-side crest
            // to that point. Example: with the dike-side crest at (10, 1) and the polder slope
            // from (14, 2) down to (13, 0), the slope crosses z 1 at x 13.5, giving 3.5.
            if (SurfaceLine.DitchPolderSide.Z > SurfaceLine.DitchDikeSide.Z)
            {
                double intersectionX = DetermineSlopeIntersectionX(SurfaceLine.DitchPolderSide,
                    SurfaceLine.BottomDitchPolderSide, SurfaceLine.DitchDikeSide);
                return intersectionX - SurfaceLine.DitchDikeSide.X;
            }

            // In the mirror case the polder-side crest height is projected onto the dike-side
            // slope, and the width runs from there to the polder-side crest.
            if (SurfaceLine.DitchPolderSide.Z < SurfaceLine.DitchDikeSide.Z)
            {
                double intersectionX = DetermineSlopeIntersectionX(SurfaceLine.DitchDikeSide,
                    SurfaceLine.BottomDitchDikeSide, SurfaceLine.DitchPolderSide);
                return SurfaceLine.DitchPolderSide.X - intersectionX;
            }

            // Equal crest heights give the plain horizontal distance between the crests.
            return SurfaceLine.DitchPolderSide.X - SurfaceLine.DitchDikeSide.X;
        }

        protected override void StartCalculation()
        {
            ThrowWhenSoilProfileIsNull();
            ThrowWhenSurfaceLineIsNull();

            // The top-layer results are reset so that a profile without a top aquifer layer does
            // not keep values from an earlier run.
            inbetweenAquiferLayerEffectiveStress = double.NaN;
            inbetweenAquiferLayerEffectiveHeight = double.NaN;

            if (SoilProfile.TopAquiferLayer != null)
            {
                inbetweenAquiferLayerEffectiveHeight = CalculateEffectiveHeight(SoilProfile.TopAquiferLayer.TopLevel);
                inbetweenAquiferLayerEffectiveStress = CalculateEffectiveStress(SoilProfile.TopAquiferLayer.TopLevel,
                    inbetweenAquiferLayerEffectiveHeight);
            }

            // BottomAquiferLayer is dereferenced without a null check, so Calculate needs a
            // profile that has one.
            bottomAquiferLayerEffectiveHeight = CalculateEffectiveHeight(SoilProfile.BottomAquiferLayer.TopLevel);
            bottomAquiferLayerEffectiveStress = CalculateEffectiveStress(SoilProfile.BottomAquiferLayer.TopLevel,
                bottomAquiferLayerEffectiveHeight);
        }

        protected override void StartValidation(List<string> errors)
        {
            // NaN checks always run. Soil profile errors then end validation before the surface
            // line is examined, and surface line errors end it before the aquifer check.
            ValidateParametersForNaN(errors);

            var soilErrors = ValidateSoilProfile();
            if (soilErrors.Count > 0)
            {
                errors.AddRange(soilErrors);
                return;
            }

            var surfaceLineErrors = ValidateSurfaceLine();
            if (surfaceLineErrors.Count > 0)
            {
                errors.AddRange(surfaceLineErrors);
                return;
            }

            if (!DetermineTopOfAquiferLayerToBeEvaluated().HasValue)
            {
                errors.Add(this.Translate("SoilProfileHasNoAquifer"));
            }
        }

        private void ValidateParametersForNaN(IList<string> errors)
        {
            ParameterIsNaN(VolumicWeightOfWater, "VolumicWeightOfWater", errors);
            ParameterIsNaN(PhreaticLevel, "PhreaticLevel", errors);
            ParameterIsNaN(ExitPointXCoordinate, "ExitPointXCoordinate", errors);
        }
        private double DetermineSlopeIntersectionX(PipingPoint topHighSide, PipingPoint bottomHighSide,
            PipingPoint topLowSide)
        {
            const PipingCharacteristicPointType pointType = PipingCharacteristicPointType.None;
            // This point lies vertically in line with the high-side crest, at the low-side crest
            // height. The segment from the low-side crest to it is the horizontal line whose
            // crossing with the high-side slope marks the effective ditch edge.
            var ditchHeightPoint = new PipingPoint(topHighSide.X, topLowSide.Z, pointType);

            PipingPoint intersectionPoint;
            var intersectionHelper = new LineIntersectionHelper();
            intersectionHelper.DetermineIf2DLinesIntersectStrictly(topHighSide, bottomHighSide,
                topLowSide, ditchHeightPoint, out intersectionPoint);

            return intersectionPoint.X;
        }

        private double CalculateEffectiveStress(double topLevel, double effectiveHeight)
        {
            // Surface level is set to aquifer top plus the effective height, so the soil
            // calculator sees the same cover thickness even where the exit lies in a ditch. The
            // same height is passed as the minimum cover thickness.
            var volumicMassCalculator = new SoilVolumicMassCalculator
            {
                MinimumThicknessCoverLayer = effectiveHeight,
                PhreaticLevel = PhreaticLevel,
                SurfaceLevel = topLevel + effectiveHeight,
                TopOfLayerToBeEvaluated = topLevel,
                SoilProfile = SoilProfile,
                VolumicWeightOfWater = VolumicWeightOfWater
            };

            return volumicMassCalculator.CalculateEffectiveStress();
        }

        private double CalculateEffectiveHeight(double topLevel)
        {
            // Only the X of this point matters, because IsPointPartOfDitch compares X coordinates
            // alone.
            var exitPoint = new PipingPoint(ExitPointXCoordinate, 0, PipingCharacteristicPointType.None);
            var surfaceLevel = SurfaceLine.GetZatX(ExitPointXCoordinate);
            if (IsPointPartOfDitch(exitPoint))
            {
                return DetermineThicknessCoverLayerAtDitch(topLevel);
            }

            // Outside a ditch, a surface at 2.0 over an aquifer top at -3.0 gives a thickness of
            // 5.0.
            return surfaceLevel - topLevel;
        }

        private bool IsPointPartOfDitch(PipingPoint point)
        {
            // Ditch bounds are inclusive, so an exit exactly at either crest X counts as inside.
            return (SurfaceLine.HasDitch() &&
                    (SurfaceLine.DitchDikeSide.X <= point.X) &&
                    (SurfaceLine.DitchPolderSide.X >= point.X));
        }

        private double DetermineThicknessCoverLayerAtDitch(double topAquifer)
        {
            if (!SurfaceLine.HasDitch())
            {
                return 0;
            }

            // Both the depth below the lower crest and the cover under the ditch center are
            // measured down to the aquifer top.
            double ditchBottomCenterX = (SurfaceLine.BottomDitchDikeSide.X + SurfaceLine.BottomDitchPolderSide.X) / 2.0;
            double depth = (Math.Min(SurfaceLine.DitchDikeSide.Z, SurfaceLine.DitchPolderSide.Z)) - topAquifer;

            double ditchEffectiveWidth = GetEffectiveWidthDitch();
            double widthBottomDitch = SurfaceLine.BottomDitchPolderSide.X - SurfaceLine.BottomDitchDikeSide.X;
            var levelCenterBottomDitch = SurfaceLine.GetZatX(ditchBottomCenterX) - topAquifer;

            // A ditch narrower than its depth uses the full depth. Example: crests at z 1 and 2
            // over an aquifer top at -4 give depth 5, and an effective width of 3.5 returns 5.
            if (ditchEffectiveWidth < depth)
            {
                return depth;
            }

            // A wide ditch bottom uses the cover directly below the ditch center; otherwise the
            // slanted-line search decides.
            if (widthBottomDitch > levelCenterBottomDitch)
            {
                return levelCenterBottomDitch;
            }

            return DetermineMinimumThicknessInBetween(topAquifer, ditchBottomCenterX);
        }

        private double DetermineMinimumThicknessInBetween(double topAquifer, double ditchBottomCenterX)
        {
            const PipingCharacteristicPointType pointType = PipingCharacteristicPointType.None;
            var startingPointUnderDitch = new PipingPoint(ditchBottomCenterX, topAquifer, pointType);

            // These shifts give two lines that rise 2 in Z per 1 in X from the point under the
            // ditch center, one to each side, long enough to cross the surface line.
            double xShift = 1000;
            double zShift = 2000;
            var pointOnSurfaceLevel1 = new PipingPoint(ditchBottomCenterX - xShift, topAquifer + zShift, pointType);
            double minHeight1 = DetermineMinimumHeight(pointOnSurfaceLevel1, startingPointUnderDitch);

            var pointOnSurfaceLevel2 = new PipingPoint(ditchBottomCenterX + xShift, topAquifer + zShift, pointType);
            double minHeight2 = DetermineMinimumHeight(pointOnSurfaceLevel2, startingPointUnderDitch);

            // The lower of the two crossings minus the aquifer top is the thinnest cover found. It
            // is clamped at 0, so a crossing below the aquifer top cannot give a negative
            // thickness.
            double minHeight = Math.Min(minHeight1, minHeight2) - topAquifer;

            return Math.Max(minHeight, 0);
        }

        private double DetermineMinimumHeight(PipingPoint point, PipingPoint startPointUnderDitch)
        {
            var intersectPoints = SurfaceLine.IntersectionPointsXzWithLineXz(point, startPointUnderDitch);

            double minimalHeight;
            // The Z of double.MaxValue makes any real intersection replace this start value.
            // Because the comparison is <=, a later point of equal height wins.
            var intersectPointAtMinimalHeight = new PipingPoint(0, double.MaxValue, PipingCharacteristicPointType.None);

            foreach (var intersectionPoint in intersectPoints)
            {
                if (intersectionPoint.Z <= intersectPointAtMinimalHeight.Z)
                {
                    intersectPointAtMinimalHeight = intersectionPoint;
                }
            }
            
            // A lowest crossing on the dike side of the ditch is replaced by the dike-side crest
            // height. With no crossings the start point at X 0 stays, giving that crest height
            // when the crest lies at positive X and double.MaxValue otherwise.
            if (intersectPointAtMinimalHeight.X < SurfaceLine.DitchDikeSide.X)
            {
                minimalHeight = SurfaceLine.DitchDikeSide.Z;
            }
            else
            {
                minimalHeight = intersectPointAtMinimalHeight.Z;
            }
            
            return minimalHeight;
        }

        /// <summary>
        /// Calculate reports missing inputs by throwing, whereas Validate reports them as messages.
        /// </summary>
        private void ThrowWhenSoilProfileIsNull()
        {
            if (SoilProfile == null)
            {
                throw new EffectiveThicknessCalculatorException(this.Translate("SoilprofileNotDefined"));
            }
        }

        private void ThrowWhenSurfaceLineIsNull()
        {
            if (SurfaceLine == null)
            {
                throw new EffectiveThicknessCalculatorException(this.Translate("SurfaceLineNotDefined"));
            }
        }

        /// <summary>
        /// Returns a new instance read from the file, or null if the file does not exist; this
        /// object is not changed. XmlSerializer restores only public read-write members, so the
        /// private result fields come back as NaN.
        /// </summary>
        public EffectiveThicknessCalculator FillFromDebugFile(string filename)
        {
            var serialize = new XmlSerializer(GetType());
            if (!System.IO.File.Exists(filename))
                return null;
            using (System.IO.TextReader reader = new System.IO.StreamReader(filename))
            {
                return (EffectiveThicknessCalculator)serialize.Deserialize(reader);
            }
        }

        public string GetMainResult()
        {
            return "Eff height = " + EffectiveHeight;
        }
    }
}
