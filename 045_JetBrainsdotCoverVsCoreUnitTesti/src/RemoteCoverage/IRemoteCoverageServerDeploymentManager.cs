/*
 * For a unit test run, lists pairs of local file paths and relative target paths to deploy.
 */
using System;
using System.Collections.Generic;
using JetBrains.MelbeTra.UnitTestFramework.Launch;
using JetBrains.Util;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage
{
  internal interface IRemoteCoverageServerDeploymentManager
  {
    IEnumerable<Tuple<FileSystemPath, RelativePath>> GetFilesToDeploy(IUnitTestRun run);
  }
}
