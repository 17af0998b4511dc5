/*
 * Copies positions computed by the layouter onto the graph's node bounds. When the graph is rqyb,
 * nodes come from its original graph and bounds from its kjaj layout; otherwise the graph serves
 * as both. Nodes with no layout item are left alone, and since lk/ll give a centre while bounds
 * are placed by their corner, half the width and height is subtracted before writing.
 */
using System;

namespace qAP9
{
	internal abstract class gVIf
	{
		protected tVI9 layouter;

		protected LqyC graph;

		protected gVIf(tVI9 layouter, LqyC graph)
		{
			if (graph == null)
			{
				throw new ArgumentException("LayoutGraph must not be null");
			}

			if (layouter == null)
			{
				throw new ArgumentException("Layouter must not be null");
			}

			this.layouter = layouter;
			this.graph = graph;
		}

		public class SVIy : gVIf
		{
			public SVIy(tVI9 layouter, LqyC graph) : base(layouter, graph)
			{
			}

			/// <summary>
			/// Returns the largest step taken, so 0 means no node was more than 1.5 from its
			/// target.
			/// </summary>
			public virtual double a(double maxDistance, double factor)
			{
				IIterator cursor;
				hAuk layout;
				if (graph is rqyb)
				{
					ti original = ((rqyb) graph).OjaG;
					layout = ((rqyb) graph).kjaj;
					cursor = mqf8.a(original);
				}
				else
				{
					cursor = mqf8.a((ti) graph);
					layout = graph;
				}

				double maxMove = 0.0;
				while (cursor.HasNext())
				{
					object node = cursor.Next();
					XV8d item = layouter.a(node);
					if (item == null)
					{
						continue;
					}

					eAYX bounds = layout.yj2l(node);
					double centerX = bounds.X + bounds.Aj2A / 2.0;
					double centerY = bounds.Y + bounds.Vj2V / 2.0;
					double targetX = item.lk();
					double targetY = item.ll();
					double dx = targetX - centerX;
					double dy = targetY - centerY;
					double distance = Math.Sqrt(dx * dx + dy * dy);
					if (distance > 1.5)
					{
						// Example: distance 10, factor 0.3 and maxDistance 5 give a step of 3
						// along the direction to the target; distance 30 would be capped at 5.
						double move = Math.Min(maxDistance, distance * factor);
						maxMove = Math.Max(maxMove, move);
						double x = centerX + move * dx / distance - bounds.Aj2A / 2.0;
						double y = centerY + move * dy / distance - bounds.Vj2V / 2.0;
						bounds.Hje1(x, y);
					}
				}

				return maxMove;
			}
		}

		public class eVIS : gVIf
		{
			public eVIS(tVI9 layouter, LqyC graph) : base(layouter, graph)
			{
			}

			/// <summary>
			/// Places every node exactly at its computed centre in one pass.
			/// </summary>
			public virtual void a()
			{
				IIterator cursor;
				hAuk layout;
				if (graph is rqyb)
				{
					ti original = ((rqyb) graph).OjaG;
					layout = ((rqyb) graph).kjaj;
					cursor = mqf8.a(original);
				}
				else
				{
					cursor = mqf8.a((ti) graph);
					layout = graph;
				}

				while (cursor.HasNext())
				{
					object node = cursor.Next();
					XV8d item = layouter.a(node);
					if (item == null)
					{
						continue;
					}

					eAYX bounds = layout.yj2l(node);
					double height = bounds.Vj2V;
					double width = bounds.Aj2A;
					bounds.Hje1(item.lk() - width / 2.0, item.ll() - height / 2.0);
				}
			}
		}
	}
}
