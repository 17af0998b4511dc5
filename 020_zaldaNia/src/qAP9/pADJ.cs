/*
 * Registers with DjNf an enlarged rectangle for nodes, each wrapped in a NodeTag. For each cell,
 * it stores the tagged nodes returned by DjNf().HYq3 that do not also appear there as plain rAp6
 * entries. ijNa builds the rectangles once per graph, YjND stores the set under RlMN.plMk, and
 * sjN8 passes the same key to hYl7.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;
using zaldaNia.Layout.Router.Polyline;

namespace qAP9
{
	internal class pADJ : uAKT
	{
		public override void ijNa(QlNU graph, Plic data)
		{
			base.ijNa(graph, data);
			LqyC layout = graph.XjKM;
			double spacing = graph.AjcI.Ojky();
			// Nothing is registered when spacing is zero and Wlql.nlqh is false. Nodes for which
			// Hjkq().b holds are skipped.
			if (spacing > 0.0 || Wlql.nlqh(layout))
			{
				gqJh cursor = layout.Vjbm();
				while (cursor.vj5N())
				{
					rAp6 node = cursor.qjnJ;
					if (!graph.Hjkq().b(node))
					{
						vAxE bounds = layout.QjaU(node);
						Wlql insets = Wlql.xlqR(layout, node);
						if (spacing > 0.0 || !Wlql.Alqj.Equals(insets))
						{
							// Same enlargement as IsNear in the cost classes: spacing on every
							// side plus the node's insets.
							vAxE rect = new vAxE(bounds.X - spacing - insets.plqu, bounds.Y - spacing - insets.ilqY, bounds.Width + 2.0 * spacing + insets.plqu + insets.ilqO, bounds.Height + 2.0 * spacing + insets.ilqY + insets.Mlq3);
							DjNf().uYlP(rect, new NodeTag(node));
						}
					}
					cursor.fj57();
				}
			}
		}

		public override void YjND(wlMu cell)
		{
			IList<object> items = DjNf().HYq3(cell);
			Lqf3 value = null;
			lqaY nodes = new lqaY(items.Count);
			for (int i = 0; i < items.Count; i++)
			{
				YlMA item = (YlMA)items[i];
				if (item.tYlv() is rAp6)
				{
					nodes.a(item.tYlv());
				}
			}
			// The NodeTag pass runs only when items.Count exceeds nodes.a(); tagged nodes matched
			// by nodes.d are left out.
			if (items.Count > nodes.a())
			{
				for (int j = 0; j < items.Count; j++)
				{
					YlMA item = (YlMA)items[j];
					if (item.tYlv() is NodeTag)
					{
						rAp6 node = ((NodeTag)item.tYlv()).Node;
						if (!nodes.d((object)node))
						{
							if (value == null)
							{
								value = new Lqf3();
							}
							value.Add(node);
						}
					}
				}
			}
			// A cell with no such nodes still gets Eqfc.sqfd under the same key.
			if (value != null)
			{
				cell.IYlM(RlMN.plMk, value);
			}
			else
			{
				cell.IYlM(RlMN.plMk, Eqfc.sqfd);
			}
		}

		public override void sjN8(wlMu cell)
		{
			cell.hYl7(RlMN.plMk);
		}

		/// <summary>
		/// Lets YjND tell rectangles added by ijNa apart from entries whose tYlv() is an rAp6
		/// itself.
		/// </summary>
		private class NodeTag
		{
			internal readonly rAp6 Node;

			internal NodeTag(rAp6 node)
			{
				Node = node;
			}
		}
	}
}
