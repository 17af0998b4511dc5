/*
 * Registers the control's dependency properties, routed events, commands and class-wide metadata
 * in a static constructor, and handles page scrolling, animated view changes and template
 * application. A page-scroll command builds a step from the command's direction and an optional
 * size parameter, converts it to world units using view size and zoom, and runs the target
 * viewport through Limiter.FitViewport. The fitted result then goes either to AnimateToViewPoint,
 * which hands a timed AnimationTask to viewState, or straight into ViewPoint. OnApplyTemplate
 * swaps the content host, giving the new host the shared canvasVisual and the current
 * input-capture flags. Two static helpers create template elements and place them on a WPF Canvas
 * panel at view coordinates.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;
using zaldaNia.Canvas.Animation;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Support;
using zaldaNia.Support.Extensions;
using PropertyMetadataFactory = zxGs.PropertyMetadataFactory;

namespace zaldaNia.Canvas
{
  public partial class CanvasControl : Control, ILookupSource
  {
    /// <summary>
    /// The element that takes the keyboard focus for this control: the control itself.
    /// </summary>
    public UIElement GetFocusTarget()
    {
      // Focus requests land on the control itself, which the static constructor makes focusable by
      // default.
      return this;
    }

    /// <summary>
    /// Creates the element of a data template, placed at the given view coordinates.
    /// </summary>
    public static FrameworkElement CreateFromDataTemplate(DataTemplate dataTemplate, PointD viewLocation)
    {
      // LoadContent builds a fresh element tree on every call. If the template's root is not a
      // FrameworkElement, the cast yields null and the method returns null instead of throwing, so
      // callers must check the result.
      var element = dataTemplate.LoadContent() as FrameworkElement;
      if (element != null)
      {
        // The location is applied only when an element was created, so a null result never reaches
        // SetLeft or SetTop.
        SetElementLocation(element, viewLocation);
      }
      return element;
    }

    /// <summary>
    /// Places an element of a canvas panel at the given view coordinates.
    /// </summary>
    public static void SetElementLocation(UIElement element, PointD viewLocation)
    {
      // Canvas.Left and Canvas.Top take effect only while the element's parent is a Canvas panel.
      // View coordinates are used unchanged as the panel offsets.
      System.Windows.Controls.Canvas.SetLeft(element, viewLocation.X);
      System.Windows.Controls.Canvas.SetTop(element, viewLocation.Y);
    }

    [System.Security.SecuritySafeCritical]
    static CanvasControl()
    {
      // Attached Rect property with an empty rectangle at the origin as its default. Every change
      // runs OnCanvasControlArrangeRectChanged.
      CanvasControlArrangeRectProperty = DependencyProperty.RegisterAttached("CanvasControlArrangeRect", typeof (Rect), typeof (UIElement), new FrameworkPropertyMetadata(new Rect(0, 0, 0, 0), new PropertyChangedCallback(OnCanvasControlArrangeRectChanged)));
      // Attached slot that holds an arbitrary object per element. It has no change callback, so
      // writing to it triggers nothing.
      RenderDataCacheProperty = DependencyProperty.RegisterAttached("RenderDataCache", typeof (object), typeof (CanvasControl), new PropertyMetadata((PropertyChangedCallback) null));
      // Read-only properties are registered through a key that is kept in a private field. The
      // public property comes from that key, so only code holding the key can set the value. The
      // viewport width defaults to 100 and reports changes to OnViewportWidthChanged.
      viewportWidthPropertyKey = PropertyFactory.RegisterReadOnly("ViewportWidth", typeof (double), typeof (CanvasControl), new PropertyMetadata(100.0, new PropertyChangedCallback(OnViewportWidthChanged)));
      ViewportWidthProperty = PropertyFactory.GetProperty(viewportWidthPropertyKey);
      // Small and large scroll steps default to 1 and 100 in both directions, following the same
      // key-then-property pattern.
      smallHorizontalChangePropertyKey = PropertyFactory.RegisterReadOnly("SmallHorizontalChange", typeof (double), typeof (CanvasControl), new FrameworkPropertyMetadata(1.0));
      SmallHorizontalChangeProperty = PropertyFactory.GetProperty(smallHorizontalChangePropertyKey);
      largeHorizontalChangePropertyKey = PropertyFactory.RegisterReadOnly("LargeHorizontalChange", typeof (double), typeof (CanvasControl), new FrameworkPropertyMetadata(100.0));
      LargeHorizontalChangeProperty = PropertyFactory.GetProperty(largeHorizontalChangePropertyKey);
      smallVerticalChangePropertyKey = PropertyFactory.RegisterReadOnly("SmallVerticalChange", typeof (double), typeof (CanvasControl), new FrameworkPropertyMetadata(1.0));
      SmallVerticalChangeProperty = PropertyFactory.GetProperty(smallVerticalChangePropertyKey);
      largeVerticalChangePropertyKey = PropertyFactory.RegisterReadOnly("LargeVerticalChange", typeof (double), typeof (CanvasControl), new FrameworkPropertyMetadata(100.0));
      LargeVerticalChangeProperty = PropertyFactory.GetProperty(largeVerticalChangePropertyKey);
      // The offset binds two-way by default, so a bound scroll bar writes its position back. Every
      // incoming value passes through CoerceHorizontalOffset before it is stored.
      HorizontalOffsetProperty = DependencyProperty.Register("HorizontalOffset", typeof (double), typeof (CanvasControl), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnHorizontalOffsetChanged), new CoerceValueCallback(CoerceHorizontalOffset)));
      // Both computed scroll-bar visibilities start collapsed until the control sets them through
      // their keys.
      computedHorizontalScrollBarVisibilityPropertyKey = PropertyFactory.RegisterReadOnly("ComputedHorizontalScrollBarVisibility", typeof (Visibility), typeof (CanvasControl), new PropertyMetadata(Visibility.Collapsed));
      ComputedHorizontalScrollBarVisibilityProperty = PropertyFactory.GetProperty(computedHorizontalScrollBarVisibilityPropertyKey);
      computedVerticalScrollBarVisibilityPropertyKey = PropertyFactory.RegisterReadOnly("ComputedVerticalScrollBarVisibility", typeof (Visibility), typeof (CanvasControl), new PropertyMetadata(Visibility.Collapsed));
      ComputedVerticalScrollBarVisibilityProperty = PropertyFactory.GetProperty(computedVerticalScrollBarVisibilityPropertyKey);
      // The minimum offsets are built with the external PropertyMetadataFactory and carry both a
      // change callback and a coerce callback. MaximumHorizontalOffset, by contrast, uses plain
      // metadata with only a change callback.
      minimumHorizontalOffsetPropertyKey = PropertyFactory.RegisterReadOnly("MinimumHorizontalOffset", typeof (double), typeof (CanvasControl), PropertyMetadataFactory.Create(0.0, new PropertyChangedCallback(OnMinimumHorizontalOffsetChanged), new CoerceValueCallback(CoerceMinimumHorizontalOffset)));
      MinimumHorizontalOffsetProperty = PropertyFactory.GetProperty(minimumHorizontalOffsetPropertyKey);
      maximumHorizontalOffsetPropertyKey = PropertyFactory.RegisterReadOnly("MaximumHorizontalOffset", typeof (double), typeof (CanvasControl), new PropertyMetadata(100.0, new PropertyChangedCallback(OnMaximumHorizontalOffsetChanged)));
      MaximumHorizontalOffsetProperty = PropertyFactory.GetProperty(maximumHorizontalOffsetPropertyKey);
      viewportHeightPropertyKey = PropertyFactory.RegisterReadOnly("ViewportHeight", typeof (double), typeof (CanvasControl), new PropertyMetadata(100.0, new PropertyChangedCallback(OnViewportHeightChanged)));
      ViewportHeightProperty = PropertyFactory.GetProperty(viewportHeightPropertyKey);
      // The vertical offset mirrors the horizontal one: two-way by default, coerced, with its own
      // change callback.
      VerticalOffsetProperty = DependencyProperty.Register("VerticalOffset", typeof (double), typeof (CanvasControl), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnVerticalOffsetChanged), new CoerceValueCallback(CoerceVerticalOffset)));
      minimumVerticalOffsetPropertyKey = PropertyFactory.RegisterReadOnly("MinimumVerticalOffset", typeof (double), typeof (CanvasControl), PropertyMetadataFactory.Create(0.0, new PropertyChangedCallback(OnMinimumVerticalOffsetChanged), new CoerceValueCallback(CoerceMinimumVerticalOffset)));
      MinimumVerticalOffsetProperty = PropertyFactory.GetProperty(minimumVerticalOffsetPropertyKey);
      maximumVerticalOffsetPropertyKey = PropertyFactory.RegisterReadOnly("MaximumVerticalOffset", typeof (double), typeof (CanvasControl), PropertyMetadataFactory.Create(100.0, new PropertyChangedCallback(OnMaximumVerticalOffsetChanged), new CoerceValueCallback(CoerceMaximumVerticalOffset)));
      MaximumVerticalOffsetProperty = PropertyFactory.GetProperty(maximumVerticalOffsetPropertyKey);
      // Editable defaults to true. AffectsRender schedules a re-render whenever it changes, and
      // the routed EditableChanged event bubbles up with the old and new bool.
      EditableProperty = DependencyProperty.Register("Editable", typeof (bool), typeof (CanvasControl), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnEditableChanged)));
      EditableChangedEvent = EventManager.RegisterRoutedEvent("EditableChanged", RoutingStrategy.Bubble, typeof (RoutedPropertyChangedEventHandler<bool>), typeof (CanvasControl));
      AutoMouseWheelZoomProperty = DependencyProperty.Register("AutoMouseWheelZoom", typeof (bool), typeof (CanvasControl), new FrameworkPropertyMetadata(true, new PropertyChangedCallback(OnAutoMouseWheelZoomChanged)));
      // The filter that decides when a zoom is centered defaults to InputGestures.ControlPressed.
      CenterZoomEventRecognizerProperty = DependencyProperty.Register("CenterZoomEventRecognizer", typeof (IEventFilter), typeof (CanvasControl), new FrameworkPropertyMetadata(InputGestures.ControlPressed, new PropertyChangedCallback(OnCenterZoomEventRecognizerChanged)));
      // Scroll-bar policies default to Auto. AffectsArrange forces a new arrange pass whenever a
      // policy changes.
      VerticalScrollBarPolicyProperty = DependencyProperty.Register("VerticalScrollBarPolicy", typeof (ScrollBarVisibility), typeof (CanvasControl), new FrameworkPropertyMetadata(ScrollBarVisibility.Auto, FrameworkPropertyMetadataOptions.AffectsArrange, new PropertyChangedCallback(OnVerticalScrollBarPolicyChanged)));
      HorizontalScrollBarPolicyProperty = DependencyProperty.Register("HorizontalScrollBarPolicy", typeof (ScrollBarVisibility), typeof (CanvasControl), new FrameworkPropertyMetadata(ScrollBarVisibility.Auto, FrameworkPropertyMetadataOptions.AffectsArrange, new PropertyChangedCallback(OnHorizontalScrollBarPolicyChanged)));
      AnimateScrollCommandsProperty = DependencyProperty.Register("AnimateScrollCommands", typeof (bool), typeof (CanvasControl), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None));
      // The content rectangle defaults to 100 by 100 at the origin. The fit margins default to
      // zero on every side.
      ContentRectProperty = DependencyProperty.Register("ContentRect", typeof (RectD), typeof (CanvasControl), new FrameworkPropertyMetadata(new RectD(0.0, 0.0, 100.0, 100.0), FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback(OnContentRectChanged)));
      FitContentViewMarginsProperty = DependencyProperty.Register("FitContentViewMargins", typeof (InsetsD), typeof (CanvasControl), new FrameworkPropertyMetadata(new InsetsD(0.0), FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback(OnFitContentViewMarginsChanged)));
      // No input mode is set by default. Assigning one runs OnInputModePropertyChanged.
      InputModeProperty = DependencyProperty.Register("InputMode", typeof (IInputMode), typeof (CanvasControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback(OnInputModePropertyChanged)));
      // The hit-test radius defaults to 3. Its change callback is IgnorePropertyChange.
      HitTestRadiusProperty = DependencyProperty.Register("HitTestRadius", typeof (double), typeof (CanvasControl), new FrameworkPropertyMetadata(3.0, FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback(IgnorePropertyChange)));
      // All three capture flags default to false. OnApplyTemplate copies their current values into
      // the content host.
      CaptureAllMouseInputProperty = DependencyProperty.Register("CaptureAllMouseInput", typeof (bool), typeof (CanvasControl), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback(OnCaptureAllMouseInputPropertyChanged)));
      CaptureAllKeyboardInputProperty = DependencyProperty.Register("CaptureAllKeyboardInput", typeof (bool), typeof (CanvasControl), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback(OnCaptureAllKeyboardInputPropertyChanged)));
      CaptureAllTouchInputProperty = DependencyProperty.Register("CaptureAllTouchInput", typeof (bool), typeof (CanvasControl), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback(OnCaptureAllTouchInputPropertyChanged)));
      // Zoom starts at 1, binds two-way, and every value goes through CoerceZoom. Its bounds
      // default to 0.0001 and 100000, each with its own coerce callback.
      ZoomProperty = DependencyProperty.Register("Zoom", typeof (double), typeof (CanvasControl), new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnZoomPropertyChanged), new CoerceValueCallback(CoerceZoom)));
      MaximumZoomProperty = DependencyProperty.Register("MaximumZoom", typeof (double), typeof (CanvasControl), new FrameworkPropertyMetadata(100000.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnMaximumZoomPropertyChanged), new CoerceValueCallback(CoerceMaximumZoom)));
      // MinimumZoom uses the same change callback as MaximumZoom, so a change to either bound runs
      // OnMaximumZoomPropertyChanged.
      MinimumZoomProperty = DependencyProperty.Register("MinimumZoom", typeof (double), typeof (CanvasControl), new FrameworkPropertyMetadata(0.0001, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnMaximumZoomPropertyChanged), new CoerceValueCallback(CoerceMinimumZoom)));
      // The view point is the world coordinate of the view's top-left corner, as the scroll
      // handler uses it. It defaults to the origin and triggers a re-render on change.
      ViewPointProperty = DependencyProperty.Register("ViewPoint", typeof (PointD), typeof (CanvasControl), new FrameworkPropertyMetadata(new PointD(0.0, 0.0), FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnViewPointPropertyChanged)));
      PrintCommandsEnabledProperty = DependencyProperty.Register("PrintCommandsEnabled", typeof (bool), typeof (CanvasControl), new FrameworkPropertyMetadata(true, new PropertyChangedCallback(OnPrintCommandsEnabledChanged)));
      NavigationCommandsEnabledProperty = DependencyProperty.Register("NavigationCommandsEnabled", typeof (bool), typeof (CanvasControl), new FrameworkPropertyMetadata(true, new PropertyChangedCallback(OnNavigationCommandsEnabledChanged)));
      AutoDragProperty = DependencyProperty.Register("AutoDrag", typeof (bool), typeof (CanvasControl), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnAutoDragPropertyChanged)));
      // Direct routed events fire only on this control and do not tunnel or bubble.
      PrepareRenderContextEvent = EventManager.RegisterRoutedEvent("PrepareRenderContext", RoutingStrategy.Direct, typeof (CanvasEventHandler), typeof (CanvasControl));
      UpdatedVisualEvent = EventManager.RegisterRoutedEvent("UpdatedVisual", RoutingStrategy.Direct, typeof (RoutedEventHandler), typeof (CanvasControl));
      UpdatingVisualEvent = EventManager.RegisterRoutedEvent("UpdatingVisual", RoutingStrategy.Direct, typeof (RoutedEventHandler), typeof (CanvasControl));
      // Registered with a validate callback, so the WPF property system rejects any value the
      // callback refuses with an ArgumentException before it is stored. The drag time defaults to
      // 300 ms.
      DragTimeProperty = PropertyFactory.Register("DragTime", typeof (TimeSpan), typeof (CanvasControl), new FrameworkPropertyMetadata(TimeSpan.FromMilliseconds(300), new PropertyChangedCallback(OnDragTimeChanged)), new ValidateValueCallback(IsValidDragTime));
      DoubleClickTimeProperty = PropertyFactory.Register("DoubleClickTime", typeof (TimeSpan), typeof (CanvasControl), new FrameworkPropertyMetadata(TimeSpan.FromMilliseconds(500)), new ValidateValueCallback(IsValidDoubleClickTime));
      DoubleTapTimeProperty = PropertyFactory.Register("DoubleTapTime", typeof (TimeSpan), typeof (CanvasControl), new FrameworkPropertyMetadata(TimeSpan.FromMilliseconds(500)), new ValidateValueCallback(IsValidDoubleTapTime));
      // The long-press time defaults to 250 ms and is validated by GetWidth.
      LongPressTimeProperty = PropertyFactory.Register("LongPressTime", typeof (TimeSpan), typeof (CanvasControl), new FrameworkPropertyMetadata(TimeSpan.FromMilliseconds(250), new PropertyChangedCallback(HandleLongPressTimeChanged)), new ValidateValueCallback(GetWidth));
      // Changes to DragSize, which defaults to a 5 by 5 box, run the same callback as
      // LongPressTime.
      DragSizeProperty = DependencyProperty.Register("DragSize", typeof (SizeD), typeof (CanvasControl), new FrameworkPropertyMetadata(new SizeD(5.0, 5.0), new PropertyChangedCallback(HandleLongPressTimeChanged)));
      // Double-click and double-tap tolerance boxes default to 10 by 10 and 20 by 20, with no
      // callbacks.
      DoubleClickSizeProperty = DependencyProperty.Register("DoubleClickSize", typeof (SizeD), typeof (CanvasControl), new FrameworkPropertyMetadata(new SizeD(10.0, 10.0)));
      DoubleTapSizeProperty = DependencyProperty.Register("DoubleTapSize", typeof (SizeD), typeof (CanvasControl), new FrameworkPropertyMetadata(new SizeD(20.0, 20.0)));
      // The wheel zoom factor defaults to 1.2 and must pass IsPositiveDouble.
      MouseWheelZoomFactorProperty = PropertyFactory.Register("MouseWheelZoomFactor", typeof (double), typeof (CanvasControl), new FrameworkPropertyMetadata(1.2, FrameworkPropertyMetadataOptions.None), new ValidateValueCallback(IsPositiveDouble));
      // Auto-drag insets default to 10 on every side.
      AutoDragInsetsProperty = DependencyProperty.Register("AutoDragInsets", typeof (InsetsD), typeof (CanvasControl), new FrameworkPropertyMetadata(new InsetsD(10.0), new PropertyChangedCallback(HandleAutoDragInsetsChanged)));
      // A single static PropertyChangedEventArgs named "Viewport" is created once, so
      // notifications can reuse it instead of allocating a new one each time.
      viewPointChangedArgs = new PropertyChangedEventArgs("Viewport");
      FocusVisualStyleProperty.OverrideMetadata(typeof (CanvasControl), new FrameworkPropertyMetadata((PropertyChangedCallback) null));
      // Stylus flicks, tap feedback, press-and-hold and touch feedback are switched off for this
      // control type, so stylus and touch input reach the control without that system processing.
      Stylus.IsFlicksEnabledProperty.OverrideMetadata(typeof (CanvasControl), new FrameworkPropertyMetadata(false));
      Stylus.IsTapFeedbackEnabledProperty.OverrideMetadata(typeof (CanvasControl), new FrameworkPropertyMetadata(false));
      Stylus.IsPressAndHoldEnabledProperty.OverrideMetadata(typeof (CanvasControl), new FrameworkPropertyMetadata(false));
      Stylus.IsTouchFeedbackEnabledProperty.OverrideMetadata(typeof (CanvasControl), new FrameworkPropertyMetadata(false));
      // Command texts and gestures come from the resource lookup. InputFeedbackCommand is created
      // without gestures, so it can only be invoked explicitly.
      FitContentCommand = new RoutedUICommand(global::Resources.GetCommandText("FitContent"), "FitContent", typeof (CanvasControl), global::Resources.GetInputGestures("FitContent"));
      UpdateContentRectCommand = new RoutedUICommand(global::Resources.GetCommandText("UpdateContentRect"), "UpdateContentRect", typeof (CanvasControl), global::Resources.GetInputGestures("UpdateContentRect"));
      InputFeedbackCommand = new RoutedUICommand(global::Resources.GetCommandText("InputFeedback"), "InputFeedback", typeof (CanvasControl));
      // The default style is looked up under this control's own type.
      FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof (CanvasControl), new FrameworkPropertyMetadata(typeof (CanvasControl)));
      // A default template is installed through metadata, so a template with the PART_ContentHost
      // that OnApplyTemplate expects exists even without a theme style.
      TemplateProperty.OverrideMetadata(typeof (CanvasControl), new FrameworkPropertyMetadata(CreateControlTemplate(typeof (CanvasControl))));
      FocusableProperty.OverrideMetadata(typeof (CanvasControl), new FrameworkPropertyMetadata(true));
      IsEnabledProperty.OverrideMetadata(typeof (CanvasControl), new FrameworkPropertyMetadata(true));
      CursorProperty.OverrideMetadata(typeof (CanvasControl), new FrameworkPropertyMetadata(Cursors.Arrow));
      // Class command bindings apply to every instance. FitContentCommand runs
      // HandleZoomToFitCommand and UpdateContentRectCommand runs HandleFitContentCommand. Neither
      // binding has a CanExecute handler.
      CommandManager.RegisterClassCommandBinding(typeof (CanvasControl), new CommandBinding(FitContentCommand, new ExecutedRoutedEventHandler(HandleZoomToFitCommand)));
      CommandManager.RegisterClassCommandBinding(typeof (CanvasControl), new CommandBinding(UpdateContentRectCommand, new ExecutedRoutedEventHandler(HandleFitContentCommand)));
      // The zoom commands and the four page-scroll commands share NavigationCanExecute as their
      // guard.
      CommandManager.RegisterClassCommandBinding(typeof (CanvasControl), new CommandBinding(NavigationCommands.IncreaseZoom, new ExecutedRoutedEventHandler(ZoomInExecuted), new CanExecuteRoutedEventHandler(NavigationCanExecute)));
      CommandManager.RegisterClassCommandBinding(typeof (CanvasControl), new CommandBinding(NavigationCommands.Zoom, new ExecutedRoutedEventHandler(ShowRegionExecuted), new CanExecuteRoutedEventHandler(NavigationCanExecute)));
      CommandManager.RegisterClassCommandBinding(typeof (CanvasControl), new CommandBinding(NavigationCommands.DecreaseZoom, new ExecutedRoutedEventHandler(ZoomOutExecuted), new CanExecuteRoutedEventHandler(NavigationCanExecute)));
      // Print and PrintPreview share PrintCanExecute.
      CommandManager.RegisterClassCommandBinding(typeof (CanvasControl), new CommandBinding(ApplicationCommands.Print, new ExecutedRoutedEventHandler(PrintExecuted), new CanExecuteRoutedEventHandler(PrintCanExecute)));
      CommandManager.RegisterClassCommandBinding(typeof (CanvasControl), new CommandBinding(ApplicationCommands.PrintPreview, new ExecutedRoutedEventHandler(PrintContentExecuted), new CanExecuteRoutedEventHandler(PrintCanExecute)));
      // All four page-scroll commands go to OnScrollCommandExecuted, which tells them apart by
      // e.Command.
      CommandManager.RegisterClassCommandBinding(typeof (CanvasControl), new CommandBinding(ComponentCommands.ScrollPageDown, new ExecutedRoutedEventHandler(OnScrollCommandExecuted), new CanExecuteRoutedEventHandler(NavigationCanExecute)));
      CommandManager.RegisterClassCommandBinding(typeof (CanvasControl), new CommandBinding(ComponentCommands.ScrollPageUp, new ExecutedRoutedEventHandler(OnScrollCommandExecuted), new CanExecuteRoutedEventHandler(NavigationCanExecute)));
      CommandManager.RegisterClassCommandBinding(typeof (CanvasControl), new CommandBinding(ComponentCommands.ScrollPageLeft, new ExecutedRoutedEventHandler(OnScrollCommandExecuted), new CanExecuteRoutedEventHandler(NavigationCanExecute)));
      CommandManager.RegisterClassCommandBinding(typeof (CanvasControl), new CommandBinding(ComponentCommands.ScrollPageRight, new ExecutedRoutedEventHandler(OnScrollCommandExecuted), new CanExecuteRoutedEventHandler(NavigationCanExecute)));
    }

    /// <summary>
    /// Scrolls by whole or fractional view pages. The command fixes the direction, the optional
    /// parameter scales the distance, and the result is clamped by the Limiter before it is
    /// applied.
    /// </summary>
    private static void OnScrollCommandExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // Commands whose source is not a CanvasControl are ignored and stay unhandled.
      CanvasControl canvasControl = e.Source as CanvasControl;
      if (canvasControl == null)
        return;
      // Unit direction in pages. At most one component becomes nonzero, and both stay zero for any
      // other command.
      double stepX = 0.0;
      double stepY = 0.0;
      if (e.Command == ComponentCommands.ScrollPageDown)
        stepY = 1.0;
      else if (e.Command == ComponentCommands.ScrollPageUp)
        stepY = -1.0;
      else if (e.Command == ComponentCommands.ScrollPageRight)
        stepX = 1.0;
      else if (e.Command == ComponentCommands.ScrollPageLeft)
        stepX = -1.0;
      // A double parameter scales the step. For example, ScrollPageDown with 0.5 gives stepY =
      // 0.5, half a page, and a negative value reverses the direction.
      if (e.Parameter is double)
      {
        double parameter = (double) e.Parameter;
        stepX = stepX*parameter;
        stepY = stepY*parameter;
      }
      else if (e.Parameter is string)
      {
        // XmlConvert parses invariantly, so "0.5" works under every culture. A malformed string
        // throws, the empty catch swallows it, and the step stays one page. Parameters of any
        // other type also leave one page.
        try
        {
          double factor = XmlConvert.ToDouble((string) e.Parameter);
          stepX = stepX*factor;
          stepY = stepY*factor;
        }
        catch
        {
        }
      }
      // In right-to-left layout the horizontal step is mirrored, so "right" follows the visual
      // direction.
      if (canvasControl.FlowDirection == FlowDirection.RightToLeft)
        stepX = - stepX;
      // A zero step, from a parameter of 0 or an unrecognised command, does nothing and leaves the
      // event unhandled.
      if (stepX != 0.0 || stepY != 0.0)
      {
        // Pages become world units by dividing the view size by zoom. For example, an 800 px wide
        // view at zoom 2 turns stepX = 1 into 400 world units.
        stepX = stepX*(canvasControl.GetViewWidth()/canvasControl.Zoom);
        stepY = stepY*(canvasControl.GetViewHeight()/canvasControl.Zoom);
        PointD viewPoint = canvasControl.ViewPoint;
        PointD newViewPoint = new PointD(viewPoint.X + stepX, viewPoint.Y + stepY);
        if (canvasControl.AnimateScrollCommands)
        {
          // The target rectangle starts at the shifted view point and spans Size/Zoom in world
          // units. FitViewport may move or resize it to satisfy the control's limits.
          RectD targetRect = new RectD(newViewPoint, canvasControl.Size/canvasControl.Zoom);
          targetRect = canvasControl.Limiter.FitViewport(canvasControl, targetRect);
          // The zoom is recomputed from the fitted rectangle, taking the larger of the width and
          // height ratios. For example, an 800 by 600 view and a 400 by 400 rectangle give max(2,
          // 1.5) = 2.
          double newZoom = Math.Max(canvasControl.GetViewWidth()/targetRect.Width, canvasControl.GetViewHeight()/targetRect.Height);
          // An animation starts if the zoom changes by more than 0.1%, for instance 2.0 to 2.003.
          // Otherwise it starts only if the distance between the fitted rectangle and the current
          // view point, scaled to pixels by zoom, exceeds one pixel.
          if (Math.Abs(newZoom/canvasControl.Zoom - 1.0) > 0.001)
            canvasControl.AnimateToViewPoint(targetRect.TopLeft, newZoom);
          else if (PointExtensions.DistanceTo(targetRect, canvasControl.ViewPoint)*canvasControl.Zoom > 1.0)
            canvasControl.AnimateToViewPoint(targetRect.TopLeft, newZoom);
          // In the animated branch the command counts as handled even when both thresholds were
          // missed and nothing moved.
          e.Handled = true;
        }
        else
        {
          // The immediate path keeps the current viewport size and lets the Limiter adjust only
          // the placement.
          RectD limitedViewport = new RectD(newViewPoint, canvasControl.Viewport.Size);
          limitedViewport = canvasControl.Limiter.FitViewport(canvasControl, limitedViewport);
          canvasControl.ViewPoint = limitedViewport.TopLeft;
          // The stored view point is read back after assignment and compared with the requested
          // one, not with the fitted one.
          PointD appliedViewPoint = canvasControl.ViewPoint;
          // Handled becomes true only if it already was, or the stored point differs from the
          // requested point in X or Y.
          e.Handled = e.Handled || appliedViewPoint.X != newViewPoint.X || appliedViewPoint.Y != newViewPoint.Y;
        }
      }
    }

    /// <summary>
    /// Animatedly zooms to the new zoom factor and moves the view to the given new view point.
    /// </summary>
    public virtual void AnimateToViewPoint(PointD newViewPoint, double newZoom)
    {
      // The task targets the given view point and zoom over 0.3 seconds.
      AnimationTask animation = new AnimationTask(this, newViewPoint, newZoom, TimeSpan.FromSeconds(0.3));
      // The animation receives only the horizontal scroll-bar policy.
      animation.SetScrollBarPolicy(HorizontalScrollBarPolicy);
      // The animation is not started here. It goes to viewState.Suspend together with this
      // control.
      this.viewState.Suspend(this, animation);
    }


    /// <summary>
    /// Invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="FrameworkElement.ApplyTemplate" />. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
    /// </summary>
    public override void OnApplyTemplate()
    {
      // The base call runs first so the template's children exist before GetTemplateChild looks
      // them up.
      base.OnApplyTemplate();
      // The new host is looked up before the old one is released. A missing part, or one of
      // another type, yields null.
      var contentHost = this.GetTemplateChild("PART_ContentHost") as CanvasContentHost;
      // The previous host loses its visual and its back reference, so after a template change it
      // no longer points at this control.
      if (this.contentHost != null )
      {
        this.contentHost.Visual = null;
        this.contentHost.CanvasControl = null;
      }
      // The field is replaced even with null, so a template without the part leaves the control
      // with no host.
      this.contentHost = contentHost;
      if (this.contentHost != null )
      {
        // The new host gets the back reference, the shared canvasVisual and the capture flags as
        // they stand at this moment.
        this.contentHost.CanvasControl = this;
        this.contentHost.Visual       = this.canvasVisual;
        this.contentHost.InterceptKeyEvents   = CaptureAllKeyboardInput;
        this.contentHost.InterceptMouseEvents = CaptureAllMouseInput;
        this.contentHost.InterceptTouchEvents = CaptureAllTouchInput;
      }
    }
  }
}
