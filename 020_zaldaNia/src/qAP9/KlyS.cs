/*
 * Lays out the children of top-level group nodes with the wrapped core layout fjMc, then sizes and
 * places the group nodes around what the core layout produced. ApplyLayout first finds the
 * top-level groups and gives each a SizedClient. Each client's key orders the groups by their
 * current horizontal center. It then hides the groups and installs a per-node client map and a
 * rewritten owner provider, so the core layout keeps each group's content together. Afterwards it
 * restores the original providers, unhides the groups, and gives them one common top and height.
 * Groups without content are placed either between the filled ones, when normalizedPorts is on, or
 * to their right.
 */
namespace qAP9
{
	using zaldaNia.Algorithms;


	/// <summary>
	/// Lays out the contents of the group nodes with the core layout and then
	/// sizes and places the group nodes next to each other.
	/// </summary>
	public class KlyS : nAvr
	{
		/// <summary>
		/// When set, group clients may form alignments, groups are ordered by their current
		/// centers, and groups without content keep their place among the others instead of being
		/// appended on the right.
		/// </summary>
		private bool normalizedPorts;
		/// <summary>
		/// Gap kept between neighbouring group nodes; it is added to every group client's right
		/// extent and between groups set in a row.
		/// </summary>
		private double spacing;

		public KlyS() : base(null)
		{
		}

		public virtual double rjiP()
		{
			return spacing;
		}

		public virtual void Gjij(double a)
		{
			// Zero is accepted and lets group nodes touch.
			if (a < 0.0)
			{
				throw new System.ArgumentException("The spacing should be non-negative: " + a);
			}
			spacing = a;
		}

		public virtual bool XYUl()
		{
			return normalizedPorts;
		}

		public virtual void HYUh(bool a)
		{
			normalizedPorts = a;
		}

