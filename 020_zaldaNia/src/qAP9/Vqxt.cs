/*
 * Shared base for per-node label placement over one graph and one spacing value. A subclass's HjLd
 * returns one box per label of a node, in label order. c(node) turns each box into the matching
 * label's djeQ through hjez.GjEb, and a(Cqsf) and e() repeat this for a node set or for every
 * node.
 */
using System;

namespace qAP9
{
	internal abstract class Vqxt
	{
		private LqyC graph;
		private double spacing;
		internal Vqxt(LqyC graph, double spacing)
		{
			this.graph = graph;
			this.spacing = spacing;
		}
		internal virtual double b()
		{
			return spacing;
		}
		internal virtual LqyC c()
		{
			return graph;
		}
		/// <summary>
		/// Subclasses rotate their up vector by pi when this returns true and the vector has a
		/// positive Y. Here it returns false.
		/// </summary>
		internal virtual bool d()
		{
			return false;
		}
		/// <summary>
		/// Returns the widest label box, or 0 when the node has no labels.
		/// </summary>
		internal virtual double a(rAp6 node)
		{
			double maxWidth = 0.0;
			gAYd[] labels = c().Ej2R(node);
			int index = 0; while (index < labels.Length)
			{
				nhmK box = labels[index].CjeS;
				maxWidth = System.Math.Max(maxWidth, box.Aj2A);
				index++;
			}
			return maxWidth;
		}
		/// <summary>
		/// Spacing goes only between labels: heights 10, 20 and 5 with spacing 4 give 35 + 2 * 4 =
		/// 43, and no labels give 0.
		/// </summary>
		internal virtual double b(rAp6 node)
		{
			double totalHeight = 0.0;
			gAYd[] labels = c().Ej2R(node);
			int index = 0; while (index < labels.Length)
			{
				nhmK box = labels[index].CjeS;
				if (index > 0)
				{
					totalHeight += spacing;
				}
				totalHeight += box.Vj2V;
				index++;
			}
			return totalHeight;
		}
		internal virtual void c(rAp6 node)
		{
			// Box i is paired with label i, so HjLd must return an array at least as long as
			// Ej2R's.
			nhmK[] bounds = HjLd(node);
			gAYd[] labels = graph.Ej2R(node);
			int index = 0; while (index < labels.Length)
			{
				gAYd label = labels[index];
				nhmK box = bounds[index];
				label.djeQ = label.hjez.GjEb(box, graph.yj2l(node));
				index++;
			}
		}
		internal virtual void a(Cqsf nodes)
		{
			for (gqJh cursor = nodes.iqsw(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 node = cursor.qjnJ;
				c(node);
			}
		}
		internal virtual void e()
		{
			for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 node = cursor.qjnJ;
				c(node);
			}
		}
		internal abstract nhmK[] HjLd(rAp6 node);
		internal virtual nhmK d(rAp6 node)
		{
			nhmK[] bounds = HjLd(node);
			// Returns null when the node has no labels. Otherwise the result spans from the
			// smallest qYv6/QYvB corner to the largest corner plus Aj2A and Vj2V, carrying the
			// first box's BYvb and lYvM values.
			if (bounds.Length == 0)
			{
				return null;
			}
			double maxX = double.MinValue;
			double maxY = double.MinValue;
			double minX = double.MaxValue;
			double minY = double.MaxValue;
			double upX = bounds[0].BYvb();
			double upY = bounds[0].lYvM();
			int index = 0; while (index < bounds.Length)
			{
				minX = System.Math.Min(minX, bounds[index].qYv6());
				minY = System.Math.Min(minY, bounds[index].QYvB());
				maxX = System.Math.Max(maxX, bounds[index].qYv6() + bounds[index].Aj2A);
				maxY = System.Math.Max(maxY, bounds[index].QYvB() + bounds[index].Vj2V);
				index++;
			}
			return new nhmK(minX, minY, maxX - minX, maxY - minY, upX, upY);
		}
	}
}
