using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using zaldaNia.Annotations;
using zaldaNia.Geometry;
using Point = System.Windows.Point;

namespace zaldaNia.Controls
{
  public partial class CanvasControl
  {
    // MelbeTra disable UnusedMember.Global

    /// <summary>
    /// Creates the group for the highlights, which lies above the selection group.
    /// </summary>
    protected virtual CanvasCollection CreateHighlightGroup()
    {
      var result = RootGroup.AddGroup();
      // Reading SelectionGroup may create it here as a side effect, before this group is
      // positioned.
      result.Above(SelectionGroup);
      return result;
    }

    /// <summary>
    /// Creates the group for the focus indicator, which lies below the highlight group.
    /// </summary>
    protected virtual CanvasCollection CreateFocusGroup()
    {
      var result = RootGroup.AddGroup();
      // Reading HighlightGroup here forces it, and the groups it depends on, to exist before the
      // focus group is placed.
      result.Below(HighlightGroup);
      return result;
    }

    /// <summary>
    /// Gets or sets the group that holds the selection indicators.
    /// </summary>
    /// <remarks>
    /// If no group has been set, it is created on first access.
    /// </remarks>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public CanvasCollection SelectionGroup
    {
      get
      {
        // The group is created lazily. Its position, set relative to ContentGroup, is fixed at the
        // moment of first access.
        if (selectionGroup == null)
        {
          // The assignment inside the argument list runs before the change handler is called, so
          // handlers already see the new group. The old value passed here is always null, because
          // this branch runs only on first creation.
          OnSelectionGroupChanged(null, selectionGroup = CreateSelectionGroup());
        }

        return selectionGroup;
      }

      set
      {
        // Reference comparison keeps the change event from firing when the same group is set
        // again.
        if (selectionGroup != value)
        {
          // The old value is read before the assignment in the second argument, so the handler
          // gets both the previous group and the new one.
          OnSelectionGroupChanged(selectionGroup, selectionGroup = value);
        }
      }
    }

    /// <summary>
    /// Raised when the value of the <see cref="SelectionGroup" /> property changes.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public event PropertyChangedEventHandler? SelectionGroupChanged;