		public override void ApplyLayout([NotNull] LqyC graph)
		{
			if (graph.fAm4())
			{
				return;
			}
			IDataProvider keyDPKey = graph.ijb7(LlQv.KlQe);
			IDataProvider alignmentKey = graph.ijb7(LlQv.QlQB);
			IDataProvider matrixHelper = graph.ijb7(LlQv.ilQE);

			// Without all three of the group flag, node id and parent id providers no group can be
			// found, so the core layout runs on the graph unchanged.
			if (keyDPKey == null || alignmentKey == null || matrixHelper == null)
			{
				fjMc.ApplyLayout(graph);
				return;
			}

			// Ids of every node in the graph; a parent id outside this set means the node's parent
			// is not part of the graph.
			oqwb nodeIds = new oqwb();
			for (gqJh nit = graph.Vjbm(); nit.vj5N(); nit.fj57())
			{
				nodeIds.Add(alignmentKey.Get(nit.qjnJ));
			}

			Cqsf ngroups = new Cqsf();
			Vqa3 newClients = new Vqa3();
			System.Collections.Generic.IDictionary<object, object> nodeMap = new Bqwq();
			int id = 0;
			IDataProvider graphOwner = graph.ijb7(LlQv.TlQ2);
			IDataProvider nodeOwner = graph.ijb7(LlQv.YlQb);
			for (gqJh nit = graph.Vjbm(); nit.vj5N(); nit.fj57())
			{
				rAp6 n = nit.qjnJ;
				nodeMap[alignmentKey.Get(n)] = n;
				// Only a flagged node whose parent id belongs to no node of this graph counts as
				// top-level; a nested group is laid out as content of its top-level group.
				if (!keyDPKey.GetBool(n) || nodeIds.Contains(matrixHelper.Get(n)) || ngroups.Contains(n))
				{
					continue;
				}
				// top level group node
				ngroups.Add(n);
				// Ids follow iteration order and break ties between groups with equal centers.
				SizedClient nnc = new SizedClient(new NodePositionKey(graph, n, id++));
				nnc.rY9f(0.0);
				nnc.eY9D(0.0);
				if (graphOwner != null)
				{
					Insets insets = gqw7.a(graphOwner.Get(n));
					if (insets != null)
					{
						// The insets become the client's extents, so the core layout leaves room
						// for the group border on both sides of its content.
						nnc.eY9D(insets.Left);
						nnc.rY9f(insets.Right);
					}
				}
				if (nodeOwner != null)
				{
					object size = nodeOwner.Get(n);
					if (size is Bhm5)
					{
						nnc.cY9n(((Bhm5)size).Width);
					}
				}

				// The extents are saved before spacing is added, so placement can later subtract
				// every addition; insets 5/5 with spacing 10 give initial extents 5 and 5 and a
				// right extent of 15.
				nnc.initialLeftExtent = nnc.IY9a();
				nnc.initialRightExtent = nnc.RY9I();
				nnc.rY9f(nnc.RY9I() + spacing);
				nnc.OY9o(normalizedPorts);
				newClients.a(n, nnc);
			}

			chOO hider = new chOO(graph);
			System.Collections.Generic.IComparer<object> clientComparer = new ClientComparer(newClients);
			hider.xjbP(ngroups);
			for (fqJR eit = hider.DY65(); eit.vj5N(); eit.fj57())
			{
				VlAI.KlVH(graph, eit.SjnK, true);
			}

			if (graph.fAm4())
			{
				// only group nodes without content: place them in a row
				hider.xY6i();
				if (normalizedPorts)
				{
					// With normalizedPorts the row follows the groups' current left-to-right
					// centers; otherwise discovery order.
					ngroups.iqOg(clientComparer);
				}
				// Every group takes the tallest height, and x advances by width plus spacing:
				// widths 40 and 60 with spacing 10 give x = 0 and x = 50, both at y = 0.
				double maxHeight = 0.0;
				for (gqJh ngit = ngroups.iqsw(); ngit.vj5N(); ngit.fj57())
				{
					maxHeight = System.Math.Max(maxHeight, graph.OjLx(ngit.qjnJ).Vj2V);
				}
				double posX = 0.0;
				for (gqJh ngit = ngroups.iqsw(); ngit.vj5N(); ngit.fj57())
				{
					eAYX nb = graph.OjLx(ngit.qjnJ);
					nb.Mjem(nb.Aj2A, maxHeight);
					nb.Hje1(posX, 0.0);
					posX += nb.Aj2A + spacing;
				}
				return;
			}

			// Nodes outside every top-level group share this client; its key has a null node, so
			// it sorts before every group client.
			NlyK defaultClient = new NlyK(new NodePositionKey(graph, null, ++id));
			defaultClient.OY9o(false);
			defaultClient.eY9D(0.0);
			defaultClient.rY9f(spacing);
			// For a node owned by a top-level group this provider answers with that group's own
			// parent id, so the hidden group drops out of the owner chain the core layout sees.
			DataProviderBase ownerProvider = new GroupOwnerProvider(matrixHelper, nodeMap, ngroups);
			graph.Ijbk(LlQv.ilQE);
			graph.ujeh(LlQv.ilQE, ownerProvider);
			NqCc clientMap = graph.IjbT();
			Iqap filledGroups = new Iqap();
			for (gqJh nit = graph.Vjbm(); nit.vj5N(); nit.fj57())
			{
				rAp6 n = nit.qjnJ;
				object owner = matrixHelper.Get(n);
				NlyK client = defaultClient;
				// walk up to the enclosing top level group node
				while (nodeIds.Contains(owner))
				{
					rAp6 ownerNode = (rAp6)nodeMap[owner];
					if (ngroups.Contains(ownerNode))
					{
						client = (NlyK)newClients.b(ownerNode);
						filledGroups.b(ownerNode);
						break;
					}
					// Parent ids are followed past nested groups until a top-level group is met;
					// if the id leaves the graph first, the node keeps the default client.
					owner = matrixHelper.Get(ownerNode);
				}
				clientMap.Set(n, client);
			}

			if (filledGroups.a() != ngroups.Count && normalizedPorts)
			{
				// reserve space for group nodes without content
				ngroups.iqOg(clientComparer);
				// Each empty group in the sorted order widens a filled neighbour: the right extent
				// of the last filled group before it, or, if none precedes it, the left extent of
				// the next filled one. With spacing 10, an empty group of width 30 before the
				// first filled group adds 40 to that group's left extent.
				double pendingWidth = 0.0;
				NlyK previous = null;
				for (gqJh ngit = ngroups.iqsw(); ngit.vj5N(); ngit.fj57())
				{
					rAp6 ngroup = ngit.qjnJ;
					NlyK client = (NlyK)newClients.b(ngroup);
					if (filledGroups.c(ngroup))
					{
						client.eY9D(client.IY9a() + pendingWidth);
						pendingWidth = 0.0;
						previous = client;
					}
					else
					{
						double width = graph.OjLx(ngroup).Aj2A;
						if (previous != null)
						{
							previous.rY9f(previous.RY9I() + width + spacing);
						}
						else
						{
							pendingWidth += width + spacing;
						}
					}
				}
			}

			// The caller's client map under Jl8j is set aside and restored below, so the map built
			// here is seen only by this one core layout call.
			IDataProvider oldClients = graph.ijb7(rlDQ.Jl8j);
			if (oldClients != null)
			{
				graph.Ijbk(oldClients);
			}
			graph.ujeh(rlDQ.Jl8j, clientMap);

			// apply the core layout to the contents of the group nodes
			fjMc.ApplyLayout(graph);

			graph.Ijbk(LlQv.ilQE);
			graph.ujeh(LlQv.ilQE, matrixHelper);
			graph.Ijbk(rlDQ.Jl8j);
			if (oldClients != null)
			{
				graph.ujeh(rlDQ.Jl8j, oldClients);
			}
			graph.Djb6(clientMap);

			// The box is taken before hider.xY6i() brings the groups back, so it covers only
			// content. Top and bottom then grow by 10 when there are no insets, or else by the
			// largest top and bottom insets of any group.
			CqDv box = graph.Njax();
			hider.xY6i();
			double top = box.RqDE;
			double bottom = box.RqDE + box.VqDe;
			if (graphOwner == null)
			{
				top -= 10.0;
				bottom += 10.0;
			}
			else
			{
				for (gqJh ngit = ngroups.iqsw(); ngit.vj5N(); ngit.fj57())
				{
					Insets insets = gqw7.a(graphOwner.Get(ngit.qjnJ));
					if (insets != null)
					{
						top = System.Math.Min(box.RqDE - insets.Top, top);
						bottom = System.Math.Max(box.RqDE + box.VqDe + insets.Bottom, bottom);
					}
				}
			}

			double height = bottom - top;
			// All groups share this height, raised to the largest minimum height among them.
			if (nodeOwner != null)
			{
				for (gqJh ngit = ngroups.iqsw(); ngit.vj5N(); ngit.fj57())
				{
					object size = nodeOwner.Get(ngit.qjnJ);
					if (size is Bhm5)
					{
						double minHeight = ((Bhm5)size).Height;
						if (height < minHeight)
						{
							height = minHeight;
						}
					}
				}
			}

			bool placed = false;
			double right = double.NaN;
			double maxRight = double.MinValue;
			// With no filled group, empty groups start right of the default client's range: its
			// aligned position plus aligned width.
			if (filledGroups.a() == 0)
			{
				placed = true;
				right = maxRight = defaultClient.rY9y() + defaultClient.SY9Q();
			}

			for (gqJh ngit = ngroups.iqsw(); ngit.vj5N(); ngit.fj57())
			{
				rAp6 ngroup = ngit.qjnJ;
				NlyK client = (NlyK)newClients.b(ngroup);
				eAYX nb = graph.yj2l(ngroup);
				// A negative priority, NlyK's initial -1, marks a group without content. With
				// normalizedPorts it is chained right of the last placed group. Otherwise it is
				// left for the loop after this one, or, if nothing has been placed yet, for the
				// leftward pass below.
				if (client.wYUV() < 0)
				{
					if (placed && normalizedPorts)
					{
						nb.Mjem(nb.Aj2A, height);
						nb.Hje1(right + spacing, top);
						right = nb.X + nb.Aj2A;
					}
					continue;
				}

				double leftOffset = 0.0;
				double rightOffset = 0.0;
				SizedClient sized = client as SizedClient;
				if (sized != null)
				{
					// The offsets strip the reserved widths and spacing added after the initial
					// extents. For example, aligned position 100, width 200, left extent 45 from
					// initial 5, and right extent 15 from initial 5 give offsets 40 and 10, so the
					// node spans x 140 to 290.
					leftOffset = client.IY9a() - sized.initialLeftExtent;
					rightOffset = client.RY9I() - sized.initialRightExtent;
				}
				nb.Mjem(client.SY9Q() - (leftOffset + rightOffset), height);
				nb.Hje1(client.rY9y() + leftOffset, top);
				right = nb.X + nb.Aj2A;
				maxRight = System.Math.Max(right, maxRight);

				if (!placed && normalizedPorts)
				{
					// place the preceding group nodes to the left of the first placed one
					gqJh prev = ngroups.iqsw();
					while (prev.vj5N() && prev.sj55 != (object)ngroup)
					{
						prev.fj57();
					}
					// The groups before this one, skipped while nothing was placed, are set right
					// to left, each width plus spacing left of its successor.
					double left = nb.X;
					for (prev.pj5k(); prev.vj5N(); prev.pj5k())
					{
						eAYX pb = graph.yj2l(prev.qjnJ);
						pb.Mjem(pb.Aj2A, height);
						pb.Hje1(left - pb.Aj2A - spacing, top);
						left -= pb.Aj2A + spacing;
					}
				}
				placed = true;
			}

			if (!normalizedPorts)
			{
				// group nodes without content are appended on the right
				for (gqJh ngit = ngroups.iqsw(); ngit.vj5N(); ngit.fj57())
				{
					rAp6 ngroup = ngit.qjnJ;
					if (((NlyK)newClients.b(ngroup)).wYUV() >= 0)
					{
						continue;
					}
					eAYX nb = graph.yj2l(ngroup);
					nb.Mjem(nb.Aj2A, height);
					// Each empty group goes spacing to the right of the rightmost placed group,
					// and that edge moves with it.
					nb.Hje1(maxRight + spacing, top);
					maxRight = nb.X + nb.Aj2A;
				}
			}
		}

