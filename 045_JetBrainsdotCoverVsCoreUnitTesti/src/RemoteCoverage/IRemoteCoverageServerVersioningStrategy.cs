/*
 * Decides whether a given server version is supported.
 */
using System;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage
{
  internal interface IRemoteCoverageServerVersioningStrategy
  {
    bool IsSupportedVersion(Version version);
  }
}
