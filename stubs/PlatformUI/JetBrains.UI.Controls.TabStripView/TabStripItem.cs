// Stand-in for the platform's tab of a strip of tabs (UI of the host, not rebuilt): its header and content.
using JetBrains.Application.UI.Controls.TabStripView;

namespace JetBrains.UI.Controls.TabStripView
{
  public class TabStripItem
  {
    public TabStripItem(TabStripViewModel owner)
    {
      Owner = owner;
    }

    public TabStripViewModel Owner { get; }

    public object Header { get; set; }

    public object Content { get; set; }

    public bool Closable { get; set; }

    public bool Pinnable { get; set; }
  }
}
