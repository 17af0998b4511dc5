using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Operations on an edge.
  /// </summary>
  public interface IEdgeEditor : ILabelOperations
  {
    /// <summary>
    /// Sets the style of the edge.
    /// </summary>
    void SetStyle([NotNull] IEdgeStyle edgeStyle);

    /// <summary>
    /// Adds a bend at the given index.
    /// </summary>
    [NotNull]
    IBend AddBend(int index, PointD location);

    /// <summary>
    /// Sets the location of a bend.
    /// </summary>
    void SetBendLocation([NotNull] IBend bend, PointD location);

    /// <summary>
    /// Removes a bend.
    /// </summary>
    void RemoveBend([NotNull] IBend bend);

    /// <summary>
    /// Removes all bends.
    /// </summary>
    void ClearBends();

    /// <summary>
    /// Sets the location parameter of the source port.
    /// </summary>
    void SetSourceLocationParameter([NotNull] IPortLocationModelParameter locationParameter);

    /// <summary>
    /// Sets the location parameter of the target port.
    /// </summary>
    void SetTargetLocationParameter([NotNull] IPortLocationModelParameter locationParameter);

    /// <summary>
    /// Sets the style of the source port.
    /// </summary>
    void SetSourcePortStyle([NotNull] IPortStyle portStyle);

    /// <summary>
    /// Sets the style of the target port.
    /// </summary>
    void SetTargetPortStyle([NotNull] IPortStyle portStyle);

    /// <summary>
    /// Sets the tag of the edge.
    /// </summary>
    void SetTag([CanBeNull] object newTag);

    /// <summary>
    /// Sets the tag of the source port.
    /// </summary>
    void SetSourcePortTag([CanBeNull] object newTag);

    /// <summary>
    /// Sets the tag of the target port.
    /// </summary>
    void SetTargetPortTag([CanBeNull] object newTag);
  }
}
