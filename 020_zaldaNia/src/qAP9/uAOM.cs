/*
 * Tests for or counts overlaps between a graph's node rectangles, which can optionally be widened
 * by label boxes. Both b and c build one NodeBox per node, create a klQi on the graph and let
 * lAu0.MAu6 feed box pairs to an OverlapCounter. b stops at the first counted pair by throwing
 * OverlapFoundException, while c tallies all counted pairs in a one-element array shared with the
 * counter. With DAON false, a pair where one node lies inside the other, group node is not
 * counted.
 */
using System;

namespace qAP9
{
	internal class uAOM
	{
		internal bool DAON;

		internal bool zAO7;

		internal uAOM(bool ignoreGroups, bool withLabels)
		{
			this.DAON = ignoreGroups;
			this.zAO7 = withLabels;
		}

		internal virtual bool b(LqyC graph)
		{
			qqOh list = this.CreateBoxes(graph);
			klQi cluster = new klQi(graph);
			try
			{
				lAu0.MAu6(list, new uAOM.OverlapCounter(this, cluster, true, new int[1]));
			}
			catch (uAOM.OverlapFoundException)
			{
				cluster.TjeK();
				return true;
			}
			cluster.TjeK();
			return false;
		}

		///             
		/// <summary>
		/// returns the number of overlaps between the nodes of the graph.
		/// </summary>
		/// 
		internal virtual int c(LqyC graph)
		{
			qqOh list = this.CreateBoxes(graph);
			klQi cluster = new klQi(graph);
			// The one-element array lets the counter increment a value that the caller reads
			// afterwards.
			int[] array = new int[1];
			lAu0.MAu6(list, new uAOM.OverlapCounter(this, cluster, false, array));
			cluster.TjeK();
			return array[0];
		}

		private qqOh CreateBoxes(LqyC graph)
		{
			qqOh list = new qqOh();
			gqJh cursor = graph.Vjbm();
			while (cursor.vj5N())
			{
				rAp6 nAp = cursor.qjnJ;
				list.Add(new uAOM.NodeBox(nAp, graph, this.zAO7));
				cursor.fj57();
			}
			return list;
		}

		private class OverlapCounter : lAu0.wAuB
		{
			private readonly klQi grouping;

			private readonly bool stopAtFirst;

			private readonly int[] count;

			private readonly uAOM owner;

			public OverlapCounter(uAOM owner, klQi grouping, bool stopAtFirst, int[] count)
			{
				this.owner = owner;
				this.grouping = grouping;
				this.stopAtFirst = stopAtFirst;
				this.count = count;
			}

			public virtual void Ej2q(object first, object second)
			{
				uAOM.NodeBox box = (uAOM.NodeBox) first;
				uAOM.NodeBox box2 = (uAOM.NodeBox) second;
				if (this.Counts(box, box2))
				{
					if (this.stopAtFirst)
					{
						throw new uAOM.OverlapFoundException();
					}
					this.count[0]++;
				}
			}

			private bool Counts(uAOM.NodeBox first, uAOM.NodeBox second)
			{
				if (this.grouping == null)
				{
					return true;
				}
				// When DAON is set, group nesting is ignored and every reported pair counts.
				if (this.owner.DAON)
				{
					return true;
				}
				rAp6 nAp = first.node;
				rAp6 nAp2 = second.node;
				// A pair of two ordinary nodes always counts; only pairs involving a group node
				// need the nesting test.
				if (!this.grouping.gYU8(nAp) && !this.grouping.gYU8(nAp2))
				{
					return true;
				}
				if (this.IsInside(nAp, nAp2))
				{
					return false;
				}
				if (this.IsInside(nAp2, nAp))
				{
					return false;
				}
				return true;
			}

			private bool IsInside(rAp6 node, rAp6 group)
			{
				if (!this.grouping.gYU8(group))
				{
					return false;
				}
				rAp6 parent = node;
				// Walks up the MYUt parent chain to any depth until it reaches group or runs out
				// at null.
				while (parent != null)
				{
					parent = this.grouping.MYUt(parent);
					if ((object) parent == (object) group)
					{
						return true;
					}
				}
				return false;
			}
		}

		///             
		/// <summary>
		/// wrapper class for node rectangles
		/// </summary>
		/// 
		private class NodeBox : pAuO
		{
			internal readonly rAp6 node;

			private readonly vAxE bounds;

			public NodeBox(rAp6 node, LqyC graph, bool withLabels)
			{
				this.node = node;
				this.bounds = uAOM.NodeBox.GetBounds(this.node, graph, withLabels);
			}

			public virtual vAxE sjev()
			{
				return this.bounds;
			}

			private static vAxE GetBounds(rAp6 node, LqyC graph, bool withLabels)
			{
				vAxE rectangle = Wlql.hlqG(graph, node);
				if (withLabels)
				{
					gAYd[] labels = graph.bjL5(node);
					for (int i = 0; i < labels.Length; i++)
					{
						// Each label's box is merged in, so a label sticking out of the node
						// enlarges the tested area.
						vAxE rectangle2 = labels[i].hjez.HjEM(labels[i].CjeS.lj5o, graph.yj2l(node), labels[i].djeQ).Oje4;
						rectangle = uAOM.NodeBox.Union(rectangle, rectangle2);
					}
				}
				return rectangle;
			}

			private static vAxE Union(vAxE first, vAxE second)
			{
				// The union of (0, 0, 10, 10) and (8, -2, 5, 4) has left 0, top -2, right 13 and
				// bottom 10, which gives (0, -2, 13, 12).
				double x = Math.Min(first.BAxN, second.BAxN);
				double num = Math.Min(first.cAx7, second.cAx7);
				double num2 = Math.Max(first.BAxN + first.EhmX, second.BAxN + second.EhmX);
				double num3 = Math.Max(first.cAx7 + first.rhmJ, second.cAx7 + second.rhmJ);
				return new vAxE(x, num, num2 - x, num3 - num);
			}
		}

		[Serializable]
		private class OverlapFoundException : Exception
		{
			public OverlapFoundException()
			{
			}
		}
	}
}
