namespace zxGs
{
    /// <summary>
    /// Represents an animation that zooms to a certain bounds rectangle.
    /// </summary>
    public class ZoomAnimation : jVVj
    {
        private readonly zaldaNia.Controls.CanvasControl canvasControl;
        private zaldaNia.Geometry.RectD targetBounds;
        private zaldaNia.Geometry.RectD targetViewport;
        private System.TimeSpan preferredDuration;
        private System.Windows.Controls.ScrollBarVisibility initialHorizontalScrollBarPolicy;
        private System.Windows.Controls.ScrollBarVisibility initialVerticalScrollBarPolicy;
        private double initialZoom;
        private zaldaNia.Geometry.PointD initialCenter;
        private double initialZoomLog;
        private double initialZoomExponent;
        private double targetZoomLog;
        private double targetZoomExponent;
        private double zoomFunctionStart;
        private double zoomFunctionRange;
        private bool keepZoom;
        private zaldaNia.Geometry.PointD targetCenter;
        private zaldaNia.Controls.MouseWheelBehaviors initialMouseWheelBehavior;
        private bool finished;
        private zaldaNia.Geometry.SizeD lastInnerSize;
        private bool limitViewport;
        private double maximumZoom;

        /// <summary>
        /// Area to zoom and center to.
        /// </summary>
        /// <returns></returns>
        public zaldaNia.Geometry.RectD GetTargetBounds()
        {
            return targetBounds;
        }

        /// <summary>
        /// Area to zoom and center to.
        /// </summary>
        /// <param name="value"></param>
        public void SetTargetBounds(zaldaNia.Geometry.RectD value)
        {
            targetBounds = value;
        }
        
        /// <summary>
        /// Gets whether the target viewport is adjusted by the canvas before zooming.
        /// </summary>
        public bool GetLimitViewport()
        {
            return limitViewport;
        }

        /// <summary>
        /// Sets whether the target viewport is adjusted by the canvas before zooming.
        /// </summary>
        /// <param name="value"></param>
        public void SetLimitViewport(bool value)
        {
            limitViewport = value;
        }

        /// <summary>
        /// Defines the approximate amount of time the animation should last.
        /// </summary>
        public System.TimeSpan PreferredDuration
        {
            get {
                return preferredDuration;
            }
            set {
                preferredDuration = value;
            }
        }

        /// <summary>
        /// Gets the maximum allowed zoom value.
        /// </summary>
        public double GetMaximumZoom()
        {
            return maximumZoom;
        }

        /// <summary>
        /// Sets the maximum allowed zoom value.
        /// </summary>
        /// <param name="value"></param>
        public void SetMaximumZoom(double value)
        {
            maximumZoom = value;
        }

        /// <summary>
        /// Zoom is interpolated in base-2 exponent space, so dividing a natural log by this
        /// converts it to that exponent.
        /// </summary>
        private static readonly double Ln2 = System.Math.Log(2);

        /// <summary>
        /// Creates a new zoom in animation.
        /// </summary>
        /// <param name="canvas">The given <see cref="zaldaNia.Controls.CanvasControl"/> control.</param>
        /// <param name="bounds">The area to zoom and center to.</param>
        /// <param name="duration">The preferred duration of the animation.</param>
        /// <exception cref="System.ArgumentException">If the <paramref name="canvas"/> is <code>null</code>.</exception>
        public ZoomAnimation([zaldaNia.Annotations.Fxfb] zaldaNia.Controls.CanvasControl canvas, zaldaNia.Geometry.RectD bounds, System.TimeSpan duration)
        {
            // An ArgumentException is thrown for a null canvas, not an ArgumentNullException.
            if (canvas == null)
            {
                throw new System.ArgumentException("canvasControl cannot be null!", "canvas");
            }
            // Scroll bars default to hidden while animating; Initialize applies this value to both
            // axes.
            AnimationScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Hidden;
            canvasControl = canvas;
            targetBounds = bounds;
            preferredDuration = duration;
            // No upper limit by default, so only CalculateZoom bounds the target zoom until
            // SetMaximumZoom is called.
            SetMaximumZoom(double.PositiveInfinity);
        }

