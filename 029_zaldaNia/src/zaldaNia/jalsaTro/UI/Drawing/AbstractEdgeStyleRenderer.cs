using zaldaNia.Support.Annotations;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.UI.Drawing.Common;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  ///<summary>
  /// Abstract description of an <see cref="IEdge"/> renderer.
  /// </summary>
  /// <typeparam name="TStyle"></typeparam>
  /// <remarks>
  /// Implements <see cref="CanvasObjectDescriptor"/> methods for rendering the edge in the canvas and
  /// defines additional structure for the look-up of values to be used for the rendering.
  /// </remarks>
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, ApplyToMembers = true, Exclude = true)]
  public abstract class AbstractEdgeStyleRenderer<TStyle> : AbstractStyleRenderer<IEdge, IEdgeStyle, TStyle>, IPathMeasure, IEdgeStyleRenderer where TStyle : class, IEdgeStyle
  {
    /// <summary>
    /// Calculates an anchor point at which the <see cref="IArrowStyle"/> of the <paramref name="arrow"/> descriptor
    /// should be drawn and its direction.<br/>
    /// This method is automatically called within the <see cref="AbstractStyleRenderer{TItem,TStyleInterface,TStyle}.Configure" />-method for the source arrow.
    /// </summary>
    /// <param name="arrow">The arrow to be drawn.</param>
    /// <param name="anchorPoint">The location at which the arrow should be drawn.</param>
    /// <param name="arrowDirection">The direction the arrow is pointing.</param>
    /// <returns>True, if an result could be calculated.</returns>
    protected abstract bool GetSourceArrowAnchor(IArrowStyle arrow, out PointD anchorPoint, out PointD arrowDirection);

    /// <summary>
    /// Calculates an anchor point at which the <see cref="IArrowStyle"/> of the <paramref name="arrow"/>
    /// descriptor should be drawn and its direction.<br/>
    /// This method is automatically called within the
    /// <see cref="AbstractStyleRenderer{TItem,TStyleInterface,TStyle}.Configure"/> method for the target arrow.
    /// </summary>
    /// <param name="arrow">The arrow to be drawn.</param>
    /// <param name="anchorPoint">The location at which the arrow should be drawn.</param>
    /// <param name="arrowDirection">The direction the arrow is pointing.</param>
    /// <returns>True, if an result could be calculated.</returns>
    protected abstract bool GetTargetArrowAnchor(IArrowStyle arrow, out PointD anchorPoint, out PointD arrowDirection);

    /// <summary>
    /// Returns a tangent at the specified ratio. `<code>0</code>` is the beginning of a line,
    /// `<code>1</code>` is the end.
    /// </summary>
    /// <param name="ratio"></param>
    /// <param name="p"></param>
    /// <param name="tangent"></param>
    /// <returns></returns>
    public abstract bool GetTangent(double ratio, out PointD p, out PointD tangent);

    /// <summary>
    /// Returns a tangent at the beginning of the specified segment, or at the end if segmentcount
    /// segmentIndex is specified.
    /// </summary>
    /// <param name="segmentIndex"></param>
    /// <param name="ratio"></param>
    /// <param name="p"></param>
    /// <param name="tangent"></param>
    /// <returns></returns>
    public abstract bool GetTangent(int segmentIndex, double ratio, out PointD p, out PointD tangent);

    /// <summary>
    /// Returns the number of segments of the edge path.
    /// </summary>
    /// <returns></returns>
    public abstract int GetSegmentCount();

    /// <summary>
    /// Returns the edge path. In case of a poly-line, the path consists of the edge bends.
    /// </summary>
    /// <returns></returns>
    public abstract GeometryPath GetPath();

    /// <summary>
    /// Default constructor.
    /// </summary>
    protected AbstractEdgeStyleRenderer()
    {
    }

    /// <summary>
    /// Creates a <see cref="EdgeStyleDescriptor"/> instance that delegets everything to <see cref="Renderer"/>.
    /// </summary>
    /// <returns></returns>
    protected override ICanvasObjectDescriptor CreateStyleDescriptor()
    {
      // All renderers of this kind share one stateless descriptor; it looks the renderer up again
      // through the edge's style on every call.
      return EdgeStyleDescriptor.Instance;
    }

    ///<summary>
    /// Specifies the <paramref name="edge"/> and <paramref name="style"/> to use for calculations.
    ///</summary>
    /// <param name="edge">The edge whose layout/predominant target port should be used.</param>
    /// <param name="style">The style whose properties (e.g. the length of the arrow) should be used.</param>
    ///<returns>
    /// This renderer.
    ///</returns>
    public IPathMeasure CreatePathMeasure(IEdge edge, IEdgeStyle style)
    {
      // This renderer is stateful: the configured edge and style stay until the next call, so the
      // returned measure is reused. The cast throws if the style is not a TStyle.
      SetStyle((TStyle)style);
      SetItem(edge);
      // Configure has to run after both the style and the item are set, because the anchor and
      // tangent methods depend on what it computes.
      Configure();
      return this;
    }
  }
}
