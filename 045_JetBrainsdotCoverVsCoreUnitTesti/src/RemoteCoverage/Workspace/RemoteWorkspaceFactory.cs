/*
 * Builds remote workspaces backed by a host obtained from the remote coverage server.
 * CreateWorkspace first takes a lifetime definition from the provider. Then, under the facade's
 * synchronized lifetime, it launches a host, wraps it in a RemoteWorkspace whose context
 * components include the facade, and forwards the facade's communication-issue signal into the
 * workspace's health tracker. The workspace is registered only when that block reports success.
 * Any exception is logged, terminates the lifetime definition and yields false with a null
 * workspace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.dotCover.ClientCore.Workspaces.Model.Interface;
using JetBrains.dotCover.Core.Workspaces.Model.External;
using JetBrains.dotCover.Core.Workspaces.Model.Interface;
using JetBrains.dotCover.Shared.LightContainer;
using JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage.ServerFacade;
using JetBrains.dotCover.Workspace;
using JetBrains.dotCover.Workspace.Contract;
using JetBrains.dotCover.Workspace.ContainersFactory;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.Util.Threading;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage.Workspace
{
    internal class RemoteWorkspaceFactory : IWorkspaceFactory<IRemoteWorkspace>
    {
        /// <summary>
        /// Used only for the timing messages in LaunchWorkspaceHost.
        /// </summary>
        private readonly ILogger myLogger = Logger.GetLogger(typeof(RemoteWorkspaceFactory));
        private readonly ILightContainer myShellContainer;
        private readonly IWorkspaceContainersFactory myWorkspaceContainersFactory;
        private readonly IWorkspacesRegistry myWorkspacesRegistry;
        private readonly IEnumerable<IServiceDescriptor> myServiceDescriptors;

        private readonly IRemoteCoverageServerFacade myRemoteCoverageServerFacade;
        /// <summary>
        /// Supplies the lifetime definition that bounds each new workspace.
        /// </summary>
        private readonly IRemoteWorkspaceLifetimeDefinitionProvider myRemoteWorkspaceLifetimeDefinitionProvider;
        private readonly IThreading myThreading;

        public RemoteWorkspaceFactory(
            ILightContainer shellContainer,
            IWorkspaceContainersFactory workspaceContainersFactory,
            IWorkspacesRegistry workspacesRegistry,
            IEnumerable<IServiceDescriptor> serviceDescriptors,
            IRemoteCoverageServerFacade remoteCoverageServerFacade,
            IRemoteWorkspaceLifetimeDefinitionProvider remoteWorkspaceLifetimeDefinitionProvider,
            IThreading threading)
        {
            myShellContainer = shellContainer;
            myWorkspaceContainersFactory = workspaceContainersFactory;
            myWorkspacesRegistry = workspacesRegistry;
            myServiceDescriptors = serviceDescriptors;

            myRemoteCoverageServerFacade = remoteCoverageServerFacade;
            myRemoteWorkspaceLifetimeDefinitionProvider = remoteWorkspaceLifetimeDefinitionProvider;
            myThreading = threading;
        }

        /// <summary>
        /// Returns true only after the workspace has been built and registered. The lifetime
        /// definition is assigned before the try block, so it is always set, and the catch block
        /// can terminate it.
        /// </summary>
        public bool CreateWorkspace(IEnumerable<object> contextComponents, out LifetimeDefinition workspaceLifetimeDefinition, out IRemoteWorkspace workspace)
        {
            workspaceLifetimeDefinition = myRemoteWorkspaceLifetimeDefinitionProvider.GetWorkspaceLifetimeDefinition();

            try
            {
                IRemoteWorkspace remoteWorkspace = null;

                var remoteWorkspaceLifetime = workspaceLifetimeDefinition.Lifetime;
                // The block runs under the facade's synchronized lifetime, and its boolean result
                // decides whether registration happens; if the block never runs, remoteWorkspace
                // stays null.
                var result = myRemoteCoverageServerFacade.SynchronizedLifetime.ExecuteIfNotTerminated(() =>
                {
                    string workspaceHostServicesBaseAddress;
                    WorkspaceId workspaceId;
                    LaunchWorkspaceHost(remoteWorkspaceLifetime, out workspaceHostServicesBaseAddress, out workspaceId);
                    remoteWorkspace = new RemoteWorkspace(
                        remoteWorkspaceLifetime,
                        workspaceId,
                        workspaceHostServicesBaseAddress,
                        contextComponents.Concat(new object[] { myRemoteCoverageServerFacade }),
                        myShellContainer,
                        myWorkspaceContainersFactory,
                        myServiceDescriptors,
                        new RemoteCommunicationExceptionHandlerFactory(myRemoteCoverageServerFacade),
                        myThreading);

                    // The intersection ends when either the facade's lifetime or the workspace's
                    // lifetime ends, so forwarding stops as soon as either side goes away.
                    var lifetime = DataFlow.Lifetimes.CreateIntersection2(myRemoteCoverageServerFacade.SynchronizedLifetime.Lifetime, remoteWorkspaceLifetime).Lifetime;
                    // Each issue message fired on the facade is re-fired on the workspace's health
                    // tracker for as long as the intersected lifetime lasts.
                    myRemoteCoverageServerFacade.CommunicationIssueOccured.FlowInto(lifetime, remoteWorkspace.GetComponent<IWorkspaceHealthTracker>().CommunicationIssueOccurred);
                });

                workspace = remoteWorkspace;

                // With result false, the out workspace holds whatever the block assigned, which is
                // null if the block did not run.
                if (!result)
                    return false;

                // Registration is tied to the workspace lifetime, so it lasts only as long as that
                // lifetime does.
                myWorkspacesRegistry.RegisterWorkspace(workspaceLifetimeDefinition.Lifetime, workspace);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogExceptionSilently(e);
                // Terminating the definition releases anything already bound to the workspace
                // lifetime, such as the signal forwarding set up above.
                workspaceLifetimeDefinition.Terminate();
                workspace = null;
                return false;
            }
        }

        /// <summary>
        /// Wraps the lifetime in a SynchronizedLifetime that may terminate on any thread and asks
        /// the facade for a host, which returns both the services address and the host id. The wait
        /// is timed and logged, and the workspace id is built from the host id.
        /// </summary>
        public void LaunchWorkspaceHost(
            Lifetime lifetime,
            out string workspaceHostServicesBaseAddress,
            out WorkspaceId workspaceId)
        {
            var synchronizedLifetime = new SynchronizedLifetime(lifetime, SynchronizedLifetime.TerminationThreadAffinity.Any);
            myLogger.Info("Waiting for a remote workspace host");
            // Elapsed time is computed from DateTime.Now; for example, a 1.5 second wait is logged
            // as 1500 ms.
            var currentTime = DateTime.Now;
            string workspaceHostId;
            myRemoteCoverageServerFacade.LaunchWorkspaceHost(synchronizedLifetime,
                out workspaceHostServicesBaseAddress,
                out workspaceHostId);
            myLogger.Info("Remote workspace host '{0}' obtained in {1} ms", workspaceHostId, DateTime.Now.Subtract(currentTime).TotalMilliseconds);
            workspaceId = new WorkspaceId(workspaceHostId);
        }

        /// <summary>
        /// Adds no behaviour of its own: it passes every argument to ExternalWorkspaceBase, fixes
        /// the fourth base argument to true and exposes the result as IRemoteWorkspace.
        /// </summary>
        private class RemoteWorkspace : ExternalWorkspaceBase, IRemoteWorkspace
        {
            public RemoteWorkspace(
                Lifetime lifetime,
                WorkspaceId workspaceId,
                string workspaceHostServicesBaseAddress,
                IEnumerable<object> contextComponents,
                ILightContainer parentContainer,
                IWorkspaceContainersFactory workspaceContainersFactory,
                IEnumerable<IServiceDescriptor> serviceDescriptors,
                IWorkspaceCommunicationExceptionHandlerFactory communicationExceptionHandlerFactory,
                IThreading threading)
                : base(lifetime,
                    workspaceId,
                    workspaceHostServicesBaseAddress,
                    true,
                    contextComponents,
                    parentContainer,
                    workspaceContainersFactory,
                    serviceDescriptors,
                    communicationExceptionHandlerFactory,
                    threading)
            {
            }
        }
    }
}
