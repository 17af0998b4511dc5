// Stand-in for the coverage tool's factory of the handler of what the calls to an external workspace's services throw.
using JetBrains.Common.WCF;
using JetBrains.dotCover.ClientCore.Workspaces.Model.Interface;

namespace JetBrains.dotCover.Core.Workspaces.Model.External
{
  public interface IWorkspaceCommunicationExceptionHandlerFactory
  {
    ICommunicationExceptionHandler CreateHandler(IWorkspaceHealthTracker workspaceHealthTracker);
  }
}
