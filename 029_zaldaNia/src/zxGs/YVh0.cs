/*
 * Extension that wraps a graph in a new oVhM; a null graph throws ArgumentNullException.
 */
using System;

namespace zxGs
{
	public static class YVh0
	{
		[Fxfb]
		public static oVhM fVhe([Fxfb] this ox6I graph)
		{
			if (graph == null)
			{
				throw new ArgumentNullException("graph");
			}
			return new oVhM(graph);
		}
	}
}
