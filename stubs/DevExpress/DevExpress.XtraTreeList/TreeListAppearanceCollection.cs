// Stand-in for DevExpress's looks of a tree list's parts (not served): its rows, the empty room under them, and the
// selected row with and without the focus, in the system's colours until set.
using System.Drawing;
using DevExpress.Utils;

namespace DevExpress.XtraTreeList
{
  public class TreeListAppearanceCollection
  {
    public AppearanceObject Row { get; } = new AppearanceObject(SystemColors.Window, SystemColors.WindowText);

    public AppearanceObject Empty { get; } = new AppearanceObject(SystemColors.Window, SystemColors.WindowText);

    public AppearanceObject SelectedRow { get; } = new AppearanceObject(SystemColors.Highlight, SystemColors.HighlightText);

    public AppearanceObject HideSelectionRow { get; } = new AppearanceObject(SystemColors.InactiveCaption, SystemColors.InactiveCaptionText);
  }
}
