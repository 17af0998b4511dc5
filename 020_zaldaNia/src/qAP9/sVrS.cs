/*
 * Holds the edges attached to one reference node under a key. For each edge it also collects the
 * node jAye returns for that reference node.
 */
using System;
namespace qAP9
{
	internal class sVrS
	{
		private readonly object key;
		private readonly Phhn edges;
		private readonly Cqsf nodes;
		private readonly rAp6 referenceNode;
		internal sVrS(object e, rAp6 f)
		{
			key = e;
			referenceNode = f;
			edges = new Phhn();
			nodes = new Cqsf();
		}
		internal virtual object a() => key;
		internal virtual void a(zaldaNia.Algorithms.Edge A_0)
		{
			// Edges with neither end at referenceNode throw before anything is stored, which keeps
			// edges and nodes the same length. Parallel edges add the same node twice.
			if ((object)A_0.Source != referenceNode)
			{
				if ((object)A_0.Target != referenceNode)
				{
					throw new InvalidOperationException("Edge cannot be added to group because it is not adjacent to refNode");
				}
			}
			edges.Add(A_0);
			nodes.Add(A_0.jAye(referenceNode));
		}
		internal virtual rAp6 b() => referenceNode;
		internal virtual fqJR c()
		{
			return edges.thhs();
		}
		internal virtual gqJh d()
		{
			return nodes.iqsw();
		}
	}
}
