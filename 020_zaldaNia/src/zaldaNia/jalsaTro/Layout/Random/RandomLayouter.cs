/*
 * Places every node of a graph at a random center within a bounding rectangle; edge routes are not
 * computed. The rectangle is shrunk by half the largest node width and height on each side, so
 * node centers leave room for the largest node. Draws come from a generator seeded by Seed, which
 * defaults to the current time in milliseconds. Running again with the same seed and node order
 * gives the same placement.
 */
using System;
using zaldaNia.jalsaTro.Layout.Random;
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.Layout.Multipage;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util.Geom;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout.Random
{
		public class RandomLayouter : MultiStageLayouter
	{
		private zaldaNia.jalsaTro.Util.Geom.Rectangle layoutBounds = new zaldaNia.jalsaTro.Util.Geom.Rectangle(0, 0, 500, 500);

		private long seed;

		/// <summary>
		/// Turns off the component stage and, when the grouping stage is a GroupingLayouter, keeps
		/// empty group nodes visible.
		/// </summary>
		public RandomLayouter()
		{
			ComponentLayouterEnabled = false;
			this.seed = zaldaNia.jalsaTro.Util.MathUtils.CurrentTimeMillis();
			ICoreLayoutStage stage = GroupingStage;
			if (stage is zaldaNia.jalsaTro.Layout.Grouping.GroupingLayouter)
			{
				((zaldaNia.jalsaTro.Layout.Grouping.GroupingLayouter)stage).HidingEmptyGroupNodes = false;
			}
		}

		public virtual zaldaNia.jalsaTro.Util.Geom.Rectangle LayoutBounds
		{
			get
			{
				return this.layoutBounds;
			}
			set
			{
				this.layoutBounds = value;
			}
		}

		public override bool CanLayoutCore(LayoutGraph graph)
		{
			return true;
		}

		public override void LayoutCore(LayoutGraph graph)
		{
			LayoutHelper.ResetPaths(graph);
			double maxWidth = 0.0;
			double maxHeight = 0.0;
			INodeCursor nodeCursor = graph.GetNodeCursor();
			for (; nodeCursor.Ok; nodeCursor.Next())
			{
				maxWidth = System.Math.Max(maxWidth, graph.GetWidth(nodeCursor.Node));
				maxHeight = System.Math.Max(maxHeight, graph.GetHeight(nodeCursor.Node));
			}
			RectangleBase area = new RectangleBase.Double();
			// With bounds 0, 0, 500, 500 and a largest node of 40 by 30, the area starts at (20,
			// 15) and spans 460 by 470. Centers therefore fall between 20 and 480 in x and between
			// 15 and 485 in y.
			area.SetFrame(this.layoutBounds.x + maxWidth / 2, this.layoutBounds.y + maxHeight / 2, this.layoutBounds.width - maxWidth, this.layoutBounds.height - maxHeight);
			// A new generator is made on each call, so repeated layouts with one seed repeat the
			// same sequence.
			zaldaNia.jalsaTro.Util.Random random = new zaldaNia.jalsaTro.Util.Random(this.seed);
			INodeCursor cursor = graph.GetNodeCursor();
			for (; cursor.Ok; cursor.Next())
			{
				Point2D center = new Point2D(random.NextDouble() * area.Width + area.X, random.NextDouble() * area.Height + area.Y);
				graph.SetCenter(cursor.Node, center);
			}
		}

		public virtual long Seed
		{
			get
			{
				return this.seed;
			}
			set
			{
				this.seed = value;
			}
		}
	}
}
