// Stand-in for the platform's anchor that a popup is placed by.
using JetBrains.DataFlow;
using JetBrains.Util.Media;

namespace JetBrains.Application.UI.PopupLayout
{
  public interface IPopupAnchor
  {
    /// <summary>The anchor's rectangle on the screen.</summary>
    IProperty<JetPhysicalRect> Rectangle { get; }
  }
}
