/*
 * Builds the default look of the canvas control and defines the scrolling properties that look
 * binds to. The template puts the content host, two scroll bars and a corner rectangle into a
 * two-by-two grid. Each scroll bar's range, viewport size and steps come from the control through
 * template bindings, while its value is bound two-way to HorizontalOffset or VerticalOffset. When
 * an offset changes, its callback turns the new value into a view-point delta and passes it to
 * JxiE.QVSe. That happens at once, or later through the dispatcher when scroll bar changes are
 * animated. Several getters read cached fields (Fxi3, exid, Yxij, Jxia, Txiy, dxil) that only the
 * matching change callbacks update, and Xx6C, when set, makes both offset callbacks do nothing.
 */
namespace zaldaNia.Controls {

  public partial class CanvasControl : global::System.Windows.Controls.Control, zxGs.VxaX {
    #region DefaultControlTemplate implementation
    /// <summary>
    /// Gets a control template, which can be used to override the default appearance of the control.
    /// </summary>
    /// <remarks>
    ///   The template contains a horizontal and a vertical scroll bar as well as a corner rectangle.
    /// </remarks>
    [zxGs.Fxfb]
    static protected internal global::System.Windows.Controls.ControlTemplate CreateDefaultControlTemplate([zxGs.Fxfb] global::System.Type targetType) {
      #region Create factory elements
      // Each factory gets a name for its element in the built tree; the PART_ names follow the WPF
      // convention for named template parts.
      global::System.Windows.FrameworkElementFactory grid = new global::System.Windows.FrameworkElementFactory(typeof(global::System.Windows.Controls.Grid), "Grid");
      // Column and row definitions are created as factories too; appending them to the grid
      // factory below makes them the grid's column and row definitions.
      global::System.Windows.FrameworkElementFactory columnOne = new global::System.Windows.FrameworkElementFactory(typeof(global::System.Windows.Controls.ColumnDefinition), "ColumnDefinitionOne");
      global::System.Windows.FrameworkElementFactory columnTwo = new global::System.Windows.FrameworkElementFactory(typeof(global::System.Windows.Controls.ColumnDefinition), "ColumnDefinitionTwo");
      global::System.Windows.FrameworkElementFactory rowOne = new global::System.Windows.FrameworkElementFactory(typeof(global::System.Windows.Controls.RowDefinition), "RowDefinitionOne");
      global::System.Windows.FrameworkElementFactory rowTwo = new global::System.Windows.FrameworkElementFactory(typeof(global::System.Windows.Controls.RowDefinition), "RowDefinitionTwo");
      global::System.Windows.FrameworkElementFactory verticalScrollBar = new global::System.Windows.FrameworkElementFactory(typeof(global::System.Windows.Controls.Primitives.ScrollBar), "PART_VerticalScrollBar");
      global::System.Windows.FrameworkElementFactory horizontalScrollBar = new global::System.Windows.FrameworkElementFactory(typeof(global::System.Windows.Controls.Primitives.ScrollBar), "PART_HorizontalScrollBar");
      global::System.Windows.FrameworkElementFactory contentHost = new global::System.Windows.FrameworkElementFactory(typeof(global::zxGs.hVSN), "PART_ContentHost");
      global::System.Windows.FrameworkElementFactory corner = new global::System.Windows.FrameworkElementFactory(typeof(global::System.Windows.Shapes.Rectangle), "Corner");
      #endregion
      #region Outer panel template
      // create visual tree for the outer panel containing the content and the scroll bars
      grid.SetValue(global::System.Windows.UIElement.FocusableProperty, false);
      // A null focus visual style stops a focus rectangle from being drawn around the whole grid.
      grid.SetValue(global::System.Windows.FrameworkElement.FocusVisualStyleProperty, null);
      // inherit from the Controls's BackgroundProperty
      grid.SetValue(global::System.Windows.Controls.Panel.BackgroundProperty, new global::System.Windows.TemplateBindingExtension(global::System.Windows.Controls.Control.BackgroundProperty));
      // Definitions come first, then the corner, the content host and the two scroll bars; each
      // visual child sits in its own cell, so none of them overlap.
      grid.AppendChild(columnOne);
      grid.AppendChild(columnTwo);
      grid.AppendChild(rowOne);
      grid.AppendChild(rowTwo);
      grid.AppendChild(corner);
      grid.AppendChild(contentHost);
      grid.AppendChild(verticalScrollBar);
      grid.AppendChild(horizontalScrollBar);
      // The star column takes all width the auto column leaves; the auto column is as wide as the
      // vertical scroll bar, so when that bar is collapsed the content gets the full width.
      columnOne.SetValue(global::System.Windows.Controls.ColumnDefinition.WidthProperty, new global::System.Windows.GridLength(1d, global::System.Windows.GridUnitType.Star));
      columnTwo.SetValue(global::System.Windows.Controls.ColumnDefinition.WidthProperty, new global::System.Windows.GridLength(1d, global::System.Windows.GridUnitType.Auto));
      // The rows work the same way: the star row holds the content and the auto row is as tall as
      // the horizontal scroll bar.
      rowOne.SetValue(global::System.Windows.Controls.RowDefinition.HeightProperty, new global::System.Windows.GridLength(1d, global::System.Windows.GridUnitType.Star));
      rowTwo.SetValue(global::System.Windows.Controls.RowDefinition.HeightProperty, new global::System.Windows.GridLength(1d, global::System.Windows.GridUnitType.Auto));
      #endregion
      #region Inner panel template
      // create visual tree for the host containing the content
      contentHost.SetValue(global::System.Windows.Controls.Grid.ColumnProperty, 0);
      // The content host takes the top-left cell, which is the only star-by-star cell and so gets
      // all remaining space.
      contentHost.SetValue(global::System.Windows.Controls.Grid.RowProperty, 0);
      // As on the grid, no focus rectangle is drawn around the host, even though it can take focus
      // through the binding below.
      contentHost.SetValue(global::System.Windows.FrameworkElement.FocusVisualStyleProperty, null);
      // inherit from the Controls's FocusableProperty
      contentHost.SetValue(global::System.Windows.UIElement.FocusableProperty, new global::System.Windows.TemplateBindingExtension(global::System.Windows.UIElement.FocusableProperty));
      #endregion
      #region Decorator template
      // create visual tree for the scroll bars and the corner
      // horizontal scroll bar
      horizontalScrollBar.SetValue(global::System.Windows.Controls.Primitives.ScrollBar.OrientationProperty, global::System.Windows.Controls.Orientation.Horizontal);
      // Row 1, column 0 puts the horizontal bar under the content and to the left of the corner,
      // so it never runs under the vertical bar.
      horizontalScrollBar.SetValue(global::System.Windows.Controls.Grid.ColumnProperty, 0);
      horizontalScrollBar.SetValue(global::System.Windows.Controls.Grid.RowProperty, 1);
      // bind the scroll bar properties to the templated parent's ones
      horizontalScrollBar.SetValue(global::System.Windows.Controls.Primitives.RangeBase.MinimumProperty, new global::System.Windows.TemplateBindingExtension(MinimumHorizontalOffsetProperty));
      horizontalScrollBar.SetValue(global::System.Windows.Controls.Primitives.RangeBase.MaximumProperty, new global::System.Windows.TemplateBindingExtension(MaximumHorizontalOffsetProperty));
      // ViewportSize sets the thumb length relative to the range between Minimum and Maximum, so
      // it must be in the same units as the offsets.
      horizontalScrollBar.SetValue(global::System.Windows.Controls.Primitives.ScrollBar.ViewportSizeProperty, new global::System.Windows.TemplateBindingExtension(ViewportWidthProperty));
      horizontalScrollBar.SetValue(global::System.Windows.Controls.Primitives.RangeBase.LargeChangeProperty, new global::System.Windows.TemplateBindingExtension(LargeHorizontalChangeProperty));
      horizontalScrollBar.SetValue(global::System.Windows.Controls.Primitives.RangeBase.SmallChangeProperty, new global::System.Windows.TemplateBindingExtension(SmallHorizontalChangeProperty));
      horizontalScrollBar.SetValue(global::System.Windows.FrameworkElement.CursorProperty, global::System.Windows.Input.Cursors.Arrow);

      // bind the scroll bar's value two-way to the templated parent's HorizontalOffset
      global::System.Windows.Data.Binding horizontalBinding = new global::System.Windows.Data.Binding(nameof(HorizontalOffset));
      horizontalBinding.Mode = global::System.Windows.Data.BindingMode.TwoWay;
      horizontalBinding.RelativeSource = global::System.Windows.Data.RelativeSource.TemplatedParent;

      horizontalScrollBar.SetBinding(global::System.Windows.Controls.Primitives.RangeBase.ValueProperty, horizontalBinding);
      // The visibility follows the computed value rather than the policy, so the control decides
      // from the policy when the bar shows.
      horizontalScrollBar.SetValue(global::System.Windows.UIElement.VisibilityProperty, new global::System.Windows.TemplateBindingExtension(ComputedHorizontalScrollBarVisibilityProperty));
      horizontalScrollBar.SetValue(global::System.Windows.FrameworkElement.CursorProperty, global::System.Windows.Input.Cursors.Arrow);
      // Removing "Policy" from the property name gives the automation id "HorizontalScrollBar".
      horizontalScrollBar.SetValue(global::System.Windows.Automation.AutomationProperties.AutomationIdProperty, nameof(HorizontalScrollBarPolicy).Replace("Policy", ""));

      // vertical scroll bar
      verticalScrollBar.SetValue(global::System.Windows.Controls.Grid.ColumnProperty, 1);
      verticalScrollBar.SetValue(global::System.Windows.Controls.Grid.RowProperty, 0);

      // The vertical bar's range, viewport size and steps mirror the horizontal bar's, each taken
      // from its vertical counterpart on the control.
      verticalScrollBar.SetValue(global::System.Windows.Controls.Primitives.RangeBase.MinimumProperty, new global::System.Windows.TemplateBindingExtension(MinimumVerticalOffsetProperty));
      verticalScrollBar.SetValue(global::System.Windows.Controls.Primitives.RangeBase.MaximumProperty, new global::System.Windows.TemplateBindingExtension(MaximumVerticalOffsetProperty));
      verticalScrollBar.SetValue(global::System.Windows.Controls.Primitives.ScrollBar.ViewportSizeProperty, new global::System.Windows.TemplateBindingExtension(ViewportHeightProperty));
      verticalScrollBar.SetValue(global::System.Windows.Controls.Primitives.RangeBase.LargeChangeProperty, new global::System.Windows.TemplateBindingExtension(LargeVerticalChangeProperty));
      verticalScrollBar.SetValue(global::System.Windows.Controls.Primitives.RangeBase.SmallChangeProperty, new global::System.Windows.TemplateBindingExtension(SmallVerticalChangeProperty));
      verticalScrollBar.SetValue(global::System.Windows.FrameworkElement.CursorProperty, global::System.Windows.Input.Cursors.Arrow);
      // Two-way for the same reason as the horizontal bar: dragging writes VerticalOffset and goes
      // through CoerceVerticalOffset and OnVerticalOffsetChanged.
      global::System.Windows.Data.Binding verticalBinding = new global::System.Windows.Data.Binding(nameof(VerticalOffset));
      verticalBinding.Mode = global::System.Windows.Data.BindingMode.TwoWay;
      verticalBinding.RelativeSource = global::System.Windows.Data.RelativeSource.TemplatedParent;
      verticalScrollBar.SetBinding(global::System.Windows.Controls.Primitives.RangeBase.ValueProperty, verticalBinding);
      verticalScrollBar.SetValue(global::System.Windows.UIElement.VisibilityProperty, new global::System.Windows.TemplateBindingExtension(ComputedVerticalScrollBarVisibilityProperty));
      verticalScrollBar.SetValue(global::System.Windows.FrameworkElement.CursorProperty, global::System.Windows.Input.Cursors.Arrow);
      // Removing "Policy" gives the automation id "VerticalScrollBar".
      verticalScrollBar.SetValue(global::System.Windows.Automation.AutomationProperties.AutomationIdProperty, nameof(VerticalScrollBarPolicy).Replace("Policy", ""));

      // corner decoration
      corner.SetValue(global::System.Windows.Controls.Grid.ColumnProperty, 1);
      // The corner fills the bottom-right cell, where the auto column and auto row meet, so that
      // square is painted even when both bars show.
      corner.SetValue(global::System.Windows.Controls.Grid.RowProperty, 1);
      corner.SetValue(global::System.Windows.FrameworkElement.CursorProperty, global::System.Windows.Input.Cursors.Arrow);
      // set the corners' color to system brush
      corner.SetResourceReference(global::System.Windows.Shapes.Shape.FillProperty, global::System.Windows.SystemColors.ControlBrushKey);
      #endregion

      // create template with the given visual tree
      global::System.Windows.Controls.ControlTemplate template = new global::System.Windows.Controls.ControlTemplate(targetType);
      template.VisualTree = grid;
      // seal template so it cannot be further modified
      template.Seal();
      // Each call builds new factories and a new sealed template, so templates from separate calls
      // share no objects.
      return template;
    }
    #endregion

