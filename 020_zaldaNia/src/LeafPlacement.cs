/*
 * Six leaf arrangements stored as sbyte, numbered 0 through 5 in declaration order.
 */
using System;namespace zaldaNia.jalsaTro.Layout.Tree {
    public enum LeafPlacement:sbyte{LeavesStacked,LeavesStackedLeft,LeavesStackedRight,LeavesStackedLeftAndRight,AllLeavesOnSameLayer,SiblingsOnSameLayer}
}