        /// <summary>
        /// Initializes the animation.
        /// </summary>
        public virtual void Initialize()
        {
            // The scroll bar policies and wheel behavior are captured before being overridden so
            // CleanUp can restore them.
            initialHorizontalScrollBarPolicy = canvasControl.HorizontalScrollBarPolicy;
            initialVerticalScrollBarPolicy = canvasControl.VerticalScrollBarPolicy;
            initialMouseWheelBehavior = canvasControl.MouseWheelBehavior;
            canvasControl.HorizontalScrollBarPolicy = AnimationScrollBarVisibility;
            // Wheel input is disabled so the user cannot change zoom while the animation is
            // driving it.
            canvasControl.MouseWheelBehavior = zaldaNia.Controls.MouseWheelBehaviors.None;
            canvasControl.VerticalScrollBarPolicy = AnimationScrollBarVisibility;
            // Layout is forced here so InnerSize, Zoom and Center read below reflect the scroll
            // bar change.
            canvasControl.UpdateLayout();
            initialZoom = canvasControl.Zoom;
            initialCenter = canvasControl.Center;
            // Assumes a positive zoom; a zero zoom gives negative infinity and breaks the
            // interpolation.
            initialZoomLog = System.Math.Log(initialZoom);
            initialZoomExponent = initialZoomLog / Ln2;
            zaldaNia.Geometry.SizeD mInnerSize = canvasControl.InnerSize;
            // Each side is clamped to at least 0.1 so an empty or degenerate target still yields a
            // finite zoom, e.g. a 0 x 50 rectangle becomes 0.1 x 50.
            zaldaNia.Geometry.SizeD size = new zaldaNia.Geometry.SizeD(System.Math.Max(targetBounds.Width, 0.1), System.Math.Max(targetBounds.Height,
                0.1));
            zaldaNia.Geometry.RectD rect = zaldaNia.Geometry.RectD.Kxrp(mxor.qxov(targetBounds), size);
            double b = CalculateZoom(size, mInnerSize, Insets);
            // The fitted zoom is capped by the maximum zoom, so a tiny target does not zoom in
            // without limit.
            double zoomFactor = System.Math.Min(GetMaximumZoom(), b);
            zaldaNia.Geometry.RectD rectangle = zaldaNia.Controls.CanvasControl.mxNI(rect, mInnerSize, Insets, zoomFactor);
            // With limiting enabled, the viewport may be adjusted by the canvas, so the final
            // center can differ from the center of the target bounds.
            targetViewport = GetLimitViewport() && !canvasControl.OxIY()
                ? canvasControl.oxIf.Q06p(canvasControl, rectangle, true)
                : rectangle;

            // Must run after targetViewport is set, because the target zoom is derived from its
            // size.
            UpdateZoomFunction(mInnerSize);

            targetCenter = targetViewport.Center;
        }

        /// <summary>
        /// Returns the largest zoom at which geometry fits the inner size minus insets, e.g.
        /// 800x600 inner, no insets, 400x100 geometry gives min(2, 6) = 2. Any non-positive size
        /// yields 1.
        /// </summary>
        private double CalculateZoom(zaldaNia.Geometry.SizeD geometry, zaldaNia.Geometry.SizeD size, zaldaNia.Geometry.InsetsD insets)
        {
            if (size.Height > 0 && size.Width > 0 && geometry.Height > 0 && geometry.Width > 0)
            {
                zaldaNia.Geometry.InsetsD mInsets = insets;
                // The usable area never drops below one unit, so insets larger than the view do
                // not produce zero or negative zoom.
                double h = System.Math.Max(1, size.Width - mInsets.HorizontalInsets);
                double v = System.Math.Max(1, size.Height - mInsets.VerticalInsets);
                return System.Math.Min(h / geometry.Width, v / geometry.Height);
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Recomputes the target zoom and the normalization of the center curve; it is called again
        /// whenever the inner size changes mid-animation.
        /// </summary>
        private void UpdateZoomFunction(zaldaNia.Geometry.SizeD innerSize)
        {
            // A zero-sized viewport falls back to the initial zoom, which then makes the animation
            // a pure scroll.
            double defaultZoom = (targetViewport.Width == 0 || targetViewport.Height == 0)
                ? initialZoom
                : System.Math.Min(innerSize.Width / targetViewport.Width, innerSize.Height / targetViewport.Height);

            targetZoomLog = System.Math.Log(defaultZoom);
            targetZoomExponent = targetZoomLog / Ln2;
            lastInnerSize = innerSize;

            // Start and range normalize the zoom function so the center fraction runs from 0 at
            // time 0 to 1 at time 1.
            zoomFunctionStart = EvaluateZoomFunction(0);
            zoomFunctionRange = EvaluateZoomFunction(1) - zoomFunctionStart;

            // The zoom level stays the same, only the scrolling offset changes.
            keepZoom = System.Math.Abs(initialZoom - defaultZoom) < 1E-8;
        }

        /// <summary>
        /// Gets or sets a value that controls whether the scroll bars of the canvas are visible
        /// during the zoom animation.
        /// </summary>
        [System.ComponentModel.DefaultValue(System.Windows.Controls.ScrollBarVisibility.Hidden)]
        public System.Windows.Controls.ScrollBarVisibility AnimationScrollBarVisibility
        {
            get {
                return scrollBarVisibility;
            }
            set {
                scrollBarVisibility = value;
            }
        }

        private System.Windows.Controls.ScrollBarVisibility scrollBarVisibility;

        /// <summary>
        /// Gets or sets the insets that are used when zooming to the according bounds.
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof (zaldaNia.Geometry.InsetsD), "0")]
        public zaldaNia.Geometry.InsetsD Insets
        {
            get {
                return insets;
            }
            set {
                insets = value;
            }
        }

