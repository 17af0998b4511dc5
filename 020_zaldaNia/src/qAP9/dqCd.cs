/*
 * Keeps a disjoint-set partition of a graph's nodes on top of oqCD, with one element per node
 * stored at the node's mApJ index, so the array sized by graph.qAm8() must cover every such index.
 * a merges two nodes' sets, b(node) returns the node at its set's root, and b(first, second) tells
 * whether two nodes share a set.
 */
namespace qAP9
{
	internal class dqCd
	{
		internal oqCD.OqC8[] WqCx;

		internal oqCD uqCg;

		public dqCd(zaldaNia.Algorithms.Graph graph)
		{
			this.WqCx = new oqCD.OqC8[graph.qAm8()];
			this.uqCg = new oqCD();

			gqJh nodes = graph.Vjbm();

			while (true)
			{
				if (!nodes.vj5N())
				{
					break;
				}
				this.WqCx[nodes.qjnJ.mApJ()] = this.uqCg.a((object)nodes.qjnJ);
				nodes.fj57();
			}
		}

		public virtual void a(rAp6 first, rAp6 second)
		{
			this.uqCg.b(this.GetElement(first), this.GetElement(second));
		}

		public virtual rAp6 b(rAp6 node)
		{
			return this.GetNode(this.uqCg.a(this.GetElement(node)));
		}

		public virtual bool b(rAp6 first, rAp6 second)
		{
			return this.b(first) == this.b(second);
		}

		private oqCD.OqC8 GetElement(rAp6 node)
		{
			return this.WqCx[node.mApJ()];
		}

		private rAp6 GetNode(oqCD.OqC8 element)
		{
			if (element != null)
			{
				return (rAp6)this.uqCg.c(element);
			}
			return null;
		}
	}
}
