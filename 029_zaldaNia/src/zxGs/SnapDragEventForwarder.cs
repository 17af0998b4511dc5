/*
 * Relays drag events to an fxOv found in the drag context. The handler is chosen once when a drag
 * starts and released when the drag finishes or is canceled. Between those points, only the chosen
 * handler receives the dragging calls.
 */
namespace zxGs
{
    internal class SnapDragEventForwarder
    {
        public void OnDragStarting(object sender, vx7n args)
        {
            ex9E context = args.Context;
            fxOv handler = PxaH.TxaJ<fxOv>(context);
            // A handler is taken only when both jx73 and Gx7G return false. Otherwise
            // activeHandler is cleared, so the later events of this drag do nothing.
            if (handler != null && !handler.jx73() && !handler.Gx7G())
            {
                this.activeHandler = handler;
                this.activeHandler.B0yT(context);
                return;
            }
            this.activeHandler = null;
        }

        public void OnDragging(object sender, vx7n args)
        {
            if (this.activeHandler != null)
            {
                this.activeHandler.s0yp();
            }
        }

        public void OnDragFinished(object sender, vx7n args)
        {
            // Clearing the handler after a finish or cancel means a stray event after the drag has
            // ended is ignored.
            if (this.activeHandler != null)
            {
                this.activeHandler.k0Zj();
                this.activeHandler = null;
            }
        }

        public void OnDragCanceled(object sender, vx7n args)
        {
            if (this.activeHandler != null)
            {
                this.activeHandler.C0Z8();
                this.activeHandler = null;
            }
        }

        private fxOv activeHandler;
    }
}