    /// <summary>
    /// Called whenever the <see cref="SelectionGroup" /> property changes.
    /// </summary>
    protected virtual void OnSelectionGroupChanged([CanBeNull] CanvasCollection oldSelectionGroup,
      [NotNull] CanvasCollection newSelectionGroup)
    {
      SelectionGroupChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectionGroup)));
    }

    /// <summary>
    /// Creates the group for the selection indicators, which lies above the content group.
    /// </summary>
    protected virtual CanvasCollection CreateSelectionGroup()
    {
      var result = RootGroup.AddGroup();
      result.Above(ContentGroup);
      return result;
    }

    /// <summary>
    /// Gets or sets the group that holds the visuals of the input modes.
    /// </summary>
    /// <remarks>
    /// If no group has been set, it is created on first access.
    /// </remarks>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public CanvasCollection InputModeGroup
    {
      get
      {
        if (inputModeGroup == null)
        {
          // Creating this group reads HighlightGroup, so first access can also create the
          // highlight group and, through it, the selection group.
          OnInputModeGroupChanged(null, inputModeGroup = CreateInputModeGroup());
        }

        return inputModeGroup;
      }

      set
      {
        if (inputModeGroup != value)
        {
          OnInputModeGroupChanged(inputModeGroup, inputModeGroup = value);
        }
      }
    }

    /// <summary>
    /// Raised when the value of the <see cref="InputModeGroup" /> property changes.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public event PropertyChangedEventHandler? InputModeGroupChanged;

    /// <summary>
    /// Called whenever the <see cref="InputModeGroup" /> property changes.
    /// </summary>
    protected virtual void OnInputModeGroupChanged([CanBeNull] CanvasCollection oldInputModeGroup,
      [NotNull] CanvasCollection newInputModeGroup)
    {
      InputModeGroupChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(InputModeGroup)));
    }

    /// <summary>
    /// Creates the group for the input modes, which lies above the highlight group.
    /// </summary>
    protected virtual CanvasCollection CreateInputModeGroup()
    {
      var result = RootGroup.AddGroup();
      // The stack is built relative to existing groups. The input mode group ends up above the
      // highlight group, which is above the selection group, which is above content. The focus
      // group sits just below the highlight group.
      result.Above(HighlightGroup);
      return result;
    }

    /// <summary>
    /// Gets or sets the group that holds the background visuals.
    /// </summary>
    /// <remarks>
    /// If no group has been set, it is created on first access.
    /// </remarks>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public CanvasCollection BackgroundGroup
    {
      get
      {
        if (backgroundGroup == null)
        {
          OnBackgroundGroupChanged(null, backgroundGroup = CreateBackgroundGroup());
        }

        return backgroundGroup;
      }

      set
      {
        if (backgroundGroup != value)
        {
          OnBackgroundGroupChanged(backgroundGroup, backgroundGroup = value);
        }
      }
    }

    /// <summary>
    /// Raised when the value of the <see cref="BackgroundGroup" /> property changes.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public event PropertyChangedEventHandler? BackgroundGroupChanged;

    /// <summary>
    /// Called whenever the <see cref="BackgroundGroup" /> property changes.
    /// </summary>
    protected virtual void OnBackgroundGroupChanged(
      CanvasCollection? oldBackgroundGroup,
      [NotNull] CanvasCollection newBackgroundGroup)
    {
      BackgroundGroupChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(BackgroundGroup)));
    }

    /// <summary>
    /// Creates the group for the background images, which lies below all other groups in this control.
    /// </summary>
    protected virtual CanvasCollection CreateBackgroundGroup()
    {
      var result = RootGroup.AddGroup();
      // ToBack is relative to all groups present at the moment of creation. A group added later
      // with ToBack could end up below this one.
      result.ToBack();
      return result;
    }

    private static bool IsValidDragTime(object value)
    {
      // Zero is allowed, which disables the time threshold. Negative spans and values of other
      // types fail validation.
      return value is TimeSpan time && time.TotalMilliseconds >= 0;
    }

    private static void OnDragTimePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ((CanvasControl) d).OnDragTimeChanged(e);
    }

    /// <summary>
    /// Gets or sets the time during which mouse movements are not considered a drag.
    /// </summary>
    [DefaultValue(typeof(TimeSpan), "00:00:00.3000000")]
    [Description("Specifies the time in milliseconds during which mouse movements are not considered a drag.")]
    [Category("Behavior")]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public TimeSpan DragTime
    {
      get => (TimeSpan) GetValue(DragTimeProperty);
      set => SetValue(DragTimeProperty, value);
    }

    private static bool IsValidDoubleClickTime(object value)
    {
      // Zero is accepted here as well, and negative spans are rejected.
      return value is TimeSpan time && time.TotalMilliseconds >= 0;
    }

    /// <summary>
    /// Gets or sets the time during which mouse clicks are considered multi-clicks.
    /// </summary>
    [Category("Behavior")]
    [Description("Specifies the time during which mouse clicks are considered multi-clicks.")]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public TimeSpan DoubleClickTime
    {
      get => (TimeSpan) GetValue(DoubleClickTimeProperty);
      set => SetValue(DoubleClickTimeProperty, value);
    }

    private static bool IsValidDoubleTapTime(object value)
    {
      // The same rule applies: non-negative TimeSpan values only.
      return value is TimeSpan time && time.TotalMilliseconds >= 0;
    }

    /// <summary>
    /// Gets or sets the time during which touch taps are considered multi-taps.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [Category("Behavior")]
    [Description("Specifies the time during which touch taps are considered multi-taps.")]
    public TimeSpan DoubleTapTime
    {
      get => (TimeSpan) GetValue(DoubleTapTimeProperty);
      set => SetValue(DoubleTapTimeProperty, value);
    }

    private static bool IsValidLongPressTime(object value)
    {
      // The same rule applies: non-negative TimeSpan values only.
      return value is TimeSpan time && time.TotalMilliseconds >= 0;
    }

    private static void OnLongPressTimePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ((CanvasControl) d).OnLongPressTimeChanged(e);
    }

    /// <summary>
    /// Gets or sets the time after which a touch press is considered a long press.
    /// </summary>
    [DefaultValue(typeof(TimeSpan), "00:00:00.2500000")]
    [Category("Behavior")]
    [Description("Specifies the time in milliseconds during which touch movements are not considered a long touch.")]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public TimeSpan LongPressTime
    {
      get => (TimeSpan) GetValue(LongPressTimeProperty);
      set => SetValue(LongPressTimeProperty, value);
    }

    private static void OnDragSizePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ((CanvasControl) d).OnDragSizeChanged(e);
    }

    /// <summary>
    /// Gets or sets the size of the area in which mouse movements are not considered a drag.
    /// </summary>
    [DefaultValue(typeof(SizeD), "5,5")]
    [Description("Specifies the size of the area in which mouse movements are not considered a drag.")]
    [Category("Behavior")]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public SizeD DragSize
    {
      get => (SizeD) GetValue(DragSizeProperty);
      set => SetValue(DragSizeProperty, value);
    }

    private static void OnDragSizeTouchPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ((CanvasControl) d).OnDragSizeTouchChanged(e);
    }

    /// <summary>
    /// Gets or sets the size of the area in which touch movements are not considered a drag.
    /// </summary>
    [DefaultValue(typeof(SizeD), "20,20")]
    [Description("Specifies the size of the area in which touch movements are not considered a drag.")]
    [Category("Behavior")]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public SizeD DragSizeTouch
    {
      get => (SizeD) GetValue(DragSizeTouchProperty);
      set => SetValue(DragSizeTouchProperty, value);
    }

    /// <summary>
    /// Gets or sets the size of the area in which mouse double clicks are considered double clicks.
    /// </summary>
    [DefaultValue(typeof(SizeD), "10,10")]
    [Description(
      "Specifies the size of the area in which mouse double clicks are considered double clicks rather than multiple single clicks.")]
    [Category("Behavior")]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public SizeD DoubleClickSize
    {
      get => (SizeD) GetValue(DoubleClickSizeProperty);
      set => SetValue(DoubleClickSizeProperty, value);
    }

    /// <summary>
    /// Gets or sets the size of the area in which touch double taps are considered double taps.
    /// </summary>
    [DefaultValue(typeof(SizeD), "20,20")]
    [Description(
      "Specifies the size of the area in which touch double taps are considered double taps rather than multiple single taps.")]
    [Category("Behavior")]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public SizeD DoubleTapSize
    {
      get => (SizeD) GetValue(DoubleTapSizeProperty);
      set => SetValue(DoubleTapSizeProperty, value);
    }

    /// <summary>
    /// Called when the <see cref="DragSize"/> property changes.
    /// </summary>
    /// <param name="args">The event arguments.</param>
    protected virtual void OnDragSizeChanged(DependencyPropertyChangedEventArgs args)
    {
    }

    /// <summary>
    /// Called when the <see cref="DragSizeTouch"/> property changes.
    /// </summary>
    /// <param name="args">The event arguments.</param>
    protected virtual void OnDragSizeTouchChanged(DependencyPropertyChangedEventArgs args)
    {
    }

    /// <summary>
    /// Called when the <see cref="DragTime"/> property changes.
    /// </summary>
    /// <param name="args">The event arguments.</param>
    protected virtual void OnDragTimeChanged(DependencyPropertyChangedEventArgs args)
    {
    }

    /// <summary>
    /// Called when the <see cref="LongPressTime"/> property changes.
    /// </summary>
    /// <param name="args">The event arguments.</param>
    protected virtual void OnLongPressTimeChanged(DependencyPropertyChangedEventArgs args)
    {
    }

    private static bool IsValidMouseWheelZoomFactor(object value)
    {
      // The factor must be strictly positive. Zero would collapse the zoom and a negative factor
      // would invert it. For example, 1.2 zooms 20% per wheel step in one direction.
      return value is double factor && factor > 0;
    }

    /// <summary>
    /// Gets or sets the factor by which the zoom level changes when the mouse wheel is turned.
    /// </summary>
    [DefaultValue(1.2)]
    [Description("Specifies the factor by which the zoom level changes when the mouse wheel is turned")]
    [Category("Behavior")]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public double MouseWheelZoomFactor
    {
      get => (double) GetValue(MouseWheelZoomFactorProperty);
      set => SetValue(MouseWheelZoomFactorProperty, value);
    }

    /// <summary>
    /// Raises the <see cref="MouseWheelZoomFactorChanged"/> event.
    /// </summary>
    /// <param name="args">The event arguments.</param>
    protected virtual void OnMouseWheelZoomFactorChanged(DependencyPropertyChangedEventArgs args)
    {
      MouseWheelZoomFactorChanged?.Invoke(this, args);
    }

