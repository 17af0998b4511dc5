// Stand-in for the platform's named ways of creating components.
namespace JetBrains.Application.Parts
{
  public static class InstantiationEx
  {
    /// <summary>How components were created before they could be made asynchronously: with the container, on the
    /// primary thread.</summary>
    public const Instantiation LegacyDefault = Instantiation.ContainerSyncPrimaryThread;

    /// <summary>How a component is created that others may not take: on demand, by its own container.</summary>
    public const Instantiation PrivateComponent = Instantiation.DemandAnyThreadSafe;

    /// <summary>How components are created that work with the file system bypassing its caches: as the legacy
    /// default.</summary>
    public const Instantiation FileSystemProcessBypassingCachesAware = Instantiation.ContainerSyncPrimaryThread;

    /// <summary>How components are created that work on the file system's thread: with the container, on any thread.</summary>
    public const Instantiation FileSystemThread = Instantiation.ContainerAsyncAnyThreadSafe;

    /// <summary>How components of the file system's thread are created that are made at once when first taken: on
    /// demand.</summary>
    public const Instantiation FileSystemThreadDynamicImmediate = Instantiation.DemandAnyThreadSafe;
  }
}
