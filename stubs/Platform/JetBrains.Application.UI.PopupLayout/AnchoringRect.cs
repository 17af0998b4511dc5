// Stand-in for the platform's anchor of a popup that is a rectangle on the screen, set by who places the popup.
using JetBrains.DataFlow;
using JetBrains.Util.Media;

namespace JetBrains.Application.UI.PopupLayout
{
  public class AnchoringRect : IPopupAnchor
  {
    public IProperty<JetPhysicalRect> Rectangle { get; } = new Property<JetPhysicalRect>("AnchoringRect.Rectangle");
  }
}
