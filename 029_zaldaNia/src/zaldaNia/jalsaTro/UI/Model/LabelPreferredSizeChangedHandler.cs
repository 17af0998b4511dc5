using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Called when the preferred size of a label has changed.
  /// </summary>
  public delegate void LabelPreferredSizeChangedHandler(ILabel label, SizeD oldPreferredSize);
}
