// Stand-in for the profiler host's questions to the user while it launches or attaches.
namespace JetBrains.Profiler
{
  public interface IHostUI
  {
  }
}