    /// <summary>
    /// Gets the width of the viewport.
    /// </summary>
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public double ViewportWidth {
      get {
        // The getter reads the cached field Fxi3 instead of calling GetValue; only
        // OnViewportWidthChanged writes that field.
        return Fxi3;
      }
      internal set {
        // Writing the same value again is skipped, so no change callback runs and no binding
        // updates.
        if (Fxi3 != value) {
          // The write goes through gxiV, and Fxi3 only shows the new value after the property
          // system runs OnViewportWidthChanged.
          SetValue(gxiV, value);
        }
      }
    }

    static void OnViewportWidthChanged(global::System.Windows.DependencyObject d, global::System.Windows.DependencyPropertyChangedEventArgs e) {
      // If the object is not a CanvasControl, the callback does nothing.
      global::zaldaNia.Controls.CanvasControl control = d as global::zaldaNia.Controls.CanvasControl;
      if (control != null) {
        // Copies the new value into the cache so the getter and the stored property value agree.
        control.Fxi3 = (double)e.NewValue;
      }
    }

    #region Computed scroll bar properties
    /// <summary>
    /// Gets the amount the horizontal scroll bar changes
    ///   when the user clicks the scroll bar arrows.
    /// </summary>
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public double SmallHorizontalChange {
      get {
        // Unlike ViewportWidth, the step values are not cached; the getter reads
        // SmallHorizontalChangeProperty and the setter writes through hxiM.
        return (double)GetValue(SmallHorizontalChangeProperty);
      }
      internal set {
        // The template binds the scroll bar's SmallChange to this value, so a write here changes
        // the arrow step.
        SetValue(hxiM, value);
      }
    }

