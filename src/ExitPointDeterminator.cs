/*
 * Finds the exit point: the first surface line location, in ascending X from the inward dike toe,
 * where uplift is predicted. The points from the toe onward are densified so that neighbours are
 * at most 0.5 apart in X. At each point a WTIUpliftCalculator is run, whose head decays
 * exponentially from the toe head phiToe towards PhiPolder and whose effective stress comes from
 * an EffectiveThicknessCalculator. Every point's result is kept in the list, and the first point
 * with a safety factor below RequiredFactorOfSafety and a negative Zu becomes ExitPoint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Quarovan.Geo.Common.Standard;

namespace Quarovan.WTIPiping
{
    public class ExitPointDeterminator : BaseCalculator
    {
        /// <summary>
        /// Cleared and filled by StartCalculation, so it holds the points of the last Calculate call.
        /// </summary>
        private readonly List<UpliftLocationAndResult> upliftLocationAndResultList = new List<UpliftLocationAndResult>();
        /// <summary>
        /// Head at the dike toe. DeterminePhiToe must set it before DeterminePhiAtX reads it, and
        /// both StartCalculation and StartValidation call it first.
        /// </summary>
        private double phiToe;

        public double PhiPolder { get; set; }
        public double HRiver { get; set; }
        /// <summary>
        /// With RToe 1, phiToe equals HRiver; with 0 it equals PhiPolder.
        /// </summary>
        public double RToe { get; set; } = 1;
        public double LeakageLength { get; set; }
        public double RequiredFactorOfSafety { get; set; }
        public PipingPoint ExitPoint { get; set; }
        public double ModelFactorUplift { get; set; }
        public double VolumetricWeightOfWater { get; set; } = 9.81;
        public double RExit { get; set; } = 1.0;
        public bool IsUseOvenDryUnitWeight { get; set; }
        public double MinimumThicknessCoverLayer { get; set; }
        public double UpliftFactor { get; set; }
        public string LayerWhereUpliftOccuresId {get; set;}
        
        public List<UpliftLocationAndResult> GetUpliftLocationAndResultList()
        {
            // Returns the internal list itself, so its contents change on the next Calculate.
            return upliftLocationAndResultList;
        }

        protected override void StartCalculation()
        {
            DeterminePhiToe();
            upliftLocationAndResultList.Clear();
            var relevantSurfaceLinePoints = DetermineRelevantSurfacePointList();
            // The points are materialized once because the sequence is walked twice: once to fill
            // the list and once to search.
            var relevantSurfacePointsList = relevantSurfaceLinePoints as PipingPoint[] ?? relevantSurfaceLinePoints.ToArray();
            
            FillUpliftLocationAndResultList(relevantSurfacePointsList);
            
            foreach (var point in relevantSurfacePointsList)
            {
                var upliftResult = GetUpliftFactorAtPoint(point);

                // Points are tried in ascending X, so the qualifying point nearest the toe wins.
                // When none qualifies, ExitPoint, UpliftFactor and LayerWhereUpliftOccuresId keep
                // the values they had before the call.
                var isUpliftResultValid = (upliftResult != null) && (upliftResult.UpliftFactor < RequiredFactorOfSafety) && (upliftResult.Zu < 0);

                if (isUpliftResultValid)
                {
                    ExitPoint = point;
                    UpliftFactor = upliftResult.UpliftFactor;
                    LayerWhereUpliftOccuresId = upliftResult.LayerWhereUpliftOccuresId;
                    break;
                }
            }
        }

        protected override void StartValidation(List<string> errors)
        {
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

            // Falls back to the first surface line point when no inward dike toe is found, so the
            // sub-calculators can still be validated.
            var dikeToe = GetLocalDikeToe() ?? SurfaceLine.Points[0];
            DeterminePhiToe();
            // Building the uplift calculator runs an EffectiveThicknessCalculator at the toe, so
            // validation already performs a stress calculation; the layer name is discarded.
            var upliftCalculatorError = PrepareUpliftCalculator(dikeToe, out _).Validate();
            errors.AddRange(upliftCalculatorError);

            // The aquifer check comes after the uplift validation, so uplift messages are still
            // reported when the profile has no aquifer.
            var topAquifer = DetermineTopOfAquiferLayerToBeEvaluated();
            if (topAquifer == null)
            {
                errors.Add(this.Translate("SoilProfileHasNoAquifer"));
                return;
            }

            var error = PrepareSoilVolumicMassCalculator(dikeToe, topAquifer.Value).Validate();
            errors.AddRange(error);
        }

        private void ValidateParametersForNaN(IList<string> errors)
        {
            ParameterIsNaN(PhiPolder, "PhiPolder", errors);
            ParameterIsNaN(RToe, "RToe", errors);
            ParameterIsNaN(HRiver, "HRiver", errors);
            ParameterIsNaN(LeakageLength, "LeakageLength", errors);
            ParameterIsNaN(RequiredFactorOfSafety, "RequiredFactorOfSafety", errors);
            ParameterIsNaN(VolumetricWeightOfWater, "VolumetricWeightOfWater", errors);
            ParameterIsNaN(ModelFactorUplift, "ModelFactorUplift", errors);
            ParameterIsNaN(MinimumThicknessCoverLayer, "MinimumThicknessCoverLayer", errors);
            ParameterIsNaN(RExit, "RExit", errors);
            ParameterIsNaN(UpliftFactor, "UpliftFactor", errors);
        }

        private void FillUpliftLocationAndResultList(IEnumerable<PipingPoint> relevantSurfacePointsList)
        {
            foreach (var point in relevantSurfacePointsList)
            {
                var upliftLocationAndResult = GetUpliftFactorAtPoint(point);
                if (upliftLocationAndResult != null)
                {
                    upliftLocationAndResultList.Add(upliftLocationAndResult);
                }
            }
        }

        private void DeterminePhiToe()
        {
            // Interpolates linearly between polder head and river head; for example, PhiPolder 0,
            // HRiver 4 and RToe 0.5 give 2.
            phiToe = PhiPolder + RToe*(HRiver - PhiPolder);
        }

        private PipingPoint GetLocalDikeToe()
        {
            return SurfaceLine.GetDikeToeInward();
        }

        private IEnumerable<PipingPoint> DetermineRelevantSurfacePointList()
        {
            PipingPoint startSurfacePoint = GetLocalDikeToe();

            // Only points at or beyond the toe X are kept, sorted by X, because the densification
            // assumes ascending order.
            var surfaceLinePoints = SurfaceLine.Points
                .Where(point => point.X >= startSurfacePoint.X)
                .OrderBy(point => point.X);

            // Add additional sub-areas to improve results
            var checkedSurfaceLinePoints = GetCheckedSurfaceLine(surfaceLinePoints);

            return checkedSurfaceLinePoints;
        }

        private IEnumerable<PipingPoint> GetCheckedSurfaceLine(IEnumerable<PipingPoint> originalLine)
        {
            var checkedList = new List<PipingPoint>();
            if (originalLine == null)
            {
                return checkedList;
            }

            var originalLineArray = (originalLine as PipingPoint[]) ?? originalLine.ToArray();
            // First() needs at least one point. prevX is the grid origin, and grid steps count on
            // from it without resetting at original points.
            double prevX = originalLineArray.First().X;

            const double maxSubLayerWidth = 0.5;
            foreach (var point in originalLineArray)
            {
                // Example: points at X 0 and 1.2 produce extra points at 0.5 and 1.0, then 1.2. A
                // further point at 2.0 adds 1.5 first, because prevX stays at the last grid value
                // of 1.0.
                while (point.X > (prevX + maxSubLayerWidth))
                {
                    var newPipingPoint = new PipingPoint(point, PipingCharacteristicPointType.None)
                    {
                        X = prevX + maxSubLayerWidth
                    };
                    // Skips a grid point that would coincide with an original point already added;
                    // points at 0, 0.5 and 2.0 would otherwise repeat X 0.5.
                    if (newPipingPoint.X > checkedList.Last().X)
                    {
                        // Z is interpolated linearly between the last added point and the current
                        // original point, so inserted points lie on the surface line.
                        newPipingPoint.Z = checkedList.Last().Z + (
                                                   ((newPipingPoint.X - checkedList.Last().X)/
                                                    (point.X - checkedList.Last().X)
                                                   ) *
                                                   (point.Z - checkedList.Last().Z));
                        checkedList.Add(newPipingPoint);
                    }
                    prevX = newPipingPoint.X;
                }

                // The original point is always kept after any inserted points.
                checkedList.Add(point);
            }

            return checkedList;
        }

        private UpliftLocationAndResult GetUpliftFactorAtPoint(PipingPoint point)
        {
            string usedLayerName;
            var upliftCalculator = PrepareUpliftCalculator(point, out usedLayerName);
            upliftCalculator.Calculate();

            return new UpliftLocationAndResult(point)
            {
                UpliftFactor = upliftCalculator.FoSu,
                LayerWhereUpliftOccuresId = usedLayerName, 
                Zu = upliftCalculator.Zu,
                Phicu = upliftCalculator.DeltaPhiCu + upliftCalculator.HExit,
                Phi = upliftCalculator.PhiExit
            };
        }

        private WTIUpliftCalculator PrepareUpliftCalculator(PipingPoint point, out string layerName)
        {
            var upliftCalculator = InitializeUpliftCalculator(point);
            // The out name is the bottom aquifer's, or empty without one. DetermineEffectiveStress
            // may replace it with the top aquifer's name.
            double bottomStress = DetermineBottomStress(point, out layerName);
            upliftCalculator.EffectiveStress = DetermineEffectiveStress(point, bottomStress, ref layerName);
            return upliftCalculator;
        }

        private WTIUpliftCalculator InitializeUpliftCalculator(PipingPoint point)
        {
            return new WTIUpliftCalculator
            {
                HExit = DeterminePhreaticLevelAtPoint(point),
                HRiver = HRiver,
                RExit = RExit,
                PhiPolder = PhiPolder,
                PhiExit = DeterminePhiAtX(point.X),
                ModelFactorUplift = ModelFactorUplift,
                VolumetricWeightOfWater = VolumetricWeightOfWater,
                Language = Language
            };
        }

        private double DetermineBottomStress(PipingPoint point, out string layerName)
        {
            if (SoilProfile.BottomAquiferLayer != null)
            {
                layerName = SoilProfile.BottomAquiferLayer.Name;
                return DetermineEffectiveStressAtPoint(point);
            }
            
            layerName = "";
            // Without a bottom aquifer layer the stress is 0 and the name is empty, so a top-layer
            // stress only wins if it is 0 or less.
            return 0;
        }

        private double DetermineEffectiveStress(PipingPoint point, double bottomStress, ref string layerName)
        {
            double? topStress = null;
            if (SoilProfile.TopAquiferLayer != null)
            {
                topStress = DetermineEffectiveStressAtPoint(point);
            }

            // The smaller stress is used, with ties going to the top aquifer layer, whose name
            // then replaces the bottom one.
            if (topStress != null && topStress.Value <= bottomStress)
            {
                if(SoilProfile.TopAquiferLayer != null)
                    layerName = SoilProfile.TopAquiferLayer.Name;
                return topStress.Value;
            }
            
            return bottomStress;
        }

        private double DetermineEffectiveStressAtPoint(PipingPoint point)
        {
            // A new EffectiveThicknessCalculator is built for each point, using the same phreatic
            // level as the uplift calculator. Its result depends on whether the profile has a top
            // aquifer layer.
            var effectiveThicknessCalculator = new EffectiveThicknessCalculator
            {
                ExitPointXCoordinate = point.X,
                SoilProfile = SoilProfile,
                SurfaceLine = SurfaceLine,
                PhreaticLevel = DeterminePhreaticLevelAtPoint(point),
                VolumicWeightOfWater = VolumetricWeightOfWater
            };
            effectiveThicknessCalculator.Calculate();

            return effectiveThicknessCalculator.EffectiveStress;
        }

        private SoilVolumicMassCalculator PrepareSoilVolumicMassCalculator(PipingPoint point, double top)
        {
            return new SoilVolumicMassCalculator
            {
                SoilProfile = SoilProfile,
                PhreaticLevel = DeterminePhreaticLevelAtPoint(point),
                VolumicWeightOfWater = VolumetricWeightOfWater,
                SurfaceLevel = point.Z,
                TopOfLayerToBeEvaluated = top,
                MinimumThicknessCoverLayer = MinimumThicknessCoverLayer,
                IsUseOvenDryUnitWeight = IsUseOvenDryUnitWeight,
                Language = Language
            };
        }

        private double DeterminePhreaticLevelAtPoint(PipingPoint point)
        {
            if (IsPointPartOfDitch(point))
            {
                // Inside a ditch the phreatic level is raised to the polder head when the surface
                // lies below it; a ditch bottom at -1 with PhiPolder 0 gives 0.
                return Math.Max(PhiPolder, point.Z);
            }

            return point.Z;
        }

        private bool IsPointPartOfDitch(PipingPoint point)
        {
            return (SurfaceLine.HasDitch() &&
                    (SurfaceLine.DitchDikeSide.X <= point.X) &&
                    (SurfaceLine.DitchPolderSide.X >= point.X));
        }

        private double DeterminePhiAtX(double x)
        {
            double dikeToeX = GetLocalDikeToe().X;

            // A zero, negative or NaN leakage length means no decay, so the head is PhiPolder
            // everywhere.
            if ((LeakageLength <= 0) || double.IsNaN(LeakageLength))
            {
                return PhiPolder;
            }

            var exponent = Math.Exp((dikeToeX - x)/LeakageLength);

            if (double.IsNaN(exponent))
                throw new PipingException<ExitPointDeterminator>(this.Translate("NaNResultError"));

            // At the toe the exponential factor is 1 and the result is phiToe; each further
            // leakage length in X shrinks the excess over PhiPolder by a factor e. Example:
            // PhiPolder 0, phiToe 2, LeakageLength 10 and x at toe plus 10 give about 0.74.
            return PhiPolder + (phiToe - PhiPolder) * exponent;
        }

        /// <summary>
        /// Returns a new deserialized instance, or null when the file does not exist; this object
        /// is left unchanged.
        /// </summary>
        public ExitPointDeterminator FillFromDebugFile(string filename)
        {
            var serialize = new XmlSerializer(GetType());
            if (!System.IO.File.Exists(filename))
                return null;
            using (System.IO.TextReader reader = new System.IO.StreamReader(filename))
            {
                return (ExitPointDeterminator)serialize.Deserialize(reader);
            }
        }

        public string GetMainResult()
        {
            if (ExitPoint == null)
            {
                return this.Translate("NoExitPointFound");
            }

            return "ExitPoint.X = " + ExitPoint.X + " ExitPoint.Z = " + ExitPoint.Z;
        }
    }
}
