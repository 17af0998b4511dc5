/*
 * Holds the canvas control's shared state: static handles for its dependency properties, routed
 * events and commands, private keys for its read-only properties, delegate fields that back its
 * events, and references to its parts. A child's placement is stored as an attached arrange
 * rectangle, and a change to that value makes the child's visual parent arrange it again. Two
 * nested helpers carry state into event callbacks. One fits the content again after the view's
 * size changes, and the other clears the stored print queue and ticket when a preview window
 * closes. Static helpers build template presenters and drawing visuals placed at a given location.
 */
using System;
using System.ComponentModel;
using System.Printing;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Support;

namespace zaldaNia.Canvas
{
  /// <summary>
  /// The piece of the canvas control that holds its state: the dependency properties, routed events and commands that
  /// its static constructor registers, the handlers of its events, and the parts that its constructor makes.
  /// </summary>
  public partial class CanvasControl
  {
    /// <summary>
    /// Being static readonly, these handles can only be assigned in a field initializer or the
    /// static constructor, so each one stays fixed for the life of the process.
    /// </summary>
    public static readonly DependencyProperty AnimateScrollCommandsProperty;
    public static readonly DependencyProperty AutoDragInsetsProperty;
    public static readonly DependencyProperty AutoDragProperty;
    public static readonly DependencyProperty AutoMouseWheelZoomProperty;
    public static readonly DependencyProperty CanvasControlArrangeRectProperty;
    public static readonly DependencyProperty CaptureAllKeyboardInputProperty;
    public static readonly DependencyProperty CaptureAllMouseInputProperty;
    public static readonly DependencyProperty CaptureAllTouchInputProperty;
    public static readonly DependencyProperty CenterZoomEventRecognizerProperty;
    public static readonly DependencyProperty ComputedHorizontalScrollBarVisibilityProperty;
    public static readonly DependencyProperty ComputedVerticalScrollBarVisibilityProperty;
    public static readonly DependencyProperty ContentRectProperty;
    public static readonly DependencyProperty DoubleClickSizeProperty;
    public static readonly DependencyProperty DoubleClickTimeProperty;
    public static readonly DependencyProperty DoubleTapSizeProperty;
    public static readonly DependencyProperty DoubleTapTimeProperty;
    public static readonly DependencyProperty DragSizeProperty;
    public static readonly DependencyProperty DragTimeProperty;
    public static readonly RoutedEvent EditableChangedEvent;
    public static readonly DependencyProperty EditableProperty;
    public static readonly RoutedUICommand FitContentCommand;
    public static readonly DependencyProperty FitContentViewMarginsProperty;
    public static readonly DependencyProperty HitTestRadiusProperty;
    public static readonly DependencyProperty HorizontalOffsetProperty;
    public static readonly DependencyProperty HorizontalScrollBarPolicyProperty;
    public static readonly RoutedUICommand InputFeedbackCommand;
    public static readonly DependencyProperty InputModeProperty;
    public static readonly DependencyProperty LargeHorizontalChangeProperty;
    public static readonly DependencyProperty LargeVerticalChangeProperty;
    public static readonly DependencyProperty LongPressTimeProperty;
    public static readonly DependencyProperty MaximumHorizontalOffsetProperty;
    public static readonly DependencyProperty MaximumVerticalOffsetProperty;
    public static readonly DependencyProperty MaximumZoomProperty;
    public static readonly DependencyProperty MinimumHorizontalOffsetProperty;
    public static readonly DependencyProperty MinimumVerticalOffsetProperty;
    public static readonly DependencyProperty MinimumZoomProperty;
    public static readonly DependencyProperty MouseWheelZoomFactorProperty;
    public static readonly DependencyProperty NavigationCommandsEnabledProperty;
    public static readonly RoutedEvent PrepareRenderContextEvent;
    public static readonly DependencyProperty PrintCommandsEnabledProperty;
    public static readonly DependencyProperty RenderDataCacheProperty;
    public static readonly DependencyProperty SmallHorizontalChangeProperty;
    public static readonly DependencyProperty SmallVerticalChangeProperty;
    public static readonly RoutedUICommand UpdateContentRectCommand;
    public static readonly RoutedEvent UpdatedVisualEvent;
    public static readonly RoutedEvent UpdatingVisualEvent;
    public static readonly DependencyProperty VerticalOffsetProperty;
    public static readonly DependencyProperty VerticalScrollBarPolicyProperty;
    public static readonly DependencyProperty ViewPointProperty;
    public static readonly DependencyProperty ViewportHeightProperty;
    public static readonly DependencyProperty ViewportWidthProperty;
    public static readonly DependencyProperty ZoomProperty;
    /// <summary>
    /// In WPF, writing a read-only dependency property needs its key, so keeping these private lets
    /// outside code read the matching public properties but not set them.
    /// </summary>
    private static readonly DependencyPropertyKey computedHorizontalScrollBarVisibilityPropertyKey;
    private static readonly DependencyPropertyKey computedVerticalScrollBarVisibilityPropertyKey;
    private static readonly DependencyPropertyKey largeHorizontalChangePropertyKey;
    private static readonly DependencyPropertyKey largeVerticalChangePropertyKey;
    private static readonly DependencyPropertyKey maximumHorizontalOffsetPropertyKey;
    private static readonly DependencyPropertyKey maximumVerticalOffsetPropertyKey;
    private static readonly DependencyPropertyKey minimumHorizontalOffsetPropertyKey;
    private static readonly DependencyPropertyKey minimumVerticalOffsetPropertyKey;
    private static readonly DependencyPropertyKey smallHorizontalChangePropertyKey;
    private static readonly DependencyPropertyKey smallVerticalChangePropertyKey;
    private static readonly DependencyPropertyKey viewportHeightPropertyKey;
    private static readonly DependencyPropertyKey viewportWidthPropertyKey;

