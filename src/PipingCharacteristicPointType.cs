/*
 * Tags surface line points: None for ordinary ones, otherwise the dike toe or a ditch corner.
 */
namespace Quarovan.WTIPiping
{
    public enum PipingCharacteristicPointType
    {
        None,
        DikeToeAtPolder,
        DitchDikeSide,
        BottomDitchDikeSide,
        BottomDitchPolderSide,
        DitchPolderSide
    }
}
