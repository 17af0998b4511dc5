// Stand-in for the memory unit-testing framework's internal options of the server: the name of this server instance
// and the mode it is used in.
namespace JetBrains.dotMemoryUnit.Interop.Interface
{
  public interface IDotMemoryUnitInternalOptions
  {
    string InstanceName { get; }

    /// <summary>How the server is used, as reported to the update check; null when not given.</summary>
    string UsageMode { get; }
  }
}
