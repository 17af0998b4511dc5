/*
 * Registers node labels as obstacles in a spatial index and later copies the labels and weights
 * that overlap each cell onto that cell. ijNa runs first: when AjcI.CjMj() is set, each label that
 * is not ignored has its box grown by 3 on every side and inserted together with a wA8h holding
 * the label and its weight. YjND then queries the index for a cell and stores two parallel lists
 * under RlMN.ElMc and RlMN.ylMd, which OADz reads when pricing steps. sjN8 removes both keys
 * again.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using zaldaNia.Algorithms;
using zaldaNia.Annotations;
using zaldaNia.Graph;
using zaldaNia.Graph.LabelModels;
using zaldaNia.Layout;
using zaldaNia.Layout.HierarchicLayout;
using zaldaNia.Layout.Labeling;
using zaldaNia.Layout.Orthogonal;
using zaldaNia.Layout.Router.Polyline;
using zaldaNia.Layout.Router.VisibilityGraph;
using zaldaNia.Layout.Tree;
using zaldaNia.Utils;

namespace qAP9 {
	internal class CA8V : uAKT
	{
		internal bool kA8l;
		public override void ijNa(QlNU graph, Plic index)
		{
			base.ijNa(graph, index);
			// kA8l gates the rest; when it is false, YjND adds nothing to cells.
			kA8l = graph.AjcI.CjMj();
			if (!kA8l)
			{
				return;
			}
			IDataProvider weights = graph.XjKM.ijb7(bALm.WALT);
			bool skipInside = graph.AjcI.rjkD();
			LqyC layoutGraph = graph.XjKM;
			IDataProvider ignored = layoutGraph.ijb7(DlAc.DlAg);
			gqJh nodes = layoutGraph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				eAYX nodeLayout = layoutGraph.yj2l(node);
				gAYd[] labels = layoutGraph.Ej2R(node);
				int labelIndex = 0;
				while (labelIndex < labels.Length)
				{
					gAYd label = labels[labelIndex];
					if (ignored == null || !ignored.GetBool(label))
					{
						vAxE bounds = a(label, nodeLayout);
						// When AjcI.rjkD() is set, labels lying wholly within their node's box are
						// not registered.
						bool inside = skipInside
							&& nodeLayout.X <= bounds.BAxN
							&& nodeLayout.X + nodeLayout.Aj2A >= bounds.X + bounds.Width
							&& nodeLayout.Y <= bounds.Y
							&& nodeLayout.Y + nodeLayout.Vj2V >= bounds.Y + bounds.Height;
						if (!inside)
						{
							vAxE area = Enlarge(bounds);
							double weight;
							if (weights != null)
							{
								weight = weights.GetDouble(label);
							}
							else
							{
								weight = 1.0;
							}
							index.uYlP(area, new CA8V.wA8h(label, weight));
						}
					}
					labelIndex++;
				}
				nodes.fj57();
			}
		}
		internal static vAxE a(gAYd label, eAYX nodeLayout)
		{	
			Bhm5 size = label.CjeS.lj5o;
			return label.hjez.HjEM(size, nodeLayout, label.djeQ).Oje4;
		}
		private static vAxE Enlarge(vAxE box)
		{
			// For example, a 10 by 4 box at (0, 0) becomes a 16 by 10 box at (-3, -3).
			return new vAxE(box.X - 3.0, box.Y - 3.0, box.Width + 6.0, box.Height + 6.0);
		}
		public override void YjND(wlMu cell)
		{
			if (!kA8l)
			{
				return;
			}
			IIterator entries = mqf8.c<object>(DjNf().HYq3(cell));
			IList<object> labels = new Lqf3();
			IList<object> weights = new Lqf3();
			while (entries.HasNext())
			{
				YlMA entry = (YlMA) entries.Next();
				if (entry.tYlv() is CA8V.wA8h info)
				{
					labels.Add(info.EA8R);
					weights.Add(info.NA8G);
				}
			}
			// Keys are set only for cells that overlap at least one label, so readers must expect
			// null. The two lists stay index-aligned.
			if (labels.Count > 0)
			{
				cell.IYlM(RlMN.ElMc, labels);
				cell.IYlM(RlMN.ylMd, weights);
			}
		}
		public override void sjN8(wlMu cell)
		{
			cell.hYl7(RlMN.ElMc);
			cell.hYl7(RlMN.ylMd);
		}
		internal class wA8h {
			internal readonly gAYd EA8R;
			internal readonly double NA8G;
			
			internal wA8h(gAYd label, double weight)
			{
				EA8R = label;
				NA8G = weight;
			}
			internal virtual gAYd a()
			{
				return EA8R;
			}
		}
	}
}
