// Stand-in for the platform's defines of the product's build: this is not a development build; its version is the one
// this build gives its assemblies; it packs for no Visual Studio host (none is here).

namespace JetBrains.Application.BuildScript
{
  public static class GlobalDefines
  {
    public static bool IsDevelopmentBuild => false;

    public static System.Version Version4 => typeof(GlobalDefines).Assembly.GetName().Version;

    public static string[] AllSupportedVsHosts => new string[0];
  }
}
