// Stand-in for the platform's grouping event: firings close together are handled once, later.
namespace JetBrains.Application.Threading.GroupingEvents
{
  public interface IGroupingEvent
  {
    void Fire();
  }
}
