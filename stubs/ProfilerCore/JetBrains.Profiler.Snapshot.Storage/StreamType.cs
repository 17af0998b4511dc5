// Stand-in for the ways the profiler's snapshot storage opens its file.
namespace JetBrains.Profiler.Snapshot.Storage
{
  public enum StreamType
  {
    Read
  }
}
