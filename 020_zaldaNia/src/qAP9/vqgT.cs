/*
 * Extends LqyC with per-node and per-edge layout objects and label-layout arrays, plus reverse
 * maps from each label to its owner: yqgE for node labels and cqge for edge labels. The getters
 * create and store a default layout or an empty label array on first request, so they never return
 * null. The setters and the nested VqSB, which the base class obtains through EjLX, keep the
 * reverse maps in step with the arrays. Replacing labels drops the old owners first, and adding a
 * label appends it but rejects a label that already has an owner.
 */
using System;
using zaldaNia.Algorithms;
namespace qAP9
{
	using System.Collections.Generic;
	
	public class vqgT : LqyC
	{
		public vqgT()
		{
			yqgE = new Bqwq();
			cqge = new Bqwq();
			nodeLayouts = IjbT();
			pqgv = IjbT();
			edgeLayouts = Cjb0();
			IqgB = Cjb0();
		}
		
		public vqgT([NotNull] LqyC argGraph):this(argGraph, (WVYw) argGraph.Vjbm())
		{
		}
		
		public vqgT([NotNull] LqyC graph, [NotNull] WVYw nodeSubset):base(graph, nodeSubset)
		{
			yqgE = new Bqwq();
			cqge = new Bqwq();
			nodeLayouts = IjbT();
			edgeLayouts = Cjb0();
			pqgv = IjbT();
			IqgB = Cjb0();
		}
		internal vqgT([NotNull] vqgT A_0, [NotNull] WVYw A_1):this((LqyC) A_0, A_1)
		{
		}
		
		/// <summary>
		/// The default from jjE8 is created once and stored, so later calls return the same object.
		/// </summary>
		public override eAYX OjLx(rAp6 c)
		{
			eAYX lay = (eAYX) nodeLayouts.Get(c);
			if (lay == null)
			{
				lay = jjE8();
				nodeLayouts.Set(c, lay);
			}
			return lay;
		}
		
		public virtual void djLg([NotNull] rAp6 node, [NotNull] eAYX layout)
		{
			nodeLayouts.Set(node, layout);
		}
		
		public virtual void djLg([NotNull] zaldaNia.Algorithms.Edge edge, [NotNull] RAY7 layout)
		{
			edgeLayouts.Set(edge, layout);
		}
		
		public override RAY7 OjLx(zaldaNia.Algorithms.Edge c)
		{
			RAY7 lay = (RAY7) edgeLayouts.Get(c);
			if (lay == null)
			{
				lay = YjEZ();
				edgeLayouts.Set(c, lay);
			}
			return lay;
		}
		
		/// <summary>
		/// The empty array is stored, so the same array comes back until BjLo or wjag replaces it.
		/// </summary>
		public override gAYd[] bjL5(rAp6 node)
		{
			gAYd[] layouts = (gAYd[]) pqgv.Get(node);
			if (layouts == null)
			{
				layouts = new gAYd[0];
				pqgv.Set(node, layouts);
			}
			return layouts;
		}
		
		public virtual void BjLo([NotNull] rAp6 node, [NotNull] gAYd layout)
		{
			gAYd[] newLabels = new gAYd[]{layout};
			this.BjLo(node, newLabels);
		}
		
		/// <summary>
		/// Removing the old owner entries before adding the new ones lets a label kept across the
		/// replacement stay mapped to this node.
		/// </summary>
		public virtual void BjLo([NotNull] rAp6 node, [NotNull] gAYd[] layout)
		{
			object lo = pqgv.Get(node);
			if (lo is gAYd[])
			{
				foreach (gAYd l in (gAYd[]) lo)
				{
					yqgE.Remove(l);
				}
			}
			this.pqgv.Set(node, layout);
			for (var i=0;i<layout.Length;i++)
			{
				yqgE[layout[i]]=node;
			}

		}
		
		/// <summary>
		/// The edge-label version of the same replacement, keeping cqge in step.
		/// </summary>
		public virtual void BjLo([NotNull] zaldaNia.Algorithms.Edge edge, [NotNull] PAYe[] layout)
		{
			object lo = IqgB.Get(edge);
			if (lo is PAYe[])
			{
				foreach (PAYe l in (PAYe[]) lo)
				{
					cqge.Remove(l);
				}
			}
			IqgB.Set(edge, layout);
			for (int i = 0; i < layout.Length; ++i)
			{
				cqge[layout[i]] = edge;
			}
		}
		
		public override PAYe[] bjL5(zaldaNia.Algorithms.Edge c)
		{
			PAYe[] layouts = (PAYe[]) IqgB.Get(c);
			if (layouts == null)
			{
				layouts = new PAYe[0];
				IqgB.Set(c, layouts);
			}
			return layouts;
		}
		
