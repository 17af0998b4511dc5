/*
 * Builds the default WPF control template for the canvas control in code and declares the wrappers
 * and callbacks for the scrolling, editing, zoom and content-region dependency properties that the
 * template and the control use. The template is a two-by-two grid that holds the content host, two
 * scroll bars and a corner fill. Range, viewport and step values flow one way from read-only
 * properties into the bars through template bindings. Each bar's Value is bound two-way to
 * HorizontalOffset or VerticalOffset, so dragging a bar writes the offset, and the offset's change
 * callback passes the new value to SetViewPointX or SetViewPointY. Several read-only properties
 * copy their value into a private field in their change callback, and their internal setters
 * compare against that field to skip redundant SetValue calls.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Shapes;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Support;

namespace zaldaNia.Canvas {

  /// <summary>
  /// This control represents the primary <see cref="Control"/> for hosting canvas components.
  /// </summary>
  /// <remarks>
  /// The canvas control manages its own horizontal and vertical scroll bars. 
  /// <para>
  /// The actual container and viewport element is the part 
  /// <c>PART_ContentHost</c> of the canvas control's template.
  /// </para>
  /// </remarks>
  public partial class CanvasControl : Control, ILookupSource {

    /// <summary>
    /// Builds the template from FrameworkElementFactory nodes instead of XAML and returns it
    /// sealed, so it can no longer be changed and can be shared by every control that uses it.
    /// Factory names such as PART_ContentHost, PART_VerticalScrollBar and PART_HorizontalScrollBar
    /// become element names in the template's name scope, so a lookup by those names finds the
    /// created elements. The targetType argument becomes the template's TargetType.
    /// </summary>
    protected internal static ControlTemplate CreateControlTemplate(Type targetType) {
      var gridFactory = new FrameworkElementFactory(typeof(Grid), "Grid");
      var leftDefinition = new FrameworkElementFactory(typeof(ColumnDefinition), "ColumnDefinitionOne");
      var rightDefinition = new FrameworkElementFactory(typeof(ColumnDefinition), "ColumnDefinitionTwo");
      var topDefinition = new FrameworkElementFactory(typeof(RowDefinition), "RowDefinitionOne");
      var bottomDefinitions = new FrameworkElementFactory(typeof(RowDefinition), "RowDefinitionTwo");
      var verticalScrollBar = new FrameworkElementFactory(typeof(ScrollBar), "PART_VerticalScrollBar");
      var horizontalScrollBar = new FrameworkElementFactory(typeof(ScrollBar), "PART_HorizontalScrollBar");
      var yContentPresenter = new FrameworkElementFactory(typeof(CanvasContentHost), "PART_ContentHost");
      var corner = new FrameworkElementFactory(typeof(Rectangle), "Corner");
      // The grid takes no keyboard focus and shows no focus rectangle, so focus goes to the
      // content host, whose Focusable follows the control's own setting.
      gridFactory.SetValue(FocusableProperty, false);
      gridFactory.SetValue(FocusVisualStyleProperty, null);
      // A TemplateBinding paints the grid with the control's Background, so setting Background on
      // the canvas control colors the whole area, including behind the scroll bars.
      gridFactory.SetValue(BackgroundProperty,
          new TemplateBindingExtension(BackgroundProperty));
      // Row and column definition factories appended to a Grid factory become the grid's
      // definitions, not visual children. The visual children are stacked in append order, so the
      // corner goes first, then the content host, then both scroll bars.
      gridFactory.AppendChild(leftDefinition);
      gridFactory.AppendChild(rightDefinition);
      gridFactory.AppendChild(topDefinition);
      gridFactory.AppendChild(bottomDefinitions);
      gridFactory.AppendChild(corner);
      gridFactory.AppendChild(yContentPresenter);
      gridFactory.AppendChild(verticalScrollBar);
      gridFactory.AppendChild(horizontalScrollBar);
      // The first column is star sized and takes all width the second, auto-sized column leaves.
      // For example, a 500-pixel-wide control with a 17-pixel vertical bar gives the content 483
      // pixels. The 1.0 in the Auto length is ignored.
      leftDefinition.SetValue(
          ColumnDefinition.WidthProperty,
          new GridLength(1.0, GridUnitType.Star));
      rightDefinition.SetValue(
          ColumnDefinition.WidthProperty,
          new GridLength(1.0, GridUnitType.Auto));
      // Rows follow the same split as the columns: the content row is star sized and the bottom
      // row auto-sizes to the horizontal scroll bar's height.
      topDefinition.SetValue(
          RowDefinition.HeightProperty,
          new GridLength(1.0, GridUnitType.Star));
      bottomDefinitions.SetValue(
          RowDefinition.HeightProperty,
          new GridLength(1.0, GridUnitType.Auto));
      // The content host sits in the star-sized top-left cell, so the viewport shrinks when a
      // scroll bar becomes visible.
      yContentPresenter.SetValue(Grid.ColumnProperty, 0);
      yContentPresenter.SetValue(Grid.RowProperty, 0);
      yContentPresenter.SetValue(FocusVisualStyleProperty, null);
      yContentPresenter.SetValue(FocusableProperty,
          new TemplateBindingExtension(FocusableProperty));
      // The horizontal bar sits in the bottom row under the content. Its range, viewport size and
      // step sizes are template-bound one way from read-only properties of the control, so the bar
      // only reflects values the control computes.
      horizontalScrollBar.SetValue(ScrollBar.OrientationProperty,
                                         Orientation.Horizontal);
      horizontalScrollBar.SetValue(Grid.ColumnProperty, 0);
      horizontalScrollBar.SetValue(Grid.RowProperty, 1);
      horizontalScrollBar.SetValue(RangeBase.MinimumProperty,
          new TemplateBindingExtension(MinimumHorizontalOffsetProperty));
      horizontalScrollBar.SetValue(RangeBase.MaximumProperty,
          new TemplateBindingExtension(MaximumHorizontalOffsetProperty));
      // ViewportSize sets the thumb length relative to the range. For example, with Minimum 0,
      // Maximum 900 and ViewportSize 100, the thumb covers 100 / (900 + 100), one tenth of the
      // track.
      horizontalScrollBar.SetValue(ScrollBar.ViewportSizeProperty,
          new TemplateBindingExtension(ViewportWidthProperty));
      horizontalScrollBar.SetValue(RangeBase.LargeChangeProperty,
          new TemplateBindingExtension(LargeHorizontalChangeProperty));
      horizontalScrollBar.SetValue(RangeBase.SmallChangeProperty,
          new TemplateBindingExtension(SmallHorizontalChangeProperty));
      horizontalScrollBar.SetValue(FrameworkElement.CursorProperty,
          Cursors.Arrow);
      // A TemplateBinding only works one way, so Value uses an ordinary TwoWay binding to the
      // templated parent. Moving the bar then writes HorizontalOffset, which runs its coerce and
      // change callbacks.
      var valueHorizontalBinding = new Binding("HorizontalOffset");
      valueHorizontalBinding.Mode = BindingMode.TwoWay;
      valueHorizontalBinding.RelativeSource = RelativeSource.TemplatedParent;
      horizontalScrollBar.SetBinding(RangeBase.ValueProperty,
                                        valueHorizontalBinding);
      // Visibility comes from the control's computed property, not the policy, so the control
      // alone decides when the bar shows.
      horizontalScrollBar.SetValue(VisibilityProperty,
          new TemplateBindingExtension(ComputedHorizontalScrollBarVisibilityProperty));
      horizontalScrollBar.SetValue(FrameworkElement.CursorProperty, Cursors.Arrow);
      // The automation id lets UI Automation clients find this bar by a fixed name.
      horizontalScrollBar.SetValue(AutomationProperties.AutomationIdProperty,
          "HorizontalScrollBar");
      // The vertical bar sits in the right column beside the content and takes the same one-way
      // range bindings, using the vertical properties.
      verticalScrollBar.SetValue(Grid.ColumnProperty, 1);
      verticalScrollBar.SetValue(Grid.RowProperty, 0);
      verticalScrollBar.SetValue(RangeBase.MinimumProperty,
          new TemplateBindingExtension(MinimumVerticalOffsetProperty));
      verticalScrollBar.SetValue(RangeBase.MaximumProperty,
          new TemplateBindingExtension(MaximumVerticalOffsetProperty));
      verticalScrollBar.SetValue(ScrollBar.ViewportSizeProperty,
          new TemplateBindingExtension(ViewportHeightProperty));
      verticalScrollBar.SetValue(RangeBase.LargeChangeProperty,
          new TemplateBindingExtension(LargeVerticalChangeProperty));
      verticalScrollBar.SetValue(RangeBase.SmallChangeProperty,
          new TemplateBindingExtension(SmallVerticalChangeProperty));
      verticalScrollBar.SetValue(FrameworkElement.CursorProperty,
          Cursors.Arrow);
      // Same two-way pattern as the horizontal bar: dragging the vertical bar writes
      // VerticalOffset on the control.
      var valueVerticalBinding = new Binding("VerticalOffset");
      valueVerticalBinding.Mode = BindingMode.TwoWay;
      valueVerticalBinding.RelativeSource = RelativeSource.TemplatedParent;
      verticalScrollBar.SetBinding(RangeBase.ValueProperty,
                                        valueVerticalBinding);
      verticalScrollBar.SetValue(VisibilityProperty,
          new TemplateBindingExtension(ComputedVerticalScrollBarVisibilityProperty));
      verticalScrollBar.SetValue(FrameworkElement.CursorProperty,
          Cursors.Arrow);
      verticalScrollBar.SetValue(AutomationProperties.AutomationIdProperty,
          "VerticalScrollBar");
      // The corner rectangle fills the bottom-right cell where the two bars meet.
      // SetResourceReference looks the system control brush up as a dynamic resource, so the fill
      // follows changes to the system colors.
      corner.SetValue(Grid.ColumnProperty, 1);
      corner.SetValue(Grid.RowProperty, 1);
      corner.SetResourceReference(Shape.FillProperty, SystemColors.ControlBrushKey);
      // Sealing makes the template read-only. Further SetValue or AppendChild calls on its
      // factories would throw.
      ControlTemplate controlTemplate = new ControlTemplate(targetType);
      controlTemplate.VisualTree = gridFactory;
      controlTemplate.Seal();
      return controlTemplate;
    }

    /// <summary>
    /// Specifies the viewport width of the scroll bars.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public double ViewportWidth {
      // Returns the cached viewWidth field instead of calling GetValue. OnViewportWidthChanged
      // keeps this field in step with the property.
      get {
        return viewWidth;
      }
      internal set {
        // Skips SetValue when the cached value already matches. A NaN value always passes this
        // test, because NaN compares unequal to itself.
        if (viewWidth != value) {
          // The property is read-only to outside code, so it is written through its private key.
          SetValue(viewportWidthPropertyKey, value);
        }
      }
    }

    /// <summary>
    /// Change callback that copies the new value into viewWidth. The as-cast ignores owners that
    /// are not a CanvasControl.
    /// </summary>
    private static void OnViewportWidthChanged(DependencyObject d,
        DependencyPropertyChangedEventArgs e)
    {
      CanvasControl c = d as CanvasControl;
      if (c != null) {
        c.viewWidth = (double) e.NewValue;
      }
    }

    /// <summary>
    /// Specifies the amount the ScrollBar will scroll horizontally when a 
    /// SmallScroll is requested.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public double SmallHorizontalChange {
      // Bound to the horizontal bar's SmallChange, the step applied when an arrow button is
      // clicked. Only this assembly can set it, through the private key.
      get {
        return (double) GetValue(SmallHorizontalChangeProperty);
      }
      internal set {
        SetValue(smallHorizontalChangePropertyKey, value);
      }
    }

    /// <summary>
    /// Specifies the amount the ScrollBar will scroll horizontally when a 
    /// LargeScroll is requested.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public double LargeHorizontalChange {
      // Bound to the horizontal bar's LargeChange, the step applied when the track beside the
      // thumb is clicked.
      get {
        return (double) GetValue(LargeHorizontalChangeProperty);
      }
      internal set {
        SetValue(largeHorizontalChangePropertyKey, value);
      }
    }

    /// <summary>
    /// Specifies the amount the ScrollBar will scroll vertically when
    /// SmallScroll is requested.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public double SmallVerticalChange {
      // Bound to the vertical bar's SmallChange, the step applied when an arrow button is clicked.
      get {
        return (double) GetValue(SmallVerticalChangeProperty);
      }
      internal set {
        SetValue(smallVerticalChangePropertyKey, value);
      }
    }

    /// <summary>
    /// Specifies the amount the ScrollBar will scroll vertically when 
    /// LargeScroll is requested.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public double LargeVerticalChange {
      // Bound to the vertical bar's LargeChange, the step applied when the track is clicked.
      get {
        return (double) GetValue(LargeVerticalChangeProperty);
      }
      internal set {
        SetValue(largeVerticalChangePropertyKey, value);
      }
    }

    /// <summary>
    /// Specifies the value of the horizontal offset.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public double HorizontalOffset {
      // This property is written with the public property identifier, not a key, because the bar's
      // two-way binding must be able to write it. Only the CLR setter is limited to internal
      // callers.
      get {
        return (double) GetValue(HorizontalOffsetProperty);
      }
      internal set {
        SetValue(HorizontalOffsetProperty, value);
      }
    }

    /// <summary>
    /// Coerce callback that hands the raw value to the instance method. When the owner is not a
    /// CanvasControl, the value passes through unchanged.
    /// </summary>
    private static object CoerceHorizontalOffset(DependencyObject d, object value) {
      CanvasControl c = d as CanvasControl;
      if (c != null) {
        return c.CoerceHorizontalOffsetValue((double)value);
      }
      return value;
    }

    /// <summary>
    /// Runs after coercion. It is the path by which a bar drag or an internal set reaches the view,
    /// through SetViewPointX with the new X offset.
    /// </summary>
    private static void OnHorizontalOffsetChanged(DependencyObject d, 
        DependencyPropertyChangedEventArgs e) 
    {
      CanvasControl c = d as CanvasControl;
      if (c != null) {
        c.SetViewPointX((double) e.NewValue);
      }
    }

    /// <summary>
    /// Returns its input unchanged, so an offset such as -40 or 5000 reaches
    /// OnHorizontalOffsetChanged as given.
    /// </summary>
    private double CoerceHorizontalOffsetValue(double offset) {
      return offset;
    }

    /// <summary>
    /// Specifies the visibility of the horizontal scroll bar based on the current state. 
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public Visibility ComputedHorizontalScrollBarVisibility {
      // Read-only visibility that the horizontal bar binds to. Internal code computes and sets it
      // through the private key.
      get {
        return (Visibility) GetValue(ComputedHorizontalScrollBarVisibilityProperty);
      }
      internal set {
        SetValue(computedHorizontalScrollBarVisibilityPropertyKey, value);
      }
    }

    /// <summary>
    /// Specifies the visibility of the vertical scroll bar based on the current state. 
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public Visibility ComputedVerticalScrollBarVisibility {
      get {
        return (Visibility) GetValue(ComputedVerticalScrollBarVisibilityProperty);
      }
      internal set {
        SetValue(computedVerticalScrollBarVisibilityPropertyKey, value);
      }
    }

    /// <summary>
    /// Specifies the minimum horizontal offset.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public double MinimumHorizontalOffset {
      // Reads the MinimumHorizontalOffsetValue mirror, which OnMinimumHorizontalOffsetChanged
      // updates after each change.
      get {
        return MinimumHorizontalOffsetValue;
      }
      internal set {
        // Compares with the mirror to avoid a redundant SetValue. The mirror only changes once the
        // change callback has run.
        if (MinimumHorizontalOffsetValue != value) {
          SetValue(minimumHorizontalOffsetPropertyKey, value);
        }
      }
    }

    /// <summary>
    /// Coerce callback that forwards to CoerceMinimumHorizontalOffsetValue on the owning control.
    /// </summary>
    private static object CoerceMinimumHorizontalOffset(DependencyObject d, object value) {
      CanvasControl c = d as CanvasControl;
      if (c != null) {
        return c.CoerceMinimumHorizontalOffsetValue((double)value);
      }
      return value;
    }

    /// <summary>
    /// Stores the coerced new minimum in the mirror that the getter and setter read.
    /// </summary>
    private static void OnMinimumHorizontalOffsetChanged(DependencyObject d, 
        DependencyPropertyChangedEventArgs e) 
    {
      CanvasControl c = d as CanvasControl;
      if (c != null) {
        c.MinimumHorizontalOffsetValue = (double) e.NewValue;
      }
    }

    /// <summary>
    /// Returns the minimum unchanged, so whatever value is set becomes the bar's Minimum as is.
    /// </summary>
    private double CoerceMinimumHorizontalOffsetValue(double offset) {
      return offset;
    }

    /// <summary>
    /// Specifies the maximum horizontal offset.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public double MaximumHorizontalOffset {
      // The getter returns the viewHeight field, which OnMaximumHorizontalOffsetChanged updates,
      // and the setter compares against that same field before writing.
      get {
        return viewHeight;
      }
      internal set {
        if (viewHeight != value) {
          SetValue(maximumHorizontalOffsetPropertyKey, value);
        }
      }
    }

    /// <summary>
    /// Copies the new maximum horizontal offset into viewHeight, the field that the
    /// MaximumHorizontalOffset getter returns.
    /// </summary>
    private static void OnMaximumHorizontalOffsetChanged(DependencyObject d, 
        DependencyPropertyChangedEventArgs e) 
    {
      CanvasControl c = d as CanvasControl;
      if (c != null) {
        c.viewHeight = (double) e.NewValue;
      }
    }

    /// <summary>
    /// Specifies the viewport height of the scroll bars.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public double ViewportHeight {
      // The getter returns extentWidth, which OnViewportHeightChanged updates, and the setter
      // compares against that same field.
      get {
        return extentWidth;
      }
      internal set {
        if (extentWidth != value) {
          SetValue(viewportHeightPropertyKey, value);
        }
      }
    }

    /// <summary>
    /// Copies the new viewport height into extentWidth, the field that the ViewportHeight getter
    /// and setter use.
    /// </summary>
    private static void OnViewportHeightChanged(DependencyObject d, 
        DependencyPropertyChangedEventArgs e) 
    {
      CanvasControl c = d as CanvasControl;
      if (c != null) {
        c.extentWidth = (double) e.NewValue;
      }
    }

    /// <summary>
    /// Specifies the value of the vertical offset.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public double VerticalOffset {
      // Public two-way bound offset, the vertical counterpart of HorizontalOffset. The vertical
      // bar's binding writes it.
      get {
        return (double) GetValue(VerticalOffsetProperty);
      }
      internal set {
        SetValue(VerticalOffsetProperty, value);
      }
    }

    /// <summary>
    /// Coerce callback that forwards to CoerceVerticalOffsetValue. Owners that are not a
    /// CanvasControl get the value back unchanged.
    /// </summary>
    private static object CoerceVerticalOffset(DependencyObject d, object value) {
      CanvasControl c = d as CanvasControl;
      if (c != null) {
        return c.CoerceVerticalOffsetValue((double)value);
      }
      return value;
    }

    /// <summary>
    /// Passes each accepted vertical offset to SetViewPointY. This is the vertical path from bar to
    /// view.
    /// </summary>
    private static void OnVerticalOffsetChanged(DependencyObject d,
        DependencyPropertyChangedEventArgs e)
    {
      CanvasControl c = d as CanvasControl;
      if (c != null) {
        c.SetViewPointY((double) e.NewValue);
      }
    }

    /// <summary>
    /// Returns the offset unchanged, so no range limit is applied here.
    /// </summary>
    private double CoerceVerticalOffsetValue(double offset) {
      return offset;
    }

    /// <summary>
    /// Specifies the minimum vertical offset.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public double MinimumVerticalOffset {
      // Reads the MinimumVerticalOffsetValue mirror kept by OnMinimumVerticalOffsetChanged.
      get {
        return MinimumVerticalOffsetValue;
      }
      internal set {
        if (MinimumVerticalOffsetValue != value) {
          SetValue(minimumVerticalOffsetPropertyKey, value);
        }
      }
    }

    /// <summary>
    /// Coerce callback that forwards to CoerceMinimumVerticalOffsetValue on the owning control.
    /// </summary>
    private static object CoerceMinimumVerticalOffset(DependencyObject d, object value) {
      CanvasControl c = d as CanvasControl;
      if (c != null) {
        return c.CoerceMinimumVerticalOffsetValue((double)value);
      }
      return value;
    }

    /// <summary>
    /// Stores the new minimum in the mirror used by the getter and by the setter's equality check.
    /// </summary>
    private static void OnMinimumVerticalOffsetChanged(DependencyObject d, 
        DependencyPropertyChangedEventArgs e) 
    {
      CanvasControl c = d as CanvasControl;
      if (c != null) {
        c.MinimumVerticalOffsetValue = (double) e.NewValue;
      }
    }

    /// <summary>
    /// Returns the value unchanged.
    /// </summary>
    private double CoerceMinimumVerticalOffsetValue(double offset) {
      return offset;
    }

    /// <summary>
    /// Specifies the maximum vertical offset.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public double MaximumVerticalOffset {
      // The getter returns the extentHeight field, which OnMaximumVerticalOffsetChanged updates,
      // and the setter compares against it.
      get {
        return extentHeight;
      }
      internal set {
        if (extentHeight != value) {
          SetValue(maximumVerticalOffsetPropertyKey, value);
        }
      }
    }

    /// <summary>
    /// Coerce callback that forwards to CoerceMaximumVerticalOffsetValue on the owning control.
    /// </summary>
    private static object CoerceMaximumVerticalOffset(DependencyObject d, object value) {
      CanvasControl c = d as CanvasControl;
      if (c != null) {
        return c.CoerceMaximumVerticalOffsetValue((double)value);
      }
      return value;
    }

    /// <summary>
    /// Copies the new maximum vertical offset into extentHeight.
    /// </summary>
    private static void OnMaximumVerticalOffsetChanged(DependencyObject d, 
        DependencyPropertyChangedEventArgs e) 
    {
      CanvasControl c = d as CanvasControl;
      if (c != null) {
        c.extentHeight = (double) e.NewValue;
      }
    }

    /// <summary>
    /// Returns the maximum unchanged.
    /// </summary>
    private double CoerceMaximumVerticalOffsetValue(double offset) {
      return offset;
    }

    /// <summary>
    /// Uses a direct cast, so the owner must be a CanvasControl. It first raises the routed
    /// EditableChanged event with the old and new values, then calls Invalidate.
    /// </summary>
    private static void OnEditableChanged(DependencyObject d,
                                          DependencyPropertyChangedEventArgs
                                              e)
    {
      CanvasControl cc = (CanvasControl) d;
      // raise global EditableChanged event as well
      cc.RaiseEvent(new RoutedPropertyChangedEventArgs<bool>((bool)e.OldValue, (bool)e.NewValue, EditableChangedEvent));
      cc.Invalidate();
    }

    /// <summary>
    /// Specifies whether this canvas is deemed editable.
    /// </summary>
    [Description("Specifies whether this canvas is deemed editable.")]
    [Category("Behavior")]
    [DefaultValue(true)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual bool Editable {
      // Virtual, so subclasses can override it. The value itself lives in EditableProperty.
      get { return (bool) GetValue(EditableProperty); }
      set { SetValue(EditableProperty, value); }
    }

    /// <summary>
    /// Adds or removes the handler to receive
    /// notifications when <see cref="CanvasControl.Editable"/> changes.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public event RoutedPropertyChangedEventHandler<bool> EditableChanged {
      // Handlers go into the control's routed-event handler store and are called when
      // OnEditableChanged raises EditableChangedEvent.
      add { AddHandler(EditableChangedEvent, value); }
      remove { RemoveHandler(EditableChangedEvent, value); }
    }

    /// <summary>
    /// Sets whether mouse wheel zooming is enabled on the view.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [Description("Specifies whether to enable zoom using the mouse wheel.")]
    [DefaultValue(true)]
    [Category("Behavior")]
    public bool AutoMouseWheelZoom {
      // Reads the dependency property on each access, so a new value is seen by the next reader.
      get { return (bool) GetValue(AutoMouseWheelZoomProperty); }
      set { SetValue(AutoMouseWheelZoomProperty, value); }
    }

    private static void
        OnAutoMouseWheelZoomChanged(DependencyObject d,
                                    DependencyPropertyChangedEventArgs
                                        e)
    {}

    /// <summary>
    /// Specifies an event recognizer that determines whether view centered
    /// zooming should be used.
    /// </summary>
    [Category("Behavior")]
    [Description("Specifies an even recognizer that determines whether view centered zooming should be used.")]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public IEventFilter
        CenterZoomEventRecognizer
    {
      // Holds an IEventFilter in a dependency property. The value can be null, so any reader must
      // handle a missing recognizer.
      get { return (IEventFilter) GetValue(CenterZoomEventRecognizerProperty); }
      set { SetValue(CenterZoomEventRecognizerProperty, value); }
    }

    private static void
        OnCenterZoomEventRecognizerChanged(DependencyObject d,
                                           DependencyPropertyChangedEventArgs
                                               e)
    {}

    /// <summary>
    /// A policy change calls UpdateScrollBars to work out the bars again. The direct cast requires
    /// a CanvasControl owner.
    /// </summary>
    private static void
        OnVerticalScrollBarPolicyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs
                e)
    {
      ((CanvasControl) d).UpdateScrollBars();
    }

    /// <summary>
    /// Specifies the policy to compute the vertical scroll bar visibility.
    /// </summary>
    [Description("Specifies the policy for the visibility of the vertical scrollbar.")]
    [Category("Appearance")]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [DefaultValue(ScrollBarVisibility.Auto)]
    public virtual ScrollBarVisibility VerticalScrollBarPolicy {
      // Policy input for the computed vertical visibility. The template binds the bar to the
      // computed value, not to this one.
      get { return (ScrollBarVisibility) GetValue(VerticalScrollBarPolicyProperty); }
      set { SetValue(VerticalScrollBarPolicyProperty, value); }
    }

    /// <summary>
    /// Same as the vertical case: a horizontal policy change calls UpdateScrollBars.
    /// </summary>
    private static void
        OnHorizontalScrollBarPolicyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs
                e)
    {
      ((CanvasControl) d).UpdateScrollBars();
    }

    /// <summary>
    /// Specifies the policy to compute the horizontal scroll bar visibility.
    /// </summary>
    [Category("Appearance")]
    [Description("Specifies the policy for the visibility of the horizontal scrollbar.")]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [DefaultValue(ScrollBarVisibility.Auto)]
    public virtual ScrollBarVisibility HorizontalScrollBarPolicy {
      // Policy input for ComputedHorizontalScrollBarVisibility.
      get { return (ScrollBarVisibility) GetValue(HorizontalScrollBarPolicyProperty); }
      set { SetValue(HorizontalScrollBarPolicyProperty, value); }
    }

    /// <summary>
    /// Whether [horizontal|vertical] scroll commands should be animated.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [DefaultValue(true)]
    public bool AnimateScrollCommands {
      // Stored as a dependency property, so styles and bindings can set it.
      get { return (bool) GetValue(AnimateScrollCommandsProperty); }

      set { SetValue(AnimateScrollCommandsProperty, value); }
    }

    /// <summary>
    /// The order is InitializeLayout, then Invalidate, then the event, so ContentRectChanged
    /// handlers run after the layout has been reinitialized for the new rectangle.
    /// </summary>
    private static void OnContentRectChanged(DependencyObject d,
                                             DependencyPropertyChangedEventArgs
                                                 e)
    {
      CanvasControl cc = (CanvasControl) d;
      cc.InitializeLayout();
      // redraw component
      cc.Invalidate();
      // raise event
      cc.RaiseContentRectChanged(e);
    }

    /// <summary>
    /// Specifies the content region in world coordinates.
    /// </summary>
    [Category("Appearance")]
    [Description("Specifies the content region in world coordinates.")]
    [DefaultValue(typeof(RectD), "0,0,100,100")]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public RectD ContentRect {
      // A RectD in world coordinates. A change of value runs OnContentRectChanged.
      get { return (RectD) GetValue(ContentRectProperty); }
      set { SetValue(ContentRectProperty, value); }
    }

    /// <summary>
    /// Raises the <see cref="ContentRectChanged"/> event.
    /// </summary>
    /// <param name="eventArgs">
    /// A <see cref="DependencyPropertyChangedEventArgs"/> that contains the 
    /// event data.
    /// </param>
    protected virtual void RaiseContentRectChanged(
        DependencyPropertyChangedEventArgs eventArgs) {
      // Raises only when subscribers exist, passing the original change arguments with their old
      // and new rectangles.
      if (ContentRectChanged != null) {
        ContentRectChanged(this, eventArgs);
      }
    }

    /// <summary>
    /// Adds or removes the PropertyChangedEventHandler to receive
    /// notifications when the <see cref="CanvasControl.ContentRect"/> changes.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public event DependencyPropertyChangedEventHandler ContentRectChanged;


    /// <summary>
    /// Only raises FitContentViewMarginsChanged. This callback neither redoes the layout nor
    /// redraws.
    /// </summary>
    private static void OnFitContentViewMarginsChanged(DependencyObject d,
                                                       DependencyPropertyChangedEventArgs
                                                           e)
    {
      CanvasControl cc = (CanvasControl) d;
      // raise the event
      cc.RaiseFitContentViewMarginsChanged(e);
    }

    /// <summary>
    /// Specifies the margins around the content after a
    /// fit content operation.
    /// </summary>
    [Category("Appearance")]
    [Description("Specifies the margins around the content after a FitContent() operation.")]
    [DefaultValue(typeof(InsetsD), "0")]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public InsetsD FitContentViewMargins {
      // InsetsD margins kept as a dependency property, so styles and bindings can set them.
      get { return (InsetsD) GetValue(FitContentViewMarginsProperty); }
      set { SetValue(FitContentViewMarginsProperty, value); }
    }

    /// <summary>
    /// Raises the <see cref="FitContentViewMarginsChanged"/> event.
    /// </summary>
    /// <param name="eventArgs">
    /// A <see cref="DependencyPropertyChangedEventArgs"/> that contains the 
    /// event data.
    /// </param>
    protected virtual void RaiseFitContentViewMarginsChanged(
        DependencyPropertyChangedEventArgs eventArgs) {
      // Calls subscribers only when the event has any, and passes the dependency property change
      // arguments through unchanged.
      if (FitContentViewMarginsChanged != null) {
        FitContentViewMarginsChanged(this, eventArgs);
      }
    }

    /// <summary>
    /// Adds or removes the PropertyChangedEventHandler to receive
    /// notifications when the <see cref="CanvasControl.FitContentViewMargins"/> changes.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public event DependencyPropertyChangedEventHandler
        FitContentViewMarginsChanged;


    /// <summary>
    /// Event that is fired when the mouse exits this canvas within a <see cref="CanvasControl"/>.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public event PointerEventHandler Mouse2DExited {
      // A plain multicast delegate field, not a routed event. Removing a handler that was never
      // added leaves the field as it was.
      add { mouse2DExitedHandler += value; }
      remove { mouse2DExitedHandler -= value; }
    }

    /// <summary>
    /// Event that is fired when the mouse enters this control within a <see cref="CanvasControl"/>.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public event PointerEventHandler Mouse2DEntered {
      // Stored in the mouse2DEnteredHandler delegate field, which combines handlers in the order
      // they are added.
      add { mouse2DEnteredHandler += value; }
      remove { mouse2DEnteredHandler -= value; }
    }

    /// <summary>
    /// Event that is fired when the mouse is moved across this control within a <see cref="CanvasControl"/>.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public event PointerEventHandler Mouse2DMoved {
      // Adds to or removes from the mouse2DMovedHandler delegate field.
      add { mouse2DMovedHandler += value; }
      remove { mouse2DMovedHandler -= value; }
    }

    /// <summary>
    /// Event that is fired whenever a mouse button is pressed down within a <see cref="CanvasControl"/>.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public event PointerEventHandler Mouse2DPressed {
      // Adds to or removes from the mouse2DPressedHandler delegate field.
      add { mouse2DPressedHandler += value; }
      remove { mouse2DPressedHandler -= value; }
    }
  }
}