    /// <summary>
    /// Delegate fields behind the custom events, which the events' add and remove accessors combine
    /// into. Several touch fields are named differently from the events they back (for example
    /// touch2DPressed backs Touch2DUp), so the accessors are the place to check which event uses
    /// which field.
    /// </summary>
    private PropertyChangedEventHandler propertyChanged;
    private DependencyPropertyChangedEventHandler inputModeChanged;
    private DependencyPropertyChangedEventHandler zoomChanged;
    private PropertyChangedEventHandler inputModeContextHandler;
    private DependencyPropertyChangedEventHandler autoDragInsetsHandler;
    private DependencyPropertyChangedEventHandler mouseWheelZoomFactorHandler;

    private PointerEventHandler mouse2DClickedHandler;
    private PointerEventHandler mouse2DDraggedHandler;
    private PointerEventHandler mouse2DEnteredHandler;
    private PointerEventHandler mouse2DExitedHandler;
    private PointerEventHandler mouse2DLostCaptureHandler;
    private PointerEventHandler mouse2DMovedHandler;
    private PointerEventHandler mouse2DPressedHandler;
    private PointerEventHandler mouse2DReleasedHandler;
    private PointerEventHandler mouse2DWheelTurnedHandler;

    private CanvasInputEventHandler compoundKeyPressedHandler;
    private CanvasInputEventHandler compoundKeyReleasedHandler;
    private CanvasInputEventHandler compoundKeyTypedHandler;

    private TapEventHandler touch2DDownHandler;
    private TapEventHandler touch2DPressed;
    private TapEventHandler touch2DMoved;
    private TapEventHandler touch2DHovered;
    private TapEventHandler touch2DSwiped;
    private TapEventHandler touch2DEnteredHandler;
    private TapEventHandler touch2DLongPressedHandler;
    private TapEventHandler inputRoot;

    /// <summary>
    /// A single shared args object can serve every ViewPoint notification without creating new args
    /// each time. Its name string has to match the property name for listeners that compare it.
    /// </summary>
    private static readonly PropertyChangedEventArgs viewPointChangedArgs = new PropertyChangedEventArgs("ViewPoint");

    private CanvasContentHost contentHost;
    private CanvasObjectTree depthComparer;
    private CanvasVisual canvasVisual;
    private CanvasRenderer canvasPicker;
    private CanvasRenderContext renderContext;
    private CanvasInputContext inputHost;
    private ChangeTracker inputModes;
    private LookupChain lookupProvider;
    private LookupChain lookupService;
    private IInputModeContext inputModeContextValue;
    private bool invalidateScheduled;
    private double MinimumHorizontalOffsetValue;
    private double MinimumVerticalOffsetValue;
    /// <summary>
    /// The queue and ticket are set back to null by PrintPreviewState when the preview window
    /// closes.
    /// </summary>
    private PrintQueue printQueue;
    private PrintTicket printTicket;

    /// <summary>
    /// The mouse wheel zoom passes its proposed viewport through this limiter, which can shift or
    /// shrink it before it is applied.
    /// </summary>
    internal ViewportLimiter Limiter { get; set; }

    /// <summary>
    /// A child's arrange rectangle changed: its parent arranges it anew.
    /// </summary>
    private static void OnCanvasControlArrangeRectChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      // The cast yields null when there is no parent or the parent is not a UIElement, and in
      // either case nothing is invalidated.
      var parent = VisualTreeHelper.GetParent(d) as UIElement;
      if (parent != null)
      {
        // Only arrange is invalidated, not measure, because the rectangle changes where the child
        // sits and not how big the parent must be.
        parent.InvalidateArrange();
      }
    }

    /// <summary>
    /// The content bounds that a fit of the view to the content was computed for.
    /// </summary>
    private sealed class ContentBoundsState
    {
      /// <summary>
      /// The control to fit again, together with the content rectangle the fit was made for.
      /// </summary>
      internal CanvasControl canvas;
      internal RectD bounds;
    }