		public override rAp6 AjLW(gAYd c)
		{
			return (rAp6) yqgE[c];
		}
		
		public override zaldaNia.Algorithms.Edge AjLW(PAYe c)
		{
			return (zaldaNia.Algorithms.Edge) cqge[c];
		}
		
		protected override flHX EjLX()
		{
			return new vqgT.VqSB(this);
		}
		
		[NotNull()]
		protected virtual RAY7 YjEZ()
		{
			return new NAYb();
		}
		
		[NotNull()]
		protected virtual eAYX jjE8()
		{
			return new RAYx();
		}
		private NqCc nodeLayouts;
		private XqXT edgeLayouts;
		[NotNull]
		protected internal NqCc pqgv;
		[NotNull]
		protected internal XqXT IqgB;
		[NotNull]
		protected internal IDictionary<object, object> yqgE;
		[NotNull]
		protected internal IDictionary<object, object> cqge;
		/// <summary>
		/// Connects the base class to this class's label storage; each method casts the graph
		/// argument to vqgT.
		/// </summary>
		private class VqSB:LqyC.hqSj
		{
			internal VqSB(vqgT c)

			{
				owner = c;
			}

			internal override void Cjof(LqyC c, gAYd d)
			{
				((vqgT) c).yqgE.Remove(d);
			}

			internal override void Wjoy(LqyC c, PAYe d)
			{
				((vqgT) c).cqge.Remove(d);
			}

			internal override void Ajow(LqyC c, zaldaNia.Algorithms.Edge d, PAYe[] e)
			{
				((vqgT) c).IqgB.Set(d, e);
			}

			internal override PAYe[] HjoZ(LqyC c, zaldaNia.Algorithms.Edge d)
			{
				return (PAYe[]) ((vqgT) c).IqgB.Get(d);
			}

			internal override void sjo8(LqyC c, rAp6 d, gAYd[] e)
			{
				((vqgT) c).pqgv.Set(d, e);
			}

			internal override gAYd[] ujoI(LqyC c, rAp6 d)
			{
				return (gAYd[]) ((vqgT) c).pqgv.Get(d);
			}

			private void SetNodeLabelOwner(LqyC graph, rAp6 node, gAYd label)
			{
				((vqgT) graph).yqgE[label] = node;
			}

			private bool HasNodeLabelOwner(LqyC graph, gAYd label)
			{
				return ((vqgT) graph).yqgE.ContainsKey(label);
			}

			private void SetEdgeLabelOwner(LqyC graph, zaldaNia.Algorithms.Edge edge, PAYe label)
			{
				((vqgT) graph).cqge[label] = edge;
			}

			private bool HasEdgeLabelOwner(LqyC graph, PAYe label)
			{
				return ((vqgT) graph).cqge.ContainsKey(label);
			}

			/// <summary>
			/// Appends d to node c's labels. The longer array is stored before it is filled, which
			/// works because that same array object is filled afterwards. A label that already has
			/// an owner causes an ArgumentException before anything changes.
			/// </summary>
			public override void wjag(rAp6 c, gAYd d)
			{
				LqyC layGraph = kjKN();
				if (!HasNodeLabelOwner(layGraph, d))
				{
					gAYd[] oldLabels;
					if ((oldLabels = ujoI(layGraph, c)) == null)
					{
						oldLabels = new gAYd[0];
					}
					gAYd[] newLabels = new gAYd[oldLabels.Length + 1];
					sjo8(layGraph, c, newLabels);
					System.Array.Copy(oldLabels, 0, newLabels, 0, oldLabels.Length);
					newLabels[oldLabels.Length] = d;
					SetNodeLabelOwner(layGraph, c, d);
				}
				else
				{
					throw new System.ArgumentException("NodeLabelLayout already added!");
				}
			}

			/// <summary>
			/// The edge version of the same append; the owner check comes before any change.
			/// </summary>
			public override void wjag(zaldaNia.Algorithms.Edge c, PAYe d)
			{
				LqyC layGraph = kjKN();
				if (HasEdgeLabelOwner(layGraph, d))
				{
					throw new System.ArgumentException("EdgeLabelLayout already added!");
				}
				PAYe[] oldLabels;
				if ((oldLabels = HjoZ(layGraph, c)) == null)
				{
					oldLabels = new PAYe[0];
				}
				PAYe[] newLabels = new PAYe[oldLabels.Length + 1];
				Ajow(layGraph, c, newLabels);
				System.Array.Copy(oldLabels, 0, newLabels, 0, oldLabels.Length);
				newLabels[oldLabels.Length] = d;
				SetEdgeLabelOwner(layGraph, c, d);
			}

			/// <summary>
			/// Returns the graph this helper was created for, which both wjag overloads change.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			public override LqyC kjKN()
			{
				return owner;
			}

			private readonly vqgT owner;
		}
	}
}
