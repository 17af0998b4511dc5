using System;
using System.ComponentModel;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using zaldaNia.Annotations;
using zaldaNia.Geometry;

namespace zaldaNia.Controls
{
	/// <summary>
	///   This control can be used for Visualizing and Interacting with graphical content.
	/// </summary>
	[TemplatePart(Type = typeof(ScrollBar), Name = "PART_HorizontalScrollBar")]
	[TemplatePart(Type = typeof(ScrollBar), Name = "PART_VerticalScrollBar")]
	[TemplatePart(Type = typeof(CanvasControlHost), Name = "PART_ContentHost")]
	[System.ComponentModel.LicenseProvider(typeof(UIElementLicenser))]
	[global::System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
	public partial class CanvasControl : Control, IUIElementRenderContext
	{
		private readonly RenderTree renderTree;
		private readonly VisualHostManager visualHostManager;
		private readonly InputDispatcher inputDispatcher;
		internal readonly RenderContextCache renderContextCache;
		internal bool initialized;

		# region dependency properties

		/// <summary>
		///   For internal use only.
		/// </summary>
		[NotNull]
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly DependencyProperty CanvasControlArrangeRectProperty;

		/// <summary>
		/// Backing field for InternalMeasureContext. The property is marked NotNull, but the setter
		/// accepts any value without checking it.
		/// </summary>
		private CanvasMeasureContext internalMeasureContext;

		/// <summary>
		///   For internal use only.
		/// </summary>
		[NotNull]
		public static DependencyProperty VisualDataProperty;

		internal static readonly DependencyPropertyKey ViewportWidthPropertyKey;

		/// <summary>
		///   Identifies the <see cref="ViewportWidth" /> dependency property.
		/// </summary>
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public static readonly DependencyProperty ViewportWidthProperty;

		private ScrollBar hsb;
		private ScrollBar vsb;
		/// <summary>
		/// Nullable: null means no horizontal offset is pending, which is different from a pending
		/// offset of 0.
		/// </summary>
		private double? pendingHorizontalOffset;
		/// <summary>
		/// Nullable for the same reason as the horizontal value: null means nothing is pending.
		/// </summary>
		private double? pendingVerticalOffset;

		#region restricted scroll values

		private static readonly DependencyPropertyKey SmallHorizontalChangePropertyKey;

		/// <summary>
		///   Identifies the <see cref="SmallHorizontalChange" /> dependency property.
		/// </summary>
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public static readonly DependencyProperty SmallHorizontalChangeProperty;

		private static readonly DependencyPropertyKey LargeHorizontalChangePropertyKey;

		/// <summary>
		///   Identifies the <see cref="LargeHorizontalChange" /> dependency property.
		/// </summary>
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public static readonly DependencyProperty LargeHorizontalChangeProperty;

		private static readonly DependencyPropertyKey SmallVerticalChangePropertyKey;

		/// <summary>
		///   Identifies the <see cref="SmallVerticalChange" /> dependency property.
		/// </summary>
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public static readonly DependencyProperty SmallVerticalChangeProperty;

		private static readonly DependencyPropertyKey LargeVerticalChangePropertyKey;

		/// <summary>
		///   Identifies the <see cref="LargeVerticalChange" /> dependency property.
		/// </summary>
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public static readonly DependencyProperty LargeVerticalChangeProperty;

		/// <summary>
		///   Identifies the <see cref="HorizontalOffset" /> dependency property.
		/// </summary>
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public static readonly DependencyProperty HorizontalOffsetProperty;

		internal static readonly DependencyPropertyKey ComputedHorizontalScrollBarVisibilityPropertyKey;

		/// <summary>
		///   Identifies the <see cref="ComputedHorizontalScrollBarVisibility" /> dependency property.
		/// </summary>
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public static readonly DependencyProperty ComputedHorizontalScrollBarVisibilityProperty;

		internal static readonly DependencyPropertyKey ComputedVerticalScrollBarVisibilityPropertyKey;

		/// <summary>
		///   Identifies the <see cref="ComputedVerticalScrollBarVisibility" /> dependency property.
		/// </summary>
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public static readonly DependencyProperty ComputedVerticalScrollBarVisibilityProperty;

		private double cachedHorizontalOffset;

		internal static readonly DependencyPropertyKey MinimumHorizontalOffsetPropertyKey;

		/// <summary>
		///   Identifies the <see cref="MinimumHorizontalOffset" /> dependency property.
		/// </summary>
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public static readonly DependencyProperty MinimumHorizontalOffsetProperty;

		internal static readonly DependencyPropertyKey MaximumHorizontalOffsetPropertyKey;

		/// <summary>
		///   Identifies the <see cref="MaximumHorizontalOffset" /> dependency property.
		/// </summary>
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public static readonly DependencyProperty MaximumHorizontalOffsetProperty;

		internal static readonly DependencyPropertyKey ViewportHeightPropertyKey;

		/// <summary>
		///   Identifies the <see cref="ViewportHeight" /> dependency property.
		/// </summary>
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public static readonly DependencyProperty ViewportHeightProperty;

		/// <summary>
		///   Identifies the <see cref="VerticalOffset" /> dependency property.
		/// </summary>
		[NotNull]
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly DependencyProperty VerticalOffsetProperty;

		private double cachedVerticalOffset;

		internal static readonly DependencyPropertyKey MinimumVerticalOffsetPropertyKey;

		/// <summary>
		///   Identifies the <see cref="MinimumVerticalOffset" /> dependency property.
		/// </summary>
		[NotNull]
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly DependencyProperty MinimumVerticalOffsetProperty;

		internal static readonly DependencyPropertyKey MaximumVerticalOffsetPropertyKey;

		/// <summary>
		///   Identifies the <see cref="MaximumVerticalOffset" /> dependency property.
		/// </summary>
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public static readonly DependencyProperty MaximumVerticalOffsetProperty;

		/// <summary>
		///   Identifies the <see cref="MouseWheelBehavior" /> dependency property.
		/// </summary>
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public static readonly DependencyProperty MouseWheelBehaviorProperty;

		/// <summary>
		///   Identifies the <see cref="CenterZoomEventRecognizer" /> dependency property.
		/// </summary>
		[NotNull]
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly DependencyProperty CenterZoomEventRecognizerProperty;

		/// <summary>
		///   Identifies the <see cref="MouseWheelZoomEventRecognizer" /> dependency property.
		/// </summary>
		[NotNull]
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly DependencyProperty MouseWheelZoomEventRecognizerProperty;

		/// <summary>
		///   Identifies the <see cref="VerticalScrollBarPolicy" /> dependency property.
		/// </summary>
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public static readonly DependencyProperty VerticalScrollBarPolicyProperty;

		/// <summary>
		///   Identifies the <see cref="HorizontalScrollBarPolicy" /> dependency property.
		/// </summary>
		[NotNull]
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly DependencyProperty HorizontalScrollBarPolicyProperty;

		/// <summary>
		///   Identifies the <see cref="AnimateScrollCommands" /> dependency property.
		/// </summary>
		[NotNull]
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly DependencyProperty AnimateScrollCommandsProperty;

		/// <summary>
		///   Identifies the <see cref="ContentRect" /> dependency property.
		/// </summary>
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public static readonly DependencyProperty ContentRectProperty;

		/// <summary>
		/// Both content handlers are kept in fields so the same delegate instance can later be
		/// passed to the matching unsubscribe call. A freshly created delegate would still remove
		/// an equal one.
		/// </summary>
		private DependencyPropertyChangedEventHandler contentChangedCallback;

		/// <summary>
		///   Identifies the <see cref="ContentMargins" /> dependency property.
		/// </summary>
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public static readonly DependencyProperty ContentMarginsProperty;

		private DependencyPropertyChangedEventHandler contentChangedCallback2;

		#endregion

		#endregion

		private EventHandler<CanvasMouseEventArgs> mouseMovedHandler;
		private EventHandler<CanvasMouseEventArgs> mouseDraggedHandler;
		private EventHandler<CanvasMouseEventArgs> mousePressedHandler;
		private EventHandler<CanvasMouseEventArgs> mouseReleasedHandler;
		private EventHandler<CanvasMouseEventArgs> mouseClickedHandler;
		private EventHandler<CanvasMouseEventArgs> mouseWheelHandler;
		private EventHandler<CanvasMouseEventArgs> mouseEnteredHandler;
		private EventHandler<CanvasMouseEventArgs> mouseExitedHandler;
		private EventHandler<CanvasMouseEventArgs> mouseLostCaptureHandler;
		private EventHandler<CanvasKeyEventArgs> keyPressedHandler;
		private EventHandler<CanvasKeyEventArgs> keyReleasedHandler;
		private EventHandler<CanvasKeyEventArgs> keyTypedHandler;
		private PropertyChangedEventHandler propertyChangedHandler;
		private bool eventPending;
		private DateTime lastEventTime;

		/// <summary>
		///   Identifies the <see cref="AnimatedViewportChanges" /> dependency property.
		/// </summary>
		[NotNull]
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly DependencyProperty AnimatedViewportChangesProperty;

		private EventHandler<CanvasEventArgs> prepareRenderContextHandler;
		private EventHandler<CanvasEventArgs> updatedVisualHandler;
		private EventHandler<CanvasEventArgs> updatingVisualHandler;
		private EventHandler<CanvasEventArgs> visualHostAvailableHandler;
		private EventHandler<CanvasEventArgs> viewportChangedHandler;
		private EventHandler<CanvasEventArgs> zoomLevelChangedHandler;
		private EventHandler<CanvasEventArgs> contentBoundsChangedHandler;
		private EventHandler<CanvasEventArgs> renderCycleCompletedHandler;
		private DependencyPropertyChangedEventHandler inputModeChangedHandler;

		#region input event handling support properties

		/// <summary>
		///   Identifies the <see cref="InputMode" /> dependency property.
		/// </summary>
		[NotNull]
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly DependencyProperty InputModeProperty;

		/// <summary>
		///   Identifies the <see cref="HitTestRadius" /> dependency property.
		/// </summary>
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public static readonly DependencyProperty HitTestRadiusProperty;

		/// <summary>
		///   Identifies the <see cref="HitTestRadiusTouch" /> dependency property.
		/// </summary>
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public static readonly DependencyProperty HitTestRadiusTouchProperty;

		/// <summary>
		///   Identifies the <see cref="CaptureAllMouseInput" /> dependency property.
		/// </summary>
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public static readonly DependencyProperty CaptureAllMouseInputProperty;

		/// <summary>
		///   Identifies the <see cref="CaptureAllKeyboardInput" /> dependency property.
		/// </summary>
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public static readonly DependencyProperty CaptureAllKeyboardInputProperty;

		/// <summary>
		///   Identifies the <see cref="CaptureAllTouchInput" /> dependency property.
		/// </summary>
		[NotNull]
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly DependencyProperty CaptureAllTouchInputProperty;

		/// <summary>
		///   Identifies the <see cref="LimitFitContentZoom" /> dependency property.
		/// </summary>
		[NotNull]
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly DependencyProperty LimitFitContentZoomProperty;

		#endregion

		/// <summary>
		///   Identifies the <see cref="Zoom" /> dependency property.
		/// </summary>
		[NotNull]
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly DependencyProperty ZoomProperty;

		private DependencyPropertyChangedEventHandler zoomChangedHandler;

		/// <summary>
		///   Identifies the <see cref="MaximumZoom" /> dependency property.
		/// </summary>
		[NotNull]
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly DependencyProperty MaximumZoomProperty;

		/// <summary>
		///   Identifies the <see cref="MinimumZoom" /> dependency property.
		/// </summary>
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public static readonly DependencyProperty MinimumZoomProperty;

		/// <summary>
		///   Identifies the <see cref="ViewPoint" /> dependency property.
		/// </summary>
		[NotNull]
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly DependencyProperty ViewPointProperty;

		/// <summary>
		///   Identifies the <see cref="PrintCommandsEnabled" /> dependency property.
		/// </summary>
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public static readonly DependencyProperty PrintCommandsEnabledProperty;

		/// <summary>
		///   Identifies the <see cref="NavigationCommandsEnabled" /> dependency property.
		/// </summary>
		[NotNull]
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly DependencyProperty NavigationCommandsEnabledProperty;

		#region auto drag support

		/// <summary>
		///   Identifies the <see cref="AutoDrag" /> dependency property.
		/// </summary>
		[NotNull]
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly DependencyProperty AutoDragProperty;

		private DependencyPropertyChangedEventHandler autoDragChangedHandler;
		private AutoDragTimer autoDragTimer;

		#endregion

		/// <summary>
		/// Nullable, so that null can be told apart from a stored false.
		/// </summary>
		private bool? cachedHasMouse;
		/// <summary>
		/// Nullable, so that null can be told apart from a stored count of 0.
		/// </summary>
		private int? cachedTouchDeviceCount;
		/// <summary>
		/// Nullable, so that null can be told apart from a stored false.
		/// </summary>
		private bool? cachedHasTouch;

		#region event propagation performed by this class

		/// <summary>
		///   Identifies the <see cref="PrepareRenderContext" /> routed event.
		/// </summary>
		[NotNull]
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly RoutedEvent PrepareRenderContextEvent;

		/// <summary>
		///   Identifies the <see cref="UpdatedVisual" /> routed event.
		/// </summary>
		[NotNull]
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly RoutedEvent UpdatedVisualEvent;

		/// <summary>
		///   Identifies the <see cref="UpdatingVisual" /> routed event.
		/// </summary>
		[NotNull]
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly RoutedEvent UpdatingVisualEvent;

		#endregion

		private InputSettings mouseSettings;
		private PropertyChangedEventHandler mouseSettingsChangedHandler;
		private InputSettings touchSettings;
		private InputSettings keyboardSettings;
		private PropertyChangedEventHandler keyboardSettingsChangedHandler;
		private PropertyChangedEventHandler touchSettingsChangedHandler;
		private InputSettings penSettings;
		private PropertyChangedEventHandler penSettingsChangedHandler;
		private InputSettings wheelSettings;
		private PropertyChangedEventHandler wheelSettingsChangedHandler;
		private InputSettings gestureSettings;
		private PropertyChangedEventHandler gestureSettingsChangedHandler;

		#region CreateVisual support

		/// <summary>
		///   Identifies the <see cref="DragTime" /> dependency property.
		/// </summary>
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public static readonly DependencyProperty DragTimeProperty;

		/// <summary>
		///   Identifies the <see cref="DoubleClickTime" /> dependency property.
		/// </summary>
		[NotNull]
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly DependencyProperty DoubleClickTimeProperty;

		/// <summary>
		///   Identifies the <see cref="DoubleTapTime" /> dependency property.
		/// </summary>
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public static readonly DependencyProperty DoubleTapTimeProperty;

		/// <summary>
		///   Identifies the <see cref="LongPressTime" /> dependency property.
		/// </summary>
		[NotNull]
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly DependencyProperty LongPressTimeProperty;

		/// <summary>
		///   Identifies the <see cref="DragSize" /> dependency property.
		/// </summary>
		[NotNull]
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly DependencyProperty DragSizeProperty;

		/// <summary>
		///   Identifies the <see cref="DragSizeTouch" /> dependency property.
		/// </summary>
		[NotNull]
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly DependencyProperty DragSizeTouchProperty;

		/// <summary>
		///   Identifies the <see cref="DoubleClickSize" /> dependency property.
		/// </summary>
		[NotNull]
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly DependencyProperty DoubleClickSizeProperty;

		/// <summary>
		///   Identifies the <see cref="DoubleTapSize" /> dependency property.
		/// </summary>
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public static readonly DependencyProperty DoubleTapSizeProperty;

		/// <summary>
		///   Identifies the <see cref="MouseWheelZoomFactor" /> dependency property.
		/// </summary>
		[NotNull]
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly DependencyProperty MouseWheelZoomFactorProperty;

		private DependencyPropertyChangedEventHandler mouseWheelZoomFactorChangedHandler;

		/// <summary>
		///   Identifies the <see cref="MouseWheelScrollFactor" /> dependency property.
		/// </summary>
		[NotNull]
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly DependencyProperty MouseWheelScrollFactorProperty;

		private DependencyPropertyChangedEventHandler mouseWheelScrollFactorChangedHandler;
		private PointD lastMouseLocation;
		/// <summary>
		/// Tells whether lastMouseLocation holds a real location. PointD's default value cannot
		/// serve as "none" because it is itself a valid location.
		/// </summary>
		private bool hasLastMouseLocation;

		private readonly AutoDragState autoDragState;

		/// <summary>
		///   Identifies the <see cref="AutoDragInsets" /> dependency property.
		/// </summary>
		[NotNull]
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly DependencyProperty AutoDragInsetsProperty;

		private DependencyPropertyChangedEventHandler autoDragInsetsChangedHandler;

		#endregion

		private PrintSupport printSupport;
		private ViewportAnimator viewportAnimator;
		private readonly ScrollCommandHandler horizontalScrollHandler;
		private readonly ScrollCommandHandler verticalScrollHandler;
		private CanvasControlHost contentHost;
		/// <summary>
		/// Shared instance of the event arguments, so that raising a change notification does not
		/// allocate each time.
		/// </summary>
		internal static readonly PropertyChangedEventArgs EmptyPropertyChangedEventArgs;

		#region command execution

		/// <summary>
		///   Returns the command to fit the content.
		/// </summary>
		[NotNull]
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly RoutedUICommand FitContentCommand;

		/// <summary>
		///   Returns the command to update the content rectangle.
		/// </summary>
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public static readonly RoutedUICommand UpdateContentRectCommand;

		#endregion

		private PropertyChangedEventHandler commandPropertyChangedHandler;
		private PrintTicket cachedPrintTicket;
		private PrintQueue defaultPrintQueue;

		#region snapping

		/// <summary>
		///   Identifies the <see cref="QuantizeInputCoordinates" /> dependency property.
		/// </summary>
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public static readonly DependencyProperty QuantizeInputCoordinatesProperty;

		/// <summary>
		/// Quantization steps kept per axis, so X and Y can be snapped independently.
		/// </summary>
		private double quantizationX;
		private double quantizationY;

		#endregion

		#region mouse wheel support

		/// <summary>
		///   Identifies the <see cref="HandleMissingMouseEvents" /> dependency property.
		/// </summary>
		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[NotNull]
		public static readonly DependencyProperty HandleMissingMouseEventsProperty;

		/// <summary>
		///   Identifies the <see cref="InertiaRecognizer" /> dependency property.
		/// </summary>
		[NotNull]
		public static readonly DependencyProperty InertiaRecognizerProperty;

		private bool inertiaActive;
		private bool wheelInertiaActive;
		private bool wantsMouseMoveForInertia;

		private DependencyPropertyChangedEventHandler inertiaRecognizerChangedHandler;

		#endregion

		/// <summary>
		/// Property-changed callback that asks the visual parent to re-measure. A value on a child
		/// can change how the parent lays out its children, and the parent would not otherwise
		/// measure again. When there is no parent, or the parent is not a UIElement, nothing
		/// happens.
		/// </summary>
		private static void InvalidateParentMeasure(DependencyObject d, DependencyPropertyChangedEventArgs args)
		{
			var parent = VisualTreeHelper.GetParent(d) as UIElement;
			if (parent != null) parent.InvalidateMeasure();
		}

		/// <summary>
		///   For internal use only.
		/// </summary>
		[NotNull]
		public CanvasMeasureContext InternalMeasureContext
		{
			get { return internalMeasureContext; }
			set { internalMeasureContext = value; }
		}

		/// <summary>
		/// Measures the child and returns its desired size. If the child's measure is still not
		/// valid after Measure, DesiredSize cannot be relied on, so the result falls back to the
		/// smaller of the child's MaxWidth/MaxHeight and the constraint. For example, with MaxWidth
		/// at its default of positive infinity and a constraint width of 200, the fallback width is
		/// 200. With MaxWidth 50, it is 50. The fallback can be infinite if both the constraint and
		/// the maximum are infinite, so callers that pass an unbounded constraint must handle that.
		/// </summary>
		internal Size GetDesiredSize([NotNull] FrameworkElement child, Size constraint)
		{
			child.Measure(constraint);
			// IsMeasureValid is checked right after Measure because a measure can stay invalid,
			// for example when layout invalidates the child again during the call. Returning
			// DesiredSize in that case would report a stale size.
			if (child.IsMeasureValid)
				return child.DesiredSize;

			return new Size(Math.Min(child.MaxWidth, constraint.Width),
				Math.Min(child.MaxHeight, constraint.Height));
		}

		/// <summary>
		/// Static entry point for callers that only hold an ICanvasContext. When the context is
		/// non-null and exposes a control, the work goes through that control's instance overload,
		/// so any instance-level behaviour applies. Otherwise the same measure-and-fallback rule is
		/// applied here directly. The two paths must be kept in step when either one changes.
		/// </summary>
		internal static Size GetDesiredSize([CanBeNull] ICanvasContext cc, [NotNull] FrameworkElement child, Size constraint)
		{
			// A null context and a context without a control both take the local path below.
			if (cc != null && cc.CanvasControl != null)
				return cc.CanvasControl.GetDesiredSize(child, constraint);

			child.Measure(constraint);
			if (child.IsMeasureValid)
				return child.DesiredSize;

			// Same fallback as the instance overload: the smaller of the child's maximum and the
			// constraint in each dimension.
			return new Size(Math.Min(child.MaxWidth, constraint.Width),
				Math.Min(child.MaxHeight, constraint.Height));
		}

		/// <summary>
		///   For internal use only.
		/// </summary>
		public static Rect GetCanvasControlArrangeRect([NotNull] UIElement element)
		{
			// The stored value is unboxed as a Rect, so whatever is stored under this property
			// must be a Rect or this cast throws.
			return (Rect) element.GetValue(CanvasControlArrangeRectProperty);
		}

		/// <summary>
		///   For internal use only.
		/// </summary>
		public static void SetCanvasControlArrangeRect([NotNull] UIElement element, Rect value)
		{
			// Written by UpdateContent with the computed position and size. Other code that sets
			// it directly bypasses the NaN defaults applied there.
			element.SetValue(CanvasControlArrangeRectProperty, value);
		}

		/// <summary>
		/// Loads a fresh copy of the template's content and places it at the given location through
		/// UpdateContent. Returns null when the template is null or when its root is not a
		/// FrameworkElement. Callers must handle a null result in both cases.
		/// </summary>
		internal static FrameworkElement CreateVisualFrameworkElement(DataTemplate template, PointD location)
		{
			if (template != null)
			{
				// LoadContent builds a new instance on every call, so each call yields an element
				// that has not yet been added to any tree.
				var o = template.LoadContent() as FrameworkElement;
				if (o != null)
				{
					UpdateContent(o, location);
				}
				return o;
			}
			return null;
		}

		/// <summary>
		/// Stores the element's canvas arrange rectangle as its Canvas.Left/Top shifted by the
		/// given offset. The size is taken from Width/Height. Unset (NaN) positions count as 0 and
		/// unset sizes as 1, so the stored Rect never contains NaN. For example, Left unset, Top 5,
		/// offset (10, 20) and Width/Height unset give Rect(10, 25, 1, 1). Because the placeholder
		/// size is 1, elements without an explicit Width/Height get a 1×1 rectangle rather than
		/// their measured size.
		/// </summary>
		internal static void UpdateContent(FrameworkElement fe, PointD offset)
		{
			var left = Canvas.GetLeft(fe);
			var top = Canvas.GetTop(fe);
			// NaN is what Canvas.GetLeft/GetTop return when no value was set. Adding it to the
			// offset would make the whole rectangle NaN.
			if (double.IsNaN(left)) left = 0;
			if (double.IsNaN(top)) top = 0;
			var width = fe.Width;
			var height = fe.Height;
			// The 1×1 placeholder keeps the Rect non-empty and finite. Rect's constructor rejects
			// negative sizes, so an explicit negative Width or Height would fail here.
			if (double.IsNaN(width)) width = 1;
			if (double.IsNaN(height)) height = 1;
			SetCanvasControlArrangeRect(fe, new Rect(left + offset.X, top + offset.Y, width, height));
		}

		/// <summary>
		/// Renders the drawing into a new DrawingVisual whose Offset is the given point. The
		/// drawing's own coordinates stay unchanged and the whole visual is shifted instead. For
		/// example, a drawing spanning (0,0)-(30,10) with offset (100, 50) appears at
		/// (100,50)-(130,60). Returns null for a null drawing.
		/// </summary>
		internal static ContainerVisual CreateResizeableContent(System.Windows.Media.Drawing drawing, PointD offset)
		{
			if (drawing != null)
			{
				var drawingVisual = new DrawingVisual();
				// The offset is set on the visual rather than baked into the drawing, so it can be
				// changed later without re-rendering.
				drawingVisual.Offset = new Vector(offset.X, offset.Y);
				// The drawing context has to be closed before the visual shows its content. The
				// using block guarantees that happens even if DrawDrawing throws.
				using (var dc = drawingVisual.RenderOpen())
				{
					dc.DrawDrawing(drawing);
				}
				return drawingVisual;
			}
			return null;
		}

		/// <summary>
		///   For internal use only.
		/// </summary>
		[CanBeNull]
		public static object GetVisualData([NotNull] Visual element)
		{
			// Returns whatever object was attached with SetVisualData. It may be null, and the
			// caller has to know the expected type.
			return element.GetValue(VisualDataProperty);
		}

		/// <summary>
		///   For internal use only.
		/// </summary>
		public static void SetVisualData([NotNull] Visual element, [CanBeNull] object data)
		{
			// Attaches arbitrary data to a visual through a dependency property, so the data
			// travels with the visual instead of living in a separate lookup.
			element.SetValue(VisualDataProperty, data);
		}
	}
}
