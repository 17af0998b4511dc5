// Stand-in for the platform's description of where a popup docks.

namespace JetBrains.Application.UI.PopupLayout
{
  public class DockingLayouterDescriptor
  {
  }
}
