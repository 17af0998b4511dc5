/*
 * Delegate that inspects an event's source and arguments and answers with a bool.
 */
namespace zaldaNia.Canvas.Input
{
    using System;

    public delegate bool ConditionalEventHandler(object eventSource, EventArgs eventArg);
}
