using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Input {
    /// <summary>
    /// An input mode which shows a tooltip when the mouse hovers over a certain location.
    /// </summary>
    /// <seealso cref="IInputMode"/>
    /// <seealso cref="InputModeBase"/>
    /// <seealso cref="GraphControl"/>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    public class MouseHoverInputMode : InputModeBase {

        /// <summary>
        /// Restarted on each significant move; when it fires after MouseHoverTime of rest, it opens
        /// the tooltip.
        /// </summary>
        private readonly DispatcherTimer hoverTimer = new DispatcherTimer();
        private PointerEventHandler mouseHandler;
        private PointD lastLocation;

        private bool showing;

        private PointD currentLocation;

        private ToolTip toolTip;

        private DispatcherTimer hideTimer;

        private PointD toolTipLocationOffset;

        private TimeSpan duration = TimeSpan.FromSeconds(3);
        private IHitTestable validHoverLocationHitTestable = HitTests.Always;

        /// <summary>
        /// Creates a new input mode instance.
        /// </summary>
        public MouseHoverInputMode() : this(null, null) { }

        /// <summary>
        /// Creates a new input mode instance.
        /// </summary>
        public MouseHoverInputMode(ToolTip toolTip, EventHandler<ToolTipQueryEventArgs> textProvider) {
            hoverTimer.Tick += OnHoverTimerTick;
            if (textProvider != null) {
                QueryToolTip += textProvider;
            }
            ToolTip = toolTip;
        }

        void OnHoverTimerTick(object sender, EventArgs args) {
            hoverTimer.IsEnabled = false;
            if (showing) {
                return;
            }
            if (Canvas == null) {
                return;
            }
            // A null hit-testable lets any location show the tooltip; otherwise a location that is
            // not hit is skipped without showing anything.
            if (ValidHoverLocationHitTestable != null && !ValidHoverLocationHitTestable.IsHit(currentLocation, GetCanvasContext())) {
                return;
            }
            Showing = true;
        }

        void StartHideTimer() {
            StopHideTimer();
            // Zero or negative durations create no hide timer, so the tooltip stays open until the
            // pointer moves or it is hidden.
            if (duration.CompareTo(TimeSpan.FromMilliseconds(0)) > 0) {
                hideTimer = new DispatcherTimer(duration, DispatcherPriority.ContextIdle, OnHideTimerTick, Dispatcher.CurrentDispatcher);
                hideTimer.Start();
            }
        }

        void StopHideTimer() {
            if (hideTimer != null) {
                hideTimer.Stop();
                hideTimer = null;
            }
        }

        /// <summary>
        /// Gets/Sets an <see cref="IHitTestable"/> that is used to determine whether
        /// tooltip should be shown for the current mouse location.
        /// </summary>
        /// <seealso cref="Show"/>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IHitTestable ValidHoverLocationHitTestable {
            get {
                return validHoverLocationHitTestable;
            }
            set {
                validHoverLocationHitTestable = value;
            }
        }

        /// <summary>
        /// Gets the tooltip object that is displayed in this mode.
        /// </summary>
        [NotNull]
        public ToolTip ToolTip {
            get {
                if (toolTip == null) {
                    toolTip = CreateToolTip();
                }
                return toolTip;
            }
            set {
                toolTip = value;
            }
        }

        /// <summary>
        /// Shows the tooltip at the given World location.
        /// </summary>
        public virtual void Show(PointD location) {
            hoverTimer.IsEnabled = false;
            // Showing again while already open first closes the old tooltip and stops its hide
            // timer before reopening at the new location.
            if (showing) {
                OnHide();
            }
            showing = true;
            lastLocation = location;
            OnShow(lastLocation);
            StartHideTimer();
        }

        /// <summary>
        /// Hides the tooltip, if opened.
        /// </summary>
        public virtual void Hide() {
            if (showing) {
                OnHide();
                showing = false;
                // A far-away sentinel, so that the next move is always outside the hover threshold
                // and restarts the hover timer.
                lastLocation = new PointD(double.MaxValue, double.MaxValue);
            }
        }

        /// <summary>
        /// Gets/Sets whether the tooltips are shown in this mode.
        /// </summary>
        /// <seealso cref="Show"/>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Showing {
            get {
                return showing;
            }
            set {
                if (value) {
                    Show(currentLocation);
                } else {
                    Hide();
                }
            }
        }

        /// <summary>
        /// Shows the tool tip.
        /// </summary>
        /// <param name="location">the location at which to show the tool tip in world coordinates.</param>
        /// <seealso cref="OnHide"/>
        protected virtual void OnShow(PointD location) {
            object toolTipContent = GetToolTipContent(location);
            // If no handler marks the query handled, nothing opens, yet showing stays true until
            // the next significant move.
            if (toolTipContent != null) {
                PointD value = GetToolTipLocation(location);
                ToolTip.PlacementTarget = Canvas;
                // A 1×1 rectangle at the view point anchors the popup placement to that spot on
                // the canvas.
                ToolTip.PlacementRectangle = new Rect(value.X, value.Y, 1, 1);
                ToolTip.Content = toolTipContent;
                ToolTip.IsOpen = true;
            }
        }

        /// <summary>
        /// Gets/Sets an optional location offset for placing the tool tip.
        /// </summary>
        public PointD ToolTipLocationOffset {
            get {
                return toolTipLocationOffset;
            }
            set {
                toolTipLocationOffset = value;
            }
        }

        /// <summary>
        /// Convert a point from model to view coordinates.
        /// </summary>
        protected virtual PointD GetToolTipLocation(PointD location) {
            PointD screenPoint = Canvas.WorldToView(location);
            // Example: world (10,20) at zoom 2 with no scroll gives view (20,40); an offset of
            // (5,5) places the tooltip at (25,45).
            return new PointD(screenPoint.X, screenPoint.Y) + ToolTipLocationOffset;
        }

        /// <summary>
        /// Gets/Sets the timespan until the ToolTip is removed.
        /// </summary>
        /// <remarks>
        /// If the value is <see cref="TimeSpan.Zero"/>, the ToolTip will stay open until the mouse moves away.
        /// </remarks>
        /// <seealso cref="ToolTipService.ShowDurationProperty"/>
        [DefaultValue(typeof(TimeSpan), "00:00:03.0")]
        public TimeSpan Duration {
            get {
                return duration;
            }
            set {
                duration = value;
            }
        }

        public static readonly ResourceKey ToolTipTemplateKey = new ComponentResourceKey(typeof(MouseHoverInputMode), "ToolTipTemplateKey");

        /// <summary>
        /// Gets the <see cref="ToolTip"/> instance to use, either the resource defined by <see cref="ToolTipTemplateKey"/> or a newly created ToolTip instance.
        /// </summary>
        [NotNull]
        protected virtual ToolTip CreateToolTip() {
            // Needs an installed Canvas: the first access to ToolTip builds it from the template
            // resource, falling back to a plain ToolTip if the template is missing or does not
            // yield one.
            var toolTipTemplate = Canvas.TryGetResource(ToolTipTemplateKey) as DataTemplate;
            if (toolTipTemplate != null) {
                var tooltip = toolTipTemplate.LoadContent() as ToolTip;
                if (tooltip != null)
                    return tooltip;
            }
            return new ToolTip();
        }

        /// <summary>
        /// Returns the content to show in the tool tip for the given location in world coordinates.
        /// </summary>
        /// <remarks>
        /// The default implementation relies on the <see cref="QueryToolTip"/> event.
        /// </remarks>
        [CanBeNull]
        protected virtual object GetToolTipContent(PointD location) {
            ToolTipQueryEventArgs args = new ToolTipQueryEventArgs(CreateInputModeContext(), location);
            RaiseQueryToolTip(args);
            // Unhandled queries return null, which OnShow treats as "show nothing".
            return args.Handled ? args.ToolTip : null;
        }

        /// <summary>
        /// Called when the <see cref="QueryToolTip"/> event gets raised by this instance.
        /// </summary>
        protected virtual void RaiseQueryToolTip(ToolTipQueryEventArgs args) {
            EventHandler<ToolTipQueryEventArgs> handler = QueryToolTip;
            if (handler != null) {
                handler(this, args);
            }
        }

        /// <summary>
        /// Gets the context instance to pass into the <see cref="ToolTipQueryEventArgs"/>.
        /// </summary>
        [NotNull]
        protected virtual IInputModeContext CreateInputModeContext() {
            return InputModeContext2.Create(this);
        }

        /// <summary>
        /// Raised when a tool tip is about to be shown.
        /// </summary>
        public event EventHandler<ToolTipQueryEventArgs> QueryToolTip;

        /// <summary>
        /// How long the pointer rests before the tool tip is queried; the system's hover time when not set.
        /// </summary>
        internal TimeSpan? HoverDelay { get; set; }

        public override void Install(IInputModeContext context) {
            base.Install(context);
            mouseHandler = new PointerEventHandler(OnCanvasMouse);
            CanvasControl canvasControl = Canvas;
            canvasControl.Mouse2DMoved += mouseHandler;
            canvasControl.Mouse2DExited += mouseHandler;
            canvasControl.Mouse2DClicked += mouseHandler;
            canvasControl.Mouse2DDragged += mouseHandler;
            canvasControl.Mouse2DPressed += mouseHandler;
            canvasControl.Mouse2DReleased += mouseHandler;
            canvasControl.Mouse2DLostCapture += mouseHandler;

        }
        protected override void OnDisabled() {
            base.OnDisabled();
            hoverTimer.Stop();
            Hide();
        }
        void OnCanvasMouse(object sender, MouseInputEventArgs args) {
            if (!Enabled) {
                return;
            }

            if (args.EventType == MouseEventKind.Moved || args.EventType == MouseEventKind.Dragged || args.EventType == MouseEventKind.Entered) {
                currentLocation = args.Location;
                // Differences are in world units; multiplying by Zoom turns them into view pixels
                // to compare with the system hover size. Example: a move of 2 world units at zoom
                // 3 is 6 pixels, outside a 4-pixel hover width.
                double xDiff = currentLocation.X - lastLocation.X;
                double yDiff = currentLocation.Y - lastLocation.Y;

                xDiff *= Canvas.Zoom;
                yDiff *= Canvas.Zoom;

                SizeD threshold = new SizeD(SystemParameters.MouseHoverWidth, SystemParameters.MouseHoverHeight);

                // Small jitter inside the hover rectangle neither hides the tooltip nor restarts
                // the timer, so the hover delay keeps running.
                if (Math.Abs(xDiff) < threshold.Width && Math.Abs(yDiff) < threshold.Height) {
                    return;
                }

                if (showing) {
                    OnHide();
                    showing = false;
                }

                lastLocation = currentLocation;

                hoverTimer.Stop();
                hoverTimer.Interval = HoverDelay ?? SystemParameters.MouseHoverTime;
                hoverTimer.Start();
            } else {
                // Clicks, presses, releases, exits and capture loss cancel a pending hover but do
                // not close an open tooltip.
                hoverTimer.Stop();
            }
        }

        protected virtual void OnHide() {
            ToolTip.IsOpen = false;
            StopHideTimer();
        }

        public override void Uninstall(IInputModeContext context) {
            CanvasControl canvasControl = Canvas;
            canvasControl.Mouse2DMoved -= mouseHandler;
            canvasControl.Mouse2DExited -= mouseHandler;
            canvasControl.Mouse2DClicked -= mouseHandler;
            canvasControl.Mouse2DDragged -= mouseHandler;
            canvasControl.Mouse2DPressed -= mouseHandler;
            canvasControl.Mouse2DReleased -= mouseHandler;
            canvasControl.Mouse2DLostCapture -= mouseHandler;
            StopHideTimer();
            if (toolTip != null) {
                toolTip.IsOpen = false;
            }
            base.Uninstall(context);
        }

        void OnHideTimerTick(object sender, EventArgs args) {
            OnHide();
            DispatcherTimer timer = (DispatcherTimer) sender;
            // The timer is stopped after hiding so it fires only once; OnHide has already dropped
            // the reference to it.
            timer.Stop();
        }
    }
}
