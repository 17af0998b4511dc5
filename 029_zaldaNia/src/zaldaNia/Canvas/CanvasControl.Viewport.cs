/*
 * Manages the canvas viewport: the world-space view point, the zoom and its coerced bounds, the
 * content bounds behind the scroll bars, and the input-mode and capture settings that are passed
 * on to the content host. A zoom change keeps the world point at the center of the view fixed by
 * recomputing the view point. Every full view point change goes through SetViewPoint, which stores
 * the private viewPoint field before writing ViewPointProperty, so the property-changed callback
 * finds no difference and does not re-enter. After each move, UpdateViewport rebuilds
 * contentBounds before the scroll bars are recomputed from it. Events use lock-free delegate
 * fields, and the touch hooks record the last input event before raising handlers.
 */
namespace zaldaNia.Canvas
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Reflection;
  using System.Windows;
  using System.Windows.Controls;
  using zaldaNia.Support;
  using zaldaNia.Support.Annotations;
  using zaldaNia.Canvas.Geometry.Structs;
  using zaldaNia.Canvas.Input;
  using zaldaNia.Canvas.Model;

  /// <summary>
  /// Default Implementation of ICanvasControl.
  /// </summary>
  public partial class CanvasControl : Control, ILookupSource
  {
    #region InputModes

    /// <exclude/>
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public event TapEventHandler Touch2DLongPressed {
      // Lock-free subscribe: the handler is combined into a snapshot and published with
      // CompareExchange. If another thread replaced the field in between, the returned value
      // differs from the snapshot and the loop retries with that newer value, so a concurrent
      // subscription is not lost.
      add {
        TapEventHandler comparand = this.touch2DLongPressedHandler;
        TapEventHandler previous;
        do {
          previous = comparand;
          TapEventHandler combined = (TapEventHandler)Delegate.Combine(previous, value);
          comparand = System.Threading.Interlocked.CompareExchange(ref this.touch2DLongPressedHandler, combined, previous);
        } while (ReferenceEquals(comparand, previous) == false);
      }
      // Same compare-and-swap retry as add, using Delegate.Remove; removing a handler that was
      // never added leaves the invocation list unchanged.
      remove {
        TapEventHandler comparand = this.touch2DLongPressedHandler;
        TapEventHandler previous;
        do {
          previous = comparand;
          TapEventHandler remaining = (TapEventHandler)Delegate.Remove(previous, value);
          comparand = System.Threading.Interlocked.CompareExchange(ref this.touch2DLongPressedHandler, remaining, previous);
        } while (ReferenceEquals(comparand, previous) == false);
      }
    }

    /// <summary>
    /// Called to notify that a tap occurred over a <see cref="CanvasControl"/>.
    /// </summary>
    /// <param name="e">The <see cref="Touch2DEventArgs"/> containing the event data.</param>
    protected internal virtual void OnTouch2DTapped(Touch2DEventArgs e) {
      // The event is stored before any handler runs, so a handler that inspects the last input
      // event sees this one; the store happens even when no handler is attached.
      this.lastInputEvent = e;
      if (this.touch2DSwiped != null) {
        this.touch2DSwiped(this, e);
      }
    }

    /// <summary>
    /// Called to notify that a touch contact moved over a <see cref="CanvasControl"/>.
    /// </summary>
    /// <param name="e">The <see cref="Touch2DEventArgs"/> containing the event data.</param>
    protected internal virtual void OnTouch2DMoved(Touch2DEventArgs e) {
      // Records the event first, as in the other touch hooks, then raises only if a handler is
      // attached.
      this.lastInputEvent = e;
      if (this.touch2DMoved != null) {
        this.touch2DMoved(this, e);
      }
    }

    /// <summary>
    /// Called to notify that a touch contact was pressed over a <see cref="CanvasControl"/>.
    /// </summary>
    /// <param name="e">The <see cref="Touch2DEventArgs"/> containing the event data.</param>
    protected internal virtual void OnTouch2DPressed(Touch2DEventArgs e) {
      this.lastInputEvent = e;
      if (this.touch2DDownHandler != null) {
        this.touch2DDownHandler(this, e);
      }
    }

    /// <summary>
    /// Called to notify that a touch contact was released over a <see cref="CanvasControl"/>.
    /// </summary>
    /// <param name="e">The <see cref="Touch2DEventArgs"/> containing the event data.</param>
    protected internal virtual void OnTouch2DReleased(Touch2DEventArgs e) {
      this.lastInputEvent = e;
      if (this.touch2DPressed != null) {
        this.touch2DPressed(this, e);
      }
    }

    /// <summary>
    /// Called to notify that a touch contact was canceled over a <see cref="CanvasControl"/>.
    /// </summary>
    /// <param name="e">The <see cref="Touch2DEventArgs"/> containing the event data.</param>
    protected internal virtual void OnTouch2DCanceled(Touch2DEventArgs e) {
      this.lastInputEvent = e;
      if (this.inputRoot != null) {
        this.inputRoot(this, e);
      }
    }

    /// <summary>
    /// Called to notify that a touch contact hovers over a <see cref="CanvasControl"/>.
    /// </summary>
    /// <param name="e">The <see cref="Touch2DEventArgs"/> containing the event data.</param>
    protected internal virtual void OnTouch2DHovered(Touch2DEventArgs e) {
      this.lastInputEvent = e;
      if (this.touch2DHovered != null) {
        this.touch2DHovered(this, e);
      }
    }

    /// <summary>
    /// Called to notify that a swipe occurred over a <see cref="CanvasControl"/>.
    /// </summary>
    /// <param name="e">The <see cref="Touch2DEventArgs"/> containing the event data.</param>
    protected internal virtual void OnTouch2DSwiped(Touch2DEventArgs e) {
      this.lastInputEvent = e;
      if (this.touch2DSwiped != null) {
        this.touch2DSwiped(this, e);
      }
    }

    /// <summary>
    /// Called to notify that a long press has been recognized over a
    /// <see cref="CanvasControl"/>
    /// </summary>
    /// <param name="e">The <see cref="Touch2DEventArgs"/> containing the event data.</param>
    protected internal virtual void OnTouch2DLongPressed(Touch2DEventArgs e) {
      this.lastInputEvent = e;
      if (this.touch2DLongPressedHandler != null) {
        this.touch2DLongPressedHandler(this, e);
      }
    }

    #endregion

    /// <inheritdoc/>
    [NotNull]
    public IListEnumerable<TouchContact> GetPointers() {
      // Delegates to the content host with no null check, so it relies on contentHost having been
      // assigned.
      return contentHost.GetInputHandlers();
    }

    /// <inheritdoc/>
    public bool IsBusyWithMouse() {
      // Returns true at the first contact whose IsDown is set; with no contacts the loop never
      // runs and the result is false.
      IListEnumerable<TouchContact> devices = this.GetPointers ();
      foreach (TouchContact dev in devices) {
        if (dev.IsDown)
          return true;
      }
      return false;
    }

    /// <inheritdoc/>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public MouseInputEventArgs LastMouse2DEvent {
      // Exposes the stored clickState field directly; no new event object is built.
      get { return clickState; }
    }

    /// <summary>
    /// Keeps the <see cref="IInputMode"/>s added to this canvas.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Add them here to use them.
    /// </para>
    /// </remarks>
    [Description("Keeps the input modes associated with this canvas.")]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [Category("Behavior")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public IList<IInputMode> InputModes {
      // Returns the live list, so adding or removing entries through this property changes the
      // canvas's own collection.
      get { return inputModes; }
    }

    /// <inheritdoc />
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public event DependencyPropertyChangedEventHandler InputModeChanged {
      // Same compare-and-swap subscription loop as Touch2DLongPressed, on the inputModeChanged
      // field.
      add {
        DependencyPropertyChangedEventHandler comparand = this.inputModeChanged;
        DependencyPropertyChangedEventHandler previous;
        do {
          previous = comparand;
          DependencyPropertyChangedEventHandler combined = (DependencyPropertyChangedEventHandler)Delegate.Combine(previous, value);
          comparand = System.Threading.Interlocked.CompareExchange(ref this.inputModeChanged, combined, previous);
        } while (ReferenceEquals(comparand, previous) == false);
      }
      remove {
        DependencyPropertyChangedEventHandler comparand = this.inputModeChanged;
        DependencyPropertyChangedEventHandler previous;
        do {
          previous = comparand;
          DependencyPropertyChangedEventHandler remaining = (DependencyPropertyChangedEventHandler)Delegate.Remove(previous, value);
          comparand = System.Threading.Interlocked.CompareExchange(ref this.inputModeChanged, remaining, previous);
        } while (ReferenceEquals(comparand, previous) == false);
      }
    }

    private static void OnInputModePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      var canvas = (CanvasControl) o;
      var newMode = (IInputMode) e.NewValue;
      var oldMode = (IInputMode) e.OldValue;
      // Compared by reference, so assigning the same mode again does nothing. Otherwise the old
      // mode is uninstalled before the new one is installed, and listeners are notified only after
      // the swap is complete.
      if (oldMode != newMode) {
        if (oldMode != null) {
          canvas.UninstallInputMode(oldMode);
        }
        if (newMode != null) {
          canvas.InstallInputMode(newMode);
        }
        canvas.OnInputModeChanged(e);
        canvas.Invalidate();
      }
    }

    /// <summary>
    /// Specifies the <see cref="InputMode"/> this 
    /// <see cref="CanvasControl"/> uses.
    /// </summary>
    [Description("Specifies the InputMode the canvas uses.")]
    [DefaultValue(null)]
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    [Category("Behavior")]
    public IInputMode InputMode {
      get { return (IInputMode)GetValue(InputModeProperty); }
      set { SetValue(InputModeProperty, value); }
    }

    /// <summary>
    /// Called when the <see cref="InputModeProperty"/> is changed.
    /// </summary>
    /// <param name="eventArgs">The dependency property changed event args containing information about the changed values.</param>
    protected virtual void OnInputModeChanged(DependencyPropertyChangedEventArgs eventArgs)
    {
      // Copying the delegate to a local means a concurrent unsubscribe that clears the field
      // cannot lead to invoking null after the check.
      var eventListeners = this.inputModeChanged;
      if (eventListeners != null) {
        eventListeners.Invoke(this, eventArgs);
      }
    }

    /// <summary>
    /// Does nothing; it can serve wherever a property needs a change callback but no reaction.
    /// </summary>
    private static void IgnorePropertyChange(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
    }

    /// <summary>
    /// Specifies the <see cref="HitTestRadius"/> this canvas uses.
    /// </summary>
    [Description("Specifies the radius of the area around the mouse in view coordinates in which a HitTestable may lie to be considered a valid hit.")]
    [DefaultValue(3.0)]
    [Category("Behavior")]
    public double HitTestRadius 
    {
      get { return (double)GetValue(HitTestRadiusProperty); }
      set { SetValue(HitTestRadiusProperty, value); }
    }

    #region CaptureAllMouseInput

    /// <summary>
    /// Specifies whether the events shall only be handled if the mouse is over the graph itself.
    /// </summary>
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public bool CaptureAllMouseInput {
      get { return (bool)GetValue(CaptureAllMouseInputProperty); }
      set { SetValue(CaptureAllMouseInputProperty, value); }
    }

    private static void OnCaptureAllMouseInputPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      CanvasControl cc = (CanvasControl)o;
      CanvasContentHost vch = cc.GetContentHost();
      // Forwards the new flag to the content host; if the host does not exist yet, only the
      // dependency property holds the value and nothing else happens.
      if (vch != null) {
        vch.InterceptMouseEvents = (bool)e.NewValue;
      }
    }
    #endregion

    #region CaptureAllKeyboardInput

    /// <summary>
    /// Specifies whether the events shall only be handled if the canvas is focused.
    /// </summary>
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public bool CaptureAllKeyboardInput
    {
      get { return (bool) GetValue(CaptureAllKeyboardInputProperty); }
      set { SetValue(CaptureAllKeyboardInputProperty, value); }
    }

    private static void OnCaptureAllKeyboardInputPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      CanvasControl cc = (CanvasControl)o;
      CanvasContentHost vch = cc.GetContentHost();
      // Same forwarding as for mouse capture, here to the host's key interception flag.
      if (vch != null) {
        vch.InterceptKeyEvents = (bool) e.NewValue;
      }
    }

    #endregion

    #region CaptureAllTouchInput

    /// <summary>
    /// Specifies whether the events shall only be handled if the mouse is over the graph itself.
    /// </summary>
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public bool CaptureAllTouchInput {
      get { return (bool)GetValue(CaptureAllTouchInputProperty); }
      set { SetValue(CaptureAllTouchInputProperty, value); }
    }

    private static void OnCaptureAllTouchInputPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      var cc = (CanvasControl)o;
      var vch = cc.GetContentHost();
      // Same forwarding again, to the host's touch interception flag.
      if (vch != null) {
        vch.InterceptTouchEvents = (bool)e.NewValue;
      }
    }

    #endregion

    /// <summary>
    /// Specifies the zoom level for this <see cref="CanvasControl"/>.
    /// A value of 1.0 equals non-zoomed view.
    /// </summary>
    [Description("Specifies the zoom level for this CanvasControl.")]
    [DefaultValue(1.0)]
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    [Category("Appearance")]
    public double Zoom
    {
      get { return (double)GetValue(ZoomProperty); }
      set { SetValue(ZoomProperty, value); }
    }

    private static object CoerceZoom(DependencyObject d, object value)
    {
      // NaN is replaced by 1.0 and returned at once; any other value, infinities included, is
      // clamped to MinimumZoom and MaximumZoom. For example, with a minimum of 0.0001 and a
      // maximum of 100000, a request of 250000 becomes 100000 and 0.00001 becomes 0.0001.
      double newZoom = (double) value;
      if (double.IsNaN(newZoom))
        return 1.0;
      double min = ((CanvasControl) d).MinimumZoom;
      double max = ((CanvasControl) d).MaximumZoom;
      return Math.Max(min, Math.Min(max, newZoom));
    }

    private static void OnZoomPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs value)
    {
      var cc = (CanvasControl) d;
      // The old and new values passed here are the already coerced effective values.
      cc.ApplyZoom((double) value.OldValue, (double) value.NewValue);
    }

    private void ApplyZoom(double oldZoom, double newZoom)
    {
      var factor = oldZoom;
      // The world point at the view center is computed with the old zoom because viewPoint still
      // describes the old view. Example: view width 800, old zoom 2 and viewPoint.X 100 give a
      // center X of 800*0.5/2+100 = 300, and ScaleAroundPoint then keeps 300 at the center under
      // the new zoom.
      var x = this.GetViewWidth()*0.5 / oldZoom + this.viewPoint.X;
      var y = this.GetViewHeight()*0.5 / oldZoom + this.viewPoint.Y;
      
      this.ScaleAroundPoint(x, y, newZoom);
      
      // Raised after the view point has moved, so listeners see a matching Zoom and ViewPoint;
      // factor carries the old zoom as the event's old value.
      this.OnZoomChanged(new DependencyPropertyChangedEventArgs(ZoomProperty, factor, newZoom));
      this.Invalidate();
      this.UpdateContentHost();
    }

    /// <summary>
    /// Called when the <see cref="ZoomProperty"/> has changed.
    /// </summary>
    /// <param name="eventArgs">The dependency property changed event args containing information about the changed values.</param>
    protected virtual void OnZoomChanged(DependencyPropertyChangedEventArgs eventArgs)
    {
      var eventListeners = this.zoomChanged;
      if (eventListeners != null) {
        eventListeners.Invoke(this, eventArgs);
      }
    }

    /// <exclude/>
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public event DependencyPropertyChangedEventHandler ZoomChanged {
      add {
        DependencyPropertyChangedEventHandler comparand = this.zoomChanged;
        DependencyPropertyChangedEventHandler previous;
        do {
          previous = comparand;
          DependencyPropertyChangedEventHandler combined = (DependencyPropertyChangedEventHandler)Delegate.Combine(previous, value);
          comparand = System.Threading.Interlocked.CompareExchange(ref this.zoomChanged, combined, previous);
        } while (ReferenceEquals(comparand, previous) == false);
      }
      remove {
        DependencyPropertyChangedEventHandler comparand = this.zoomChanged;
        DependencyPropertyChangedEventHandler previous;
        do {
          previous = comparand;
          DependencyPropertyChangedEventHandler remaining = (DependencyPropertyChangedEventHandler)Delegate.Remove(previous, value);
          comparand = System.Threading.Interlocked.CompareExchange(ref this.zoomChanged, remaining, previous);
        } while (ReferenceEquals(comparand, previous) == false);
      }
    }

    /// <summary>
    /// Specifies the maximal zoom level for this <see cref="CanvasControl"/>.
    /// A value of 1.0 equals non-zoomed view.
    /// </summary>
    [Description("Specifies the zoom level for this CanvasControl.")]
    [DefaultValue(100000d)]
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    [Category("Appearance")]
    public double MaximumZoom
    {
      get { return (double)GetValue(MaximumZoomProperty); }
      set { SetValue(MaximumZoomProperty, value); }
    }

    private static void OnMaximumZoomPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs value)
    {
      // Re-coerces Zoom against the new maximum, so a current zoom above it is pulled down
      // immediately.
      d.CoerceValue(ZoomProperty);
    }

    private static object CoerceMaximumZoom(DependencyObject d, object value)
    {
      double newMaximum = (double)value;
      // Caps the maximum at one million; smaller requests pass through unchanged.
      return Math.Min( 1000000.0, newMaximum);
    }

    /// <summary>
    /// Specifies the minimal zoom level for this <see cref="CanvasControl"/>.
    /// A value of 1.0 equals non-zoomed view.
    /// </summary>
    [Description("Specifies the minimum zoom level for this CanvasControl.")]
    [DefaultValue(0.0001)]
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    [Category("Appearance")]
    public double MinimumZoom
    {
      get { return (double)GetValue(MinimumZoomProperty); }
      set { SetValue(MinimumZoomProperty, value); }
    }

    private static object CoerceMinimumZoom(DependencyObject d, object value)
    {
      double newMinValue = (double)value;
      // Floors the minimum at 1E-7, keeping the lower bound positive, so a zoom clamped by
      // CoerceZoom stays above zero and the divisions by Zoom elsewhere stay finite.
      return Math.Max(1E-7, newMinValue);
    }

    /// <summary>
    /// Order matters: the template is applied first, then contentBounds is rebuilt, and both scroll
    /// bars are computed from those fresh bounds.
    /// </summary>
    internal void InitializeLayout() {
      ApplyTemplate();
      UpdateViewport();
      UpdateScrollBars();
    }

    private void ScaleAroundPoint(double x, double y, double newZoom)
    {
      // With no usable view size (both sides below one pixel) there is no extent to center on, so
      // the point itself becomes the view point. This path writes the field directly and skips
      // ViewPointProperty, the scroll bars and invalidation.
      if (GetViewWidth() < 1 && GetViewHeight() < 1) {
        if (double.IsNaN(x) || double.IsNaN(y) || double.IsInfinity(x) || double.IsInfinity(y)) {
          throw new ArgumentOutOfRangeException();
        }

        viewPoint.X = x;
        viewPoint.Y = y;
        UpdateViewport();
        OnPropertyChanged(viewPointChangedArgs);
      } else {
        // Otherwise the visible world size at the new zoom is halved and subtracted from the
        // point, so the point lands at the center. Example: width 800 at new zoom 4 shows 200
        // world units, so center 300 gives view point X 200.
        var contentWidth = GetViewWidth()/newZoom;
        var contentHeight = GetViewHeight()/newZoom;
        var vpX = x - contentWidth*0.5;
        var vpY = y - contentHeight*0.5;
        SetViewPoint(vpX, vpY);
      }
    }

    internal void SetViewPoint(double vpx, double vpy)
    {
      if (double.IsNaN(vpx) || double.IsNaN(vpy) || double.IsInfinity(vpx) || double.IsInfinity(vpy))
      {
        throw new ArgumentOutOfRangeException();
      }

      // The field is written before SetValue so that OnViewPointPropertyChanged, which compares
      // against this field, finds them equal and does not call back into SetViewPoint. The
      // property is written only when it differs, and a missing or non-PointD value counts as
      // (0,0).
      viewPoint.X = vpx;
      viewPoint.Y = vpy;
      var current = GetValue(ViewPointProperty) is PointD ? (PointD)GetValue(ViewPointProperty) : default(PointD);
      if (current.X != vpx || current.Y != vpy)
        SetValue(ViewPointProperty, new PointD(viewPoint.X, viewPoint.Y));

      // contentBounds must be rebuilt here, before UpdateScrollBars reads it.
      UpdateViewport();
      OnPropertyChanged(viewPointChangedArgs);
      UpdateScrollBars();
      Invalidate();
    }

    /// <summary>
    /// Single-axis variant: it has no NaN or infinity check and refreshes only the horizontal
    /// scroll bar.
    /// </summary>
    internal void SetViewPointX(double vpx)
    {
      viewPoint.X = vpx;
      var current = GetValue(ViewPointProperty) is PointD ? (PointD)GetValue(ViewPointProperty) : default(PointD);
      if (current.X != vpx)
        SetValue(ViewPointProperty, new PointD(viewPoint.X, viewPoint.Y));
      UpdateViewport();
      OnPropertyChanged(viewPointChangedArgs);
      UpdateHorizontalScrollBar();
      Invalidate();
    }

    /// <summary>
    /// Vertical counterpart of SetViewPointX, also without the NaN or infinity check, and
    /// refreshing only the vertical scroll bar.
    /// </summary>
    internal void SetViewPointY(double vpy)
    {
      viewPoint.Y = vpy;
      var current = GetValue(ViewPointProperty) is PointD ? (PointD)GetValue(ViewPointProperty) : default(PointD);
      if (current.Y != vpy)
        SetValue(ViewPointProperty, new PointD(viewPoint.X, viewPoint.Y));
      UpdateViewport();
      OnPropertyChanged(viewPointChangedArgs);
      UpdateVerticalScrollBar();
      Invalidate();
    }

    /// <summary>
    /// Upper left corner of the viewport in world coordinates.
    /// </summary>
    [DefaultValue(typeof(PointD),"0,0")]
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public PointD ViewPoint {
      get {
        // Returns a fresh PointD built from the field, so callers cannot alter the stored view
        // point through it.
        return new PointD(viewPoint.X, viewPoint.Y);
      }
      set {
        if(value.X == viewPoint.X && value.Y == viewPoint.Y) return;

        if (double.IsInfinity(value.X) || double.IsInfinity(value.Y)) {
          throw new ArgumentOutOfRangeException("Cannot set infinite values!");
        }
        if (double.IsNaN(value.X) || double.IsNaN(value.Y)) {
          throw new ArgumentOutOfRangeException("Cannot set NaN values!");
        }

        var oldX = viewPoint.X;
        var oldY = viewPoint.Y;
        
        this.SetViewPoint(value.X, value.Y);
        
        var newX = viewPoint.X;
        var newY = viewPoint.Y;
        // World movement is converted to view pixels by multiplying by Zoom, and the content host
        // is refreshed only when either axis moved more than 0.1 pixel. Example: at zoom 2, a
        // shift of 0.04 world units is 0.08 pixels and skips the host update.
        var deltaX = Math.Abs(newX - oldX)*Zoom;
        var deltaY = Math.Abs(newY - oldY)*Zoom;
        if (deltaX > 0.1 || deltaY > 0.1)
          UpdateContentHost();
        Invalidate();
      }
    }

    private static void OnViewPointPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      var cc = (CanvasControl)o;
      // Reached when ViewPointProperty is set from outside, for example through a binding or
      // SetValue. When SetViewPoint caused the change, the field already matches and nothing
      // happens.
      var point = e.NewValue is PointD ? (PointD)e.NewValue : default(PointD);
      if (point.X != cc.viewPoint.X || point.Y != cc.viewPoint.Y) {
        cc.SetViewPoint(point.X, point.Y);
        cc.UpdateContentHost();
      }
    }

    /// <summary>
    /// Current view size in world coordinates
    /// </summary>
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public SizeD Size {
      // Returns the raw view extent from GetViewWidth and GetViewHeight; unlike Viewport, it is
      // not divided by Zoom.
      get { return new SizeD(GetViewWidth(), GetViewHeight()); }
    }

    /// <exclude/>
    protected internal virtual void OnPropertyChanged(PropertyChangedEventArgs eventArgs) {
      if (propertyChanged != null) {
        propertyChanged.Invoke(this, eventArgs);
      }
    }

    /// <summary>
    /// Current view size in world coordinates
    /// </summary>
    [Description("Shows the currently visible viewing region.")]
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    [Category("Appearance")]
    public RectD Viewport {
      get {
        // The origin is the view point and the size is the view size divided by zoom; for example,
        // an 800 by 600 view at zoom 2 covers 400 by 300 world units.
        var localZoom = Zoom;
        return new RectD(viewPoint, new SizeD(GetViewWidth() / localZoom, GetViewHeight() / localZoom));
      }
    }

    #region Private methods
    /// <summary>
    /// Rebuilds contentBounds as the union of the visible world area and ContentRect, so the
    /// scrollable range covers both the current view and all content.
    /// </summary>
    private void UpdateViewport() {
      var currentVpx = viewPoint.X;
      var currentVpy = viewPoint.Y;
      var localZoom = Zoom;
      
      var myWidth  = (contentHost != null ? GetViewWidth() : ActualWidth);
      // Correct for the additional line if the Viewport is not infinitely thin!
      var newWidth = (myWidth - 1) / localZoom;
      var myHeight = (contentHost != null ? GetViewHeight() : ActualHeight);
      var newHeight = (myHeight - 1) / localZoom;
      
      var content = ContentRect;
      
      // Example: view point (0,0), zoom 1 and width 801 give newWidth 800. With ContentRect X -50
      // and width 100, minX is -50 and maxX is max(800, 50) = 800, so contentBounds is 850 wide.
      var minX = Math.Min(currentVpx, content.X);
      var minY = Math.Min(currentVpy, content.Y);
      var maxX = Math.Max(currentVpx + newWidth, content.X + content.Width);
      var maxY = Math.Max(currentVpy + newHeight, content.Y + content.Height);
      
      contentBounds.X = minX;
      contentBounds.Y = minY;
      contentBounds.Width = maxX - minX;
      contentBounds.Height = maxY - minY;
    }
    
    private void UpdateScrollBars()
    {
      UpdateHorizontalScrollBar();
      UpdateVerticalScrollBar();
    }
    
    /// <summary>
    /// The bar is shown only when there is a positive scroll range and the part of the track not
    /// covered by the visible fraction is more than one pixel.
    /// </summary>
    private void UpdateVerticalScrollBar() {
      var localZoom = Zoom;
      var scrollPolicy = VerticalScrollBarPolicy;
      
      var height = GetViewHeight();
      var oneHeight = height / localZoom;
      // scaledHeight is the fraction of contentBounds that is currently visible.
      var scaledHeight = oneHeight / contentBounds.Height;
      var contentPositionY = contentBounds.Y;
      var maxPositionY = contentBounds.Y + contentBounds.Height - oneHeight;
      var maxPositionY2 = maxPositionY - contentPositionY;
      // Hidden collapses the bar whatever the numbers above say.
      if (scrollPolicy == ScrollBarVisibility.Hidden) {
        ComputedVerticalScrollBarVisibility = Visibility.Collapsed;
        return;
      }
      // Example: height 600, zoom 1 and a contentBounds height of 1200 at Y 0 give scaledHeight
      // 0.5 and (1-0.5)*600 = 300, which is more than 1, so the bar shows with offsets from 0 to
      // 600.
      if (maxPositionY2 > 0 && oneHeight > 0 && height > 0 && (1 - scaledHeight) * height > 1.0) {
        MinimumVerticalOffset = contentPositionY;
        MaximumVerticalOffset = maxPositionY;
        // A small step is 5 view pixels expressed in world units; a large step is 90% of the
        // visible height, so some context stays on screen.
        SmallVerticalChange = 5.0/localZoom;
        LargeVerticalChange = oneHeight*0.9;
        ViewportHeight = oneHeight;
        VerticalOffset = viewPoint.Y;
        ComputedVerticalScrollBarVisibility = Visibility.Visible;
        return;
      }
      // Not scrollable: only an explicit Visible policy keeps the bar; every other policy
      // collapses it.
      ComputedVerticalScrollBarVisibility = scrollPolicy == ScrollBarVisibility.Visible ? Visibility.Visible : Visibility.Collapsed;
    }

    /// <summary>
    /// Mirrors UpdateVerticalScrollBar on the X axis, with the same visibility test, step sizes and
    /// policy handling.
    /// </summary>
    private void UpdateHorizontalScrollBar() {
      var localZoom = Zoom;
      var width = GetViewWidth();
      var scrollPolicy = HorizontalScrollBarPolicy;

      var oneWidth = width/localZoom;
      var scaledWidth = oneWidth/contentBounds.Width;
      var contentPositionX = contentBounds.X;
      var maxPositionX = contentBounds.X + contentBounds.Width - oneWidth;
      var maxPositionX2 = maxPositionX - contentPositionX;
      if(scrollPolicy == ScrollBarVisibility.Hidden) {
        ComputedHorizontalScrollBarVisibility = Visibility.Collapsed;
        return;
      }
      if (maxPositionX2 > 0 && oneWidth > 0 && width > 0 && (1 - scaledWidth) * width > 1.0) {
        MinimumHorizontalOffset = contentPositionX;
        MaximumHorizontalOffset = maxPositionX;
        SmallHorizontalChange = 5.0 / localZoom;
        LargeHorizontalChange = oneWidth * 0.9;
        ViewportWidth = oneWidth;
        HorizontalOffset = viewPoint.X;
        ComputedHorizontalScrollBarVisibility = Visibility.Visible;
        return;
      }
      ComputedHorizontalScrollBarVisibility = scrollPolicy == ScrollBarVisibility.Visible ? Visibility.Visible : Visibility.Collapsed;
    }
    #endregion
    
    /// <summary>
    /// Measures the content host once it exists and falls back to the control's own ActualWidth
    /// before that; the result is in view pixels, not world units.
    /// </summary>
    private double GetViewWidth() {
      return (contentHost != null ? contentHost.ActualWidth : ActualWidth);
    }
    
    /// <summary>
    /// Height counterpart of GetViewWidth, with the same content host fallback.
    /// </summary>
    private double GetViewHeight() {
      return (contentHost != null ? contentHost.ActualHeight : ActualHeight);
    }
  }
}
