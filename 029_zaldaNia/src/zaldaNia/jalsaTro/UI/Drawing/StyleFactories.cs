namespace zaldaNia.jalsaTro.UI.Drawing
{
  using System.Windows.Media;

  // The factories of the default styles that DefaultStyles registers with the service registry,
  // written from that registration and the registry's callers.

  /// <summary>Creates the style of a group node that can be collapsed.</summary>
  public delegate INodeStyle CollapsibleNodeStyleFactory();

  /// <summary>Creates the style of a new label.</summary>
  public delegate ILabelStyle LabelStyleFactory();

  /// <summary>Creates the style of a new edge, a plain polyline.</summary>
  public delegate IEdgeStyle PolylineEdgeStyleFactory();

  /// <summary>Creates the style of a new edge with the given arrow at its target.</summary>
  public delegate IEdgeStyle ArrowEdgeStyleFactory(IArrowStyle targetArrow);

  /// <summary>Creates the style of a new node.</summary>
  public delegate INodeStyle ShapeNodeStyleFactory();

  /// <summary>Creates the style of a new node drawn with the given pen and brush.</summary>
  public delegate INodeStyle StyledShapeNodeStyleFactory(Pen pen, Brush brush);

  /// <summary>Creates a label style with its own defaults.</summary>
  public delegate ILabelStyle DefaultLabelStyleFactory();
}
