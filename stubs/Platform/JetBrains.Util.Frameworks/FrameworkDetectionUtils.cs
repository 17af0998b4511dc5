// Stand-in for the platform's detection of the installed .NET Framework: the release number that its setup writes in
// the registry (0 where there is none, as off Windows), and the version it stands for.
using Microsoft.Win32;

namespace JetBrains.Util.Frameworks
{
  public static class FrameworkDetectionUtils
  {
    public static int GetDotNetFrameworkReleaseNumber(InteractionContext context)
    {
      try
      {
        using var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default)
          .OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full");
        return key?.GetValue("Release") is int release ? release : 0;
      }
      catch (System.Exception)
      {
        return 0;
      }
    }

    /// <summary>The version of the release installed (4.6.2 and newer); null for none or an older one.</summary>
    public static string TryGetDotNetFrameworkVersionString(InteractionContext context)
    {
      var release = GetDotNetFrameworkReleaseNumber(context);
      return release >= 533320 ? "4.8.1" : release >= 528040 ? "4.8" : release >= 461808 ? "4.7.2" :
        release >= 461308 ? "4.7.1" : release >= 460798 ? "4.7" : release >= 394802 ? "4.6.2" : null;
    }
  }
}
