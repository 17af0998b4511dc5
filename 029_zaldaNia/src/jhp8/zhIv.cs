/*
 * This yields a sequence of Phdo items for the given qhNH context.
 */
using System.Collections.Generic;

namespace jhp8
{
	public interface zhIv
	{
		[Lh03]
		IEnumerable<Phdo> DYMU([Lh03] qhNH context);
	}
}
