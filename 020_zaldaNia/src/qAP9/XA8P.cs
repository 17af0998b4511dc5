/*
 * Inserts every node's box, centred on the node, into the spatial index with the node as payload.
 * Each cell then stores the index's bYlG result for it under RlMN.slM7 and drops it again in sjN8.
 * Overriding a changes the box size used.
 */
using zaldaNia.Algorithms;
using zaldaNia.Annotations;
using zaldaNia.Graph;
using zaldaNia.Graph.LabelModels;
using zaldaNia.Layout;
using zaldaNia.Layout.HierarchicLayout;
using zaldaNia.Layout.Labeling;
using zaldaNia.Layout.Orthogonal;
using zaldaNia.Layout.Router.Polyline;
using zaldaNia.Layout.Router.VisibilityGraph;
using zaldaNia.Layout.Tree;
using zaldaNia.Utils;

namespace qAP9 {
	internal class XA8P : uAKT
	{

		public override void ijNa(QlNU graph, Plic index)
		{
			base.ijNa(graph, index);
			LqyC layoutGraph = graph.XjKM;
			gqJh nodes = layoutGraph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				Bhm5 size = a(layoutGraph, node);
				fhpl center = layoutGraph.JjK9(node);
				// For example, a node centred at (50, 20) with size 10 by 6 gets its box at (45,
				// 17).
				double x = center.X - size.EhmX * 0.5;
				double y = center.Y - size.rhmJ * 0.5;
				DjNf().uYlP(new vAxE(x, y, size.EhmX, size.rhmJ), node);
				nodes.fj57();
			}
		}
        public override void YjND(wlMu cell)
		{
            cell.IYlM(RlMN.slM7, DjNf().bYlG(cell));
		}
        public override void sjN8(wlMu cell)
		{
            cell.hYl7(RlMN.slM7);
		}

		protected virtual Bhm5 a(LqyC layoutGraph, rAp6 node)
		{
			return layoutGraph.Hja9(node);
		}
	}
}
