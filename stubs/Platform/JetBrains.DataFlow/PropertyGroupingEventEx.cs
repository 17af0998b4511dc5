// Stand-in for the platform's flow of a property's value into another through a grouping event: each change fires the
// event, and the target takes the source's value when the event goes out, so that changes close together come out as
// one, while the lifetime lives.
using JetBrains.Lifetimes;
using JetBrains.Threading;

namespace JetBrains.DataFlow
{
  public static class PropertyGroupingEventEx
  {
    public static void FlowIntoViaGroupingEvent<T>(this IProperty<T> source, Lifetime lifetime, IProperty<T> target, GroupingEvent groupingEvent)
    {
      source.Change.Advise(lifetime, _ => groupingEvent.FireIncoming());
      groupingEvent.Outgoing.Advise(lifetime, () => target.Value = source.Value);
    }
  }
}
