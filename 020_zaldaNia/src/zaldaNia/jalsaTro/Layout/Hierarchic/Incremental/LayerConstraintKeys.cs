using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
    /// <summary>
    /// Data provider keys for layer constraints.
    /// </summary>
    public static class LayerConstraintKeys
    {
        /// <summary>Key to provide layer constraint mementos.</summary>
        public static readonly object LayerConstraintsMementoDpKey =
            "y.layout.hierarchic.incremental.LayerConstraintFactory.LAYER_CONSTRAINTS_MEMENTO_DPKEY";
    }
}
