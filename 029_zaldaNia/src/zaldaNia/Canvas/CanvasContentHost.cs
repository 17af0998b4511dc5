/*
 * Hosts the canvas content as a WPF element with up to three visual children: a transparent
 * background rectangle, the optional content visual and an overlay grid. It turns WPF mouse,
 * keyboard, touch and drag-and-drop events into input calls on the owning CanvasControl,
 * converting positions from view to world coordinates with ViewToWorld. The fields pressedButtons,
 * modifiers, pressEvent, pressTime, pressLocation and dragging carry one press across down, move
 * and up, and decide whether it ends as a click, a multi-click or a drag. A nested DispatcherTimer
 * delivers a delayed drag when the pointer stays within the drag size until the drag time runs
 * out. Construction runs the license check first, because CreateOverlay, the Visual setter,
 * MeasureOverride and ArrangeOverride all read the static license info it produces.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;

// MelbeTra disable CheckNamespace
namespace zaldaNia.Canvas
{

  /// <summary>
  /// A host element for the <see cref="CanvasControl.Visual"/>, i.e., the content of the <see cref="CanvasControl"/>.
  /// </summary>
  public class CanvasContentHost : FrameworkElement
  {
    #region nested classes

    /// <summary>
    /// Timer for delaying drag events.
    /// </summary>
    private class PendingDragTimer : DispatcherTimer
    {
      /// <summary>
      /// Drag event to deliver on the next tick. While it is null, FirePending does nothing.
      /// </summary>
      public MouseInputEventArgs pendingEvent;
      /// <summary>
      /// Host whose drag state FirePending updates. HandleMouseMove sets it before it stores a
      /// pending event, and while it is null a tick delivers nothing.
      /// </summary>
      public CanvasContentHost owner;

      /// <summary>
      /// Every tick goes to FirePending, which stops the timer again, so each pending drag fires at
      /// most once.
      /// </summary>
      public PendingDragTimer()
      {
        Tick += OnTick;
      }

      /// <summary>
      /// Refreshes the timer by resetting Enabled to <c>false</c>, stopping it, starting it again and resetting Enabled to <c>true</c>.
      /// </summary>
      public void StartPending()
      {
        // Stopping before starting restarts the countdown from the full Interval, even if the
        // timer was already running.
        IsEnabled = false;
        Stop();
        IsEnabled = true;
        Start();
      }

      /// <summary>
      /// Handles the <see cref="DispatcherTimer.Tick"/> event.
      /// </summary>
      /// <param name="sender">The originator of the event.</param>
      /// <param name="args">the <see cref="EventArgs"/> instance containing the event data.</param>
      private void OnTick(object sender, EventArgs args)
      {
        FirePending(args);
      }

      /// <summary>
      /// Delivers the stored drag once. It stops the timer, marks the owner as dragging and clears
      /// the owner's pressEvent so the following release does not count as a click, then forwards
      /// the event to OnMouse2DDragged and forgets it.
      /// </summary>
      protected void FirePending(EventArgs args)
      {
        if (null != owner)
        {
          if (null != owner.canvasControl)
          {
            if (null != pendingEvent)
            {
              IsEnabled = false;
              Stop();
              owner.dragging = true;
              owner.pressEvent = null;
              owner.canvasControl.OnMouse2DDragged(pendingEvent);
              pendingEvent = null;
            }
          }
        }
      }

      /// <summary>
      /// Stops the timer and deletes the timer data (MouseEventArgs).
      /// </summary>
      public void CancelPending()
      {
        Stop();
        IsEnabled = false;
        pendingEvent = null;
      }
    }

    #endregion

    #region static vars/initialization

    /// <summary>
    /// Initialize the default style for CanvasContentHost.
    /// </summary>
    static CanvasContentHost()
    {
      // These defaults apply to every instance. Content is clipped to the element bounds, the host
      // can take keyboard focus without drawing a focus rectangle, and directional arrow-key
      // navigation inside it is switched off.
      ClipToBoundsProperty.OverrideMetadata(typeof(CanvasContentHost),
                                            new FrameworkPropertyMetadata(true));
      FocusableProperty.OverrideMetadata(typeof(CanvasContentHost),
                                         new FrameworkPropertyMetadata(true));

      FocusVisualStyleProperty.OverrideMetadata(typeof(CanvasContentHost),
        new FrameworkPropertyMetadata(null));

      KeyboardNavigation.DirectionalNavigationProperty.OverrideMetadata(
        typeof(CanvasContentHost),
        new FrameworkPropertyMetadata(KeyboardNavigationMode.None));
    }

    #endregion

    #region Property license

    /// <summary>
    /// The result of Licensing2.a() decides the path. When it returns false, the info is built from
    /// a null argument. Otherwise LicenseManager.Validate is run for CanvasControl; a null license
    /// or a LicenseException also falls back to a null argument, and a valid license passes its
    /// string. The result is written to the static field, so the most recently constructed host
    /// sets it for all instances.
    /// </summary>
    private void InitializeLicense()
    {
      Licensing2.LicenseInfo licenseInfo;
      if (!Licensing2.a())
      {
        licenseInfo = Licensing2.c(null);
      }
      else
      {
        try
        {
          var license = LicenseManager.Validate(typeof(CanvasControl), this);
          if (license == null)
          {
            licenseInfo = Licensing2.c(null);
          }
          else
          {
            licenseInfo = Licensing2.c(license.ToString());
            // The license object is disposed once its string has been taken.
            license.Dispose();
          }
        }
        catch (LicenseException)
        {
          licenseInfo = Licensing2.c(null);
        }
      }
      validatedLicense = licenseInfo;
    }

    #endregion

    #region Property Visual

    /// <summary>
    /// Gets or sets the <see cref="Visual"/> instance representing this element.
    /// </summary>
    /// <seealso cref="CanvasControl.Visual"/>
    internal CanvasControl.CanvasVisual Visual
    {
      get { return contentVisual; }
      // Always removes the old visual child first. The new value is taken only when license info
      // exists and its status differs from LicenseStatus.a; otherwise contentVisual keeps its
      // previous reference.
      set
      {
        var oldValue = contentVisual;
        if (null != oldValue)
        {
          RemoveVisualChild(oldValue);
        }

        if (null != validatedLicense && validatedLicense.b() != Licensing2.LicenseStatus.a)
        {
          contentVisual = value;

          if (null != contentVisual)
          {
            AddVisualChild(contentVisual);
          }
        }

        // OnVisualChildrenChanged is raised only when the reference actually changed, so assigning
        // the same visual again adds it back without a change notification.
        if (contentVisual != oldValue)
        {
          OnVisualChildrenChanged(contentVisual, oldValue);
        }
      }
    }

    #endregion

    /// <summary>
    /// Static, so every host reads the same license result, and each constructor overwrites it.
    /// </summary>
    private static Licensing2.LicenseInfo validatedLicense;
    /// <summary>
    /// When set, this visual sits at child index 1 below the overlay, and VisualChildrenCount rises
    /// from 2 to 3.
    /// </summary>
    internal CanvasControl.CanvasVisual contentVisual;
    private readonly Rectangle backgroundRectangle;
    private CanvasControl canvasControl;
    /// <summary>
    /// Buttons pressed on this host and not yet released. A press sets its bit, a release clears
    /// it, and losing capture clears them all.
    /// </summary>
    private MouseButtonFlags pressedButtons;
    /// <summary>
    /// Modifiers as of the last forwarded event. Each event reports the XOR with the current
    /// modifiers as changed and then stores the current ones. For example, stored Shift with
    /// Ctrl+Shift held now reports Ctrl as changed.
    /// </summary>
    private ModifierKeys modifiers;
    /// <summary>
    /// Press of the current gesture. A drag, an auto-scroll, a hover move or a release clears it,
    /// and HandleMouseUp treats null as the start of a new click count.
    /// </summary>
    private MouseInputEventArgs pressEvent;
    /// <summary>
    /// The time, location and button of the last reported click are compared with the next release
    /// to grow clickCount.
    /// </summary>
    private DateTime lastClickTime;
    private PointD lastClickLocation;
    private MouseButtonFlags lastClickButtons;
    /// <summary>
    /// Start of the gesture in world coordinates; HandleMouseDown sets it only when the first
    /// button goes down.
    /// </summary>
    private PointD pressLocation;
    /// <summary>
    /// Set once a press has become a drag, so HandleMouseUp reports no click. It is reset only when
    /// the next gesture's first button goes down.
    /// </summary>
    private bool dragging;
    private DateTime pressTime;
    /// <summary>
    /// Computed in MeasureOverride and read in ArrangeOverride, which WPF runs after measure.
    /// </summary>
    private bool licenseInvalid;
    private readonly Visual backgroundVisual;
    /// <summary>
    /// Guards OnRenderSizeChanged against nested calls while it updates the canvas layout.
    /// </summary>
    private bool inRenderSizeChanged;
    private bool interceptTouchEvents;
    private bool interceptMouseEvents;
    private bool interceptKeyEvents;
    /// <summary>
    /// Top-most visual child. It holds inputRectangle, an optional license info text and, when
    /// shown, the popup.
    /// </summary>
    private readonly Grid overlayGrid;
    private readonly AutoDragScroller autoDragScroller;

    //lastMousePos is used to evaluate / emulate the missing CurrentPosition property in WPF
    private PointD lastMousePosition = PointD.Origin;
    //The click count of the current click gesture
    private int clickCount = 1;
    //The timer is used to repeat mouse events on the canvas even when the mouse did not move
    private readonly PendingDragTimer pendingDragTimer = new PendingDragTimer();
    /// <summary>
    /// All touch events go to this handler, which also reports the active touches for
    /// GetInputHandlers.
    /// </summary>
    private readonly TouchInputHandler touchInputHandler = new TouchInputHandler();

    /// <summary>
    /// Initializes the <see cref="CanvasContentHost"/>.
    /// </summary>
    /// <see cref="CanvasControl.Content"/>
    public CanvasContentHost()
    {
      // Must run first: CreateOverlay below reads validatedLicense.
      InitializeLicense();

      autoDragScroller = new AutoDragScroller(this);

      backgroundRectangle = new Rectangle();
      backgroundRectangle.Fill = Brushes.Transparent;

      // Stretches over the whole overlay grid. Its hit testing stays off until
      // InterceptMouseEvents or InterceptTouchEvents turns it on.
      inputRectangle = new Rectangle { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };
      inputRectangle.Fill = Brushes.Transparent;
      inputRectangle.Visibility = Visibility.Visible;
      inputRectangle.IsHitTestVisible = false;

      backgroundVisual = backgroundRectangle;
      overlayGrid = new Grid();
      overlayGrid.Children.Add(inputRectangle);
      // CreateOverlay appends a TextBlock at child index 1 and, when the info text is non-empty, a
      // text grid after it.
      CreateOverlay();

      Focusable = true;
      // Children are added in z-order. The content visual is added later through the Visual
      // setter, and GetVisualChild places it between these two.
      AddVisualChild(backgroundVisual);
      OnVisualChildrenChanged(backgroundVisual, null);

      AddVisualChild(overlayGrid);
      // Removes index 1, the TextBlock added by CreateOverlay. The inputRectangle and any info
      // grid remain.
      overlayGrid.Children.RemoveAt(1);
      OnVisualChildrenChanged(overlayGrid, null);
    }

    private void CreateOverlay()
    {
      string info = validatedLicense.a();
      overlayGrid.Children.Add(new TextBlock { Text = ToString() });
      if (!string.IsNullOrEmpty(info))
      {
        // Hit testing is off, so the overlay text never takes input from the canvas.
        var sp = new Grid { IsHitTestVisible = false };
        sp.Style = null;
        sp.VerticalAlignment = VerticalAlignment.Bottom;
        sp.HorizontalAlignment = HorizontalAlignment.Left;
        sp.Margin = new Thickness(5);
        // The same text is drawn twice: a white copy shifted one pixel right and down lies beneath
        // the black one, which keeps it readable on light and dark backgrounds.
        sp.Children.Add(new TextBlock { Text = info, Foreground = Brushes.White, Margin = new Thickness(1, 1, 0, 0), IsHitTestVisible = false, Style = null });
        sp.Children.Add(new TextBlock { Text = info, Foreground = Brushes.Black, IsHitTestVisible = false, Style = null });
        overlayGrid.Children.Add(sp);
      }
    }

    /// <summary>
    /// Returns a visual child by index.
    /// </summary>
    /// <param name="index">The index to query.</param>
    /// <exception cref="IndexOutOfRangeException">If the index does not lie in the closed interval [0, VisualChildrenCount-1].</exception>
    /// <returns>The visual child.</returns>
    /// <seealso cref="VisualChildrenCount"/>
    protected override Visual GetVisualChild(int index)
    {
      // Fixed z-order: background at 0, then the content visual if present, with overlayGrid
      // always last. Without content, index 1 is the overlay and 2 throws; with content, 1 is the
      // visual and 2 the overlay.
      switch (index)
      {
        case 0: return backgroundRectangle;
        case 1:
          {
            if (null != contentVisual)
            {
              return contentVisual;
            }
            return overlayGrid;
          }
        case 2:
          {
            if (null != contentVisual)
            {
              return overlayGrid;
            }
            throw new IndexOutOfRangeException();
          }
        default: throw new IndexOutOfRangeException();
      }
    }

    /// <summary>
    /// Arranges its content, i.e., sets the bounds of the <see cref="CanvasControl.Visual"/>.
    /// </summary>
    /// <param name="finalSize">The size in which to arrange its children.</param>
    /// <returns>The size that was actually used.</returns>
    protected override Size ArrangeOverride(Size finalSize)
    {
      // licenseInvalid was set during the preceding measure pass.
      var showPopup = licenseInvalid;
      var arrangedSize = base.ArrangeOverride(finalSize);

      // Background and overlay always fill the whole arranged area.
      backgroundRectangle.Arrange(new Rect(0, 0, arrangedSize.Width, arrangedSize.Height));
      overlayGrid.Arrange(new Rect(0, 0, arrangedSize.Width, arrangedSize.Height));

      if (null != contentVisual)
      {
        // The content visual is arranged to bounds from CanvasControl.GetElementBounds, not to
        // finalSize.
        var bounds = zaldaNia.Canvas.CanvasControl.GetElementBounds(contentVisual);
        contentVisual.Arrange(bounds);
      }
      else if (showPopup)
      {
        // This branch runs only without content while licenseInvalid is set. It centres the
        // overlay children and builds the popup once; finding a Popup already in the grid returns
        // early, so repeated arrange passes add no second one.
        foreach (var child in overlayGrid.Children)
        {
          if (child is Popup)
          {
            return arrangedSize;
          }
          if (child is FrameworkElement)
          {
            ((FrameworkElement)child).VerticalAlignment = VerticalAlignment.Center;
            ((FrameworkElement)child).HorizontalAlignment = HorizontalAlignment.Center;
          }
        }

        // A one-shot timer opens the popup five seconds after it is added, then stops itself.
        var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(5) };
        var url = LicenseFileNames.ax;
        var version = validatedLicense.c();

        // The license version is appended as an escaped query value, followed by the entry
        // assembly name when it can be read.
        url = url + "?p=wpf&m=" + Uri.EscapeDataString(version);

        // Assembly.GetEntryAssembly can return null, for example under unmanaged hosts. Any
        // failure here just leaves that parameter out.
        try
        {
          url = url + "&a=" + Uri.EscapeDataString(new AssemblyName(Assembly.GetEntryAssembly().FullName).Name);
        }
        catch (Exception)
        {
        }

        // The popup comes from a DataTemplate in the resource dictionary. Its DataContext holds
        // the built string, which the first button later opens.
        var template = (DataTemplate)global::Resources.a()[LicenseFileNames.a1];
        var popup = (Popup)template.LoadContent();
        popup.DataContext = url;

        var okbtn = (Button)popup.FindName(LicenseFileNames.a2);
        okbtn.Click += (object sender, RoutedEventArgs e) =>
        {
          try
          {
            // Process.Start opens the string with the shell; any failure is ignored.
            Process.Start(popup.DataContext.ToString());
          }
          catch (Exception)
          {
            //no browser associated, no internet connection, etc
          }
        };
        var closebtn = (Button)popup.FindName(LicenseFileNames.a3);
        closebtn.Click += (object sender, RoutedEventArgs e) =>
        {
          popup.IsOpen = false;
          popup.Visibility = Visibility.Hidden;
        };

        popup.VerticalAlignment = VerticalAlignment.Center;
        popup.HorizontalAlignment = HorizontalAlignment.Center;
        popup.VerticalOffset = 0;
        popup.HorizontalOffset = 0;
        // The popup is centred on this host rather than placed at an offset.
        popup.Placement = PlacementMode.Center;
        popup.PlacementTarget = this;

        timer.Tick += (object sender, EventArgs e) =>
        {
          popup.IsOpen = true;
          timer.Stop();
        };

        // In the designer the popup is neither added nor scheduled.
        if (!DesignerProperties.GetIsInDesignMode(this))
        {
          overlayGrid.Children.Add(popup);
          timer.Start();
        }
      }

      return arrangedSize;
    }

    /// <summary>
    /// Measures its content.
    /// </summary>
    /// <param name="availableSize">A maximal size.</param>
    /// <returns>The value returned by the <see cref="FrameworkElement.MeasureOverride"/> method.</returns>
    protected override Size MeasureOverride(Size availableSize)
    {
      // The base FrameworkElement implementation returns a zero size, so the host's desired size
      // does not depend on its children. The background and overlay are still measured with the
      // full available size.
      var result = base.MeasureOverride(availableSize);
      backgroundRectangle.Measure(availableSize);
      overlayGrid.Measure(availableSize);
      // Recomputed on every measure pass for ArrangeOverride to read.
      licenseInvalid = validatedLicense.b() == Licensing2.LicenseStatus.a;
      if (null != contentVisual)
      {
        contentVisual.MeasureChild();
      }
      return result;
    }

    /// <summary>
    /// <para>
    /// An override of <see cref="FrameworkElement.OnRenderSizeChanged"/>.
    /// </para>
    /// <para>
    /// Will be called if the <see cref="UIElement.RenderSize"/> property has changed.
    /// </para>
    /// </summary>
    /// <param name="sizeInfo">The information about the changed size.</param>
    protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
    {
      base.OnRenderSizeChanged(sizeInfo);
      if (null != canvasControl)
      {
        // While the layout update below runs, any nested size change is ignored. The finally block
        // clears the guard even if one of the calls throws.
        if (!inRenderSizeChanged)
        {
          try
          {
            inRenderSizeChanged = true;
            canvasControl.InitializeLayout();
            // Listeners are told the "ViewPort" property changed, because the visible area depends
            // on the new size.
            canvasControl.OnPropertyChanged(new PropertyChangedEventArgs("ViewPort"));
            canvasControl.Invalidate();
          }
          finally
          {
            inRenderSizeChanged = false;
          }
        }
      }
    }

    /// <summary>
    /// Returns the number of available children of this host.
    /// </summary>
    /// <value>This value is either 2 or 3 depending on whether <see cref="CanvasContentHost.Visual"/> instance has been set.</value>
    /// <seealso cref="VisualChildrenCount"/>
    /// <seealso cref="CanvasContentHost.GetVisualChild"/>
    protected override int VisualChildrenCount
    {
      get
      {
        if (null != contentVisual)
        {
          return 3;
        }
        return 2;
      }
    }

    #region Property CanvasControl

    internal CanvasControl CanvasControl
    {
      get { return canvasControl; }
      set { canvasControl = value; }
    }

    #endregion

    #region Property InterceptMouseEvents

    /// <summary>
    /// Gets or sets a value indicating whether to handle mouse events in the canvas.
    /// </summary>
    /// <value>
    /// if set to <c>true</c> the canvas will handle mouse events.
    /// </value>
    internal bool InterceptMouseEvents
    {
      get { return interceptMouseEvents; }
      set
      {
        interceptMouseEvents = value;
        // Turning either interception on makes the full-size inputRectangle hit-testable. Events
        // whose original source is that rectangle skip the Preview handling and reach the bubbling
        // handlers instead.
        inputRectangle.IsHitTestVisible = interceptMouseEvents || interceptTouchEvents;
      }
    }

    #endregion

    #region Property InterceptTouchEvents

    /// <summary>
    /// Gets or sets a value indicating whether to handle touch events in the canvas.
    /// </summary>
    /// <value>
    /// if set to <c>true</c> the canvas will handle touch events.
    /// </value>
    internal bool InterceptTouchEvents
    {
      get { return interceptTouchEvents; }
      set { interceptTouchEvents = value; inputRectangle.IsHitTestVisible = interceptMouseEvents || interceptTouchEvents; }
    }

    #endregion

    #region Property InterceptKeyEvents

    /// <summary>
    /// Gets or sets a value indicating whether to handle key events in the canvas.
    /// </summary>
    /// <value>
    /// if set to <c>true</c> the canvas will handle key events.
    /// </value>
    internal bool InterceptKeyEvents
    {
      get { return interceptKeyEvents; }
      set { interceptKeyEvents = value; }
    }

    #endregion

    #region Outgoing Touch Events
    /// <summary>
    /// Tunnel event handler
    /// </summary>
    protected override void OnPreviewTouchDown(TouchEventArgs e)
    {
      // When intercepting, the touch is captured and processed in the tunnelling phase. Marking it
      // handled also marks the bubbling TouchDown, so OnTouchDown does not process it again.
      if (InterceptTouchEvents)
      {
        CaptureTouch(e.TouchDevice);
        touchInputHandler.OnTouchDown(e, canvasControl);
        e.Handled = true;
      }
      base.OnPreviewTouchDown(e);
    }
    #endregion

    #region Outgoing MouseEvents

    /// <summary>
    /// Tunnel event handler
    /// </summary>
    protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
    {
      // Marking the tunnelling event handled also marks its bubbling pair, so OnMouseDown does not
      // run HandleMouseDown a second time for the same press. The same holds for the other Preview
      // handlers below.
      if (InterceptMouseEvents && e.OriginalSource != inputRectangle)
      {
        HandleMouseDown(e);
        e.Handled = true;
      }
      base.OnPreviewMouseDown(e);
    }

    /// <summary>
    /// Tunnel event handler
    /// </summary>
    protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
    {
      if (InterceptMouseEvents && e.OriginalSource != inputRectangle)
      {
        HandleMouseUp(e);
        e.Handled = true;
      }
      base.OnPreviewMouseUp(e);
    }

    /// <summary>
    /// Tunnel event handler
    /// </summary>
    protected override void OnPreviewMouseMove(MouseEventArgs e)
    {
      if (InterceptMouseEvents && e.OriginalSource != inputRectangle)
      {
        HandleMouseMove(e);
        e.Handled = true;
      }
      base.OnPreviewMouseMove(e);
    }

    /// <summary>
    /// Tunnel event handler
    /// </summary>
    protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
    {
      if (InterceptMouseEvents && e.OriginalSource != inputRectangle)
      {
        HandleMouseWheel(e);
        e.Handled = true;
      }
      base.OnPreviewMouseWheel(e);
    }

    #endregion

    #region Outgoing KeyEvents

    /// <summary>
    /// Tunnel event handler
    /// </summary>
    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
      // With key interception on, keys go to the canvas in the tunnelling phase and never reach
      // child elements.
      if (InterceptKeyEvents)
      {
        HandleKeyDown(e);
        e.Handled = true;
      }
      base.OnPreviewKeyDown(e);
    }

    /// <summary>
    /// Tunnel event handler
    /// </summary>
    protected override void OnPreviewKeyUp(KeyEventArgs e)
    {
      if (InterceptKeyEvents)
      {
        HandleKeyUp(e);
        e.Handled = true;
      }
      base.OnPreviewKeyUp(e);
    }

    /// <summary>
    /// Tunnel event handler
    /// </summary>
    protected override void OnPreviewTextInput(TextCompositionEventArgs e)
    {
      if (InterceptKeyEvents)
      {
        HandleTextInput(e);
        e.Handled = true;
      }
      base.OnPreviewTextInput(e);
    }

    #endregion

    #region MouseEvents

    /// <summary>
    /// Bubbling event handler.
    /// </summary>
    protected override void OnMouseDown(MouseButtonEventArgs e)
    {
      base.OnMouseDown(e);
      // Mouse events that carry a stylus device are skipped; touch reaches the canvas only through
      // the touch handlers.
      if (IsStylusEvent(e))
      {
        return;
      }
      if (canvasControl == null)
      {
        return;
      }

      HandleMouseDown(e);
    }

    /// <summary>
    /// Starts a gesture or adds a button to it. It cancels any pending drag, takes focus, adds the
    /// button to pressedButtons, captures the mouse and records the press in world coordinates.
    /// </summary>
    private void HandleMouseDown(MouseButtonEventArgs args)
    {
      pendingDragTimer.CancelPending();

      // Focus is requested only while both this host and the canvas are enabled. A
      // SecurityException just leaves focus where it is.
      if (!IsKeyboardFocused && canvasControl.IsEnabled && IsEnabled)
      {
        try
        {
          Focus();
        }
        catch (SecurityException)
        {
          //Focus not granted due to security restrictions.
          //That's okay, no action needed because (browser) security is in control.
        }
      }

      System.Windows.Point wpfMousePosition = args.GetPosition(this);
      lastMousePosition = PointD.From(wpfMousePosition);
      var logicalLocation = canvasControl.ViewToWorld(lastMousePosition);

      var mod = GetChangedButton(args);
      pressedButtons |= mod;

      // SubTree capture keeps moves and the release coming to this host even after the pointer
      // leaves it.
      if (Mouse.Captured != this)
      {
        Mouse.Capture(this, CaptureMode.SubTree);
      }

      var ctrlShiftAlt = Keyboard.Modifiers;
      var mod2 = modifiers ^ ctrlShiftAlt;
      // The assignment inside the argument list stores the current modifiers for the next XOR.
      pressEvent = new MouseInputEventArgs(MouseEventKind.Pressed, logicalLocation, mod, mod2, pressedButtons, modifiers = ctrlShiftAlt);

      // Only the first button of a gesture resets the start point, the start time and dragging.
      // With Left held, pressing Right gives pressedButtons Left|Right and mod Right, so the Left
      // press start is kept.
      if (pressedButtons == mod)
      {
        pressLocation = logicalLocation;
        pressTime = DateTime.Now;
        dragging = false;
      }
      canvasControl.OnMouse2DExited(pressEvent);
    }

    /// <summary>
    /// Mouse events promoted from stylus or touch input carry a StylusDevice.
    /// </summary>
    private bool IsStylusEvent(MouseEventArgs args)
    {
      return args.StylusDevice != null;
    }

    /// <summary>
    /// Bubbling event handler.
    /// </summary>
    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      if (canvasControl == null)
      {
        return;
      }
      if (IsStylusEvent(e))
      {
        return;
      }

      HandleMouseMove(e);
    }

    /// <summary>
    /// With no button down this is a hover move. With a button down it either drags at once or
    /// stores a pending drag, depending on elapsed time and distance from the press.
    /// </summary>
    private void HandleMouseMove(MouseEventArgs args)
    {
      var wpfMousePosition = args.GetPosition(this);
      lastMousePosition = PointD.From(wpfMousePosition);
      var logicalLocation = canvasControl.ViewToWorld(lastMousePosition);
      var ctrlShiftAlt = Keyboard.Modifiers;
      var mod2 = modifiers ^ ctrlShiftAlt;
      // No button down: any stale press is dropped, a Moved event goes to OnMouse2DEntered, and
      // auto-scrolling stops.
      if (pressedButtons == MouseButtonFlags.None)
      {
        pressEvent = null;
        canvasControl.OnMouse2DEntered(new MouseInputEventArgs(MouseEventKind.Moved, logicalLocation, MouseButtonFlags.None, mod2, pressedButtons, modifiers = ctrlShiftAlt));
        if (autoDragScroller.IsRunning())
        {
          autoDragScroller.Stop();
        }
      }
      else
      {
        // When UpdateDragPoint returns true, pressEvent is cleared so the later release cannot
        // extend a click count.
        if (autoDragScroller.UpdateDragPoint(lastMousePosition))
        {
          pressEvent = null;
        }

        // t1 is the time since the press. Once it reaches DragTime, every move drags immediately.
        var t1 = DateTime.Now.Subtract(pressTime);
        var t2 = canvasControl.DragTime;

        if (!(t1 < t2))
        {
          pendingDragTimer.CancelPending();
          dragging = true;
          pressEvent = null;
          canvasControl.OnMouse2DDragged(new MouseInputEventArgs(MouseEventKind.Dragged, logicalLocation, MouseButtonFlags.None, mod2, pressedButtons, modifiers = ctrlShiftAlt));
          return;
        }

        // Set before the timer can start, so FirePending finds its host.
        pendingDragTimer.owner = this;

        var delta = logicalLocation - pressLocation;
        var dragSize = (Size)canvasControl.DragSize;
        var zoom = canvasControl.Zoom;

        // The threshold is in world units: half of DragSize in view pixels divided by Zoom. For
        // example, a DragSize of 4×4 at Zoom 2 gives 1 unit, so a move of 1.5 in X starts the
        // drag.
        if (Math.Abs(delta.X) > dragSize.Width * 0.5 / zoom
            || Math.Abs(delta.Y) > dragSize.Height * 0.5 / zoom)
        {
          // A press time of tick 0 makes t1 huge, so every later move of this gesture takes the
          // immediate-drag branch above.
          pressTime = new DateTime(0);
          pendingDragTimer.CancelPending();
          dragging = true;
          pressEvent = null;
          canvasControl.OnMouse2DDragged(new MouseInputEventArgs(MouseEventKind.Dragged, logicalLocation, MouseButtonFlags.None, mod2, pressedButtons, modifiers = ctrlShiftAlt));
        }
        else
        {
          // The latest move is kept. If the timer is idle, it fires after the rest of DragTime;
          // for example, a DragTime of 300 ms and 120 ms since the press give 180 ms. Later moves
          // only replace the stored event and do not restart the countdown.
          pendingDragTimer.pendingEvent = new MouseInputEventArgs(MouseEventKind.Dragged, logicalLocation, MouseButtonFlags.None, mod2, pressedButtons, modifiers = ctrlShiftAlt);
          if (!pendingDragTimer.IsEnabled)
          {
            pendingDragTimer.Interval = t2 - t1;
            pendingDragTimer.StartPending();
          }
        }
      }
    }

    /// <summary>
    /// Bubbling event handler.
    /// </summary>
    protected override void OnMouseUp(MouseButtonEventArgs e)
    {
      base.OnMouseUp(e);
      if (canvasControl == null)
      {
        return;
      }

      if (IsStylusEvent(e))
      {
        return;
      }

      HandleMouseUp(e);
    }

    /// <summary>
    /// Clears the released button, releases capture after the last button, always reports the
    /// release, then decides whether a click or multi-click follows.
    /// </summary>
    private void HandleMouseUp(MouseButtonEventArgs args)
    {
      var mod = GetChangedButton(args);
      pressedButtons &= ~mod;

      // Capture is released only when no button remains down, so a chord keeps capture until its
      // last release.
      if (Mouse.Captured == this && pressedButtons == MouseButtonFlags.None)
      {
        Mouse.Capture(null);
      }

      pendingDragTimer.CancelPending();

      var wpfMousePosition = args.GetPosition(this);
      lastMousePosition = PointD.From(wpfMousePosition);
      var logicalLocation = canvasControl.ViewToWorld(lastMousePosition);
      if (pressedButtons == MouseButtonFlags.None)
      {
        if (autoDragScroller.IsRunning())
        {
          autoDragScroller.Stop();
        }
      }

      var ctrlShiftAlt = Keyboard.Modifiers;
      var mod2 = modifiers ^ ctrlShiftAlt;
      var doubleClickSize = (Size)canvasControl.DoubleClickSize;
      var doubleClickTime = canvasControl.DoubleClickTime;
      canvasControl.OnMouse2DReleased(new MouseInputEventArgs(MouseEventKind.Released, logicalLocation, mod, mod2, pressedButtons, modifiers = ctrlShiftAlt));

      // A release that ends a drag produces no click.
      if (dragging)
      {
        return;
      }

      // Without a press event, for example after an earlier release of a chord or an auto-scroll,
      // the click starts a fresh count of 1.
      if (pressEvent == null)
      {
        clickCount = 1;
        lastClickTime = DateTime.Now;
        lastClickButtons = mod;
        lastClickLocation = logicalLocation;
        canvasControl.OnMouse2DClicked(new MouseInputEventArgs(MouseEventKind.Clicked, logicalLocation, mod, mod2, pressedButtons, modifiers = ctrlShiftAlt, 0, clickCount));
        return;
      }

      // The multi-click tolerance is also in world units: half of DoubleClickSize divided by Zoom
      // on each axis.
      double zoom = canvasControl.Zoom;
      double width = doubleClickSize.Width * 0.5 / zoom;
      double height = doubleClickSize.Height * 0.5 / zoom;
      // Only a release of the most recently pressed button counts. The count grows while each
      // release falls within the tolerance box around the previous click, within DoubleClickTime
      // and with the same button. For example, three quick Left clicks in place give counts 1, 2
      // and 3.
      if (pressEvent.ChangedButtons == mod)
      {
        var now = DateTime.Now;
        if (Math.Abs(lastClickLocation.X - logicalLocation.X) < width
            && Math.Abs(lastClickLocation.Y - logicalLocation.Y) < height
            && now.Subtract(lastClickTime) < doubleClickTime
            && lastClickButtons == mod)
        {
          clickCount++;
        }
        else
        {
          clickCount = 1;
        }
        lastClickTime = now;
        lastClickButtons = mod;
        lastClickLocation = logicalLocation;
        pressEvent = null;
        canvasControl.OnMouse2DClicked(new MouseInputEventArgs(MouseEventKind.Clicked, logicalLocation, mod, mod2, pressedButtons, modifiers = ctrlShiftAlt, 0, clickCount));
      }

      pressEvent = null;
    }

    /// <summary>
    /// Bubbling event handler.
    /// </summary>
    protected override void OnMouseEnter(MouseEventArgs e)
    {
      // Set before the early returns, so NotifyPointerMoved knows the pointer is over the host
      // even for stylus events.
      mouseInside = true;
      base.OnMouseEnter(e);
      if (IsStylusEvent(e))
      {
        return;
      }

      if (canvasControl == null)
      {
        return;
      }

      pendingDragTimer.CancelPending();
      // Enter and leave report lastMousePosition, not the position in the event args.
      var logicalLocation = canvasControl.ViewToWorld(lastMousePosition);
      var ctrlShiftAlt = Keyboard.Modifiers;
      var mod2 = modifiers ^ ctrlShiftAlt;
      canvasControl.OnMouse2DMoved(new MouseInputEventArgs(MouseEventKind.Entered, logicalLocation, MouseButtonFlags.None, mod2, pressedButtons, modifiers = ctrlShiftAlt));
    }

    /// <summary>
    /// Bubbling event handler.
    /// </summary>
    protected override void OnMouseLeave(MouseEventArgs e)
    {
      mouseInside = false;
      base.OnMouseLeave(e);

      if (IsStylusEvent(e))
      {
        return;
      }

      if (canvasControl == null)
      {
        return;
      }

      pendingDragTimer.CancelPending();
      var logicalLocation = canvasControl.ViewToWorld(lastMousePosition);
      var ctrlShiftAlt = Keyboard.Modifiers;
      var mod2 = modifiers ^ ctrlShiftAlt;
      canvasControl.OnMouse2DExited(new MouseInputEventArgs(MouseEventKind.Exited, logicalLocation, MouseButtonFlags.None, mod2, pressedButtons, modifiers = ctrlShiftAlt));
    }

    /// <summary>
    /// NotifyPointerMoved sends pointer events only while this is true.
    /// </summary>
    private bool mouseInside;
    private readonly Rectangle inputRectangle;

    /// <summary>
    /// Bubbling event handler.
    /// </summary>
    protected override void OnMouseWheel(MouseWheelEventArgs e)
    {
      base.OnMouseWheel(e);
      if (canvasControl == null)
      {
        return;
      }

      HandleMouseWheel(e);
    }

    private void HandleMouseWheel(MouseWheelEventArgs args)
    {
      // A wheel event reports the last recorded position, the wheel Delta and a click count of 0.
      var logicalLocation = canvasControl.ViewToWorld(lastMousePosition);
      var ctrlShiftAlt = Keyboard.Modifiers;
      var mod2 = modifiers ^ ctrlShiftAlt;
      canvasControl.OnMouse2DWheelTurned(new MouseInputEventArgs(MouseEventKind.WheelTurned, logicalLocation, MouseButtonFlags.None, mod2, pressedButtons, modifiers = ctrlShiftAlt, args.Delta, 0));
    }

    #endregion

    #region Touch Events

    /// <summary>
    /// Bubbling event handler.
    /// </summary>
    protected override void OnTouchDown(TouchEventArgs e)
    {
      base.OnTouchDown(e);
      if (canvasControl == null) { return; }
      // Capturing the touch device keeps its later moves and lift coming to this host.
      CaptureTouch(e.TouchDevice);

      touchInputHandler.OnTouchDown(e, canvasControl);
    }

    protected override void OnTouchMove(TouchEventArgs e)
    {
      base.OnTouchMove(e);
      if (canvasControl == null) { return; }
      // Moves are queued rather than handled one by one.
      touchInputHandler.QueueTouchEvent(e, canvasControl);
    }

    /// <summary>
    /// Bubbling event handler.
    /// </summary>
    protected override void OnTouchUp(TouchEventArgs e)
    {
      base.OnTouchUp(e);
      if (canvasControl == null) { return; }
      touchInputHandler.OnTouchUp(e, canvasControl);
    }

    /// <summary>
    /// Bubbling event handler
    /// </summary>
    /// <inheritdoc />
    protected override void OnTouchEnter(TouchEventArgs e)
    {
      base.OnTouchEnter(e);
      if (canvasControl == null) { return; }
      touchInputHandler.OnTouchMove(e, canvasControl);
    }

    protected override void OnTouchLeave(TouchEventArgs e)
    {
      base.OnTouchLeave(e);
      if (canvasControl == null) { return; }
      touchInputHandler.OnTouchEnd(e, canvasControl);
    }

    /// <summary>
    /// The active touches as reported by the touch handler; marked NotNull.
    /// </summary>
    [NotNull]
    public IListEnumerable<TouchContact> GetInputHandlers()
    {
      return touchInputHandler.GetActiveTouches();
    }
    #endregion

    #region Drag & Drop

    /// <summary>
    /// Bubbling event handler.
    /// </summary>
    protected override void OnDragOver(DragEventArgs drgevent)
    {
      base.OnDragOver(drgevent);
      if (canvasControl == null)
        return;

      Point wpfDragPosition = drgevent.GetPosition(this);
      lastMousePosition = PointD.From(wpfDragPosition);
      // During an external drag the auto-scroller follows the pointer. When UpdateDragPoint
      // returns true, the shown effect becomes Scroll and the event is marked handled.
      if (autoDragScroller.UpdateDragPoint(lastMousePosition))
      {
        drgevent.Effects = DragDropEffects.Scroll;
        drgevent.Handled = true;
      }
    }

    /// <summary>
    /// Bubbling event handler.
    /// </summary>
    protected override void OnDragLeave(DragEventArgs e)
    {
      base.OnDragLeave(e);
      if (autoDragScroller.IsRunning())
      {
        autoDragScroller.Stop();
      }
    }

    /// <summary>
    /// Bubbling event handler.
    /// </summary>
    protected override void OnDrop(DragEventArgs drgevent)
    {
      if (autoDragScroller.IsRunning())
      {
        autoDragScroller.Stop();
        // The Scroll bit is removed from Effects before base handling, because scrolling has
        // ended.
        drgevent.Effects &= ~DragDropEffects.Scroll;
      }

      base.OnDrop(drgevent);
    }
    #endregion

    #region Capture Events

    /// <summary>
    /// Bubbling event handler.
    /// </summary>
    protected override void OnGotMouseCapture(MouseEventArgs e)
    {
      base.OnGotMouseCapture(e);
      ReleaseMissingButtons(e);
    }

    /// <summary>
    /// The two arrays are parallel, pairing each flag with its WPF button. Any button still counted
    /// in pressedButtons but reported up by the device gets a synthetic release through
    /// HandleMouseUp. For example, with Left|Right counted and only Right down, Left is released.
    /// </summary>
    private void ReleaseMissingButtons(MouseEventArgs args)
    {
      MouseButtonFlags[] array = { MouseButtonFlags.Left, MouseButtonFlags.Right, MouseButtonFlags.Middle, MouseButtonFlags.X1, MouseButtonFlags.X2 };
      var array2 = new[]
                     {
                       MouseButton.Left,
                       MouseButton.Right,
                       MouseButton.Middle,
                       MouseButton.XButton1,
                       MouseButton.XButton2
                     };

      var mod = GetPressedButtons(args);
      for (int i = 0; i < array.Length; i++)
      {
        MouseButtonFlags mod2 = array[i];
        MouseButton button = array2[i];
        if ((pressedButtons & mod2) == mod2 && (mod & mod2) != mod2)
        {
          HandleMouseUp(new MouseButtonEventArgs(args.MouseDevice, args.Timestamp, button));
        }
      }
    }

    /// <summary>
    /// Bubbling event handler.
    /// </summary>
    protected override void OnLostMouseCapture(MouseEventArgs e)
    {
      base.OnLostMouseCapture(e);
      pendingDragTimer.CancelPending();
      if (autoDragScroller.IsRunning())
      {
        autoDragScroller.Stop();
      }

      Point wpfMousePosition = e.GetPosition(this);
      lastMousePosition = PointD.From(wpfMousePosition);
      var logicalLocation = canvasControl.ViewToWorld(lastMousePosition);
      // All remaining buttons are reported as changed, and pressedButtons is reset to None before
      // the event is built.
      var mod = pressedButtons;
      pressedButtons = MouseButtonFlags.None;
      var ctrlShiftAlt = Keyboard.Modifiers;
      var mod2 = modifiers ^ ctrlShiftAlt;
      canvasControl.OnMouse2DLostCapture(new MouseInputEventArgs(MouseEventKind.LostCapture, logicalLocation, mod, mod2, pressedButtons, modifiers = ctrlShiftAlt));
    }

    protected override void OnLostTouchCapture(TouchEventArgs e)
    {
      base.OnLostTouchCapture(e);
      touchInputHandler.OnTouchCancel(e, canvasControl);
    }

    #endregion

    #region KeyEvents

    /// <summary>
    /// Bubbling event handler.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);
      HandleKeyDown(e);
    }

    private void HandleKeyDown(KeyEventArgs args)
    {
      // If the modifier set differs from the stored one, NotifyPointerMoved sends a pointer event
      // at the last position before the key event is forwarded.
      var ctrlShiftAlt = modifiers;
      modifiers = Keyboard.Modifiers;
      if (ctrlShiftAlt != modifiers)
      {
        NotifyPointerMoved();
      }
      if (canvasControl != null)
      {
        canvasControl.OnCompoundKeyPressed(new CanvasKeyEventArgs(KeyEventKind.Pressed, args));
      }
    }

    /// <summary>
    /// Bubbling event handler.
    /// </summary>
    protected override void OnTextInput(TextCompositionEventArgs e)
    {
      base.OnTextInput(e);
      if (canvasControl == null)
        return;

      HandleTextInput(e);
    }

    private void HandleTextInput(TextCompositionEventArgs args)
    {
      canvasControl.OnCompoundKeyTyped(new CanvasKeyEventArgs(args));
    }

    /// <summary>
    /// Bubbling event handler.
    /// </summary>
    protected override void OnKeyUp(KeyEventArgs e)
    {
      base.OnKeyUp(e);
      HandleKeyUp(e);
    }

    private void HandleKeyUp(KeyEventArgs args)
    {
      var ctrlShiftAlt = modifiers;
      modifiers = Keyboard.Modifiers;
      if (ctrlShiftAlt != modifiers)
      {
        NotifyPointerMoved();
      }
      if (canvasControl != null)
      {
        canvasControl.OnCompoundKeyReleased(new CanvasKeyEventArgs(KeyEventKind.Released, args));
      }
    }

    #endregion

    /// <summary>
    /// Maps the WPF button to its flag; any other value throws ArgumentOutOfRangeException.
    /// </summary>
    private static MouseButtonFlags GetChangedButton(MouseButtonEventArgs args)
    {
      var changedButton = args.ChangedButton;
      switch (changedButton)
      {
        case MouseButton.Left: return MouseButtonFlags.Left;
        case MouseButton.Right: return MouseButtonFlags.Right;
        case MouseButton.Middle: return MouseButtonFlags.Middle;
        case MouseButton.XButton1: return MouseButtonFlags.X1;
        case MouseButton.XButton2: return MouseButtonFlags.X2;
        default: throw new ArgumentOutOfRangeException();
      }
    }

    /// <summary>
    /// Builds the flags from the live button states in the event args, independent of
    /// pressedButtons.
    /// </summary>
    private static MouseButtonFlags GetPressedButtons(MouseEventArgs args)
    {
      MouseButtonFlags mod = MouseButtonFlags.None;
      if (args.LeftButton == MouseButtonState.Pressed)
      {
        mod |= MouseButtonFlags.Left;
      }
      if (args.RightButton == MouseButtonState.Pressed)
      {
        mod |= MouseButtonFlags.Right;
      }
      if (args.MiddleButton == MouseButtonState.Pressed)
      {
        mod |= MouseButtonFlags.Middle;
      }
      if (args.XButton1 == MouseButtonState.Pressed)
      {
        mod |= MouseButtonFlags.X1;
      }
      if (args.XButton2 == MouseButtonState.Pressed)
      {
        mod |= MouseButtonFlags.X2;
      }
      return mod;
    }

    /// <summary>
    /// Replays the pointer at lastMousePosition while the mouse is inside: a Moved event with no
    /// button down, otherwise a Dragged event.
    /// </summary>
    internal void NotifyPointerMoved()
    {
      if (canvasControl == null)
      {
        return;
      }
      if (mouseInside)
      {
        var logicalLocation = canvasControl.ViewToWorld(lastMousePosition);
        var ctrlShiftAlt = Keyboard.Modifiers;
        var mod2 = modifiers ^ ctrlShiftAlt;
        if (pressedButtons == MouseButtonFlags.None)
        {
          canvasControl.OnMouse2DEntered(new MouseInputEventArgs(MouseEventKind.Moved, logicalLocation, MouseButtonFlags.None, mod2, pressedButtons, modifiers = ctrlShiftAlt));
        }
        else
        {
          //Button is down.
          canvasControl.OnMouse2DDragged(new MouseInputEventArgs(MouseEventKind.Dragged, logicalLocation, MouseButtonFlags.None, mod2, pressedButtons, modifiers = ctrlShiftAlt));
        }
      }
      // Runs even when the mouse is not inside, so every active touch is cancelled on each call.
      touchInputHandler.CancelAllTouches();
    }
  }
}