		private sealed class ClientComparer : System.Collections.Generic.IComparer<object>
		{
			private readonly Vqa3 clients;

			public ClientComparer(Vqa3 clients)
			{
				this.clients = clients;
			}

			public int Compare(object a, object b)
			{
				// Groups compare through their clients, which compare their NodePositionKey
				// objects because no comparer is set on them.
				System.IComparable first = (System.IComparable)clients.b(a);
				System.IComparable second = (System.IComparable)clients.b(b);
				return first.CompareTo(second);
			}
		}

		private sealed class GroupOwnerProvider : DataProviderBase
		{
			private readonly IDataProvider owners;
			private readonly System.Collections.Generic.IDictionary<object, object> nodeMap;
			private readonly Cqsf groups;

			public GroupOwnerProvider(IDataProvider owners, System.Collections.Generic.IDictionary<object, object> nodeMap, Cqsf groups)
			{
				this.owners = owners;
				this.nodeMap = nodeMap;
				this.groups = groups;
			}

			public override object Get(object a)
			{
				object owner = owners.Get(a);
				// Any owner id other than a top-level group's is passed through unchanged.
				object ownerNode = nodeMap[owner];
				if (groups.Contains(ownerNode))
				{
					return owners.Get(ownerNode);
				}
				return owner;
			}
		}

