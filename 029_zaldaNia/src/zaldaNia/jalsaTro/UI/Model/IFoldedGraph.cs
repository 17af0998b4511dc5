using System.Collections.Generic;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Exposes only the children of an item, without the parent or mutation operations of a full tree
  /// model.
  /// </summary>
  public interface ITreeChildren<T> where T: class
  {
    /// <summary>
    /// Returns the direct children of the parent; leaf items yield an empty sequence.
    /// </summary>
    IEnumerable<T> GetChildren(T parent);
  }



  /// <summary>
  /// Collects the style and layout information for a dummy node in a folded graph.
  /// </summary>
  /// <seealso cref="ILabelManager"/>
  public interface IFoldedNodeAppearance  : ILabelManager
  {
    /// <summary>
    /// Provides the style to use for the dummy node.
    /// </summary>
    /// <param name="nodeStyle">The style of the node.</param>
    void SetStyle(INodeStyle nodeStyle);

    /// <summary>
    /// Provides the layout for the dummy node.
    /// </summary>
    /// <param name="bounds">The layout of the node.</param>
    void SetBounds(RectD bounds);

    /// <summary>
    /// Provides the port location parameters for a given port.
    /// </summary>
    /// <param name="port">The port.</param>
    /// <param name="locationParameter">The location parameter.</param>
    void SetPortLocation([NotNull]IPort port, [NotNull]IPortLocationModelParameter locationParameter);

    /// <summary>
    /// Provides the style for a given port.
    /// </summary>
    /// <param name="port">The port.</param>
    /// <param name="portStyle">The port style.</param>
    void SetPortStyle([NotNull]IPort port, [NotNull]IPortStyleBase portStyle);
  }
}
