/*
 * Runs a wrapped layerer on a graph, turns its result into a layer number per node, and then
 * reverses every edge that points from a higher layer to a lower one. The layerer is given
 * bookkeeping of its own: a map-backed provider of node and edge info, Normal-type node records,
 * and a layer list. Node records hold the layer, the position within it and the borders. Layers
 * keep their node order and a stored index. Indices are renumbered lazily: inserting or removing a
 * layer before the end sets a flag, and the next index read renumbers all layers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
	internal class wqmJ : MqA5
	{
		/// <summary>
		/// Never null, because both the constructor and the setter reject null.
		/// </summary>
		private UqAo layerer;

		public wqmJ(UqAo layerer)
		{
			if (layerer == null)
			{
				throw new ArgumentNullException();
			}
			this.layerer = layerer;
		}

		/// <summary>
		/// Every node gets a fresh info record before the layerer runs, because a layer's Add looks
		/// up that record and casts it. The return value is the number of layers produced.
		/// </summary>
		public virtual int njrP(LqyC graph, NqCc layerMap, Phhn reversedEdges)
		{
			NqCc nodeInfos = uhOT.chOk();
			XqXT edgeInfos = uhOT.ahOd();
			pVhg dataProvider = new Xqmw(nodeInfos, edgeInfos);
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				oVhv value = new kqmD(null, null, null);
				nodeInfos.Set(node, value);
				nodes.fj57();
			}
			TVhJ layers = new GqmS(dataProvider);
			layerer.qjrj(graph, layers, dataProvider);
			int layerIndex = 0;
			while (layerIndex < layers.Size())
			{
				gqJh layerNodes = layers.Hjgy(layerIndex).fj5h.iqsw();
				while (layerNodes.vj5N())
				{
					rAp6 layerNode = layerNodes.qjnJ;
					layerMap.SetInt(layerNode, layerIndex);
					layerNodes.fj57();
				}
				layerIndex++;
			}
			// Cleared first, so it lists only the edges reversed by this call. Example: an edge
			// from a layer-3 node to a layer-1 node is reversed and recorded, while an edge within
			// one layer stays unchanged.
			reversedEdges.Clear();
			fqJR edges = graph.Cjbp();
			while (edges.vj5N())
			{
				Edge edge = edges.SjnK;
				if (layerMap.GetInt(edge.Source) > layerMap.GetInt(edge.Target))
				{
					graph.ReverseEdge(edge);
					reversedEdges.Add(edge);
				}
				edges.fj57();
			}
			return layers.Size();
		}

		public virtual UqAo a()
		{
			return layerer;
		}

		public virtual void a(UqAo value)
		{
			if (value == null)
			{
				throw new ArgumentException("null");
			}
			layerer = value;
		}

		/// <summary>
		/// Base node record holding the layer, the position within it, the layout, the data and a
		/// node reference. Members it cannot support throw NotSupportedException or return null, 0
		/// or the default type.
		/// </summary>
		internal abstract class Gqmr : JqmC, oVhv
		{
			internal UVhs xqmt;
			internal int NqmL;
			internal readonly llfP tqmn;
			internal NlyK Gqms;
			internal rAp6 sqma;

			public abstract HierarchicNodeType Vjgk();

			internal Gqmr(llfP layout, NlyK data)
			{
				tqmn = layout;
				Gqms = data;
			}

			public virtual object gjgs()
			{
				return Rl8D.hlI2.YlIb;
			}

			public NlyK qjgI()
			{
				return Gqms;
			}

			public llfP UjgD()
			{
				return tqmn;
			}

			public virtual Edge Yjgo()
			{
				throw new NotSupportedException();
			}

			public virtual void a(Edge edge)
			{
				throw new NotSupportedException();
			}

			public virtual rAp6 ujgg()
			{
				throw new NotSupportedException();
			}

			public virtual void a(rAp6 node)
			{
				throw new NotSupportedException();
			}

			/// <summary>
			/// Requires a layer to have been set through f first.
			/// </summary>
			public virtual int JjgX()
			{
				return xqmt.jjg4();
			}

			public virtual rAp6 Cjgr()
			{
				return null;
			}

			public virtual int GjgK()
			{
				return NqmL;
			}

			public virtual void f(UVhs layer)
			{
				xqmt = layer;
			}

			public virtual void Vjew(int position)
			{
				NqmL = position;
			}

			public virtual TVhJ HjgL()
			{
				return null;
			}

			public virtual object Jjgd()
			{
				return null;
			}

			public virtual rAp6 kjge()
			{
				return sqma;
			}

			public virtual void BjeZ(rAp6 node)
			{
				sqma = node;
			}

			public virtual HhGx ljgM()
			{
				return null;
			}

			public virtual HhGx GjLl(Edge edge)
			{
				throw new NotSupportedException();
			}

			public virtual void IjLh(HhGx cell)
			{
				throw new NotSupportedException();
			}

			public virtual int DjgN()
			{
				return 0;
			}

			public virtual zh1E ejg2(int side)
			{
				return null;
			}

			public virtual zh1E qjgb(int side, eAYX layout)
			{
				throw new NotSupportedException();
			}

			public virtual void i(NlyK data)
			{
				Gqms = data;
			}
		}

		/// <summary>
		/// Normal-type record that also owns an edge cell list and four lazily built borders.
		/// </summary>
		internal class kqmD : Gqmr, JqmC, oVhv
		{
			internal qqOh Tqm8;
			internal zh1E[] KqmI;
			internal readonly Rl8D.hlI2 dqmf;

			internal kqmD(llfP layout, NlyK data, Rl8D.hlI2 type)
				: base(layout, data)
			{
				// A null type falls back to Rl8D.hlI2.YlIb, the same value the base record
				// reports.
				if (type == null)
				{
					type = Rl8D.hlI2.YlIb;
				}
				dqmf = type;
			}

			public override object gjgs()
			{
				return dqmf;
			}

			public override HierarchicNodeType Vjgk()
			{
				return HierarchicNodeType.Normal;
			}

			public override HhGx ljgM()
			{
				if (Tqm8 == null)
				{
					return null;
				}
				return Tqm8.kqOD;
			}

			/// <summary>
			/// The list is created when the first edge is added; IjLh assumes this has already
			/// happened.
			/// </summary>
			public override HhGx GjLl(Edge edge)
			{
				if (Tqm8 == null)
				{
					Tqm8 = new qqOh();
				}
				return Tqm8.XqOG(edge);
			}

			public override void IjLh(HhGx cell)
			{
				Tqm8.WqOM(cell);
			}

			public override int DjgN()
			{
				if (Tqm8 == null)
				{
					return 0;
				}
				return Tqm8.Count;
			}

			/// <summary>
			/// Each border is built once, sized from the layout passed on that first call, and
			/// cached; later calls ignore layout. Side 0 spans 0..width at 0, side 1 spans
			/// 0..height at width, side 2 spans 0..width at height, and side 3 spans 0..height at
			/// 0. A side outside 0–3 throws IndexOutOfRangeException from the array access.
			/// </summary>
			public override zh1E qjgb(int side, eAYX layout)
			{
				if (KqmI != null && KqmI[side] != null)
				{
					return KqmI[side];
				}
				if (KqmI == null)
				{
					KqmI = new zh1E[4];
				}
				switch (side)
				{
				case 0:
					KqmI[side] = new zh1E(0.0, layout.Aj2A, 0.0);
					break;
				case 1:
					KqmI[side] = new zh1E(0.0, layout.Vj2V, layout.Aj2A);
					break;
				case 2:
					KqmI[side] = new zh1E(0.0, layout.Aj2A, layout.Vj2V);
					break;
				case 3:
					KqmI[side] = new zh1E(0.0, layout.Vj2V, 0.0);
					break;
				}
				return KqmI[side];
			}

			/// <summary>
			/// Unlike qjgb, this never creates the array or a border.
			/// </summary>
			public override zh1E ejg2(int side)
			{
				if (KqmI == null)
				{
					return null;
				}
				return KqmI[side];
			}
		}

		internal sealed class Xqmw : pVhg
		{
			internal NqCc rqmZ;
			internal XqXT Uqmy;

			public Xqmw(NqCc nodeInfos, XqXT edgeInfos)
			{
				rqmZ = nodeInfos;
				Uqmy = edgeInfos;
			}

			public EqhX Ajgf(Edge edge)
			{
				return (EqhX)Uqmy.Get(edge);
			}

			public oVhv rjgw(rAp6 node)
			{
				return (oVhv)rqmZ.Get(node);
			}
		}

		/// <summary>
		/// Layer list in which Iqmz marks the layers' stored AqpA indices as stale.
		/// </summary>
		internal sealed class GqmS : TVhJ
		{
			internal readonly IList<object> bqm4;
			internal readonly pVhg tqmQ;
			internal bool Iqmz;

			internal GqmS(pVhg provider)
			{
				bqm4 = new Lqf3();
				tqmQ = provider;
			}

			public TVhJ DjgZ()
			{
				return new GqmS(tqmQ);
			}

			public UVhs Hjgy(int index)
			{
				return (UVhs)bqm4[index];
			}

			/// <summary>
			/// An index equal to Count appends without marking anything stale, and a larger index
			/// throws. A smaller index inserts and marks the later indices stale. Example: with 3
			/// layers, index 3 appends, index 1 inserts and index 5 throws.
			/// </summary>
			public UVhs HjgS(olD3 type, int index)
			{
				if (bqm4.Count <= index)
				{
					if (bqm4.Count != index)
					{
						throw new IndexOutOfRangeException();
					}
					DqpH appended = new DqpH(this, (sbyte)type, index);
					bqm4.Add((object)appended);
					return appended;
				}
				DqpH inserted = new DqpH(this, (sbyte)type, index);
				bqm4.Insert(index, (object)inserted);
				Iqmz = true;
				return inserted;
			}

			/// <summary>
			/// Only a removal before the last layer shifts later indices. The layer returned by
			/// mqf8.a gets AqpA -1, so its own Remove throws afterwards.
			/// </summary>
			public void Remove(int index)
			{
				if (index < bqm4.Count - 1)
				{
					Iqmz = true;
				}
				((DqpH)mqf8.a<object>(bqm4, index)).AqpA = -1;
			}

			public int Size()
			{
				return bqm4.Count;
			}

			/// <summary>
			/// Renumbers every layer to its list position, and only does so when the stale flag is
			/// set.
			/// </summary>
			internal void a()
			{
				if (Iqmz)
				{
					for (int i = 0; i < bqm4.Count; i++)
					{
						((DqpH)bqm4[i]).AqpA = i;
					}
					Iqmz = false;
				}
			}

			/// <summary>
			/// One layer, holding its nodes in order (zqpV), a type byte (Qqpq) and an edge list
			/// (Bqpl).
			/// </summary>
			internal sealed class DqpH : UVhs
			{
				internal int AqpA;
				internal Cqsf zqpV;
				internal sbyte Qqpq;
				internal Phhn Bqpl;
				private readonly GqmS owner;

				public void Remove()
				{
					if (AqpA < 0)
					{
						throw new InvalidOperationException();
					}
					owner.Remove(jjg4());
				}

				public DqpH(GqmS owner, sbyte type, int index)
				{
					this.owner = owner;
					zqpV = new Cqsf();
					Bqpl = new Phhn();
					AqpA = index;
					Qqpq = type;
				}

				/// <summary>
				/// The node's info must be a JqmC. It receives this layer and its position, which
				/// is the count before the node is appended.
				/// </summary>
				public void Add(rAp6 node)
				{
					JqmC info = (JqmC)owner.tqmQ.rjgw(node);
					info.f(this);
					info.Vjew(zqpV.Count);
					zqpV.Add(node);
				}

				/// <summary>
				/// Reading the index first renumbers all layers if any are stale, so the value
				/// returned is current.
				/// </summary>
				public int jjg4()
				{
					if (owner.Iqmz)
					{
						owner.a();
					}
					return AqpA;
				}

				public zhHu pjgQ()
				{
					return null;
				}

				public void Yjgz(zhHu value)
				{
				}

				public Cqsf Qj5H()
				{
					return zqpV;
				}

				public olD3 Vjgk()
				{
					return (olD3)Qqpq;
				}

				/// <summary>
				/// Reorders in place: the existing cells take the nodes of order in sequence, and
				/// each node's position is reset. The counts must match, or ArgumentException is
				/// thrown. Example: order [c, a, b] leaves c at 0, a at 1 and b at 2.
				/// </summary>
				public void Nj5A(qqOh order)
				{
					if (order.Count != zqpV.Count)
					{
						throw new ArgumentException();
					}
					HhGx source = order.kqOD;
					HhGx target = zqpV.kqOD;
					for (int i = 0; source != null; i++)
					{
						rAp6 node = (rAp6)source.AhGX;
						target.AhGX = node;
						((JqmC)owner.tqmQ.rjgw(node)).Vjew(i);
						source = source.ShGg();
						target = target.ShGg();
					}
				}

				/// <summary>
				/// Drops every cell holding node and renumbers the remaining nodes 0, 1, 2, and so
				/// on in their current order.
				/// </summary>
				public void Remove(rAp6 node)
				{
					int position = 0;
					HhGx cell = zqpV.kqOD;
					while (cell != null)
					{
						rAp6 current = (rAp6)cell.AhGX;
						if (current == node)
						{
							zqpV.WqOM(cell);
							cell = cell.ShGg();
							continue;
						}
						((JqmC)owner.tqmQ.rjgw(current)).Vjew(position);
						cell = cell.ShGg();
						position++;
					}
				}

				public qqOh Nj5V()
				{
					return Bqpl;
				}

				public void cj5q(Edge edge)
				{
					Bqpl.Add(edge);
				}
			}
		}

		/// <summary>
		/// Write side of a node record, used by the layers here to set a node's layer and position.
		/// </summary>
		internal interface JqmC : oVhv
		{
			void f(UVhs layer);

			void Vjew(int position);

			void BjeZ(rAp6 node);

			void i(NlyK data);

			HhGx GjLl(Edge edge);

			void IjLh(HhGx cell);
		}
	}
}
