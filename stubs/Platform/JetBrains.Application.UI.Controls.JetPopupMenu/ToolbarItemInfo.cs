// Stand-in for the platform's button of a popup's toolbar: its look, its tooltip, its keys and what clicking it does.
using System;
using System.Windows.Forms;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.UI.RichText;

namespace JetBrains.Application.UI.Controls.JetPopupMenu
{
  public class ToolbarItemInfo
  {
    private readonly Action<ToolbarItemInfo> myItemClicked;

    public ToolbarItemInfo(PresentableItem item, RichText tooltip, Keys[] shortcuts, Action<ToolbarItemInfo> itemClicked = null)
    {
      Item = item;
      Tooltip = tooltip;
      Shortcuts = shortcuts;
      myItemClicked = itemClicked;
    }

    public PresentableItem Item { get; }

    public RichText Tooltip { get; }

    public Keys[] Shortcuts { get; }

    /// <summary>What the popup does when the button is clicked, or one of its keys pressed.</summary>
    public void Click() => myItemClicked?.Invoke(this);
  }
}
