// Stand-in for the IDE integration's switches of Visual Studio's settings in the performance guide (Visual Studio
// 2010): what each switch is about.
namespace JetBrains.Platform.VisualStudio.SinceVs10.Shell.PerformanceGuide
{
  public static class VsSettingsSwitchHandlers
  {
    public static class Infos
    {
      public const string EmptyEnvironment = "Visual Studio starts with an empty environment, without loading the start page or a solution.";
    }
  }
}
