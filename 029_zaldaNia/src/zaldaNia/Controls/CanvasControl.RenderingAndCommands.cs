/*
 * Wires routed print, zoom and navigation commands to a canvas control, fits rectangles into its
 * viewport, and drives its redraw cycle and its lazily created groups. Zoom commands pass a new
 * view point and zoom through CenterAt, ZoomAt or ZoomToRect, which hand the result to JxiE (hVSR
 * or cVSM). ZoomToRect uses ComputeFit and ComputeScrollBarDelta to size the fitted view.
 * Invalidate sets the shared dirty flag vxiu and then requests either a render or an arrange pass,
 * depending on a cached resource lookup. The matching override, OnRender or ArrangeOverride, calls
 * UpdateVisual, which clears the flag, builds a WVBJ context, lets PrepareRenderContext handlers
 * see it and passes it to DxiW.iVby. Event accessors without WPF routing store handlers in fields
 * through a compare-and-swap loop.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Security;
using System.Threading;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using zaldaNia.Geometry;
using zxGs;
namespace zaldaNia.Controls {

    public partial class CanvasControl : Control, VxaX {
        /// <summary>
        /// Gate read by OnCanExecutePrintCommand; changing it calls OnPrintCommandsEnabledChanged,
        /// which makes WPF query CanExecute again.
        /// </summary>
        [DefaultValue(true)]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public bool PrintCommandsEnabled {
            get { return (bool)GetValue(PrintCommandsEnabledProperty); }
            set { SetValue(PrintCommandsEnabledProperty, value); }
        }

        /// <summary>
        /// When the sender is not a CanvasControl or printing is disabled, CanExecute stays false
        /// and ContinueRouting with Handled false lets an element further along the route answer
        /// for the command.
        /// </summary>
        private static void OnCanExecutePrintCommand(object sender, CanExecuteRoutedEventArgs args) {
            CanvasControl control = sender as CanvasControl;
            if (control != null && control.PrintCommandsEnabled) {
                args.CanExecute = true;
                args.Handled = true;
            }
            else {
                args.ContinueRouting = true;
                args.Handled = false;
            }
        }

        /// <summary>
        /// Handles the print command.
        /// </summary>
        [SecuritySafeCritical]
        private static void OnExecutedPrint(object sender, ExecutedRoutedEventArgs args) {
            CanvasControl control = sender as CanvasControl;
            if (control != null) {
                control.Print();
                args.Handled = true;
            }
        }

        /// <summary>
        /// When OxIY() returns true, the area printed is the rectangle from mxN5(); otherwise it is
        /// ContentRect. Both calls pass the same remaining arguments.
        /// </summary>
        [SecuritySafeCritical]
        private static void OnExecutedPrintArea(object sender, ExecutedRoutedEventArgs args) {
            CanvasControl control = sender as CanvasControl;
            if (control != null) {
                if (control.OxIY()) {
                    control.Print(control.mxN5(), true, true, null);
                }
                else {
                    control.Print(control.ContentRect, true, true, null);
                }
                args.Handled = true;
            }
        }

        /// <summary>
        /// InvalidateRequerySuggested makes the CommandManager re-run CanExecute handlers, so
        /// command sources bound to print commands update their enabled state.
        /// </summary>
        private static void OnPrintCommandsEnabledChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args) {
            CommandManager.InvalidateRequerySuggested();
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public bool NavigationCommandsEnabled {
            get { return (bool)GetValue(NavigationCommandsEnabledProperty); }
            set { SetValue(NavigationCommandsEnabledProperty, value); }
        }

        private static void OnNavigationCommandsEnabledChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args) {
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Same pattern as the print gate, but reads NavigationCommandsEnabled.
        /// </summary>
        private static void OnCanExecuteNavigationCommand(object sender, CanExecuteRoutedEventArgs args) {
            CanvasControl control = sender as CanvasControl;
            if (control != null && control.NavigationCommandsEnabled) {
                args.CanExecute = true;
                args.Handled = true;
            }
            else {
                args.ContinueRouting = true;
                args.Handled = false;
            }
        }

        /// <summary>
        /// Handles the increase zoom command.
        /// </summary>
        private static void OnExecutedIncreaseZoom(object sender, ExecutedRoutedEventArgs args) {
            CanvasControl control = sender as CanvasControl;
            if (control != null) {
                double newZoom = control.Zoom;
                // Any IConvertible parameter, including a string parsed with the invariant
                // culture, is used as a multiplicative factor: Zoom 2 with parameter "1.5" gives
                // 3. Without one the step is 1.2, so Zoom 1 becomes 1.2. A PointD parameter only
                // reaches the default step when it is not IConvertible itself, and then it also
                // serves as the zoom anchor.
                IConvertible factor = args.Parameter as IConvertible;
                if (factor != null) {
                    newZoom *= factor.ToDouble(CultureInfo.InvariantCulture);
                } else {
                    newZoom *= 1.2; //do some default zoom in a step
                }
                // Animation applies only when the vV0I.Zoom flag is set in
                // AnimatedViewportChanges.
                bool animated = (control.AnimatedViewportChanges & vV0I.Zoom) != 0;
                if (args.Parameter is PointD) {
                    control.ZoomAt((PointD)args.Parameter, newZoom, vV0I.Zoom, animated);
                }
                else {
                    control.ZoomAtCenter(newZoom, vV0I.Zoom, animated);
                }
                args.Handled = true;
            }
        }

        /// <summary>
        /// The parameter's type selects the action. A PointD or Point centers the view without
        /// changing zoom. A RectD or Rect is fitted. A VxaX that resolves an Lx1I is shown. Any
        /// other IConvertible sets an absolute zoom. IConvertible is tested last because many
        /// types, strings among them, implement it.
        /// </summary>
        private static void OnExecutedZoom(object sender, ExecutedRoutedEventArgs args) {
            CanvasControl control = sender as CanvasControl;
            if (control != null) {
                bool animated = (control.AnimatedViewportChanges & vV0I.Zoom) != 0;

                if (args.Parameter is PointD) {
                    control.CenterAt((PointD)args.Parameter, vV0I.Zoom, animated);
                }
                else if (args.Parameter is Point) {
                    // A WPF Point is converted to PointD through the explicit cast before
                    // centering.
                    control.CenterAt((PointD)(Point)args.Parameter, vV0I.Zoom, animated);
                }
                else if (args.Parameter is RectD) {
                    control.ZoomToRect((RectD)args.Parameter, vV0I.Zoom, animated);
                }
                else if (args.Parameter is Rect) {
                    control.ZoomToRect((RectD)(Rect)args.Parameter, vV0I.Zoom, animated); 
                }
                else if ((args.Parameter is VxaX) &&
                    (PxaH.TxaJ<Lx1I>((VxaX)args.Parameter) != null)) {
                    // The bounds come from the Lx1I found on the parameter. uxIG turns them into a
                    // required size, which is then compared with InnerSize.
                    RectD bounds = PxaH.ixa1<Lx1I>((VxaX)args.Parameter).GetBounds(control.CanvasContext);
                    var requiredSize = control.uxIG(bounds);
                    var availableSize = control.InnerSize;
                    // If the required size fits into InnerSize on both axes, the view centers on
                    // the bounds at zoom 1. Otherwise ZoomToRect fits them, with animation passed
                    // as true regardless of the animated flag.
                    if (availableSize.Width >= requiredSize.Width && availableSize.Height >= requiredSize.Height) {
                        // The bounds' center is passed through d at zoom 1 and moved back by half
                        // of nxUF() and HxUh(); CxNy then maps that corner to the view point
                        // handed to hVSR.
                        var topLeft = control.d(bounds.Center, null, 1) - new PointD(control.nxUF() / 2, control.HxUh() / 2);
                        var viewPoint = control.CxNy(topLeft, null, 1);
                        control.JxiE.hVSR(viewPoint, 1, vV0I.Zoom, animated, true);
                    }
                    else {
                        control.ZoomToRect(bounds, vV0I.Zoom, true);
                    }
                }
                else if (args.Parameter is IConvertible) {
                    control.ZoomAtCenter(((IConvertible)args.Parameter).ToDouble(CultureInfo.InvariantCulture), vV0I.Zoom, animated);
                }
                else {
                    // Returning early leaves Handled false, so an unsupported parameter lets the
                    // command keep routing.
                    return;
                }
                args.Handled = true;
            }
        }

        /// <summary>
        /// The current viewport is ViewPoint extended by InnerSize / Zoom; for example, 800×600 at
        /// zoom 2 covers 400×300 units. It is passed through oxIf.Q06p, and d0lO is called only
        /// when the limited result differs.
        /// </summary>
        public virtual void ApplyViewportLimits() {
            RectD viewport = new RectD(this.ViewPoint, this.InnerSize / this.Zoom);
            RectD limitedViewport = oxIf.Q06p(this, viewport, true);
            if (limitedViewport != viewport) {
                this.d0lO(limitedViewport);
            }
        }

        /// <summary>
        /// ViewPoint moves by the same delta that takes Center to the location, and Zoom is kept.
        /// With Center (100,100) and location (150,80), ViewPoint moves by (50,-20).
        /// </summary>
        internal void CenterAt(PointD location, vV0I scope, bool animated = false) {
            var delta = location - this.Center;
            PointD viewPoint = this.ViewPoint + delta;
            this.JxiE.hVSR(viewPoint, Zoom, scope, animated, true);
        }

        internal void ZoomAtCenter(double newZoom, vV0I scope, bool animated = false) {
            ZoomAt(Center, newZoom, scope, animated);
        }

        /// <summary>
        /// newZoom is first passed through gxUi. If the result equals the current Zoom, for example
        /// when the zoom is already at a bound gxUi enforces, nothing is sent to JxiE. Otherwise
        /// ExNo converts the anchor and cVSM receives the ratio; going from zoom 2 to 3 passes 1.5.
        /// </summary>
        internal void ZoomAt(PointD location, double newZoom, vV0I scope, bool animated = false) {
            newZoom = (double)gxUi(this, newZoom);
            if (newZoom != Zoom) {
                PointD viewLocation = this.ExNo(location);
                this.JxiE.cVSM(viewLocation, (newZoom / Zoom), animated, scope);
            }
        }

        internal void ZoomToRect(RectD rect, vV0I scope, bool animated = false) {
            // The fitting path runs only when OxIY() is false and InnerSize has a non-zero width
            // and height. Any other case falls through to the FxN2 branch, which does not read
            // InnerSize.
            if (!this.OxIY() && this.InnerSize.Width != 0 && this.InnerSize.Height != 0) {
                double newZoom;
                RectD fittedViewport;
                PointD viewPoint;
                SizeD size = this.InnerSize;
                //First, try to fit into the ContentRect (smaller than ViewportRect by ContentMargins).
                CanvasControl.ComputeFit(this, rect, size, this.ContentMargins, true, out newZoom, out fittedViewport, out viewPoint);

                //Optionally, increase the size to try to accomodate the scrollbars.
                var scrollBarDelta = CanvasControl.ComputeScrollBarDelta(this, fittedViewport);
                // One retry only: the size is adjusted once by the scrollbar delta and fitted
                // again; the second fit is not checked against scrollbars.
                if (scrollBarDelta.X != 0 || scrollBarDelta.Y != 0) {
                    //Note: we are only approximating here. We could instead iterate
                    //until DeltaSize reaches (0,0) but that might not be desirable for
                    //performance reasons.
                    size = new SizeD(size.Width + scrollBarDelta.X, size.Height + scrollBarDelta.Y);
                    CanvasControl.ComputeFit(this, rect, size, ContentMargins, true, out newZoom, out fittedViewport, out viewPoint);
                }

                this.JxiE.hVSR(viewPoint, newZoom, scope, animated, false);
            }
            else {
                double newZoom;
                PointD center;
                PointD topLeft;
                // FxN2 derives a center and zoom from the rectangle and ContentMargins. The view
                // point is then found the same way as in OnExecutedZoom, but using the new zoom
                // instead of 1.
                CanvasControl.FxN2(rect, this.ContentMargins, out center, out newZoom);
                topLeft = this.d(center, null, newZoom) - new PointD(this.nxUF() / 2, this.HxUh() / 2);
                this.JxiE.hVSR(CxNy(topLeft, null, newZoom), newZoom, scope, animated, false);
            }
        }

        /// <summary>
        /// Scales the rectangle into the size minus margins. Without alwaysFit it scales only when
        /// the rectangle exceeds that inner area, and otherwise keeps scale 1. The inner extent is
        /// clamped to at least 1 so that margins wider than the size cannot yield a zero or
        /// negative extent.
        /// </summary>
        internal static void ComputeFit(CanvasControl control, RectD rect, SizeD size, InsetsD margins, bool alwaysFit, out double zoom, out RectD viewport, out PointD viewPoint) {
            SizeD rectSize = rect.Size;
            double width = size.Width;
            double height = size.Height;
            double rectWidth = rect.Width;
            double rectHeight = rect.Height;

            double scale = 1;
            double innerWidth = Math.Max(1, width - margins.HorizontalInsets);
            double innerHeight = Math.Max(1, height - margins.VerticalInsets);
            if (alwaysFit || innerWidth < rectSize.Width || innerHeight < rectSize.Height) {
                scale = Math.Min(innerWidth / rectWidth, innerHeight / rectHeight);
            }
            // The corner is placed so that the rectangle's middle lands in the middle of the inner
            // area, shifted by the left and top margins. Example: size 800×600, margins 10 on each
            // side, rect (0,0,390,290). The inner area is 780×580 and scale is min(2,2)=2, so
            // topLeft is (195-195-5, 145-145-5) = (-5,-5) and the fitted rect is 400×300.
            PointD topLeft = new PointD(rect.X + (rectWidth / 2) - (innerWidth / 2) / scale - (margins.Left / scale),
                rect.Y + (rectHeight / 2) - (innerHeight / 2) / scale - (margins.Top/scale));
            RectD fittedRect = new RectD(topLeft, new SizeD(width / scale, height / scale));
            viewport = control.oxIf.Q06p(control, fittedRect, true);
            // Zoom is recomputed from the viewport after oxIf.Q06p has limited it. If the limits
            // enlarge the viewport, zoom drops. Math.Min keeps all of the viewport visible; the
            // 400×300 example yields zoom 2.
            zoom = Math.Min(width / viewport.Width, height / viewport.Height);
            viewPoint = viewport.TopLeft;
        }

        /// <summary>
        /// Returns how much the available size changes once scrollbars appear or vanish. A negative
        /// component means a bar will appear and take space, and a positive one means a visible bar
        /// will go away. X is the change in width from the vertical bar and Y the change in height
        /// from the horizontal bar.
        /// </summary>
        internal static PointD ComputeScrollBarDelta(CanvasControl control, RectD viewport) {
            const double initialDeltaX = 0;
            const double initialDeltaY = 0;
            RectD bounds = control.OxIY() ? control.vxIK(default(InsetsD), false) : control.ContentRect;
            // On each axis a bar is needed when the viewport does not reach bounds.X (or Y) or its
            // QxrF (or kxrY) falls below that of bounds.
            bool horizontalNeeded = viewport.X > bounds.X || viewport.QxrF < bounds.QxrF;
            bool horizontalVisible = (control.ComputedHorizontalScrollBarVisibility == Visibility.Visible);
            bool verticalNeeded = viewport.Y > bounds.Y || viewport.kxrY < bounds.kxrY;
            bool verticalVisible = (control.ComputedVerticalScrollBarVisibility == Visibility.Visible);

            // A horizontal bar that is about to appear takes height. The vertical test is
            // therefore repeated with the viewport reduced by HorizontalScrollBarHeight; the next
            // check does the same for width.
            if (horizontalNeeded && !horizontalVisible && !verticalNeeded) {
                verticalNeeded |= viewport.kxrY - SystemParameters.HorizontalScrollBarHeight < bounds.kxrY;
            }
            if (verticalNeeded && !verticalVisible && !horizontalNeeded) {
                horizontalNeeded |= viewport.QxrF - SystemParameters.VerticalScrollBarWidth < bounds.QxrF;
            }
            // A visible horizontal bar that is no longer needed gives back its height. The
            // vertical test is redone with that height added, which can clear verticalNeeded; the
            // next check does the same for width.
            if (!horizontalNeeded & horizontalVisible & verticalNeeded) {
                verticalNeeded = viewport.Y > bounds.Y || viewport.kxrY + SystemParameters.HorizontalScrollBarHeight < bounds.kxrY;
            }
            if (!verticalNeeded & verticalVisible & horizontalNeeded) {
                horizontalNeeded = viewport.X > bounds.X || viewport.QxrF + SystemParameters.VerticalScrollBarWidth < bounds.QxrF;
            }
            double deltaX = initialDeltaX;
            double deltaY = initialDeltaY;
            // For example, with a 17-unit bar height, a horizontal bar that must appear gives
            // deltaY = -17, and one that must vanish gives +17.
            if (horizontalNeeded & !horizontalVisible) {
                deltaY = -SystemParameters.HorizontalScrollBarHeight;
            } else if (!horizontalNeeded & horizontalVisible) {
                deltaY = SystemParameters.HorizontalScrollBarHeight;
            }
            if (verticalNeeded & !verticalVisible) {
                deltaX = -SystemParameters.VerticalScrollBarWidth;
            } 
            if(!verticalNeeded & verticalVisible) {
                deltaX = SystemParameters.VerticalScrollBarWidth;
            }
            // With a Disabled or Hidden policy no bar takes space on that axis, so its delta is
            // zeroed whatever the needs computed above.
            if(control.VerticalScrollBarPolicy == ScrollBarVisibility.Disabled ||
                control.VerticalScrollBarPolicy == ScrollBarVisibility.Hidden) {
                deltaX = 0;
            }
            if (control.HorizontalScrollBarPolicy == ScrollBarVisibility.Disabled ||
                control.HorizontalScrollBarPolicy == ScrollBarVisibility.Hidden) {
                deltaY = 0;
            }
            return new PointD(deltaX, deltaY);
        }

        /// <summary>
        /// Mirrors the increase handler, but the factor divides: Zoom 3 with "1.5" gives 2, and the
        /// default step takes 1.2 to 1.
        /// </summary>
        private static void OnExecutedDecreaseZoom(object sender, ExecutedRoutedEventArgs args) {
            CanvasControl control = sender as CanvasControl;
            if (control != null) {
                double newZoom = control.Zoom;
                IConvertible factor = args.Parameter as IConvertible;
                if (factor != null) {
                    newZoom /= factor.ToDouble(CultureInfo.InvariantCulture);
                } else {
                    newZoom /= 1.2;
                }
                bool animated = (control.AnimatedViewportChanges & vV0I.Zoom) != 0;
                if (args.Parameter is PointD) {
                    control.ZoomAt((PointD)args.Parameter, newZoom, vV0I.Zoom, animated);
                }
                else {
                    control.ZoomAtCenter(newZoom, vV0I.Zoom, animated);
                }
                args.Handled = true;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Fxfb]
        public oxTN Editability {
            get { return Ox6d; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Fxfb]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public rxOl CanvasContext {
            get { return oxiP; }
        }

        /// <summary>
        /// Specifies the center point for this CanvasControl.
        /// </summary>
        [Description("Specifies the center point for this CanvasControl.")]
        [Category("Appearance")]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PointD Center {
            // The getter derives Center from Viewport. The setter shifts ViewPoint by the delta
            // and calls Invalidate directly, without going through JxiE, and leaves Zoom
            // unchanged.
            get { return Viewport.Center; }
            set {
                var delta = value - Center;
                ViewPoint = ViewPoint + delta;
                Invalidate();
            }
        }

        /// <summary>
        /// Whether to automatically scroll the view contents if the mouse is dragged
        /// outside of the canvas. 
        /// </summary>
        [DefaultValue(true)]
        [Description("Whether to automatically scroll the view contents if the mouse is dragged outside of the canvas.")]
        [Category("Behavior")]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public bool AutoDrag {
            get { return (bool)GetValue(AutoDragProperty); }
            set { SetValue(AutoDragProperty, value); }
        }

        /// <summary>
        /// When AutoDrag turns false and cx6y exists, cx6y.i() is called before AutoDragChanged is
        /// raised.
        /// </summary>
        private static void AutoDragPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args) {
            CanvasControl control = (CanvasControl)sender;
            if (!((bool)args.NewValue) && control.cx6y != null) {
                control.cx6y.i();
            }
            control.OnAutoDragChanged(args);
        }
        /// <summary>
        /// Raised when the <see cref="P:zaldaNia.Controls.CanvasControl.AutoDrag">AutoDrag</see>
        /// property value changes.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public event DependencyPropertyChangedEventHandler AutoDragChanged {
            // Lock-free update: the combined delegate is stored only if jxin still holds the value
            // read. If another thread changed it in between, the loop retries with the newer
            // value. The same loop guards the other event fields in this file.
            add {
                DependencyPropertyChangedEventHandler current = jxin;
                DependencyPropertyChangedEventHandler previous;
                do {
                    previous = current;
                    DependencyPropertyChangedEventHandler combined = (DependencyPropertyChangedEventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref jxin, combined, previous);
                }
                while ((object)current != previous);
            }
            remove {
                DependencyPropertyChangedEventHandler current = jxin;
                DependencyPropertyChangedEventHandler previous;
                do {
                    previous = current;
                    DependencyPropertyChangedEventHandler remaining = (DependencyPropertyChangedEventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref jxin, remaining, previous);
                }
                while ((object)current != previous);
            }
        }

        /// <summary>
        /// Invokes the delegates stored in jxin with this control as sender; with no subscribers
        /// nothing is raised.
        /// </summary>
        protected virtual void OnAutoDragChanged([Fxfb] DependencyPropertyChangedEventArgs eventArgs) {
            if (jxin != null) {
                jxin(this, eventArgs);
            }
        }
        public TVeu GetAssociatedObject() {
            return LxiF;
        }

        public void SetAssociatedObject(TVeu value) {
            LxiF = value;
        }

        /// <summary>
        /// Clearing axih makes UsesLegacyRenderingBehavior look up its resource again, because
        /// TryFindResource results depend on where the control sits in the tree.
        /// </summary>
        protected override void OnVisualParentChanged(DependencyObject oldParent) {
            base.OnVisualParentChanged(oldParent);
            axih = null;
        }

        private bool UsesLegacyRenderingBehavior() {
            if (!this.axih.HasValue) {
                string behavior = base.TryFindResource("zaldaNia.Controls.CanvasControl.RenderingBehavior") as string;
                this.axih = new bool?(behavior == "3.1.0.0");
            }
            return this.axih.GetValueOrDefault(false);
        }
        /// <summary>
        /// Returns 3200 or 3201 for the two matching resource strings and 3500 for anything else.
        /// Only a match is cached in XxiY, so any other value means the resource is looked up again
        /// on each call.
        /// </summary>
        internal Int32 GetExportBehavior() {
            if (!this.XxiY.HasValue) {
                string behavior = base.TryFindResource("zaldaNia.Controls.CanvasControl.ExportBehavior") as string;
                if (behavior != "3.2.0.0")
                {
                    if (behavior == "3.2.0.1")
                    {
                        this.XxiY = new Int32?(3201);
                    }
                }
                else
                {
                    this.XxiY = new Int32?(3200);
                }
            }
            return this.XxiY ?? 3500;
        }

        /// <summary>
        /// Indicates whether the 3.4 (true) or earlier (false) key repeat mode should be used. 
        /// </summary>
        internal bool UsesCurrentKeyRepeatBehavior() {
            // The result is true only when the resource is the string "3.4"; the answer is cached
            // in rxit until axih-style resets, and no code here clears it.
            if (!this.rxit.HasValue) {
                string behavior = base.TryFindResource("zaldaNia.Controls.CanvasControl.KeyRepeatBehavior") as string;
                this.rxit = new bool?(behavior == "3.4");
            }
            return this.rxit.GetValueOrDefault(false);
        }

        /// <summary>
        /// Calls <see cref="M:zaldaNia.Controls.CanvasControl.UpdateVisual">UpdateVisual</see>
        /// if the control is in a dirty state before rendering it.
        /// </summary>
        protected override void OnRender([Fxfb] DrawingContext context) {
            // Only the legacy mode redraws from OnRender, and only while vxiu is set; the other
            // mode does this in ArrangeOverride.
            base.OnRender(context);
            if (UsesLegacyRenderingBehavior() && vxiu) {
                UpdateVisual();
            }
        }

        /// <summary>
        /// Marks the display as dirty and invalidates it so that
        /// <see cref="M:zaldaNia.Controls.CanvasControl.UpdateVisual">UpdateVisual</see> will be called.
        /// </summary>
        /// <seealso cref="M:zaldaNia.Controls.CanvasControl.UpdateVisual">UpdateVisual</seealso>
        public void Invalidate() {
            // Sets the dirty flag while holding a lock on this control. The legacy mode then
            // requests a render pass (OnRender), while the other mode requests an arrange pass
            // (ArrangeOverride), so a single path reacts to the flag.
            lock (this) {
                vxiu = true;
            }
            if (UsesLegacyRenderingBehavior()) {
                InvalidateVisual();
            } else {
                base.InvalidateArrange();
            }
        }

        protected override Size ArrangeOverride(Size arrangeBounds) {
            // Counterpart of OnRender for the non-legacy mode: updating here happens before the
            // base arrange runs.
            if (!UsesLegacyRenderingBehavior() && vxiu) {
                UpdateVisual();
            }
            return base.ArrangeOverride(arrangeBounds);
        }

        /// <summary>
        /// Causes the visual to be updated.
        /// </summary>
        public virtual void UpdateVisual() {
            // Nothing happens while cx6y is missing or not Visible. vxiu then stays set, so a
            // later render or arrange pass tries again.
            if (cx6y != null && cx6y.Visibility == Visibility.Visible) {
                // The flag is cleared before any handler runs, so an Invalidate called from
                // UpdatingVisual or PrepareRenderContext handlers marks the control dirty again
                // instead of being lost.
                vxiu = false;
                RaiseUpdatingVisualEvent();
                

                Jx6j.IgiS(ViewPoint, Zoom, Projection);

                Transform renderTransform = Jx6j.a();
                Transform viewTransform = Jx6j.c();
                // The inverse of the view transform is computed once here. It is passed with both
                // transforms, Zoom and the current Viewport into the WVBJ context.
                Transform inverseViewTransform = (Transform)viewTransform.Inverse;

                WVBJ context = new WVBJ(this, renderTransform, viewTransform, inverseViewTransform, this.Projection, Zoom, Viewport, null);
                // DxiW.iVby receives args.Context as it stands after the PrepareRenderContext
                // handlers have run, not the local context variable.
                Dgij args = new Dgij(PrepareRenderContextEvent, this, context);
                OnPrepareRenderContext(args);
                bool treeChanged = DxiW.iVby(args.Context);
                OnUpdatedVisual();
                // When iVby reports a change, the automation peer's child cache is reset so UI
                // Automation rebuilds its child list.
                if (treeChanged) {
                    AutomationPeer peer = UIElementAutomationPeer.FromElement(this);
                    if (peer != null)
                        peer.ResetChildrenCache();
                }
            }
        }

        protected virtual void OnPrepareRenderContext([Fxfb] Dgij args) {
            RaiseEvent(args);
        }

        /// <summary>
        /// Creates a new render context for the current view point and zoom
        /// with an unbounded clip.
        /// </summary>
        [Fxfb]
        public virtual BxAn CreateRenderContext() {
            // Unlike UpdateVisual, this context is built from lxIS(ViewPoint) and lxI0() rather
            // than from Jx6j. It is given a clone of Projection's current value and RectD.Infinite
            // as the clip, so no viewport bounds apply.
            Transform worldTransform = lxIS(ViewPoint);
            Transform viewTransform = lxI0();

            Transform inverseWorldTransform = (Transform)worldTransform.Inverse;
            Transform inverseViewTransform = (Transform)viewTransform.Inverse;

            return new WVBJ(this, inverseWorldTransform, viewTransform, inverseViewTransform, this.Projection.CloneCurrentValue(), Zoom, RectD.Infinite, null);
        }

        protected virtual void OnUpdatedVisual() {
            RaiseEvent(new RoutedEventArgs(UpdatedVisualEvent, this));
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public event RoutedEventHandler UpdatedVisual {
            add { AddHandler(UpdatedVisualEvent, value); }
            remove { RemoveHandler(UpdatedVisualEvent, value); }
        }

        protected virtual void RaiseUpdatingVisualEvent() {
            RaiseEvent(new RoutedEventArgs(UpdatingVisualEvent, this));
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public event RoutedEventHandler UpdatingVisual {
            add { AddHandler(UpdatingVisualEvent, value); }
            remove { RemoveHandler(UpdatingVisualEvent, value); }
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public event EventHandler<Dgij> PrepareRenderContext {
            add { AddHandler(PrepareRenderContextEvent, value); }
            remove { RemoveHandler(PrepareRenderContextEvent, value); }
        }

        [Fxfb]
        public IEnumerable<DV0m> GetCanvasObjects([CanBeNull] uVeZ root = null) {
            if (root == null) {
                root = RootGroup;
            }
            return uxIz.p39x(root);
        }

        [Fxfb]
        public IEnumerable<DV0m> HitElementsAt(PointD location, [CanBeNull] uVeZ root = null, [CanBeNull] Predicate<DV0m> filter = null) {
            if (root == null) {
                root = RootGroup;
            }
            return HitElementsAt(InputModeContext, location, root, filter);
        }

        [Fxfb]
        public IEnumerable<DV0m> HitElementsAt([Fxfb] ex9E context, PointD location, [CanBeNull] uVeZ root = null, [CanBeNull] Predicate<DV0m> filter = null) {
            if (root == null) {
                root = RootGroup;
            }
            // A null filter is passed on unchanged to DxiW.lVbl together with the location,
            // context and root.
            return DxiW.lVbl(location, context, root, filter);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Fxfb]
        public uVeZ RootGroup {
            get {
                return uxIz.c();
            }
        }

        [Fxfb]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public uVeZ ContentGroup {
            // Lazy creation: inside the call, wxiz is assigned before OnContentGroupChanged runs,
            // so handlers see the new group with null as the old one. In the setter, the first
            // argument is read before the assignment, so the old group is passed and the field
            // already holds the new one.
            get {
                if (wxiz == null) {
                    OnContentGroupChanged(null, wxiz = CreateContentGroup());
                }
                return wxiz;
            }
            set {
                if (wxiz != value) {
                    OnContentGroupChanged(wxiz, wxiz = value);
                }
            }
        }

        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public event PropertyChangedEventHandler ContentGroupChanged {
            add {
                PropertyChangedEventHandler current = Qx6W;
                PropertyChangedEventHandler previous;
                do {
                    previous = current;
                    PropertyChangedEventHandler combined = (PropertyChangedEventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref Qx6W, combined, previous);
                }
                while ((object)current != previous);
            }
            remove {
                PropertyChangedEventHandler current = Qx6W;
                PropertyChangedEventHandler previous;
                do {
                    previous = current;
                    PropertyChangedEventHandler remaining = (PropertyChangedEventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref Qx6W, remaining, previous);
                }
                while ((object)current != previous);
            }
        }

        /// <summary>
        /// Raises ContentGroupChanged with the property name "ContentGroup"; with no subscribers
        /// nothing is raised.
        /// </summary>
        protected virtual void OnContentGroupChanged([CanBeNull] uVeZ oldContentGroup, [Fxfb] uVeZ newContentGroup) {
            if (Qx6W != null) {
                Qx6W(this, new PropertyChangedEventArgs("ContentGroup"));
            }
        }

        /// <summary>
        /// Creates the content group. As a default implementation this method adds
        /// a new group to the root group.
        /// </summary>
        /// <returns>The group just created</returns>
        [Fxfb]
        protected virtual uVeZ CreateContentGroup() {
            // A subclass can supply a different group. The default adds a child group to
            // RootGroup, so the first read of ContentGroup also changes RootGroup.
            return RootGroup.AddGroup();
        }

        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [Fxfb]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public uVeZ HighlightGroup {
            // Same lazy and change pattern as ContentGroup, with P0lG() creating the first group
            // and OnHighlightGroupChanged receiving old and new.
            get {
                if (Mx6P == null) {
                    OnHighlightGroupChanged(null, Mx6P = P0lG());
                }
                return Mx6P;
            }
            set {
                if (Mx6P != value) {
                    OnHighlightGroupChanged(Mx6P, Mx6P = value);
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [Fxfb]
        public uVeZ FocusGroup {
            // Same lazy and change pattern, with J0lK() creating the first group and
            // OnFocusGroupChanged raising FocusGroupChanged.
            get {
                if (Vx6E == null) {
                    OnFocusGroupChanged(null, Vx6E = J0lK());
                }
                return Vx6E;
            }
            set {
                if (Vx6E != value) {
                    OnFocusGroupChanged(Vx6E, Vx6E = value);
                }
            }
        }

        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public event PropertyChangedEventHandler FocusGroupChanged {
            add {
                PropertyChangedEventHandler current = ex6c;
                PropertyChangedEventHandler previous;
                do {
                    previous = current;
                    PropertyChangedEventHandler combined = (PropertyChangedEventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref ex6c, combined, previous);
                }
                while ((object)current != previous);
            }
            remove {
                PropertyChangedEventHandler current = ex6c;
                PropertyChangedEventHandler previous;
                do {
                    previous = current;
                    PropertyChangedEventHandler remaining = (PropertyChangedEventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref ex6c, remaining, previous);
                }
                while ((object)current != previous);
            }
        }

        /// <summary>
        /// Raises FocusGroupChanged with the property name "FocusGroup" when any handler is stored
        /// in ex6c.
        /// </summary>
        protected virtual void OnFocusGroupChanged([CanBeNull] uVeZ oldFocusGroup, [Fxfb] uVeZ newFocusGroup) {
            if (ex6c != null) {
                ex6c(this, new PropertyChangedEventArgs("FocusGroup"));
            }
        }

        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public event PropertyChangedEventHandler HighlightGroupChanged {
            add {
                PropertyChangedEventHandler current = Ux6w;
                PropertyChangedEventHandler previous;
                do {
                    previous = current;
                    PropertyChangedEventHandler combined = (PropertyChangedEventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref Ux6w, combined, previous);
                }
                while ((object)current != previous);
            }
            remove {
                PropertyChangedEventHandler current = Ux6w;
                PropertyChangedEventHandler previous;
                do {
                    previous = current;
                    PropertyChangedEventHandler remaining = (PropertyChangedEventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref Ux6w, remaining, previous);
                }
                while ((object)current != previous);
            }
        }

        /// <summary>
        /// Raises HighlightGroupChanged with the property name "HighlightGroup" when any handler is
        /// stored in Ux6w.
        /// </summary>
        protected virtual void OnHighlightGroupChanged([CanBeNull] uVeZ oldHighlightGroup, [Fxfb] uVeZ newHighlightGroup) {
            if (Ux6w != null) {
                Ux6w(this, new PropertyChangedEventArgs("HighlightGroup"));
            }
        }
    }
}