		private class SizedClient : NlyK
		{
			/// <summary>
			/// Extents as first set from the insets, before spacing or reserved widths were added.
			/// </summary>
			internal double initialLeftExtent;
			internal double initialRightExtent;

			public SizedClient(System.IComparable clientObject) : base(clientObject)
			{
			}
		}

		private class NodePositionKey : System.IComparable
		{
			private readonly LqyC graph;
			private readonly rAp6 node;
			private int id;

			public NodePositionKey(LqyC graph, rAp6 node, int id)
			{
				this.graph = graph;
				this.node = node;
				this.id = id;
			}

			public virtual int CompareTo(object a)
			{
				NodePositionKey other = (NodePositionKey)a;
				// A null-node key belongs to the default client; it equals another null-node key
				// and sorts before any group's key.
				if (node == null)
				{
					if (a == this || other.node == null)
					{
						return 0;
					}
					return -1;
				}
				if (other.node == null)
				{
					return 1;
				}
				eAYX bounds = graph.OjLx(node);
				eAYX otherBounds = graph.OjLx(other.node);
				// Groups order by the center of their current bounds: x 0 width 40 (center 20)
				// precedes x 10 width 100 (center 60); equal centers fall back to the ids.
				double center = bounds.X + bounds.Aj2A * 0.5;
				double otherCenter = otherBounds.X + otherBounds.Aj2A * 0.5;
				int result = aA0I.uA6H(center, otherCenter);
				if (result != 0)
				{
					return result;
				}
				return aA0I.a(id, other.id);
			}
		}
	}

}
