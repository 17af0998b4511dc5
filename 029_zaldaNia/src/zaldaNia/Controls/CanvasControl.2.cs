/*
 * Declares the configuration surface of the canvas control and wires its template and class-level
 * commands. The dependency properties cover the viewport (offsets, their bounds, viewport size,
 * zoom and its limits, content rectangle and margins), scrollbar policies, input timing and
 * distance thresholds, and routed events. The static constructor runs once per type: it overrides
 * framework metadata, creates two routed commands and registers class command bindings for zoom,
 * print and page scrolling. OnApplyTemplate must detach handlers from the previous template's
 * parts before attaching to the new ones. ScrollExecuted turns page-scroll commands into a call to
 * viewportManager.Translate, sized in viewport widths and heights.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using zaldaNia.Geometry;

namespace zaldaNia.Controls
{
  /// <summary>
  /// Represents a canvas control to display and interact with an jalsaTro graph.
  /// </summary>
  public partial class CanvasControl : Control, ICanvasObject
  {
    /// <summary>
    /// Attached property that other elements can carry. Its default is an empty rectangle at the
    /// origin, and every change runs the InvalidateArrange callback. Because it is registered as
    /// attached, the value lives on whichever element it is set on, not on the control.
    /// </summary>
    public static readonly DependencyProperty CanvasControlArrangeRectProperty = DependencyProperty.RegisterAttached(
        "CanvasControlArrangeRect",
        typeof(Rect),
        typeof(CanvasControl),
        new FrameworkPropertyMetadata(new Rect(0, 0, 0, 0), InvalidateArrange));

    /// <summary>
    /// Private attached slot of type object with a null default and no change callback. Since the
    /// identifier is private, only code inside CanvasControl can read or write it.
    /// </summary>
    private static readonly DependencyProperty RenderDataCacheProperty = DependencyProperty
        .RegisterAttached(
          "RenderDataCache",
          typeof(object),
          typeof(CanvasControl),
          new PropertyMetadata(null));

    /// <summary>
    /// Read-only registration pattern: the DependencyPropertyKey stays private, so only code
    /// holding the key can set the value, while outside code reads through ViewportWidthProperty.
    /// The default width is 100, and changes run ViewportWidthChanged.
    /// </summary>
    private static readonly DependencyPropertyKey ViewportWidthPropertyKey =
        DependencyPropertyHelper.RegisterReadOnly("ViewportWidth", typeof(double), typeof(CanvasControl),
            new PropertyMetadata(100d, ViewportWidthChanged));

    /// <summary>
    /// Identifies the <seealso cref="ViewportWidth"/> dependency property.
    /// </summary>
    /// <seealso cref="ViewportWidth"/>
    public static readonly DependencyProperty ViewportWidthProperty =
        DependencyPropertyHelper.GetDependencyProperty(ViewportWidthPropertyKey);

    /// <summary>
    /// Read-only horizontal step size with a default of 1 and no change callback. It is settable
    /// only through this private key.
    /// </summary>
    private static readonly DependencyPropertyKey SmallHorizontalChangePropertyKey =
        DependencyPropertyHelper.RegisterReadOnly("SmallHorizontalChange", typeof(double), typeof(CanvasControl),
            new FrameworkPropertyMetadata(1d));

    /// <summary>
    /// Identifies the <seealso cref="SmallHorizontalChange"/> dependency property.
    /// </summary>
    /// <seealso cref="SmallHorizontalChange"/>
    public static readonly DependencyProperty SmallHorizontalChangeProperty =
        DependencyPropertyHelper.GetDependencyProperty(SmallHorizontalChangePropertyKey);

    /// <summary>
    /// Read-only horizontal large step with a default of 100, which matches the default viewport
    /// width of 100. There is no change callback.
    /// </summary>
    private static readonly DependencyPropertyKey LargeHorizontalChangePropertyKey =
        DependencyPropertyHelper.RegisterReadOnly("LargeHorizontalChange", typeof(double), typeof(CanvasControl),
            new FrameworkPropertyMetadata(100d));

    /// <summary>
    /// Identifies the <seealso cref="LargeHorizontalChange"/> dependency property.
    /// </summary>
    /// <seealso cref="LargeHorizontalChange"/>
    public static readonly DependencyProperty LargeHorizontalChangeProperty =
        DependencyPropertyHelper.GetDependencyProperty(LargeHorizontalChangePropertyKey);

    /// <summary>
    /// Vertical counterpart of the small horizontal step, defaulting to 1. It is settable only
    /// through this key.
    /// </summary>
    private static readonly DependencyPropertyKey SmallVerticalChangePropertyKey =
        DependencyPropertyHelper.RegisterReadOnly("SmallVerticalChange", typeof(double), typeof(CanvasControl),
            new FrameworkPropertyMetadata(1d));

    /// <summary>
    /// Identifies the <seealso cref="SmallVerticalChange"/> dependency property.
    /// </summary>
    /// <seealso cref="SmallVerticalChange"/>
    public static readonly DependencyProperty SmallVerticalChangeProperty =
        DependencyPropertyHelper.GetDependencyProperty(SmallVerticalChangePropertyKey);

    /// <summary>
    /// Vertical counterpart of the large horizontal step, defaulting to 100. That matches the
    /// default viewport height.
    /// </summary>
    private static readonly DependencyPropertyKey LargeVerticalChangePropertyKey =
        DependencyPropertyHelper.RegisterReadOnly("LargeVerticalChange", typeof(double), typeof(CanvasControl),
            new FrameworkPropertyMetadata(100d));

    /// <summary>
    /// Identifies the <seealso cref="LargeVerticalChange"/> dependency property.
    /// </summary>
    /// <seealso cref="LargeVerticalChange"/>
    public static readonly DependencyProperty LargeVerticalChangeProperty =
        DependencyPropertyHelper.GetDependencyProperty(LargeVerticalChangePropertyKey);

    /// <summary>
    /// Identifies the <see cref="HorizontalOffset"/> dependency property.
    /// </summary>
    /// <seealso cref="HorizontalOffset"/>
    public static readonly DependencyProperty HorizontalOffsetProperty =
        DependencyProperty.Register(
            "HorizontalOffset",
            typeof(double),
            typeof(CanvasControl),
            new FrameworkPropertyMetadata(0.0,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                HorizontalOffsetChanged,
                CoerceHorizontalOffset));

    /// <summary>
    /// Read-only computed visibility for the horizontal scrollbar. It starts as Collapsed, so it
    /// reports hidden until code holding the key sets it.
    /// </summary>
    private static readonly DependencyPropertyKey ComputedHorizontalScrollBarVisibilityPropertyKey =
        DependencyPropertyHelper.RegisterReadOnly("ComputedHorizontalScrollBarVisibility", typeof(Visibility), typeof(CanvasControl),
            new PropertyMetadata(Visibility.Collapsed));

    /// <summary>
    /// Identifies the <seealso cref="ComputedHorizontalScrollBarVisibility"/> dependency property.
    /// </summary>
    /// <seealso cref="ComputedHorizontalScrollBarVisibility"/>
    public static readonly DependencyProperty ComputedHorizontalScrollBarVisibilityProperty =
        DependencyPropertyHelper.GetDependencyProperty(ComputedHorizontalScrollBarVisibilityPropertyKey);

    /// <summary>
    /// Vertical counterpart of the computed horizontal visibility, also starting as Collapsed. The
    /// vertical and horizontal values are held independently.
    /// </summary>
    private static readonly DependencyPropertyKey ComputedVerticalScrollBarVisibilityPropertyKey =
        DependencyPropertyHelper.RegisterReadOnly("ComputedVerticalScrollBarVisibility", typeof(Visibility), typeof(CanvasControl),
            new PropertyMetadata(Visibility.Collapsed));

    /// <summary>
    /// Identifies the <seealso cref="ComputedVerticalScrollBarVisibility"/> dependency property.
    /// </summary>
    /// <seealso cref="ComputedVerticalScrollBarVisibility"/>
    public static readonly DependencyProperty ComputedVerticalScrollBarVisibilityProperty =
        DependencyPropertyHelper.GetDependencyProperty(ComputedVerticalScrollBarVisibilityPropertyKey);

    /// <summary>
    /// The lower horizontal offset bound uses PropertyMetadataHelper.Create with both a change
    /// callback and a coercion callback. Any value written through the key therefore passes through
    /// CoerceMinimumHorizontalOffset before it is stored.
    /// </summary>
    private static readonly DependencyPropertyKey MinimumHorizontalOffsetPropertyKey =
        DependencyPropertyHelper.RegisterReadOnly(
            "MinimumHorizontalOffset", typeof(double), typeof(CanvasControl),
            PropertyMetadataHelper.Create(
                0d,
                MinimumHorizontalOffsetChanged,
                CoerceMinimumHorizontalOffset));

    /// <summary>
    /// Identifies the <seealso cref="MinimumHorizontalOffset"/> dependency property.
    /// </summary>
    /// <seealso cref="MinimumHorizontalOffset"/>
    public static readonly DependencyProperty MinimumHorizontalOffsetProperty =
        DependencyPropertyHelper.GetDependencyProperty(MinimumHorizontalOffsetPropertyKey);

    /// <summary>
    /// Upper horizontal offset bound, defaulting to 100. Unlike the minimum, and unlike the
    /// vertical maximum below, it is registered with plain PropertyMetadata and only a change
    /// callback, so no coercion step runs for it.
    /// </summary>
    private static readonly DependencyPropertyKey MaximumHorizontalOffsetPropertyKey =
        DependencyPropertyHelper.RegisterReadOnly(
            "MaximumHorizontalOffset", typeof(double), typeof(CanvasControl),
            new PropertyMetadata(
                100d,
                MaximumHorizontalOffsetChanged));

    /// <summary>
    /// Identifies the <seealso cref="MaximumHorizontalOffset"/> dependency property.
    /// </summary>
    /// <seealso cref="MaximumHorizontalOffset"/>
    public static readonly DependencyProperty MaximumHorizontalOffsetProperty =
        DependencyPropertyHelper.GetDependencyProperty(MaximumHorizontalOffsetPropertyKey);

    /// <summary>
    /// Read-only viewport height, defaulting to 100 like the width. Changes run
    /// ViewportHeightChanged.
    /// </summary>
    private static readonly DependencyPropertyKey ViewportHeightPropertyKey =
        DependencyPropertyHelper.RegisterReadOnly(
            "ViewportHeight", typeof(double), typeof(CanvasControl),
            new PropertyMetadata(
                100d,
                ViewportHeightChanged));

    /// <summary>
    /// Identifies the <seealso cref="ViewportHeight"/> dependency property.
    /// </summary>
    /// <seealso cref="ViewportHeight"/>
    public static readonly DependencyProperty ViewportHeightProperty =
        DependencyPropertyHelper.GetDependencyProperty(ViewportHeightPropertyKey);

    /// <summary>
    /// Identifies the <see cref="VerticalOffset"/> dependency property.
    /// </summary>
    /// <seealso cref="VerticalOffset"/>
    public static readonly DependencyProperty VerticalOffsetProperty =
        DependencyProperty.Register(
            "VerticalOffset",
            typeof(double),
            typeof(CanvasControl),
            new FrameworkPropertyMetadata(0.0,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                VerticalOffsetChanged,
                CoerceVerticalOffset));

    /// <summary>
    /// Lower vertical offset bound, defaulting to 0. It has both change and coercion callbacks,
    /// mirroring the horizontal minimum.
    /// </summary>
    private static readonly DependencyPropertyKey MinimumVerticalOffsetPropertyKey =
        DependencyPropertyHelper.RegisterReadOnly(
            "MinimumVerticalOffset", typeof(double), typeof(CanvasControl),
            PropertyMetadataHelper.Create(
                0d,
                MinimumVerticalOffsetChanged,
                CoerceMinimumVerticalOffset));

    /// <summary>
    /// Identifies the <seealso cref="MinimumVerticalOffset"/> dependency property.
    /// </summary>
    /// <seealso cref="MinimumVerticalOffset"/>
    public static readonly DependencyProperty MinimumVerticalOffsetProperty =
        DependencyPropertyHelper.GetDependencyProperty(MinimumVerticalOffsetPropertyKey);

    /// <summary>
    /// Upper vertical offset bound, defaulting to 100. It has both change and coercion callbacks,
    /// so unlike the horizontal maximum its written value is coerced first.
    /// </summary>
    private static readonly DependencyPropertyKey MaximumVerticalOffsetPropertyKey =
        DependencyPropertyHelper.RegisterReadOnly(
            "MaximumVerticalOffset", typeof(double), typeof(CanvasControl),
            PropertyMetadataHelper.Create(
                100d,
                MaximumVerticalOffsetChanged,
                CoerceMaximumVerticalOffset));

    /// <summary>
    /// Identifies the <seealso cref="MaximumVerticalOffset"/> dependency property.
    /// </summary>
    /// <seealso cref="MaximumVerticalOffset"/>
    public static readonly DependencyProperty MaximumVerticalOffsetProperty =
        DependencyPropertyHelper.GetDependencyProperty(MaximumVerticalOffsetPropertyKey);

    /// <summary>
    /// Identifies the <see cref="MouseWheelBehavior"/> dependency property.
    /// </summary>
    /// <seealso cref="MouseWheelBehavior"/>
    public static readonly DependencyProperty MouseWheelBehaviorProperty =
        DependencyProperty.Register(
            "MouseWheelBehavior",
            typeof(MouseWheelBehaviors),
            typeof(CanvasControl),
            new FrameworkPropertyMetadata(
                MouseWheelBehaviors.Zoom)
            );

    /// <summary>
    /// Identifies the <see cref="CenterZoomEventRecognizer"/> dependency property.
    /// </summary>
    /// <seealso cref="CenterZoomEventRecognizer"/>
    public static readonly DependencyProperty CenterZoomEventRecognizerProperty =
        DependencyProperty.Register(
            "CenterZoomEventRecognizer",
            typeof(ZoomEventRecognizer),
            typeof(CanvasControl),
            new FrameworkPropertyMetadata(ZoomEventRecognizers.IS_CTRL_PRESSED)
            );

    /// <summary>
    /// Identifies the <see cref="MouseWheelZoomEventRecognizer"/> dependency property.
    /// </summary>
    /// <seealso cref="MouseWheelZoomEventRecognizer"/>
    public static readonly DependencyProperty MouseWheelZoomEventRecognizerProperty =
        DependencyProperty.Register(
            "MouseWheelZoomEventRecognizer",
            typeof(ZoomEventRecognizer),
            typeof(CanvasControl),
            new FrameworkPropertyMetadata(ZoomEventRecognizers.IS_CTRL_PRESSED)
            );


    /// <summary>
    /// Identifies the <see cref="VerticalScrollBarPolicy"/> dependency property.
    /// </summary>
    /// <seealso cref="VerticalScrollBarPolicy"/>
    public static readonly DependencyProperty VerticalScrollBarPolicyProperty =
        DependencyProperty.Register(
            "VerticalScrollBarPolicy", typeof(ScrollBarVisibility), typeof(CanvasControl),
            new FrameworkPropertyMetadata(
                ScrollBarVisibility.Auto,
                FrameworkPropertyMetadataOptions.AffectsArrange,
                VerticalScrollBarPolicyChanged));

    /// <summary>
    /// Identifies the <see cref="HorizontalScrollBarPolicy"/> dependency property.
    /// </summary>
    /// <seealso cref="HorizontalScrollBarPolicy"/>
    public static readonly DependencyProperty HorizontalScrollBarPolicyProperty =
        DependencyProperty.Register(
            "HorizontalScrollBarPolicy", typeof(ScrollBarVisibility), typeof(CanvasControl),
            new FrameworkPropertyMetadata(
                ScrollBarVisibility.Auto,
                FrameworkPropertyMetadataOptions.AffectsArrange,
                HorizontalScrollBarPolicyChanged));

    /// <summary>
    /// Identifies the <see cref="AnimateScrollCommands"/> dependency property.
    /// </summary>
    /// <seealso cref="AnimateScrollCommands"/>
    public static readonly DependencyProperty AnimateScrollCommandsProperty =
        DependencyProperty.Register(
            "AnimateScrollCommands", typeof(bool), typeof(CanvasControl),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None,
                AnimateScrollCommandsChanged));

    /// <summary>
    /// Identifies the <see cref="ContentRect"/> dependency property.
    /// </summary>
    /// <seealso cref="ContentRect"/>
    public static readonly DependencyProperty ContentRectProperty =
        DependencyProperty.Register(
            "ContentRect",
            typeof(RectD),
            typeof(CanvasControl),
            new FrameworkPropertyMetadata(
                new RectD(0.0, 0.0, 100.0, 100.0),
                FrameworkPropertyMetadataOptions.None,
                ContentRectChanged
                ), ValidateContentRect);

    /// <summary>
    /// Identifies the <see cref="ContentMargins"/> dependency property.
    /// </summary>
    /// <seealso cref="ContentMargins"/>
    public static readonly DependencyProperty ContentMarginsProperty =
        DependencyProperty.Register(
            "ContentMargins",
            typeof(InsetsD),
            typeof(CanvasControl),
            new FrameworkPropertyMetadata(
                new InsetsD(10),
                FrameworkPropertyMetadataOptions.None,
                ContentMarginsChanged));


    /// <summary>
    /// Identifies the <see cref="AnimatedViewportChanges"/> dependency property.
    /// </summary>
    /// <seealso cref="AnimatedViewportChanges"/>
    public static readonly DependencyProperty AnimatedViewportChangesProperty =
        DependencyProperty.Register("AnimatedViewportChanges", typeof(AnimateViewportChanges),
            typeof(CanvasControl),
            new FrameworkPropertyMetadata(AnimateViewportChanges.ALL, FrameworkPropertyMetadataOptions.None,
                AnimatedViewportChangesChanged)
        ); //End AnimatedViewportChanges DependencyProperty

    /// <summary>
    /// Identifies the <see cref="InputMode"/> dependency property.
    /// </summary>
    /// <seealso cref="InputMode"/>
    public static readonly DependencyProperty InputModeProperty =
        DependencyProperty.Register("InputMode", typeof(IInputMode),
            typeof(CanvasControl),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None,
                InputModeChanged));

    /// <summary>
    /// Identifies the <see cref="HitTestRadius"/> dependency property.
    /// </summary>
    /// <seealso cref="HitTestRadius"/>
    public static readonly DependencyProperty HitTestRadiusProperty =
        DependencyProperty.Register("HitTestRadius", typeof(double),
            typeof(CanvasControl),
            new FrameworkPropertyMetadata(3.0));

    /// <summary>
    /// Identifies the <see cref="HitTestRadiusTouch"/> dependency property.
    /// </summary>
    /// <seealso cref="HitTestRadiusTouch"/>
    public static readonly DependencyProperty HitTestRadiusTouchProperty =
        DependencyProperty.Register("HitTestRadiusTouch", typeof(double),
            typeof(CanvasControl),
            new FrameworkPropertyMetadata(10.0));


    /// <summary>
    /// Identifies the <see cref="CaptureAllMouseInput"/> dependency property.
    /// </summary>
    /// <seealso cref="CaptureAllMouseInput"/>
    public static readonly DependencyProperty CaptureAllMouseInputProperty =
        DependencyProperty.Register("CaptureAllMouseInput", typeof(bool),
            typeof(CanvasControl),
            new FrameworkPropertyMetadata(false,
                FrameworkPropertyMetadataOptions.None, CaptureAllMouseInputChanged));

    /// <summary>
    /// Identifies the <see cref="CaptureAllKeyboardInput"/> dependency property.
    /// </summary>
    /// <seealso cref="CaptureAllKeyboardInput"/>
    public static readonly DependencyProperty CaptureAllKeyboardInputProperty =
        DependencyProperty.Register("CaptureAllKeyboardInput", typeof(bool),
            typeof(CanvasControl),
            new FrameworkPropertyMetadata(false,
                FrameworkPropertyMetadataOptions.None, CaptureAllKeyboardInputChanged));

    /// <summary>
    /// Identifies the <see cref="CaptureAllTouchInput"/> dependency property.
    /// </summary>
    /// <seealso cref="CaptureAllTouchInput"/>
    public static readonly DependencyProperty CaptureAllTouchInputProperty =
        DependencyProperty.Register("CaptureAllTouchInput", typeof(bool),
            typeof(CanvasControl),
            new FrameworkPropertyMetadata(false,
                FrameworkPropertyMetadataOptions.None, CaptureAllTouchInputChanged));

    /// <summary>
    /// Identifies the <see cref="LimitFitContentZoom"/> dependency property.
    /// </summary>
    /// <seealso cref="LimitFitContentZoom"/>
    public static readonly DependencyProperty LimitFitContentZoomProperty =
        DependencyProperty.Register("LimitFitContentZoom", typeof(bool), typeof(CanvasControl),
            new FrameworkPropertyMetadata(true));

    /// <summary>
    /// Identifies the <see cref="Zoom"/> dependency property.
    /// </summary>
    /// <seealso cref="Zoom"/>
    public static readonly DependencyProperty ZoomProperty =
        DependencyProperty.Register(
            "Zoom",
            typeof(double),
            typeof(CanvasControl),
            new FrameworkPropertyMetadata(
                1.0,
                FrameworkPropertyMetadataOptions.AffectsRender
                | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                ZoomChanged, CoerceZoom
                ));

    /// <summary>
    /// Identifies the <see cref="MaximumZoom"/> dependency property.
    /// </summary>
    /// <seealso cref="MaximumZoom"/>
    public static readonly DependencyProperty MaximumZoomProperty =
        DependencyProperty.Register(
            "MaximumZoom",
            typeof(double),
            typeof(CanvasControl),
            new FrameworkPropertyMetadata(
                100000.0,
                FrameworkPropertyMetadataOptions.AffectsRender
                | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                MinMaxZoomChanged, CoerceMaximumZoom
                ));

    /// <summary>
    /// Identifies the <see cref="MinimumZoom"/> dependency property.
    /// </summary>
    /// <seealso cref="MinimumZoom"/>
    public static readonly DependencyProperty MinimumZoomProperty =
        DependencyProperty.Register(
            "MinimumZoom",
            typeof(double),
            typeof(CanvasControl),
            new FrameworkPropertyMetadata(
                0.0001,
                FrameworkPropertyMetadataOptions.AffectsRender
                | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                MinMaxZoomChanged, CoerceMinimumZoom
                ));

    /// <summary>
    /// Identifies the <see cref="ViewPoint"/> dependency property.
    /// </summary>
    /// <seealso cref="ViewPoint"/>
    public static readonly DependencyProperty ViewPointProperty =
        DependencyProperty.Register(
            "ViewPoint",
            typeof(PointD),
            typeof(CanvasControl),
            new FrameworkPropertyMetadata(
                new PointD(0, 0),
                FrameworkPropertyMetadataOptions.AffectsRender,
                ViewPointChanged
                ),
            ValidateViewPoint);

    /// <summary>
    /// Identifies the <see cref="PrintCommandsEnabled"/> dependency property.
    /// </summary>
    /// <seealso cref="PrintCommandsEnabled"/>
    public static readonly DependencyProperty PrintCommandsEnabledProperty =
        DependencyProperty.Register("PrintCommandsEnabled", typeof(bool), typeof(CanvasControl),
            new FrameworkPropertyMetadata(true,
                new PropertyChangedCallback(PrintCommandsEnabledChanged)));

    /// <summary>
    /// Identifies the <see cref="NavigationCommandsEnabled"/> dependency property.
    /// </summary>
    /// <seealso cref="NavigationCommandsEnabled"/>
    public static readonly DependencyProperty NavigationCommandsEnabledProperty =
              DependencyProperty.Register("NavigationCommandsEnabled", typeof(bool), typeof(CanvasControl),
                  new FrameworkPropertyMetadata(true,
                      new PropertyChangedCallback(NavigationCommandsEnabledChanged)));

    /// <summary>
    /// Identifies the <see cref="AutoDrag"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty AutoDragProperty =
        DependencyProperty.Register("AutoDrag", typeof(bool), typeof(CanvasControl),
            new FrameworkPropertyMetadata(true,
                FrameworkPropertyMetadataOptions.AffectsRender
                | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                OnAutoDragChanged));

    /// <summary>
    /// Identifies the <see cref="PrepareRenderContextEvent"/> routed event.
    /// </summary>
    public static readonly RoutedEvent PrepareRenderContextEvent =
       EventManager.RegisterRoutedEvent(
          "PrepareRenderContext",
          RoutingStrategy.Direct,
          typeof(EventHandler<RenderContextEventArgs>),
          typeof(CanvasControl));

    /// <summary>
    /// Identifies the <see cref="UpdatedVisualEvent"/> routed event.
    /// </summary>
    public static readonly RoutedEvent UpdatedVisualEvent =
            EventManager.RegisterRoutedEvent(
                "UpdatedVisual",
                RoutingStrategy.Direct,
                typeof(RoutedEventHandler),
                typeof(CanvasControl));

    /// <summary>
    /// Identifies the <see cref="UpdatingVisualEvent"/> routed event.
    /// </summary>
    public static readonly RoutedEvent UpdatingVisualEvent =
            EventManager.RegisterRoutedEvent(
                "UpdatingVisual",
                RoutingStrategy.Direct,
                typeof(RoutedEventHandler),
                typeof(CanvasControl));


    /// <summary>
    /// Identifies the <see cref="DragTime"/> dependency property.
    /// </summary>
    /// <seealso cref="DragTime"/>
    public static readonly DependencyProperty DragTimeProperty =
        DependencyPropertyHelper.Register("DragTime", typeof(TimeSpan), typeof(CanvasControl),
            new FrameworkPropertyMetadata(TimeSpan.FromMilliseconds(300), DragTimeChanged), DragTimePropertyJudge);

    /// <summary>
    /// Identifies the <see cref="DoubleClickTime"/> dependency property.
    /// </summary> 
    /// <seealso cref="DoubleClickTime"/>
    public static readonly DependencyProperty DoubleClickTimeProperty =
        DependencyPropertyHelper.Register("DoubleClickTime", typeof(TimeSpan), typeof(CanvasControl),
            new FrameworkPropertyMetadata(TimeSpan.FromMilliseconds(500)), DoubleClickTimePropertyJudge);

    /// <summary>
    /// Identifies the <see cref="DoubleTapTime"/> dependency property.
    /// </summary>
    /// <seealso cref="DoubleTapTime"/>
    public static readonly DependencyProperty DoubleTapTimeProperty =
        DependencyPropertyHelper.Register("DoubleTapTime", typeof(TimeSpan), typeof(CanvasControl),
            new FrameworkPropertyMetadata(TimeSpan.FromMilliseconds(500)), DoubleTapTimePropertyJudge);

    /// <summary>
    /// Identifies the <see cref="LongPressTime"/> dependency property.
    /// </summary>
    /// <seealso cref="LongPressTime"/>
    public static readonly DependencyProperty LongPressTimeProperty =
        DependencyPropertyHelper.Register(
          "LongPressTime", typeof(TimeSpan), typeof(CanvasControl),
            new FrameworkPropertyMetadata(TimeSpan.FromMilliseconds(250), LongPressTimeChanged), LongPressTimePropertyJudge);


    /// <summary>
    /// Identifies the <see cref="DragSize"/> dependency property.
    /// </summary>
    /// <seealso cref="DragSize"/>
    public static readonly DependencyProperty DragSizeProperty =
        DependencyProperty.Register("DragSize", typeof(SizeD),
            typeof(CanvasControl),
            new FrameworkPropertyMetadata(new SizeD(5, 5), DragSizeChanged));

    /// <summary>
    /// Identifies the <see cref="DragSizeTouch"/> dependency property.
    /// </summary>
    /// <seealso cref="DragSizeTouch"/>
    public static readonly DependencyProperty DragSizeTouchProperty =
     DependencyProperty.Register("DragSizeTouch", typeof(SizeD),
            typeof(CanvasControl),
            new FrameworkPropertyMetadata(new SizeD(20, 20), DragSizeTouchChanged));

    /// <summary>
    /// Identifies the <see cref="DoubleClickSize"/> dependency property.
    /// </summary>
    /// <seealso cref="DoubleClickSize"/>
    public static readonly DependencyProperty DoubleClickSizeProperty =
        DependencyProperty.Register("DoubleClickSize", typeof(SizeD),
            typeof(CanvasControl),
            new FrameworkPropertyMetadata(new SizeD(10, 10)));

    /// <summary>
    /// Identifies the <see cref="DoubleTapSize"/> dependency property.
    /// </summary>
    /// <seealso cref="DoubleTapSize"/>
    public static readonly DependencyProperty DoubleTapSizeProperty =
        DependencyProperty.Register("DoubleTapSize", typeof(SizeD),
            typeof(CanvasControl),
            new FrameworkPropertyMetadata(new SizeD(20, 20)));

    /// <summary>
    /// Identifies the <see cref="MouseWheelZoomFactor"/> dependency property.
    /// </summary>
    /// <seealso cref="MouseWheelZoomFactor"/>
    public static readonly DependencyProperty MouseWheelZoomFactorProperty =
        DependencyPropertyHelper.Register("MouseWheelZoomFactor", typeof(double), typeof(CanvasControl),
            new FrameworkPropertyMetadata(1.2, FrameworkPropertyMetadataOptions.None), MouseWheelZoomFactorKeyHandler);

    /// <summary>
    /// Identifies the <see cref="MouseWheelScrollFactor"/> dependency property.
    /// </summary> 
    /// <seealso cref="MouseWheelScrollFactor"/>
    public static readonly DependencyProperty MouseWheelScrollFactorProperty =
        DependencyPropertyHelper.Register("MouseWheelScrollFactor", typeof(double), typeof(CanvasControl),
            new FrameworkPropertyMetadata(5.0, FrameworkPropertyMetadataOptions.None), MouseWheelScrollFactorKeyHandler);

    /// <summary>
    /// Identifies the <see cref="AutoDragInsets"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty AutoDragInsetsProperty =
        DependencyProperty.Register("AutoDragInsets", typeof(InsetsD),
            typeof(CanvasControl),
            new FrameworkPropertyMetadata(
                new InsetsD(10),
                AutoDragInsetsChanged));

    /// <summary>
    /// A single shared instance of the event arguments for the "Viewport" property name. Being
    /// static and readonly, the same object can be handed to every such notification instead of
    /// allocating new arguments each time.
    /// </summary>
    private static readonly PropertyChangedEventArgs VIEWPORT_PROPERTY_CHANGED_EVENT_ARGS =
      new PropertyChangedEventArgs("Viewport");

    /// <summary>
    /// Identifies the property <see cref="QuantizeInputCoordinates"/>.
    /// </summary>
    /// <seealso cref="QuantizeInputCoordinates"/>
    public static readonly DependencyProperty QuantizeInputCoordinatesProperty =
      DependencyProperty.Register(
          "QuantizeInputCoordinates",
          typeof(bool),
          typeof(CanvasControl),
          new PropertyMetadata(true)
      );

    /// <summary>
    /// Identifies the property <see cref="HandleMissingMouseEvents"/>.
    /// </summary>
    /// <seealso cref="HandleMissingMouseEvents"/>
    public static readonly DependencyProperty HandleMissingMouseEventsProperty =
      DependencyProperty.Register(
          "HandleMissingMouseEvents",
          typeof(MissedMouseEvents),
          typeof(CanvasControl),
          new PropertyMetadata(MissedMouseEvents.Down | MissedMouseEvents.Up)
      );

    /// <summary>
    /// Private, non-attached property holding the projection transform, with Projections.Identity
    /// as the default. A value rejected by IsValidProjectionTransform makes the set fail with an
    /// exception before OnProjectionPropertyChanged can run.
    /// </summary>
    private static readonly DependencyProperty ProjectionProperty =
        DependencyProperty.Register("Projection", typeof(Transform), typeof(CanvasControl),
                new PropertyMetadata(Projections.Identity, OnProjectionPropertyChanged), IsValidProjectionTransform);

    /// <summary>
    /// Assigned in the static constructor with display text and input gestures looked up under the
    /// key "FitContent". It is then bound class-wide to FitContentExecuted, so any gesture for it
    /// reaches every CanvasControl instance.
    /// </summary>
    public static RoutedUICommand FitContentCommand;
    /// <summary>
    /// Built the same way as FitContentCommand, using the key "UpdateContentRect". It is bound
    /// class-wide to UpdateContentRectExecuted.
    /// </summary>
    public static RoutedUICommand UpdateContentRectCommand;

    /// <summary>
    /// Runs once, before the first use of CanvasControl. The metadata overrides below affect only
    /// this type and its subclasses. The class command bindings apply to every instance without any
    /// per-instance setup.
    /// </summary>
    [SecuritySafeCritical]
    static CanvasControl()
    {
      // Points the default style key at this type, so theme style lookup finds a style for
      // CanvasControl rather than one for its base class.
      DefaultStyleKeyProperty.OverrideMetadata(
          typeof(CanvasControl),
          new FrameworkPropertyMetadata(typeof(CanvasControl)));

      // Gives the control a default template obtained from GetDefaultControlTemplate.
      // OnApplyTemplate then has template parts to look up even when no style supplies a template.
      TemplateProperty.OverrideMetadata(typeof(CanvasControl),
          new FrameworkPropertyMetadata(GetDefaultControlTemplate(typeof(CanvasControl))));

      // Lets the control take keyboard focus. Focus is how keyboard gestures for the routed
      // commands bound below reach it.
      FocusableProperty.OverrideMetadata(
          typeof(CanvasControl),
          new FrameworkPropertyMetadata(true));

      // Explicitly sets the enabled default to true for this type.
      IsEnabledProperty.OverrideMetadata(
          typeof(CanvasControl),
          new FrameworkPropertyMetadata(true));

      // The default cursor over the control is the arrow.
      CursorProperty.OverrideMetadata(typeof(CanvasControl),
          new FrameworkPropertyMetadata(Cursors.Arrow));

      // A null focus visual style means no focus rectangle is drawn when the control gets keyboard
      // focus.
      FocusVisualStyleProperty.OverrideMetadata(typeof(CanvasControl),
          new FrameworkPropertyMetadata(null));

      // Disable various Stylus features
      Stylus.IsFlicksEnabledProperty.OverrideMetadata(
          typeof(CanvasControl),
          new FrameworkPropertyMetadata(false));

      // Turns off the system's visual feedback for stylus taps on this control.
      Stylus.IsTapFeedbackEnabledProperty.OverrideMetadata(
          typeof(CanvasControl),
          new FrameworkPropertyMetadata(false));

      // Turns off press-and-hold for stylus input, so a held contact isn't turned into the system
      // gesture and stays with the control's own input handling. LongPressTime is configured
      // separately for the control's own handling.
      Stylus.IsPressAndHoldEnabledProperty.OverrideMetadata(
          typeof(CanvasControl),
          new FrameworkPropertyMetadata(false));

      // Turns off the system's touch feedback visuals on this control.
      Stylus.IsTouchFeedbackEnabledProperty.OverrideMetadata(
          typeof(CanvasControl),
          new FrameworkPropertyMetadata(false));

      // The first argument is the localized display text and the second is the command's name. The
      // input gestures come from the same "FitContent" key.
      FitContentCommand = new RoutedUICommand(CommandResources.GetText("FitContent"), "FitContent", typeof(CanvasControl),
          CommandResources.GetInputGestures("FitContent"));
      // Same construction as FitContentCommand, using the "UpdateContentRect" resource key.
      UpdateContentRectCommand = new RoutedUICommand(CommandResources.GetText("UpdateContentRect"), "UpdateContentRect", typeof(CanvasControl),
          CommandResources.GetInputGestures("UpdateContentRect"));

      // Class-wide binding of FitContentCommand to FitContentExecuted. It is registered for the
      // type, not per instance, so every CanvasControl responds.
      CommandManager.RegisterClassCommandBinding(typeof(CanvasControl),
          new CommandBinding(FitContentCommand, FitContentExecuted));
      // Class-wide binding of UpdateContentRectCommand to UpdateContentRectExecuted.
      CommandManager.RegisterClassCommandBinding(typeof(CanvasControl),
          new CommandBinding(UpdateContentRectCommand, UpdateContentRectExecuted));

      // intercept increase zoom commands so the zoom level doesn't exceed the minimum and maximum zoom values
      CommandManager.RegisterClassCommandBinding(typeof(CanvasControl), new CommandBinding(NavigationCommands.IncreaseZoom,
          IncreaseZoomExecuted, ZoomCanExecute));
      // The plain Zoom navigation command shares ZoomCanExecute with IncreaseZoom and
      // DecreaseZoom, so one predicate decides whether any of the three is available.
      CommandManager.RegisterClassCommandBinding(typeof(CanvasControl), new CommandBinding(NavigationCommands.Zoom,
          ZoomExecuted, ZoomCanExecute));


      // intercept decrease zoom commands so the zoom level doesn't exceed the minimum and maximum zoom values
      CommandManager.RegisterClassCommandBinding(typeof(CanvasControl), new CommandBinding(NavigationCommands.DecreaseZoom,
          DecreaseZoomExecuted, ZoomCanExecute));

      // intercept print commands so we can print our control
      CommandManager.RegisterClassCommandBinding(typeof(CanvasControl), new CommandBinding(ApplicationCommands.Print,
          PrintExecuted, PrintCanExecute));
      // Print preview shares PrintCanExecute with Print, so both are enabled or disabled together.
      CommandManager.RegisterClassCommandBinding(typeof(CanvasControl), new CommandBinding(ApplicationCommands.PrintPreview,
          PrintPreviewExecuted, PrintCanExecute));

      // intercept scroll commands
      CommandManager.RegisterClassCommandBinding(typeof(CanvasControl), new CommandBinding(ComponentCommands.ScrollPageDown,
          ScrollExecuted, ZoomCanExecute));
      // All four page-scroll commands go to the single handler ScrollExecuted, which tells them
      // apart by e.Command. Their availability is decided by ZoomCanExecute, the same predicate
      // used for the zoom commands.
      CommandManager.RegisterClassCommandBinding(typeof(CanvasControl), new CommandBinding(ComponentCommands.ScrollPageUp,
          ScrollExecuted, ZoomCanExecute));
      // Page-left, handled by the shared ScrollExecuted. ScrollExecuted maps it to h = -1 before
      // any right-to-left flip.
      CommandManager.RegisterClassCommandBinding(typeof(CanvasControl), new CommandBinding(ComponentCommands.ScrollPageLeft,
          ScrollExecuted, ZoomCanExecute));
      // Page-right, handled by the shared ScrollExecuted. ScrollExecuted maps it to h = 1 before
      // any right-to-left flip.
      CommandManager.RegisterClassCommandBinding(typeof(CanvasControl), new CommandBinding(ComponentCommands.ScrollPageRight,
          ScrollExecuted, ZoomCanExecute));
    }

    /// <summary>
    /// Called whenever a template is applied. That can happen more than once, so the method first
    /// unhooks the parts of the previous template, then looks up and hooks the new content host and
    /// scrollbars.
    /// </summary>
    public override void OnApplyTemplate()
    {
      // Unsubscribe from the scrollbar of the previous template. Otherwise, after a template
      // change the old scrollbar would keep driving this control, or a reused scrollbar would
      // raise the handler twice.
      if (verticalScrollBar != null)
      {
        // Detaches OnVerticalScroll from the outgoing vertical scrollbar.
        verticalScrollBar.Scroll -= OnVerticalScroll;
      }

      // Same cleanup for the previous horizontal scrollbar.
      if (horizontalScrollBar != null)
      {
        // Detaches OnHorizontalScroll from the outgoing horizontal scrollbar.
        horizontalScrollBar.Scroll -= OnHorizontalScroll;
      }

      // The base call lets the framework finish applying the template before template children are
      // queried.
      base.OnApplyTemplate();

      // The "as" cast yields null when the template has no part with this name or the part is of
      // another type. In that case the control runs without a content host.
      ContentHost contentHost = GetTemplateChild("PART_ContentHost") as ContentHost;
      // The content host from the previous template must release its owner and viewport, so it no
      // longer refers to this control once replaced.
      if (this.contentHost != null)
      {
        // Clears the outgoing host's viewport.
        this.contentHost.ContentViewport = null;
        // Clears the outgoing host's back-reference to this control.
        this.contentHost.Owner = null;
      }
      // The field now holds the new host, or null if the template lacks it.
      this.contentHost = contentHost;
      // Wiring happens only when the new template supplied a content host.
      if (this.contentHost != null)
      {
        // The owner is set before the viewport so the host is attached to this control when the
        // viewport reaches it.
        this.contentHost.Owner = this;
        // Hands the control's viewport object to the new host.
        this.contentHost.ContentViewport = viewport;
        // The capture flags are copied from the current property values at template time. Later
        // changes must reach the host through the Capture*Changed callbacks.
        this.contentHost.CaptureAllKeyboardInput = CaptureAllKeyboardInput;
        // Copies the current CaptureAllMouseInput value to the host.
        this.contentHost.CaptureAllMouseInput = CaptureAllMouseInput;
        // Copies the current CaptureAllTouchInput value to the host.
        this.contentHost.CaptureAllTouchInput = CaptureAllTouchInput;
      }

      // Null when the template has no horizontal scrollbar part. Scrolling then still works
      // through commands, but not through a scrollbar.
      horizontalScrollBar = (GetTemplateChild("PART_HorizontalScrollBar") as ScrollBar);
      // Null when the template has no vertical scrollbar part.
      verticalScrollBar = (GetTemplateChild("PART_VerticalScrollBar") as ScrollBar);

      // Subscribe only to a part that exists. The matching unsubscribe at the top of the next
      // OnApplyTemplate keeps subscriptions to one per scrollbar.
      if (verticalScrollBar != null)
      {
        // Vertical scrollbar drags now reach OnVerticalScroll.
        verticalScrollBar.Scroll += OnVerticalScroll;
      }

      // Same subscription for the horizontal scrollbar, if present.
      if (horizontalScrollBar != null)
      {
        // Horizontal scrollbar drags now reach OnHorizontalScroll.
        horizontalScrollBar.Scroll += OnHorizontalScroll;
      }
    }

    /// <summary>
    /// Class handler for the four page-scroll commands. It builds a unit direction, adjusts it for
    /// flow direction and an optional numeric parameter, then asks viewportManager to translate by
    /// that many viewport widths and heights. If the source is not a CanvasControl, nothing happens
    /// and the event stays unhandled.
    /// </summary>
    private static void ScrollExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // The command source is cast because the handler is static and shared by all instances. A
      // source of any other type gives null.
      var control = ((e.Source) as CanvasControl);
      // Only a CanvasControl source is processed; otherwise the method returns without marking the
      // event handled.
      if (control != null)
      {
        // Horizontal direction in units of one viewport width: -1, 0 or 1 before scaling.
        double h = 0;
        // Vertical direction in units of one viewport height: -1, 0 or 1 before scaling.
        double v = 0;
        // Exactly one branch matches for the four bound commands. An unmatched command would leave
        // both directions at 0 and translate by nothing.
        if (e.Command == ComponentCommands.ScrollPageDown)
        {
          // Page down moves one viewport height in the positive vertical direction.
          v = 1;
        }
        else if (e.Command == ComponentCommands.ScrollPageUp)
        {
          // Page up moves one viewport height in the negative vertical direction.
          v = -1;
        }
        else if (e.Command == ComponentCommands.ScrollPageLeft)
        {
          // Page left moves one viewport width in the negative horizontal direction.
          h = -1;
        }
        else if (e.Command == ComponentCommands.ScrollPageRight)
        {
          // Page right moves one viewport width in the positive horizontal direction.
          h = 1;
        }
        
      // In a right-to-left layout the horizontal sign is inverted. For example, ScrollPageLeft
      // goes from h = -1 to h = 1. The vertical direction is never flipped.
      if (control.FlowDirection == FlowDirection.RightToLeft)
      {
        // Flips only the horizontal direction.
        h *= -1;
      }

      // An optional command parameter scales the step. A null parameter fails the pattern match
      // and leaves a full page. A string such as "0.5" is IConvertible, so ScrollPageDown then
      // gives v = 0.5, half a viewport height.
      if (e.Parameter is IConvertible parameter)
      {
        // Conversion may throw, for example on a string that does not parse. The empty catch then
        // keeps the unscaled page step.
        try
        {
            // Parsing uses the invariant culture, so "0.5" works but "0,5" does not, whatever the
            // user's locale.
            var value = parameter.ToDouble(CultureInfo.InvariantCulture);
            // The factor also scales the sign. A parameter of -2 with ScrollPageRight in
            // left-to-right layout gives h = -2.
            h *= value;
            // Both directions are scaled, but only one of them is non-zero for any single command.
            v *= value;
        }
        catch
        {
        }
      }

      // Animation is used only if the SCROLL flag is set in AnimatedViewportChanges.
      var animated = (control.AnimatedViewportChanges & AnimateViewportChanges.SCROLL) != 0;
        // The distances are direction times viewport size. For example, with a viewport width of
        // 800 and ScrollPageRight in left-to-right layout, this calls Translate(800, 0, animated,
        // SCROLL). SCROLL is also passed to identify the kind of change.
        control.viewportManager.Translate(h * control.GetViewportWidth(), v * control.GetViewportHeight(), animated,
            AnimateViewportChanges.SCROLL);
        // Marking the event handled stops further routing of the command after a CanvasControl has
        // scrolled.
        e.Handled = true;
      } //End if (control != null)
    } //End ScrollExecuted(object sender, ExecutedRoutedEventArgs e)
  }
}
