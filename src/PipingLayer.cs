namespace Quarovan.WTIPiping
{
    /// <summary>
    /// A layer of a soil profile, from TopLevel down to the next layer's top or the profile's
    /// bottom. The volumic weights are in kN/m³.
    /// </summary>
    public class PipingLayer
    {
        public string Name { get; set; }
        public double TopLevel { get; set; }
        public bool IsAquifer { get; set; }
        public double AbovePhreaticLevel { get; set; }
        public double BelowPhreaticLevel { get; set; }
        public double DryUnitWeight { get; set; }
    }
}
