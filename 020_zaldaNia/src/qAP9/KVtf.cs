/*
 * Substructure whose stage lays its nodes out with CljO, rooted at the node given by the owner's
 * a. Before the layout, every node becomes a square around its own center. Afterwards, nodes with
 * a saved size get that size back around their new center. The root flag and the size map are
 * removed at the end, and edges are ordered by their nAyb values.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Geometry;

namespace qAP9
{
	internal class KVtf : YVCL
	{
		private static readonly double Sqrt2 = Math.Sqrt(2);

		internal KVtf(Cqsf nodes, LqyC graph, double spacing, double distance, bool enabled) : base(nodes, graph, spacing, distance, enabled)
		{
		}

		internal override IVCf CjWs()
		{
			return new HVtZ(this);
		}

		internal class HVtZ : IVCf
		{
			private readonly KVtf owner;

			protected internal override void yjWw(LqyC graph)
			{
				rAp6 root = owner.a(graph, this);
				graph.ujeh(CljO.Alj9, new RootPredicate(root));
				NqCc originalSizes = graph.IjbT();
				EnlargeNodes(graph, originalSizes);
				CljO layouter = new CljO();
				layouter.bjcK(owner.HVCn);
				layouter.IjXY(owner.kVCs);
				layouter.MjLr = new EdgeOrderComparer();
				layouter.ApplyLayout(graph);
				RestoreNodeSizes(graph, originalSizes);
				graph.Djb6(originalSizes);
				graph.Ijbk(CljO.Alj9);
			}

			private void EnlargeNodes(LqyC graph, NqCc originalSizes)
			{
				gqJh nodes = graph.Vjbm();
				while (nodes.vj5N())
				{
					rAp6 node = nodes.qjnJ;
					originalSizes.Set(node, graph.Hja9(node));
					fhpl center = graph.JjK9(node);
					// The square's side is at least the node's diagonal: a 30 by 40 node becomes a
					// square of about 56.6, which is more than its diagonal of 50.
					double size = Math.Max(graph.rjam(node), graph.Cjap(node)) * KVtf.Sqrt2;
					graph.Mjem(node, size, size);
					graph.djKu(node, center);
					nodes.fj57();
				}
			}

			private void RestoreNodeSizes(LqyC graph, NqCc originalSizes)
			{
				gqJh nodes = graph.Vjbm();
				while (nodes.vj5N())
				{
					rAp6 node = nodes.qjnJ;
					// Only nodes that had a size saved are restored, and the center is kept so the
					// placement from the layout stays.
					if (originalSizes.Get(node) != null)
					{
						fhpl center = graph.JjK9(node);
						graph.Mjem(node, (Bhm5)originalSizes.Get(node));
						graph.djKu(node, center);
					}
					nodes.fj57();
				}
			}

			internal HVtZ(KVtf owner)
			{
				this.owner = owner;
			}

			private sealed class RootPredicate : DataProviderBase
			{
				private readonly rAp6 root;

				public RootPredicate(rAp6 root)
				{
					this.root = root;
				}

				public override bool GetBool(object item)
				{
					return item.Equals(root);
				}
			}

			private sealed class EdgeOrderComparer : IComparer<object>
			{
				public int Compare(object x, object y)
				{
					return aA0I.a(((Edge)x).nAyb(), ((Edge)y).nAyb());
				}
			}
		}
	}
}
