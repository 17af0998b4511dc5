/*
 * Builds child component containers for the workspace and snapshot presentation layers on top of a
 * shell-based parent container. Both public methods delegate to one generic routine, and they
 * differ only in the part attribute that selects catalog parts. Composition and teardown both run
 * on the threading dispatcher, and a container is torn down when the caller's lifetime terminates.
 */
using System;
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Catalogs.Filtering;
using JetBrains.Application.Components;
using JetBrains.Application.Environment;
using JetBrains.Application.Extensibility;
using JetBrains.Application.Parts;
using JetBrains.Application.Progress;
using JetBrains.Application.Threading;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Shared.LightContainer;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.dotCover.Interactive.Presentation.ContainersFactory
{
  [ShellComponent]
  internal class ShellBasedPresentationContainersFactory : IPresentationContainersFactory
  {
    private readonly IThreading myThreading;
    private readonly IPartCatalogSet myPartsCatalogSet;

    /// <summary>
    /// The shell part catalog set is kept as the source from which each new container registers its
    /// parts.
    /// </summary>
    public ShellBasedPresentationContainersFactory(IThreading threading, ShellPartCatalogSet partsCatalogSet)
    {
      this.myThreading = threading;
      this.myPartsCatalogSet = partsCatalogSet;
    }

    public ILightContainer CreateWorkspacePresentationContainer(
      Lifetime lifetime,
      ILightContainer parentContainer,
      IEnumerable<object> componentsToInject,
      IProgressIndicator progress)
    {
      return this.CreateContainer<WorkspacePresentationComponentAttribute>(lifetime, parentContainer, componentsToInject);
    }

    public ILightContainer CreateSnapshotPresentationContainer(
      Lifetime lifetime,
      ILightContainer parentContainer,
      IEnumerable<object> componentsToInject,
      IProgressIndicator progress)
    {
      return CreateContainer<SnapshotPresentationComponentAttribute>(lifetime, parentContainer, componentsToInject);
    }

    /// <summary>
    /// Only parents wrapped in ShellBasedContainer are accepted, because the new container is
    /// chained to the inner component container they expose.
    /// </summary>
    private ILightContainer CreateContainer<TAttribute>(
      Lifetime lifetime,
      ILightContainer parentContainer,
      IEnumerable<object> componentsToInject)
      where TAttribute : PartAttribute
    {
      var shellBasedParentContainer = parentContainer as ShellBasedContainer;
      if (shellBasedParentContainer == null)
        throw new ApplicationException("Incorrect parent container type");

      // The container's own lifetime hangs off Eternal rather than the caller's lifetime, so it
      // ends only through the termination handler below, which runs on the dispatcher.
      var lifetimeDefinition = Lifetime.Define(Lifetime.Eternal);
      lifetime.OnTermination(() => this.myThreading.Dispatcher.Invoke("ComponentContainer.Dispose", () => lifetimeDefinition.Terminate()));
      ComponentContainer container = null;
      this.myThreading.Dispatcher.Invoke("ComponentContainer.Compose", () =>
      {
        ComponentContainer newContainer = new ComponentContainer(lifetimeDefinition.Lifetime, "ShellBasedPresentationContainersFactory" + Guid.NewGuid().ToUpperCurlyString(), null, null);
        // Only catalog parts marked with TAttribute are registered, and the empty filter array
        // applies no further filtering.
        CatalogComponents.RegisterCatalog<TAttribute>(newContainer, this.myPartsCatalogSet, new IPartCatalogFilter[0]);
        // Chaining lets components take dependencies from the parent when the new container does
        // not provide them.
        DelegatingContainer.ChainTo((IComponentContainer) newContainer, shellBasedParentContainer.ComponentContainer);
        ComponentContainerEx.Register(newContainer, lifetimeDefinition.Lifetime);
        // Injected objects are registered as ready instances before Compose, so composed
        // components can depend on them.
        foreach (object c in componentsToInject)
          ComponentContainerEx.Register(newContainer, c);
        newContainer.Compose();
        container = newContainer;
      });
      // Guards against the dispatcher call returning without having assigned the container.
      if (container == null)
        throw new ApplicationException("Failed to compose component container");
      return new ShellBasedContainer(container);
    }
  }
}
