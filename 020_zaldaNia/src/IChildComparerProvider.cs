/*
 * Extends the subtree placer contract with a getter returning a non-generic IComparer for child
 * ordering.
 */
using System;using zaldaNia.jalsaTro.Algorithms;namespace zaldaNia.jalsaTro.Layout.Tree {
    public interface IChildComparerProvider : ISubtreePlacer{ System.Collections.IComparer GetChildComparer(); }
}
