// Stand-in for the platform's icons of Visual Studio's debugger, each a class named after its icon.
namespace JetBrains.UI.ThemedIcons
{
  public static class VsDebuggerThemedIcons
  {
    public sealed class BreakpointEnabled
    {
    }
  }
}
