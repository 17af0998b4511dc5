/*
 * Maps nodes and edges to gridding entries by casting them straight to rAp6 and Edge, so any other
 * type throws InvalidCastException.
 */
using qAw7;
using qAx7;
using qAD2;
using qAF7;
using qABP;
using qABp;
using qAcN;

using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Util;

namespace qAP9
{
	internal class cVav : MVsV
	{
		public override iVD8.DV8p LjXQ(iVD8 gridding, object node)
		{
			return gridding.b((rAp6)node);
		}

		public override iVD8.DV8P njX4(iVD8 gridding, object edge)
		{
			return gridding.b((zaldaNia.Algorithms.Edge)edge);
		}
	}
}
