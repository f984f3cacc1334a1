namespace Quarovan.WTIPiping
{
    /// <summary>
    /// A point of the surface line with the result of the uplift check there.
    /// </summary>
    public class UpliftLocationAndResult : PipingPoint
    {
        public UpliftLocationAndResult(PipingPoint point) : base(point, point.Type) {}

        public double UpliftFactor { get; set; }
        public string LayerWhereUpliftOccuresId { get; set; }
        public double Zu { get; set; }
        public double Phicu { get; set; }
        public double Phi { get; set; }
    }
}
