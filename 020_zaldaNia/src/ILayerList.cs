/*
 * Indexed list of layers supporting size, lookup, typed insertion at a position, removal and
 * creation of a new instance.
 */
using System;namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
    public interface ILayerList{ int Size (); ILayer GetLayer (int i); ILayer Insert (LayerEntryType type, int position); void Remove (int index); ILayerList CreateInstance (); }
}
