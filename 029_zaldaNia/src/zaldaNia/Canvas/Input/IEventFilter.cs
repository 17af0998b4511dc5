/*
 * Predicate over an event's source and arguments that reports whether the event is accepted.
 */
namespace zaldaNia.Canvas.Input
{
    using System;

    public interface IEventFilter
    {
        bool Accepts(object eventSource, EventArgs eventArg);
    }
}
