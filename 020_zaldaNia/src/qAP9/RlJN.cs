/*
 * Holds the links between an original graph and the layout graph built from it. The constructor
 * indexes every node and edge of the input by the id its data provider returns, and attaches info
 * objects to elements and labels. The node pass finishes before the edge maps exist. Elements
 * created later through tjbA and fjbV go into the graph set by PYYx, and kYY7 traces them back to
 * an original id. Copies registered by id sit in separate maps, which GlJq consults before the
 * originals.
 */
using System;
using zaldaNia.Algorithms;

namespace qAP9
{
	public class RlJN : hlJ2
	{
		/// <summary>
		/// Every CjnF and lookup checks its map for null, so it stores nothing or returns null when
		/// the map is missing.
		/// </summary>
		private XqXT edgeInfos;
		private NqCc nodeInfos;
		private Bqwq nodeLabelInfos;
		private Bqwq edgeLabelInfos;
		private Bqwq nodesById;
		private Bqwq copiedNodesById;
		private Bqwq copiedEdgesById;
		private Bqwq edgesById;
		/// <summary>
		/// Not set by the constructor; PYYx must supply it before tjbA, fjbV or XjKM is used.
		/// </summary>
		private LqyC layoutGraph;
		private Bqwq idsByCopy;
		private VlJK stage;
		internal RlJN(LqyC graph, VlJK owner)
		{
			stage = owner;
			idsByCopy = new Bqwq();
			nodeInfos = uhOT.chOk();
			nodeLabelInfos = new Bqwq();
			nodesById = new Bqwq();
			copiedNodesById = new Bqwq();
			copiedEdgesById = new Bqwq();
			klQi hierarchy = new klQi(graph);
			// Of these input providers, only the node data one is checked for null.
			IDataProvider nodeIds = graph.ijb7(VlJK.wlJI);
			IDataProvider nodeLabelData = graph.ijb7(VlJK.AlJZ);
			IDataProvider nodeData = graph.ijb7(VlJK.KlJ8);
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				object key = nodeIds.Get(node);
				nodesById.set_Item(key, node);
				// Each node's info carries its id, hierarchy.vYUD's value for it, its optional
				// data and this instance.
				CjnF(node, new VlJK.olKy(node, key, hierarchy.vYUD(node), nodeData == null ? null : nodeData.Get(node), this));
				gAYd[] labels = graph.Ej2R(node);
				for (int j = 0;
				j < labels.Length;
				j++)
				{
					CjnF(labels[j], new VlJK.glKn(labels[j], nodeLabelData.Get(labels[j])));
				}
				nodes.fj57();
			}
			// Runs once all nodes are read, before any edge map is created.
			hierarchy.TjeK();
			edgeInfos = uhOT.ahOd();
			edgeLabelInfos = new Bqwq();
			edgesById = new Bqwq();
			IDataProvider edgeIds = graph.ijb7(VlJK.clJf);
			IDataProvider edgeLabelData = graph.ijb7(VlJK.QlJw);
			fqJR edges = graph.Cjbp();
			while (edges.vj5N())
			{
				Edge edge = edges.SjnK;
				object key = edgeIds.Get(edge);
				edgesById.set_Item(key, edge);
				CjnF(edge, new VlJK.xlKD(edge, key, 0, this));
				PAYe[] labels = graph.tj2G(edge);
				for (int k = 0;
				k < labels.Length;
				k++)
				{
					CjnF(labels[k], new VlJK.slKr(labels[k], edgeLabelData.Get(labels[k])));
				}
				edges.fj57();
			}
		}

		/// <summary>
		/// Only a non-null original is recorded, so copies made with null stay untraced.
		/// </summary>
		public virtual Edge fjbV(rAp6 source, rAp6 target, object original)
		{
			Edge edge = XjKM.fjbV(source, target);
			if (original != null)
			{
				kYY7(edge, original);
			}
			return edge;
		}

		public virtual rAp6 tjbA(object original)
		{
			rAp6 node = XjKM.tjbA();
			if (original != null)
			{
				kYY7(node, original);
			}
			return node;
		}

		/// <summary>
		/// Does nothing unless the owner's graph is a vqgT. Otherwise the array is copied into one
		/// a slot longer with the new label last, so two labels become three.
		/// </summary>
		public virtual void BYYb(gAYd label, rAp6 owner)
		{
			if (owner.Graph is vqgT)
			{
				gAYd[] array = ((vqgT)owner.Graph).bjL5(owner);
				gAYd[] array2 = new gAYd[array.Length + 1];
				Array.Copy(array, 0, array2, 0, array.Length);
				array2[array.Length] = label;
				((vqgT)owner.Graph).BjLo(owner, array2);
			}
		}

		public virtual void UYYi(PAYe label, Edge owner)
		{
			if (owner.Graph is vqgT)
			{
				PAYe[] array = ((vqgT)owner.Graph).bjL5(owner);
				PAYe[] array2 = new PAYe[array.Length + 1];
				Array.Copy(array, 0, array2, 0, array.Length);
				array2[array.Length] = label;
				((vqgT)owner.Graph).BjLo(owner, array2);
			}
		}

		/// <summary>
		/// Drops every entry that Equals label, not just the first, and reports whether any
		/// matched. The array is written back even when nothing matched, and an owner outside a
		/// vqgT returns false.
		/// </summary>
		public virtual bool wYYM(gAYd label, rAp6 owner)
		{
			bool result = false;
			if (owner.Graph is vqgT)
			{
				gAYd[] array = ((vqgT)owner.Graph).bjL5(owner);
				qqOh remaining = new qqOh();
				for (int i = 0;
				i < array.Length;
				i++)
				{
					if (!array[i].Equals((object)label))
					{
						remaining.Add(array[i]);
					}
					else
					{
						result = true;
					}
				}
				gAYd[] array2 = new gAYd[remaining.Count];
				int num = 0;
				WVYw cursor = remaining.Cursor();
				while (cursor.vj5N())
				{
					array2[num] = (gAYd)cursor.sj55;
					cursor.fj57();
					num++;
				}
				((vqgT)owner.Graph).BjLo(owner, array2);
			}
			return result;
		}

