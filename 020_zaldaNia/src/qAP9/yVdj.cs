/*
 * Runs the inherited Yj5Q for each tree node in a worklist seeded with tree.hg(). Nodes with hk()
 * true go straight into result. Each other node is prepared through QVkx.b, run between
 * hider.uY6b() and hider.XY6N(), and the tree nodes for its results are queued.
 */
using zaldaNia.Algorithms;
using zaldaNia.Collections;

namespace qAP9
{
	internal class yVdj : hV10
	{
		private Graph graph;

		private QV7c tree;

		private QVkx subdivision;

		public yVdj(Graph graph, QV7c tree)
		{
			this.graph = graph;
			this.tree = tree;
		}

		public override void Yj5Q(Cqsf result)
		{
			QVkx decomposition = new QVkx(graph, tree);
			decomposition.f();
			decomposition.c();
			qqOh pending = new qqOh();
			Cqsf partial = new Cqsf();
			chOO hider = new chOO(graph);
			decomposition.d();
			pending.zqOU(tree.hg());
			while (!pending.kqOp())
			{
				nV7W treeNode = (nV7W)pending.WqO9();
				if (treeNode.hk())
				{
					result.XqOG(treeNode.a());
					continue;
				}
				decomposition.b(treeNode);
				hider.uY6b();
				// Cleared each round, so only this node's results get queued.
				partial.Clear();
				gd(graph);
				base.Yj5Q(partial);
				gqJh cursor = partial.iqsw();
				cursor.wj5d();
				while (cursor.vj5N())
				{
					pending.zqOU(tree.a(cursor.qjnJ));
					cursor.pj5k();
				}
				hider.XY6N();
				decomposition.a(treeNode);
			}
			decomposition.e();
			decomposition.Vjew();
			decomposition.b();
		}
	}
}