    /// <summary>
    /// Gets the amount the horizontal scroll bar changes
    ///   when the user clicks along the scroll bar.
    /// </summary>
    [zxGs.Fxfb]
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public double LargeHorizontalChange {
      get {
        return (double)GetValue(LargeHorizontalChangeProperty);
      }
      internal set {
        // The template binds the scroll bar's LargeChange to this value, the step used when the
        // track is clicked.
        SetValue(wxiB, value);
      }
    }

    /// <summary>
    /// Gets the amount the vertical scroll bar changes
    ///   when the user clicks the scroll bar arrows.
    /// </summary>
    [zxGs.Fxfb]
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public double SmallVerticalChange {
      get {
        return (double)GetValue(SmallVerticalChangeProperty);
      }
      internal set {
        // Writes through oxib; the vertical bar's SmallChange follows through its template
        // binding.
        SetValue(oxib, value);
      }
    }

    /// <summary>
    /// Gets the amount the vertical scroll bar changes
    ///   when the user clicks along the scroll bar.
    /// </summary>
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public double LargeVerticalChange {
      get {
        return (double)GetValue(LargeVerticalChangeProperty);
      }
      internal set {
        // Writes through kxiR; the vertical bar's LargeChange follows through its template
        // binding.
        SetValue(kxiR, value);
      }
    }

    /// <summary>
    /// Gets the horizontal scroll offset of the content
    /// that is currently visible in the <see cref="CanvasControl" />'s viewport.
    /// </summary>
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [zxGs.Fxfb]
    public double HorizontalOffset {
      get {
        return (double)GetValue(HorizontalOffsetProperty);
      }
      internal set {
        // Every write, including one coming back from the scroll bar binding, goes through
        // CoerceHorizontalOffset and then OnHorizontalOffsetChanged.
        SetValue(HorizontalOffsetProperty, value);
      }
    }

    static global::System.Object CoerceHorizontalOffset(global::System.Windows.DependencyObject d, global::System.Object value) {
      // The static coerce callback hands the value to the instance method; for any other object
      // type it returns the value unchanged.
      global::zaldaNia.Controls.CanvasControl control = d as global::zaldaNia.Controls.CanvasControl;
      if (control != null) {
        return control.CoerceHorizontalOffsetValue((double)value);
      }

      return value;
    }
    
