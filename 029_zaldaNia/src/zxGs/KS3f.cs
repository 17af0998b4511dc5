/*
 * Wraps a yxs2 handler and passes each call of a bounds drag on to it, with hooks around each
 * call. l04k lets the abstract v0Ts rewrite the new bounds before the wrapped handler sees them.
 * The bounds actually applied are stored in lastBounds, and M04T reports those instead of its own
 * newBounds argument. L041 must run first to seed lastBounds.
 */
using zaldaNia.Geometry;
using zaldaNia.Utils;

namespace zxGs
{
	public abstract class KS3f : yxs2
	{
		private readonly yxs2 wrappedHandler;

		[Fxfb]
		protected yxs2 TS3L
		{
			get
			{
				return wrappedHandler;
			}
		}

		protected KS3f([Fxfb] yxs2 wrappedHandler)
		{
			this.wrappedHandler = wrappedHandler;
		}

        [System.Runtime.CompilerServices.SpecialName]
        public GxoV PSDr()
        {
			return this.wrappedHandler.QSDl;
		}

		private RectD lastBounds;

        public void L041(ex9E context)
        {
            yxs2 handler = this.wrappedHandler;
            handler.L041(context);
            // Seeds lastBounds from the wrapped handler after it initializes, so a drag with no
            // moves still finishes with valid bounds.
            this.lastBounds = mxor.cxoI(this.wrappedHandler.QSDl);
            this.w0ZM(context, this.lastBounds);
        }

        public void l04k(ex9E context, RectD originalBounds, RectD newBounds)
        {
            // The subclass's adjusted bounds replace the argument for both the wrapped call and
            // lastBounds.
            newBounds = this.v0Ts(context, originalBounds, newBounds);
            yxs2 handler = this.wrappedHandler;
            handler.l04k(context, originalBounds, newBounds);
            this.lastBounds = newBounds;
            this.L0Tn(context, originalBounds, this.lastBounds);
        }

        public void N04A(ex9E context, RectD originalBounds)
        {
            yxs2 handler = this.wrappedHandler;
            handler.N04A(context, originalBounds);
            X0TD(context, originalBounds);
        }

        protected abstract RectD v0Ts([Fxfb] ex9E context, RectD p1, RectD p2);

		protected virtual void L0Tn([Fxfb] ex9E context, RectD originalBounds, RectD newBounds)
		{
		}

		protected virtual void w0ZM([Fxfb] ex9E context, RectD originalBounds)
		{
		}

		protected virtual void X0TD([Fxfb] ex9E context, RectD originalBounds)
		{
		}

		protected virtual void b0Tm([Fxfb] ex9E context, RectD originalBounds, RectD newBounds)
		{
		}

        public void M04T(ex9E context, RectD originalBounds, RectD newBounds)
        {
            yxs2 handler = this.wrappedHandler;
            // Passes lastBounds, the last value returned by v0Ts, so the wrapped handler finishes
            // on the constrained bounds.
            handler.M04T(context, originalBounds, this.lastBounds);
            b0Tm(context, originalBounds, this.lastBounds);
        }
    }
}
