// Stand-in for the platform's ways a grouping event's wait is put off by later firings.
namespace JetBrains.Application.Threading.GroupingEvents
{
  public enum GroupingEventProlongation
  {
    NotPermitted,
    Permitted
  }
}
