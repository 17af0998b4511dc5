/*
 * Declares edits to an owner's labels: AddLabel builds a label from a placement parameter, a
 * style, text, a preferred size and an optional tag, and each other method changes one property or
 * removes labels.
 */
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Manages the labels of an owner.
  /// </summary>
  public interface ILabelManager
  {
    [NotNull]
    ILabel AddLabel([NotNull] ILabelModelParameter labelModelParameter, [NotNull] ILabelStyle style, [NotNull] string text, SizeD preferredSize, [CanBeNull] object tag);

    void SetText([NotNull] ILabel label, [NotNull] string text);

    void SetTag([NotNull] ILabel label, [CanBeNull] object newTag);

    void SetModelParameter([NotNull] ILabel label, [NotNull] ILabelModelParameter parameter);

    /// <summary>
    /// Width and height are passed as two separate doubles, unlike the SizeD that AddLabel takes.
    /// </summary>
    void SetSize([NotNull] ILabel label, double width, double height);

    void SetStyle([NotNull] ILabel label, [NotNull] ILabelStyle style);

    void Remove([NotNull] ILabel label);

    void Clear();
  }
}