    static void OnHorizontalOffsetChanged(global::System.Windows.DependencyObject d, global::System.Windows.DependencyPropertyChangedEventArgs e) {
      // While Xx6C is set the callback does nothing, so offset writes made in that state do not
      // scroll the view again.
      global::zaldaNia.Controls.CanvasControl control = d as global::zaldaNia.Controls.CanvasControl;
      if (control != null && !control.Xx6C) {
        // The new view point starts from the current one and only its horizontal part is replaced.
        global::zaldaNia.Geometry.PointD newOffset = control.ViewPoint;
        // When OxIY() is false the offset is used directly as the view point's X; for ViewPoint
        // (100, 50) and a new offset 130 the target is (130, 50).
        if (!control.OxIY()) {
          newOffset = new global::zaldaNia.Geometry.PointD((double)e.NewValue, control.ViewPoint.Y);
        } else {
          // Otherwise the current vertical offset is taken from rxIj(ViewPoint), paired with the
          // new horizontal offset and passed to d to get the target view point.
          double verticalOffset = control.rxIj(control.ViewPoint).Y;
          newOffset = control.d(new global::zaldaNia.Geometry.PointD((double)e.NewValue, verticalOffset));
        }
        // The view-point difference goes through ExNo, and ExNo of the origin is subtracted, so
        // for an ExNo of the form A·p + c the constant c cancels and only the scaled difference is
        // left.
        global::zaldaNia.Geometry.PointD delta = control.ExNo(newOffset - control.ViewPoint) - control.ExNo(global::zaldaNia.Geometry.PointD.Origin);
        // The scroll is deferred only when Ixig is set and AnimatedViewportChanges includes the
        // ScrollBar flag; otherwise it runs at once.
        if (control.Ixig != null && (control.AnimatedViewportChanges & zxGs.vV0I.ScrollBar) != 0) {
          // defer the scroll so it can be animated
          control.Vxi0 = delta.X;
          // Only the X part of the delta is kept in Vxi0; ApplyPendingHorizontalScroll, posted at
          // Normal priority, or a later scroll bar event takes it from there.
          control.Dispatcher.BeginInvoke(global::System.Windows.Threading.DispatcherPriority.Normal, new global::System.Action(control.ApplyPendingHorizontalScroll));
          return;
        }
        // The immediate path never animates.
        control.ScrollHorizontally(delta.X, false);
      }
    }

    double CoerceHorizontalOffsetValue(double value) {
      // When OxIY() is true no limits are applied here and the offset is kept as given.
      if (OxIY()) {
        return value;
      }

      // The proposed view keeps the current Y and the viewport size, and changes only X.
      global::zaldaNia.Geometry.RectD newView = new global::zaldaNia.Geometry.RectD(value, ViewPoint.Y, ViewportWidth, ViewportHeight);
      // oxIf.Q06p adjusts the proposed view, and only the X of its result is used, so any vertical
      // change it makes is dropped here.
      global::zaldaNia.Geometry.RectD corrected = oxIf.Q06p(this, newView, false);
      return corrected.X;
    }

    void OnHorizontalScrollBarScroll(object sender, global::System.Windows.Controls.Primitives.ScrollEventArgs e) {
      // Acts only when an offset change left a delta waiting; otherwise the scroll event is
      // ignored.
      if (Vxi0.HasValue) {
        // Animation is used for every scroll event except Last, the event that ends a scroll.
        bool animate = e.ScrollEventType != global::System.Windows.Controls.Primitives.ScrollEventType.Last;
        ScrollHorizontally(Vxi0.Value, animate);
        // Clearing the delta means a posted ApplyPendingHorizontalScroll that runs later finds
        // nothing and does not scroll twice.
        Vxi0 = null;
      }
    }

    void ScrollHorizontally(double delta, bool animate) {
      // lx6O is true only while QVSe runs; the finally block resets it even if QVSe throws.
      try {
        lx6O = true;
        // Only the horizontal amount is passed, with zero vertical movement, marked as a ScrollBar
        // change.
        JxiE.QVSe(delta, 0d, animate, zxGs.vV0I.ScrollBar);
      } finally {
        lx6O = false;
      }
    }

    /// <summary>Executes a deferred horizontal scroll.
    /// </summary>
    void ApplyPendingHorizontalScroll() {
      // Does nothing if a scroll event has already used the delta.
      if (Vxi0.HasValue) {
        // The deferred scroll is applied without animation.
        ScrollHorizontally(Vxi0.Value, false);
        Vxi0 = null;
        // Clearing Ixig makes later horizontal offset changes scroll at once until Ixig is set
        // again.
        Ixig = null;
      }
    }

    /// <summary>
    /// The Visibility of the horizontal scroll bar.
    /// </summary>
    /// <remarks>
    /// The visibility as adjusted by the control to reflect the policy.
    /// </remarks>
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public global::System.Windows.Visibility ComputedHorizontalScrollBarVisibility {
      get {
        // The template binds the horizontal bar's Visibility to this value.
        return (global::System.Windows.Visibility)GetValue(ComputedHorizontalScrollBarVisibilityProperty);
      }
      internal set {
        // Writes through uxiG; the getter reads ComputedHorizontalScrollBarVisibilityProperty.
        SetValue(uxiG, value);
      }
    }

    /// <summary>
    /// The Visibility of the vertical scroll bar.
    /// </summary>
    /// <remarks>
    /// The visibility as adjusted by the control to reflect the policy.
    /// </remarks>
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [zxGs.Fxfb]
    public global::System.Windows.Visibility ComputedVerticalScrollBarVisibility {
      get {
        // The template binds the vertical bar's Visibility to this value.
        return (global::System.Windows.Visibility)GetValue(ComputedVerticalScrollBarVisibilityProperty);
      }
      internal set {
        SetValue(pxiK, value);
      }
    }

