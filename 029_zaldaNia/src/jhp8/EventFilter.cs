/*
 * Predicate deciding whether an event from a given source passes.
 */
using System;

namespace jhp8
{
	public delegate bool EventFilter([Lh03] object eventSource, [Lh03] EventArgs eventArg);
}
