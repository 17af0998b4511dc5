// Stand-in for the platform's threads that a grouping event's action may run on.
namespace JetBrains.Application.Threading.GroupingEvents
{
  public enum ThreadingPolicy
  {
    Managed,
    FreeThreaded
  }
}
