/*
 * Wraps a tree graph and its root, found as the first node with YAp5() of 0 when none is given,
 * and answers parent, leaf, root and height queries.
 */
using zaldaNia.Algorithms;

namespace qAP9
{
	internal class RootedTree
	{
		internal LqyC graph;

		internal rAp6 root;

		public RootedTree(LqyC treeGraph)
		{
			graph = treeGraph;
			FindRoot();
		}

		public RootedTree(LqyC treeGraph, rAp6 treeRoot)
		{
			graph = treeGraph;
			root = treeRoot;
		}

		public virtual rAp6 GetParent(rAp6 node)
		{
			Edge edge = GetParentEdge(node);
			if (edge != null)
			{
				return edge.Source;
			}
			return null;
		}

		public virtual Edge GetParentEdge(rAp6 node)
		{
			return node.mApB(null).SjnK;
		}

		public virtual bool IsRoot(rAp6 node)
		{
			return root == node;
		}

		/// <summary>
		/// Only GetRoot retries the search while root is null; IsRoot and GetHeight read the field
		/// as it stands, and GetHeight gives -1 if no root was found.
		/// </summary>
		public virtual rAp6 GetRoot()
		{
			if (root == null)
			{
				FindRoot();
			}
			return root;
		}

		public virtual int GetHeight()
		{
			if (root == null)
			{
				return -1;
			}
			return ComputeHeight(root);
		}

		private int ComputeHeight(rAp6 start)
		{
			NqCc depths = uhOT.chOk();
			if (start == null)
			{
				return -1;
			}
			// Height counts levels of nodes rather than edges: the root has depth 1, so a lone
			// root gives 1 and each deeper level reached by this breadth-first walk adds 1.
			int height = 1;
			qqOh queue = new qqOh();
			queue.zqOU(start);
			depths.SetInt(start, height);
			while (!queue.kqOp())
			{
				rAp6 node = (rAp6)queue.WqO9();
				int depth = depths.GetInt(node);
				if (depth > height)
				{
					height = depth;
				}
				gqJh children = node.LApb();
				while (children.vj5N())
				{
					rAp6 child = children.qjnJ;
					depths.SetInt(child, depth + 1);
					queue.zqOU(child);
					children.fj57();
				}
			}
			return height;
		}

		public virtual bool IsLeaf(rAp6 node)
		{
			return node.XApW() == 0;
		}

		private void FindRoot()
		{
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				if (nodes.qjnJ.YAp5() == 0)
				{
					root = nodes.qjnJ;
					return;
				}
				nodes.fj57();
			}
		}
	}
}
