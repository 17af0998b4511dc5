/*
 * Turns a canvas into a navigator for a second, client canvas. It draws the client's viewport as a
 * rectangle over a view fitted to the client's whole content rect. Clicks, drags inside the
 * rectangle, drags on its bottom-right handle, the mouse wheel and routed commands are translated
 * into zoom and pan on the client. Install saves the overview canvas's scroll bar, drag and wheel
 * settings before overriding them, and Uninstall restores them. The contentBounds rectangle is
 * shared: the viewport visual draws it, IsInnerPoint hit-tests it and ResizeHandle reads its
 * corner, so it is updated in place rather than replaced.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using IPoint = zaldaNia.Canvas.Geometry.IPoint;
using IRectangle = zaldaNia.Canvas.Geometry.IRectangle;

namespace zaldaNia.Canvas.Input {
  /// <summary>
  /// This class provides an overview of a canvas' content, and allows to navigate the canvas
  /// by interacting with the overview.
  /// </summary>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public class OverviewInputMode : IInputModeOwner {
    /// <summary>
    /// Holds the client viewport in world coordinates; it keeps 0,0,100,100 until OnViewportChanged
    /// first copies a viewport into it while installed.
    /// </summary>
    private readonly Rectangle contentBounds = Rectangle.Create(0, 0, 100, 100);
    [CanBeNull]
    private CanvasControl canvasControl;
    private ICanvasObjectGroup containerGroup;
    private readonly PropertyChangedEventHandler propertyChangedEventHandler;
    private bool autoMouseWheelZoom;
    private ScrollBarVisibility hpolicy;
    private ScrollBarVisibility vpolicy;
    private readonly MoveInputMode dragCenterInputMode;
    private readonly HandleInputMode resizeHandler;
    private bool autoDrag;
    private readonly ClickRecognizer clickHandler;
    private readonly CompositeInputMode regularGroup;
    private readonly DispatcherTimer delayTimer;
    private const int TAP_DISTANCE = 1;

    bool autoInvalidate = true;

    /// <summary>
    /// Gets or sets whether or not the Overview should be automatically invalidated when the underlying canvas' viewport or updated rectangle changes.
    /// </summary>
    public bool AutoInvalidate {
      get { return autoInvalidate; }
      set { autoInvalidate = value; }
    }

    /// <summary>
    /// Default constructor
    /// </summary>
    public OverviewInputMode() {
      // Kept in a field so that the ClientCanvas setter attaches and detaches the same delegate
      // instance.
      propertyChangedEventHandler = OnViewportChanged;

      dragCenterInputMode = new MoveInputMode();
      // Panning only starts on points inside the viewport rectangle, widened by the context's
      // hit-test radius.
      dragCenterInputMode.HitTester = HitTests.Create(new HitTestDelegate(IsInnerPoint));
      dragCenterInputMode.PositionHandler = new ViewportPanHandle(this);

      resizeHandler = new HandleInputMode();
      // The handle reads its position from contentBounds, so it follows the rectangle's
      // bottom-right corner without being re-added.
      resizeHandler.AddHandle(new ResizeHandle(this));

      clickHandler = new ClickRecognizer();
      clickHandler.Clicked += OnClicked;

      var cim = new CommandInputMode();
      cim.AddCommandHandler(ComponentCommands.MoveLeft, CommandHandler, CanExecuteCommandHandler);
      cim.AddCommandHandler(ComponentCommands.MoveRight, CommandHandler, CanExecuteCommandHandler);
      cim.AddCommandHandler(ComponentCommands.MoveUp, CommandHandler, CanExecuteCommandHandler);
      cim.AddCommandHandler(ComponentCommands.MoveDown, CommandHandler, CanExecuteCommandHandler);
      cim.AddCommandHandler(NavigationCommands.Zoom, CommandHandler, CanExecuteCommandHandler);
      cim.AddCommandHandler(NavigationCommands.IncreaseZoom, CommandHandler, CanExecuteCommandHandler);
      cim.AddCommandHandler(NavigationCommands.DecreaseZoom, CommandHandler, CanExecuteCommandHandler);
      cim.AddCommandHandler(ComponentCommands.ScrollPageDown, CommandHandler, CanExecuteCommandHandler);
      cim.AddCommandHandler(ComponentCommands.ScrollPageUp, CommandHandler, CanExecuteCommandHandler);
      cim.AddCommandHandler(ComponentCommands.ScrollPageLeft, CommandHandler, CanExecuteCommandHandler);
      cim.AddCommandHandler(ComponentCommands.ScrollPageRight, CommandHandler, CanExecuteCommandHandler);
      cim.AddCommandHandler(CanvasControl.FitContentCommand, CommandHandler, CanExecuteCommandHandler);
      cim.AddCommandHandler(CanvasControl.UpdateContentRectCommand, CommandHandler, CanExecuteCommandHandler);

      regularGroup = new CompositeInputMode();
      regularGroup.Add3(clickHandler);
      // The resize handle lies on the rectangle's corner, which the pan hit test also accepts, so
      // the handle and pan modes get different values in the group.
      regularGroup.Add2(resizeHandler, 10);
      regularGroup.Add2(dragCenterInputMode, 20);
      regularGroup.Add3(cim);

      // Created disabled; OnUpdatedVisual starts it and DelayedUpdate stops it, so a burst of
      // client repaints within 300 ms leads to one Invalidate.
      delayTimer = new DispatcherTimer {IsEnabled = false};
      delayTimer.Interval = TimeSpan.FromMilliseconds(300);
      delayTimer.Tick += DelayedUpdate;
    }

    /// <summary>
    /// Reports executability by asking the client canvas, not the overview: the arrow-key moves map
    /// to page scrolls (MoveLeft to ScrollPageLeft, and so on) and every other command is checked
    /// unchanged. Without a client the event is left unhandled and keeps routing.
    /// </summary>
    void CanExecuteCommandHandler(object sender, CanExecuteRoutedEventArgs e) {
      if (e.Command is RoutedUICommand && ClientCanvas != null) {
        RoutedUICommand cmd = (RoutedUICommand) e.Command;
        RoutedUICommand map;
        if (cmd == ComponentCommands.MoveLeft) {
          map = ComponentCommands.ScrollPageLeft;
        } else if (cmd == ComponentCommands.MoveRight) {
          map = ComponentCommands.ScrollPageRight;
        } else if (cmd == ComponentCommands.MoveUp) {
          map = ComponentCommands.ScrollPageUp;
        } else if (cmd == ComponentCommands.MoveDown) {
          map = ComponentCommands.ScrollPageDown;
        } else {
          map = cmd;
        }
        e.CanExecute = map.CanExecute(e.Parameter, ClientCanvas);
        e.Handled = true;
      }
    }


    /// <summary>
    /// Must use the same mapping as CanExecuteCommandHandler; the command runs on the client and
    /// the event is marked handled only if the client accepts it.
    /// </summary>
    private void CommandHandler(object sender, ExecutedRoutedEventArgs e) {
      if (e.Command is RoutedUICommand && ClientCanvas != null) {
        RoutedUICommand cmd = (RoutedUICommand) e.Command;
        RoutedUICommand map;
        if (cmd == ComponentCommands.MoveLeft) {
          map = ComponentCommands.ScrollPageLeft;
        } else if (cmd == ComponentCommands.MoveRight) {
          map = ComponentCommands.ScrollPageRight;
        } else if (cmd == ComponentCommands.MoveUp) {
          map = ComponentCommands.ScrollPageUp;
        } else if (cmd == ComponentCommands.MoveDown) {
          map = ComponentCommands.ScrollPageDown;
        } else {
          map = cmd;
        }
        if (map.CanExecute(e.Parameter, ClientCanvas)) {
          map.Execute(e.Parameter, ClientCanvas);
          e.Handled = true;
        }
      }
    }

    private void OnUpdatedVisual(object sender, RoutedEventArgs e) {
      if (AutoInvalidate) {
        // Restarting is skipped while the timer runs, so the update fires 300 ms after the first
        // event of a burst, not after the last.
        if (!delayTimer.IsEnabled) {
          delayTimer.Start();
        }
      }
    }

    private void DelayedUpdate(object sender, EventArgs e) {
      // Stopping first makes each tick a one-shot; the invalidate is skipped when the mode is not
      // installed or has no client.
      delayTimer.Stop();
      if (Installed) {
        if (canvasControl != null) {
          Invalidate();
        }
      }
      delayTimer.IsEnabled = false;
    }


    /// <summary>
    /// The canvas for which an overview should be shown.
    /// </summary>
    public CanvasControl ClientCanvas {
      get { return canvasControl; }
      set {
        if (canvasControl != value) {
          // Detaching from the old client first keeps a replaced canvas from still driving this
          // overview.
          if (canvasControl != null) {
            canvasControl.ContentRectChanged -= OnContentRectChanged;
            canvasControl.ViewportChanged -= propertyChangedEventHandler;
            canvasControl.UpdatedVisual -= OnUpdatedVisual;
          }
          canvasControl = value;
          if (canvasControl != null) {
            canvasControl.ContentRectChanged += OnContentRectChanged;
            canvasControl.ViewportChanged += propertyChangedEventHandler;
            canvasControl.UpdatedVisual += OnUpdatedVisual;
            // Forces an immediate refit and viewport copy for the new client; the viewport copy
            // does nothing until the mode is installed, so a client set earlier is mirrored only
            // after its next viewport change.
            OnContentRectChanged(canvasControl, new DependencyPropertyChangedEventArgs(CanvasControl.ContentRectProperty, null, null));
            OnViewportChanged(canvasControl, null);
          }
        }
      }
    }

    private void OnViewportChanged(object sender, PropertyChangedEventArgs e) {
      if (Installed && canvasControl != null) {
        // Copies into the shared rectangle in place, so the visual, the hit test and the resize
        // handle all see the new viewport.
        contentBounds.SetBounds((IRectangle) canvasControl.Viewport);
        Invalidate();
      }
    }

    /// <inheritdoc cref="IInputModeOwner.Install"/>
    public override void Install(IInputModeContext context) {
      base.Install(context);

      CanvasControl srcCanvas = context.CanvasControl;

      // The viewport visual goes into its own group on the overview canvas so Uninstall can remove
      // it in one call.
      containerGroup = srcCanvas.CreateGroup();
      RectangularSelectionPaintable viewportVisual = new RectangularSelectionPaintable(contentBounds) {
        RectangleTemplate = Template ?? (DataTemplate) srcCanvas.GetResource(ViewportTemplateKey)
      };
      viewportVisual.Install(new DefaultInstallContext(srcCanvas) {CanvasObjectGroup = containerGroup}, contentBounds);

      srcCanvas.Mouse2DWheelTurned += OnMouse2DWheelTurned;
      // The canvas's own settings are read into fields before being overwritten; Uninstall writes
      // them back, so this order matters. The autoMouseWheelZoom field saves the canvas value and
      // is separate from the AutoMouseWheelZoom property.
      autoMouseWheelZoom = srcCanvas.AutoMouseWheelZoom;
      hpolicy = srcCanvas.HorizontalScrollBarPolicy;
      vpolicy = srcCanvas.VerticalScrollBarPolicy;
      srcCanvas.HorizontalScrollBarPolicy = ScrollBarVisibility.Hidden;
      srcCanvas.VerticalScrollBarPolicy = ScrollBarVisibility.Hidden;
      // Resizing the overview changes how much room the content has, so it triggers a refit
      // through SizeUpdater.
      srcCanvas.SizeChanged += SizeUpdater;
      srcCanvas.AutoMouseWheelZoom = false;
      autoDrag = srcCanvas.AutoDrag;
      srcCanvas.AutoDrag = false;

      regularGroup.Install(context);
    }

    private void OnMouse2DWheelTurned(object sender, MouseInputEventArgs e) {
      // Converts to whole wheel notches of 120 and truncates, so a partial delta such as 60 gives
      // 0 and is ignored. For -240, wheelDelta is -2 and DecreaseZoom gets MouseWheelZoomFactor
      // squared.
      int wheelDelta = (int) (e.WheelDelta/120.0d);
      if (wheelDelta != 0) {
        if (AutoMouseWheelZoom && ClientCanvas != null) {
          if (wheelDelta > 0) {
            double factor = Math.Pow(ClientCanvas.MouseWheelZoomFactor, wheelDelta);
            NavigationCommands.IncreaseZoom.Execute(factor, ClientCanvas);
          } else {
            double factor = Math.Pow(ClientCanvas.MouseWheelZoomFactor, -wheelDelta);
            NavigationCommands.DecreaseZoom.Execute(factor, ClientCanvas);
          }
        }
      }
    }

    void OnClicked(object sender, MouseInputEventArgs2 e) {
      if (canvasControl != null) {
        // The clicked world point is passed as the Zoom command's parameter, and the client
        // handles it.
        NavigationCommands.Zoom.Execute(e.Location, ClientCanvas);
      }
    }

    /// <inheritdoc cref="IInputModeOwner.Stop"/>
    public override bool Stop() {
      // The non-short-circuit &= means base.Stop runs even when the group refuses; the result is
      // true only if both stop.
      bool stop = regularGroup.Stop();
      stop &= base.Stop();
      return stop;
    }

    /// <summary>
    /// Takes the overview's own modes (click, resize handle, pan, commands) out of its group.
    /// </summary>
    public virtual void Remove() {
      // Enumerates a copy because removing modes from the group while enumerating it would break
      // the enumeration.
      foreach (IInputMode mode in new List<IInputMode>(regularGroup.GetModes())) {
        regularGroup.Remove(mode);
      }
    }

    void SizeUpdater(object sender, EventArgs e) {
      // Passes default event args; OnContentRectChanged does not read them.
      OnContentRectChanged(canvasControl, default(DependencyPropertyChangedEventArgs));
    }

    /// <summary>
    /// Gets or sets the <see cref="DataTemplate"/> that is used to create visual displaying the extent of
    /// the canvas' viewport inside the overview.
    /// </summary>
    /// <remarks>If the value is <code>null</code>, the default template <see cref="ViewportTemplateKey"/> will be used.</remarks>
    /// <see cref="ViewportTemplateKey"/>
    [CanBeNull]
    public DataTemplate Template { get; set; }

    /// <summary>
    /// The key to the default <see cref="Template"/> 
    /// that can be customized.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly ComponentResourceKey ViewportTemplateKey = new ComponentResourceKey(typeof (OverviewInputMode), "ViewportTemplateKey");


    bool autoMouseWheelZoomSet = true;

    /// <summary>
    /// Gets or sets whether mouse wheel should trigger zoom or panning.
    /// </summary>
    [DefaultValue(true)]
    public bool AutoMouseWheelZoom {
      get{
        return autoMouseWheelZoomSet;
      }
      set{
        autoMouseWheelZoomSet = value;
      }
    }

    public override void Uninstall(IInputModeContext context) {
      // Runs in the reverse order of Install: child modes first, then the visual's group, then the
      // saved canvas settings.
      regularGroup.Uninstall(context);
      containerGroup.Remove();
      containerGroup = null;
      CanvasControl srcCanvas = context.CanvasControl;

      // reset all event handlers
      srcCanvas.AutoMouseWheelZoom = autoMouseWheelZoom;
      srcCanvas.Mouse2DWheelTurned -= OnMouse2DWheelTurned;
      srcCanvas.VerticalScrollBarPolicy = vpolicy;
      srcCanvas.HorizontalScrollBarPolicy = hpolicy;
      srcCanvas.SizeChanged -= SizeUpdater;
      srcCanvas.AutoDrag = autoDrag;

      base.Uninstall(context);
    }

    void OnContentRectChanged(object sender, DependencyPropertyChangedEventArgs e) {
      // Refits only when both the overview canvas and a client exist. A pending delayed invalidate
      // is cancelled either way.
      if (Canvas != null) {
        if(canvasControl != null) {
          UpdateLocationVisual();
        }
      }
      delayTimer.Stop();
    }


    private void UpdateLocationVisual() {
      RectD contentRect = canvasControl.ContentRect;
      SizeD round = Canvas.Size;
      // Fits the content with a 5-pixel margin per side and never zooms in past 1. For an overview
      // of 210x110 and content 400x100: min(200/400, 100/100) = 0.5. For content of 50x50 the
      // ratios exceed 1, so the zoom is 1.
      var z = Math.Min(1, Math.Min((round.Width - 10)/contentRect.Width, (round.Height - 10)/contentRect.Height));
      Canvas.Zoom = z;
      Canvas.Center = new PointD(contentRect.X + contentRect.Width*0.5d, contentRect.Y + contentRect.Height*0.5d);
    }

    private bool IsInnerPoint(PointD p, ICanvasContext pContext) {
      // Uses the context's hit-test radius as tolerance around the shared viewport rectangle.
      return OrientedRectangleExtensions.Contains(contentBounds, p, pContext.HitTestRadius);
    }

    /// <summary>
    /// A resize handle fixed at the viewport rectangle's bottom-right corner; dragging it changes
    /// only the client's zoom and leaves the center alone.
    /// </summary>
    private class ResizeHandle : IHandle, IPoint {
      private readonly OverviewInputMode parent;

      public ResizeHandle(OverviewInputMode parent) {
        this.parent = parent;
      }

      public IPoint Location {
        get { return this; }
      }

      public HandleType Type {
        get { return HandleType.Resize; }
      }

      public Cursor Cursor {
        get { return Cursors.SizeNWSE; }
      }

      public void InitializeDrag(IInputModeContext inputModeContext) {
        // empty
      }

      public bool HandleMove(IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation) {
        if (parent.canvasControl != null) {
          // The distance from the client center, doubled, gives the desired viewport width and
          // height. The zoom is chosen so that the client's size covers both. For a client of
          // 800x600 centered at (0,0) and a drag to (200,100): w=400, h=200, zoom = min(2, 3) = 2.
          double w = Math.Abs(newLocation.X - parent.canvasControl.Center.X)*2;
          double h = Math.Abs(newLocation.Y - parent.canvasControl.Center.Y)*2;
          SizeD size = parent.ClientCanvas.Size;
          double d = Math.Min(size.Width/w, size.Height/h);
          parent.canvasControl.SetZoom(d);
          return true;
        } else {
          return false;
        }
      }

      public void CancelDrag(IInputModeContext inputModeContext, PointD originalLocation) {
        // empty
      }

      public void DragFinished(IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation) {
        // empty
      }

      public double X {
        get { return parent.contentBounds.X + parent.contentBounds.Width; }
      }

      public double Y {
        get { return parent.contentBounds.Y + parent.contentBounds.Height; }
      }
    }

    /// <summary>
    /// Position handle for panning: its location is the client center, and drags move that center
    /// by the pointer's offset.
    /// </summary>
    private class ViewportPanHandle : IPositionHandle, IPoint {
      private readonly OverviewInputMode parent;
      private double oldZoom;
      private PointD oldViewPoint;
      private PointD oldCenter;

      public ViewportPanHandle(OverviewInputMode parent) {
        this.parent = parent;
      }


      public IPoint Location {
        get { return this; }
      }

      public void InitializeDrag(IInputModeContext inputModeContext) {
        // Saves the client state; the zoom and view point restore a cancelled drag, and the center
        // anchors every move.
        oldZoom = parent.canvasControl.Zoom;
        oldViewPoint = parent.canvasControl.ViewPoint;
        oldCenter = parent.canvasControl.Center;
      }

      public bool HandleMove(IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation) {
        RectD viewport = parent.canvasControl.Viewport;
        // The new center is the saved center plus the total drag offset, not the last step, so
        // successive moves do not accumulate error.
        PointD point = oldCenter + (newLocation - originalLocation);

        RectD newBounds = RectD.FromCenter(point, viewport.Size);
        // The client's limiter may shift or resize the requested viewport. When it does, the
        // corrected rectangle is applied, and the move counts as handled only if the viewport
        // actually changed.
        RectD corrected = parent.canvasControl.Limiter.FitViewport(parent.canvasControl, newBounds);
        if(corrected != newBounds){
          parent.canvasControl.ZoomToRectangle(corrected);
          return viewport != parent.canvasControl.Viewport;
        } else {
          parent.canvasControl.Center = point;
          return true;
        }
      }

      public void CancelDrag(IInputModeContext inputModeContext, PointD originalLocation) {
        // Only the zoom and view point are restored; the saved center is not reused here.
        parent.canvasControl.Zoom = oldZoom;
        parent.canvasControl.ViewPoint = oldViewPoint;
      }

      public void DragFinished(IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation) {
        // empty
      }

      public void SetPosition(PointD location) {
        // Jumps the client center to the given location and keeps its current zoom.
        parent.canvasControl.SetZoomAndCenter(location, parent.canvasControl.Zoom);
      }

      public double X {
        get { return parent.canvasControl.Center.X; }
      }

      public double Y {
        get { return parent.canvasControl.Center.Y; }
      }
    }
  }
}
