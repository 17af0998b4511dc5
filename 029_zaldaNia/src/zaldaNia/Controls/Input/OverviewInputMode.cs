/*
 * Turns the canvas it is installed on into an overview of a second, linked canvas. The linked
 * canvas's whole content is fitted into this canvas, and its viewport is drawn on top as a marker
 * rectangle. Five sub modes turn user input into changes of the linked canvas: they are created
 * lazily through overridable factory methods and added in Initialize. Dragging the marker
 * recenters the linked view, the corner handle zooms it, clicks and taps zoom, keyboard commands
 * are forwarded, and wheel turns are forwarded or turned into zoom commands. Assigning
 * LinkedCanvas subscribes to its events, so viewport changes reset the marker, and content, size
 * or projection changes refit the overview in UpdateOverview. Install registers the marker and
 * overrides settings of the host canvas, and Uninstall restores them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using JetBrains.Annotations;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.ObjectCollections;
using Visibility=System.Windows.Visibility;
using zaldaNia.Input;
using zaldaNia.Utils;

namespace zaldaNia.Controls.Input
{
  /// <summary>
  /// An input mode that allows the user to manipulate a linked <see cref="CanvasControl"/> via keyboard, mouse interactions or handles.
  /// </summary>
  /// <remarks>
  /// The mode installs a navigation tool that will show the currently shown <see cref="CanvasControl.Viewport"/>
  /// as a rectangle with the <see cref="Template">new viewport template</see>. The user can then drag the rectangle around to
  /// scroll the linked canvas or resize it via resize handles to zoom.
  /// </remarks>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public class OverviewInputMode : CanvasInputMode
  {
    /// <summary>
    /// The canvas being navigated; null means nothing is linked, and the handlers check it before
    /// forwarding commands or reading its geometry.
    /// </summary>
    [CanBeNull]
    private CanvasControl linkedCanvas;
    /// <summary>
    /// Group created in Install that holds the viewport marker; Uninstall removes it and clears the
    /// field, so Uninstall relies on a preceding Install.
    /// </summary>
    private IEnabledHandler enabledHandler;
    /// <summary>
    /// Created once in the constructor so that the LinkedCanvas setter subscribes and later
    /// unsubscribes the very same delegate instance on ViewportChanged.
    /// </summary>
    private readonly PropertyChangedEventHandler viewportPropertyChangedHandler;
    /// <summary>
    /// This and the next three fields hold the host canvas settings captured in Install and written
    /// back in Uninstall.
    /// </summary>
    private MouseWheelBehaviors oldMouseWheelBehavior;
    private ScrollBarVisibility oldHorizontalScrollBarVisibility;
    private ScrollBarVisibility oldVerticalScrollBarVisibility;
    private bool oldAutoDrag;
    /// <summary>
    /// Marker rectangle in world coordinates, reset in place from the linked viewport. It is the
    /// item drawn by PartialOverview, hit-tested by IsVisible and read by the resize handle; the
    /// 100 by 100 start value only lasts until the first viewport update.
    /// </summary>
    private readonly SimpleRect rectangleVisibleLocation = new SimpleRect(0,0,100,100);
    /// <summary>
    /// Read by CanvasControl_ViewportChanged; when false, UpdatedVisual events of the linked canvas
    /// no longer schedule a deferred redraw.
    /// </summary>
    private bool autoViewportMarkerActivation = true;
    /// <summary>
    /// Debounce timer: a burst of UpdatedVisual events starts it once, and a single invalidation
    /// follows 300 ms later.
    /// </summary>
    private readonly DispatcherTimer updateVisualsTimer;
    /// <summary>
    /// The sub mode fields stay null until their property getters first run the matching Create
    /// method.
    /// </summary>
    private HandleInputMode handleInputMode;
    private MoveInputMode moveInputMode;
    private ClickInputMode clickInputMode;
    private TapInputMode tapInputMode;
    private KeyboardInputMode keyboardInputMode;
    [NotNull]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly ComponentResourceKey ViewportTemplateKey;
    /// <summary>
    /// Default command list shared by all instances, filled in the static constructor and copied
    /// into each instance's SupportedCommands.
    /// </summary>
    private static readonly List<ICommand> keyboardCommands;
    /// <summary>
    /// Per-instance commands; its add and remove events keep the KeyboardInputMode bindings in step
    /// with the collection.
    /// </summary>
    private readonly ObservableCollection<ICommand> supportedCommands;

    /// <summary>
    /// Gets or sets whether the overview is refreshed automatically after the linked canvas has updated its visual.
    /// </summary>
    public bool AutoViewportMarkerActivation
    {
      get { return autoViewportMarkerActivation; }
      set { autoViewportMarkerActivation = value; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OverviewInputMode"/> class.
    /// </summary>
    public OverviewInputMode()
    {
      // By default wheel turns zoom the linked canvas; see control_MouseWheel for how the flags
      // are combined.
      MouseWheelBehavior = MouseWheelBehaviors.Zoom;
      // A margin of 5 on each side, used by UpdateOverview when fitting the linked content into
      // this canvas.
      InsetsOf = new InsetsD(5);
      // initialize the timer helper
      viewportPropertyChangedHandler = Viewport_PropertyChanged;
      // Created disabled; only CanvasControl_ViewportChanged starts it.
      updateVisualsTimer = new DispatcherTimer();
      updateVisualsTimer.IsEnabled = false;
      updateVisualsTimer.Interval = TimeSpan.FromMilliseconds(300);
      updateVisualsTimer.Tick += UpdateHelper_Tick;
      // initialize the supported commands
      supportedCommands = new ObservableCollection<ICommand>();
      // The defaults are copied before the add and remove handlers are attached, so they are bound
      // later, when CreateKeyboardInputMode walks SupportedCommands.
      foreach (var command in keyboardCommands) supportedCommands.Add(command);
      supportedCommands.ItemAdded += supportedCommands_ItemAdded;
      supportedCommands.ItemRemoved += supportedCommands_ItemRemoved;
    }

    /// <summary>
    /// Each getter below creates its mode on first access, so overrides of the Create methods take
    /// effect when the modes are added here.
    /// </summary>
    protected override void Initialize()
    {
      base.Initialize();
      Add(HandleInputMode);
      Add(MoveInputMode);
      Add(ClickInputMode);
      Add(TapInputMode);
      Add(KeyboardInputMode);
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [NotNull]
    public HandleInputMode HandleInputMode
    {
      get { return handleInputMode ?? (handleInputMode = CreateHandleInputMode()); }
    }

    [NotNull]
    protected virtual HandleInputMode CreateHandleInputMode()
    {
      HandleInputMode mode = new HandleInputMode();
      // Handle size is set to 10 and handles are grouped; a touch press is recognized as tap or
      // click.
      mode.HandleSize = 10;
      mode.AutoGroupHandles = true;
      mode.PressedRecognizerTouch = PressedRecognizer.TapOrClick;
      // The only handle is the resize handle at the bottom-right corner of the marker.
      mode.Handles.Add(new OverviewResizeHandle(this));
      return mode;
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [NotNull]
    public MoveInputMode MoveInputMode
    {
      get { return moveInputMode ?? (moveInputMode = CreateMoveInputMode()); }
    }

    [NotNull]
    protected virtual MoveInputMode CreateMoveInputMode()
    {
      // Dragging can start only where IsVisible accepts the point, i.e. on the marker, and
      // OverviewDragHandle turns the drag into recentering of the linked canvas.
      MoveInputMode inputMode = new MoveInputMode
                                       {
                                         HitTestable = HitTestables.Create(IsVisible),
                                         PositionHandler = new OverviewDragHandle(this),
                                         PressedRecognizer = PressedRecognizer.TapOrClick
                                       };
      inputMode.SetHotSpot(20);
      return inputMode;
    }

    /// <summary>
    /// Provides access to the internal clicking recognizer.
    /// </summary>
    [NotNull]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public ClickInputMode ClickInputMode
    {
      get { return clickInputMode ?? (clickInputMode = CreateClickInputMode()); }
    }

    [NotNull]
    protected virtual ClickInputMode CreateClickInputMode()
    {
      ClickInputMode inputMode = new ClickInputMode();
      // A click asks the linked canvas to zoom, see ClickInputMode_ClickPerformed.
      inputMode.ClickPerformed += ClickInputMode_ClickPerformed;
      return inputMode;
    }

    /// <summary>
    /// Provides access to the internal tap recognizer.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [NotNull]
    public TapInputMode TapInputMode
    {
      get { return tapInputMode ?? (tapInputMode = CreateTapInputMode()); }
    }

    [NotNull]
    protected virtual TapInputMode CreateTapInputMode()
    {
      TapInputMode inputMode = new TapInputMode();
      inputMode.NotifyTouchHover = 30;
      inputMode.FixPolicy = FixPolicy.None;
      // Taps zoom like clicks; holding a touch is handled by TapInputMode_TapHovering.
      inputMode.TapPerformed += TapInputMode_TapPerformed;
      inputMode.TapHovering += TapInputMode_TapHovering;
      return inputMode;
    }

    /// <summary>
    /// Provides access to the internal keyboard input mode.
    /// </summary>
    /// <remarks>
    /// This input mode currently supports keyboard navigation.
    /// </remarks>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [NotNull]
    public KeyboardInputMode KeyboardInputMode
    {
      get { return keyboardInputMode ?? (keyboardInputMode = CreateKeyboardInputMode()); }
    }

    [NotNull]
    protected virtual KeyboardInputMode CreateKeyboardInputMode()
    {
      // this input mode lets the user navigate in the linked canvas' viewport
      var result = new KeyboardInputMode();
      // Only commands accepted by IsSupportedCommand are bound, each routed through
      // ForwardExecuted and ForwardCanExecute so that they act on the linked canvas rather than on
      // this one.
      foreach (var command in SupportedCommands)
      {
        if (IsSupportedCommand(command))
        {
          result.AddCommand(command, ForwardExecuted, ForwardCanExecute);
        }
      }
      return result;
    }

    /// <summary>
    /// Runs once per type: creates the resource key for the default marker template and the default
    /// command list.
    /// </summary>
    static OverviewInputMode()
    {
      // initialize the ViewportTemplateKey key
      ViewportTemplateKey = new ComponentResourceKey(typeof (OverviewInputMode), "ViewportTemplateKey");

      // Capacity 20 leaves room beyond the 13 commands added below.
      keyboardCommands = new List<ICommand>(20);
      keyboardCommands.Add(ComponentCommands.MoveLeft);
      keyboardCommands.Add(ComponentCommands.MoveRight);
      keyboardCommands.Add(ComponentCommands.MoveUp);
      keyboardCommands.Add(ComponentCommands.MoveDown);
      keyboardCommands.Add(NavigationCommands.Zoom);
      keyboardCommands.Add(NavigationCommands.IncreaseZoom);
      keyboardCommands.Add(NavigationCommands.DecreaseZoom);
      keyboardCommands.Add(ComponentCommands.ScrollPageDown);
      keyboardCommands.Add(ComponentCommands.ScrollPageUp);
      keyboardCommands.Add(ComponentCommands.ScrollPageLeft);
      keyboardCommands.Add(ComponentCommands.ScrollPageRight);
      keyboardCommands.Add(CanvasControl.FitContentCommand);
      keyboardCommands.Add(CanvasControl.UpdateContentRectCommand);
    }

    /// <summary>
    /// Gets the list of commands that are supported in the keyboard input mode.
    /// </summary>
    /// <remarks>
    /// By default, a couple of navigation commands are supported, among them the
    /// <see cref="CanvasControl.FitContentCommand"/>.
    /// </remarks>
    [NotNull]
    public ICollection<ICommand> SupportedCommands
    {
      // Exposed as a plain collection, but adding or removing items still fires the events that
      // add or remove keyboard bindings.
      get { return supportedCommands; }
    }

    /// <summary>
    /// Returns whether the given command is supported by this input mode.
    /// </summary>
    /// <param name="command">The command to examine.</param>
    /// <returns>Whether the given command is supported.</returns>
    /// <remarks>
    /// The default implementation always returns true.
    /// </remarks>
    protected virtual bool IsSupportedCommand([NotNull] ICommand command) {return true;}

    /// <summary>
    /// Binds a newly added command to the keyboard mode with the forwarding handlers, provided
    /// IsSupportedCommand accepts it.
    /// </summary>
    private void supportedCommands_ItemAdded(object sender, ItemEventArgs<ICommand> e)
    {
      ICommand command = e.Item;
      // Every supported command added to SupportedCommands gets a keyboard binding.
      if(IsSupportedCommand(command))
      {
        KeyboardInputMode.AddCommand(command, ForwardExecuted, ForwardCanExecute);
      }
    }

    /// <summary>
    /// Unbinds with the same pair of delegates that ItemAdded registered, so the matching binding
    /// is removed.
    /// </summary>
    private void supportedCommands_ItemRemoved(object sender, ItemEventArgs<ICommand> e)
    {
      ICommand command = e.Item;
      if(IsSupportedCommand(command))
      {
        KeyboardInputMode.RemoveCommand(command, ForwardExecuted, ForwardCanExecute);
      }
    }

    /// <summary>
    /// Arrow moves are mapped to page scrolls on the linked canvas, e.g. MoveLeft becomes
    /// ScrollPageLeft. Commands that are not RoutedUICommand, or any command while nothing is
    /// linked, leave the event unhandled.
    /// </summary>
    private void ForwardCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      if(e.Command is RoutedUICommand && linkedCanvas != null)
      {
        RoutedUICommand command = (RoutedUICommand) e.Command;
        if(ReferenceEquals(command, ComponentCommands.MoveLeft))
        {
          command = ComponentCommands.ScrollPageLeft;
        }
        else if(ReferenceEquals(command, ComponentCommands.MoveDown))
        {
          command = ComponentCommands.ScrollPageDown;
        }
        else if(ReferenceEquals(command, ComponentCommands.MoveRight))
        {
          command = ComponentCommands.ScrollPageRight;
        }
        else if(ReferenceEquals(command, ComponentCommands.MoveUp))
        {
          command = ComponentCommands.ScrollPageUp;
        }

        // The query targets the linked canvas; marking the event handled stops it from being
        // answered again along the route.
        e.CanExecute = command.CanExecute(e.Parameter, linkedCanvas);
        e.Handled = true;
      }
    }

    /// <summary>
    /// Uses the same mapping as ForwardCanExecute and executes on the linked canvas; the event is
    /// marked handled only when the linked canvas accepted the command.
    /// </summary>
    private void ForwardExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      if(e.Command is RoutedUICommand && linkedCanvas != null)
      {
        RoutedUICommand command = (RoutedUICommand) e.Command;
        if(ReferenceEquals(command, ComponentCommands.MoveLeft))
        {
          command = ComponentCommands.ScrollPageLeft;
        }
        else if(ReferenceEquals(command, ComponentCommands.MoveDown))
        {
          command = ComponentCommands.ScrollPageDown;
        }
        else if(ReferenceEquals(command, ComponentCommands.MoveRight))
        {
          command = ComponentCommands.ScrollPageRight;
        }
        else if(ReferenceEquals(command, ComponentCommands.MoveUp))
        {
          command = ComponentCommands.ScrollPageUp;
        }

        if(command.CanExecute(e.Parameter, linkedCanvas))
        {
          command.Execute(e.Parameter, linkedCanvas);
          e.Handled = true;
        }
      }
    }

    /// <summary>
    /// Despite its name it is subscribed to the linked canvas's UpdatedVisual event in the
    /// LinkedCanvas setter.
    /// </summary>
    private void CanvasControl_ViewportChanged(object sender, RoutedEventArgs e)
    {
      // A running timer means a redraw is already pending; not restarting it keeps the 300 ms
      // delay from being pushed further out by each update.
      if(autoViewportMarkerActivation && !updateVisualsTimer.IsEnabled)
      {
        updateVisualsTimer.Start();
      }
    }

    /// <summary>
    /// One-shot tick: stopping first means one start gives one invalidation.
    /// </summary>
    private void UpdateHelper_Tick(object sender, EventArgs e)
    {
      updateVisualsTimer.Stop();
      // InputModeContext is null while the mode is not installed, so there is nothing to redraw
      // then.
      if (InputModeContext != null && linkedCanvas != null)
      {
        InvalidateCanvas();
      }
      updateVisualsTimer.IsEnabled = false;
    }

    /// <summary>
    /// Gets or sets the <see cref="CanvasControl"/> that this mode manipulates.
    /// </summary>
    [CanBeNull]
    public CanvasControl LinkedCanvas
    {
      get { return linkedCanvas; }
      set
      {
        // Assigning the same instance again is a no-op, which avoids subscribing twice.
        if(!ReferenceEquals(linkedCanvas, value))
        {
          if (linkedCanvas != null)
          {
            // Detach from the previous canvas before switching, so its events no longer reach this
            // mode.
            linkedCanvas.ContentRectChanged -= linkedCanvas_ContentRectChanged;
            linkedCanvas.ViewportChanged -= viewportPropertyChangedHandler;
            linkedCanvas.UpdatedVisual -= CanvasControl_ViewportChanged;
            linkedCanvas.ProjectionChanged -= LinkedCanvas_ProjectionChanged;
          }

          linkedCanvas = value;

          if (linkedCanvas != null)
          {
            // While not installed there is no host canvas; Install copies the projection then.
            if (Canvas != null)
            {
              Canvas.Projection = linkedCanvas.Projection;
            }

            linkedCanvas.ContentRectChanged += linkedCanvas_ContentRectChanged;
            linkedCanvas.ViewportChanged += viewportPropertyChangedHandler;
            linkedCanvas.UpdatedVisual += CanvasControl_ViewportChanged;
            // Both handlers are called directly so the overview is fitted and the marker matches
            // right away instead of waiting for the first change event; the arguments carry the
            // ContentRect property with null values.
            linkedCanvas_ContentRectChanged(linkedCanvas, new DependencyPropertyChangedEventArgs(CanvasControl.ContentRectProperty, null, null));
            Viewport_PropertyChanged(linkedCanvas, null);
            linkedCanvas.ProjectionChanged += LinkedCanvas_ProjectionChanged;
          }
        }
      }
    }

    /// <summary>
    /// Copies the linked viewport into the marker rectangle in place, so the canvas object
    /// registered in Install sees the new bounds, then requests a redraw.
    /// </summary>
    void Viewport_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if(InputModeContext != null && linkedCanvas != null)
      {
        rectangleVisibleLocation.Reset(linkedCanvas.Viewport);
        InvalidateCanvas();
      }
    }

    /// <summary>
    /// The overview takes over the new projection and refits, because the fit in UpdateOverview
    /// depends on whether a projection is in use.
    /// </summary>
    void LinkedCanvas_ProjectionChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      if(Canvas != null)
      {
        Canvas.Projection = linkedCanvas.Projection;
        UpdateOverview();
      }        
    }

    /// <summary>
    /// Adds the marker to a new group in the host's input mode group and then overrides the host
    /// settings after saving them for Uninstall.
    /// </summary>
    public override void Install(IInputModeContext context, ConcurrencyController controller)
    {
      base.Install(context, controller);

      CanvasControl control = context.CanvasControl;
      enabledHandler = control.InputModeGroup.AddGroup();
      // The group is moved to the back of the group order before the marker rectangle is added
      // with PartialOverview as its descriptor.
      enabledHandler.ToBack();
      enabledHandler.AddChild(rectangleVisibleLocation, new PartialOverview(this));

      if(linkedCanvas != null)
      {
        // Done here as well because the LinkedCanvas setter cannot apply the projection while no
        // host canvas exists.
        control.Projection = linkedCanvas.Projection;
      }

      // install mouse wheel and size changed handlers
      control.Mouse2DWheelTurned += control_MouseWheel;
      oldMouseWheelBehavior = control.MouseWheelBehavior;
      oldHorizontalScrollBarVisibility = control.HorizontalScrollBarPolicy;
      oldVerticalScrollBarVisibility = control.VerticalScrollBarPolicy;

      // Scroll bars are hidden because UpdateOverview fits the whole content into the view.
      control.HorizontalScrollBarPolicy = ScrollBarVisibility.Hidden;
      control.VerticalScrollBarPolicy = ScrollBarVisibility.Hidden;

      control.SizeChanged += canvasControl_SizeChanged;
      control.MouseWheelBehavior = MouseWheelBehaviors.None;

      //We do not support AutoDrag for this mode
      oldAutoDrag = control.AutoDrag;
      control.AutoDrag = false;
    }

    /// <summary>
    /// Zooms the linked canvas when the Zoom flag is set and either the Scroll flag is absent or
    /// Ctrl is held; otherwise the event is passed on as a scroll. With the default Zoom-only
    /// behavior every turn zooms.
    /// </summary>
    private void control_MouseWheel(object sender, Mouse2DEventArgs e)
    {
      if (linkedCanvas == null)
        return;

      bool isForwardingZoom = ((MouseWheelBehavior & MouseWheelBehaviors.Zoom) == MouseWheelBehaviors.Zoom);
      bool isForwardingScroll = ((MouseWheelBehavior & MouseWheelBehaviors.Scroll) == MouseWheelBehaviors.Scroll);
      if(isForwardingScroll || isForwardingZoom)
      {
        var cc = Canvas.GetKeyboardFocusTarget();
        // With OnlyWhenFocused the turn is ignored unless the overview's focus target has keyboard
        // focus itself or within it.
        if((this.MouseWheelBehavior & MouseWheelBehaviors.OnlyWhenFocused) == MouseWheelBehaviors.OnlyWhenFocused)
        {
          if(cc == null || (!((UIElement) cc).IsKeyboardFocused && !((UIElement) cc).IsKeyboardFocusWithin))
          {
            return;
          }
        }

        if(isForwardingZoom && ((!isForwardingScroll) || ((e.Modifiers & KeyModifiers.Control) == KeyModifiers.Control)))
        {
          // A delta of 0 matches neither branch and does nothing.
          double dy = e.Delta;
          if(dy > 0)
          {
            // The factor is raised to the size of the delta, e.g. factor 1.2 with delta 3 gives
            // 1.728; a negative delta uses its absolute value with DecreaseZoom instead.
            double zoom = Math.Pow(linkedCanvas.MouseWheelZoomFactor, dy);
            NavigationCommands.IncreaseZoom.Execute(zoom, linkedCanvas);
          }
          else if(dy < 0)
          {
            double zoom = Math.Pow(linkedCanvas.MouseWheelZoomFactor, -dy);
            NavigationCommands.DecreaseZoom.Execute(zoom, linkedCanvas);
          }
        }
        else
        {
          // Scrolling is delegated to the linked canvas's own wheel handling with the unchanged
          // event arguments.
          linkedCanvas.DoMouse2DWheelTurned(e); //forwards the scroll event to the linked canvas
        }
      }
    }

    /// <summary>
    /// Passes the clicked location as the parameter of the Zoom command, executed on the linked
    /// canvas.
    /// </summary>
    void ClickInputMode_ClickPerformed(object sender, ClickEventArgs e)
    {
      if(linkedCanvas != null)
      {
        NavigationCommands.Zoom.Execute(e.Location, linkedCanvas);
      }
    }

    void TapInputMode_TapPerformed(object sender, TapEventArgs e)
    {
      if (linkedCanvas != null)
      {
        NavigationCommands.Zoom.Execute(e.Location, linkedCanvas);
      }
    }
    /// <summary>
    /// Holding a touch inside the marker zooms in at the touch point; holding outside zooms out
    /// around the marker's center.
    /// </summary>
    void TapInputMode_TapHovering(object sender, TapEventArgs e)
    {
      if(linkedCanvas != null)
      {
        if(rectangleVisibleLocation.Contains(e.Location))
        {
          NavigationCommands.IncreaseZoom.Execute(e.Location, linkedCanvas);
        }
        else
        {
          NavigationCommands.DecreaseZoom.Execute(rectangleVisibleLocation.GetCenter(), linkedCanvas);
        }
      }
    }

    /// <summary>
    /// A size change of the overview refits it through the same path as a content change; the
    /// handler does not read its arguments.
    /// </summary>
    void canvasControl_SizeChanged(object sender, EventArgs e)
    {
      linkedCanvas_ContentRectChanged(linkedCanvas, default(DependencyPropertyChangedEventArgs));
    }

    /// <summary>
    /// Gets or sets a data template that is used to present the current viewport.
    /// </summary>
    [CanBeNull]
    public DataTemplate Template { get; set; }

    /// <summary>
    /// Gets or sets the mouse wheel behavior.
    /// </summary>
    [DefaultValue(MouseWheelBehaviors.Zoom)]
    public MouseWheelBehaviors MouseWheelBehavior { get; set; }

    /// <summary>
    /// Reverses Install: removing the group removes the marker, and the saved host settings are
    /// restored. LinkedCanvas keeps its value and its event subscriptions.
    /// </summary>
    public override void Uninstall(IInputModeContext context)
    {
      base.Uninstall(context);
      enabledHandler.Remove();
      enabledHandler = null;

      CanvasControl control = context.CanvasControl;
      control.MouseWheelBehavior = oldMouseWheelBehavior;
      control.Mouse2DWheelTurned -= control_MouseWheel;
      control.VerticalScrollBarPolicy = oldVerticalScrollBarVisibility;
      control.HorizontalScrollBarPolicy = oldHorizontalScrollBarVisibility;
      control.SizeChanged -= canvasControl_SizeChanged;
      control.AutoDrag = oldAutoDrag;
    }

    /// <summary>
    /// Refits the overview and cancels any pending deferred invalidation from the timer.
    /// </summary>
    void linkedCanvas_ContentRectChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      if (Canvas != null && linkedCanvas != null)
      {
        UpdateOverview();
      }
      updateVisualsTimer.Stop();
    }

    /// <summary>
    /// Gets or sets inset of the width/height used for fitting the viewport
    /// into the canvas' viewport.
    /// </summary>
    public InsetsD InsetsOf { get; set; }

    /// <summary>
    /// Called if either the content bounds or the viewport changes to update this mode's rectangle shown in the overview.
    /// </summary>
    protected virtual void UpdateOverview()
    {
      // Fits the linked content into this canvas minus the insets, e.g. a 210 by 110 canvas with
      // insets of 5 and content of 1000 by 400 gives min(200/1000, 100/400) = 0.2.
      if (linkedCanvas != null && Canvas != null)
      {
        //insert left
        double insertLeft = InsetsOf.Left;
        //insert right
        double insertRight = InsetsOf.Right;
        //insert top
        double insertTop = InsetsOf.Top;
        //insert bottom
        double insertBottom = InsetsOf.Bottom;

        if (!linkedCanvas.UsesAlternateProjection())
        {
          RectD contentRect = linkedCanvas.ContentRect;
          double width = contentRect.Width;
          double height = contentRect.Height;

          // The zoom is capped at 1 so small content is not enlarged, and floored at 1E-7 so it
          // stays positive; a zero content width divides to infinity and is capped to 1.
          double scale = Math.Min(1.0, Math.Max(1E-7,
                                                Math.Min(
                                                  (Canvas.ActualWidth - insertLeft - insertRight)/width,
                                                  (Canvas.ActualHeight - insertTop - insertBottom)/height)));
          Canvas.Zoom = scale;
          // With equal insets this is the content center; unequal insets shift it by (right -
          // left) / (2 * scale), e.g. left 5, right 15, scale 0.2 moves it 25 units.
          Canvas.Center = new PointD(
            contentRect.X + (contentRect.Width + (insertRight - insertLeft)/scale)*.5,
            contentRect.Y + (contentRect.Height + (insertBottom - insertTop)/scale)*.5);
        }
        else
        {
          // With a projection the unprojected content bounds, queried with zero insets, are used
          // for the same scale formula.
          RectD contentRectOriginal = linkedCanvas.QueryContentRect(new InsetsD(), false);
          double contentWidth = contentRectOriginal.Width;
          double contentHeight = contentRectOriginal.Height;

          double scale = Math.Min(1.0, Math.Max(1E-7,
                                                Math.Min(
                                                  (Canvas.ActualWidth - insertLeft - insertRight)/contentWidth,
                                                  (Canvas.ActualHeight - insertTop - insertBottom)/contentHeight)));

          // v1 and v2 are the world offsets of one intermediate unit along x and y, divided by
          // scale, so the inset differences held in newWidth and newHeight shift the center along
          // the projected axes, as the other branch does along plain axes.
          PointD v1 =
            Canvas.ToWorldFromIntermediateCoordinates(new PointD(1, 0)) -
            Canvas.ToWorldFromIntermediateCoordinates(new PointD(0, 0));
          v1 = v1/scale;
          PointD v2 =
            Canvas.ToWorldFromIntermediateCoordinates(new PointD(0, 1)) -
            Canvas.ToWorldFromIntermediateCoordinates(new PointD(0, 0));
          v2 = v2/scale;
          double newWidth = insertLeft - insertRight;
          double newHeight = insertTop - insertBottom;
          PointD newCenter = Canvas.ToWorldFromIntermediateCoordinates(contentRectOriginal.Center);
          newCenter -= v1*newWidth*.5 + v2*newHeight*.5;
          Canvas.Zoom = scale;
          Canvas.Center = newCenter;
        }
      }
    }

    /// <summary>
    /// Without a projection the point must lie in the marker, widened by the hit-test radius; with
    /// one it is mapped into the linked canvas's view and tested against its inner size.
    /// </summary>
    private bool IsVisible(IInputModeContext context, PointD p)
    {
      if(!Canvas.UsesAlternateProjection())
      {
        return rectangleVisibleLocation.Contains(p, context.HitTestRadius);
      }
      else
      {
        if(linkedCanvas != null)
        {
          PointD vp = linkedCanvas.ToViewCoordinates(p);
          RectD visibleRect = new RectD(PointD.Origin, linkedCanvas.InnerSize);
          return visibleRect.ContainsWithEps(vp, 0);
        }
        else
        {
          return false;
        }
      }
    }

    /// <summary>
    /// Resize handle whose location is itself, at the marker's bottom-right corner; dragging it
    /// zooms the linked canvas around its current view center.
    /// </summary>
    private class OverviewResizeHandle : IHandle, IDragHandler, IPoint
    {
      private readonly OverviewInputMode mode;

      public OverviewResizeHandle(OverviewInputMode mode)
      {
        this.mode = mode;
      }

      public IPoint Location
      {
        get { return this; }
      }

      public HandleType Type
      {
        get { return HandleType.Resize; }
      }

      public Cursor Cursor
      {
        get { return Cursors.SizeNWSE; }
      }

      /// <summary>
      /// Clicks on the handle do nothing, and no state is prepared for a drag.
      /// </summary>
      public void HandleClick(ClickEventArgs evt)
      {
      }

      public void InitializeDrag(IInputModeContext context)
      {
      }

      /// <summary>
      /// Zoom makes the dragged point the corner of a view centered on the current center, e.g.
      /// center (100,100), point (150,130), canvas 400 by 300: size 100 by 60, zoom min(4, 5) = 4;
      /// the minimum keeps both dimensions inside.
      /// </summary>
      public void HandleMove(IInputModeContext context, PointD originalLocation, PointD newLocation)
      {
        if (mode.linkedCanvas != null)
        {
          if(mode.linkedCanvas.UsesAlternateProjection())
          {
            // With a projection, both the center and the dragged point are transformed before
            // their distances are measured.
            Transform proj = mode.linkedCanvas.Projection;
            PointD center = mode.linkedCanvas.ToWorldCoordinates(new PointD(mode.linkedCanvas.ActualWidth/2, mode.linkedCanvas.ActualHeight/2));

            Point c = proj.Transform(center);
            Point d = proj.Transform(newLocation);
            double width = Math.Abs((c.X - d.X) * 2);
            double height = Math.Abs((c.Y - d.Y) * 2);

            double zoom = Math.Min(mode.linkedCanvas.ActualWidth / width,
                                   mode.linkedCanvas.ActualHeight / height);

            mode.linkedCanvas.DoZoom(zoom, CursorPositions.None, false);
          }
          else
          {
            PointD center = mode.linkedCanvas.ToWorldCoordinates(new PointD(mode.linkedCanvas.ActualWidth/2, mode.linkedCanvas.ActualHeight/2));
            double width = Math.Abs((newLocation.X - center.X)*2);
            double height = Math.Abs((newLocation.Y - center.Y)*2);

            double zoom = Math.Min(mode.linkedCanvas.ActualWidth/width, mode.linkedCanvas.ActualHeight/height);

            mode.linkedCanvas.DoZoom(zoom, CursorPositions.None, false);
          }
        }
      }

      /// <summary>
      /// Cancel and finish do nothing, so a cancelled resize keeps the last zoom that HandleMove
      /// applied.
      /// </summary>
      public void CancelDrag(IInputModeContext context, PointD originalLocation)
      {
      }

      public void DragFinished(IInputModeContext context, PointD originalLocation, PointD location)
      {
      }

      /// <summary>
      /// With a projection the corner is the world point of the linked view's bottom-right corner;
      /// otherwise it is the marker's right edge, and Y below is likewise its bottom edge.
      /// </summary>
      public double X
      {
        get
        {
          if (mode.linkedCanvas != null && mode.linkedCanvas.UsesAlternateProjection())
          {
            PointD temp = mode.linkedCanvas.ToWorldCoordinates(new PointD(
              mode.linkedCanvas.ActualWidth,
              mode.linkedCanvas.ActualHeight));
            return temp.X;
          }
          else
          {
            return mode.rectangleVisibleLocation.X + mode.rectangleVisibleLocation.Width;
          }
        }
      }

      public double Y
      {
        get
        {
          if (mode.linkedCanvas != null && mode.linkedCanvas.UsesAlternateProjection())
          {
            PointD temp = mode.linkedCanvas.ToWorldCoordinates(new PointD(
              mode.linkedCanvas.ActualWidth,
              mode.linkedCanvas.ActualHeight));
            return temp.Y;
          }
          else
          {
            return mode.rectangleVisibleLocation.Y + mode.rectangleVisibleLocation.Height;
          }
        }
      }
    }

    /// <summary>
    /// Moves the linked viewport while the marker is dragged, working from a snapshot taken at drag
    /// start.
    /// </summary>
    private class OverviewDragHandle : IPositionHandler, IDragHandler
    {
      private readonly OverviewInputMode mode;
      private double zoom;
      private PointD viewPoint;
      private PointD center;

      public OverviewDragHandle(OverviewInputMode mode)
      {
        this.mode = mode;
      }

      /// <summary>
      /// The world point at the center of the linked view, or the origin when nothing is linked.
      /// </summary>
      public IPoint Location
      {
        get
        {
          if (mode.linkedCanvas != null)
          {
            return mode.linkedCanvas.ToWorldCoordinates(new PointD(mode.linkedCanvas.ActualWidth/2, mode.linkedCanvas.ActualHeight/2));
          }
          else
          {
            return PointD.Origin;
          }
        }
      }

      /// <summary>
      /// Snapshots zoom, view point and view center; HandleMove offsets from them and CancelDrag
      /// restores them.
      /// </summary>
      public void InitializeDrag(IInputModeContext context)
      {
        if(mode.linkedCanvas == null)
        {
          return;
        }
        zoom = mode.linkedCanvas.Zoom;
        viewPoint = mode.linkedCanvas.ViewPoint;
        PointD l = mode.linkedCanvas.ToWorldCoordinates(new PointD(mode.linkedCanvas.ActualWidth/2, mode.linkedCanvas.ActualHeight/2));
        center = l;
      }

      public void HandleMove(IInputModeContext context, PointD originalLocation, PointD newLocation)
      {
        if (mode.linkedCanvas == null)
        {
          return;
        }

        // The offset is taken from the drag start rather than accumulated, e.g. center (50,50),
        // drag from (10,10) to (30,5) gives (70,45).
        PointD n = center + (newLocation - originalLocation);
        if (mode.linkedCanvas.UsesAlternateProjection())
        {
          // With a projection the view point is shifted by the drag offset instead of recentering.
          mode.linkedCanvas.ViewPoint = viewPoint + (newLocation - originalLocation);
        }
        else
        {
          // A viewport of unchanged size at the new center is checked by the limiter; if it
          // returns a different viewport the canvas zooms to that one, otherwise it is simply
          // recentered.
          var suggestedViewport = RectD.FromCenter(n, mode.linkedCanvas.Viewport.Size);
          var calculatedViewport = mode.linkedCanvas.ViewportLimiter.LimitViewport(mode.linkedCanvas, suggestedViewport, false);
          if (calculatedViewport != suggestedViewport)
          {
            mode.linkedCanvas.ZoomTo(calculatedViewport);
          } 
          else
          {
            mode.linkedCanvas.Center = n;
          }
        }
        
      }

      /// <summary>
      /// Restores zoom and view point from the snapshot taken in InitializeDrag.
      /// </summary>
      public void CancelDrag(IInputModeContext context, PointD originalLocation)
      {
        if(mode.linkedCanvas == null)
        {
          return;
        }
        mode.linkedCanvas.Zoom = zoom;
        mode.linkedCanvas.ViewPoint = viewPoint;
      }

      public void DragFinished(IInputModeContext context, PointD originalLocation, PointD location)
      {
      }
    }

    /// <summary>
    /// Descriptor of the marker rectangle: each Get method stores the item's rectangle in layout
    /// and returns this same object, which then draws the template-based marker, supplies its
    /// bounds and tests visibility.
    /// </summary>
    private sealed class PartialOverview : ICanvasObjectDescriptor, IVisualCreator, IBoundsProvider, IVisibilityTestable
    {
      private readonly OverviewInputMode mode;
      private DataTemplate template;
      private RectD layout;
      private bool initialized;

      public PartialOverview(OverviewInputMode mode)
      {
        this.mode = mode;
      }

      public IVisualCreator GetVisualCreator(object forItem)
      {
        // layout is shared by every interface this object hands out, so it reflects the item
        // passed in last.
        layout = ((IRectangle) forItem).ToRectD();
        return this;
      }

      public IBoundsProvider GetBoundsProvider(object forItem)
      {
        layout = ((IRectangle) forItem).ToRectD();
        return this;
      }

      public IVisibilityTestable GetVisibilityTestable(object item)
      {
        layout = ((IRectangle) item).ToRectD();
        return this;
      }

      public IHitTestable GetHitTestable(object item)
      {
        // The marker is never hit here; dragging it is handled by MoveInputMode through IsVisible.
        return HitTestables.Never;
      }

      public bool IsDirty(ICanvasContext context, ICanvasObject canvasObject)
      {
        // Reports a change on every check, so UpdateVisual repositions the marker each time.
        return true;
      }

      /// <summary>
      /// Builds a container holding one element made from the template, then lets UpdateVisual
      /// place it.
      /// </summary>
      public Visual CreateVisual(IRenderContext context)
      {
        DataTemplate myTemplate = GetDataTemplate(context);
        ControlTemplateFragmentContext fragmentContext = new ControlTemplateFragmentContext();
        FrameworkElement content = CanvasControl.InitializeContentFromTemplate(myTemplate, new PointD(0, 0));
        fragmentContext.Children.Add(content);
        return UpdateVisual(context, fragmentContext);
      }

      /// <summary>
      /// Resolved on the first call only and cached even if null: Template if set, otherwise the
      /// resource under ViewportTemplateKey.
      /// </summary>
      private DataTemplate GetDataTemplate(IRenderContext context)
      {
        if (!initialized)
        {
          initialized = true;
          template = mode.Template ??
                     context.CanvasControl.FindResource(ViewportTemplateKey) as DataTemplate;
        }
        return template;
      }

      public Visual UpdateVisual(IRenderContext context, Visual oldVisual)
      {
        // The old container is reused when it holds exactly one child; anything else makes a new
        // visual.
        ControlTemplateFragmentContext fragmentContext = oldVisual as ControlTemplateFragmentContext;
        if (fragmentContext != null)
        {
          if (fragmentContext.Children.Count == 1)
          {
            FrameworkElement child = fragmentContext.Children[0] as FrameworkElement;
            if (child != null)
            {
              // With a non-identity transform the element spans the world points of the linked
              // view's top-left and bottom-right corners, unscaled; with identity it is placed at
              // layout with default options.
              if (context.CanvasTransform != Matrix2D.Identity)
              {
                if (mode.linkedCanvas != null)
                {
                  PointD linkedCanvasLocationInModeCoordinates =
                    mode.linkedCanvas.ToWorldCoordinates(new PointD(0, 0));
                  PointD linkedCanvasDiagonalLocationInModeCoordinates = mode.linkedCanvas.ToWorldCoordinates(
                    new PointD(mode.linkedCanvas.ActualWidth, mode.linkedCanvas.ActualHeight));

                  // lets move the child rectangle to the correct location of the viewport
                  FrameworkHelper.PlaceAndScaleFrameworkElement(
                    context,
                    child,
                    fragmentContext,
                    linkedCanvasLocationInModeCoordinates,
                    linkedCanvasDiagonalLocationInModeCoordinates,
                    FrameworkHelper.PlacementAndScalingOptions.DoNotScale);
                }
              }
              else
              {
                FrameworkHelper.PlaceAndScaleFrameworkElement(
                  context,
                  child,
                  fragmentContext,
                  layout,
                  FrameworkHelper.PlacementAndScalingOptions.Default);
              }
            }
            // The container is arranged to the size of layout whenever its measure is invalid.
            if (!fragmentContext.IsMeasureValid)
            {
              fragmentContext.Arrange(new Rect(new Point(), layout.Size));
            }
            return fragmentContext;
          }
          else
          {
            return CreateVisual(context);
          }
        }
        else
        {
          return CreateVisual(context);
        }
      }

      /// <summary>
      /// Bounds grow by 10 units divided by the zoom ratio, e.g. 50 world units at a ratio of 0.2.
      /// </summary>
      public RectD GetBounds(ICanvasContext context)
      {
        return layout.GetEnlarged(10.0/context.ZoomWithModelPixelRatio);
      }

      /// <summary>
      /// Uses the same enlarged rectangle as GetBounds, so visibility and bounds agree.
      /// </summary>
      public bool IsVisible(ICanvasContext context, RectD rectangle)
      {
        return layout.GetEnlarged(10.0/context.ZoomWithModelPixelRatio).Intersects(rectangle);
      }
    }
  }
}
