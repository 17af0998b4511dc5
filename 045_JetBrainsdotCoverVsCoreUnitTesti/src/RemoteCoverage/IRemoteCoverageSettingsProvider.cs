/*
 * Supplies remote coverage settings: an enabled flag, the server address, the deployment items,
 * and a signal raised when the server access settings change.
 */
using System.Collections.Generic;
using JetBrains.DataFlow;
using JetBrains.dotCover.Vs.Core.UnitTesting.Model.Interface.RemoteCoverage;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage
{
  internal interface IRemoteCoverageSettingsProvider
  {
    bool RemoteCoverageEnabled { get; }

    string RemoteServerAddress { get; }

    ISimpleSignal RemoteServerAccessSettingsChanged { get; }

    IEnumerable<RemoteCoverageServerDeploymentItem> DeploymentItems { get; }
  }
}
