// Stand-in for the build helpers' MSBuild runner: the configurations it knows.
namespace JetBrains.Build.Helpers.Msbuild
{
  public static class InvokeMsbuild
  {
    /// <summary>Debug and Release, and Build for the configuration the project itself chooses.</summary>
    public enum WellKnownConfiguration
    {
      Debug,
      Release,
      Build
    }
  }
}
