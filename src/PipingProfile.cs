using System.Collections.Generic;
using System.Linq;
using Quarovan.Geo.Common.Standard;

namespace Quarovan.WTIPiping
{
    /// <summary>
    /// A soil profile: its layers from top to bottom and the level of its bottom.
    /// </summary>
    public class PipingProfile
    {
        public List<PipingLayer> Layers { get; set; } = new List<PipingLayer>();
        public double BottomLevel { get; set; }

        /// <summary>
        /// The top layer of the lowest run of consecutive aquifer layers, or null.
        /// </summary>
        public PipingLayer BottomAquiferLayer
        {
            get
            {
                var index = Layers.FindLastIndex(layer => layer.IsAquifer);
                if (index < 0)
                {
                    return null;
                }

                while (index > 0 && Layers[index - 1].IsAquifer)
                {
                    index--;
                }

                return Layers[index];
            }
        }

        /// <summary>
        /// The highest aquifer layer above the bottom aquifer's run, or null.
        /// </summary>
        public PipingLayer TopAquiferLayer
        {
            get
            {
                var highestAquifer = Layers.FirstOrDefault(layer => layer.IsAquifer);
                return highestAquifer == BottomAquiferLayer ? null : highestAquifer;
            }
        }

        public void Validate()
        {
            if (Layers.Count == 0)
            {
                throw new PipingException<PipingProfile>(this.Translate("SoilProfileHasNoLayers"));
            }

            for (var i = 1; i < Layers.Count; i++)
            {
                if (Layers[i].TopLevel >= Layers[i - 1].TopLevel)
                {
                    throw new PipingException<PipingProfile>(this.Translate("SoilProfileLayersNotDescending"));
                }
            }

            if (BottomLevel >= Layers.Last().TopLevel)
            {
                throw new PipingException<PipingProfile>(this.Translate("SoilProfileBottomNotBelowLayers"));
            }
        }
    }
}
