/*
 * Builds a condensed graph over a source graph: each node here stands for a group of source nodes,
 * and each edge carries the list of source edges running between two groups. a(sbyte) forms the
 * groups in one of three ways: a component map from Groups.GqtM, a provider registered under Nqgl,
 * or the flagged-node split in d(). It then records attached nodes, inserts helper source edges,
 * collects each group's internal edges and picks a hub. columnOfNode maps source nodes to groups
 * and is used by every step, while memberLists and edgeCuts hold the reverse direction.
 */
using zaldaNia.Algorithms;
namespace qAP9
{
    using System.Collections.Generic;

    internal class SqgH : vqgT
	{
		public SqgH(Graph g)
		{
			sourceGraph = g;
			memberLists = IjbT();
			edgeCuts = Cjb0();
		}
		
		/// <summary>
		/// Returns the source nodes grouped under a node of this graph, as stored by
		/// b(IDataProvider) or d().
		/// </summary>
		internal virtual Cqsf a(rAp6 biccompCore)
		{
			return (Cqsf) memberLists.Get(biccompCore);
		}
		
		internal virtual void a(rAp6 biccompCore, Cqsf edges)
		{
			memberLists.Set(biccompCore, edges);
		}
		
		/// <summary>
		/// Returns the group's source nodes that are endpoints of some inter-group source edge; the
		/// lists exist only after b() has run.
		/// </summary>
		internal virtual Cqsf b(rAp6 biccompCore)
		{
			return (Cqsf) attachedNodeLists.Get(biccompCore);
		}
		
		/// <summary>
		/// For each group node, records the source edges from BApE(null) of a member whose target
		/// lies in the same group. Members are stamped in status with a group number that starts at
		/// 1 and rises per group, so the array never needs clearing and the zero default never
		/// matches. For example, the third group's members get 3, and an edge to a node still
		/// stamped 2 is skipped.
		/// </summary>
		public virtual void a()
		{
			if (innerEdgeLists == null)
			{
				innerEdgeLists = IjbT();
			}
			int[] status = new int[sourceGraph.yAmf() + 1];
			int count = 1;
			gqJh np = Vjbm();
			while (np.vj5N())
			{
				Cqsf incidentNonTreeEdges = a(np.qjnJ);
				gqJh em = incidentNonTreeEdges.iqsw();
				while (em.vj5N())
				{
					rAp6 m = em.qjnJ;
					status[m.mApJ()] = count;
					em.fj57();
				}
				Phhn parentEdges = new Phhn();
				gqJh mn = incidentNonTreeEdges.iqsw();
				while (mn.vj5N())
				{
					rAp6 m = mn.qjnJ;
					int mark = status[m.mApJ()];
					fqJR mem = m.BApE(null);
					while (mem.vj5N())
					{
						zaldaNia.Algorithms.Edge e = mem.SjnK;
						rAp6 target = e.Target;
						if (status[target.mApJ()] == mark)
						{
							parentEdges.zqOU(e);
						}
						mem.fj57();
					}
					mn.fj57();
				}
				innerEdgeLists.Set(np.qjnJ, parentEdges);
				np.fj57();
				count++;
			}
		}
		
		/// <summary>
		/// Each group node first gets an empty list. Then each endpoint of each source edge in any
		/// cut is added once, to its own group's list; attachedMarks keeps a node that is reached
		/// from several cuts from being added twice.
		/// </summary>
		internal virtual void b()
		{
			attachedNodeLists = IjbT();
			attachedMarks = sourceGraph.IjbT();
			gqJh rm = Vjbm();
			while (rm.vj5N())
			{
				rAp6 node = rm.qjnJ;
				attachedNodeLists.Set(node, new Cqsf());
				rm.fj57();
			}
			fqJR em = Cjbp();
			while (em.vj5N())
			{
				zaldaNia.Algorithms.Edge e = em.SjnK;
				fqJR cut = a(e).thhs();
				while (cut.vj5N())
				{
					zaldaNia.Algorithms.Edge orgEdge = cut.SjnK;
					rAp6 a1 = orgEdge.Source;
					rAp6 a2 = orgEdge.Target;
					if (!attachedMarks.GetBool(a1))
					{
						rAp6 centralNode = (rAp6) columnOfNode.Get(a1);
						b(centralNode).Add(a1);
						attachedMarks.SetBool(a1, true);
					}
					if (!attachedMarks.GetBool(a2))
					{
						rAp6 centralNode = (rAp6) columnOfNode.Get(a2);
						b(centralNode).Add(a2);
						attachedMarks.SetBool(a2, true);
					}
					cut.fj57();
				}
				em.fj57();
			}
		}
		
