/*
 * Holds, for one node, three port locators on each of four sides, plus an edge list that is
 * created only when needed. The constructor fills all twelve slots from one locator family. It
 * uses xqj2 with the settings spacing when settings.b() holds and settings.a reports Grid for the
 * node. Otherwise it uses yq2l when any edge of the node has a positive style thickness, and qqjk
 * in all other cases. The accessors mask side numbers into 0..3 and read that side's three
 * consecutive slots.
 */
using YEdge = zaldaNia.Algorithms.Edge;

namespace qAP9
{
	
	/// <summary>
	/// Provides the port locators and the extent of a node for each of its four sides.
	/// </summary>
	internal class Fq6J : oq3u
	{
		private eAYX nodeLayout;
		private OVzP[] locators;
		private Phhn edges;

		internal Fq6J(rAp6 node, LqyC graph, Hqjg settings, pVhg styles)
		{
			nodeLayout = graph.yj2l(node);
			// Side s owns slots 3s, 3s+1 and 3s+2; only slot 3s+2 is built with the flag set to
			// true.
			locators = new OVzP[12];
			if (settings.b() && settings.a(node, graph) == dlDc.Grid)
			{
				double spacing = settings.a();
				locators[0] = new xqj2(nodeLayout, 0, spacing, false);
				locators[1] = new xqj2(nodeLayout, 0, spacing, false);
				locators[2] = new xqj2(nodeLayout, 0, spacing, true);
				locators[3] = new xqj2(nodeLayout, 1, spacing, false);
				locators[4] = new xqj2(nodeLayout, 1, spacing, false);
				locators[5] = new xqj2(nodeLayout, 1, spacing, true);
				
				locators[6] = new xqj2(nodeLayout, 2, spacing, false);
				locators[7] = new xqj2(nodeLayout, 2, spacing, false);
				locators[8] = new xqj2(nodeLayout, 2, spacing, true);
				locators[9] = new xqj2(nodeLayout, 3, spacing, false);
				locators[10] = new xqj2(nodeLayout, 3, spacing, false);
				locators[11] = new xqj2(nodeLayout, 3, spacing, true);
			}
			else if (HasThickEdge(node, styles))
			{
				locators[0] = new yq2l(nodeLayout, 0, false, styles);
				locators[1] = new yq2l(nodeLayout, 0, false, styles);
				locators[2] = new yq2l(nodeLayout, 0, true, styles);
				locators[3] = new yq2l(nodeLayout, 1, false, styles);
				locators[4] = new yq2l(nodeLayout, 1, false, styles);
				locators[5] = new yq2l(nodeLayout, 1, true, styles);
				
				locators[6] = new yq2l(nodeLayout, 2, false, styles);
				locators[7] = new yq2l(nodeLayout, 2, false, styles);
				locators[8] = new yq2l(nodeLayout, 2, true, styles);
				locators[9] = new yq2l(nodeLayout, 3, false, styles);
				locators[10] = new yq2l(nodeLayout, 3, false, styles);
				locators[11] = new yq2l(nodeLayout, 3, true, styles);
			}
			else
			{
				locators[0] = new qqjk(nodeLayout, 0, false);
				locators[1] = new qqjk(nodeLayout, 0, false);
				locators[2] = new qqjk(nodeLayout, 0, true);
				locators[3] = new qqjk(nodeLayout, 1, false);
				locators[4] = new qqjk(nodeLayout, 1, false);
				locators[5] = new qqjk(nodeLayout, 1, true);
				
				locators[6] = new qqjk(nodeLayout, 2, false);
				locators[7] = new qqjk(nodeLayout, 2, false);
				locators[8] = new qqjk(nodeLayout, 2, true);
				locators[9] = new qqjk(nodeLayout, 3, false);
				locators[10] = new qqjk(nodeLayout, 3, false);
				locators[11] = new qqjk(nodeLayout, 3, true);
			}
		}
		
		/// <summary>
		/// Returns at the first edge from node.QApv() whose style Thickness is above zero; a node
		/// without such an edge gives false.
		/// </summary>
		private bool HasThickEdge(rAp6 node, pVhg styles)
		{
			fqJR it;
			for (it = node.QApv(); it.vj5N(); it.fj57())
			{
				if (styles.Ajgf(it.SjnK).Thickness > 0)
				{
					return true;
				}
			}
			return false;
		}
		
		public virtual OVzP ojtS(int side)
		{
			// (4 + side) & 3 maps any side into 0..3: side -1 gives 3 and reads slot 9, and side 5
			// gives 1 and reads slot 3.
			return locators[(4 + side & 3) * 3];
		}
		public virtual OVzP ejtQ(int side)
		{
			return locators[2 + (4 + side & 3) * 3];
		}
		public virtual OVzP Ajt4(int side)
		{
			return locators[1 + (4 + side & 3) * 3];
		}
		
		public virtual double yjtz(int side)
		{
			side = 4 + side & 3;
			// Odd sides (1 and 3) report Vj2V of the node layout, and even sides report Aj2A.
			if ((side & 1) == 1)
			{
				return nodeLayout.Vj2V;
			}
			return nodeLayout.Aj2A;
		}
		
		public virtual int XjLH(int side)
		{
			side = (4 + side & 3) * 3;
			// The post-increments walk the side's three slots in turn, so side 2 sums djrH of
			// slots 6, 7 and 8.
			return locators[side++].djrH() + locators[side++].djrH() + locators[side++].djrH();
		}
		
		public virtual Phhn zjLA()
		{
			return edges;
		}
		
		public virtual HhGx yjLq()
		{
			// Stays null until yjLV has added the first edge.
			return edges == null ? null : edges.kqOD;
		}
		
		
		public virtual void yjLV(YEdge edge)
		{
			// The list is created on the first call only, so zjLA returns null before any edge is
			// added.
			if (edges == null)
			{
				edges = new Phhn();
			}
			edges.Add(edge);
		}
	}
}
