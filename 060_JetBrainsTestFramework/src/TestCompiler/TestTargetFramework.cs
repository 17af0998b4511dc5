namespace JetBrains.TestFramework.TestCompiler
{
  /// <summary>The frameworks that test applications are built for (see TestTargetFrameworkUtil).</summary>
  public enum TestTargetFramework
  {
    Net20,
    Net30,
    Net35,
    Net40,
    Net45,
    Net451,
    Net452,
    Net46,
    Net461,
    Net462,
    Net47,
    Net471,
    Net472,
    Net48,
    NetCoreApp10,
    NetCoreApp11,
    NetCoreApp20,
    NetCoreApp21,
    NetCoreApp22,
    NetCoreApp30,
    NetCoreApp31,
    Mono510,
    Mono514,
    Mono520,
    Mono60
  }
}
