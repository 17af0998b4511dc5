using System;

namespace zaldaNia.Canvas.Input {

  /// <summary>
  /// A predicate for events.
  /// </summary>
  public delegate bool EventFilter(object eventSource, EventArgs eventArg);
}
