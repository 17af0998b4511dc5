// Stand-in for the platform's defines of the product's build: this is not a development build; its version is the one
// this build gives its assemblies; it packs for no Visual Studio host (none is here).

namespace JetBrains.Application.BuildScript
{
  public static class GlobalDefines
  {
    public static bool IsDevelopmentBuild => false;

    /// <summary>Whether this is an early-access build: it is a release one.</summary>
    public static bool IsEap => false;

    /// <summary>The version as the product is marketed: its major and minor numbers.</summary>
    public static string FullMarketingVersionString => Version4.ToString(2);

    /// <summary>The marketed version with no spaces (for file names).</summary>
    public static string FullMarketingVersionStringWithoutSpaces => FullMarketingVersionString.Replace(" ", "");

    public static System.Version Version4 => typeof(GlobalDefines).Assembly.GetName().Version;

    public static string[] AllSupportedVsHosts => new string[0];
  }
}
