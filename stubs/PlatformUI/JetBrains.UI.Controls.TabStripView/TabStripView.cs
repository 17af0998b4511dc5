// Stand-in for the platform's strip of tabs (UI of the host, not rebuilt; the host draws it): the view of its model
// and how it shows the tabs.
using JetBrains.Application.UI.Controls.TabStripView;

namespace JetBrains.UI.Controls.TabStripView
{
  public class TabStripView
  {
    public TabStripViewModel ViewModel { get; set; }

    public bool AllowOverflowing { get; set; }

    public bool AllowReordering { get; set; }

    public bool HasSeparators { get; set; }

    public object ContextMenu { get; set; }
  }
}
