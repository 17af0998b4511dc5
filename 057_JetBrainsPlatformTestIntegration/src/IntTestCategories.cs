/*
 * String constants that name test categories, so tests can be grouped, selected or excluded by a
 * shared name.
 */
namespace JetBrains.Platform.Test.Integration.FrameworkCommon
{
  public static class IntTestCategories
  {
    public const string BasicAcceptance = "InTest.BasicAcceptance";
    /// <summary>
    /// This value, SolutionBuilder and ExtensionManager are the three top-level values without the
    /// "InTest." prefix.
    /// </summary>
    public const string Excluded = "ExcludeFromAllBuildConfigurations";
    public const string Temp = "InTest.Temp";
    public const string Performance = "InTest.Performance";
    public const string SolutionBuilder = "SolutionBuilder";
    public const string UnitTesting = "InTest.UnitTesting";
    public const string SR100 = "InTest.SuccessRate100";
    public const string Cpp = "InTest.Cpp";
    public const string SharedProjects = "InTest.SharedProjects";
    public const string ExtensionManager = "ExtensionManager";
    public const string DotPeek = "InTest.DotPeek";

    /// <summary>
    /// All dotCover categories share the "InTest.dotCover" prefix, and VS, Standalone, Continuous
    /// and DotnetDotCover extend it with a further segment.
    /// </summary>
    public static class DotCover
    {
      public const string InTest = "InTest.dotCover";
      public const string VS = "InTest.dotCover.VS";
      public const string Standalone = "InTest.dotCover.Standalone";
      public const string Continuous = "InTest.dotCover.Continuous";
      public const string DotnetDotCover = "InTest.dotCover.DotnetDotCover";
    }
  }
}
