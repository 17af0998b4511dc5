// Stand-in for the platform's native file naming helpers.
namespace JetBrains.Util
{
  public static class NativeDllEx
  {
    /// <summary>The file name of an executable: with ".exe" on Windows, as it is elsewhere.</summary>
    public static string MakeExecutableName(string name) => PlatformUtil.IsRunningUnderWindows ? name + ".exe" : name;
  }
}