#pragma warning disable VSSpell001
    /// <summary>
    /// Raised when the value of the <see cref="MouseWheelZoomFactor"/> property changes.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public event DependencyPropertyChangedEventHandler? MouseWheelZoomFactorChanged;
#pragma warning restore VSSpell001

    private static bool IsValidMouseWheelScrollFactor(object value)
    {
      // The factor must be strictly positive. Zero would stop wheel scrolling altogether.
      return value is double factor && factor > 0;
    }

    /// <summary>
    /// Gets or sets a factor which controls how fast the graph is scrolled when the mouse wheel is turned.
    /// </summary>
    [DefaultValue(5.0)]
    [Description("Specifies a factor which controls how fast the graph is scrolled when the mouse wheel is turned")]
    [Category("Behavior")]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public double MouseWheelScrollFactor
    {
      get => (double) GetValue(MouseWheelScrollFactorProperty);
      set => SetValue(MouseWheelScrollFactorProperty, value);
    }

    /// <summary>
    /// Raises the <see cref="MouseWheelScrollFactorChanged"/> event.
    /// </summary>
    /// <param name="args">The event arguments.</param>
    protected virtual void OnMouseWheelScrollFactorChanged(DependencyPropertyChangedEventArgs args)
    {
      MouseWheelScrollFactorChanged?.Invoke(this, args);
    }

