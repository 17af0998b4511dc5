// Stand-in for the platform's tooltip that an element asks the IDE's tooltip manager to show: its content and the
// element's area it belongs to.
using System.Windows;

namespace JetBrains.UI.SrcView.Tooltips
{
  public class TooltipInfo
  {
    public TooltipInfo(object tooltip, Rect bounds)
    {
      Tooltip = tooltip;
      Bounds = bounds;
    }

    public object Tooltip { get; }

    public Rect Bounds { get; }

    /// <summary>Where the tooltip shows; null for the host's place.</summary>
    public JetBrains.Application.UI.PopupLayout.PopupWindowContext PopupWindowContext { get; set; }

    /// <summary>Where the tooltip is placed; by the pointer when null.</summary>
    public JetBrains.Application.UI.PopupLayout.IPopupLayouter Layouter { get; set; }
  }
}
