namespace zaldaNia.jalsaTro.UI.Drawing
{
  using System.Windows.Media;
  /// <summary>
  /// A style solely representing each node as a <see cref="System.Windows.Media.Path"/> instance.
  /// </summary>
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, ApplyToMembers = true, Exclude = true)]
  public class GeneralPathNodeStyle : IPathNodeStyle
  {
    private zaldaNia.Canvas.Drawing.GeometryPath path;
    private readonly PathNodeStyleRenderer renderer;
    private Brush brush;
    private Pen pen;

    private static zaldaNia.Canvas.Drawing.GeometryPath GetUnitSquare()
    {
      zaldaNia.Canvas.Drawing.GeometryPath square = new zaldaNia.Canvas.Drawing.GeometryPath(5);
      square.MoveTo(0d, 0d);
      square.LineTo(1d, 0d);
      square.LineTo(1d, 1d);
      square.LineTo(0d, 1d);
      square.Close();
      return square;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="GeneralPathNodeStyle"/> class.
    /// </summary>
    public GeneralPathNodeStyle()
      : this(GetUnitSquare())
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="GeneralPathNodeStyle"/> class with the
    /// given geometry.
    /// </summary>
    public GeneralPathNodeStyle(zaldaNia.Canvas.Drawing.GeometryPath path)
      : this(path, new PathNodeStyleRenderer())
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="GeneralPathNodeStyle"/> class with the given
    /// geometry, pen and brush.
    /// </summary>
    public GeneralPathNodeStyle(zaldaNia.Canvas.Drawing.GeometryPath path, Pen pen, Brush brush)
      : this(new PathNodeStyleRenderer(),path, pen, brush)
    { }

    /// <summary>
    /// Initializes a new instance of the <see cref="GeneralPathNodeStyle"/> class with the given
    /// geometry and renderer.
    /// </summary>
    public GeneralPathNodeStyle(zaldaNia.Canvas.Drawing.GeometryPath path, PathNodeStyleRenderer renderer)
      : this(renderer,path, zaldaNia.Canvas.Drawing.Pens.Black, Brushes.White)
    { }

    /// <summary>
    /// Initializes a new instance of the <see cref="GeneralPathNodeStyle"/> class with the given
    /// renderer, geometry, pen and brush.
    /// </summary>
    public GeneralPathNodeStyle(PathNodeStyleRenderer renderer, zaldaNia.Canvas.Drawing.GeometryPath path, Pen pen, Brush brush)
    {
      this.renderer = renderer;

      this.path = path;
      this.pen = pen;
      this.brush = brush;
    }


    /// <summary>
    /// Gets or sets the general path used by this style.
    /// </summary>
    public virtual zaldaNia.Canvas.Drawing.GeometryPath Path
    {
      get { return path; }
      set { path = value; }
    }

    /// <summary>
    /// Gets the renderer.
    /// </summary>
    public INodeStyleRenderer Renderer
    {
      get { return renderer; }
    }



    /// <summary>
    /// Gets or sets the brush to use to fill the path.
    /// </summary>
    [System.ComponentModel.DefaultValue(typeof(StyleDefaults), "System.Drawing.Brushes.White")]
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual Brush Brush
    {
      get { return brush; }
      set { brush = value; }
    }

    /// <summary>
    /// Gets or sets the pen used to render the path.
    /// </summary>
    [System.ComponentModel.DefaultValue(typeof(StyleDefaults), "System.Drawing.Pens.Black")]
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual Pen Pen
    {
      get { return pen; }
      set { pen = value; }
    }

    /// <summary>
    /// Installs the given item in the context by delegating to the renderer.
    /// </summary>
    public void Install(zaldaNia.Canvas.Model.ICanvasInstallContext context, zaldaNia.jalsaTro.UI.Model.INode item)
    {
      renderer.Install(context, item);
    }

    /// <summary>
    /// Returns a clone of this <see cref="GeneralPathNodeStyle"/> instance.
    /// </summary>
    public virtual object Clone()
    {
      return MemberwiseClone();
    }
  }
}
