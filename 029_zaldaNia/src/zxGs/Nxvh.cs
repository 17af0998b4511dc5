/*
 * Wraps a canvas handle so that dragging it can snap an item of type TItem to a grid.
 * InitializeDrag looks up an Ex9P<TItem> snap provider in the drag context and keeps it for the
 * drag. Each HandleMove offers the new location to that provider and uses the snapped result when
 * SnapToGrid returns true. CancelDrag and DragFinished drop the provider, so every drag must begin
 * with InitializeDrag.
 */
using System.Windows.Input;
using zaldaNia.Geometry;
namespace zxGs
{
    internal class Nxvh<TItem> : dxHl where TItem : class
    {
        private readonly TItem item;
        /// <summary>
        /// Holds a provider for the current drag only; null turns snapping off.
        /// </summary>
        private Ex9P<TItem> snapProvider;
        public Nxvh(System.Windows.Input.Cursor cursor, jxOa canvasObject, nxHS handleType, TItem item) : base(canvasObject, handleType, cursor)
        {
            this.item = item;
        }

        /// <summary>
        /// The lookup runs before the base call. When the context has no Ex9P&lt;TItem&gt;, the
        /// `as` cast yields null and moves go through unsnapped.
        /// </summary>
        public override void InitializeDrag(ex9E context)
        {
            this.snapProvider = context.Lookup(typeof(Ex9P<TItem>)) as Ex9P<TItem>;
            base.InitializeDrag(context);
        }

        public override void HandleMove(ex9E context, PointD originalLocation, PointD newLocation)
        {
            if (this.snapProvider != null && this.item != null)
            {
                // When SnapToGrid returns true, the location passed on comes from snappedLocation
                // through cxou.Ux5E, not from newLocation.
                PxrR snappedLocation = newLocation.Oxyb();
                if (this.snapProvider.SnapToGrid(context, this.item, snappedLocation, ExOf.None, ExOf.None))
                {
                    this.a(cxou.Ux5E(snappedLocation));
                    return;
                }
            }
            // If we are not subject to snapping just handle the drag normally
            this.a(newLocation);
        }

        public override void CancelDrag(ex9E context, PointD originalLocation)
        {
            base.CancelDrag(context, originalLocation);
            // The provider is cleared after the base call, so the next drag has to look it up
            // again.
            this.snapProvider = null;
        }

        public override void DragFinished(ex9E context, PointD originalLocation, PointD newLocation)
        {
            base.DragFinished(context, originalLocation, newLocation);
            this.snapProvider = null;
        }
    }
}