    /// <summary>
    /// Gets the minimum HorizontalOffset that the <see cref="CanvasControl"/> allows.
    /// </summary>
    /// <remarks>
    /// This property is used to bind the scroll bar minimum.
    /// </remarks>
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public double MinimumHorizontalOffset {
      get {
        // Returns the cached field Yxij, which only OnMinimumHorizontalOffsetChanged updates; the
        // template binds the bar's Minimum to this value.
        return Yxij;
      }
      internal set {
        // Writing an equal value is skipped, so no callback runs.
        if (Yxij != value) {
          SetValue(wxi8, value);
        }
      }
    }

    static global::System.Object CoerceMinimumHorizontalOffset(global::System.Windows.DependencyObject d, global::System.Object value) {
      // Hands the value to CoerceMinimumHorizontalOffsetValue; other object types pass through
      // unchanged.
      global::zaldaNia.Controls.CanvasControl control = d as global::zaldaNia.Controls.CanvasControl;
      if (control != null) {
        return control.CoerceMinimumHorizontalOffsetValue((double)value);
      }

      return value;
    }

    static void OnMinimumHorizontalOffsetChanged(global::System.Windows.DependencyObject d, global::System.Windows.DependencyPropertyChangedEventArgs e) {
      global::zaldaNia.Controls.CanvasControl control = d as global::zaldaNia.Controls.CanvasControl;
      if (control != null) {
        // Keeps Yxij equal to the stored property value.
        control.Yxij = (double)e.NewValue;
      }
    }

    double CoerceMinimumHorizontalOffsetValue(double newValue) {
      // Returns the value as given, so the minimum is not clamped.
      return newValue;
    }

    /// <summary>
    ///     Gets the maximum HorizontalOffset that the <see cref="CanvasControl"/> allows.
    /// </summary>
    /// <remarks>
    /// This property is used to bind the scroll bar maximum.
    /// </remarks>
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public double MaximumHorizontalOffset {
      get {
        // Returns the cached field Jxia, which only OnMaximumHorizontalOffsetChanged updates; the
        // template binds the bar's Maximum to this value.
        return Jxia;
      }
      internal set {
        // An equal value is not written, so the callback and the bound Maximum stay as they are.
        if (Jxia != value) {
          SetValue(Qxif, value);
        }
      }
    }
    static void OnMaximumHorizontalOffsetChanged(global::System.Windows.DependencyObject d, global::System.Windows.DependencyPropertyChangedEventArgs e) {
      global::zaldaNia.Controls.CanvasControl control = d as global::zaldaNia.Controls.CanvasControl;
      if (control != null) {
        // Keeps Jxia equal to the stored property value.
        control.Jxia = (double)e.NewValue;
      }
    }

    /// <summary>
    /// Gets the height of the viewport.
    /// </summary>
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public double ViewportHeight {
      get {
        // Returns the cached field exid, which only OnViewportHeightChanged updates; the vertical
        // bar's ViewportSize is bound to this value.
        return exid;
      }
      internal set {
        // Writing an equal value is skipped.
        if (exid != value) {
          SetValue(mxiL, value);
        }
      }
    }
    static void OnViewportHeightChanged(global::System.Windows.DependencyObject d, global::System.Windows.DependencyPropertyChangedEventArgs e) {
      global::zaldaNia.Controls.CanvasControl control = d as global::zaldaNia.Controls.CanvasControl;
      if (control != null) {
        // Keeps exid equal to the stored property value.
        control.exid = (double)e.NewValue;
      }
    }

    /// <summary>
    /// Gets the vertical scroll offset of the content
    /// that is currently visible in the <see cref="CanvasControl" />'s viewport.
    /// </summary>
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public double VerticalOffset {
      get {
        return (double)GetValue(VerticalOffsetProperty);
      }
      internal set {
        // Every write goes through CoerceVerticalOffset and then OnVerticalOffsetChanged.
        SetValue(VerticalOffsetProperty, value);
      }
    }
    static global::System.Object CoerceVerticalOffset(global::System.Windows.DependencyObject d, global::System.Object value) {
      // Hands the value to CoerceVerticalOffsetValue; other object types pass through unchanged.
      global::zaldaNia.Controls.CanvasControl control = d as global::zaldaNia.Controls.CanvasControl;
      if (control != null) {
        return control.CoerceVerticalOffsetValue((double)value);
      }

      return value;
    }

    static void OnVerticalOffsetChanged(global::System.Windows.DependencyObject d, global::System.Windows.DependencyPropertyChangedEventArgs e) {
      global::zaldaNia.Controls.CanvasControl control = d as global::zaldaNia.Controls.CanvasControl;
      // Mirrors the horizontal callback and is likewise skipped while Xx6C is set.
      if (control != null && !control.Xx6C) {
        global::zaldaNia.Geometry.PointD newOffset = control.ViewPoint;
        // When OxIY() is false the offset becomes the view point's Y; for ViewPoint (100, 50) and
        // a new offset 80 the target is (100, 80).
        if (!control.OxIY()) {
          newOffset = new global::zaldaNia.Geometry.PointD(control.ViewPoint.X, (double)e.NewValue);
        } else {
          // Otherwise the current horizontal offset comes from rxIj(ViewPoint) and the pair is
          // passed to d.
          double horizontalOffset = control.rxIj(control.ViewPoint).X;
          newOffset = control.d(new global::zaldaNia.Geometry.PointD(horizontalOffset, (double)e.NewValue));
        }
        // Same delta as the horizontal case: ExNo of the difference minus ExNo of the origin.
        global::zaldaNia.Geometry.PointD delta = control.ExNo(newOffset - control.ViewPoint) - control.ExNo(global::zaldaNia.Geometry.PointD.Origin);
        // Deferral needs dxiS to be set and the ScrollBar flag in AnimatedViewportChanges.
        if (control.dxiS != null && (control.AnimatedViewportChanges & zxGs.vV0I.ScrollBar) != 0) {
          // defer the scroll so it can be animated
          control.Jxie = delta.Y;
          control.Dispatcher.BeginInvoke(global::System.Windows.Threading.DispatcherPriority.Normal, new global::System.Action(control.ApplyPendingVerticalScroll));
          return;
        }
        // The immediate path never animates.
        control.ScrollVertically(delta.Y, false);
      }
    }

