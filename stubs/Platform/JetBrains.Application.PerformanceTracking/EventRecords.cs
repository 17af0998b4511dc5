// Stand-in for the platform's records of the shell's events for performance tracking (a host service; the parts only hand
// it on).
namespace JetBrains.Application.PerformanceTracking
{
  public class EventRecords
  {
  }
}
