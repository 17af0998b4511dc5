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
            double num = global::System.Math.Min(MaximumTargetZoom, canvasControl.GetFitZoom(targetBounds.Size, size, TargetViewMargins));
            targetLogZoom = global::System.Math.Log(num);
            targetLog2Zoom = targetLogZoom / Ln2;
            viewSize = size;
            // Depends on startLogZoom and startLog2Zoom, so it is valid only after Initialize has
            // captured the start state.
            curveStart = EvaluateCurve(0d);
            curveRange = EvaluateCurve(1d) - curveStart;
            // Absolute tolerance, compared against the capped target zoom; nearly equal zooms take
            // the linear center path in Update.
            zoomUnchanged = global::System.Math.Abs(startZoom - num) < 1E-08;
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
                double num = (EvaluateCurve(time) - curveStart) / curveRange;
                double num2 = 1d - num;
                SetCenter(num2 * startCenter + num * targetCenter);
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
        /// Restores the scroll bar policies and wheel zoom saved in Initialize, but only when the
        /// animation was not canceled.
        /// </summary>
        public void Finish()
        {
            if (!canceled)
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
namespace zaldaNia.Canvas.Drawing.Markup
{
    using System.ComponentModel;
    using zaldaNia.Canvas.Geometry.Structs;

    /// <summary>
    /// Closes the current figure. Connects the last point in the current figure to the 
    /// latest starting point (if different) using a straight line segment and establishes 
    /// a new current position.
    /// </summary>
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class Close : IPathSegment
    {
        /// <summary>
        /// Carries no coordinates; the builder connects back to the start of the current figure.
        /// </summary>
        void IPathSegment.AppendTo(IPathBuilder path)
        {
            path.Close();
        }
    }
    /// <summary>
    /// Draws a quadratic bezier from the current point to the specified location that uses 
    /// the specified control point for the curve.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    public sealed class QuadTo : IPathSegment
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QuadTo"/> class.
        /// </summary>
        public QuadTo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QuadTo"/> class.
        /// </summary>
        /// <param name="cp1x">The x position of the ControlPoint.</param>
        /// <param name="cp1y">The y position of the ControlPoint.</param>
        /// <param name="x">The x position of the Point.</param>
        /// <param name="y">The y position of the Point.</param>
        public QuadTo(double cp1x, double cp1y, double x, double y)
        {
            point.X = x;
            point.Y = y;
            controlPoint.X = cp1x;
            controlPoint.Y = cp1y;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QuadTo"/> class.
        /// </summary>
        /// <param name="cp">Control Point.</param>
        /// <param name="p">Point.</param>
        public QuadTo(PointD cp, PointD p)
        {
            point = p;
            controlPoint = cp;
        }

        /// <summary>
        /// Gets or sets the target point.
        /// </summary>
        /// <value>The target point</value>
        [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public PointD Point
        {
            get { return point; }
            set { point = value; }
        }

        /// <summary>
        /// Gets or sets the control point.
        /// </summary>
        /// <value>The control point</value>
        [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public PointD ControlPoint
        {
            get { return controlPoint; }
            set { controlPoint = value; }
        }

        void IPathSegment.AppendTo(IPathBuilder path)
        {
            // The control point comes first, in the same order as the constructor arguments.
            path.QuadTo(controlPoint.X, controlPoint.Y, point.X, point.Y);
        }

        private PointD point;
        private PointD controlPoint;
    }
    /// <summary>
    /// Draws a cubic bezier from the current point to the specified location that uses 
    /// that specified control points for the curve.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    public sealed class CubicTo : IPathSegment
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CubicTo"/> class.
        /// </summary>
        public CubicTo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CubicTo"/> class.
        /// </summary>
        /// <param name="cp1x">The x position of the first ControlPoint</param>
        /// <param name="cp1y">The y position of the first ControlPoint</param>
        /// <param name="cp2x">The x position of the second ControlPoint</param>
        /// <param name="cp2y">The y position of the second ControlPoint</param>
        /// <param name="x">The x position of the Point</param>
        /// <param name="y">The y position of the Point</param>
        public CubicTo(double cp1x, double cp1y, double cp2x, double cp2y, double x, double y)
        {
            point.X = x;
            point.Y = y;
            controlPoint1.X = cp1x;
            controlPoint1.Y = cp1y;
            controlPoint2.X = cp2x;
            controlPoint2.Y = cp2y;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CubicTo"/> class.
        /// </summary>
        /// <param name="cp1">Control Point 1.</param>
        /// <param name="cp2">Control Point 2.</param>
        /// <param name="p">Point.</param>
        public CubicTo(PointD cp1, PointD cp2, PointD p)
        {
            point = p;
            controlPoint1 = cp1;
            controlPoint2 = cp2;
        }
        /// <summary>
        /// Gets or sets the target point.
        /// </summary>
        /// <value>The target point</value>
        [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public PointD Point
        {
            get { return point; }
            set { point = value; }
        }

        /// <summary>
        /// Gets or sets the second control point.
        /// </summary>
        /// <value>The second control point</value>
        [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public PointD ControlPoint2
        {
            get { return controlPoint2; }
            set { controlPoint2 = value; }
        }

        /// <summary>
        /// Gets or sets the first control point.
        /// </summary>
        /// <value>The first control point</value>
        [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public PointD ControlPoint1
        {
            get { return controlPoint1; }
            set { controlPoint1 = value; }
        }

        void IPathSegment.AppendTo(IPathBuilder path)
        {
            // Both control points precede the end point, in the same order as the constructor
            // arguments.
            path.CubicTo(controlPoint1.X, controlPoint1.Y, controlPoint2.X, controlPoint2.Y, point.X, point.Y);
        }

        private PointD point;
        private PointD controlPoint1;
        private PointD controlPoint2;
    }
    /// <summary>
    /// Draws a line from the current point to the specified location and establishes a new current position.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    public sealed class LineTo : IPathSegment
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LineTo"/> class.
        /// </summary>
        public LineTo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LineTo"/> class.
        /// </summary>
        /// <param name="x">The x position of the Point</param>
        /// <param name="y">The y position of the Point</param>
        public LineTo(double x, double y)
        {
            point.X = x;
            point.Y = y;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LineTo"/> class.
        /// </summary>
        /// <param name="p">Point.</param>
        public LineTo(PointD p)
        {
            point = p;
        }

        /// <summary>
        /// Gets or sets the target point.
        /// </summary>
        /// <value>The target point</value>
        [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public PointD Point
        {
            get { return point; }
            set { point = value; }
        }

        void IPathSegment.AppendTo(IPathBuilder path)
        {
            path.LineTo(point.X, point.Y);
        }

        private PointD point;
    }
    /// <summary>
    /// Starts a new figure at the specified point.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    public sealed class MoveTo : IPathSegment
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MoveTo"/> class.
        /// </summary>
        public MoveTo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MoveTo"/> class.
        /// </summary>
        /// <param name="x">The x position of the Point</param>
        /// <param name="y">The y position of the Point</param>
        public MoveTo(double x, double y)
        {
            point.X = x;
            point.Y = y;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MoveTo"/> class.
        /// </summary>
        /// <param name="p">Point.</param>
        public MoveTo(PointD p)
        {
            point = p;
        }

        /// <summary>
        /// Gets or sets the start point.
        /// </summary>
        /// <value>The start point</value>
        [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public PointD Point
        {
            get { return point; }
            set { point = value; }
        }

        void IPathSegment.AppendTo(IPathBuilder path)
        {
            // Starts a new figure; a later Close connects back to this point.
            path.MoveTo(point.X, point.Y);
        }

        private PointD point;
    }
}
