using System;

namespace zaldaNia.Canvas.Input
{
  /// <summary>
  /// Predicate that decides whether an event should be handled.
  /// </summary>
  public delegate bool EventFilterPredicate(object eventSource, EventArgs eventArg);
}
