/*
 * Adds an edge decoration: for each edge item handed to the installer, it adds a canvas object
 * whose descriptor draws that edge with a chosen edge style. SetUserObject binds the descriptor to
 * one edge. Prepare then picks the edge to render: the real edge when IsScaledByZoom reports true,
 * otherwise a reused dummy copy whose node layouts and bends are converted to view coordinates.
 * The visual creator and bounds provider come from the style's renderer for that chosen edge, so
 * Prepare must run before they are requested.
 */
using System.Reflection;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.UI.PortLocationModels;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// Installs a decoration for edges that is rendered with an edge style.
  /// </summary>
  [ObfuscationAttribute(StripAfterObfuscation=false, Exclude=true, ApplyToMembers=false)]
  public class EdgeStyleDecorationInstaller : CanvasItemModel, HighlightPaintableKey, FocusPaintableKey
  {
    private CoordinateSpace zoomMode;
    private IEdgeStyle edgeStyle;

    /// <summary>
    /// Creates a new instance that uses a polyline style in view coordinates.
    /// </summary>
    public EdgeStyleDecorationInstaller()
    {
      EdgeStyle = new PolylineEdgeStyle();
      ZoomMode = CoordinateSpace.ViewCoordinates;
    }

    /// <summary>
    /// Gets or sets the coordinate space in which the decoration is rendered.
    /// </summary>
    [NotNull]
    public CoordinateSpace ZoomMode
    {
      get { return zoomMode; }
      set { zoomMode = value; }
    }

    /// <summary>
    /// Gets or sets the edge style that is used to render the decoration.
    /// </summary>
    [NotNull]
    public IEdgeStyle EdgeStyle
    {
      get { return edgeStyle; }
      set { edgeStyle = value; }
    }

    void ICanvasObjectInstaller<object>.Install(ICanvasInstallContext context, object item)
    {
      if (item is IEdge)
      {
        // Items that are not edges get no canvas object. The new object is registered so that the
        // context tracks it.
        context.RegisterCanvasObject(context.Canvas.Add(item, new DecorationDescriptor(this), context.CanvasObjectGroup));
      }
    }

    private sealed class DecorationDescriptor : CompositeStyleRenderer
    {
      private readonly IEdgeStyle edgeStyle;
      private readonly EdgeStyleDecorationInstaller installer;
      private IEdge edge;
      private IEdge renderedEdge;
      private readonly FoldedEdge dummyEdge;

      public DecorationDescriptor(EdgeStyleDecorationInstaller installer)
      {
        // The style is captured once per descriptor, so a later change to EdgeStyle does not reach
        // descriptors already installed, while ZoomMode is read through the installer on every
        // call.
        edgeStyle = installer.EdgeStyle;
        this.installer = installer;
        // The dummy edge and its two dummy nodes are built once and overwritten on each Prepare,
        // so every view-space render reuses this one instance.
        dummyEdge = new FoldedEdge(
            new Port(NodeScaledPortLocationModel.NodeCenterAnchored, new DefaultNode()),
            new Port(NodeScaledPortLocationModel.NodeCenterAnchored, new DefaultNode())) {Bends = new Bends()};
      }

      protected override void SetUserObject(object userObject)
      {
        edge = userObject as IEdge;
        // Until Prepare runs again, the inner creators would pass null to the style's renderer.
        renderedEdge = null;
      }

      protected override IModelItem GetItem()
      {
        return edge;
      }

      protected override IVisualCreator GetInnerVisualCreator()
      {
        return edgeStyle.Renderer.GetVisualCreator(renderedEdge, edgeStyle);
      }

      protected override IBoundsProvider GetInnerBoundsProvider()
      {
        return edgeStyle.Renderer.GetBoundsProvider(renderedEdge, edgeStyle);
      }

      protected override CoordinateSpace GetCoordinateSpace()
      {
        return installer.ZoomMode;
      }

      protected override void Prepare(ICanvasContext context)
      {
        renderedEdge = IsScaledByZoom(context) ? edge : CreateViewEdge(context);
      }

      /// <summary>
      /// Copies the edge into view coordinates.
      /// </summary>
      private IEdge CreateViewEdge(ICanvasContext context)
      {
        UpdateDummyPort(context, edge.SourcePort, (Port) dummyEdge.SourcePort);
        UpdateDummyPort(context, edge.TargetPort, (Port) dummyEdge.TargetPort);
        IListEnumerable<IBend> bends = edge.Bends;
        var dummyBends = (Bends) dummyEdge.Bends;
        // The bends are cleared and rebuilt so their count matches the edge. For example, an edge
        // with 3 bends rendered after one with 5 leaves exactly 3.
        dummyBends.Clear();
        for (int i = 0; i < bends.Count; i++)
        {
          dummyBends.Add(i, new OwnedLocation(dummyEdge, CompositeStyleRenderer.ToViewPoint(context, PointExtensions.ToPointD(bends[i].Location))));
        }
        return dummyEdge;
      }

      private static void UpdateDummyPort(ICanvasContext context, IPort port, Port dummyPort)
      {
        // These casts assume that port owners are nodes. The dummy owner is the DefaultNode
        // created in the constructor.
        var dummyNode = (DefaultNode) dummyPort.Owner;
        var node = (INode) port.Owner;
        // Only the layout is converted to view space. Style, tag and location parameter are copied
        // so the port keeps its relative place on the converted node.
        dummyNode.Layout = CompositeStyleRenderer.ToViewLayout(context, node.Layout);
        dummyNode.Style = node.Style;
        dummyNode.Tag = node.Tag;
        dummyPort.LocationModelParameter = port.LocationModelParameter;
      }
    }
  }
}
