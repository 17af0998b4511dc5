// Stand-in for the platform's screen reader support: whether a screen reader listens (none does here).
namespace JetBrains.UI.Utils
{
  public static class ScreenReader
  {
    public static bool IsListening => false;
  }
}
