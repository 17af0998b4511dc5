/*
 * Enlarges each node whose width or height is below the set minimums, runs the core layout on the
 * enlarged graph, then shrinks those nodes back to their original size around the center the core
 * layout gave them. A node map keeps the original sizes and a node list records the changed nodes,
 * so only those are restored.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout
{

	public class MinimumNodeSizeStage : CoreDelegatingLayouter
	{
		private double minHeight;
		private double minWidth;
	
		public MinimumNodeSizeStage(ILayoutStage core, double minWidth, double minHeight) : base()
		{
			this.minHeight = minHeight;
			this.minWidth = minWidth;
			CoreLayouter = core;
		}
		public MinimumNodeSizeStage(ILayoutStage core) : this(core, 1, 1)
		{
		}
		public override bool CanLayout(LayoutGraph graph)
		{
			return CanApplyCoreLayout(graph);
		}
		public override void PerformLayout(LayoutGraph graph)
		{
			INodeMap boxSizesMap = graph.CreateNodeMap();
			NodeList changedBoxNodes = new NodeList();
			INodeCursor nc = graph.CreateNodeCursor();
			while (nc.Ok)
			{
				Node node = nc.Node;
				Dimension2D box = graph.GetSize(node);
				if (box.Width < minWidth || box.Height < minHeight)
				{
					boxSizesMap.Set(node, box);
					graph.SetSize(node, Math.Max(minWidth, box.Width), Math.Max(minHeight, box.Height));
					changedBoxNodes.Add(node);
				}
				nc.Next();
			}
			ApplyCoreLayout(graph);
			INodeCursor nc2 = changedBoxNodes.Nodes();
			while (nc2.Ok)
			{
				Node node = nc2.Node;
				Dimension2D size = (Dimension2D) boxSizesMap.Get(node);
				Point2D center = graph.GetCenter(node);
				graph.SetSize(node, size);
				// The center is read before the resize and set again afterwards, so the restored
				// node stays centered where the core layout placed it.
				graph.SetCenter(node, center);
				nc2.Next();
			}
			graph.DisposeNodeMap(boxSizesMap);
		}
	}
	
}
