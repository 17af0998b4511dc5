using System;
using zaldaNia.Algorithms;
namespace qAP9
{
	public class GlJq : mlJP
	{
		private static readonly Bhm5 GroupNodeSize;
		private static readonly Bhm5 HelperNodeSize;
		private static readonly Bhm5 CopiedNodeSize;
		private static readonly Insets LabelInsets;

		static GlJq()
		{
			GroupNodeSize = new Bhm5(40.0, 30.0);
			HelperNodeSize = new Bhm5(40.0, 30.0);
			CopiedNodeSize = new Bhm5(40.0, 30.0);
			LabelInsets = new Insets(5.0, 5.0, 5.0, 5.0);
		}

		/// <summary>
		/// The flag only swaps the endpoints; VlJK.a then pairs the new edge with the one Ajal
		/// finds for original.
		/// </summary>
		public virtual Edge LYYY(RlJN graph, rAp6 source, rAp6 target, object original, bool forward)
		{
			Edge edge;
			if (forward)
			{
				edge = graph.fjbV(source, target, original);
			}
			else
			{
				edge = graph.fjbV(target, source, original);
			}
			Edge edge2 = edge;
			VlJK.a(graph.Ajal(original), edge2, graph);
			return edge2;
		}

		/// <summary>
		/// The node is created without an origin and sized as kind 4. It then gets copies of the
		/// original node's labels and grows to fit them.
		/// </summary>
		public virtual rAp6 iYYu(RlJN graph, qqOh elements, object original)
		{
			rAp6 node = graph.tjbA(null);
			graph.XjKM.Mjem(node, KYYm(graph, original, 4));
			a(graph.bjaq(original), node, graph, true);
			return node;
		}

		/// <summary>
		/// No origin and no labels here, only the kind 3 size.
		/// </summary>
		public virtual rAp6 iYY3(RlJN graph, object original)
		{
			rAp6 node = graph.tjbA(null);
			graph.XjKM.Mjem(node, KYYm(graph, original, 3));
			return node;
		}

		public virtual rAp6 qjrx(RlJN graph, object original)
		{
			rAp6 node = graph.tjbA(original);
			graph.XjKM.Mjem(node, KYYm(graph, original, 2));
			a(graph.bjaq(original), node, graph, true);
			return node;
		}

		/// <summary>
		/// Prefers the node copied for this id over the original node. A positive XApW() on that
		/// node makes the edge run from target to source.
		/// </summary>
		public virtual Edge wYYO(RlJN graph, rAp6 source, rAp6 target, object original)
		{
			rAp6 node = graph.lYY5(original);
			if (node == null)
			{
				node = graph.bjaq(original);
			}
			if (node.XApW() > 0)
			{
				return graph.fjbV(target, source, null);
			}
			return graph.fjbV(source, target, null);
		}

		/// <summary>
		/// The new edge keeps source to target only when the reference edge's Target is the given
		/// target; otherwise it is reversed.
		/// </summary>
		public virtual Edge XYY1(RlJN graph, rAp6 source, rAp6 target, object original, object context)
		{
			Edge edge = graph.cYYo(original);
			if (edge == null)
			{
				edge = graph.Ajal(original);
			}
			Edge created;
			if (edge.Target == target)
			{
				created = graph.fjbV(source, target, original);
			}
			else
			{
				created = graph.fjbV(target, source, original);
			}
			VlJK.a(edge, created, graph);
			return created;
		}

		protected virtual Bhm5 KYYm(RlJN graph, object original, sbyte kind)
		{
			if (kind == 4)
			{
				return GroupNodeSize;
			}
			if (kind == 2)
			{
				return CopiedNodeSize;
			}
			if (kind == 3)
			{
				return HelperNodeSize;
			}
			return new Bhm5(30.0, 30.0);
		}

		/// <summary>
		/// With adjustSize, each side becomes at least the largest label extent plus 10 of insets.
		/// For example, a 50 by 15 label on a 40 by 30 node gives 60 by 30.
		/// </summary>
		internal static void a(rAp6 original, rAp6 copy, RlJN graph, bool adjustSize)
		{
			gAYd[] labels = ((LqyC)original.Graph).Ej2R(original);
			if (labels != null)
			{
				if (labels.Length == 0)
				{
					return;
				}
				if (adjustSize)
				{
					double maxWidth = 0.0;
					double maxHeight = 0.0;
					for (int i = 0; i < labels.Length; i++)
					{
						vAxE box = labels[i].Oje4;
						maxHeight = Math.Max(maxHeight, box.Height);
						maxWidth = Math.Max(maxWidth, box.Width);
					}
					LqyC copyGraph = (LqyC)copy.Graph;
					Bhm5 size = copyGraph.Hja9(copy);
					copyGraph.Mjem(copy, Math.Max(size.EhmX, maxWidth + LabelInsets.Left + LabelInsets.Right), Math.Max(size.rhmJ, maxHeight + LabelInsets.Bottom + LabelInsets.Top));
				}
				eAYX layout = ((LqyC)copy.Graph).yj2l(copy);
				for (int i = 0; i < labels.Length; i++)
				{
					gAYd labelCopy = a(labels[i], copy, graph);
					nhmK position = labels[i].CjeS;
					// The position is moved to layout.X + Aj2A/2, layout.Y + Vj2V/2 of the copy
					// before the copy's model derives its parameter and point from it.
					position.djKu(layout.X + layout.Aj2A * 0.5, layout.Y + layout.Vj2V * 0.5);
					uq4l model = labelCopy.hjez;
					object parameter = model.GjEb(position, layout);
					nhmK modelPoint = model.HjEM(position.lj5o, layout, parameter);
					labelCopy.djeQ = parameter;
					labelCopy.CjeS.cY6s(modelPoint);
				}
			}
		}

		/// <summary>
		/// Copies the label's position, parameter and model, attaches its info through a new glKn
		/// when one is found, and appends the copy to owner via BYYb.
		/// </summary>
		internal static gAYd a(gAYd label, rAp6 owner, RlJN graph)
		{
			IAYk labelCopy = new IAYk();
			labelCopy.aje6(label.CjeS);
			labelCopy.Mjee(label.djeQ);
			labelCopy.a(label.hjez);
			alJM info = graph.YYYF(label);
			if (info != null)
			{
				graph.CjnF(labelCopy, new VlJK.glKn(labelCopy, info));
			}
			graph.BYYb(labelCopy, owner);
			return labelCopy;
		}
	}
}
