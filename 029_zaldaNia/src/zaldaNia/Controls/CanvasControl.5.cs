/*
 * Keeps a canvas control's view state in step with its Zoom, ViewPoint and InputMode dependency
 * properties, and records the latest touch, mouse and general input events. The constructor builds
 * the object tree, visual tree, view state, hit tester and input handler chains. A zoom change
 * shifts ViewPoint so the visible center stays in place. A ViewPoint change then recomputes the
 * scroll extent in UpdateViewport, updates the scroll bars from that extent, and raises viewport
 * and projection notifications. Viewport sizes come from the background canvas once it is
 * assigned, and from the control's own ActualWidth and ActualHeight before that.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using zaldaNia.Geometry;
using zaldaNia.Input;
using zaldaNia.Utils;

namespace zaldaNia.Controls
{
    /// <summary>
    /// A viewer control.
    /// </summary>
    [TemplatePart(Name = "PART_ContentHost", Type = typeof(BackgroundCanvas))]
    [TemplatePart(Name = "PART_VerticalScrollBar", Type = typeof(ScrollBar))]
    [TemplatePart(Name = "PART_HorizontalScrollBar", Type = typeof(ScrollBar))]
    [LicenseProvider(typeof(CanvasLicenseProvider))]
    [Obfuscation(ApplyToMembers = false, Exclude = true, StripAfterObfuscation = false)]
    public partial class CanvasControl : Control, ICanvasInteraction
    {
        internal RectD extentRectD = RectD.Empty;

        double maximumHorizontalOffset = 100;
        double maximumVerticalOffset = 100;
        double minimumHorizontalOffset = 100;
        double minimumVerticalOffset = 100;
        bool requestingZoom = true;

        Transform renderTransform = TransformHelper.Identity;

        /// <summary>
        /// Scroll extent that UpdateViewport rebuilds as the union of the visible area and the
        /// content bounds; the scroll bar methods divide by its width and height, and the 100 by
        /// 100 start keeps those divisors nonzero before the first update.
        /// </summary>
        internal RectD viewport = new RectD(0, 0, 100, 100);

        /// <summary>
        /// Placeholder event with no buttons or modifiers, so LastMouse2DEventArgs, which is marked
        /// NotNull, returns a value before any real mouse input arrives.
        /// </summary>
        Mouse2DEventArgs lastMouse2DEventArgs =
            new Mouse2DEventArgs(MouseEventTypes.None, PointD.Origin, MouseButtons.None, ModifierKeys.None, MouseButtons.None, ModifierKeys.None);

        /// <summary>
        /// Touch counterpart of the mouse placeholder, so LastTouch2DEventArgs is non-null from the
        /// start.
        /// </summary>
        Touch2DEventArgs lastTouch2DEventArgs = new Touch2DEventArgs(TouchEventTypes.None, PointD.Origin, null, ModifierKeys.None, ModifierKeys.None);
        /// <summary>
        /// EventArgs.Empty keeps LastEventArgs non-null until the first recorded event.
        /// </summary>
        EventArgs lastEventArgs = System.EventArgs.Empty;

        /// <summary>
        /// Initializes a new instance of the CanvasControl class.
        /// </summary>
        public CanvasControl()
        {
            // Any license returned is disposed at once, and a LicenseException is caught, so
            // construction goes on either way.
            try
            {
                License license = LicenseManager.Validate(typeof(CanvasControl), this);
                if (license != null) license.Dispose();
            }
            catch (LicenseException)
            {
            }

            // Turns off stylus flicks, touch feedback, press-and-hold and tap feedback, so WPF
            // does not convert touch into its own gestures or draw feedback visuals over the
            // canvas.
            Stylus.SetIsFlicksEnabled(this, false);
            Stylus.SetIsTouchFeedbackEnabled(this, false);
            Stylus.SetIsPressAndHoldEnabled(this, false);
            Stylus.SetIsTapFeedbackEnabled(this, false);

            // Construction order matters: the visual tree builder must exist before the view state
            // receives its built tree, and the hit tester reuses that same builder.
            canvasObjectTree = new CanvasObjectTree();
            visualTreeBuilder = new VisualTreeBuilder(this);
            // The view state is seeded with the current ViewPoint, Zoom and Projection values at
            // construction time.
            viewState = new CanvasControl.ViewState(ViewPoint, Zoom, Projection);
            viewState.SetVisualTree(visualTreeBuilder.Build(rootGroup));
            visualHitTester = new VisualHitTester(visualTreeBuilder);
            inputHandler = new CanvasControl.InputHandler(this);
            // The before and after handler collections each start with one handler bound to this
            // control.
            beforeInputHandlers = new InputHandlerCollection();
            beforeInputHandlers.Add(new CanvasControl.BeforeInputHandler(this));
            afterInputHandlers = new InputHandlerCollection();
            afterInputHandlers.Add(new CanvasControl.AfterInputHandler(this));
            HandleMissingMouseEvents = MissingMouseEventHandling.Default;
            // The gesture recognizer is created last, after every input handler it may interact
            // with already exists.
            gestureRecognizer = new GestureRecognizer(this);
        }

        /// <summary>
        /// Touch events raised by the OnTouch2D methods below, after the event has been recorded as
        /// the latest input.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public event EventHandler<Touch2DEventArgs> Touch2DLostCapture;

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public event EventHandler<Touch2DEventArgs> Touch2DTapped;

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public event EventHandler<Touch2DEventArgs> Touch2DLongPressed;

        /// <summary>
        /// Raises the <see cref="Touch2DDown"/> event.
        /// </summary>
        protected internal virtual void OnTouch2DDown(
            [NotNull] Touch2DEventArgs e)
        {
            // The LastTouch2DEventArgs setter also stores the location and marks the last event as
            // touch, and the assignment's value then becomes LastEventArgs; both happen before
            // subscribers run, so handlers reading these properties see the current event.
            LastEventArgs = LastTouch2DEventArgs = e;

            // The event is raised only when at least one subscriber is attached.
            if (Touch2DDown != null)
            {
                Touch2DDown(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="Touch2DEntered"/> event.
        /// </summary>
        protected internal virtual void OnTouch2DEntered(
            [NotNull] Touch2DEventArgs e)
        {
            // Entering records the event the same way as a down event, so LastEventLocation moves
            // to the entry point.
            LastEventArgs = LastTouch2DEventArgs = e;

            if (Touch2DEntered != null)
            {
                Touch2DEntered(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="Touch2DExited"/> event.
        /// </summary>
        protected internal virtual void OnTouch2DExited(
            [NotNull] Touch2DEventArgs e)
        {
            // An exit still updates LastEventLocation, which then holds the point where the touch
            // left.
            LastEventArgs = LastTouch2DEventArgs = e;

            if (Touch2DExited != null)
            {
                Touch2DExited(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="Touch2DMove"/> event.
        /// </summary>
        protected internal virtual void OnTouch2DMove(
            [NotNull] Touch2DEventArgs e)
        {
            // Every move overwrites the recorded event, so LastTouch2DEventArgs tracks the latest
            // touch position while dragging.
            LastEventArgs = LastTouch2DEventArgs = e;

            if (Touch2DMove != null)
            {
                Touch2DMove(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="Touch2DUp"/> event.
        /// </summary>
        protected internal virtual void OnTouch2DUp(
            [NotNull] Touch2DEventArgs e)
        {
            // Up events are recorded before notification, like every other touch event here.
            LastEventArgs = LastTouch2DEventArgs = e;

            if (Touch2DUp != null)
            {
                Touch2DUp(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="Touch2DLostCapture"/> event.
        /// </summary>
        protected internal virtual void OnTouch2DLostCapture(
            [NotNull] Touch2DEventArgs e)
        {
            // Capture loss is recorded as the latest touch event too, including its location.
            LastEventArgs = LastTouch2DEventArgs = e;

            if (Touch2DLostCapture != null)
            {
                Touch2DLostCapture(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="Touch2DTapped"/> event.
        /// </summary>
        protected internal virtual void OnTouch2DTapped(
            [NotNull] Touch2DEventArgs e)
        {
            // Recognized taps go through the same recording step as raw touch events.
            LastEventArgs = LastTouch2DEventArgs = e;

            if (Touch2DTapped != null)
            {
                Touch2DTapped(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="Touch2DLongPressed"/> event.
        /// </summary>
        protected internal virtual void OnTouch2DLongPressed(
            [NotNull] Touch2DEventArgs e)
        {
            // Long presses also replace the stored last event and location before subscribers are
            // called.
            LastEventArgs = LastTouch2DEventArgs = e;

            if (Touch2DLongPressed != null)
            {
                Touch2DLongPressed(this, e);
            }
        }

        /// <summary>
        /// Gets the touch devices known to the canvas.
        /// </summary>
        [NotNull]
        public IListEnumerable<TouchDevice2D> GetTouchDevices()
        {
            // Dereferences backgroundCanvas directly, so call this only after that template part
            // has been assigned.
            return backgroundCanvas.GetTouchDevices();
        }

        /// <summary>
        /// Gets whether some touch device is pressed on the canvas.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsPressed
        {
            get
            {
                // Stops at the first pressed device; with no devices the loop is skipped and the
                // result is false.
                foreach (TouchDevice2D device in GetTouchDevices())
                {
                    if (device.IsPressed())
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the most recent touch event.
        /// </summary>
        [NotNull]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Touch2DEventArgs LastTouch2DEventArgs
        {
            get
            {
                return lastTouch2DEventArgs;
            }
            private set
            {
                // Touch and mouse share lastEventLocation, so LastEventLocation reflects whichever
                // of the two was recorded most recently, and lastEventWasTouch tells which.
                lastTouch2DEventArgs = value;
                lastEventLocation = value.Location;
                lastEventWasTouch = true;
            }
        }

        /// <summary>
        /// Gets the most recent mouse event.
        /// </summary>
        [NotNull]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Mouse2DEventArgs LastMouse2DEventArgs
        {
            get
            {
                return lastMouse2DEventArgs;
            }
            private set
            {
                // Mirror of the touch setter: records the location and clears the touch flag.
                lastMouse2DEventArgs = value;
                lastEventLocation = value.Location;
                lastEventWasTouch = false;
            }
        }

        /// <summary>
        /// Gets the most recent event, for example,
        /// the most recent key event.
        /// </summary>
        [NotNull]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public EventArgs LastEventArgs
        {
            get
            {
                return lastEventArgs;
            }
            private set
            {
                // Only stores the arguments; key and other non-pointer events leave
                // LastEventLocation unchanged.
                lastEventArgs = value;
            }
        }

        /// <summary>
        /// Gets the location of the most recent mouse or touch
        /// event.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PointD LastEventLocation
        {
            get
            {
                return lastEventLocation;
            }
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public event DependencyPropertyChangedEventHandler InputModeChanged;

        /// <summary>
        /// Property-changed callback for InputMode: it swaps installed modes, then notifies
        /// listeners and fires a projection change.
        /// </summary>
        static void OnInputModePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            CanvasControl canvasControl = (CanvasControl) d;
            IInputMode newMode = (IInputMode) args.NewValue;
            IInputMode oldMode = (IInputMode) args.OldValue;
            // The interface operands compare by reference, so assigning the same instance again
            // does nothing.
            if (oldMode != newMode)
            {
                // The old mode is uninstalled before the new one is installed, so the two are
                // never installed at the same time; a null on either side skips that step.
                if (oldMode != null)
                {
                    canvasControl.UninstallInputMode(oldMode);
                }

                if (newMode != null)
                {
                    canvasControl.InstallInputMode(newMode);
                }

                canvasControl.OnInputModeChanged(args);
                canvasControl.FireProjectionChanged();
            }
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        [Description("Specifies the InputMode the canvas uses.")]
        [Category("Behavior")]
        [DefaultValue(null)]
        [CanvasProperty]
        public IInputMode InputMode
        {
            get
            {
                return (IInputMode) GetValue(InputModeProperty);
            }
            set
            {
                SetValue(InputModeProperty, value);
            }
        }

        /// <summary>
        /// Raises InputModeChanged with the arguments of the dependency property change.
        /// </summary>
        protected virtual void OnInputModeChanged([NotNull] DependencyPropertyChangedEventArgs eventArgs)
        {
            if (InputModeChanged != null)
            {
                InputModeChanged(this, eventArgs);
            }
        }

        [Category("Behavior")]
        [Description("Specifies the radius of the area around the mouse in view coordinates in which a " +
                     "HitTestable may lie to be considered a valid hit.")]
        [DefaultValue(3.0)]
        public double HitTestRadius
        {
            get
            {
                return (double) GetValue(HitTestRadiusProperty);
            }
            set
            {
                SetValue(HitTestRadiusProperty, value);
            }
        }

        [Category("Behavior")]
        [Description("Specifies the radius of the area around the touch point in view coordinates in " +
                     "which a HitTestable may lie to be considered a valid hit.")]
        [DefaultValue(10.0)]
        public double HitTestRadiusTouch
        {
            get
            {
                return (double) GetValue(HitTestRadiusTouchProperty);
            }
            set
            {
                SetValue(HitTestRadiusTouchProperty, value);
            }
        }

        private static void OnCaptureAllMouseInputChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            // Forwards the new value to the background canvas when it exists; without it, the
            // value stays only in the dependency property.
            BackgroundCanvas backgroundCanvas = ((CanvasControl) d).GetBackgroundCanvas();
            if (backgroundCanvas != null)
            {
                backgroundCanvas.SetCaptureAllMouseInput((bool) args.NewValue);
            }
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public bool CaptureAllMouseInput
        {
            get
            {
                return (bool) GetValue(CaptureAllMouseInputProperty);
            }
            set
            {
                SetValue(CaptureAllMouseInputProperty, value);
            }
        }

        private static void OnCaptureAllKeyboardInputChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            // Same forwarding as the mouse capture callback, for keyboard input.
            BackgroundCanvas backgroundCanvas = ((CanvasControl) d).GetBackgroundCanvas();
            if (backgroundCanvas != null)
            {
                backgroundCanvas.SetCaptureAllKeyboardInput((bool) args.NewValue);
            }
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public bool CaptureAllKeyboardInput
        {
            get
            {
                return (bool) GetValue(CaptureAllKeyboardInputProperty);
            }
            set
            {
                SetValue(CaptureAllKeyboardInputProperty, value);
            }
        }

        private static void OnCaptureAllTouchInputChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            // Same forwarding for touch input.
            BackgroundCanvas backgroundCanvas = ((CanvasControl) d).GetBackgroundCanvas();
            if (backgroundCanvas != null)
            {
                backgroundCanvas.SetCaptureAllTouchInput((bool) args.NewValue);
            }
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public bool CaptureAllTouchInput
        {
            get
            {
                return (bool) GetValue(CaptureAllTouchInputProperty);
            }
            set
            {
                SetValue(CaptureAllTouchInputProperty, value);
            }
        }

        [Category("Behavior")]
        [Description("Specifies whether FitContent " +
                     "limits the maximum zoom level to 1 (true) or the value of " +
                     "the MaximumZoom property (false).")]
        [DefaultValue(true)]
        public bool LimitFitContentZoom
        {
            get
            {
                return (bool) GetValue(LimitFitContentZoomProperty);
            }
            set
            {
                SetValue(LimitFitContentZoomProperty, value);
            }
        }

        [Category("Appearance")]
        [DefaultValue(1.0)]
        [Description("Specifies the zoom level for this CanvasControl.")]
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public double Zoom
        {
            get
            {
                return (double) GetValue(ZoomProperty);
            }
            set
            {
                SetValue(ZoomProperty, value);
            }
        }

        /// <summary>
        /// Coercion callback that passes the value to CoerceZoomLevel.
        /// </summary>
        static object CoerceZoom(DependencyObject d, object value)
        {
            return ((CanvasControl) d).CoerceZoomLevel((double) value);
        }

        /// <summary>
        /// Coerces the zoom level.
        /// </summary>
        internal double CoerceZoomLevel(double zoom)
        {
            // NaN returns 1.0 directly, without clamping. Other values are clamped to MinimumZoom
            // and MaximumZoom: with limits 0.0001 and 100000, an input of 250000 becomes 100000,
            // 0.00001 becomes 0.0001, and positive infinity becomes 100000.
            double val = zoom;
            if (double.IsNaN(val))
            {
                return 1.0;
            }

            double minimumZoom = MinimumZoom;
            double maximumZoom = MaximumZoom;
            return Math.Max(minimumZoom, Math.Min(maximumZoom, val));
        }

        /// <summary>
        /// Forwards the old and new zoom to HandleZoomChange.
        /// </summary>
        private static void OnZoomPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            ((CanvasControl) d).HandleZoomChange((double) args.OldValue, (double) args.NewValue);
        }

        /// <summary>
        /// Handles a change of the zoom level by moving the view point so that either the content
        /// center or the view center stays fixed.
        /// </summary>
        void HandleZoomChange(double oldZoom, double newZoom)
        {
            // With a projection, the world viewport is computed at both zooms, and ViewPoint is
            // shifted by the difference of their centers so the visible center keeps its world
            // position; setting ViewPoint also runs OnViewPointChanged.
            if (IsProjected())
            {
                RectD oldBounds = GetWorldViewportAt(oldZoom);
                RectD newBounds = GetWorldViewportAt(newZoom);
                PointD oldCenter = oldBounds.Center;
                PointD newCenter = newBounds.Center;
                PointD delta = oldCenter - newCenter;
                ViewPoint += delta;
                RefreshViewport();
            }
            else
            {
                // Without a projection, the world center is computed at the old zoom and
                // re-applied at the new one. With width 800, old zoom 2 and ViewPoint.X 100, the
                // center is 300; SetCenter at zoom 4 gives a visible width of 200 and a
                // ViewPoint.X of 200, keeping 300 centered.
                PointD viewPoint = ViewPoint;
                double x = GetViewportWidth() / 2.0 / oldZoom + viewPoint.X;
                double y = GetViewportHeight() / 2.0 / oldZoom + viewPoint.Y;
                SetCenter(x, y, newZoom);
            }

            // ZoomChanged is raised only after ViewPoint has been adjusted, so subscribers see a
            // matching zoom and view point.
            OnZoomChanged(new DependencyPropertyChangedEventArgs(ZoomProperty, oldZoom, newZoom));
            FireProjectionChanged();
        }

        /// <summary>
        /// Computes the visible area in world coordinates at the given zoom level.
        /// </summary>
        RectD GetWorldViewportAt(double zoom)
        {
            // Grows a rectangle from RectD.Empty by the four view corners mapped to world
            // coordinates at the given zoom, so it still bounds the visible area when a projection
            // skews it.
            double viewportWidth = GetViewportWidth();
            double viewportHeight = GetViewportHeight();
            return RectD.Empty + ToWorldCoordinatesAtZoom(new PointD(0.0, 0.0), zoom)
                               + ToWorldCoordinatesAtZoom(new PointD(viewportWidth, 0.0), zoom)
                               + ToWorldCoordinatesAtZoom(new PointD(viewportWidth, viewportHeight), zoom)
                               + ToWorldCoordinatesAtZoom(new PointD(0.0, viewportHeight), zoom);
        }

        PointD ToWorldCoordinatesAtZoom(PointD point, double zoom)
        {
            // Removes the projection first, then scales and offsets: world = view / zoom +
            // ViewPoint. With a view X of 400, zoom 2 and ViewPoint.X 100, this gives 300.
            point = InverseProject(point);
            PointD viewPoint = ViewPoint;
            return new PointD(point.X / zoom + viewPoint.X, point.Y / zoom + viewPoint.Y);
        }

        /// <summary>
        /// Maps a view point at a target zoom as though ViewPoint had already been shifted by the
        /// center difference that HandleZoomChange applies in the projected case.
        /// </summary>
        PointD ToWorldCoordinatesKeepingCenter(PointD point, double zoom)
        {
            RectD currentBounds = GetWorldViewportAt(Zoom);
            RectD targetBounds = GetWorldViewportAt(zoom);
            PointD currentCenter = currentBounds.Center;
            PointD targetCenter = targetBounds.Center;
            PointD delta = currentCenter - targetCenter;
            return ToWorldCoordinatesAtZoom(point, zoom) + delta;
        }

        /// <summary>
        /// Raises ZoomChanged when at least one subscriber is attached.
        /// </summary>
        protected virtual void OnZoomChanged([NotNull] DependencyPropertyChangedEventArgs eventArgs)
        {
            if (ZoomChanged != null)
            {
                ZoomChanged(this, eventArgs);
            }
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public event DependencyPropertyChangedEventHandler ZoomChanged;

        [Category("Appearance")]
        [Description("Specifies the maximum valid zoom level for this CanvasControl.")]
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        [DefaultValue(100000.0)]
        public double MaximumZoom
        {
            get
            {
                return (double) GetValue(MaximumZoomProperty);
            }
            set
            {
                SetValue(MaximumZoomProperty, value);
            }
        }

        /// <summary>
        /// Re-coerces Zoom so the current zoom moves inside the new upper limit at once.
        /// </summary>
        private static void OnMaximumZoomChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            d.CoerceValue(ZoomProperty);
        }

        /// <summary>
        /// Caps MaximumZoom at 1000000 whatever value is assigned.
        /// </summary>
        private static object CoerceMaximumZoom(DependencyObject d, object value)
        {
            var val = (double) value;
            return Math.Min(1000000.0, val);
        }

        [Category("Appearance")]
        [DefaultValue(0.0001)]
        [Description("Specifies the minimum zoom level for this CanvasControl.")]
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public double MinimumZoom
        {
            get
            {
                return (double) GetValue(MinimumZoomProperty);
            }
            set
            {
                SetValue(MinimumZoomProperty, value);
            }
        }

        /// <summary>
        /// Keeps the lower bound at or above 1E-07, so CoerceZoomLevel never returns zero and
        /// divisions by Zoom elsewhere stay finite.
        /// </summary>
        static object CoerceMinimumZoom(DependencyObject d, object value)
        {
            var val = (double) value;
            return Math.Max(1E-07, val);
        }

        /// <summary>
        /// ApplyTemplate runs first so the template parts exist, then UpdateViewport rebuilds the
        /// extent that the scroll bar updates read.
        /// </summary>
        internal void ApplyTemplateAndUpdate()
        {
            ApplyTemplate();
            UpdateViewport();
            UpdateScrolling();
        }

        /// <summary>
        /// Sets ViewPoint so that the given world point sits in the middle of the view at the given
        /// zoom.
        /// </summary>
        void SetCenter(double centerX, double centerY, double zoom)
        {
            if (double.IsNaN(centerX) || double.IsInfinity(centerX))
            {
                throw new ArgumentOutOfRangeException("centerX", centerX, "centerX must be a finite number.");
            }

            if (double.IsNaN(centerY) || double.IsInfinity(centerY))
            {
                throw new ArgumentOutOfRangeException("centerY", centerY, "centerY must be a finite number.");
            }

            // When both view dimensions are under one pixel, as before layout, there is no size to
            // offset by, so the center itself becomes ViewPoint.
            if (GetViewportWidth() < 1.0 && GetViewportHeight() < 1.0)
            {
                ViewPoint = new PointD(centerX, centerY);
            }
            else
            {
                // Half the visible world size is subtracted from the center. With a width of 800
                // at zoom 4, the visible width is 200, so a center X of 300 gives a ViewPoint.X of
                // 200.
                double width = GetViewportWidth() / zoom;
                double height = GetViewportHeight() / zoom;
                var x = centerX - width * 0.5;
                var y = centerY - height * 0.5;
                ViewPoint = new PointD(x, y);
            }
        }

        [DefaultValue(typeof(PointD), "0,0")]
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public PointD ViewPoint
        {
            get
            {
                return (PointD) GetValue(ViewPointProperty);
            }
            set
            {
                SetValue(ViewPointProperty, value);
            }
        }

        /// <summary>
        /// Returns false for any NaN or infinite coordinate, so only finite view points are
        /// accepted.
        /// </summary>
        private static bool IsValidViewPoint(object value)
        {
            var point = (PointD) value;
            return !double.IsInfinity(point.X) && !double.IsInfinity(point.Y) && !double.IsNaN(point.X) && !double.IsNaN(point.Y);
        }

        /// <summary>
        /// Reacts to each ViewPoint change: rebuilds the extent, updates scroll bars, and raises
        /// viewport-moved and projection notifications.
        /// </summary>
        private static void OnViewPointChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            CanvasControl canvasControl = (CanvasControl) d;
            var oldValue = (PointD) args.OldValue;
            var val = (PointD) args.NewValue;
            try
            {
                // The updatingViewPoint flag is set while scroll bars are updated and is cleared
                // in finally, even when an update throws.
                canvasControl.updatingViewPoint = true;
                canvasControl.UpdateViewport();
                canvasControl.RaisePropertyChanged(viewportChangedEventArgs);
                // Scroll bars are touched only when neither axis has scrolling suppressed.
                if (!canvasControl.suppressHorizontalScrolling && !canvasControl.suppressVerticalScrolling)
                {
                    if (!canvasControl.IsProjected())
                    {
                        // Without a projection, only the axis that moved is updated: an unchanged
                        // X refreshes just the vertical bar (also when nothing changed), an
                        // unchanged Y just the horizontal one, and a change in both refreshes
                        // both.
                        if (oldValue.X == val.X)
                        {
                            canvasControl.UpdateVerticalScrollBar();
                        }
                        else
                        {
                            if (oldValue.Y == val.Y)
                            {
                                canvasControl.UpdateHorizontalScrollBar();
                            }
                            else
                            {
                                canvasControl.UpdateScrolling();
                            }
                        }
                    }
                    else
                    {
                        // With a projection, both bars are refreshed, since the view axes need not
                        // line up with world axes.
                        canvasControl.UpdateScrolling();
                    }
                }
            }
            finally
            {
                canvasControl.updatingViewPoint = false;
            }

            double dx;
            double dy;
            // Movement is measured in view pixels; without a projection, the world delta is
            // multiplied by the zoom, so a world move of 0.04 at zoom 2 is 0.08 pixels.
            if (!canvasControl.IsProjected())
            {
                double zoom = canvasControl.Zoom;
                dx = Math.Abs(val.X - oldValue.X) * zoom;
                dy = Math.Abs(val.Y - oldValue.Y) * zoom;
            }
            else
            {
                // With a projection, both view points are mapped to view coordinates and their
                // difference is measured there.
                PointD oldPoint = canvasControl.ToViewCoordinates(oldValue);
                PointD point = canvasControl.ToViewCoordinates(val);
                dx = Math.Abs(oldPoint.X - point.X);
                dy = Math.Abs(oldPoint.Y - point.Y);
            }

            // OnViewportMoved runs only for moves over 0.1 pixel on some axis;
            // FireProjectionChanged runs for every change.
            if (dx > 0.1 || dy > 0.1)
            {
                canvasControl.OnViewportMoved();
            }

            canvasControl.FireProjectionChanged();
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public SizeD InnerSize
        {
            get
            {
                // Size in view pixels of the background canvas, or of the control before the
                // canvas exists.
                return new SizeD(GetViewportWidth(), GetViewportHeight());
            }
        }

        protected internal virtual void RaisePropertyChanged([NotNull] PropertyChangedEventArgs eventArgs)
        {
            // Nothing is raised while propertyChangedSuppressed is set.
            if (PropertyChanged != null && !propertyChangedSuppressed)
            {
                PropertyChanged(this, eventArgs);
            }
        }

        [Category("Appearance")]
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        [Description("Shows the currently visible viewing region.")]
        public RectD Viewport
        {
            get
            {
                // World bounding box of the visible view at the current zoom; unlike the viewport
                // field, it leaves out content outside the view.
                double width = GetViewportWidth();
                double height = GetViewportHeight();
                return RectD.Empty + ToWorldCoordinates(new PointD(0.0, 0.0)) + ToWorldCoordinates(new PointD(width, 0.0)) +
                       ToWorldCoordinates(new PointD(width, height)) + ToWorldCoordinates(new PointD(0.0, height));
            }
        }

        void UpdateViewport()
        {
            PointD topLeft = ToWorldCoordinates(new PointD(0.0, 0.0));
            double x = topLeft.X;
            double y = topLeft.Y;
            // ViewportWidth and ViewportHeight are stored in world units, as view size divided by
            // Zoom.
            double width = ((backgroundCanvas != null) ? GetViewportWidth() : base.ActualWidth) / Zoom;
            double height = ((backgroundCanvas != null) ? GetViewportHeight() : base.ActualHeight) / Zoom;
            ViewportWidth = width;
            ViewportHeight = height;
            RectD contentRect = ContentRect;
            // With a projection, the view origin and the content bounds are put into projected
            // space; when GetProjectedBounds returns Empty, the four corners of ContentRect are
            // projected and combined instead.
            if (IsProjected())
            {
                PointD projected = Project(topLeft);
                x = projected.X;
                y = projected.Y;
                contentRect = GetProjectedBounds(default(InsetsD), false);
                if (contentRect == RectD.Empty)
                {
                    contentRect += Project(ContentRect.TopLeft);
                    contentRect += Project(ContentRect.TopRight);
                    contentRect += Project(ContentRect.BottomLeft);
                    contentRect += Project(ContentRect.BottomRight);
                }
            }

            // The extent is the union of the visible area and the content. A visible X range of 0
            // to 400 and content from 100 to 900 give an extent from 0 with a width of 900.
            double minX = Math.Min(x, contentRect.X);
            double minY = Math.Min(y, contentRect.Y);
            double maxX = Math.Max(x + width, contentRect.X + contentRect.Width);
            double maxY = Math.Max(y + height, contentRect.Y + contentRect.Height);
            viewport = new RectD(minX, minY, maxX - minX, maxY - minY);
        }

        void UpdateScrolling()
        {
            UpdateHorizontalScrollBar();
            UpdateVerticalScrollBar();
        }

        void UpdateVerticalScrollBar()
        {
            // While suppressed, the bar keeps its current state.
            if (suppressVerticalScrolling)
            {
                return;
            }

            double zoom = Zoom;
            ScrollBarVisibility policy = VerticalScrollBarPolicy;
            double height = GetViewportHeight();
            // Visible height in world units and its share of the extent; maximum is the top offset
            // at which the bottom of the view reaches the bottom of the extent.
            double visibleHeight = height / zoom;
            double ratio = visibleHeight / viewport.Height;
            double minimum = viewport.Y;
            double maximum = viewport.Y + viewport.Height - visibleHeight;
            double range = maximum - minimum;
            if (policy != ScrollBarVisibility.Hidden)
            {
                // The bar is shown with a range only when more than one view pixel is hidden. With
                // a height of 600 at zoom 1 and an extent of 650, about 46 pixels are hidden, so
                // it shows with a range of 50; an extent of 600.5 hides only half a pixel.
                if (range > 0.0 && visibleHeight > 0.0 && height > 0.0 && (1.0 - ratio) * height > 1.0)
                {
                    MinimumVerticalOffset = minimum;
                    MaximumVerticalOffset = maximum;
                    // A small step is 5 view pixels converted to world units, and a large step is
                    // 90 percent of the visible height.
                    SmallVerticalChange  = 5.0 / zoom;
                    LargeVerticalChange  = visibleHeight * 0.9;
                    ViewportHeight = visibleHeight;
                    // The offset uses the projected ViewPoint because the extent is stored in
                    // projected space when a projection is active.
                    VerticalOffset = Project(ViewPoint).Y;
                    ComputedVerticalScrollBarVisibility = Visibility.Visible;
                    return;
                }

                // The Visible policy keeps the bar shown even with nothing to scroll, leaving its
                // range values unchanged.
                if (policy == ScrollBarVisibility.Visible)
                {
                    ComputedVerticalScrollBarVisibility = Visibility.Visible;
                    return;
                }

                ComputedVerticalScrollBarVisibility = Visibility.Collapsed;
                return;
            }

            // The Hidden policy always collapses the bar.
            ComputedVerticalScrollBarVisibility = Visibility.Collapsed;
        }

        void UpdateHorizontalScrollBar()
        {
            // Horizontal counterpart of UpdateVerticalScrollBar, with the same checks, step sizes
            // and policy handling.
            if (suppressHorizontalScrolling)
            {
                return;
            }

            double zoom = Zoom;
            double width = GetViewportWidth();
            ScrollBarVisibility policy = HorizontalScrollBarPolicy;
            double visibleWidth = width / zoom;
            double ratio = visibleWidth / viewport.Width;
            double minimum = viewport.X;
            double maximum = viewport.X + viewport.Width - visibleWidth;
            double range = maximum - minimum;
            if (policy != ScrollBarVisibility.Hidden)
            {
                // The same one-pixel rule applies: the bar gets a range only when more than one
                // pixel of width is hidden.
                if (range > 0.0 && visibleWidth > 0.0 && width > 0.0 && (1.0 - ratio) * width > 1.0)
                {
                    MinimumHorizontalOffset = minimum;
                    MaximumHorizontalOffset = maximum;
                    SmallHorizontalChange = 5.0 / zoom;
                    LargeHorizontalChange = visibleWidth * 0.9;
                    ViewportWidth = visibleWidth;
                    HorizontalOffset = Project(ViewPoint).X;
                    ComputedHorizontalScrollBarVisibility = Visibility.Visible;
                    return;
                }

                if (policy == ScrollBarVisibility.Visible)
                {
                    ComputedHorizontalScrollBarVisibility = Visibility.Visible;
                    return;
                }

                ComputedHorizontalScrollBarVisibility = Visibility.Collapsed;
                return;
            }

            ComputedHorizontalScrollBarVisibility = Visibility.Collapsed;
        }

        internal double GetViewportWidth()
        {
            // Before the background canvas exists, the control's own width is used, so early calls
            // still get a size.
            if (backgroundCanvas == null)
            {
                return base.ActualWidth;
            }

            return backgroundCanvas.ActualWidth;
        }

        internal double GetViewportHeight()
        {
            // Height uses the same fallback to the control's own size before the background canvas
            // exists.
            if (backgroundCanvas == null)
            {
                return base.ActualHeight;
            }

            return backgroundCanvas.ActualHeight;
        }
    }
}
