/*
 * Queue entry pairing a graph node with its index, used by aVFw's shortest-path search.
 */
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Util;

namespace qAP9
{
	internal class BVTv
	{
		//コンストラクター
		internal BVTv(rAp6 node, int index)
		{
			HVTE = node;
			sVTe = index;
		}

		//node
		internal rAp6 HVTE;
		//node ごとのidを持つ
		internal int sVTe;
		internal int SVT2;
		internal int HVTB;
	}
}
