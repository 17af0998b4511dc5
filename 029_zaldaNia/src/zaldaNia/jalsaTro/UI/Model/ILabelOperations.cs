using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Operations on labels.
  /// </summary>
  public interface ILabelOperations
  {
    /// <summary>
    /// Adds a label.
    /// </summary>
    [NotNull]
    ILabel AddLabel([NotNull] ILabelModelParameter labelModelParameter, [NotNull] ILabelStyle style, [NotNull] string text, SizeD preferredSize, [CanBeNull] object tag);

    /// <summary>
    /// Sets the text of a label.
    /// </summary>
    void SetLabelText([NotNull] ILabel label, [NotNull] string text);

    /// <summary>
    /// Sets the tag of a label.
    /// </summary>
    void SetLabelTag([NotNull] ILabel label, [CanBeNull] object newTag);

    /// <summary>
    /// Sets the model parameter of a label.
    /// </summary>
    void SetLabelModelParameter([NotNull] ILabel label, [NotNull] ILabelModelParameter parameter);

    /// <summary>
    /// Sets the size of a label.
    /// </summary>
    void SetLabelSize([NotNull] ILabel label, double width, double height);

    /// <summary>
    /// Sets the style of a label.
    /// </summary>
    void SetStyle([NotNull] ILabel label, [NotNull] ILabelStyle style);

    /// <summary>
    /// Removes a label.
    /// </summary>
    void RemoveLabel([NotNull] ILabel label);

    /// <summary>
    /// Removes all labels.
    /// </summary>
    void ClearLabels();
  }
}
