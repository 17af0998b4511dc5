namespace zaldaNia.Canvas.Animation
{
    using System;
    using System.ComponentModel;
    using System.Windows.Controls;
    using zaldaNia.Canvas.Geometry.Structs;

    /// <summary>
    /// Animation that zooms and pans the view to a given target region on the canvas
    /// </summary>
    public class ZoomToBoundsAnimation : IAnimation
    {
        /// <summary>
        /// Constructor that takes the canvas and the target region to display
        /// </summary>
        public ZoomToBoundsAnimation(CanvasControl canvasControl, RectD targetBounds, TimeSpan preferredDuration)
        {
            // Every other member reads the control, so it is checked here, before anything is
            // stored.
            if (canvasControl == null)
            {
                throw new ArgumentException("canvasControl cannot be null!", "canvasControl");
            }
            // Matches the DefaultValue attribute on the property.
            ScrollBarVisibility = ScrollBarVisibility.Hidden;
            this.canvasControl = canvasControl;
            this.targetBounds = targetBounds;
            this.preferredDuration = preferredDuration;
            // Positive infinity leaves the fit zoom uncapped.
            MaximumTargetZoom = double.PositiveInfinity;
        }

        /// <summary>
        /// The target region to display.
        /// </summary>
        public RectD TargetBounds
        {
            get { return targetBounds; }
            set { targetBounds = value; }
        }

        /// <summary>
        /// Preferred duration of this animation.
        /// </summary>
        public TimeSpan PreferredDuration
        {
            get { return preferredDuration; }
            set { preferredDuration = value; }
        }

        /// <summary>
        /// The limit for zooming into the canvas.
        /// The animation will generate a zoom that at most reaches this boundary.
        /// </summary>
        public double MaximumTargetZoom
        {
            get { return maximumTargetZoom; }
            set { maximumTargetZoom = value; }
        }

        /// <summary>
        /// Record the start state and prepare the canvas for the animation
        /// </summary>
        public void Initialize()
        {
            // The start state is captured before PrepareTarget, which reads startZoom and the log
            // values derived from it.
            startZoom = canvasControl.Zoom;
            startCenter = canvasControl.Center;
            startLogZoom = global::System.Math.Log(startZoom);
            startLog2Zoom = startLogZoom / Ln2;
            SizeD size = canvasControl.Size;
            PrepareTarget(size);
            // The target center is read only here. Changing TargetBounds afterwards still affects
            // the zoom when the view is resized, but not the center.
            targetCenter = targetBounds.Center;
            // The current settings are saved before they are overridden, so that Finish can put
            // them back.
            originalHorizontalPolicy = canvasControl.HorizontalScrollBarPolicy;
            originalVerticalPolicy = canvasControl.VerticalScrollBarPolicy;
            originalAutoMouseWheelZoom = canvasControl.AutoMouseWheelZoom;
            canvasControl.HorizontalScrollBarPolicy = ScrollBarVisibility;
            canvasControl.AutoMouseWheelZoom = false;
            canvasControl.VerticalScrollBarPolicy = ScrollBarVisibility;
        }

        /// <summary>
        /// Perform calculations needed to create an animation for the given view size
        /// </summary>
        private void PrepareTarget(SizeD size)
        {
            // Fit zoom for the target size plus TargetViewMargins in the current view, capped by
            // MaximumTargetZoom. The logarithms below require both this value and startZoom to be
            // positive.
            double targetZoom = global::System.Math.Min(MaximumTargetZoom, canvasControl.GetFitZoom(targetBounds.Size, size, TargetViewMargins));
            targetLogZoom = global::System.Math.Log(targetZoom);
            targetLog2Zoom = targetLogZoom / Ln2;
            viewSize = size;
            // Depends on startLogZoom and startLog2Zoom, so it is valid only after Initialize has
            // captured the start state.
            curveStart = EvaluateCurve(0d);
            curveRange = EvaluateCurve(1d) - curveStart;
            // Absolute tolerance, compared against the capped target zoom; nearly equal zooms take
            // the linear center path in Update.
            zoomUnchanged = global::System.Math.Abs(startZoom - targetZoom) < 1E-08;
        }

        /// <summary>
        /// Either <see cref="F:System.Windows.Controls.ScrollBarVisibility.Disabled" /> or <see cref="F:System.Windows.Controls.ScrollBarVisibility.Hidden" />.
        /// This property is used to determine whether the scrollbars are visible during the animation.
        /// </summary>
        [DefaultValue(ScrollBarVisibility.Hidden)]
        public ScrollBarVisibility ScrollBarVisibility
        {
            get { return scrollBarVisibility; }
            set { scrollBarVisibility = value; }
        }

        /// <summary>
        /// The margins to keep around the target bounds when the target zoom is determined.
        /// </summary>
        [DefaultValue(typeof(InsetsD), "0")]
        public InsetsD TargetViewMargins
        {
            get { return targetViewMargins; }
            set { targetViewMargins = value; }
        }

        /// <summary>
        /// Gets the value of the curve that is used to interpolate the center at the given time.
        /// </summary>
        private double EvaluateCurve(double time)
        {
            // Equals 1 / zoom(time) divided by (ln startZoom − ln targetZoom), because the
            // exponent is −((1 − time)·startLog2Zoom + time·targetLog2Zoom). The constant divisor
            // cancels once Update normalizes against curveStart and curveRange. The center
            // therefore advances with the change in 1/zoom, which is the change in visible world
            // extent. When both zooms are equal the divisor is zero, which is why Update switches
            // to a linear path in that case.
            return global::System.Math.Pow(2d, (startLog2Zoom - targetLog2Zoom) * time - startLog2Zoom) / (startLogZoom - targetLogZoom);
        }
        /// <summary>
        /// Apply the animation at the provided time ranging from [0..1]
        /// </summary>
        public virtual void Update(double time)
        {
            // After Cancel, further updates leave the view as it is.
            if (!canceled)
            {
                SizeD size = canvasControl.Size;
                // A resize during the animation recomputes the target zoom and the curve for the
                // new size; the start zoom and start center stay as captured.
                if (viewSize != size)
                {
                    PrepareTarget(size);
                }
                // time runs from 0 to 1; 0 reproduces the start zoom and center, 1 the target.
                double y = 1d - time;
                // Interpolating log2 of the zoom makes each equal time step multiply the zoom by
                // the same factor; zooming from 1 to 4 gives 2 at time 0.5, not 2.5.
                SetZoom(global::System.Math.Pow(2d, y * startLog2Zoom + time * targetLog2Zoom));
                // With equal zooms the curve range would come from a zero divisor, so the center
                // moves linearly instead.
                if (zoomUnchanged)
                {
                    SetCenter(y * startCenter + time * targetCenter);
                    return;
                }
                // Fraction of the way from the start center to the target center. Example: zooming
                // from 1 to 4 gives zoom 2 at time 0.5, so 1/zoom goes 1, 0.5, 0.25 and the
                // fraction is (0.5 − 1) / (0.25 − 1) ≈ 0.67. The center leads when zooming in;
                // zooming from 4 to 1 gives about 0.33 at the same time, so it lags when zooming
                // out.
                double fraction = (EvaluateCurve(time) - curveStart) / curveRange;
                double startWeight = 1d - fraction;
                SetCenter(startWeight * startCenter + fraction * targetCenter);
            }
        }

        /// <summary>
        /// Subclasses may wish to override this, but should not make any assumptions on when this method is called.
        /// </summary>
        protected virtual void SetViewPoint(PointD focus)
        {
            canvasControl.ViewPoint = focus;
        }

        /// <summary>
        /// Subclasses may wish to override this, but should not make any assumptions on when this method is called.
        /// </summary>
        protected virtual void SetCenter(PointD focus)
        {
            canvasControl.Center = focus;
        }

        /// <summary>
        /// Subclasses may wish to override this, but should not make any assumptions on when this method is called.
        /// </summary>
        protected virtual void SetZoom(double value)
        {
            canvasControl.Zoom = value;
        }

        /// <summary>
        /// Cancels the animation.
        /// </summary>
        public virtual void Cancel()
        {
            canceled = true;
        }
        /// <summary>
        /// Restores the scroll bar policies and wheel zoom saved in Initialize, also when the
        /// animation was canceled.
        /// </summary>
        public void Finish()
        {
            // The policy is written back only when it differs from the value used during the
            // animation.
            if (ScrollBarVisibility != originalHorizontalPolicy)
            {
                canvasControl.HorizontalScrollBarPolicy = originalHorizontalPolicy;
            }
            if (ScrollBarVisibility != originalVerticalPolicy)
            {
                canvasControl.VerticalScrollBarPolicy = originalVerticalPolicy;
            }
            // Initialize always sets wheel zoom to false, so restoring it is needed only when
            // it was true.
            if (this.originalAutoMouseWheelZoom)
            {
                canvasControl.AutoMouseWheelZoom = this.originalAutoMouseWheelZoom;
            }
        }

        private readonly CanvasControl canvasControl;
        private RectD targetBounds;
        private TimeSpan preferredDuration;
        private ScrollBarVisibility originalHorizontalPolicy;
        private ScrollBarVisibility originalVerticalPolicy;
        private double startZoom;
        private PointD startCenter;
        private double startLogZoom;
        private double startLog2Zoom;
        private double targetLogZoom;
        private double targetLog2Zoom;
        private double curveStart;
        private double curveRange;
        private bool zoomUnchanged;
        private PointD targetCenter;
        private bool originalAutoMouseWheelZoom;
        private bool canceled;
        private SizeD viewSize;
        private double maximumTargetZoom;
        private ScrollBarVisibility scrollBarVisibility;
        private InsetsD targetViewMargins;
        private static readonly double Ln2 = global::System.Math.Log(2d);
    } 

}
namespace zaldaNia.Support
{
    /// <summary>
    /// A collection that encapsulates another collection
    /// of items and filters those using the provided predicate test.
    /// </summary>
    /// <typeparam name="T">The type of the items in the collection</typeparam>
    public sealed class FilteredEnumerable<T> : System.Collections.Generic.IEnumerable<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FilteredEnumerable{T}"/> class.
        /// </summary>
        /// <param name="backing">The backing collection.</param>
        /// <param name="predicate">The filter predicate, must not be <see langword="null"/></param>
        public FilteredEnumerable(System.Collections.Generic.IEnumerable<T> backing, System.Predicate<T> predicate)
        {
            this.backing = backing;
            this.predicate = predicate;
        }

        /// <summary>
        /// Gets an <see cref="System.Collections.Generic.IEnumerator{T}"/> that can enumerate the elements of
        /// this object that match the predicate.
        /// </summary>
        public System.Collections.Generic.IEnumerator<T> GetEnumerator()
        {
            // Each call starts a fresh enumeration of the backing collection and caches nothing. A
            // null backing collection fails here rather than in the constructor.
            return new FilteringEnumerator<T>(backing.GetEnumerator(), predicate);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// The backing collection.
        /// </summary>
        private readonly System.Collections.Generic.IEnumerable<T> backing;
        /// <summary>
        /// The filter predicate.
        /// </summary>
        private readonly System.Predicate<T> predicate;
    }
}
namespace zaldaNia.Support
{
}
namespace zaldaNia.Support
{
}
