// Stand-in for the platform's tooltip that a control gives the tooltip manager: its text and the area of the control it
// belongs to (the manager hides it when the mouse leaves the area).
using JetBrains.Util.Media;

namespace JetBrains.Application.UI.Tooltips
{
  public interface ITooltipInfo
  {
    string Text { get; }

    /// <summary>In the control's coordinates.</summary>
    JetPhysicalRect Area { get; }
  }
}
