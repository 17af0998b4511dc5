/*
 * Creates one communication exception handler per workspace; every handler logs the error, raises
 * an issue signal and then throws WorkspaceCommunicationException. A fault exception that matches
 * one of four communication failure types fires the workspace health tracker's signal, and any
 * other fault is rethrown. Every non-fault exception fires the server facade's signal instead.
 * Both handler methods end by throwing, so neither ever returns normally.
 */
using System;
using System.ServiceModel;
using JetBrains.Common.WCF;
using JetBrains.dotCover.ClientCore.Workspaces.Model.Interface;
using JetBrains.dotCover.Core.Workspaces.Model.External;
using JetBrains.dotCover.Core.Workspaces.Model.Interface;
using JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage.ServerFacade;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage.Workspace
{
  internal class RemoteCommunicationExceptionHandlerFactory : IWorkspaceCommunicationExceptionHandlerFactory
  {
    private readonly IRemoteCoverageServerFacade myRemoteCoverageServerFacade;

    public RemoteCommunicationExceptionHandlerFactory(IRemoteCoverageServerFacade remoteCoverageServerFacade)
    {
      myRemoteCoverageServerFacade = remoteCoverageServerFacade;
    }

    /// <summary>
    /// Each handler gets the health tracker passed in here and shares the facade given to the
    /// factory.
    /// </summary>
    public ICommunicationExceptionHandler CreateHandler(IWorkspaceHealthTracker workspaceHealthTracker)
    {
      return new CommunicationExceptionHandler(myRemoteCoverageServerFacade, workspaceHealthTracker);
    }

    private class CommunicationExceptionHandler : ICommunicationExceptionHandler
    {
      private readonly IRemoteCoverageServerFacade myRemoteCoverageServerFacade;
      private readonly IWorkspaceHealthTracker myWorkspaceHealthTracker;

      public CommunicationExceptionHandler(IRemoteCoverageServerFacade remoteCoverageServerFacade, IWorkspaceHealthTracker workspaceHealthTracker)
      {
        myRemoteCoverageServerFacade = remoteCoverageServerFacade;
        myWorkspaceHealthTracker = workspaceHealthTracker;
      }

      public void HandleFaultException(FaultException e)
      {
        // The four checks use the Is<T> helper; a fault that matches none of them falls through to
        // the rethrow below.
        if (e.Is<EndpointNotFoundException>() || 
            e.Is<CommunicationException>() || 
            e.Is<CommunicationObjectFaultedException>() || 
            e.Is<CommunicationObjectAbortedException>())
        {
          // The original fault is logged before it is replaced by WorkspaceCommunicationException,
          // so its details survive only in the log.
          Logger.LogExceptionSilently(e);
          myWorkspaceHealthTracker.CommunicationIssueOccurred.Fire("Communication with the remote storage failed");
          throw new WorkspaceCommunicationException();
        }

        throw e;
      }

      /// <summary>
      /// Here the failure is reported on the facade rather than on the workspace's tracker, so the
      /// message refers to the coverage server as a whole.
      /// </summary>
      public void HandleException(Exception e)
      {
        Logger.LogExceptionSilently(e);
        myRemoteCoverageServerFacade.CommunicationIssueOccured.Fire("Communication with the remote coverage server failed");
        throw new WorkspaceCommunicationException();
      }
    }
  }
}
