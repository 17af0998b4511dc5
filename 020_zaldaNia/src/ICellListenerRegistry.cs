/*
 * Registry for adding and removing listeners that receive the polyline cell created, split and
 * finalized callbacks.
 */
using System;namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
    public interface ICellListenerRegistry
    {
        void AddListener(PolylineCellEvents.ICellListener listener);
        void RemoveListener(PolylineCellEvents.ICellListener listener);
    }
}