		internal virtual Phhn c(rAp6 n)
		{
			return (Phhn) innerEdgeLists.Get(n);
		}
		
		internal virtual Phhn a(zaldaNia.Algorithms.Edge e)
		{
			return (Phhn) edgeCuts.Get(e);
		}
		
		internal virtual void a(zaldaNia.Algorithms.Edge e, Phhn cut)
		{
			edgeCuts.Set(e, cut);
		}

		/// <summary>
		/// Order matters here. The switch fills columnOfNode, memberLists and edgeCuts, which b()
		/// reads. groupingHelper must exist before e() uses it, and the hub is chosen last. Any
		/// other method value leaves columnOfNode empty.
		/// </summary>
		public virtual void a(sbyte partitionMethod)
		{
			wqg1 = partitionMethod;
			columnOfNode = sourceGraph.IjbT();
			switch (partitionMethod)
			{
				
				case BiCONNECTED_COMPONENT: 
					NqCc comp = sourceGraph.IjbT();
					Groups.GqtM(sourceGraph, comp);
					a(comp);
					// The component map is needed only while grouping, so it is passed to Djb6
					// once b(IDataProvider) and c() are done.
					sourceGraph.Djb6(comp);
					break;
				
				case CIRCULAR_CUSTOM_GROUPS_DP: 
					a(sourceGraph.ijb7(Nqgl));
					break;
				
				case TTDP: 
					d();
					break;
				
				default: 
					break;
				
			}

			groupingHelper = new GhOA(sourceGraph, columnOfNode);
			b();
			e();
			a();
			sj2T();
		}
		
		protected virtual void a(IDataProvider components)
		{
			b(components);
			c();
		}
		