#pragma warning disable VSSpell001
    /// <summary>
    /// Raised when the value of the <see cref="MouseWheelScrollFactor"/> property changes.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public event DependencyPropertyChangedEventHandler? MouseWheelScrollFactorChanged;
#pragma warning restore VSSpell001

    private static void OnAutoDragInsetsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ((CanvasControl) d).OnAutoDragInsetsChanged(e);
    }

    /// <summary>
    /// Gets or sets the insets inside the control's bounds inside which auto dragging will start.
    /// </summary>
    [DefaultValue(typeof(InsetsD), "10")]
    [Description("Specifies the insets inside the control's bounds inside which auto dragging will start.")]
    [Category("Behavior")]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public InsetsD AutoDragInsets
    {
      get => (InsetsD) GetValue(AutoDragInsetsProperty);
      set => SetValue(AutoDragInsetsProperty, value);
    }

    /// <summary>
    /// Raised when the value of the <see cref="AutoDragInsets"/> property changes.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public event DependencyPropertyChangedEventHandler? AutoDragInsetsChanged;

    /// <summary>
    /// Raises the <see cref="AutoDragInsetsChanged"/> event.
    /// </summary>
    /// <param name="args">The event arguments.</param>
    protected virtual void OnAutoDragInsetsChanged(DependencyPropertyChangedEventArgs args)
    {
      AutoDragInsetsChanged?.Invoke(this, args);
    }

    protected internal virtual void RaiseInvalidateKey()
    {
      // The flag guards against reentrancy, in case the key action ends up calling
      // RaiseInvalidateKey again. Nothing happens until an input mode context exists.
      if (inputModeContext != null && !inRaiseInvalidateKeyAction)
      {
        // A null modifier argument is passed, so the key action gets no explicit modifier state.
        inRaiseInvalidateKeyAction = true;
        try
        {
          inputModeContext.ExecuteKeyAction(default(ModifierKeys?));
        }
        finally
        {
          inRaiseInvalidateKeyAction = false;
        }
      }
    }

    /// <summary>
    /// Converts from view coordinates to world coordinates.
    /// </summary>
    /// <param name="p">The point in view coordinates.</param>
    /// <returns>The point in world coordinates.</returns>
    public PointD ToWorldCoordinates(PointD p)
    {
      return IntermediateToWorldCoordinates(ViewToIntermediateCoordinates(p));
    }

    /// <summary>
    /// Converts from world coordinates to intermediate coordinates, using the current zoom and view point.
    /// </summary>
    /// <param name="p">The point in world coordinates.</param>
    /// <returns>The point in intermediate coordinates.</returns>
    public PointD WorldToIntermediateCoordinates(PointD p)
    {
      var zoom = Zoom;
      var viewPoint = ViewPoint;
      // Worked example: with view point (100, 50) and zoom 2, the world point (110, 60) maps to
      // intermediate (20, 20).
      return new PointD((p.X - viewPoint.X) * zoom,
        (p.Y - viewPoint.Y) * zoom);
    }

    /// <summary>
    /// Converts from intermediate coordinates to world coordinates, using the current zoom and view point.
    /// </summary>
    /// <param name="p">The point in intermediate coordinates.</param>
    /// <returns>The point in world coordinates.</returns>
    public PointD IntermediateToWorldCoordinates(PointD p)
    {
      var zoom = Zoom;
      var viewPoint = ViewPoint;
      // This is the inverse of the mapping above. Zoom must not be zero, or the result becomes
      // infinite or NaN.
      return new PointD((p.X / zoom) + viewPoint.X,
        (p.Y / zoom) + viewPoint.Y);
    }

    /// <summary>
    /// Converts from intermediate coordinates to world coordinates.
    /// </summary>
    /// <param name="p">The point in intermediate coordinates.</param>
    /// <param name="currentViewPoint">The view point to use instead of the current one.</param>
    /// <param name="currentZoom">The zoom to use instead of the current one.</param>
    /// <returns>The point in world coordinates.</returns>
    internal PointD IntermediateToWorldCoordinates(PointD p, PointD? currentViewPoint = null, double? currentZoom = null)
    {
      // A zoom or view point that is passed in overrides the current one, so points can be
      // converted for a viewport that is not yet applied, such as during an animation.
      var zoom = currentZoom ?? Zoom;
      var viewPoint = currentViewPoint ?? ViewPoint;
      return new PointD((p.X / zoom) + viewPoint.X,
        (p.Y / zoom) + viewPoint.Y);
    }

    /// <summary>
    /// Converts from view coordinates to world coordinates.
    /// </summary>
    /// <param name="p">The point in view coordinates.</param>
    /// <param name="currentViewPoint">The view point to use instead of the current one.</param>
    /// <param name="currentZoom">The zoom to use instead of the current one.</param>
    /// <returns>The point in world coordinates.</returns>
    internal PointD ToWorldCoordinates(PointD p, PointD? currentViewPoint = null, double? currentZoom = null)
    {
      return IntermediateToWorldCoordinates(ViewToIntermediateCoordinates(p), currentViewPoint, currentZoom);
    }

    /// <summary>
    /// Converts from world coordinates to intermediate coordinates.
    /// </summary>
    /// <param name="p">The point in world coordinates.</param>
    /// <param name="currentViewPoint">The view point to use instead of the current one.</param>
    /// <param name="currentZoom">The zoom to use instead of the current one.</param>
    /// <returns>The point in intermediate coordinates.</returns>
    internal PointD WorldToIntermediateCoordinates(PointD p, PointD? currentViewPoint = null, double? currentZoom = null)
    {
      var zoom = currentZoom ?? Zoom;
      var viewPoint = currentViewPoint ?? ViewPoint;
      return new PointD((p.X - viewPoint.X) * zoom,
        (p.Y - viewPoint.Y) * zoom);
    }

    /// <summary>
    /// Converts from world coordinates to view coordinates.
    /// </summary>
    /// <param name="p">The point in world coordinates.</param>
    /// <param name="currentViewPoint">The view point to use instead of the current one.</param>
    /// <param name="currentZoom">The zoom to use instead of the current one.</param>
    /// <returns>The point in view coordinates.</returns>
    internal PointD ToViewCoordinates(PointD p, PointD? currentViewPoint = null, double? currentZoom = null)
    {
      return IntermediateToViewCoordinates(WorldToIntermediateCoordinates(p, currentViewPoint, currentZoom));
    }

    /// <summary>
    /// Applies the <see cref="Projection"/> to convert intermediate coordinates to view coordinates.
    /// </summary>
    /// <param name="p">The point in intermediate coordinates.</param>
    /// <returns>The point in view coordinates.</returns>
    public PointD IntermediateToViewCoordinates(PointD p)
    {
      // Intermediate coordinates still need the projection before they become view pixels. With an
      // identity projection the two are the same.
      return (PointD) Projection.Transform((Point) p);
    }

    /// <summary>
    /// Applies the inverse <see cref="Projection"/> to convert view coordinates to intermediate coordinates.
    /// </summary>
    /// <param name="p">The point in view coordinates.</param>
    /// <returns>The point in intermediate coordinates.</returns>
    public PointD ViewToIntermediateCoordinates(PointD p)
    {
      // This relies on Projection being invertible. A singular projection gives no usable inverse.
      return (PointD) Projection.Inverse.Transform((Point) p);
    }

    /// <summary>
    /// Converts from world coordinates to view coordinates.
    /// </summary>
    /// <param name="p">The point in world coordinates.</param>
    /// <returns>The point in view coordinates.</returns>
    public PointD ToViewCoordinates(PointD p)
    {
      return IntermediateToViewCoordinates(WorldToIntermediateCoordinates(p));
    }

    // MelbeTra disable EventExceptionNotDocumented

    /// <summary>
    /// Creates the visual for exporting the content with the given render context.
    /// </summary>
    public virtual Visual RenderVisual(RenderContext context)
    {
      var e = new PrepareRenderContextEventArgs(PrepareRenderContextEvent, this, context);
      // Handlers of the prepare event may replace or change the context, so the visual is built
      // from e.Context rather than the original argument.
      OnExportRendering(e);
      return VisualTree.CreateVisual(e.Context);
    }

    /// <summary>
    /// Exports the content to an XPS file.
    /// </summary>
    /// <remarks>
    /// If the XPS package already exists, it is overwritten.
    /// </remarks>
    /// <param name="xpsFile">The path to the xps file.</param>
    /// <exception cref="ArgumentException">if the <paramref name="xpsFile" /> references a directory.</exception>
    /// <exception cref="PathTooLongException">if the <paramref name="xpsFile" /> is too long.</exception>
    /// <exception cref="DirectoryNotFoundException">if the directory containing the <paramref name="xpsFile" /> does not exist.</exception>
    /// <exception cref="NotSupportedException">if the path is in an invalid format.</exception>
    /// <exception cref="ArgumentNullException">The <paramref name="xpsFile" /> is <see langword="null" />.</exception>
    [SecurityCritical]
    public virtual void ExportToXps(string xpsFile)
    {
      // The stream is disposed even when the export throws, but a partly written file stays on
      // disk.
      using var fs = File.Create(xpsFile);
      ExportToXps(fs);
    }

    /// <summary>
    /// Exports the given area to an XPS file.
    /// </summary>
    /// <remarks>
    /// If the XPS package file already exists, it is overwritten.
    /// </remarks>
    /// <param name="xpsFile">The path to the xps file.</param>
    /// <param name="contentRect">The area to export.</param>
    /// <exception cref="ArgumentException">if the <paramref name="xpsFile" /> references a directory.</exception>
    /// <exception cref="PathTooLongException">if the <paramref name="xpsFile" /> is too long.</exception>
    /// <exception cref="DirectoryNotFoundException">if the directory containing the <paramref name="xpsFile" /> does not exist.</exception>
    /// <exception cref="NotSupportedException">if the path is in an invalid format.</exception>
    /// <exception cref="ArgumentNullException">The <paramref name="xpsFile" /> is <see langword="null" />.</exception>
    [SecurityCritical]
    public virtual void ExportToXps(string xpsFile, RectD contentRect)
    {
      using var fs = File.Create(xpsFile);
      ExportToXps(fs, contentRect);
    }

    /// <summary>
    /// Exports the content to XPS.
    /// </summary>
    /// <remarks>
    /// The stream must be valid. The content bounds are exported into the xps file.
    /// </remarks>
    /// <param name="stream">The stream to write to xps content into.</param>
    [SecurityCritical]
    public virtual void ExportToXps(Stream stream)
    {
      // When ContentRect is still the default, the exported area comes from the actual item
      // bounds, so the export is not clipped to a placeholder rectangle.
      var exporter = IsDefaultContentRect()
        ? new ContentBoundsVisual(CalcNodesEdgesBoundsInWorld(), 1.0)
        : new ContentBoundsVisual(ContentRect, 1.0);
      exporter.Projection = Projection;

      var xpsExporter = new XpsExporter(exporter);
      xpsExporter.Export(this, stream);
    }

    private IEnumerable<PointD> CalcNodesEdgesBoundsInWorld()
    {
      // The content rect is taken without margins and with the second argument false. Its corners
      // are then mapped back through the inverse projection, so the exporter receives a
      // world-space quadrilateral rather than an axis-aligned rectangle.
      var rect = GetContentRect(new InsetsD(), false);
      // The cast assumes the inverse projection is an AffineTransform2D. Any other inverse type
      // throws InvalidCastException here.
      var inverse = (AffineTransform2D) Projection.Inverse!;
      // return corners clockwise starting at top left
      return new[]
      {
        inverse.Transform(rect.TopLeft),
        inverse.Transform(rect.TopRight),
        inverse.Transform(rect.BottomRight),
        inverse.Transform(rect.BottomLeft)
      };
    }

    /// <summary>
    /// Exports the given area to XPS.
    /// </summary>
    /// <param name="stream">The stream to write to xps content into.</param>
    /// <param name="contentRect">The area to export.</param>
    [SecurityCritical]
    public virtual void ExportToXps(Stream stream, RectD contentRect)
    {
      var exporter = new ContentBoundsVisual(contentRect, 1.0)
      {
        Projection = Projection
      };

      var xpsExporter = new XpsExporter(exporter);
      xpsExporter.Export(this, stream);
    }

    /// <summary>
    /// Exports the content to a raster image file.
    /// </summary>
    /// <remarks>
    /// If the file already exists, it is overwritten.
    /// </remarks>
    /// <param name="file">The path to the image file.</param>
    /// <param name="format">The MIME type of the image, for example image/png.</param>
    /// <exception cref="ArgumentException">if the <paramref name="file" /> references a directory.</exception>
    /// <exception cref="PathTooLongException">if the <paramref name="file" /> is too long.</exception>
    /// <exception cref="DirectoryNotFoundException">if the directory containing the <paramref name="file" /> does not exist.</exception>
    /// <exception cref="NotSupportedException">if the path is in an invalid format.</exception>
    /// <exception cref="ArgumentNullException">If the <paramref name="file" /> is <see langword="null" />.</exception>
    [SecurityCritical]
    public virtual void ExportToRaster(
      string file,
      string format)
    {
      // FileMode.Create truncates an existing file. If the export fails, the file may be left
      // partly written.
      using var fs = new FileStream(file, FileMode.Create, FileAccess.Write);

      // When this is true, the bounds come from the corners mapped through the projection, as in
      // the XPS export, instead of from ContentRect.
      var changeProjection = IsDefaultContentRect();
      var exporter = changeProjection
        ? new ContentBoundsVisual(CalcNodesEdgesBoundsInWorld(), 1.0)
        : new ContentBoundsVisual(ContentRect, 1.0);
      exporter.Projection = Projection;
      TheRaster(exporter, fs, format);
    }

    /// <summary>
    /// Exports the given area to a raster image.
    /// </summary>
    /// <param name="stream">The stream to write the image into.</param>
    /// <param name="format">The MIME type of the image, for example image/png.</param>
    /// <param name="contentRect">The area to export.</param>
    [SecurityCritical]
    public virtual void ExportToRaster(
      Stream stream,
      string format,
      RectD contentRect)
    {
      var exporter = new ContentBoundsVisual(contentRect, 1.0)
      {
        Projection = Projection
      };
      TheRaster(exporter, stream, format);
    }

    [SecurityCritical]
    private void TheRaster(ContentBoundsVisual exporter, Stream stream, string format)
    {
      var rasterExporter = new RasterExporter(exporter);
      rasterExporter.ImageType = format;
      // A transparent control background counts as no background. Only an opaque brush is copied
      // into the export.
      if (Background != null && Background != Brushes.Transparent)
      {
        rasterExporter.Background = Background;
      }
      else if(rasterExporter.ImageType is not "image/gif" and not "image/png")
      {
        // set output background to white
        rasterExporter.Background = Brushes.White;
      }
      // The background must be set before Export runs, because Export renders the image.
      rasterExporter.Export(this, stream);
    }

    // MelbeTra restore EventExceptionNotDocumented

    /// <summary>
    /// Returns the first canvas object that is hit at the given location.
    /// </summary>
    /// <param name="location">The location to test.</param>
    /// <returns>The canvas object that is hit, or <see langword="null"/>.</returns>
    public ICanvasObject? GetCanvasObject(PointD location)
    {
      // The result is the first object in hit-test order, which comes from VisualTree.HitTest. It
      // is null when nothing is hit.
      return GetCanvasObjects(location).FirstOrDefault();
    }

    /// <summary>
    /// Returns all canvas objects that are hit at the given location.
    /// </summary>
    /// <param name="location">The location to test.</param>
    /// <returns>The canvas objects that are hit.</returns>
    public IEnumerable<ICanvasObject> GetCanvasObjects(PointD location)
    {
      // The search always starts at RootGroup, so objects from every layer, including background
      // and input mode visuals, can be returned.
      return VisualTree.HitTest(location, InputModeContext, RootGroup, null);
    }

    /// <summary>
    /// Compares two canvas objects by their rendering order.
    /// </summary>
    public int CompareCanvasObjects(ICanvasObject canvasObject1, ICanvasObject canvasObject2)
    {
      return CanvasObjectComparison.Compare(canvasObject1, canvasObject2);
    }

    /// <summary>
    /// Computes the union of the bounds of all canvas objects in the group and sets the <see cref="ContentRect" /> to it.
    /// </summary>
    /// <param name="margins">The optional margins to apply to the <see cref="ContentRect" />.</param>
    /// <param name="group">The optional group to update the content rect from.</param>
    public virtual void UpdateContentRect(InsetsD margins = default, CanvasCollection? group = null)
    {
      group ??= RootGroup;
      RectD newRect = CalculateContentRect(group);
      // NaN in the position or area means the bounds union went wrong, so the method throws
      // instead of storing a rectangle that would break fitting and scrolling later.
      if (double.IsNaN(newRect.X) || double.IsNaN(newRect.Y) || double.IsNaN(newRect.Area))
      {
        throw new InvalidOperationException("The calculated ContentRect is invalid.");
      }

      // Only a finite or empty result replaces ContentRect. A result with infinite extent leaves
      // the previous ContentRect unchanged, and no exception is thrown.
      if (newRect.IsFinite() || newRect.IsEmptyRect())
      {
        // This check must run before ContentRect is assigned below, because the assignment changes
        // what IsDefaultContentRect sees.
        if (IsDefaultContentRect())
        {
          // If ContentRect is still the default, the view is fitted to the unioned content before
          // the new rectangle replaces the default.
          FitUnionedContentRect();
        }

        // The margins are added after the union, so they widen the stored rectangle but play no
        // part in the default check above.
        ContentRect = newRect + margins;
      }
    }

    internal RectD CalculateContentRect(CanvasCollection group)
    {
      // Starting from RectD.Empty means a group with no objects, or only unbounded ones, gives an
      // empty rectangle. UpdateContentRect still accepts that result.
      RectD result = RectD.Empty;

      foreach (var canvasObject in GetCanvasObjects(group))
      {
        RectD rect = GetFinalBounds(canvasObject);
        // Objects with non-finite bounds are skipped, so one unbounded visual cannot make the
        // whole union infinite.
        if (rect.IsFinite())
        {
          result += rect;
        }
      }

      return result;
    }

    /// <summary>
    /// Animates the zoom and scroll at the same time to view the content.
    /// </summary>
    /// <param name="animated">Indicates whether the panning should be animated or not.</param>
    public virtual Task FitContent(bool animated = false)
    {
      // The fit uses the stored ContentRect. Call UpdateContentRect first if the content has
      // changed since it was last computed.
      return AnimateViewport(ContentRect, FitRectangle, animated);
    }

    // MelbeTra restore UnusedMember.Global
  }
}
