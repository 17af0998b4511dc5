/*
 * Test shell component that reports a settable list of shell platforms, starting from what
 * GetNetStandardPlatforms returns, while reporting no platforms for the solution.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.platforms;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.TestFramework.Projects;

[ShellComponent]
public class DotNetCorePlatformProviderTestImpl(Lifetime lifetime) : DotNetCorePlatformsProvider(lifetime)
{
  private IReadOnlyCollection<PlatformInfo> myPlatforms = GetNetStandardPlatforms();

  public override IReadOnlyCollection<PlatformInfo> GetPlatformsForSolution()
  {
    return EmptyList<PlatformInfo>.Collection;
  }

  public override IReadOnlyCollection<PlatformInfo> GetPlatformsForShell()
  {
    return myPlatforms;
  }

  /// <summary>
  /// The list is stored by reference, so later edits by the caller show up in GetPlatformsForShell.
  /// </summary>
  public void SetPlatforms([NotNull] List<PlatformInfo> platforms)
  {
    myPlatforms = platforms;
  }
}