    /// <summary>
    /// Runs after the layout that collapsing the scroll bars causes: when the view has changed its
    /// size since the fit, the content is fitted again into the new size.
    /// </summary>
    private sealed class FitContentHandler
    {
      internal ContentBoundsState state;
      /// <summary>
      /// The view size at the time of the fit, which decides whether a later size change needs a
      /// new fit.
      /// </summary>
      internal SizeD lastSize;

      internal void OnSizeChanged(object sender, EventArgs e)
      {
        CanvasControl canvas = state.canvas;
        SizeD size = canvas.Size;
        // The sizes are compared exactly, so any change, even a fraction of a unit, leads to a new
        // fit.
        if (size.Width == lastSize.Width && size.Height == lastSize.Height)
        {
          return;
        }
        // A floor of 0.1 keeps zero-width or zero-height content from being passed to GetFitZoom
        // as an empty size. Bounds of 0×50 become 0.1×50, and the centre then moves by 0.05 in X.
        double width = Math.Max(state.bounds.Width, 0.1);
        double height = Math.Max(state.bounds.Height, 0.1);
        // The cap of 1 means fitting can shrink the content but never enlarge it past natural
        // size. A fit zoom of 2.5 becomes 1, while 0.4 stays 0.4.
        double zoom = Math.Min(1d, canvas.GetFitZoom(new SizeD(width, height), size, canvas.FitContentViewMargins));
        // The view centres on the middle of the floored bounds. Bounds at (10, 20) sized 100×40
        // give a centre of (60, 40).
        canvas.SetZoomAndCenter(new PointD(state.bounds.X + width * 0.5, state.bounds.Y + height * 0.5), zoom);
      }
    }

    /// <summary>
    /// The print preview's window; when it closes, the canvas forgets the queue and ticket that
    /// the preview printed to.
    /// </summary>
    private sealed class PrintPreviewState
    {
      internal CanvasControl canvas;
      internal Window window;
      internal EventHandler closedHandler;

      internal void OnWindowClosed(object sender, EventArgs e)
      {
        // The handler unsubscribes itself first, so the closed window no longer keeps this state,
        // and through it the canvas, reachable from its Closed event.
        window.Closed -= closedHandler;
        // Clearing both fields together keeps the canvas from holding a ticket for a queue it no
        // longer stores.
        canvas.printQueue = null;
        canvas.printTicket = null;
      }
    }

    /// <summary>
    /// Creates an element that shows the given template, placed at the given location; null
    /// without a template.
    /// </summary>
    public static FrameworkElement CreateTemplateElement(DataTemplate template, PointD location)
    {
      // A null template returns null instead of an empty presenter, so callers must check the
      // result.
      if (template == null)
      {
        return null;
      }
      var presenter = new System.Windows.Controls.ContentPresenter { ContentTemplate = template };
      // Width and height are zero, so this rectangle carries only the position and no size.
      SetElementBounds(presenter, new Rect(location.X, location.Y, 0, 0));
      return presenter;
    }

    /// <summary>
    /// A visual that draws the given drawing, moved to the given location.
    /// </summary>
    public static ContainerVisual PrepareChildTemplate(System.Windows.Media.Drawing drawing, PointD location)
    {
      var visual = new DrawingVisual();
      // RenderOpen starts fresh content for the visual, and closing the context at the end of the
      // using block commits what was drawn. A null drawing still produces an empty visual that is
      // placed at the location.
      using (DrawingContext context = visual.RenderOpen())
      {
        if (drawing != null)
        {
          context.DrawDrawing(drawing);
        }
      }
      // The visual is placed by a transform instead of by offsetting the drawing, so the drawing
      // keeps its own coordinates. A location of (5, 7) moves everything 5 right and 7 down.
      visual.Transform = new TranslateTransform(location.X, location.Y);
      return visual;
    }

    /// <summary>
    /// Sets the rectangle, in the coordinates of its parent, that a child element of the canvas is
    /// arranged in.
    /// </summary>
    public static void SetElementBounds(UIElement element, Rect bounds)
    {
      // The rectangle is stored on the element itself, so each child carries its own placement,
      // and GetElementBounds reads it back.
      element.SetValue(CanvasControlArrangeRectProperty, bounds);
    }

    /// <summary>
    /// The rectangle that a child element of the canvas is arranged in.
    /// </summary>
    public static Rect GetElementBounds(UIElement element)
    {
      // The unboxing cast throws if the stored value is not a Rect.
      return (Rect)element.GetValue(CanvasControlArrangeRectProperty);
    }

    /// <summary>
    /// Keeps the given information on a visual of the canvas.
    /// </summary>
    public static void SetData(Visual element, object data)
    {
      // Each visual keeps its own value, which may be any object. GetData returns it as stored.
      element.SetValue(RenderDataCacheProperty, data);
    }

    /// <summary>
    /// The information kept on a visual of the canvas.
    /// </summary>
    public static object GetData(Visual element)
    {
      return element.GetValue(RenderDataCacheProperty);
    }
  }
}
