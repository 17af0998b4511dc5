using System.Diagnostics.CodeAnalysis;
using Point = System.Windows.Point;
using zaldaNia.Support;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Support.Annotations;
using Size = System.Windows.Size;
using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.jalsaTro.UI.Model {
  /// <summary>
  /// Provides the operations that add, change and remove labels.
  /// </summary>
  /// <seealso cref="ILabelOwner.Labels"/>
  /// <seealso cref="IGraph"/>
  public interface ILabelOperations {

    /// <summary>
    /// Adds a label to this graph.
    /// </summary>
    /// <param name="labelModelParameter">The description of this label's position.</param>
    /// <param name="style">The rendering style of the label.</param>
    /// <param name="text">The text of the new label.</param>
    /// <param name="preferredSize">The preferred size of the label.</param>
    /// <param name="tag">The tag of the new label.</param>
    /// <returns>The label to add to the label owner.</returns>
    /// <seealso cref="RemoveLabel(ILabel)"/>
    [NotNull]
    ILabel AddLabel([NotNull] ILabelModelParameter labelModelParameter, [NotNull] zaldaNia.jalsaTro.UI.Drawing.ILabelStyle style, [NotNull] string text, SizeD preferredSize, [CanBeNull] object tag);

    /// <summary>
    /// Changes the text of this label.
    /// </summary>
    /// <param name="label">The label.</param>
    /// <param name="text">The new text of the label.</param>
    void SetLabelText([NotNull] ILabel label, [NotNull] string text);

    /// <summary>
    /// Changes the tag of an instance of an <see cref="ILabel"/>.
    /// </summary>
    /// <param name="label">The <see cref="ILabel"/> to change.</param>
    /// <param name="newTag">The new tag owned by the labe.</param>
    void SetLabelTag([NotNull] ILabel label, [CanBeNull] object newTag);

    /// <summary>
    /// Sets a new label model parameter to this label.
    /// </summary>
    /// <param name="label">The label.</param>
    /// <param name="parameter">The new position of the label.</param>
    void SetLabelModelParameter([NotNull] ILabel label, [NotNull] ILabelModelParameter parameter);

    /// <summary>
    /// Changes the preferred size of an instance of an <see cref="ILabel"/> and adjusts the label.
    /// </summary>
    /// <param name="label">The <see cref="ILabel"/> which needs to be manually re-adjusted.</param>
    /// <param name="width">The preferred width of the label.</param>
    /// <param name="height">The preferred height of the label</param>
    void SetLabelSize([NotNull] ILabel label, double width, double height);

    /// <summary>
    /// Changes the style of the label.
    /// </summary>
    /// <param name="label">The label.</param>
    /// <param name="style">The new style.</param>
    void SetStyle([NotNull] ILabel label, [NotNull]zaldaNia.jalsaTro.UI.Drawing.ILabelStyle style);

    /// <summary>
    /// Removes the specified label from this instance.
    /// </summary>
    /// <param name="label">The label to remove from the collection. The label cannot be <see langword="null"/>.</param>
    void RemoveLabel([NotNull] ILabel label);

    /// <summary>
    /// Removes all labels from this instance.
    /// </summary>
    void ClearLabels();

  }

  /// <summary>
  /// A <see cref="zaldaNia.Canvas.Model.IModelItem">IModelItem</see> interface that describes an owner of labels.
  /// <see cref="IEdge">IEdge</see> is an instance of <see cref="ILabelOwner"/>.
  /// </summary>
  /// <see cref="ILabelOwner.Labels"/>
  public interface ILabelOwner : zaldaNia.Canvas.Model.IModelItem {

    /// <summary>
    /// A collection of labels.
    /// </summary>
    /// <value>A collection of labels.</value>
    /// <seealso cref="ILabel"/>
    /// <seealso cref="ILabelOperations.AddLabel(ILabelModelParameter,zaldaNia.jalsaTro.UI.Drawing.ILabelStyle,string,SizeD,object)"/>
    /// <seealso cref="ILabelOperations.RemoveLabel(ILabel)" />
    /// <seealso cref="ILabelOperations.ClearLabels()" />
    [NotNull]
    zaldaNia.Canvas.Model.IListEnumerable<ILabel> Labels { get; }
  }
}
