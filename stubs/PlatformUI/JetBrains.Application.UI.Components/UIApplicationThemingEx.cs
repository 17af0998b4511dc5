// Stand-in for the IDE's UI application's theming (a host, not rebuilt): the application's own, else the light theme.
using JetBrains.Application.UI.Components.Theming;

namespace JetBrains.Application.UI.Components
{
  public static class UIApplicationThemingEx
  {
    extension(IUIApplication application)
    {
      public ITheming Theming => application as ITheming ?? LightTheming.Instance;
    }
  }
}
