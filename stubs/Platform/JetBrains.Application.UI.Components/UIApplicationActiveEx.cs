// Stand-in for the IDE's UI application's state of whether it is the active application (a host, not rebuilt): it is, as
// the stand-in tracker of the active state starts (there are no windows to watch).
using JetBrains.DataFlow;

namespace JetBrains.Application.UI.Components
{
  public static class UIApplicationActiveEx
  {
    extension(IUIApplication application)
    {
      public IProperty<bool> IsApplicationActive => new Property<bool>("IUIApplication.IsApplicationActive", true);
    }
  }
}
