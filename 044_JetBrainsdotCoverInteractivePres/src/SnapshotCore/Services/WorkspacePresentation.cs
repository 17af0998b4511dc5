/*
 * Combines a workspace's components with presentation components into one lookup surface. A
 * workspace presentation container is built once from the workspace container plus shared context.
 * A snapshot presentation container is rebuilt, under its own nested lifetime, each time the
 * workspace's snapshot container changes. Lookups try the snapshot presentation container first
 * and fall back to the workspace one. Every replacement fires ComponentsChanged and is mirrored
 * into the SnapshotPresentationProvider that the workspace container shares.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Progress;
using JetBrains.DataFlow;
using JetBrains.dotCover.Interactive.Presentation.ContainersFactory;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Services.Interface;
using JetBrains.dotCover.Shared.LightContainer;
using JetBrains.dotCover.Workspace;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Services
{
  internal class WorkspacePresentation : IWorkspacePresentation
  {
    private readonly Lifetime myLifetime;
    private readonly IPresentationContainersFactory myPresentationContainersFactory;
    private readonly ILightContainer myWorkspaceContainer;
    private readonly Property<ILightContainer> mySnapshotPresentationContainer;

    /// <summary>
    /// Lifetime of the current snapshot presentation container; it is terminated when the next
    /// container replaces it.
    /// </summary>
    private LifetimeDefinition mySnapshotPresentationContainerLifetimeDef;

    public WorkspacePresentation(Lifetime lifetime, IWorkspace workspace, IPresentationContainersFactory presentationContainersFactory, IEnumerable<object> contextComponents)
    {
      myLifetime = lifetime;
      myPresentationContainersFactory = presentationContainersFactory;
      ComponentsChanged = new SimpleSignal(lifetime, "WorkspacePresentation.ComponentsChanged");

      mySnapshotPresentationContainer = new Property<ILightContainer>(lifetime, "WorkspacePresentation.SnapshotContainer");

      mySnapshotPresentationContainer.Change.FlowInto(lifetime, ComponentsChanged);

      var snapshotPresentationProvider = new SnapshotPresentationProvider(lifetime);
      mySnapshotPresentationContainer.FlowInto(lifetime, snapshotPresentationProvider.SnapshotPresentationContainer);

      // Caller-supplied context objects are gathered into one context component, which the
      // workspace container receives along with the provider.
      var presentationContext = new WorkspacePresentationContext();
      foreach (var context in contextComponents)
        presentationContext.AddValue(context);

      var contextComponentsToShare = new List<object>
      {
        presentationContext,
        snapshotPresentationProvider
      };

      myWorkspaceContainer = presentationContainersFactory.CreateWorkspacePresentationContainer(lifetime, workspace.WorkspaceContainer, contextComponentsToShare, NullProgressIndicator.Create());

      workspace.SnapshotContainer.Change.Advise_HasNew(lifetime, args => UpdateSnapshotPresentationContainer(args.New));
    }

    private void UpdateSnapshotPresentationContainer(ILightContainer snapshotContainer)
    {
      // Ending the previous lifetime disposes the old snapshot presentation container before its
      // replacement is made.
      mySnapshotPresentationContainerLifetimeDef?.Terminate();
      mySnapshotPresentationContainerLifetimeDef = Lifetime.Define(myLifetime);

      // The workspace context is passed into the snapshot container so its components share it. A
      // null snapshot container leaves the property null, so lookups then use only the workspace
      // container.
      mySnapshotPresentationContainer.Value = snapshotContainer != null
        ? myPresentationContainersFactory.CreateSnapshotPresentationContainer(mySnapshotPresentationContainerLifetimeDef.Lifetime, snapshotContainer, new[] { myWorkspaceContainer.GetComponent<IWorkspacePresentationContext>() }, NullProgressIndicator.Create())
        : null;
    }

    #region IWorkspacePresentation

    /// <summary>
    /// Works like TryGetComponent but throws an ApplicationException naming the type when neither
    /// container has it.
    /// </summary>
    public T GetComponent<T>() where T : class
    {
      var t = TryGetComponent<T>();
      if (t == null)
        throw new ApplicationException($"Component '{typeof(T).Name}' not found");
      return t;
    }

    public T TryGetComponent<T>() where T : class
    {
      // Getting component from PresentationContainer first, because it has higher priority than WorkspaceContainer.
      var t = mySnapshotPresentationContainer.Value?.TryGetComponent<T>();
      return t ?? myWorkspaceContainer.TryGetComponent<T>();
    }

    public ISimpleSignal ComponentsChanged { get; }

    /// <summary>
    /// Exposes the current snapshot presentation container as a property to components of the
    /// workspace container.
    /// </summary>
    private class SnapshotPresentationProvider : ISnapshotPresentationProvider
    {
      public SnapshotPresentationProvider(Lifetime lifetime)
      {
        SnapshotPresentationContainer = new Property<ILightContainer>(lifetime, "SnapshotPresentationProvider.SnapshotPresentationContainer");
      }
      public IProperty<ILightContainer> SnapshotPresentationContainer { get; }
    }

    #endregion
  }
}
