using zaldaNia.Support.Annotations;
using System.Reflection;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.UI.Drawing.Common;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  ///<summary>
  /// Abstract description of an <see cref="INode"/> renderer.
  /// </summary>
  /// <typeparam name="TStyle"></typeparam>
  /// <remarks>
  /// Implements <see cref="CanvasObjectDescriptor"/> methods for rendering the node in the canvas and
  /// defines additional structure for the look-up of values to be used for the rendering.
  /// </remarks>
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, ApplyToMembers = true, Exclude = true)]
  public abstract class AbstractNodeStyleRenderer<TStyle> : AbstractStyleRenderer<INode, INodeStyle, TStyle>, IShapeGeometry, INodeStyleRenderer where TStyle : class, INodeStyle
  {
    /// <summary>
    /// Default constructor.
    /// </summary>
    protected AbstractNodeStyleRenderer()
    {
    }

    ///<summary>
    /// Creates a <see cref="NodeStyleDescriptor"/> instance that delegets everything to <see cref="Renderer"/>.
    ///</summary>
    ///<returns></returns>
    protected override ICanvasObjectDescriptor CreateStyleDescriptor()
    {
      // Shared stateless descriptor; each call goes through the node's style to its renderer.
      return NodeStyleDescriptor.Instance;
    }

    ///<summary>
    /// Retrieves the layout to be used during calculation.
    ///</summary>
    /// <remarks>
    /// The default implementation just returns <see cref="INode.Layout"/>.
    /// </remarks>
    public IRectangle Layout
    {
      get { return item.Layout; }
    }

    /// <summary>
    /// Empty default implementation. Override to provide application specific behaviour.
    /// </summary>
    protected override void Configure()
    {
    }

    ///<summary>
    /// Default implementation that works for most of the times.<br/>
    /// Delegates to <see cref="zaldaNia.Support.Extensions.RectangleExtensions.ToRectD"/>.
    ///</summary>
    ///<seealso cref="CanvasObject.HitTestable"/>
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public override bool IsHit(PointD p, ICanvasContext ctx)
    {
      // The hit radius enlarges the node rectangle, so clicks just outside the border still count.
      return Layout.ToRectD().Contains(p, ctx.HitTestRadius);
    }

    ///<summary>
    /// Default implementation that works for most of the times.<br/>
    /// Uses <see cref="RectD.Intersects(RectD)"/>.
    ///</summary>
    ///<seealso cref="CanvasObject.HitTestable"/>
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public override bool IsInBox(RectD box, ICanvasContext ctx)
    {
      // Unlike IsHit, the box test adds no hit radius.
      return box.Intersects(RectD.FromRectangle(Layout));
    }

    ///<summary>
    /// Returns whether the node is in the visible <paramref name="clip"/> of the rendering context <paramref name="ctx"/>.<br/>
    /// This implementation checks whether the bounds of the node intersect the <paramref name="clip"/> rectangle.
    ///</summary>
    /// <param name="clip">The clip area in which painting will occur.</param>
    /// <param name="ctx">The painting context (unused).</param>
    ///<seealso cref="CanvasObject.VisibilityTest"/>
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public override bool IsVisible(RectD clip, ICanvasContext ctx)
    {
      return clip.Intersects(RectD.FromRectangle(Layout));
    }

    ///<summary>
    /// Delegates to <see cref="RectD.FromRectangle"/>.
    ///</summary>
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public override RectD GetBounds(ICanvasContext ctx)
    {
      return RectD.FromRectangle(Layout);
    }


    ///<summary>
    /// Configures this renderer for the given node and style and returns it as the shape geometry.
    /// Returns <see cref="EmptyShapeGeometry.Instance"/> if the style is not supported by this renderer.
    ///</summary>
    ///<seealso cref="INodeStyleRenderer.GetShapeGeometry"/>
    public virtual IShapeGeometry GetShapeGeometry(INode node, INodeStyle style)
    {
      // Only styles this renderer supports configure it; other styles get an empty geometry, and
      // the renderer's state is left as it was.
      if (style is TStyle)
      {
        SetStyle((TStyle)style);
        SetItem(node);
        Configure();
        // The returned geometry is this renderer, so it stays valid only until it is configured
        // for another node.
        return this;
      }
      return EmptyShapeGeometry.Instance;
    }

    ///<summary>
    /// The default handling of clipping the child's layout instance at the node's shape.
    ///</summary>
    ///<seealso cref="IShapeGeometry.GetIntersection"/>
    public virtual PointD? GetIntersection(PointD inner, PointD outer)
    {
      RectD rd = Layout.ToRectD();
      // Returns null when both points are inside, meaning no crossing. With inner inside and outer
      // outside it returns the border crossing. With inner outside, inner itself is returned
      // unchanged.
      if (rd.Contains(inner)) return rd.Contains(outer) ? (PointD?)null : rd.FindBoundaryIntersection(inner, outer);
      else return inner;
    }

    ///<summary>
    /// The default implementation that simply checks
    /// weather the given <paramref name="point"/> is inside the node's <see cref="INode.Layout"/>.
    ///</summary>
    ///<seealso cref="IShapeGeometry.IsInside"/>
    public virtual bool IsInside(PointD point)
    {
      var rect = Layout.ToRectD();
      return rect.Contains(point);
    }

    ///<summary>
    /// A default implementation that simply returns the path defined by <see cref="INode.Layout"/>.
    ///</summary>
    /// <seealso cref="IShapeGeometry.GetOutline"/>
    public virtual GeometryPath GetOutline()
    {
      // Capacity 5 fits a closed rectangle: a move, three lines and a close.
      var gp = new GeometryPath(5);
      gp.AddRectangle(item.Layout, false);
      return gp;
    }
  }
}
