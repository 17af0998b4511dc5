/*
 * Declares the style and shape options for circular layout as sbyte enums whose implicit values
 * start at 0.
 */
namespace zaldaNia.jalsaTro.Layout.Circular {
    public enum CircularStyle : sbyte {
        BccCompact,
        BccIsolated,
        CircularCustomGroups,
        SingleCycle
    }

    public enum CircularShape : sbyte {
        Cycle,
        Disk,
        Organic
    }
}
