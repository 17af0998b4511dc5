// Stand-in for the coverage tool's workspace whose host runs in another process (on this machine or a server): the
// workspace is known by its host's id, and its container holds what it was made with (the context's objects, the
// workspace's id, the tracker of the connection to its host, the handler of the calls' failures), then what the parent
// container holds. The host's services (at the address it gives) are not called here.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Threading;
using JetBrains.Common.WCF;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.dotCover.ClientCore.Workspaces.Model.Interface;
using JetBrains.dotCover.Core.Workspaces.Model.Interface;
using JetBrains.dotCover.Shared.LightContainer;
using JetBrains.dotCover.Workspace;
using JetBrains.dotCover.Workspace.ContainersFactory;
using JetBrains.dotCover.Workspace.Contract;

namespace JetBrains.dotCover.Core.Workspaces.Model.External
{
  public abstract class ExternalWorkspaceBase : IWorkspace
  {
    /// <summary>How long a host may take to start, in ms.</summary>
    private const int HostInitializationTimeout = 60000;

    private readonly Container myContainer;

    /// <summary>A workspace whose host the launcher starts now, for as long as the lifetime lives.</summary>
    protected ExternalWorkspaceBase(Lifetime lifetime, IEnumerable<object> contextComponents, ILightContainer parentContainer,
      IWorkspaceContainersFactory containersFactory, IEnumerable<IServiceDescriptor> serviceDescriptors,
      IWorkspaceHostLauncher hostLauncher, IWorkspaceCommunicationExceptionHandlerFactory communicationExceptionHandlerFactory,
      IThreading threading)
    {
      SynchronizedLifetime = new JetBrains.Util.Threading.SynchronizedLifetime(lifetime);
      hostLauncher.LaunchWorkspaceHost(lifetime, false, HostInitializationTimeout, out _, out var servicesBaseAddress, out var workspaceId);
      myContainer = new Container(lifetime, workspaceId, servicesBaseAddress, contextComponents, parentContainer, communicationExceptionHandlerFactory);
    }

    /// <summary>A workspace of a host already started, at the address; the flag is carried only.</summary>
    protected ExternalWorkspaceBase(Lifetime lifetime, WorkspaceId workspaceId, string workspaceHostServicesBaseAddress, bool flag,
      IEnumerable<object> contextComponents, ILightContainer parentContainer, IWorkspaceContainersFactory containersFactory,
      IEnumerable<IServiceDescriptor> serviceDescriptors, IWorkspaceCommunicationExceptionHandlerFactory communicationExceptionHandlerFactory,
      IThreading threading)
    {
      SynchronizedLifetime = new JetBrains.Util.Threading.SynchronizedLifetime(lifetime);
      myContainer = new Container(lifetime, workspaceId, workspaceHostServicesBaseAddress, contextComponents, parentContainer, communicationExceptionHandlerFactory);
    }

    public ILightContainer WorkspaceContainer => myContainer;

    /// <summary>No snapshot is opened here.</summary>
    public IProperty<ILightContainer> SnapshotContainer { get; } = new Property<ILightContainer>("ExternalWorkspace.SnapshotContainer");

    public T GetComponent<T>() where T : class => myContainer.GetComponent<T>();

    public JetBrains.Util.Threading.SynchronizedLifetime SynchronizedLifetime { get; }

    private sealed class Container : ILightContainer
    {
      private readonly List<object> myComponents = new List<object>();
      private readonly ILightContainer myParent;

      public Container(Lifetime lifetime, WorkspaceId workspaceId, string servicesBaseAddress, IEnumerable<object> contextComponents,
        ILightContainer parent, IWorkspaceCommunicationExceptionHandlerFactory communicationExceptionHandlerFactory)
      {
        myParent = parent;
        var healthTracker = new HealthTracker(lifetime);
        myComponents.AddRange(contextComponents);
        myComponents.Add(new WorkspaceContext(myComponents.ToList()));
        myComponents.Add(workspaceId);
        myComponents.Add(healthTracker);
        myComponents.Add(communicationExceptionHandlerFactory.CreateHandler(healthTracker));
      }

      public T TryGetComponent<T>() where T : class => myComponents.OfType<T>().FirstOrDefault() ?? myParent?.TryGetComponent<T>();

      public T GetComponent<T>() where T : class =>
        TryGetComponent<T>() ?? throw new InvalidOperationException($"The workspace holds no {typeof(T).Name}.");

      public IEnumerable<T> GetComponents<T>() where T : class =>
        myComponents.OfType<T>().Concat(myParent?.GetComponents<T>() ?? Enumerable.Empty<T>()).ToList();
    }

    /// <summary>Has issues once a call to the host has failed.</summary>
    private sealed class HealthTracker : IWorkspaceHealthTracker
    {
      public HealthTracker(Lifetime lifetime)
      {
        var issueOccurred = new Signal<string>(lifetime, "Workspace.CommunicationIssueOccurred");
        issueOccurred.Advise(lifetime, _ => HasCommunicationIssues = true);
        CommunicationIssueOccurred = issueOccurred;
      }

      public bool HasCommunicationIssues { get; private set; }

      public ISignal<string> CommunicationIssueOccurred { get; }
    }
  }
}
