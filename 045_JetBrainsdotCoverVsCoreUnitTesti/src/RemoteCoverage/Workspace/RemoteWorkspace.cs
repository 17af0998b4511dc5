/*
 * Builds an external workspace whose host is reached through a remote coverage server facade. The
 * constructor passes its arguments to ExternalWorkspaceBase and adds a RemoteWorkspaceHostLauncher
 * and a RemoteCommunicationExceptionHandlerFactory, both built around the same facade.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.dotCover.Core.Workspaces.Model.External;
using JetBrains.dotCover.Shared.LightContainer;
using JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage.ServerFacade;
using JetBrains.dotCover.Workspace;
using JetBrains.Util;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage.Workspace
{
  internal class RemoteWorkspace : ExternalWorkspaceBase, IRemoteWorkspace
  {
    /// <summary>
    /// The class adds no members of its own. Launching the host and handling communication
    /// exceptions therefore share one IRemoteCoverageServerFacade instance, created for this
    /// workspace and passed through the base constructor.
    /// </summary>
    public RemoteWorkspace([NotNull] Lifetime lifetime,
                           [NotNull] [ItemNotNull] IEnumerable<object> contextComponents,
                           [NotNull] ILightContainer parentContainer,
                           [NotNull] JetBrains.dotCover.Workspace.ContainersFactory.IWorkspaceContainersFactory containerFactory,
                           [NotNull] [ItemNotNull] IEnumerable<JetBrains.dotCover.Workspace.Contract.IServiceDescriptor> serviceDescriptors,
                           [NotNull] IRemoteCoverageServerFacade remoteCoverageServerFacade,
                           [NotNull] IThreading threading)
      : base(lifetime,
             contextComponents,
             parentContainer,
             containerFactory,
             serviceDescriptors,
             new RemoteWorkspaceHostLauncher(remoteCoverageServerFacade),
             new RemoteCommunicationExceptionHandlerFactory(remoteCoverageServerFacade),
             threading)
    {
    }
  }
}