    double CoerceVerticalOffsetValue(double value) {
      // When OxIY() is true the offset is kept as given.
      if (OxIY()) {
        return value;
      }

      // The proposed view keeps the current X and the viewport size, and changes only Y.
      global::zaldaNia.Geometry.RectD newView = new global::zaldaNia.Geometry.RectD(ViewPoint.X, value, ViewportWidth, ViewportHeight);
      // Only the corrected Y from oxIf.Q06p is used.
      global::zaldaNia.Geometry.RectD corrected = oxIf.Q06p(this, newView, false);
      return corrected.Y;
    }

    void OnVerticalScrollBarScroll(object sender, global::System.Windows.Controls.Primitives.ScrollEventArgs e) {
      // Acts only when a delta is waiting in Jxie.
      if (Jxie.HasValue) {
        // Animation is used for every scroll event except Last.
        bool animate = e.ScrollEventType != global::System.Windows.Controls.Primitives.ScrollEventType.Last;
        ScrollVertically(Jxie.Value, animate);
        // Clearing Jxie stops a posted ApplyPendingVerticalScroll from applying the same delta
        // again.
        Jxie = null;
      }
    }

    void ScrollVertically(double delta, bool animate) {
      // Jx6q is true only while QVSe runs and is reset in finally, even if QVSe throws.
      try {
        Jx6q = true;
        // Passes zero horizontal movement and the vertical amount, marked as a ScrollBar change.
        JxiE.QVSe(0d, delta, animate, zxGs.vV0I.ScrollBar);
      } finally {
        Jx6q = false;
      }
    }

    /// <summary>Executes a deferred vertical scroll.
    /// </summary>
    void ApplyPendingVerticalScroll() {
      // Does nothing if a scroll event has already used the delta.
      if (Jxie.HasValue) {
        ScrollVertically(Jxie.Value, false);
        Jxie = null;
        // Clearing dxiS makes later vertical offset changes scroll at once until dxiS is set
        // again.
        dxiS = null;
      }
    }

    /// <summary>
    /// Gets the minimum VerticalOffset that the <see cref="CanvasControl"/> allows.
    /// </summary>
    /// <remarks>
    /// This property is used to bind the scroll bar minimum.
    /// </remarks>
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public double MinimumVerticalOffset {
      get {
        // Returns the cached field Txiy, which only OnMinimumVerticalOffsetChanged updates.
        return Txiy;
      }
      internal set {
        // Writing an equal value is skipped.
        if (Txiy != value) {
          SetValue(dxiZ, value);
        }
      }
    }

    static global::System.Object CoerceMinimumVerticalOffset(global::System.Windows.DependencyObject d, global::System.Object value) {
      // Hands the value to CoerceMinimumVerticalOffsetValue; other object types pass through
      // unchanged.
      global::zaldaNia.Controls.CanvasControl control = d as global::zaldaNia.Controls.CanvasControl;
      if (control != null) {
        return control.CoerceMinimumVerticalOffsetValue((double)value);
      }

      return value;
    }

    static void OnMinimumVerticalOffsetChanged(global::System.Windows.DependencyObject d, global::System.Windows.DependencyPropertyChangedEventArgs e) {
      global::zaldaNia.Controls.CanvasControl control = d as global::zaldaNia.Controls.CanvasControl;
      if (control != null) {
        // Keeps Txiy equal to the stored property value.
        control.Txiy = (double)e.NewValue;
      }
    }

    double CoerceMinimumVerticalOffsetValue(double value) {
      // Returns the value as given, with no clamping.
      return value;
    }

    /// <summary>
    /// Gets the maximum VerticalOffset that the <see cref="CanvasControl"/> allows.
    /// </summary>
    /// <remarks>
    /// This property is used to bind the scroll bar maximum.
    /// </remarks>
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public double MaximumVerticalOffset {
      get {
        // Returns the cached field dxil, which only OnMaximumVerticalOffsetChanged updates.
        return dxil;
      }
      internal set {
        // Writing an equal value is skipped.
        if (dxil != value) {
          SetValue(dxir, value);
        }
      }
    }
    static global::System.Object CoerceMaximumVerticalOffset(global::System.Windows.DependencyObject d, global::System.Object value) {
      // Hands the value to CoerceMaximumVerticalOffsetValue; other object types pass through
      // unchanged.
      global::zaldaNia.Controls.CanvasControl control = d as global::zaldaNia.Controls.CanvasControl;
      if (control != null) {
        return control.CoerceMaximumVerticalOffsetValue((double)value);
      }

      return value;
    }

    static void OnMaximumVerticalOffsetChanged(global::System.Windows.DependencyObject d, global::System.Windows.DependencyPropertyChangedEventArgs e) {
      global::zaldaNia.Controls.CanvasControl control = d as global::zaldaNia.Controls.CanvasControl;
      if (control != null) {
        // Keeps dxil equal to the stored property value.
        control.dxil = (double)e.NewValue;
      }
    }

