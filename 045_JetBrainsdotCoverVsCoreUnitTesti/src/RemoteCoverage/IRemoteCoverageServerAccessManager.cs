/*
 * Reports whether the remote coverage server is available, gives out a server facade tied to a
 * caller's lifetime, and signals when an unsupported server version is found.
 */
using JetBrains.DataFlow;
using JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage.ServerFacade;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage
{
  public interface IRemoteCoverageServerAccessManager
  {
    bool IsServerAvailable { get; }

    bool TryGetServerFacade(Lifetime lifetime, out IRemoteCoverageServerFacade serverFacade);

    ISignal<UnsupportedServerVersionDetectedEventArgs> UnsupportedServerVersionDetected { get; }
  }
}
