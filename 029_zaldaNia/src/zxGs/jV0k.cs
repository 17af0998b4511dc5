/*
 * Fixed-value context that reports a zoom, a hit-test radius and optionally a CanvasControl, with
 * Lookup serving the control or this object itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using zaldaNia.Controls;
using zaldaNia.Geometry;

namespace zxGs
{
    internal class   jV0k : rxOl, VxaX
    {
        private readonly double hitTestRadius;

        private readonly double zoom;

        [CanBeNull]
        private readonly CanvasControl canvasControl;

        public jV0k(double zoom, double hitTestRadius)
            : this(null, zoom, hitTestRadius)
        {
        }

        public jV0k([CanBeNull] CanvasControl canvasControl, double zoom = 0.0, double hitTestRadius = -1.0)
        {
            // A negative radius or a zero zoom is taken from the control. With a null control, as
            // the two-argument constructor passes, zoom must therefore be non-zero and the radius
            // non-negative.
            this.hitTestRadius = ((hitTestRadius < 0.0) ? canvasControl.CanvasContext.R0Zr : hitTestRadius);
            this.zoom = ((zoom == 0.0) ? canvasControl.Zoom : zoom);
            this.canvasControl = canvasControl;
        }

        public double j0yN()
        {
            return zoom;
        }

        public double a0yi()
        {
            return hitTestRadius;
        }

        public CanvasControl P0yI()
        {
            return canvasControl;
        }

        /// <summary>
        /// Asking for CanvasControl returns the stored control, even if it is null; any type this
        /// instance implements returns this; anything else returns null.
        /// </summary>
        public virtual object Lookup(Type type)
        {
            if (type == typeof(CanvasControl))
            {
                return canvasControl;
            }
            if (type.IsInstanceOfType(this))
            {
                return this;
            }
            return null;
        }
    }

}
