/*
 * Four component grouping choices, from Single at 0 to Customized at 3.
 */
using System;

namespace zaldaNia.jalsaTro.Layout.Partial
{
	public enum ComponentGrouping : sbyte
	{
		Single = 0,
		Connected,
		Clustering,
		Customized
	}
}
