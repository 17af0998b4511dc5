using System;
using System.Collections.Generic;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout.Tree
{
	/// <summary>
	/// Lays out a tree so that it stays about as wide as it is high: with the root placement
	/// <see cref="PlacementCornerTop"/> each node sits at the top left corner of its subtree, and the subtrees of its
	/// children follow below it, indented by the bend distance, in rows whose width is kept near the square root of
	/// the children's total area; the horizontal and vertical spaces separate neighbouring subtrees and rows. Edges are
	/// made straight. Written from its caller (the orthogonal layouter's tree style, which sets these members and runs
	/// it through <see cref="TreeComponentLayouter"/>).
	/// </summary>
	public class AspectRatioTreeLayouter : MultiStageLayouter
	{
		/// <summary>The root at the top left corner of its subtree, the children below it.</summary>
		public const int PlacementCornerTop = 0;

		private int rootPlacement = PlacementCornerTop;
		private double verticalSpace = 10d;
		private double horizontalSpace = 10d;
		private double bendDistance = 10d;

		public virtual int RootPlacement
		{
			get { return rootPlacement; }
			set { rootPlacement = value; }
		}

		public virtual double VerticalSpace
		{
			get { return verticalSpace; }
			set { verticalSpace = value; }
		}

		public virtual double HorizontalSpace
		{
			get { return horizontalSpace; }
			set { horizontalSpace = value; }
		}

		public virtual double BendDistance
		{
			get { return bendDistance; }
			set { bendDistance = value; }
		}

		public override void PerformLayout(LayoutGraph graph)
		{
			DoLayout(graph);
		}

		/// <summary>The whole run: the enabled stages around <see cref="LayoutCore"/>.</summary>
		public virtual void DoLayout(LayoutGraph graph)
		{
			base.PerformLayout(graph);
		}

		public override bool CanLayoutCore(LayoutGraph graph)
		{
			return graph.NodeCount == 0 || TreeAlgorithms.IsTree(graph);
		}

		public override void LayoutCore(LayoutGraph graph)
		{
			if (graph.NodeCount == 0)
			{
				return;
			}
			Node root = TreeAlgorithms.GetRoot(graph);
			Dictionary<Node, Dimension2D> blocks = new Dictionary<Node, Dimension2D>();
			Measure(graph, root, blocks);
			Place(graph, root, graph.GetX(root), graph.GetY(root), blocks);
			for (IEdgeCursor edgeCursor = graph.CreateEdgeCursor(); edgeCursor.Ok; edgeCursor.Next())
			{
				LayoutHelper.ResetPath(graph, edgeCursor.Edge);
			}
		}

		/// <summary>The size of the node's subtree as it is arranged.</summary>
		private Dimension2D Measure(LayoutGraph graph, Node node, Dictionary<Node, Dimension2D> blocks)
		{
			for (INodeCursor children = node.CreateSuccessorCursor(); children.Ok; children.Next())
			{
				Measure(graph, children.Node, blocks);
			}
			Dimension2D rows = ArrangeRows(node, blocks, null);
			Dimension2D block = rows.Width > 0d
				? new Dimension2D(Math.Max(graph.GetWidth(node), bendDistance + rows.Width), graph.GetHeight(node) + verticalSpace + rows.Height)
				: new Dimension2D(graph.GetWidth(node), graph.GetHeight(node));
			blocks[node] = block;
			return block;
		}

		private void Place(LayoutGraph graph, Node node, double x, double y, Dictionary<Node, Dimension2D> blocks)
		{
			graph.SetTopLeft(node, x, y);
			List<KeyValuePair<Node, Point2D>> offsets = new List<KeyValuePair<Node, Point2D>>();
			ArrangeRows(node, blocks, offsets);
			double left = x + bendDistance;
			double top = y + graph.GetHeight(node) + verticalSpace;
			foreach (KeyValuePair<Node, Point2D> offset in offsets)
			{
				Place(graph, offset.Key, left + offset.Value.X, top + offset.Value.Y, blocks);
			}
		}

		/// <summary>
		/// Puts the blocks of the node's children in rows no wider than the square root of their total area (or the
		/// widest block): adds each child's offset from the rows' top left corner to the given list, if any, and
		/// returns the size of the rows.
		/// </summary>
		private Dimension2D ArrangeRows(Node node, Dictionary<Node, Dimension2D> blocks, List<KeyValuePair<Node, Point2D>> offsets)
		{
			double rowWidthLimit = 0d;
			double area = 0d;
			for (INodeCursor children = node.CreateSuccessorCursor(); children.Ok; children.Next())
			{
				Dimension2D child = blocks[children.Node];
				area += child.Width * child.Height;
				rowWidthLimit = Math.Max(rowWidthLimit, child.Width);
			}
			rowWidthLimit = Math.Max(rowWidthLimit, Math.Sqrt(area));
			double width = 0d;
			double height = 0d;
			double rowWidth = 0d;
			double rowHeight = 0d;
			for (INodeCursor children = node.CreateSuccessorCursor(); children.Ok; children.Next())
			{
				Dimension2D child = blocks[children.Node];
				if (rowWidth > 0d && rowWidth + horizontalSpace + child.Width > rowWidthLimit)
				{
					width = Math.Max(width, rowWidth);
					height += rowHeight + verticalSpace;
					rowWidth = 0d;
					rowHeight = 0d;
				}
				double childX = rowWidth + (rowWidth > 0d ? horizontalSpace : 0d);
				if (offsets != null)
				{
					offsets.Add(new KeyValuePair<Node, Point2D>(children.Node, new Point2D(childX, height)));
				}
				rowWidth = childX + child.Width;
				rowHeight = Math.Max(rowHeight, child.Height);
			}
			return new Dimension2D(Math.Max(width, rowWidth), height + rowHeight);
		}
	}
}
