// Stand-in for the platform's model of a strip of tabs (UI of the host, not rebuilt): its tabs and the selected one,
// whose change it tells.
using System;
using System.Collections.Generic;
using JetBrains.UI.Controls.TabStripView;

namespace JetBrains.Application.UI.Controls.TabStripView
{
  public class TabStripViewModel
  {
    private TabStripItem mySelectedItem;

    public ICollection<TabStripItem> Items { get; } = new List<TabStripItem>();

    public TabStripItem SelectedItem
    {
      get => mySelectedItem;
      set
      {
        if (mySelectedItem == value)
          return;
        mySelectedItem = value;
        SelectedItemChanged?.Invoke(this, EventArgs.Empty);
      }
    }

    public event EventHandler SelectedItemChanged;
  }
}
