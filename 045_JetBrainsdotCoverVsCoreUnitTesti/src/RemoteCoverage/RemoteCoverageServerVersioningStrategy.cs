/*
 * A server version is accepted when it is equal to or newer than this product's own build version.
 */
namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage
{
  using System;
  using JetBrains.Application;
  using JetBrains.dotCover.Shared.BuildScript;

  [ShellComponent]
  internal class RemoteCoverageServerVersioningStrategy : IRemoteCoverageServerVersioningStrategy
  {
    public bool IsSupportedVersion(Version version)
    {
      var ourVersion = DotCoverBuildConstants.ProductVersion;
      return ourVersion <= version;
    }
  }
}