    double CoerceMaximumVerticalOffsetValue(double value) {
      // Returns the value as given, with no clamping.
      return value;
    }
    #endregion

    /// <summary>
    /// Gets or sets a value indicating what should happen when the user rotates the mouse wheel.
    /// </summary>
    [global::System.ComponentModel.DefaultValue(global::zaldaNia.Controls.MouseWheelBehaviors.Zoom)]
    public global::zaldaNia.Controls.MouseWheelBehaviors MouseWheelBehavior {
      get {
        // The DefaultValue attribute above only informs designers and serializers; the value read
        // here comes from the property system.
        return (global::zaldaNia.Controls.MouseWheelBehaviors)GetValue(MouseWheelBehaviorProperty);
      }
      set {
        SetValue(MouseWheelBehaviorProperty, value);
      }
    }

    /// <summary>
    /// Specifies an event recognizer that determines whether view centered zooming
    /// should be used.
    /// </summary>
    [global::System.ComponentModel.Category("Behavior")]
    [global::System.ComponentModel.Description("Specifies an even recognizer that determines whether view centered zooming should be used.")]
    [zxGs.Fxfb]
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public global::zxGs.dVfz CenterZoomEventRecognizer {
      get {
        // Stored as a dependency property, so it can be set through styles or bindings like the
        // other behavior settings.
        return (global::zxGs.dVfz)GetValue(CenterZoomEventRecognizerProperty);
      }
      set {
        SetValue(CenterZoomEventRecognizerProperty, value);
      }
    }

    /// <summary>
    /// Specifies an event recognizer that determines whether mouse wheel turns
    /// should perform zooming instead of scrolling.
    /// </summary>
    [zxGs.Fxfb]
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [global::System.ComponentModel.Category("Behavior")]
    [global::System.ComponentModel.Description("Specifies an event recognizer that determines whether mouse wheel turns should perform zooming instead of scrolling.")]
    public global::zxGs.dVfz MouseWheelZoomEventRecognizer {
      get {
        return (global::zxGs.dVfz)GetValue(MouseWheelZoomEventRecognizerProperty);
      }
      set {
        SetValue(MouseWheelZoomEventRecognizerProperty, value);
      }
    }

    /// <summary>
    /// Specifies the policy for the visibility of the vertical scrollbar.
    /// </summary>
    [global::System.ComponentModel.DefaultValue(global::System.Windows.Controls.ScrollBarVisibility.Auto)]
    [global::System.ComponentModel.Category("Appearance")]
    [global::System.ComponentModel.Description("Specifies the policy for the visibility of the vertical scrollbar.")]
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual global::System.Windows.Controls.ScrollBarVisibility VerticalScrollBarPolicy {
      get {
        return (global::System.Windows.Controls.ScrollBarVisibility)GetValue(VerticalScrollBarPolicyProperty);
      }
      set {
        // A change runs OnVerticalScrollBarPolicyChanged, which calls VxUs.
        SetValue(VerticalScrollBarPolicyProperty, value);
      }
    }
    /// <summary>
    /// The direct cast throws InvalidCastException if the object is not a CanvasControl; both
    /// policy callbacks call the same VxUs.
    /// </summary>
    static void OnVerticalScrollBarPolicyChanged(global::System.Windows.DependencyObject d, global::System.Windows.DependencyPropertyChangedEventArgs e) {
      ((global::zaldaNia.Controls.CanvasControl)d).VxUs();
    }
    /// <summary>
    /// Gets or sets the policy for the visibility of the horizontal scrollbar.
    /// </summary>
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [global::System.ComponentModel.Category("Appearance")]
    [global::System.ComponentModel.DefaultValue(global::System.Windows.Controls.ScrollBarVisibility.Auto)]
    [global::System.ComponentModel.Description("Specifies the policy for the visibility of the horizontal scrollbar.")]
    public virtual global::System.Windows.Controls.ScrollBarVisibility HorizontalScrollBarPolicy {
      get {
        return (global::System.Windows.Controls.ScrollBarVisibility)GetValue(HorizontalScrollBarPolicyProperty);
      }
      set {
        // A change runs OnHorizontalScrollBarPolicyChanged, which calls VxUs.
        SetValue(HorizontalScrollBarPolicyProperty, value);
      }
    }
    static void OnHorizontalScrollBarPolicyChanged(global::System.Windows.DependencyObject d, global::System.Windows.DependencyPropertyChangedEventArgs e) {
      ((global::zaldaNia.Controls.CanvasControl)d).VxUs();
    }

