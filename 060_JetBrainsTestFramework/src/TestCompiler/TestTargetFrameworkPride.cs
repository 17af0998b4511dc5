namespace JetBrains.TestFramework.TestCompiler
{
  /// <summary>The family of a test target framework; the files name each family in two ways.</summary>
  public enum TestTargetFrameworkPride
  {
    Net = 0,
    NetFramework = Net,
    NetCoreApp = 1,
    NetCore = NetCoreApp,
    Mono = 2
  }
}