		/// <summary>
		/// Same steps as wYYM, applied to edge labels.
		/// </summary>
		public virtual bool oYYN(PAYe label, Edge owner)
		{
			bool result = false;
			if (owner.Graph is vqgT)
			{
				PAYe[] array = ((vqgT)owner.Graph).bjL5(owner);
				qqOh remaining = new qqOh();
				for (int i = 0;
				i < array.Length;
				i++)
				{
					if (!array[i].Equals((object)label))
					{
						remaining.Add(array[i]);
					}
					else
					{
						result = true;
					}
				}
				PAYe[] array2 = new PAYe[remaining.Count];
				int num = 0;
				WVYw cursor = remaining.Cursor();
				while (cursor.vj5N())
				{
					array2[num] = (PAYe)cursor.sj55;
					cursor.fj57();
					num++;
				}
				((vqgT)owner.Graph).BjLo(owner, array2);
			}
			return result;
		}

		/// <summary>
		/// Resolves the copy's origin down to an original node id. An id found in nodesById ends
		/// the search. If the origin is itself a copy, the lookup repeats with that copy's own
		/// origin and stores again for the same copy: C2 made from C1, which was made from id n1,
		/// ends mapped to n1. In any other case VlJK.a receives the node that uYYg registered under
		/// original.
		/// </summary>
		internal virtual void kYY7(rAp6 copy, object original)
		{
			idsByCopy.set_Item(copy, original);
			if (bjaq(original) == null)
			{
				if (nYYk(original) == null)
				{
					VlJK.a((object)lYY5(original), (object)copy);
				}
				else
				{
					kYY7(copy, nYYk(original));
				}
			}
		}

		/// <summary>
		/// Edge counterpart of the node version, checked against edgesById and copiedEdgesById.
		/// </summary>
		internal virtual void kYY7(Edge copy, object original)
		{
			idsByCopy.set_Item(copy, original);
			if (Ajal(original) == null)
			{
				if (nYYk(original) == null)
				{
					VlJK.a((object)cYYo(original), (object)copy);
				}
				else
				{
					kYY7(copy, nYYk(original));
				}
			}
		}

		internal virtual object nYYk(object copy)
		{
			return idsByCopy.get_Item(copy);
		}

		public virtual LqyC XjKM
		{
			get
			{
				return layoutGraph;
			}
		}

		public virtual VlJK NYYc
		{
			get
			{
				return stage;
			}
		}

		internal virtual void PYYx(LqyC graph)
		{
			layoutGraph = graph;
		}

		/// <summary>
		/// These registrations are what lYY5 and cYYo return.
		/// </summary>
		internal virtual void uYYg(rAp6 node, object id)
		{
			copiedNodesById.set_Item(id, node);
		}

		internal virtual void uYYg(Edge edge, object id)
		{
			copiedEdgesById.set_Item(id, edge);
		}

		public virtual rAp6 lYY5(object id)
		{
			return (rAp6)copiedNodesById.get_Item(id);
		}

		public virtual Edge cYYo(object id)
		{
			return (Edge)copiedEdgesById.get_Item(id);
		}

		/// <summary>
		/// Null when the node or its info is missing.
		/// </summary>
		internal virtual object CYYW(rAp6 node)
		{
			if (node != null)
			{
				alJi info = vYYU(node);
				if (info != null)
				{
					return info.fjyZ;
				}
			}
			return null;
		}

		/// <summary>
		/// A null id returns null instead of being used as a key.
		/// </summary>
		public virtual rAp6 bjaq(object id)
		{
			if (id == null)
			{
				return null;
			}
			return (rAp6)nodesById.get_Item(id);
		}

		public virtual Edge Ajal(object id)
		{
			if (id == null)
			{
				return null;
			}
			return (Edge)edgesById.get_Item(id);
		}

		public virtual HlJe MYYT(PAYe label)
		{
			if (edgeLabelInfos != null)
			{
				return (HlJe)edgeLabelInfos.get_Item(label);
			}
			return null;
		}

		public virtual alJM YYYF(gAYd label)
		{
			if (nodeLabelInfos != null)
			{
				return (alJM)nodeLabelInfos.get_Item(label);
			}
			return null;
		}

		internal virtual void CjnF(gAYd label, alJM info)
		{
			if (nodeLabelInfos != null)
			{
				nodeLabelInfos.set_Item(label, info);
			}
		}

		internal virtual void CjnF(PAYe label, HlJe info)
		{
			if (edgeLabelInfos != null)
			{
				edgeLabelInfos.set_Item(label, info);
			}
		}

		internal virtual void CjnF(Edge edge, wlJE info)
		{
			if (edgeInfos != null)
			{
				edgeInfos.Set(edge, info);
			}
		}

		internal virtual void CjnF(rAp6 node, alJi info)
		{
			if (nodeInfos != null)
			{
				nodeInfos.Set(node, info);
			}
		}

		public virtual alJi vYYU(rAp6 node)
		{
			if (nodeInfos != null)
			{
				return (alJi)nodeInfos.Get(node);
			}
			return null;
		}

		public virtual wlJE wYhr(Edge edge)
		{
			if (edgeInfos != null)
			{
				return (wlJE)edgeInfos.Get(edge);
			}
			return null;
		}
	}
}
