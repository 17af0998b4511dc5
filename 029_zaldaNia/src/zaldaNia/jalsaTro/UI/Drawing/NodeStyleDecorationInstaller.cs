/*
 * Draws an extra decoration around a node, using a separately configured node style and inflated
 * by a margin. Install adds one NodeDecorationHandler for each INode to the canvas and registers
 * the result. The handler copies the node's labels, ports, style and tag onto a private
 * DefaultNode. In Prepare it sets that node's layout to the real layout, in world or view
 * coordinates depending on the zoom mode, grown by Margin. Rendering and bounds both come from the
 * installer's NodeStyle renderer, applied to the private node.
 */
using System.Reflection;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  ///<summary>
  /// A decoration installer that registers a canvas object that is bound to
  /// its owner node and can be styled by this style. 
  ///</summary>
  /// <seealso cref="P:NodeStyle" />
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public class NodeStyleDecorationInstaller : CanvasItemModel, HighlightPaintableKey, FocusPaintableKey
  {
    private CoordinateSpace zoomMode;
    private InsetsD margin;
    /// <summary>
    /// Each handler captures this when it is created, so later changes only affect nodes installed
    /// afterwards. Margin and ZoomMode are instead read through the installer on each use.
    /// </summary>
    private INodeStyle nodeStyle;

    /// <summary>
    /// Initializes a new instance of the <see cref="NodeStyleDecorationInstaller"/> class.
    /// </summary>
    public NodeStyleDecorationInstaller()
    {
      // Defaults: a ShapeNodeStyle, a margin of 5 on every side, and view coordinates.
      NodeStyle = new ShapeNodeStyle();
      Margin = new InsetsD(5);
      ZoomMode = CoordinateSpace.ViewCoordinates;
    }

    /// <summary>
    /// Gets or sets the <see cref="T:zaldaNia.jalsaTro.UI.Drawing.CoordinateSpace" />.
    /// </summary>
    /// <value>
    /// The <see cref="T:zaldaNia.jalsaTro.UI.Drawing.CoordinateSpace" />.
    /// </value>
    [NotNull]
    public CoordinateSpace ZoomMode
    {
      get { return zoomMode; }
      set { zoomMode = value; }
    }

    /// <summary>
    /// Gets or sets the desired margin.
    /// </summary>
    /// <value>
    /// The margin.
    /// </value>
    [NotNull]
    public InsetsD Margin
    {
      get { return margin; }
      set { margin = value; }
    }

    /// <summary>
    /// Gets or sets the node style the used for rendering/style the node. 
    /// </summary>
    [NotNull]
    public INodeStyle NodeStyle
    {
      get { return nodeStyle; }
      set { nodeStyle = value; }
    }


    void ICanvasObjectInstaller<object>.Install(ICanvasInstallContext context, object item)
    {
      // Items that are not nodes are skipped and nothing is registered for them.
      if (item is INode)
      {
        ICanvasObjectDescriptor d = new NodeDecorationHandler(this);
        context.RegisterCanvasObject(context.Canvas.Add(item, d, context.CanvasObjectGroup));
      }
    }

    private sealed class NodeDecorationHandler : CompositeStyleRenderer
    {
      private readonly INodeStyle style;
      private readonly NodeStyleDecorationInstaller installer;
      private INode node;
      /// <summary>
      /// Private node that the decoration style renders; Prepare replaces its layout each time.
      /// </summary>
      private readonly DefaultNode renderNode;

      public NodeDecorationHandler(NodeStyleDecorationInstaller installer)
      {
        this.style = installer.NodeStyle;
        this.installer = installer;
        renderNode = new DefaultNode();
      }

      /// <summary>
      /// A non-node item leaves node null and renderNode unchanged.
      /// </summary>
      protected override void SetUserObject(object item)
      {
        node = item as INode;
        if (node != null)
        {
          renderNode.Labels = node.Labels;
          renderNode.Ports = node.Ports;
          renderNode.Style = node.Style;
          renderNode.Tag = node.Tag;
        }
      }

      protected override IModelItem GetItem()
      {
        return node;
      }

      protected override IVisualCreator GetInnerVisualCreator()
      {
        return style.Renderer.GetVisualCreator(renderNode, style);
      }

      protected override IBoundsProvider GetInnerBoundsProvider()
      {
        return style.Renderer.GetBoundsProvider(renderNode, style);
      }

      protected override CoordinateSpace GetCoordinateSpace()
      {
        return installer.ZoomMode;
      }

      /// <summary>
      /// Requires SetUserObject to have set a node first. The margin is added after any conversion
      /// to view coordinates, so in that case it is not scaled by the zoom.
      /// </summary>
      protected override void Prepare(ICanvasContext ctx)
      {
        IRectangle layout = IsScaledByZoom(ctx) ? node.Layout : ToViewLayout(ctx, node.Layout);
        renderNode.Layout = AdjustNodeBounds(layout);        
      }

      private RectD AdjustNodeBounds(IRectangle layout)
      {
        InsetsD margin = installer.Margin;
        return AdjustNodeBounds(layout, margin.Left, margin.Top, margin.Right, margin.Bottom);
      }

      /// <summary>
      /// Example: a layout at (10,20) with size 30x40 and a margin of 5 on every side gives (5,15)
      /// with size 40x50.
      /// </summary>
      private static RectD AdjustNodeBounds(IRectangle layout, double left, double top, double right, double bottom)
      {
        return new RectD(layout.X - left, layout.Y - top, layout.Width + left + right, layout.Height + top + bottom);
      }        
    }
  }
}
