/*
 * Runs a calculation or a validation under a chosen message language, with optional object dumps
 * around it, and offers shared input checks to derived calculators. Calculate and Validate both
 * switch the static LocalizationManager language to Language, dump the object if debug output is
 * on, and call the virtual StartCalculation or StartValidation hook. A finally block then dumps
 * again and restores the previous language. Subclasses override the hooks and call the protected
 * helpers, which read the shared SoilProfile and SurfaceLine properties.
 */
using System;
using System.Collections.Generic;
using Quarovan.Geo.Common.Standard;

namespace Quarovan.WTIPiping
{
    public class BaseCalculator
    {
        /// <summary>
        /// Set only by EnableDebugOutput and never reset in this class, so once enabled every later
        /// Calculate and Validate dumps twice.
        /// </summary>
        bool isDebugOutputEnabled;

        public LanguageType Language { get; set; } = LanguageType.Dutch;

        public PipingProfile SoilProfile { get; set; }
        public PipingSurfaceLine SurfaceLine { get; set; }

        public void Calculate()
        {
            var currentLanguage = LocalizationManager.CurrentLanguage;
            // The language is process-wide state. It is swapped here so translated messages from
            // the hook come out in Language, and the finally block restores the caller's value
            // even when the hook throws.
            LocalizationManager.CurrentLanguage = Language;

            var dumper = new XmlDumper(null);

            try
            {
                DumpThis(dumper);
                StartCalculation();
            }
            finally
            {
                // Dumping again in finally records the state after the hook, including when the
                // calculation fails partway.
                DumpThis(dumper);
                LocalizationManager.CurrentLanguage = currentLanguage;
            }
        }

        public List<string> Validate()
        {
            var currentLanguage = LocalizationManager.CurrentLanguage;
            LocalizationManager.CurrentLanguage = Language;

            var errors = new List<string>();
            var dumper = new XmlDumper(null);

            try
            {
                DumpThis(dumper);
                StartValidation(errors);
            }
            finally
            {
                DumpThis(dumper);
                LocalizationManager.CurrentLanguage = currentLanguage;
            }

            // Problems come back as messages rather than exceptions; an empty list means the hook
            // found nothing.
            return errors;
        }

        protected virtual void StartCalculation() {}

        protected virtual void StartValidation(List<string> errors) {}

        /// <summary>
        /// Returning true lets callers skip follow-up checks on a NaN value, as the heave
        /// calculators do for RExit.
        /// </summary>
        protected bool ParameterIsNaN(double paramValue, string paramName, IList<string> errors)
        {
            if (double.IsNaN(paramValue))
            {
                LogParameterIsNaN(errors, paramName);
                return true;
            }

            return false;
        }

        protected List<string> ValidateSoilProfile()
        {
            var errors = new List<string>();

            // A null profile yields exactly one message and skips the profile's own Validate call.
            if (SoilProfile == null)
            {
                errors.Add(this.Translate("SoilprofileNotDefined"));
                return errors;
            }

            try
            {
                SoilProfile.Validate();
            }
            catch (Exception e)
            {
                // Any exception from the profile's own validation becomes a message, so this
                // method reports problems instead of throwing.
                errors.Add(e.Message);
            }
            return errors;
        }

        protected List<string> ValidateSurfaceLine()
        {
            var errors = new List<string>();
            if (SurfaceLine == null)
            {
                errors.Add(this.Translate("SurfaceLineNotDefined"));
            }
            else
            {
                // A line with fewer than two points still goes on to its own Validate, so both
                // messages can appear. Only PipingSurfaceLineException is turned into a message;
                // other exceptions propagate.
                if (SurfaceLine.Points.Count < 2)
                {
                    errors.Add(this.Translate("SurfaceLineAtLeastTwoPoints"));
                }

                try
                {
                    SurfaceLine.Validate();
                }
                catch (PipingSurfaceLineException e)
                {
                    errors.Add(e.Message);
                }
            }

            return errors;
        }

        /// <summary>
        /// The bottom aquifer layer wins when both are present, and null means the profile has no
        /// aquifer. SoilProfile must be non-null here.
        /// </summary>
        protected double? DetermineTopOfAquiferLayerToBeEvaluated()
        {
            if (SoilProfile.BottomAquiferLayer != null)
                return SoilProfile.BottomAquiferLayer.TopLevel;

            if (SoilProfile.TopAquiferLayer != null)
                return SoilProfile.TopAquiferLayer.TopLevel;

            return null;
        }

        private void LogParameterIsNaN(IList<string> list, string paramName)
        {
            string message = string.Format(this.Translate("NaNParameterError"), paramName);
            list.Add(message);
        }

        protected void DumpThis(XmlDumper dumper)
        {
            if (isDebugOutputEnabled)
            {
                dumper.DumpObject(this);
            }
        }

        public void EnableDebugOutput()
        {
            isDebugOutputEnabled = true;
        }
    }
}
