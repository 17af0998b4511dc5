// Stand-in for the unit test framework's registry of the hosts that run tests (the IDE fills it): each host by its id.
// Here the hosts are the framework's own, which run nothing, and none is available; a host registered in its place is
// given out under its id.
using System.Collections.Generic;

namespace JetBrains.MelbeTra.UnitTestFramework
{
  public sealed class UnitTestHost
  {
    private readonly Dictionary<string, IHostProviderDescriptor> myDescriptors = new Dictionary<string, IHostProviderDescriptor>();

    public static UnitTestHost Instance { get; } = new UnitTestHost();

    /// <summary>The host of the id: the one registered, else the framework's own, which is not available here.</summary>
    public IHostProviderDescriptor GetProviderDescriptor(string id)
    {
      lock (myDescriptors)
        return myDescriptors.TryGetValue(id, out var descriptor) ? descriptor : new Descriptor(id);
    }

    public void Register(IHostProviderDescriptor descriptor)
    {
      lock (myDescriptors)
        myDescriptors[descriptor.Id] = descriptor;
    }

    private sealed class Descriptor : IHostProviderDescriptor, IHostProvider
    {
      public Descriptor(string id)
      {
        Id = id;
      }

      public string Id { get; }

      public string ID => Id;

      public string Format => "{0}";

      public IHostProvider Provider => this;

      public HostProviderAvailability GetAvailability() => HostProviderAvailability.Unavailable;
    }
  }
}
