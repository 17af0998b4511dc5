/*
 * Type-keyed lookup returning an object or null.
 */
using System;

namespace jhp8
{
	public interface ILookup
	{
		[CanBeNull]
		object Lookup([Lh03] Type type);
	}
}
