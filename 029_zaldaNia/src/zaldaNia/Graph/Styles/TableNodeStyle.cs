using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using zaldaNia.Controls;
using zaldaNia.Geometry;
using zaldaNia.Graph;

namespace zaldaNia.Graph.Styles
{
  /// <summary>
  /// A versatile style for rendering tables.
  /// </summary>
  /// <seealso cref="TableRenderingOrder"/>
  /// <seealso cref="Table"/>
  /// <seealso cref="BackgroundStyle"/>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public class TableNodeStyle : INodeStyle, ICloneable, INotifyPropertyChanged
  {
    private TableRenderingOrder tableRenderingOrder;

    private readonly TableNodeStyleRenderer renderer;
    private ITable table;
    private INodeStyle backgroundStyle = new DefaultBackgroundRenderer(Brushes.White, Pens.Black);


    /// <summary>
    /// Initializes a new instance of the <see cref="TableNodeStyle"/> class with a default <see cref="ITable"/>.
    /// </summary>
    public TableNodeStyle() : this(new DefaultTable(), null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TableNodeStyle"/> class with the given <see cref="ITable"/> and <see cref="TableNodeStyleRenderer"/>.
    /// </summary>
    /// <param name="table">The <see cref="ITable"/> to obtain the table layout and contents from.</param>
    /// <param name="renderer">Specifies the <see cref="TableNodeStyleRenderer"/> that will be delegated to when the table is rendered.</param>
    public TableNodeStyle([NotNull] ITable table, [Nullable] TableNodeStyleRenderer renderer = null)
    {
      // The table must not be null, since Clone passes it straight to CloneTable.
      if (table == null) throw new ArgumentNullException("table");
      // When no renderer is passed, each style gets a new TableNodeStyleRenderer of its own, which
      // it keeps for its whole lifetime.
      this.renderer = renderer ?? new TableNodeStyleRenderer();
      this.table = table;
    }

    /// <summary>
    /// Gets or sets the order in which the <see cref="ITableSection">sections</see> of a <see cref="ITable">table</see>
    /// are rendered.
    /// </summary>
    /// <remarks>
    /// The default value is <see cref="TableRenderingOrder.ColumnsFirst"/>.
    /// </remarks>
    [DefaultValue(TableRenderingOrder.ColumnsFirst)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public TableRenderingOrder TableRenderingOrder
    {
      get { return tableRenderingOrder; }
      set { tableRenderingOrder = value; }
    }

    /// <summary>
    /// Gets or sets the background style of this node.
    /// </summary>
    /// <remarks>
    /// The default value draws a white rectangle with a black border.
    /// </remarks>
    [DefaultValue(typeof(BackgroundStyleValues), "TableNodeStyle.defaultBackgroundStyle")]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [Nullable]
    public INodeStyle BackgroundStyle
    {
      get { return backgroundStyle; }
      set { backgroundStyle = value; }
    }

    /// <summary>
    /// This event is raised when the <see cref="Table">Table</see> is changed.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Raises the <see cref="PropertyChanged"/> event.
    /// </summary>
    /// <param name="e">The event data.</param>
    protected virtual void OnPropertyChanged([NotNull] PropertyChangedEventArgs e)
    {
      // Without subscribers the event is null, so raising it with no check would throw a
      // NullReferenceException.
      if (PropertyChanged != null)
      {
        PropertyChanged(this, e);
      }
    }

    /// <summary>
    /// Creates a clone of this style.
    /// </summary>
    public virtual object Clone()
    {
      // MemberwiseClone copies every field, so the clone starts out sharing the same renderer,
      // table, background style and PropertyChanged subscribers; the subscribers are dropped, and the
      // table and background are replaced with the results of the overridable clone hooks.
      var result = (TableNodeStyle)MemberwiseClone();
      result.PropertyChanged = null;
      result.BackgroundStyle = CloneStyle(BackgroundStyle);
      // The table field is assigned directly rather than through the Table setter, so cloning
      // never raises PropertyChanged on the clone.
      result.table = CloneTable(table);
      return result;
    }

    /// <summary>
    /// Returns the background style to be used by a clone of this style.
    /// </summary>
    /// <param name="style">The style of this instance.</param>
    /// <returns>The given style instance.</returns>
    [Nullable]
    protected virtual INodeStyle CloneStyle([Nullable] INodeStyle style)
    {
      // By default the clone shares the background style instance with the original; override this
      // to give each clone its own copy.
      return style;
    }

    /// <summary>
    /// Creates a clone of the given table.
    /// </summary>
    /// <param name="table">The <see cref="ITable"/> to be cloned.</param>
    /// <returns>A clone of the <see cref="ITable"/>, or <paramref name="table"/> if the instance does not implement ICloneable.</returns>
    [NotNull]
    protected virtual ITable CloneTable([NotNull] ITable table)
    {
      // Tables that do not implement ICloneable come back as the same instance, so the original
      // and the clone then share one table and changes to it show in both.
      return table is ICloneable ? (ITable)((ICloneable)table).Clone() : table;
    }

    /// <summary>
    /// Gets the underlying data of this style.
    /// </summary>
    [NotNull]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public ITable Table
    {
      get { return table; }
      set
      {
        // The event is raised only when a different instance is set; assigning the table that is
        // already held raises nothing.
        if (!ReferenceEquals(table, value))
        {
          table = value;
          OnPropertyChanged(new PropertyChangedEventArgs("Table"));
        }
        table = value;
      }
    }

    /// <summary>
    /// Gets the renderer used to draw this style.
    /// </summary>
    public INodeStyleRenderer Renderer
    {
      get { return renderer; }
    }

    private class BackgroundStyleConverter : TypeConverter
    {
      public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
      {
        return false;
      }

      public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
      {
        return BackgroundStyleValues.ConvertFromString((string)value);
      }

      public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
      {
        return true;
      }
    }

    [TypeConverter(typeof(BackgroundStyleConverter))]
    private static class BackgroundStyleValues
    {
      public static INodeStyle ConvertFromString(string str)
      {
        // The string must match the DefaultValue attribute on BackgroundStyle exactly; any other
        // string yields VoidNodeStyle.Instance.
        if (str == "TableNodeStyle.defaultBackgroundStyle")
        {
          return new DefaultBackgroundRenderer(Brushes.White, Pens.Black);
        }
        return VoidNodeStyle.Instance;
      }
    }

    // A renderer that implements the default look of the TableNodeStyle.
    // Used for the background style.
    private class DefaultBackgroundRenderer : INodeStyle, ICloneable, INodeStyleRenderer, IVisualCreator, IBoundsProvider
    {
      private readonly Brush brush;
      private readonly Pen pen;
      private INode node;

      public DefaultBackgroundRenderer(Brush brush, Pen pen)
      {
        this.brush = brush;
        this.pen = pen;
      }

      public object Clone()
      {
        // A shallow copy is enough because brush and pen are readonly and are not modified here;
        // the copy keeps the last stored node.
        return MemberwiseClone();
      }

      public INodeStyleRenderer Renderer
      {
        get { return this; }
      }

      /// <summary>
      /// The node is stored in a field and read later by CreateVisual, UpdateVisual and GetBounds,
      /// so one instance serves only the node it was last handed.
      /// </summary>
      public IVisualCreator GetVisualCreator(INode node, INodeStyle style)
      {
        this.node = node;
        return this;
      }

      public IBoundsProvider GetBoundsProvider(INode node, INodeStyle style)
      {
        this.node = node;
        return this;
      }

      public IVisibilityTestable GetVisibilityTestable(INode node, INodeStyle style)
      {
        return AlwaysVisibleTestable.Instance;
      }

      public IHitTestable GetHitTestable(INode node, INodeStyle style)
      {
        return HitTestable.Simple;
      }

      public IMarqueeTestable GetMarqueeTestable(INode node, INodeStyle style)
      {
        return MarqueeTestable.Default;
      }

      public ILookup GetContext(INode node, INodeStyle style)
      {
        return ContextLookups.Create(ContextLookups.Empty, typeof(IContextProvider));
      }

      public IShapeGeometry GetShapeGeometry(INode node, INodeStyle style)
      {
        return VoidShapeGeometry.Instance;
      }

      public Visual CreateVisual(IRenderContext context)
      {
        var layout = node.Layout;
        var rect = new Rectangle
        {
          Width = layout.Width,
          Height = layout.Height,
          Fill = brush
        };
        DrawingHelper.SetPen(rect, pen);
        rect.AllowDrop = true;
        // The arrange rectangle places the shape at the node's layout position, while Width and
        // Height only set its size.
        DrawingHelper.SetArrangeRect(rect, new Rect(layout.X, layout.Y, layout.Width, layout.Height));
        return rect;
      }

      public Visual UpdateVisual(IRenderContext context, Visual visual)
      {
        var layout = node.Layout;
        // A visual that is not a Rectangle cannot be updated in place, so a new one is built for
        // it instead.
        var rect = visual as Rectangle;
        if (rect != null)
        {
          DrawingHelper.SetArrangeRect(rect, new Rect(layout.X, layout.Y, layout.Width, layout.Height));
          // Corner radii are reset to zero so a reused Rectangle always draws with square corners.
          rect.RadiusX = rect.RadiusY = 0;
          rect.Fill = brush;
          DrawingHelper.SetPen(rect, pen);
          rect.Width = layout.Width;
          rect.Height = layout.Height;
          DrawingHelper.SetArrangeRect(rect, new Rect(layout.X, layout.Y, layout.Width, layout.Height));
          rect.AllowDrop = true;
          return rect;
        }
        else
        {
          return CreateVisual(context);
        }
      }

      public RectD GetBounds(ICanvasContext context)
      {
        var layout = node.Layout;
        // The bounds lie at the layout's X and Y position and have the size of the layout.
        return new RectD(layout.X, layout.Y, layout.Width, layout.Height);
      }

      public override bool Equals(object obj)
      {
        if (obj == null)
        {
          return false;
        }
        // An exact type match is required, so subclasses never count as equal to this type, which
        // matches GetHashCode depending only on brush and pen.
        if (obj.GetType() != typeof(DefaultBackgroundRenderer))
        {
          return false;
        }
        var other = (DefaultBackgroundRenderer)obj;
        return Equals(brush, other.brush) && Equals(pen, other.pen);
      }

      public override int GetHashCode()
      {
        var hashCode = brush != null ? brush.GetHashCode() : 0;
        // Multiplying by the prime 397 before the XOR keeps brush and pen from cancelling each
        // other. A null brush or pen contributes 0, so two nulls give a hash of 0.
        hashCode = (hashCode * 397) ^ (pen != null ? pen.GetHashCode() : 0);
        return hashCode;
      }
    }
  }
}
