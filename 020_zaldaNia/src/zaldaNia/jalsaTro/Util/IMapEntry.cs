/*
 * Exposes one key-value pair with a read-only key and a value replaced through SetValue.
 */
using System;

namespace zaldaNia.jalsaTro.Util
{
	public interface IMapEntry
	{
		Object Key
		{
			get;
		}

		Object Value
		{
			get;
		}

		Object SetValue(Object value);
	}
}