		/// <summary>
		/// A node with a null component gets a group of its own, and nodes sharing a non-null
		/// component share one group found through compToNode. Each source edge whose ends lie in
		/// different groups is then added to the bundle of the edge between those groups. That edge
		/// is created on first use, so every edge here carries at least one source edge.
		/// </summary>
		internal virtual void b(IDataProvider components)
		{
			Bqwq compToNode = new Bqwq();
			Cqsf column;
			gqJh nodes = sourceGraph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 orgnode = nodes.qjnJ;
				object comp = components.Get(orgnode);
				if (comp == null)
				{
					rAp6 colnode = tjbA();
					column = new Cqsf();
					memberLists.Set(colnode, column);
					column.Add(orgnode);
					columnOfNode.Set(orgnode, colnode);
				}
				else if (!compToNode.ContainsKey(comp))
				{
					rAp6 colnode = tjbA();
					compToNode[comp] = colnode;
					column = new Cqsf();
					memberLists.Set(colnode, column);
					column.Add(orgnode);
					columnOfNode.Set(orgnode, colnode);
				}
				else
				{
					rAp6 colnode = (rAp6) compToNode[comp];
					column = (Cqsf) memberLists.Get(colnode);
					column.Add(orgnode);
					columnOfNode.Set(orgnode, colnode);
				}
				nodes.fj57();
			}
			fqJR edges = sourceGraph.Cjbp();
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				rAp6 sourcesubnode = (rAp6) columnOfNode.Get(edge.Source);
				rAp6 targetsubnode = (rAp6) columnOfNode.Get(edge.Target);
				if ((object) sourcesubnode != (object) targetsubnode)
				{
					// Reusing an edge returned by MApN keeps several source edges between the same
					// two groups in one bundle.
					zaldaNia.Algorithms.Edge subedge = sourcesubnode.MApN(targetsubnode);
					if (subedge != null)
					{
						a(subedge).Add(edge);
					}
					else
					{
						subedge = fjbV(sourcesubnode, targetsubnode);
						Phhn edgelist = new Phhn();
						edgelist.Add(edge);
						a(subedge, edgelist);
					}
				}
				edges.fj57();
			}
		}
		
		/// <summary>
		/// Weights each edge 1/(x*x), where x is its bundle size: 1 source edge gives 1.0, 3 give
		/// 1/9. Edges returned by ohYo.Minimum under these weights are marked by nAyb(), and all
		/// others become nonTreeEdges for the tree processor.
		/// </summary>
		protected virtual void c()
		{
			XqXT weight = Cjb0();
			fqJR edge_pedgesp = Cjbp();
			while (edge_pedgesp.vj5N())
			{
				zaldaNia.Algorithms.Edge e = edge_pedgesp.SjnK;
				int x = a(e).Count;
				weight.SetDouble(e, (1.0 / (x * x)));
				edge_pedgesp.fj57();
			}
			
			Phhn tedges = ohYo.Minimum(this, weight);
			bool[] used = new bool[E];
			nonTreeEdges = new Phhn();
			fqJR tedges_pedgesp = tedges.thhs();
			while (tedges_pedgesp.vj5N())
			{
				used[tedges_pedgesp.SjnK.nAyb()] = true;
				tedges_pedgesp.fj57();
			}
			fqJR ron = Cjbp();
			while (ron.vj5N())
			{
				zaldaNia.Algorithms.Edge e = ron.SjnK;
				if (!used[e.nAyb()])
				{
					nonTreeEdges.Add(e);
				}
				ron.fj57();
			}
			treeProcessor = new chOO(this);
			treeProcessor.xjbP(nonTreeEdges);
			Fjbv(weight);
		}
		
		/// <summary>
		/// Each node flagged in subnet by AhRC.WhRD gets its own group. Each component from
		/// AhRC.IhR8 gets a group of its unflagged endpoints. The exception is a single edge
		/// between two flagged nodes, which becomes a direct edge between their groups and leaves
		/// bicomps[i] null; used keeps a node in the first component that claims it.
		/// </summary>
		internal virtual void d()
		{
			NqCc subnet = sourceGraph.IjbT();
			XqXT component = uhOT.KhOi(new int[sourceGraph.E]);
			int count = AhRC.WhRD(sourceGraph, component, subnet);
			Phhn[] edgesOfComponents = AhRC.IhR8(sourceGraph, component, count);
			Bqwq cutNodeToColNode = new Bqwq();
			bool[] used = new bool[sourceGraph.yAmf()];
			gqJh nodes = sourceGraph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 cutNode = nodes.qjnJ;
				if (subnet.GetBool(cutNode))
				{
					rAp6 colnode = tjbA();
					Cqsf cutMembers = new Cqsf();
					cutMembers.Add(cutNode);
					memberLists.Set(colnode, cutMembers);
					cutNodeToColNode[cutNode] = colnode;
					columnOfNode.Set(cutNode, colnode);
				}
				nodes.fj57();
			}
			
			rAp6[] bicomps = new rAp6[edgesOfComponents.Length];
			for (int i = 0; i < edgesOfComponents.Length; i++)
			{
				Phhn cutEdges = edgesOfComponents[i];
				if (cutEdges.Count == 1)
				{
					zaldaNia.Algorithms.Edge onlyEdge = cutEdges.Vhha();
					if (subnet.GetBool(onlyEdge.Source) && subnet.GetBool(onlyEdge.Target))
					{
						zaldaNia.Algorithms.Edge bridge = fjbV((rAp6) cutNodeToColNode[onlyEdge.Source], (rAp6) cutNodeToColNode[onlyEdge.Target]);
						Phhn bridgeEdges = new Phhn();
						bridgeEdges.Add(onlyEdge);
						a(bridge, bridgeEdges);
						continue;
					}
				}
				
				rAp6 bicomp = tjbA();
				Cqsf orgnodes = new Cqsf();
				fqJR ec = cutEdges.thhs();
				while (ec.vj5N())
				{
					zaldaNia.Algorithms.Edge e = ec.SjnK;
					rAp6 orgsource = e.Source;
					if (!used[orgsource.mApJ()] && !subnet.GetBool(orgsource))
					{
						orgnodes.Add(orgsource);
						used[orgsource.mApJ()] = true;
						columnOfNode.Set(orgsource, bicomp);
					}
					rAp6 orgtarget = e.Target;
					if (!used[orgtarget.mApJ()] && !subnet.GetBool(orgtarget))
					{
						orgnodes.Add(orgtarget);
						used[orgtarget.mApJ()] = true;
						columnOfNode.Set(orgtarget, bicomp);
					}
					ec.fj57();
				}
				memberLists.Set(bicomp, orgnodes);
				bicomps[i] = bicomp;
			}
			
			// For each component group, creates at most one edge to each flagged endpoint's group,
			// checked with MApN. The edge carries the flagged node's source edges that lead to
			// unflagged nodes of the same component; componentOfEdge makes that test a
			// list-identity comparison.
			Phhn[] componentOfEdge = new Phhn[sourceGraph.vAmy()];
			rAp6[] ends = new rAp6[2];
			for (int i = 0; i < edgesOfComponents.Length; i++)
			{
				Phhn cutEdges = edgesOfComponents[i];
				rAp6 bicomp = bicomps[i];
				if (bicomp == null)
				{
					continue;
				}
				fqJR ec = cutEdges.thhs();
				while (ec.vj5N())
				{
					componentOfEdge[ec.SjnK.nAyb()] = cutEdges;
					ec.fj57();
				}
				fqJR edgeCursor = cutEdges.thhs();
				while (edgeCursor.vj5N())
				{
					ends[0] = edgeCursor.SjnK.Source;
					ends[1] = edgeCursor.SjnK.Target;
					for (int j = 0; j < 2; j++)
					{
						rAp6 cutNode = ends[j];
						rAp6 colNode = (rAp6) cutNodeToColNode[cutNode];
						if (subnet.GetBool(cutNode) && colNode.MApN(bicomp) == null)
						{
							Phhn components = new Phhn();
							fqJR uninterest = cutNode.QApv();
							while (uninterest.vj5N())
							{
								zaldaNia.Algorithms.Edge uninterestingEdge = uninterest.SjnK;
								rAp6 other = uninterestingEdge.jAye(cutNode);
								if (!subnet.GetBool(other) && (object) componentOfEdge[uninterestingEdge.nAyb()] == (object) cutEdges)
								{
									components.Add(uninterestingEdge);
								}
								uninterest.fj57();
							}
							zaldaNia.Algorithms.Edge link = fjbV(bicomp, colNode);
							a(link, components);
						}
					}
					edgeCursor.fj57();
				}
			}
			sourceGraph.Djb6(subnet);
		}
		
		/// <summary>
		/// Only for TTDP: for an edge bundling several source edges, the flagged node is taken as
		/// the first member of the target group. The far ends of consecutive bundle edges are
		/// joined by new source edges where MApN finds none. For example, ends A, B, C give A–B and
		/// B–C, each recorded in insertedEdges.
		/// </summary>
		internal virtual void e()
		{
			insertedEdges = new Bqwq();
			if (wqg1 == TTDP)
			{
				fqJR ec = Cjbp();
				while (ec.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = ec.SjnK;
					Phhn bi = a(edge);
					if (bi.Count > 1)
					{
						fqJR bc = bi.thhs();
						rAp6 cutNode = a(edge.Target).CqsZ();
						rAp6 previous = bc.SjnK.jAye(cutNode);
						bc.fj57();
						while (bc.vj5N())
						{
							rAp6 current = bc.SjnK.jAye(cutNode);
							if (previous.MApN(current) == null)
							{
								zaldaNia.Algorithms.Edge inserted = sourceGraph.fjbV(previous, current);
								insertedEdges[inserted] = true;
							}
							previous = current;
							bc.fj57();
						}
					}
					ec.fj57();
				}
			}
			groupingHelper.FY6T(columnOfNode);
		}
		
		/// <summary>
		/// Removes from the source graph every edge that e() recorded.
		/// </summary>
		internal virtual void f()
		{
			fqJR ec = sourceGraph.Cjbp();
			while (ec.vj5N())
			{
				if (insertedEdges.ContainsKey(ec.SjnK))
				{
					sourceGraph.kjbl(ec.SjnK);
				}
				ec.fj57();
			}
		}
		
		/// <summary>
		/// Returns the longest list; on ties the earliest is kept, and an empty array gives null.
		/// </summary>
		internal virtual Phhn a(NqCc subnet, Phhn[] cutsOfCompo)
		{
			Phhn ret = null;
			int size = - 1;
			for (int i = 0; i < cutsOfCompo.Length; i++)
			{
				Phhn cut = cutsOfCompo[i];
				if (cut.Count > size)
				{
					ret = cut;
					size = cut.Count;
				}
			}
			return ret;
		}
		
		/// <summary>
		/// Removes the helper edges and passes columnOfNode and attachedMarks, both created on the
		/// source graph, to Djb6.
		/// </summary>
		internal virtual void Vjew()
		{
			f();
			sourceGraph.Djb6(columnOfNode);
			sourceGraph.Djb6(attachedMarks);
		}
		
		internal virtual void sj2T()
		{
			BjeZ();
			ahuU.ghuN(this, hubNode);
		}
		
		/// <summary>
		/// Picks the group node with the most members; the first one wins ties, and with no nodes
		/// the hub stays null.
		/// </summary>
		protected virtual void BjeZ()
		{
			int max = - 1;
			rAp6 hub = null;
			gqJh nc = Vjbm();
			while (nc.vj5N())
			{
				rAp6 n = nc.qjnJ;
				if (a(n).Count > max)
				{
					hub = n;
					max = a(n).Count;
				}
				nc.fj57();
			}
			hubNode = hub;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public virtual rAp6 i()
		{
			return hubNode;
		}
		/// <summary>
		/// Key for looking up the node-to-group provider used by CIRCULAR_CUSTOM_GROUPS_DP.
		/// </summary>
		internal static readonly ThhK<object> Nqgl = new ThhK<object>(typeof(SqgH), "PartitionGraph" , "CircularCustomGroupsDpKey");

		public virtual void d(rAp6 node)
		{
			groupingHelper.dY66(node);
		}
		
		public virtual void Kj26()
		{
			groupingHelper.bY6B();
		}
		
		public virtual void fjbI()
		{
			groupingHelper.xY6i();
		}

		public virtual rAp6 f(rAp6 n)
		{
			return (rAp6) columnOfNode.Get(n);
		}
		
		public virtual void e(rAp6 node)
		{
			groupingHelper.dY60(node);
		}
		
		private const sbyte BiCONNECTED_COMPONENT = 0;
		private const sbyte TTDP = 1;
		private const sbyte CIRCULAR_CUSTOM_GROUPS_DP = 2;
		
		/// <summary>
		/// The partition method from the last a(sbyte) call; e() inserts helper edges only for
		/// TTDP.
		/// </summary>
		internal sbyte wqg1;
		internal sbyte Uqgm;
		private rAp6 hubNode;
		private NqCc memberLists;
		private NqCc innerEdgeLists;
		private NqCc columnOfNode;
		private NqCc attachedNodeLists;
		private NqCc attachedMarks;
		private XqXT edgeCuts;
		private Graph sourceGraph;
		private XqXT edgeData;
		private IDictionary<object, object> insertedEdges;
		private GhOA groupingHelper;
		private Phhn nonTreeEdges;
		private chOO treeProcessor;
	}
}