    static void OnAnimateScrollCommandsChanged(global::System.Windows.DependencyObject d, global::System.Windows.DependencyPropertyChangedEventArgs e) {
      // The direct cast throws InvalidCastException for any other object type.
      global::zaldaNia.Controls.CanvasControl control = (global::zaldaNia.Controls.CanvasControl)d;
      // True adds both the ScrollCommand and ZoomCommand flags, and false removes both, leaving
      // other flags alone; starting from ScrollBar alone, true gives
      // ScrollBar|ScrollCommand|ZoomCommand and false gives ScrollBar.
      zxGs.vV0I flags = (bool)e.NewValue
        ? control.AnimatedViewportChanges | zxGs.vV0I.ScrollCommand | zxGs.vV0I.ZoomCommand
        : control.AnimatedViewportChanges & ~(zxGs.vV0I.ScrollCommand | zxGs.vV0I.ZoomCommand);
      // AnimatedViewportChanges is written only when the flags actually change.
      if (control.AnimatedViewportChanges != flags) {
        control.AnimatedViewportChanges = flags;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the <see cref="CanvasControl"/>
    /// should animate calls to scroll methods.
    /// </summary>
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [global::System.Obsolete("The AnimatedViewportChanges property should be changed to include or exclude ViewportChanges.ScrollCommand instead.")]
    [global::System.ComponentModel.DefaultValue(true)]
    public bool AnimateScrollCommands {
      get {
        // Returns the stored value of this property; the flags themselves live in
        // AnimatedViewportChanges, which OnAnimateScrollCommandsChanged updates.
        return (bool)GetValue(AnimateScrollCommandsProperty);
      }
      set {
        SetValue(AnimateScrollCommandsProperty, value);
      }
    }

    /// <summary>
    /// Determines whether the given rectangle has only finite coordinates and sizes.
    /// </summary>
    static bool IsValidRect(object value) {
      // The object is unboxed as RectD, so any other type throws InvalidCastException.
      global::zaldaNia.Geometry.RectD rect = (global::zaldaNia.Geometry.RectD)value;
      // Any NaN or infinite value among X, Y, Width and Height makes the rectangle invalid; for
      // example (0, 0, 100, NaN) returns false, while negative sizes are not rejected here.
      if (double.IsNaN(rect.X) ||
          double.IsNaN(rect.Y) ||
          double.IsNaN(rect.Width) ||
          double.IsNaN(rect.Height) ||
          double.IsInfinity(rect.X) ||
          double.IsInfinity(rect.Y) ||
          double.IsInfinity(rect.Width) ||
          double.IsInfinity(rect.Height)) {
        return false;
      }
      return true;
    }

    static void ContentRectPropertyChanged(global::System.Windows.DependencyObject d, global::System.Windows.DependencyPropertyChangedEventArgs e) {
      // The direct cast throws InvalidCastException for any other object type.
      global::zaldaNia.Controls.CanvasControl control = (global::zaldaNia.Controls.CanvasControl)d;
      // kxUT and rxNS run, in that order, before OnContentRectChanged, so ContentRectChanged
      // handlers run only after both have finished.
      control.kxUT();
      control.rxNS();
      control.OnContentRectChanged(e);
    }

    /// <summary>
    /// Gets and sets a rectangle in world coordinates that specifies the content size
    /// of the scrollable area.
    /// </summary>
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [global::System.ComponentModel.Category("Appearance")]
    [global::System.ComponentModel.DefaultValue(typeof(global::zaldaNia.Geometry.RectD), "0,0,100,100")]
    [global::System.ComponentModel.Description("Specifies the content region in world coordinates.")]
    public global::zaldaNia.Geometry.RectD ContentRect {
      get {
        // The DefaultValue string "0,0,100,100" only informs designers and serializers; the value
        // read here comes from the property system.
        return (global::zaldaNia.Geometry.RectD)GetValue(ContentRectProperty);
      }
      set {
        SetValue(ContentRectProperty, value);
      }
    }

    /// <summary>
    /// Event is fired when <see cref="ContentRect" /> changed.
    /// </summary>
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public event global::System.Windows.DependencyPropertyChangedEventHandler ContentRectChanged;

    /// <summary>
    /// Called when the <see cref="ContentRect"/> property changed.
    /// </summary>
    protected virtual void OnContentRectChanged([zxGs.Fxfb] global::System.Windows.DependencyPropertyChangedEventArgs eventArgs) {
      // The handler is copied to a local first, so one removed between the null check and the call
      // cannot cause a null invocation.
      global::System.Windows.DependencyPropertyChangedEventHandler contentRectChanged = this.ContentRectChanged;
      if (contentRectChanged != null) {
        contentRectChanged(this, eventArgs);
      }
    }
    /// <summary>
    /// Unlike a content rect change, a margins change only raises ContentMarginsChanged and runs no
    /// internal updates.
    /// </summary>
    static void ContentMarginsPropertyChanged(global::System.Windows.DependencyObject d, global::System.Windows.DependencyPropertyChangedEventArgs e) {
      ((global::zaldaNia.Controls.CanvasControl)d).OnContentMarginsChanged(e);
    }
    /// <summary>
    /// Gets or sets the margins to leave around the content when the viewport is changed via commands.
    /// </summary>
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [global::System.ComponentModel.Category("Appearance")]
    [global::System.ComponentModel.DefaultValue(typeof(global::zaldaNia.Geometry.InsetsD), "10")]
    [global::System.ComponentModel.Description("Specifies margins to leave around the content when the viewport is changed via commands.")]
    public global::zaldaNia.Geometry.InsetsD ContentMargins {
      get {
        // The DefaultValue string "10" only informs designers and serializers; the value read here
        // comes from the property system.
        return (global::zaldaNia.Geometry.InsetsD)GetValue(ContentMarginsProperty);
      }
      set {
        SetValue(ContentMarginsProperty, value);
      }
    }

    /// <summary>
    /// Event is fired when <see cref="ContentMargins" /> changed.
    /// </summary>
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public event global::System.Windows.DependencyPropertyChangedEventHandler ContentMarginsChanged;

    /// <summary>
    /// Called when the <see cref="ContentMargins"/> property changed.
    /// </summary>
    protected virtual void OnContentMarginsChanged([zxGs.Fxfb] global::System.Windows.DependencyPropertyChangedEventArgs eventArgs) {
      // Copied to a local before the null check, like ContentRectChanged.
      global::System.Windows.DependencyPropertyChangedEventHandler contentMarginsChanged = this.ContentMarginsChanged;
      if (contentMarginsChanged != null) {
        contentMarginsChanged(this, eventArgs);
      }
    }

    /// <summary>
    /// Event is raised when the mouse exits the <see cref="CanvasControl"/> area.
    /// </summary>
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public event global::System.EventHandler<global::zxGs.I3LX> Mouse2DExited;
  }
}
