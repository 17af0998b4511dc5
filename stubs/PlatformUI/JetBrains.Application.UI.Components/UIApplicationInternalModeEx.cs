// Stand-in for the IDE's UI application's mode (a host, not rebuilt): the internal mode is off.
namespace JetBrains.Application.UI.Components
{
  public static class UIApplicationInternalModeEx
  {
    extension(IUIApplication application)
    {
      public bool IsInternalMode => false;
    }
  }
}
