/*
 * Handles the remote coverage server's callback that checks whether this client is still
 * reachable. It only writes a trace entry, and a normal return is the only reply it gives.
 */
using JetBrains.DataFlow;
using JetBrains.dotCover.RemoteCoverageServer.Api.Callbacks;
using JetBrains.Util;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage.ServerFacade.Callbacks
{
  internal class ClientRegistrationServiceCallbackHandler : IClientRegistrationServiceCallbackContract
  {
    private readonly ILogger myLogger;

    public ClientRegistrationServiceCallbackHandler(ILogger logger)
    {
      myLogger = logger;
    }

    public void CheckClientAvailability()
    {
      myLogger.Trace("Check client availability request received");
    }
  }
}
