// Stand-in for the platform's map of the icons' ids to the packs that own and draw them (the icons are not drawn here).
using JetBrains.Application;

namespace JetBrains.Application.UI.Icons
{
  [ShellComponent]
  public class IconIdOwnersMap
  {
  }
}
