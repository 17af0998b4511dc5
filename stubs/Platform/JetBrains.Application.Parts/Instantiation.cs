// Stand-in for the platform's choice of when a component is created: on demand means when a component or a main
// method first takes it, not with the container.
namespace JetBrains.Application.Parts
{
  public enum Instantiation
  {
    DemandAnyThreadSafe,

    /// <summary>Created with the shell's main container.</summary>
    ShellMainContainer,

    DemandAnyThread,
    DemandAnyThreadUnsafe,
    DemandAnyThreadSupportDispatcher,
    ContainerAsyncAnyThreadSafe,
    ContainerAsyncAnyThreadUnsafe,
    ContainerAsyncPrimaryThread,
    ContainerSyncAnyThreadUnsafe,

    /// <summary>Created with the container, on the primary thread.</summary>
    ContainerSyncPrimaryThread,

    /// <summary>As components were created before they could be made asynchronously (InstantiationEx.LegacyDefault).</summary>
    LegacyDefault = ContainerSyncPrimaryThread,

    /// <summary>Created under the read lock.</summary>
    ReadLockAutomatic,

    /// <summary>Created anew each time a solution is loaded in the shell's own process.</summary>
    OnEveryShellLocalSolutionLoad,

    /// <summary>Created with the container, at a fixed place among those of the user's scope.</summary>
    FixedPriorityUserLoadScope,

    /// <summary>Created with the container, at a fixed place among those made as a solution loads.</summary>
    FixedPriorityActivateOnSolutionLoad,

    /// <summary>Created once a solution is activated with its projects loaded.</summary>
    ActivatedSolutionWithLoadedProjects,

    /// <summary>Every exported part made with the container (the older attributes' default).</summary>
    ActivateAllExported,

    /// <summary>Created when a component first takes it (on any thread).</summary>
    Demand
  }
}
