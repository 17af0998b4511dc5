/*
 * Delegate types for input, action and tap event handlers, and a predicate that returns true or
 * false for an event.
 */
using System;

namespace zaldaNia.Canvas.Input
{
    public delegate void InputEventHandler(object sender, InputEventArgs me);

    public delegate bool EventPredicate(object eventSource, EventArgs eventArg);

    public delegate void ActionEventHandler(object sender, ActionEventArgs args);

    public delegate void TapEventHandler(object sender, TapEventArgs te);
}
