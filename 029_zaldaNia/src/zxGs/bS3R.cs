/*
 * Generic counterpart of the bounds wrapper for point handles. It forwards InitializeDrag,
 * HandleMove, CancelDrag and DragFinished to the wrapped THandle and calls a virtual hook after
 * each. HandleMove routes newLocation through the abstract p0TX first. The result is kept in
 * lastLocation, which DragFinished passes on instead of its own newLocation argument.
 */
using zaldaNia.Geometry;
using zaldaNia.Utils;

namespace zxGs
{
	public abstract class bS3R<THandle> : Gx5F where THandle : Gx5F
	{
		private readonly THandle wrappedHandler;

		[Fxfb]
		protected THandle eS3K
		{
			get
			{
				return wrappedHandler;
			}
		}

		protected bS3R([Fxfb] THandle wrappedHandler)
		{
			this.wrappedHandler = wrappedHandler;
		}

		[Fxfb]
		public virtual jxy3 Location
		{
			get
			{
				THandle handler = this.wrappedHandler;
				return handler.Location;
			}
		}

		/// <summary>
		/// Set by InitializeDrag from the wrapped handle's location, then replaced on each
		/// HandleMove; DragFinished depends on this order.
		/// </summary>
		private PointD lastLocation;

        public void InitializeDrag(ex9E context)
        {
            THandle handler = this.wrappedHandler;
            handler.InitializeDrag(context);
            handler = this.wrappedHandler;
            this.lastLocation = cxou.Ux5E(handler.Location);
            this.w0ZM(context, this.lastLocation);
        }

        public void HandleMove(ex9E context, PointD originalLocation, PointD newLocation)
        {
            // A subclass constrains the point here; the wrapped handle and lastLocation both
            // receive the constrained value.
            newLocation = this.p0TX(context, originalLocation, newLocation);
            THandle handler = this.wrappedHandler;
            handler.HandleMove(context, originalLocation, newLocation);
            this.lastLocation = newLocation;
            this.s0ka(context, originalLocation, this.lastLocation);
        }

		public void CancelDrag(ex9E context, PointD originalLocation)
		{
            THandle handler = this.wrappedHandler;
            handler.CancelDrag(context, originalLocation);
            X0TD(context, originalLocation);
        }

		protected abstract PointD p0TX([Fxfb] ex9E context, PointD p1, PointD p2);

		protected virtual void s0ka([Fxfb] ex9E context, PointD originalLocation, PointD newLocation)
		{
		}

		protected virtual void w0ZM([Fxfb] ex9E context, PointD originalLocation)
		{
		}

		protected virtual void X0TD([Fxfb] ex9E context, PointD originalLocation)
		{
		}

		protected virtual void b0Tm([Fxfb] ex9E context, PointD originalLocation, PointD newLocation)
		{
		}

		public void DragFinished(ex9E context, PointD originalLocation, PointD newLocation)
		{
		    THandle handler = this.wrappedHandler;
            // Ends the drag at the last constrained point; if no move happened, this is the
            // location recorded by InitializeDrag.
            handler.DragFinished(context, originalLocation, this.lastLocation);
            b0Tm(context, originalLocation, this.lastLocation);
		}
	}
}