        private zaldaNia.Geometry.InsetsD insets;

        private double EvaluateZoomFunction(double time)
        {
            // An exponential in time whose shape matches the zoom curve; dividing by the log
            // difference only scales it, and the normalization in Animate cancels that factor.
            // When the zooms are equal this divides by zero, which is why keepZoom bypasses it.
            return System.Math.Pow(2, (initialZoomExponent - targetZoomExponent) * time - initialZoomExponent)/(initialZoomLog - targetZoomLog);
        }

        /// <summary>
        /// Performs the animation.
        /// </summary>
        /// <param name="time"></param>
        public virtual void Animate(double time)
        {
            // After the animation is finished, further frames change nothing.
            if (finished)
            {
                return;
            }

            // Check for size changes
            zaldaNia.Geometry.SizeD innerSize = canvasControl.InnerSize;
            // If the canvas is resized during the animation, the target zoom and curve are rebuilt
            // so the end state still fits the new size.
            if (lastInnerSize != innerSize)
            {
                UpdateZoomFunction(innerSize);
            }

            double remaining = 1 - time;
            // Zoom is interpolated geometrically, e.g. from 1 to 4 the exponent goes 0 to 2, so
            // halfway gives zoom 2 rather than 2.5.
            SetZoom(System.Math.Pow(2, remaining * initialZoomExponent + time * targetZoomExponent));

            if (keepZoom)
            {
                // The zoom level stays the same, so the center moves linearly.
                SetCenter(remaining * initialCenter + time * targetCenter);
            }
            else
            {
                // Ratio out of the zoom function
                double mDefaultZoom = (EvaluateZoomFunction(time) - zoomFunctionStart)/zoomFunctionRange;

                // Desired fraction
                double mFraction = 1 - mDefaultZoom;

                // Update viewport center to animate view port
                SetCenter(mFraction*initialCenter + mDefaultZoom*targetCenter);
            }
        }

        protected virtual void SetViewPoint(zaldaNia.Geometry.PointD viewPoint)
        {
            canvasControl.ViewPoint = viewPoint;
        }

        protected virtual void SetCenter(zaldaNia.Geometry.PointD center)
        {
            canvasControl.Center = center;
        }

        protected virtual void SetZoom(double zoom)
        {
            canvasControl.Zoom = zoom;
        }

        /// <summary>
        /// Finishes this animation.
        /// </summary>
        public virtual void NS9s()
        {
            CleanUp();
            // CleanUp must run before finished is set, because it only restores the state while
            // finished is false.
            finished = true;
        }

        /// <summary>
        /// Resets the internal state after the animation finished or if it is cancelled.
        /// </summary>
        public virtual void CleanUp()
        {
            // Restoring only while unfinished makes repeated CleanUp calls harmless after the
            // animation has finished.
            if (!finished)
            {
                if (AnimationScrollBarVisibility != initialHorizontalScrollBarPolicy)
                {
                    canvasControl.HorizontalScrollBarPolicy = initialHorizontalScrollBarPolicy;
                }
                if (AnimationScrollBarVisibility != initialVerticalScrollBarPolicy)
                {
                    canvasControl.VerticalScrollBarPolicy = initialVerticalScrollBarPolicy;
                }
                // A wheel behavior of None is never restored, which leaves the None written by
                // Initialize in place.
                if (initialMouseWheelBehavior != zaldaNia.Controls.MouseWheelBehaviors.None)
                {
                    canvasControl.MouseWheelBehavior = initialMouseWheelBehavior;
                }
            }
        }
    }
}
