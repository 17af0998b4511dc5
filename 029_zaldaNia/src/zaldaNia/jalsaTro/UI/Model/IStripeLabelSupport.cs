using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// The labels of a stripe, as its lookup gives them to the table that adds, changes and removes them.
  /// </summary>
  public interface IStripeLabelSupport
  {
    ILabel AddLabel(ILabelModelParameter labelModelParameter, ILabelStyle style, string text, SizeD preferredSize, object tag);

    void AddLabel(ILabel label);

    void RemoveLabel(ILabel label);

    void SetText(ILabel label, string text);

    void SetPreferredSize(ILabel label, SizeD preferredSize);

    void SetLabelModelParameter(ILabel label, ILabelModelParameter parameter);

    void SetStyle(ILabel label, ILabelStyle style);
  }
}
