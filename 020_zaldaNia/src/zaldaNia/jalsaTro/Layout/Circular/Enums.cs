/*
 * Enumerates the circular layout styles and the partition modes the circular layout chooses
 * between.
 */
namespace zaldaNia.jalsaTro.Layout.Circular
{
    public enum CircularStyle : sbyte
    {
        Cycle = 0,
        Disk = 1,
        Organic = 2,
    }

    public enum CircularBccMode : sbyte
    {
        BccCompact = 0,
        BccIsolated = 1,
        CircularCustomGroups = 2,
        SingleCycle = 3,
    }
}
