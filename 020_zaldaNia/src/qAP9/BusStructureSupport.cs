/*
 * Bundles edges that share a root node, a ClLo type, a direction and the group of their far node
 * into buses for a layered layout, then builds and later removes the segment structure that draws
 * them. collectBuses finds and checks the buses, orients the member edges, installs wrapping id,
 * flag and group-id providers and adds one dummy node per bus. hideBusMembers then hides the
 * members and attaches their other edges to the root, so layering runs without the members.
 * assignLayers swaps those edges back, splits each bus into segments of bounded size and places
 * each segment in its own layer beside the root, inserting layers where needed. markLayers,
 * orderLayers, createBusStructures and configureAlignment shape the layer order, the segment nodes
 * and the alignment; restoreGraph and then dispose undo the changes and put the earlier providers
 * back.
 */
namespace qAP9
{
	using System;
	using System.Collections.Generic;

	using Edge = zaldaNia.Algorithms.Edge;
	using Graph = zaldaNia.Algorithms.Graph;

	// Helper class that realizes structured edge bundles.
	internal class BusStructureSupport
	{
		/// <summary>
		/// Key under which collectBuses registers this instance on the graph; getInstance reads it
		/// back and dispose removes it.
		/// </summary>
		private static readonly object InstanceDpKey = "y.layout.hierarchic.incremental.BusStructureSupport.INSTANCE_DPKEY";

		private readonly LqyC graph;
		private readonly pVhg layoutData;
		private readonly XqAZ edgeReverser;
		private readonly bool incremental;
		/// <summary>
		/// Edges flipped by edgeReverser in collectBuses; restoreGraph passes each of them to
		/// edgeReverser again.
		/// </summary>
		private Phhn reversedEdges;
		/// <summary>
		/// Label arrays of member edges whose labels were split onto the first chain edge, kept so
		/// restoreLabels can write them back; only created when createBusStructures gets a label
		/// provider.
		/// </summary>
		private XqXT originalLabels;
		/// <summary>
		/// Labels of reversed member edges, read by splitLabels and isLabelOnReversedSide; null
		/// when no reversed edge had labels.
		/// </summary>
		private Iqap reversedEdgeLabels;
		/// <summary>
		/// Labels of every member edge, created only when the first labeled member edge is seen.
		/// </summary>
		private Iqap busEdgeLabels;
		private Iqap busEdges;
		private wqYi groupingSupport;
		/// <summary>
		/// Buses found so far; stays null when none survives, and each step after collectBuses
		/// returns early on null.
		/// </summary>
		private Lqf3 buses;
		/// <summary>
		/// Maps each bus dummy node to its Bus; created only once at least one bus survives
		/// validation.
		/// </summary>
		private Vqa3 busByDummy;
		/// <summary>
		/// Edges from members to outside nodes that hideBusMembers attaches to the root;
		/// storedSources and storedTargets hold the endpoints to swap in next, first the root-based
		/// ones, then the original ones.
		/// </summary>
		private Phhn redirectedEdges;
		private XqXT storedSources;
		private XqXT storedTargets;
		private chOO hider;
		/// <summary>
		/// Maps each member node to its BusEdgeInfo so getSegmentIndex can look up a node's
		/// segment.
		/// </summary>
		private NqCc busEdgeInfoMap;
		/// <summary>
		/// Per layer index, whether the layer holds a group-begin node of a bus dummy; set by
		/// markLayers, and orderLayer skips layers without one.
		/// </summary>
		private bool[] layerHasBusDummy;
		/// <summary>
		/// True when collectBuses itself registered the descriptor provider under ClLo.KlLW, so
		/// dispose removes only a registration it added.
		/// </summary>
		private bool typeProviderAdded;
		/// <summary>
		/// minimumHeight, maximumHeight, spacing and scaleFactor come from an Rlt9 placer; getTop
		/// and getBottom use them to pad each node's vertical extent.
		/// </summary>
		private double minimumHeight;
		private double spacing;
		/// <summary>
		/// Providers registered before installProviders replaced them; the wrapper providers fall
		/// back to them and dispose puts them back.
		/// </summary>
		private IDataProvider previousIdProvider;
		private IDataProvider previousFlagProvider;
		private IDataProvider previousGroupProvider;
		/// <summary>
		/// Marks each bus dummy with true; FlagProvider answers from it first.
		/// </summary>
		private NqCc dummyFlags;
		/// <summary>
		/// Maps each member node to its bus dummy, and each dummy to its first member's earlier
		/// group id when there is one.
		/// </summary>
		private NqCc groupIds;
		/// <summary>
		/// Nodes that resolveOverlaps moved off the first side; isOnFirstSide reports false for
		/// them whatever the side provider holds.
		/// </summary>
		private Iqap excludedNodes;
		private double scaleFactor = 1.0;
		private double maximumHeight = double.MaxValue;

		/// <summary>
		/// Without an Rlt9 stage the padding uses spacing 0, minimumHeight 0, no upper limit and
		/// scale 1, so a node's padded extent equals its own Vj2V.
		/// </summary>
		internal BusStructureSupport(LqyC graph, pVhg layoutData, XqAZ edgeReverser, bool incremental, UqAo stage)
		{
			this.graph = graph;
			this.layoutData = layoutData;
			this.edgeReverser = edgeReverser;
			this.incremental = incremental;
			if (stage is Rlt9)
			{
				Rlt9 placer = (Rlt9)stage;
				this.minimumHeight = placer.HjQY();
				this.maximumHeight = placer.EY3A();
				this.spacing = placer.tY3q;
				this.scaleFactor = placer.mYuQ();
			}
		}

		/// <summary>
		/// groupingSupport must be set before hideBusMembers, assignLayers, createBusStructures and
		/// hideBusDummies run, since they call it without a null check once buses exist.
		/// </summary>
		internal virtual void setGroupingSupport(wqYi support)
		{
			groupingSupport = support;
		}

		internal virtual wqYi getGroupingSupport()
		{
			return groupingSupport;
		}

		/// <summary>
		/// False for every node until collectBuses has kept at least one bus, as busByDummy is only
		/// created then.
		/// </summary>
		internal virtual bool isBusDummy(rAp6 node)
		{
			return busByDummy != null && busByDummy.c((object)node);
		}

		private Bus getBus(rAp6 node)
		{
			return (Bus)busByDummy.b((object)node);
		}

		/// <summary>
		/// Does nothing without a ClLo.rl8h type provider. Group nodes, their descendants and nodes
		/// flagged through LlQv.KlQe are never used as roots. After validation each bus gets a
		/// dummy node, its member edges are recorded and oriented, and in incremental mode its
		/// incremental members get segments from their current positions and the dummy takes the
		/// size and place of their box.
		/// </summary>
		internal virtual void collectBuses(Iqqv itemFactory, Rl8D.YlIy hints)
		{
			IDataProvider typeProvider = graph.ijb7(rlDQ.rl8h);
			if (typeProvider == null)
			{
				return;
			}
			Iqap groupNodes = collectGroupNodes(graph);
			IDataProvider weightProvider = graph.ijb7(rlDQ.sl8H);
			IDataProvider flagProvider = graph.ijb7(LlQv.KlQe);
			Iqap roots = new Iqap();
			gqJh nc = graph.Vjbm();
			while (nc.vj5N())
			{
				rAp6 node = nc.qjnJ;
				if (!groupNodes.c((object)node) && (flagProvider == null || !flagProvider.GetBool(node)))
				{
					if (findBuses(node, typeProvider, groupNodes, weightProvider))
					{
						roots.b((object)node);
					}
				}
				nc.fj57();
			}
			// findBuses creates the list with the first bus it finds, so null here means no node
			// had two or more matching edges.
			if (buses == null)
			{
				return;
			}
			// Removing invalid buses can empty the list; buses is then reset to null so later
			// steps do nothing.
			removeInvalidBuses(roots);
			if (buses.rr())
			{
				buses = null;
				return;
			}
			// Providers are replaced only once a bus survives, so a graph without buses keeps its
			// registrations untouched.
			installProviders();
			busByDummy = new Vqa3();
			busEdgeInfoMap = uhOT.chOk();
			IDataProvider labelProvider = graph.ijb7(DlAc.flAd);
			IDataProvider sideProvider = graph.ijb7(ClLo.ClLX);
			IDataProvider nodeMapping = graph.ijb7(ElHJ.FlHK);
			IDataProvider edgeMapping = graph.ijb7(ElHJ.AlHC);
			graph.ujeh(InstanceDpKey, Jh3E.oh3x(this));
			IDataProvider descriptorProvider = graph.ijb7(rlDZ.KlDy);
			// The descriptor provider is also registered as the segment provider ClLo.KlLW only
			// when none exists yet; typeProviderAdded records this for dispose.
			if (descriptorProvider != null && graph.ijb7(ClLo.KlLW) == null)
			{
				graph.ujeh(ClLo.KlLW, descriptorProvider);
				typeProviderAdded = true;
			}
			busEdges = new Iqap();
			IIterator busIt = buses.ri();
			while (busIt.HasNext())
			{
				Bus bus = (Bus)busIt.Next();
				rAp6 root = bus.root;
				// Fills the bus's incremental and fixed member lists; the returned set holds the
				// incremental member nodes.
				Cqsf incrementalNodes = splitEdgeInfos(bus, (IDataProvider)hints);
				// Side information is kept only when the original graph neither joins two of the
				// bus's items by an edge nor gives one of them a boolean fixed value; otherwise
				// sides are balanced by count alone.
				if (sideProvider != null && !hasConstraintsInOriginalGraph(bus, nodeMapping, edgeMapping))
				{
					bus.sideProvider = sideProvider;
				}
				// Incremental members get their segments from current vertical extents here; fixed
				// members are placed later by assignSegments.
				if (!incrementalNodes.kqOp())
				{
					int segmentCount = assignSegmentsByPosition(bus);
					bus.addSegments(segmentCount);
					if (bus.sideProvider != null)
					{
						resolveOverlaps(bus, segmentCount);
					}
				}
				rAp6 dummy = createBusDummy(bus, itemFactory);
				bus.dummy = dummy;
				// The dummy takes the earlier group id of the first member, so it stays in that
				// member's group.
				object groupId = null;
				if (previousGroupProvider != null)
				{
					groupId = previousGroupProvider.Get(((BusEdgeInfo)bus.edgeInfos[0]).node);
				}
				if (groupId != null)
				{
					groupIds.Set(dummy, groupId);
				}
				IIterator infoIt = bus.edgeInfos.ri();
				while (infoIt.HasNext())
				{
					BusEdgeInfo info = (BusEdgeInfo)infoIt.Next();
					Edge edge = info.edge;
					busEdges.b((object)edge);
					rAp6 node = info.node;
					busEdgeInfoMap.Set(node, info);
					// Members report the dummy as their group id, so GroupIdProvider groups them
					// under the dummy.
					groupIds.Set(node, dummy);
					IDataProvider testProvider = graph.ijb7("BUS_STRUCTURE_SUPPORT_YTF_TEST_DPKEY");
					if (testProvider is IDataAcceptor)
					{
						((IDataAcceptor)testProvider).Set(node, bus.root);
					}
					if (incremental && hints != null)
					{
						hints.a(edge, Rl8D.hlI2.SlIN);
					}
					YlAN[] labels = null;
					if (labelProvider != null)
					{
						labels = (YlAN[])labelProvider.Get(edge);
						if (labels != null)
						{
							if (busEdgeLabels == null)
							{
								busEdgeLabels = new Iqap();
							}
							for (int i = 0; i < labels.Length; i++)
							{
								busEdgeLabels.b((object)labels[i]);
							}
						}
					}
					// Orients member edges away from the root for an outgoing bus and toward it
					// for an incoming one. A root-sourced edge is reversed only for an incoming
					// bus and never when it is a self-loop; any other member edge ends at the root
					// and is reversed only for an outgoing bus. Example: edge root→x with negative
					// weight lands in an incoming bus and gets reversed.
					bool reverse;
					if ((object)edge.Source == (object)root)
					{
						reverse = (object)edge.Target != (object)root && !bus.isOutgoing();
					}
					else
					{
						reverse = bus.isOutgoing() || (object)edge.Target != (object)root;
					}
					if (!reverse)
					{
						continue;
					}
					if (reversedEdges == null)
					{
						reversedEdges = new Phhn();
					}
					reversedEdges.Add(edge);
					edgeReverser.yjr6(graph, layoutData, edge);
					// Labels of reversed edges are remembered so splitLabels and
					// isLabelOnReversedSide can tell them apart.
					if (labels != null)
					{
						if (reversedEdgeLabels == null)
						{
							reversedEdgeLabels = new Iqap();
						}
						for (int j = 0; j < labels.Length; j++)
						{
							reversedEdgeLabels.b((object)labels[j]);
						}
					}
				}
				if (!incrementalNodes.kqOp())
				{
					// The dummy takes the size and position of the box VlAI.slVu yields for the
					// incremental members.
					DqDb box = VlAI.slVu(graph, incrementalNodes.iqsw());
					graph.Mjem(dummy, box.Aj2A, box.Vj2V);
					graph.Hje1(dummy, box.X, box.Y);
				}
			}
		}

		/// <summary>
		/// Starts from the node set jqed.a returns and adds every node grouping.wYUa yields for
		/// each of them; an empty start set gives an empty result without building the klQi helper.
		/// </summary>
		private static Iqap collectGroupNodes(LqyC graph)
		{
			Cqsf groupNodes = jqed.a(graph);
			if (groupNodes.kqOp())
			{
				return new Iqap();
			}
			Iqap result = new Iqap((IEnumerable<object>)groupNodes);
			klQi grouping = new klQi(graph);
			gqJh nc = groupNodes.iqsw();
			while (nc.vj5N())
			{
				gqJh descendants = grouping.wYUa(nc.qjnJ).iqsw();
				while (descendants.vj5N())
				{
					result.b((object)descendants.qjnJ);
					descendants.fj57();
				}
				nc.fj57();
			}
			grouping.TjeK();
			return result;
		}

		/// <summary>
		/// Runs for a bus with a side provider after position-based segmenting, expecting
		/// first-side members of a segment to have lower ajKU values than second-side ones. When
		/// the smallest second-side value is not greater than the largest first-side value, each
		/// first-side member at or beyond that smallest value goes into excludedNodes and so counts
		/// as second side. Example: first side at 10 and 40, second at 30: 30 ≤ 40, and the member
		/// at 40 is excluded.
		/// </summary>
		private void resolveOverlaps(Bus bus, int segmentCount)
		{
			double[] maxMarked = new double[segmentCount];
			double[] minUnmarked = new double[segmentCount];
			bool[] hasMarked = new bool[segmentCount];
			bool[] hasUnmarked = new bool[segmentCount];
			bool[] overlapping = new bool[segmentCount];
			bool overlapFound = false;
			IIterator it = bus.incrementalEdgeInfos.ri();
			while (it.HasNext())
			{
				BusEdgeInfo info = (BusEdgeInfo)it.Next();
				int segment = info.segment;
				rAp6 node = info.node;
				double pos = graph.ajKU(node);
				if (isOnFirstSide(node, bus))
				{
					if (!hasMarked[segment])
					{
						maxMarked[segment] = pos;
						hasMarked[segment] = true;
					}
					else
					{
						maxMarked[segment] = Math.Max(maxMarked[segment], pos);
					}
				}
				else
				{
					if (!hasUnmarked[segment])
					{
						minUnmarked[segment] = pos;
						hasUnmarked[segment] = true;
					}
					else
					{
						minUnmarked[segment] = Math.Min(minUnmarked[segment], pos);
					}
				}
				// Checked after every update, so a segment is flagged as soon as both sides are
				// present and their ranges touch or cross.
				if (hasMarked[segment] && hasUnmarked[segment] && minUnmarked[segment] <= maxMarked[segment])
				{
					overlapping[segment] = true;
					overlapFound = true;
				}
			}
			if (!overlapFound)
			{
				return;
			}
			if (excludedNodes == null)
			{
				excludedNodes = new Iqap();
			}
			IIterator it2 = bus.incrementalEdgeInfos.ri();
			while (it2.HasNext())
			{
				BusEdgeInfo info = (BusEdgeInfo)it2.Next();
				int segment = info.segment;
				if (!overlapping[segment])
				{
					continue;
				}
				rAp6 node = info.node;
				if (isOnFirstSide(node, bus) && graph.ajKU(node) >= minUnmarked[segment])
				{
					excludedNodes.b((object)node);
				}
			}
		}

		/// <summary>
		/// Finds the original graph through Lq3O.Hq31 and maps each member edge and node to it,
		/// first through edgeMapping or nodeMapping, then through the vqP2.NqPb dictionary. Returns
		/// true when an original edge joins two of these items or, with a vqP2.BqPi provider, when
		/// one of them holds a boolean there; false when no original graph exists.
		/// </summary>
		private bool hasConstraintsInOriginalGraph(Bus bus, IDataProvider nodeMapping, IDataProvider edgeMapping)
		{
			IDataProvider graphProvider = graph.ijb7(Lq3O.Hq31);
			if (graphProvider == null)
			{
				return false;
			}
			Graph originalGraph = (Graph)graphProvider.Get(graph);
			if (originalGraph == null)
			{
				return false;
			}
			IDictionary<object, object> copies = (IDictionary<object, object>)originalGraph.ijb7(vqP2.NqPb).Get(graph);
			IDataProvider fixedProvider = originalGraph.ijb7(vqP2.BqPi);
			Iqap originals = new Iqap();
			IIterator it = bus.edgeInfos.ri();
			while (it.HasNext())
			{
				BusEdgeInfo info = (BusEdgeInfo)it.Next();
				originals.b(copies[mapToOriginal((object)info.edge, edgeMapping)]);
				originals.b(copies[mapToOriginal((object)info.node, nodeMapping)]);
			}
			fqJR ec = originalGraph.Cjbp();
			while (ec.vj5N())
			{
				Edge edge = ec.SjnK;
				if (originals.c((object)edge.Source) && originals.c((object)edge.Target))
				{
					return true;
				}
				ec.fj57();
			}
			if (fixedProvider != null)
			{
				gqJh nc = originalGraph.Vjbm();
				while (nc.vj5N())
				{
					rAp6 node = nc.qjnJ;
					if (originals.c((object)node))
					{
						object value = fixedProvider.Get(node);
						// A stored true and a stored false both count as a constraint; only
						// non-boolean values such as null do not.
						if (true.Equals(value))
						{
							return true;
						}
						if (false.Equals(value))
						{
							return true;
						}
					}
					nc.fj57();
				}
			}
			return false;
		}

		/// <summary>
		/// Falls back to the item itself when there is no mapping or the mapping gives null.
		/// </summary>
		private static object mapToOriginal(object item, IDataProvider mapping)
		{
			if (mapping != null && mapping.Get(item) != null)
			{
				return mapping.Get(item);
			}
			return item;
		}

		/// <summary>
		/// Outside incremental mode every member is fixed, incrementalEdgeInfos is null and the
		/// returned set is empty. In incremental mode a member is fixed only when a hint exists for
		/// its node and that hint's a() is 0; with no hints at all every member is incremental.
		/// </summary>
		private Cqsf splitEdgeInfos(Bus bus, IDataProvider hints)
		{
			if (incremental)
			{
				bus.incrementalEdgeInfos = new Lqf3();
				bus.fixedEdgeInfos = new Lqf3();
			}
			else
			{
				bus.incrementalEdgeInfos = null;
				bus.fixedEdgeInfos = bus.edgeInfos;
			}
			Cqsf incrementalNodes = new Cqsf();
			IIterator it = bus.edgeInfos.ri();
			while (it.HasNext())
			{
				BusEdgeInfo info = (BusEdgeInfo)it.Next();
				rAp6 node = info.node;
				if (!incremental)
				{
					continue;
				}
				if (hints == null)
				{
					bus.incrementalEdgeInfos.Add(info);
					incrementalNodes.Add(node);
					continue;
				}
				Rl8D.hlI2 hint = (Rl8D.hlI2)hints.Get(node);
				if (hint == null || hint.a() != 0)
				{
					bus.incrementalEdgeInfos.Add(info);
					incrementalNodes.Add(node);
				}
				else
				{
					bus.fixedEdgeInfos.Add(info);
				}
			}
			return incrementalNodes;
		}

		/// <summary>
		/// Creates a node of size 1 by 1, passes it to itemFactory.FjrD, flags it in dummyFlags and
		/// registers it in busByDummy; collectBuses may resize it afterwards.
		/// </summary>
		private rAp6 createBusDummy(Bus bus, Iqqv itemFactory)
		{
			rAp6 dummy = graph.tjbA();
			graph.Mjem(dummy, 1.0, 1.0);
			itemFactory.FjrD(dummy);
			dummyFlags.SetBool(dummy, true);
			busByDummy.a((object)dummy, (object)bus);
			return dummy;
		}

		/// <summary>
		/// These three lookups return false while their set is still null, i.e. when no matching
		/// label or edge was recorded.
		/// </summary>
		internal virtual bool isBusEdgeLabel(YlAN label)
		{
			return busEdgeLabels != null && busEdgeLabels.c((object)label);
		}

		internal virtual bool isBusEdge(Edge edge)
		{
			return busEdges != null && busEdges.c((object)edge);
		}

		internal virtual bool isReversedEdgeLabel(YlAN label)
		{
			return reversedEdgeLabels != null && reversedEdgeLabels.c((object)label);
		}

		/// <summary>
		/// Must only be called when bus.sideProvider is set; nodes in excludedNodes always count as
		/// second side, others follow the provider's boolean.
		/// </summary>
		private bool isOnFirstSide(rAp6 node, Bus bus)
		{
			if (excludedNodes != null && excludedNodes.c((object)node))
			{
				return false;
			}
			return bus.sideProvider.GetBool(node);
		}

		/// <summary>
		/// Wraps the id, dummy-flag and group-id providers, keeping the earlier ones for the
		/// wrappers to fall back on; dummyFlags and groupIds are new maps from graph.IjbT that
		/// dispose hands to Djb6.
		/// </summary>
		private void installProviders()
		{
			previousIdProvider = graph.ijb7(LlQv.QlQB);
			graph.ujeh(LlQv.QlQB, new IdProvider(this));
			previousFlagProvider = graph.ijb7(LlQv.KlQe);
			dummyFlags = graph.IjbT();
			graph.ujeh(LlQv.KlQe, new FlagProvider(this));
			previousGroupProvider = graph.ijb7(LlQv.ilQE);
			groupIds = graph.IjbT();
			graph.ujeh(LlQv.ilQE, new GroupIdProvider(this));
		}

		/// <summary>
		/// Hides all members of all buses before layering, between the groupingSupport calls d and
		/// c. An edge from a member to a node that is neither the root nor an already seen member
		/// is attached to the root instead, so the outside node stays linked to the bus through its
		/// root. The storedSources check redirects each edge at most once, and the original
		/// endpoints are kept for assignLayers.
		/// </summary>
		internal virtual void hideBusMembers()
		{
			if (buses == null)
			{
				return;
			}
			groupingSupport.d();
			hider = new chOO(graph);
			redirectedEdges = new Phhn();
			storedSources = graph.Cjb0();
			storedTargets = graph.Cjb0();
			// seen spans all buses in list order, so edges between members of the current or
			// earlier buses are left alone, while edges to members of later buses are redirected.
			Iqap seen = new Iqap();
			Cqsf hidden = new Cqsf();
			IIterator busIt = buses.ri();
			while (busIt.HasNext())
			{
				Bus bus = (Bus)busIt.Next();
				rAp6 root = bus.root;
				Cqsf members = new Cqsf();
				IIterator infoIt = bus.edgeInfos.ri();
				rAp6 node;
				while (infoIt.HasNext())
				{
					node = ((BusEdgeInfo)infoIt.Next()).node;
					if (!seen.c((object)node))
					{
						seen.b((object)node);
						members.Add(node);
					}
				}
				gqJh nc = members.iqsw();
				while (nc.vj5N())
				{
					rAp6 member = nc.qjnJ;
					fqJR ec = member.QApv();
					while (ec.vj5N())
					{
						Edge edge = ec.SjnK;
						rAp6 opposite = edge.jAye(member);
						if ((object)opposite != (object)root && !seen.c((object)opposite) && storedSources.Get(edge) == null)
						{
							redirectedEdges.Add(edge);
							// The member end is replaced by the root: the source when the member
							// is the source, the target otherwise.
							storedSources.Set(edge, (object)edge.Source == (object)member ? root : edge.Source);
							storedTargets.Set(edge, (object)edge.Source == (object)member ? edge.Target : root);
							bus.hasRedirectedEdges = true;
						}
						ec.fj57();
					}
					nc.fj57();
				}
				hidden.sqOo(members);
			}
			if (!redirectedEdges.kqOp())
			{
				fqJR ec = redirectedEdges.thhs();
				while (ec.vj5N())
				{
					Edge edge = ec.SjnK;
					rAp6 source = edge.Source;
					rAp6 target = edge.Target;
					// Swaps in the root-based endpoints and stores the current ones in the same
					// maps, so assignLayers can swap them back in the same way.
					graph.xjbG(edge, (rAp6)storedSources.Get(edge), (rAp6)storedTargets.Get(edge));
					storedSources.Set(edge, source);
					storedTargets.Set(edge, target);
					ec.fj57();
				}
			}
			else
			{
				// No edge needed redirecting, so the maps are freed at once and assignLayers sees
				// redirectedEdges as null.
				redirectedEdges = null;
				graph.Fjbv(storedSources);
				graph.Fjbv(storedTargets);
				storedSources = null;
				storedTargets = null;
			}
			hider.xjbP(hidden);
			groupingSupport.c();
		}

		/// <summary>
		/// Drops members that are themselves roots of some bus and members already claimed by an
		/// earlier bus in list order, then drops buses left with fewer than two members. Example:
		/// if x is in buses A and B and A comes first, B loses x and is dropped when only one
		/// member remains.
		/// </summary>
		private void removeInvalidBuses(Iqap rootNodes)
		{
			Iqap assigned = new Iqap();
			IIterator busIt = buses.ri();
			while (busIt.HasNext())
			{
				Bus bus = (Bus)busIt.Next();
				IIterator infoIt = bus.edgeInfos.ri();
				while (infoIt.HasNext())
				{
					rAp6 node = ((BusEdgeInfo)infoIt.Next()).node;
					if (rootNodes.c((object)node))
					{
						infoIt.Remove();
						continue;
					}
					if (!assigned.c((object)node))
					{
						assigned.b((object)node);
					}
					else
					{
						infoIt.Remove();
					}
				}
				if (bus.edgeInfos.Count < 2)
				{
					busIt.Remove();
				}
			}
		}

		/// <summary>
		/// Records which layers hold a group-begin node of a bus dummy; the scan of a layer stops
		/// at the first hit.
		/// </summary>
		internal virtual void markLayers(TVhJ layers)
		{
			if (buses == null)
			{
				return;
			}
			layerHasBusDummy = new bool[layers.Size()];
			for (int i = 0; i < layers.Size(); i++)
			{
				gqJh nc = layers.Hjgy(i).fj5h.iqsw();
				while (nc.vj5N() && !layerHasBusDummy[i])
				{
					rAp6 node = nc.qjnJ;
					oVhv data = layoutData.rjgw(node);
					if (data.Wjg7 == HierarchicNodeType.GroupBegin && isBusDummy(data.kjge()))
					{
						layerHasBusDummy[i] = true;
					}
					nc.fj57();
				}
			}
		}

		/// <summary>
		/// Layers are passed by array index, which must match the layer indices used by markLayers.
		/// </summary>
		internal virtual void orderLayers(qqOh[] layers, int[] positions)
		{
			if (buses == null || buses.rr())
			{
				return;
			}
			for (int i = 0; i < layers.Length; i++)
			{
				qqOh layer = layers[i];
				orderLayer(layer, positions, i);
			}
		}

		/// <summary>
		/// Each run from a bus dummy's group-begin cell to the next group-end cell holds one bus:
		/// normal cells are collected, and a group-layer dummy, if present, becomes the anchor.
		/// After reorderBusCells rearranges each run, positions is rewritten so every node's entry,
		/// indexed by mApJ, holds its new place in the layer.
		/// </summary>
		internal virtual void orderLayer(qqOh layer, int[] positions, int layerIndex)
		{
			if (layerHasBusDummy == null || !layerHasBusDummy[layerIndex])
			{
				return;
			}
			Bus bus = null;
			qqOh cells = null;
			HhGx anchor = null;
			for (HhGx cell = layer.kqOD; cell != null; cell = cell.ShGg())
			{
				rAp6 node = (rAp6)cell.AhGX;
				oVhv data = layoutData.rjgw(node);
				HierarchicNodeType type = data.Wjg7;
				if (bus == null)
				{
					if (type == HierarchicNodeType.GroupBegin && isBusDummy(data.kjge()))
					{
						bus = getBus(data.kjge());
						cells = new qqOh();
					}
				}
				else if (type == HierarchicNodeType.GroupEnd)
				{
					reorderBusCells(layer, bus, cells, anchor);
					bus = null;
					anchor = null;
					cells = null;
				}
				else if (type == HierarchicNodeType.Normal)
				{
					cells.Add(cell);
				}
				else if (type == HierarchicNodeType.GroupLayerDummy)
				{
					anchor = cell;
				}
			}
			int index = 0;
			for (HhGx cell = layer.kqOD; cell != null; cell = cell.ShGg())
			{
				positions[((rAp6)cell.AhGX).mApJ()] = index;
				index++;
			}
		}

		/// <summary>
		/// Without a side provider the anchor goes after the first firstSideCount cells of the
		/// segment of the run's first node, e.g. after b in a, b, c, d with count 2, or before the
		/// first cell when the count is 0. With a side provider, first-side cells that follow the
		/// first second-side cell are moved in front of it, and the anchor goes after the last
		/// first-side cell, or before the first second-side cell when there is none.
		/// </summary>
		private void reorderBusCells(qqOh layer, Bus bus, qqOh cells, HhGx anchor)
		{
			if (cells.kqOp())
			{
				return;
			}
			HhGx lastMarked = null;
			HhGx firstUnmarked = null;
			if (bus.sideProvider == null)
			{
				if (anchor != null)
				{
					HhGx first = (HhGx)cells.HqOL;
					int segment = getSegmentIndex((rAp6)first.AhGX);
					if (bus.firstSideCount(segment) <= 0)
					{
						firstUnmarked = first;
					}
					else
					{
						lastMarked = (HhGx)cells[bus.firstSideCount(segment) - 1];
					}
				}
			}
			else
			{
				int lastMarkedIndex = -1;
				int firstUnmarkedIndex = -1;
				int index = 0;
				IIterator it = cells.b();
				while (it.HasNext())
				{
					HhGx cell = (HhGx)it.Next();
					rAp6 node = (rAp6)cell.AhGX;
					if (isOnFirstSide(node, bus))
					{
						lastMarkedIndex = index;
						lastMarked = cell;
					}
					else if (firstUnmarkedIndex == -1)
					{
						firstUnmarkedIndex = index;
						firstUnmarked = cell;
					}
					index++;
				}
				// Moves happen only when some first-side cell follows the first second-side cell;
				// the walk stops on reaching that cell.
				if (firstUnmarkedIndex >= 0 && lastMarkedIndex >= 0 && lastMarkedIndex > firstUnmarkedIndex)
				{
					HhGx insertBefore = firstUnmarked;
					for (HhGx p = cells.TqOI; p != null; p = p.dhG5())
					{
						HhGx cell = (HhGx)p.AhGX;
						if ((object)cell == (object)firstUnmarked)
						{
							break;
						}
						rAp6 node = (rAp6)cell.AhGX;
						if (isOnFirstSide(node, bus))
						{
							layer.WqOM(cell);
							layer.VqOO(cell, insertBefore);
							insertBefore = cell;
						}
					}
				}
			}
			if (anchor == null)
			{
				return;
			}
			layer.WqOM(anchor);
			if (lastMarked == null)
			{
				layer.VqOO(anchor, firstUnmarked);
				return;
			}
			layer.jqO1(anchor, lastMarked);
		}

		/// <summary>
		/// Groups the root's edges by BusKey: the ClLo type, the direction seen from the root
		/// (flipped when the weight is negative) and the group id of the far node. Edges without a
		/// type, to group nodes or across incompatible lanes or partitions are skipped. A key
		/// becomes a bus only with at least two distinct far nodes, as parallel edges to one node
		/// count once: edges to b, c and c form a bus of b and c, while edges to c and c do not.
		/// Returns whether a bus was added.
		/// </summary>
		private bool findBuses(rAp6 root, IDataProvider typeProvider, Iqap groupNodes, IDataProvider weightProvider)
		{
			Bqwq edgesByKey = new Bqwq();
			Lqf3 keys = new Lqf3();
			IDataProvider groupProvider = graph.ijb7(LlQv.ilQE);
			IDataProvider partitionProvider = graph.ijb7(TlzK.slza);
			bool found;
			fqJR ec = root.QApv();
			while (ec.vj5N())
			{
				Edge edge = ec.SjnK;
				ClLo type = (ClLo)typeProvider.Get(edge);
				if (type != null && !groupNodes.c((object)edge.jAye(root)) && haveCompatibleLanes(root, edge, partitionProvider))
				{
					rAp6 opposite = edge.jAye(root);
					bool negative = weightProvider == null ? false : weightProvider.GetDouble(edge) < 0.0;
					bool outgoing = ((object)edge.Source == (object)root) ^ negative;
					object groupId = groupProvider == null ? null : groupProvider.Get(opposite);
					BusKey key = new BusKey(type, outgoing, groupId);
					if (edgesByKey.ContainsKey(key))
					{
						Phhn keyEdges = (Phhn)edgesByKey[key];
						rAp6 other = keyEdges.Vhha().jAye(root);
						// Group ids are compared with == here, while BusKey compares them with
						// Equals.
						if (groupProvider == null || groupProvider.Get(opposite) == groupProvider.Get(other))
						{
							keyEdges.Add(edge);
							// A key is listed once, when its second edge arrives, so keys holds
							// only keys with at least two edges.
							if (keyEdges.Count == 2)
							{
								keys.Add(key);
							}
						}
					}
					else
					{
						edgesByKey[key] = new Phhn(edge);
					}
				}
				ec.fj57();
			}
			found = false;
			if (keys.rr())
			{
				return found;
			}
			IIterator keyIt = keys.ri();
			while (keyIt.HasNext())
			{
				Iqap opposites = new Iqap();
				Phhn keyEdges = (Phhn)edgesByKey[keyIt.Next()];
				IIterator edgeIt = keyEdges.b();
				while (edgeIt.HasNext())
				{
					rAp6 opposite = ((Edge)edgeIt.Next()).jAye(root);
					if (!opposites.c((object)opposite))
					{
						opposites.b((object)opposite);
					}
					else
					{
						edgeIt.Remove();
					}
				}
				if (keyEdges.Count < 2)
				{
					keyIt.Remove();
				}
			}
			if (keys.rr())
			{
				return found;
			}
			if (buses == null)
			{
				buses = new Lqf3();
			}
			IIterator it = keys.ri();
			while (it.HasNext())
			{
				BusKey key = (BusKey)it.Next();
				Phhn keyEdges = (Phhn)edgesByKey[key];
				buses.Add(new Bus(root, key.type, key.outgoing, keyEdges));
				found = true;
			}
			return found;
		}

		/// <summary>
		/// Lanes must both be null or compare equal. Partitions then match when the node has none
		/// and the far node has none, or when the node has one and the far node has none or an
		/// equal one.
		/// </summary>
		private bool haveCompatibleLanes(rAp6 node, Edge edge, IDataProvider partitionProvider)
		{
			rAp6 opposite = edge.jAye(node);
			NlyK nodeLane = layoutData.rjgw(node).qjgI();
			NlyK oppositeLane = layoutData.rjgw(opposite).qjgI();
			if (nodeLane == null)
			{
				if (oppositeLane != null)
				{
					return false;
				}
			}
			else if (oppositeLane == null)
			{
				return false;
			}
			if (oppositeLane != null && oppositeLane.CompareTo(nodeLane) != 0)
			{
				return false;
			}
			if (partitionProvider == null)
			{
				return true;
			}
			object nodePartition = partitionProvider.Get(node);
			object oppositePartition = partitionProvider.Get(opposite);
			if (nodePartition == null)
			{
				return oppositePartition == null;
			}
			return oppositePartition == null || oppositePartition.Equals(nodePartition);
		}

		/// <summary>
		/// Runs after layering with members hidden. Calls hider.xY6i, swaps redirected edges back,
		/// gives each bus its segments and layers, adds members to the layers beyond the root and
		/// drops empty layers. Without a segment provider fixed members may then move to better
		/// segments. Member edges of segments after the first have their rqhM.SqhC data set by
		/// whether the root is the source, and grouping support is refreshed for the final layers.
		/// </summary>
		internal virtual void assignLayers(TVhJ layers)
		{
			if (buses == null)
			{
				return;
			}
			groupingSupport.a(layers);
			hider.xY6i();
			if (redirectedEdges != null)
			{
				fqJR ec = redirectedEdges.thhs();
				while (ec.vj5N())
				{
					Edge edge = ec.SjnK;
					graph.xjbG(edge, (rAp6)storedSources.Get(edge), (rAp6)storedTargets.Get(edge));
					ec.fj57();
				}
				graph.Fjbv(storedSources);
				graph.Fjbv(storedTargets);
			}
			// busNodes holds the members of every bus, so the layer checks below ignore edges
			// between bus members.
			Iqap busNodes = new Iqap();
			IIterator busIt = buses.ri();
			while (busIt.HasNext())
			{
				IIterator infoIt = ((Bus)busIt.Next()).edgeInfos.ri();
				while (infoIt.HasNext())
				{
					busNodes.b((object)((BusEdgeInfo)infoIt.Next()).node);
				}
			}
			// Segments and layer insertion alternate per bus; members are added to layers only
			// after every bus has inserted its layers.
			IIterator segmentIt = buses.ri();
			while (segmentIt.HasNext())
			{
				Bus bus = (Bus)segmentIt.Next();
				assignSegments(bus, busNodes);
				insertLayers(bus, layers, busNodes);
			}
			IIterator distributeIt = buses.ri();
			while (distributeIt.HasNext())
			{
				distributeNodesToLayers((Bus)distributeIt.Next(), layers);
			}
			removeEmptyLayers(layers);
			// With a segment provider its segment choices are kept as they are.
			if (graph.ijb7(ClLo.KlLW) == null)
			{
				bool changed = false;
				IIterator optimizeIt = buses.ri();
				while (optimizeIt.HasNext())
				{
					Bus bus = (Bus)optimizeIt.Next();
					changed |= optimizeFixedSegments(layers, bus);
				}
				if (changed)
				{
					removeEmptyLayers(layers);
				}
			}
			IIterator constraintIt = buses.ri();
			while (constraintIt.HasNext())
			{
				Bus bus = (Bus)constraintIt.Next();
				for (int segment = 0; segment < bus.segmentCount(); segment++)
				{
					IIterator infoIt = bus.getSegment(segment).b();
					while (infoIt.HasNext())
					{
						Edge edge = ((BusEdgeInfo)infoIt.Next()).edge;
						if (segment > 0)
						{
							EqhX edgeData = layoutData.Ajgf(edge);
							if (edgeData is rqhM.SqhC)
							{
								rqhM.SqhC constraints = (rqhM.SqhC)edgeData;
								if ((object)edge.Source != (object)bus.root)
								{
									constraints.Ajtd(false, null);
									if (!edgeData.njtM())
									{
										constraints.b(null);
									}
									else
									{
										constraints.a(null);
									}
								}
								else
								{
									constraints.Ajtd(true, null);
									if (!edgeData.njtM())
									{
										constraints.a(null);
									}
									else
									{
										constraints.b(null);
									}
								}
							}
						}
					}
				}
			}
			groupingSupport.a(layers);
			groupingSupport.c(layers);
			groupingSupport.Vjew(layers);
		}

		/// <summary>
		/// Removes one empty layer at a time and restarts the scan after each removal, so no index
		/// is used after the list shifts.
		/// </summary>
		private static void removeEmptyLayers(TVhJ layers)
		{
			bool removed;
			do
			{
				removed = false;
				for (int i = 0; i < layers.Size(); i++)
				{
					if (layers.Hjgy(i).fj5h.kqOp())
					{
						removed = true;
						layers.Remove(i);
						break;
					}
				}
			}
			while (removed);
		}

		/// <summary>
		/// With a ClLo.KlLW segment provider every member follows it. Otherwise side limits come
		/// from the type's two limits or, when both are 0, from the square root of the member
		/// count; incremental members keep their position-based segments, and fixed members,
		/// ordered by DistanceComparator, take the first segment with room, a new segment being
		/// appended when none has any.
		/// </summary>
		private void assignSegments(Bus bus, Iqap busNodes)
		{
			int edgeCount = bus.edgeInfos.Count;
			ClLo type = bus.type;
			IDataProvider segmentProvider = graph.ijb7(ClLo.KlLW);
			if (segmentProvider != null)
			{
				assignSegmentsByProvider(bus, segmentProvider);
				return;
			}
			Lqf3 incrementalInfos = bus.incrementalEdgeInfos;
			Lqf3 fixedInfos = bus.fixedEdgeInfos;
			bool hasFirstSide = false;
			bool hasSecondSide = false;
			if (bus.sideProvider != null)
			{
				IIterator it = bus.edgeInfos.ri();
				while (it.HasNext())
				{
					BusEdgeInfo info = (BusEdgeInfo)it.Next();
					if (isOnFirstSide(info.node, bus))
					{
						hasFirstSide = true;
					}
					else
					{
						hasSecondSide = true;
					}
				}
			}
			int maxCount = 0;
			int maxFirst = 0;
			int maxSecond = 0;
			// A bus without incremental members has no segments yet, so it starts with one;
			// otherwise the segments made in collectBuses exist, and their fullest segment can
			// raise the limits below.
			if (incrementalInfos == null || incrementalInfos.rr())
			{
				bus.addSegments(1);
			}
			else
			{
				int[] counts = new int[bus.segmentCount()];
				int[] firstCounts = new int[bus.segmentCount()];
				int[] secondCounts = new int[bus.segmentCount()];
				IIterator it = incrementalInfos.ri();
				while (it.HasNext())
				{
					BusEdgeInfo info = (BusEdgeInfo)it.Next();
					int segment = info.segment;
					counts[segment]++;
					maxCount = Math.Max(maxCount, counts[segment]);
					if (bus.sideProvider == null)
					{
						continue;
					}
					if (isOnFirstSide(info.node, bus))
					{
						firstCounts[segment]++;
						maxFirst = Math.Max(maxFirst, firstCounts[segment]);
					}
					else
					{
						secondCounts[segment]++;
						maxSecond = Math.Max(maxSecond, secondCounts[segment]);
					}
				}
			}
			int firstLimit = type.vY3F();
			int secondLimit = type.bY36();
			if (firstLimit != 0 || secondLimit != 0)
			{
				// A used side whose type limit is 0 gets room for one. If the fullest segment
				// exceeds both limits, the excess is shared with the larger half on the first
				// side. Example: limits 2 and 0 with second-side members and maxCount 6: first 2,
				// second 1, missing 3, giving first 4 and second 2.
				int first = firstLimit == 0 & hasFirstSide ? 1 : firstLimit;
				int second = secondLimit == 0 & hasSecondSide ? 1 : secondLimit;
				int sum = first + second;
				if (maxCount > sum)
				{
					int missing = maxCount - sum;
					int half = missing / 2;
					int rest = missing - half;
					first += rest;
					second += half;
				}
				if (maxFirst > first)
				{
					first = maxFirst;
				}
				if (maxSecond > second)
				{
					second = maxSecond;
				}
				bus.maxFirstSide = first;
				bus.maxSecondSide = second;
			}
			else
			{
				// edgeCount is halved in integer arithmetic before the square root. Example: 9
				// members: 9 / 2 = 4, root 2, size 4, two per side; a segment already holding 5
				// raises this to 3.
				int size = 2 * gqw7.a(Math.Ceiling(Math.Sqrt((double)(edgeCount / 2))));
				int perSide = size / 2;
				if (maxCount > size)
				{
					perSide = gqw7.a(Math.Ceiling(maxCount / 2d));
				}
				int maxSide = Math.Max(maxFirst, maxSecond);
				if (maxSide > perSide)
				{
					perSide = maxSide;
				}
				bus.maxFirstSide = perSide;
				bus.maxSecondSide = perSide;
			}
			// Incremental members are only counted into their segments here; layers is null, so no
			// node changes layer.
			if (incrementalInfos != null && !incrementalInfos.rr())
			{
				IIterator it = incrementalInfos.ri();
				while (it.HasNext())
				{
					BusEdgeInfo info = (BusEdgeInfo)it.Next();
					addToSegment(bus, info, info.segment, null);
				}
			}
			if (fixedInfos == null || fixedInfos.rr())
			{
				return;
			}
			int rootLayer = layoutData.rjgw(bus.root).JjgX();
			// Fixed members are placed in the order DistanceComparator gives, which ranks them by
			// their largest layer distance from the root to an outside neighbor.
			Eqfc.a((IList<object>)fixedInfos, (IComparer<object>)new DistanceComparator(this, rootLayer, busNodes));
			IIterator fixedIt = fixedInfos.ri();
			while (fixedIt.HasNext())
			{
				BusEdgeInfo info = (BusEdgeInfo)fixedIt.Next();
				bool added = false;
				for (int segment = 0; segment < bus.segmentCount(); segment++)
				{
					if (tryMove(bus, info, -1, segment, null, null))
					{
						added = true;
						break;
					}
				}
				if (!added)
				{
					bus.addSegment();
					tryMove(bus, info, -1, bus.segmentCount() - 1, null, null);
				}
			}
		}

		/// <summary>
		/// Sorts incremental members by the top of their padded extent and sweeps them: a member
		/// whose top is greater than the largest bottom of the current segment opens the next
		/// segment, otherwise it joins and may raise that bottom. Example extents 0–10, 5–20 and
		/// 25–30: the first two share segment 0, the third opens segment 1. Needs at least one
		/// incremental member and returns the segment count.
		/// </summary>
		private int assignSegmentsByPosition(Bus bus)
		{
			Lqf3 infos = bus.incrementalEdgeInfos;
			Eqfc.a((IList<object>)infos, (IComparer<object>)new TopComparator(this));
			int segment = 0;
			BusEdgeInfo first = (BusEdgeInfo)infos[0];
			double bottom = getBottom(first.node);
			first.segment = segment;
			IIterator it = infos.ri();
			while (it.HasNext())
			{
				BusEdgeInfo info = (BusEdgeInfo)it.Next();
				rAp6 node = info.node;
				double top = getTop(node);
				double nodeBottom = getBottom(node);
				if (top > bottom)
				{
					segment++;
					bottom = nodeBottom;
				}
				else if (nodeBottom > bottom)
				{
					bottom = nodeBottom;
				}
				info.segment = segment;
			}
			// Incoming buses number segments the other way: with three segments 0, 1, 2 become 2,
			// 1, 0.
			if (!bus.isOutgoing())
			{
				IIterator it2 = infos.ri();
				while (it2.HasNext())
				{
					BusEdgeInfo info = (BusEdgeInfo)it2.Next();
					info.segment = Math.Abs(info.segment - segment);
				}
			}
			return segment + 1;
		}

		/// <summary>
		/// The padded extent is Vj2V times scaleFactor plus twice the spacing, clamped between
		/// minimumHeight and maximumHeight, centred on the node's box. Example: Y 10, Vj2V 20,
		/// spacing 5, scale 1, no clamping: extent 30, top 5, bottom 35.
		/// </summary>
		internal double getTop(rAp6 node)
		{
			eAYX box = graph.yj2l(node);
			double extent = Math.Max(minimumHeight, Math.Min(maximumHeight, spacing * 2d + box.Vj2V * scaleFactor));
			return box.Y + 0.5 * (box.Vj2V - extent);
		}

		/// <summary>
		/// Same padded extent as getTop, measured to its other end.
		/// </summary>
		private double getBottom(rAp6 node)
		{
			eAYX box = graph.yj2l(node);
			double extent = Math.Max(minimumHeight, Math.Min(maximumHeight, spacing * 2d + box.Vj2V * scaleFactor));
			return box.Y + 0.5 * (box.Vj2V + extent);
		}

		/// <summary>
		/// Each member's provider value, raised to at least 1, picks its segment, one segment per
		/// distinct value ranked by its place in sortedValues after Eqfc.c; values 0 and 1
		/// therefore share a segment. The side limits split the fullest segment's size with the odd
		/// one on the first side: 5 members give 3 and 2.
		/// </summary>
		private void assignSegmentsByProvider(Bus bus, IDataProvider segmentProvider)
		{
			Iqap values = new Iqap();
			Lqf3 sortedValues = new Lqf3();
			IIterator it = bus.edgeInfos.ri();
			while (it.HasNext())
			{
				BusEdgeInfo info = (BusEdgeInfo)it.Next();
				int? value = new int?(Math.Max(1, segmentProvider.GetInt(info.node)));
				if (!values.c((object)value))
				{
					values.b((object)value);
					sortedValues.Add((object)value);
				}
			}
			Eqfc.c(sortedValues);
			CAMh indices = uhOT.ehOg();
			for (int i = 0; i < sortedValues.Count; i++)
			{
				indices.SetInt(sortedValues[i], i);
			}
			bus.addSegments(values.a());
			int[] counts = new int[values.a()];
			int maxCount = 0;
			IIterator it2 = bus.edgeInfos.ri();
			while (it2.HasNext())
			{
				BusEdgeInfo info = (BusEdgeInfo)it2.Next();
				int segment = indices.GetInt((object)Math.Max(1, segmentProvider.GetInt(info.node)));
				info.segment = segment;
				counts[segment]++;
				if (counts[segment] > maxCount)
				{
					maxCount = counts[segment];
				}
			}
			bus.maxSecondSide = maxCount / 2;
			bus.maxFirstSide = maxCount - bus.maxSecondSide;
			IIterator it3 = bus.edgeInfos.ri();
			while (it3.HasNext())
			{
				BusEdgeInfo info = (BusEdgeInfo)it3.Next();
				addToSegment(bus, info, info.segment, null);
			}
		}

		/// <summary>
		/// First pass: each fixed member with other edges may move to a segment whose layer lowers
		/// the sum of layer distances to its other neighbors, skipping segments whose layer holds
		/// one of them; candidates are tried in cost order, swapping out a movable member if
		/// needed. Second pass: free room in each segment is filled with movable members from
		/// farther segments. Movable members are fixed members whose node's EApx() is 1. Returns
		/// whether anything moved.
		/// </summary>
		private bool optimizeFixedSegments(TVhJ layers, Bus bus)
		{
			Lqf3 fixedInfos = bus.fixedEdgeInfos;
			bool changed = false;
			if (fixedInfos == null || fixedInfos.rr())
			{
				return changed;
			}
			Lqf3 movable = new Lqf3(bus.segmentCount());
			Iqap fixedSet = new Iqap((IEnumerable<object>)fixedInfos);
			for (int segment = 0; segment < bus.segmentCount(); segment++)
			{
				qqOh candidates = new qqOh();
				movable.Add(candidates);
				IIterator it = bus.getSegment(segment).b();
				while (it.HasNext())
				{
					BusEdgeInfo info = (BusEdgeInfo)it.Next();
					if (fixedSet.c((object)info) && info.node.EApx() == 1)
					{
						candidates.Add(info);
					}
				}
			}
			IIterator fixedIt = fixedInfos.ri();
			while (fixedIt.HasNext())
			{
				BusEdgeInfo info = (BusEdgeInfo)fixedIt.Next();
				Edge busEdge = info.edge;
				rAp6 node = info.node;
				if (node.EApx() <= 1)
				{
					continue;
				}
				Edge[] otherEdges = new Edge[node.EApx() - 1];
				int count = 0;
				fqJR ec = node.QApv();
				while (ec.vj5N())
				{
					Edge edge = ec.SjnK;
					if ((object)edge != (object)busEdge)
					{
						otherEdges[count++] = edge;
					}
					ec.fj57();
				}
				int nodeLayer = layoutData.rjgw(node).JjgX();
				int currentSegment = getSegmentOfLayer(bus, nodeLayer);
				int[] neighborLayers = new int[otherEdges.Length];
				bool[] blocked = new bool[bus.segmentCount()];
				for (int i = 0; i < otherEdges.Length; i++)
				{
					Edge other = otherEdges[i];
					int layer = layoutData.rjgw(other.jAye(node)).JjgX();
					neighborLayers[i] = layer;
					int segment = getSegmentOfLayer(bus, layer);
					if (segment >= 0 && segment < bus.segmentCount())
					{
						blocked[segment] = true;
					}
				}
				// Example: a member at layer 5 with neighbors at 2 and 3 costs 3 + 2 = 5; a
				// segment at layer 3 is blocked, one at layer 4 costs 2 + 1 = 3 and counts as
				// better.
				int currentCost = sumOfDistances(nodeLayer, neighborLayers);
				Lqf3 better = new Lqf3();
				CAMh costs = uhOT.ehOg();
				for (int segment = 0; segment < bus.segmentCount(); segment++)
				{
					if (segment == currentSegment || blocked[segment])
					{
						continue;
					}
					int cost = sumOfDistances(getLayerOfSegment(bus, segment), neighborLayers);
					if (cost >= currentCost)
					{
						continue;
					}
					int? boxed = new int?(segment);
					better.Add((object)boxed);
					costs.SetInt((object)boxed, cost);
				}
				if (better.rr())
				{
					continue;
				}
				Eqfc.a((IList<object>)better, (IComparer<object>)new ValueComparer(costs));
				for (int i = 0; i < better.Count; i++)
				{
					int targetSegment = gqw7.b((IConvertible)better[i]);
					if (tryMove(bus, info, currentSegment, targetSegment, layers, movable))
					{
						changed = true;
						break;
					}
				}
			}
			// Targets run from segment 0 outward and sources from the last segment inward, pulling
			// movable members toward the root while the target still has free room.
			for (int target = 0; target < bus.segmentCount() - 1; target++)
			{
				qqOh segmentInfos = bus.getSegment(target);
				if (segmentInfos.Count >= bus.maxFirstSide + bus.maxSecondSide)
				{
					continue;
				}
				int free = bus.maxFirstSide + bus.maxSecondSide - segmentInfos.Count;
				for (int source = bus.segmentCount() - 1; source > target; source--)
				{
					if (free <= 0)
					{
						break;
					}
					qqOh candidates = (qqOh)movable[source];
					if (candidates.kqOp())
					{
						continue;
					}
					for (HhGx cell = candidates.kqOD; cell != null; cell = cell.ShGg())
					{
						if (free <= 0)
						{
							break;
						}
						BusEdgeInfo info = (BusEdgeInfo)cell.AhGX;
						if (tryMove(bus, info, source, target, layers, null))
						{
							free--;
							candidates.WqOM(cell);
							((qqOh)movable[target]).Add(info);
							changed = true;
						}
					}
				}
			}
			return changed;
		}

		/// <summary>
		/// Moves info straight to toSegment when it has room. Otherwise, given movable lists, it
		/// looks for a movable member of toSegment that fits into fromSegment in place of info, or
		/// into any segment other than fromSegment and its own, and swaps the two, updating the
		/// movable lists. A fromSegment of -1 means info has no segment yet.
		/// </summary>
		private bool tryMove(Bus bus, BusEdgeInfo info, int fromSegment, int toSegment, TVhJ layers, Lqf3 movable)
		{
			if (canInsert(bus, info, null, toSegment))
			{
				moveToSegment(bus, info, toSegment, fromSegment, layers);
				return true;
			}
			if (movable == null)
			{
				return false;
			}
			qqOh candidates = (qqOh)movable[toSegment];
			for (HhGx cell = candidates.kqOD; cell != null; cell = cell.ShGg())
			{
				BusEdgeInfo other = (BusEdgeInfo)cell.AhGX;
				int newSegment = -1;
				if (canInsert(bus, other, info, fromSegment))
				{
					newSegment = fromSegment;
				}
				else
				{
					int otherSegment = other.segment;
					for (int segment = 0; segment < bus.segmentCount(); segment++)
					{
						if (segment == fromSegment || segment == otherSegment)
						{
							continue;
						}
						if (canInsert(bus, other, null, segment))
						{
							newSegment = segment;
							break;
						}
					}
				}
				if (newSegment != -1)
				{
					moveToSegment(bus, other, newSegment, toSegment, layers);
					moveToSegment(bus, info, toSegment, fromSegment, layers);
					((qqOh)movable[newSegment]).Add(other);
					candidates.WqOM(cell);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Without a side provider only the segment total counts, against maxFirstSide +
		/// maxSecondSide; with one, the side of info is checked against that side's limit. replaced
		/// is a member assumed to leave the segment, freeing one place on its side.
		/// </summary>
		private bool canInsert(Bus bus, BusEdgeInfo info, BusEdgeInfo replaced, int segment)
		{
			if (bus.sideProvider == null)
			{
				int count = replaced == null ? bus.getSegment(segment).Count : bus.getSegment(segment).Count - 1;
				return count < bus.maxSecondSide + bus.maxFirstSide;
			}
			int firstCount = bus.firstSideCount(segment);
			int secondCount = bus.secondSideCount(segment);
			if (replaced != null)
			{
				if (isOnFirstSide(replaced.node, bus))
				{
					firstCount--;
				}
				else
				{
					secondCount--;
				}
			}
			bool onFirstSide = isOnFirstSide(info.node, bus);
			if (onFirstSide)
			{
				return firstCount < bus.maxFirstSide;
			}
			return secondCount < bus.maxSecondSide;
		}

		/// <summary>
		/// Without a side provider sides are balanced by count: a member counts as first side while
		/// that side is under its limit and smaller than the second, or when the second side is
		/// full; otherwise as second side. Example with limits 2 and 2: members go second, first,
		/// second, first. With layers given, the node also joins the segment's layer.
		/// </summary>
		private void addToSegment(Bus bus, BusEdgeInfo info, int segment, TVhJ layers)
		{
			if (layers != null)
			{
				layers.Hjgy(getLayerOfSegment(bus, segment)).Add(info.node);
			}
			if (bus.sideProvider == null)
			{
				int firstCount = bus.firstSideCount(segment);
				int secondCount = bus.secondSideCount(segment);
				if (firstCount < bus.maxFirstSide && firstCount < secondCount)
				{
					bus.firstSideCounts[segment]++;
				}
				else if (secondCount >= bus.maxSecondSide)
				{
					bus.firstSideCounts[segment]++;
				}
			}
			else if (isOnFirstSide(info.node, bus))
			{
				bus.firstSideCounts[segment]++;
			}
			bus.getSegment(segment).Add(info);
			info.segment = segment;
		}

		/// <summary>
		/// Adds before removing. Without a side provider the leaving member is taken from the
		/// second side when the first side is smaller, otherwise from the first side; a negative
		/// oldSegment means there is nothing to remove.
		/// </summary>
		private void moveToSegment(Bus bus, BusEdgeInfo info, int newSegment, int oldSegment, TVhJ layers)
		{
			addToSegment(bus, info, newSegment, layers);
			if (oldSegment < 0)
			{
				return;
			}
			bus.getSegment(oldSegment).Remove(info);
			if (layers != null)
			{
				layers.Hjgy(getLayerOfSegment(bus, oldSegment)).Remove(info.node);
			}
			if (bus.sideProvider == null)
			{
				if (bus.firstSideCount(oldSegment) < bus.secondSideCount(oldSegment))
				{
					return;
				}
				bus.firstSideCounts[oldSegment]--;
			}
			else if (isOnFirstSide(info.node, bus))
			{
				bus.firstSideCounts[oldSegment]--;
			}
		}

		private static int sumOfDistances(int layer, int[] layers)
		{
			int sum = 0;
			for (int i = 0; i < layers.Length; i++)
			{
				sum += Math.Abs(layer - layers[i]);
			}
			return sum;
		}

		/// <summary>
		/// Gives each segment a layer beside the root: a Normal layer is inserted when the layer
		/// would lie past the list's end or before index 0, when a member of this or a later
		/// segment has an outside neighbor there (checked only for buses with redirected edges), or
		/// when the layer lies outside the dummy's group range. An incoming bus with its root in
		/// layer 0 and two segments inserts twice at index 0.
		/// </summary>
		private void insertLayers(Bus bus, TVhJ layers, Iqap busNodes)
		{
			bool checkEdges = bus.hasRedirectedEdges;
			if (bus.isOutgoing())
			{
				int layer = layoutData.rjgw(bus.root).JjgX() + 1;
				for (int i = 0; i < bus.segmentCount(); i++)
				{
					if (layer >= layers.Size() || (checkEdges && hasEdgeToLayer(bus, i, layer, busNodes)) || isOutsideGroupRange(bus, layer))
					{
						layers.HjgS(olD3.Normal, layer);
					}
					layer++;
				}
				return;
			}
			int index = layoutData.rjgw(bus.root).JjgX() - 1;
			for (int i = 0; i < bus.segmentCount(); i++)
			{
				if (index < 0 || (checkEdges && hasEdgeToLayer(bus, i, index, busNodes)) || isOutsideGroupRange(bus, index))
				{
					layers.HjgS(olD3.Normal, index + 1);
				}
				else
				{
					index--;
				}
			}
		}

		/// <summary>
		/// Applies only when the group info of the bus dummy has both bounds; then a layer below
		/// the lower bound's jjg4 or above the upper one is outside.
		/// </summary>
		private bool isOutsideGroupRange(Bus bus, int layer)
		{
			vqjC range = groupingSupport.BjeZ(bus.dummy).Sqjr;
			if (range != null && range.Hqjn != null && range.Jqjs != null && !isInRange(layer, range))
			{
				return true;
			}
			return false;
		}

		private static bool isInRange(int layer, vqjC range)
		{
			return layer >= range.Hqjn.jjg4() && !(layer > range.Jqjs.jjg4());
		}

		/// <summary>
		/// Adds the members of segment s to the layer s + 1 steps from the root, after it for
		/// outgoing buses and before it for incoming ones, and gives members without a lane the
		/// root's lane.
		/// </summary>
		private void distributeNodesToLayers(Bus bus, TVhJ layers)
		{
			rAp6 root = bus.root;
			oVhv rootData = layoutData.rjgw(root);
			int start = bus.isOutgoing() ? rootData.JjgX() + 1 : rootData.JjgX() - 1;
			int layer = start;
			for (int segment = 0; segment < bus.segmentCount(); segment++)
			{
				UVhs target = layers.Hjgy(layer);
				IIterator it = bus.getSegment(segment).b();
				while (it.HasNext())
				{
					rAp6 node = ((BusEdgeInfo)it.Next()).node;
					copyLane(layoutData.rjgw(node), rootData);
					target.Add(node);
				}
				if (bus.isOutgoing())
				{
					layer++;
				}
				else
				{
					layer--;
				}
			}
		}

		/// <summary>
		/// True when a member of firstSegment or a later segment has an edge to a node that is
		/// neither the root nor in busNodes and lies in layer.
		/// </summary>
		private bool hasEdgeToLayer(Bus bus, int firstSegment, int layer, Iqap busNodes)
		{
			rAp6 root = bus.root;
			for (int segment = firstSegment; segment < bus.segmentCount(); segment++)
			{
				IIterator it = bus.getSegment(segment).b();
				while (it.HasNext())
				{
					rAp6 node = ((BusEdgeInfo)it.Next()).node;
					fqJR ec = node.QApv();
					while (ec.vj5N())
					{
						rAp6 opposite = ec.SjnK.jAye(node);
						if ((object)opposite != (object)root && !busNodes.c((object)opposite) && layoutData.rjgw(opposite).JjgX() == layer)
						{
							return true;
						}
						ec.fj57();
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Builds the chain of every bus in list order, with ids Bus.Id.0, Bus.Id.1 and so on;
		/// originalLabels exists only when labelProvider is given.
		/// </summary>
		internal virtual void createBusStructures(TVhJ layers, Iqqv itemFactory, XqXT labelMap, IDataProvider labelProvider, Rl8D.YlIy hints)
		{
			if (buses == null)
			{
				return;
			}
			int index = 0;
			if (labelProvider != null)
			{
				originalLabels = graph.Cjb0();
			}
			IIterator it = buses.ri();
			while (it.HasNext())
			{
				Bus bus = (Bus)it.Next();
				object busId = createBusId(bus.root, null, index);
				createBusStructure(bus, busId, layers, itemFactory, labelMap, labelProvider, hints);
				index++;
			}
			groupingSupport.c(layers);
			groupingSupport.Vjew(layers);
		}

		private object createBusId(rAp6 root, Phhn edges, int index)
		{
			return "Bus.Id." + index.ToString();
		}

		/// <summary>
		/// A single-segment bus gets one segment node in its members' layer, linked to the root,
		/// while its members stay on the root. With more segments, segment 0 members stay on the
		/// root and the node for segment s sits in the layer of segment s − 1's first member,
		/// chained to the previous node (the root for s = 1); members of segment s are reattached
		/// to it. Every member edge then gets busId at its end facing the chain.
		/// </summary>
		private void createBusStructure(Bus bus, object busId, TVhJ layers, Iqqv itemFactory, XqXT labelMap, IDataProvider labelProvider, Rl8D.YlIy hints)
		{
			rAp6 root = bus.root;
			oVhv rootData = layoutData.rjgw(root);
			rAp6 previous = root;
			bus.segmentNodes = new rAp6[bus.segmentCount()];
			ula6 firstDescriptor = createDescriptor(bus);
			// Chain edges after the first use descriptor, made by YjbH from the first one, with
			// IjNQ and OjNS set to 0.
			ula6 descriptor = firstDescriptor.YjbH();
			descriptor.IjNQ(0d);
			descriptor.OjNS(0d);
			// layer starts at the layer of segment 0's first member, so the node for segment 1
			// goes there.
			int layer = layoutData.rjgw(((BusEdgeInfo)bus.getSegment(0).HqOL).node).JjgX();
			Edge firstBusEdge = null;
			for (int segment = 0; segment < bus.segmentCount(); segment++)
			{
				if (segment <= 0)
				{
					if (bus.segmentCount() == 1)
					{
						NlyK lane = rootData.qjgI();
						rAp6 segmentNode = itemFactory.ujrQ(layers.Hjgy(layer), bus.dummy, lane);
						copyLane(layoutData.rjgw(segmentNode), rootData);
						Edge busEdge;
						if (!bus.isOutgoing())
						{
							busEdge = itemFactory.CjtH(segmentNode, root, firstDescriptor, busId, false);
						}
						else
						{
							busEdge = itemFactory.CjtH(root, segmentNode, firstDescriptor, busId, true);
						}
						if (hints != null)
						{
							hints.a(busEdge, Rl8D.hlI2.SlIN);
						}
						bus.segmentNodes[segment] = segmentNode;
					}
				}
				else
				{
					NlyK lane = rootData.qjgI();
					rAp6 segmentNode = itemFactory.ujrQ(layers.Hjgy(layer), bus.dummy, lane);
					copyLane(layoutData.rjgw(segmentNode), rootData);
					ula6 edgeDescriptor = segment == 1 ? firstDescriptor : descriptor;
					Edge busEdge;
					if (!bus.isOutgoing())
					{
						busEdge = itemFactory.CjtH(segmentNode, previous, edgeDescriptor, busId, false);
					}
					else
					{
						busEdge = itemFactory.CjtH(previous, segmentNode, edgeDescriptor, busId, true);
					}
					if (hints != null)
					{
						hints.a(busEdge, Rl8D.hlI2.SlIN);
					}
					// firstBusEdge is set before any member of segment 1 is handled, so moved
					// labels always have an edge to go to.
					if (segment == 1)
					{
						firstBusEdge = busEdge;
					}
					if (segment < bus.segmentCount() - 1)
					{
						layer = layoutData.rjgw(((BusEdgeInfo)bus.getSegment(segment).HqOL).node).JjgX();
					}
					IIterator it = bus.getSegment(segment).b();
					while (it.HasNext())
					{
						BusEdgeInfo info = (BusEdgeInfo)it.Next();
						Edge edge = info.edge;
						if (!bus.isOutgoing())
						{
							graph.xjbG(edge, info.node, segmentNode);
							graph.PjaM(edge, fhpl.qhp1);
						}
						else
						{
							graph.xjbG(edge, segmentNode, info.node);
							graph.sjai(edge, fhpl.qhp1);
						}
						YlAN[][] split = splitLabels(bus, edge, labelProvider);
						if (split == null)
						{
							continue;
						}
						YlAN[] remaining = split[0];
						YlAN[] moved = split[1];
						YlAN[] existing = (YlAN[])labelProvider.Get(firstBusEdge);
						labelMap.Set(edge, remaining == null ? new YlAN[0] : remaining);
						// Moved labels are placed after any labels labelProvider already holds for
						// the first chain edge.
						if (existing == null || existing.Length == 0)
						{
							labelMap.Set(firstBusEdge, moved);
						}
						else
						{
							YlAN[] combined = new YlAN[moved.Length + existing.Length];
							Array.Copy(existing, 0, combined, 0, existing.Length);
							Array.Copy(moved, 0, combined, existing.Length, moved.Length);
							labelMap.Set(firstBusEdge, combined);
						}
						originalLabels.Set(edge, labelProvider.Get(edge));
					}
					bus.segmentNodes[segment] = segmentNode;
					previous = segmentNode;
				}
				IIterator portIt = bus.getSegment(segment).b();
				while (portIt.HasNext())
				{
					Edge edge = ((BusEdgeInfo)portIt.Next()).edge;
					EqhX edgeData = layoutData.Ajgf(edge);
					if (!bus.isOutgoing())
					{
						itemFactory.djtp(edge, edgeData.Gjtb(), busId);
					}
					else
					{
						itemFactory.djtp(edge, busId, edgeData.Pjti());
					}
				}
			}
		}

		/// <summary>
		/// Picks the labels of a reattached member edge that move to the first chain edge. Which
		/// label model tests apply depends on the bus direction XOR whether the label was reversed;
		/// sjfe qualifies either way. Returns null without labels or when none move; when all move,
		/// result[0] stays null and result[1] is the original array.
		/// </summary>
		private YlAN[][] splitLabels(Bus bus, Edge edge, IDataProvider labelProvider)
		{
			if (labelProvider == null)
			{
				return null;
			}
			YlAN[] labels = (YlAN[])labelProvider.Get(edge);
			if (labels == null || labels.Length == 0)
			{
				return null;
			}
			qqOh moved = new qqOh();
			qqOh remaining = new qqOh();
			for (int i = 0; i < labels.Length; i++)
			{
				YlAN label = labels[i];
				bool reversed = isReversedEdgeLabel(label);
				YlRY model = label.mj2H;
				if (bus.isOutgoing() ^ reversed)
				{
					if (model.KjfB() || model.AjfM() || model.sjfe())
					{
						moved.Add(label);
					}
					else
					{
						remaining.Add(label);
					}
				}
				else if (model.Sjfb() || model.sjf7() || model.sjfe())
				{
					moved.Add(label);
				}
				else
				{
					remaining.Add(label);
				}
			}
			YlAN[][] result = new YlAN[2][];
			if (moved.Count == labels.Length)
			{
				result[1] = labels;
				return result;
			}
			if (moved.Count <= 0)
			{
				return null;
			}
			result[0] = (YlAN[])remaining.fqOd(new YlAN[remaining.Count]);
			result[1] = (YlAN[])moved.fqOd(new YlAN[moved.Count]);
			return result;
		}

		/// <summary>
		/// Registers alignMap under the node-to-align key, sorts each segment by GjgK, raises the
		/// priority of each segment node's edges to at least 100, and pairs members of neighbouring
		/// segments cell by cell from the starting cells getSplitCells gives. For incoming buses
		/// the member sources of segment s are mapped to those of s + 1; for outgoing ones the
		/// targets of s + 1 are mapped to those of s.
		/// </summary>
		internal virtual void configureAlignment(Iqqv itemFactory)
		{
			if (buses == null)
			{
				return;
			}
			NqCc alignMap = uhOT.chOk();
			graph.ujeh("y.layout.hierarchic.incremental.SimlexNodePlacer.NODE_TO_ALIGN_WITH", alignMap);
			IIterator it = buses.ri();
			while (it.HasNext())
			{
				Bus bus = (Bus)it.Next();
				sortSegments(bus);
				if (bus.segmentCount() < 2)
				{
					continue;
				}
				for (int j = 1; j < bus.segmentCount(); j++)
				{
					rAp6 segmentNode = bus.segmentNodes[j];
					Edge inEdge = segmentNode.CApn;
					if (inEdge != null)
					{
						int priority = layoutData.Ajgf(inEdge).sjtv();
						itemFactory.Xjtm(inEdge, Math.Max(100, priority));
					}
					Edge outEdge = segmentNode.GApt;
					if (outEdge != null)
					{
						int priority = layoutData.Ajgf(outEdge).sjtv();
						itemFactory.Xjtm(outEdge, Math.Max(100, priority));
					}
				}
				for (int s = 0; s < bus.segmentCount() - 1; s++)
				{
					HhGx[] current = bus.getSplitCells(s);
					HhGx[] next = bus.getSplitCells(s + 1);
					HhGx firstCell = current[0];
					HhGx nextFirstCell = next[0];
					HhGx secondCell = current[1];
					HhGx nextSecondCell = next[1];
					// Each walk stops at the shorter side, so extra members of the longer segment
					// stay unpaired.
					while (firstCell != null && nextFirstCell != null)
					{
						BusEdgeInfo currentInfo = (BusEdgeInfo)firstCell.AhGX;
						BusEdgeInfo nextInfo = (BusEdgeInfo)nextFirstCell.AhGX;
						if (!bus.isOutgoing())
						{
							alignMap.Set(currentInfo.edge.Source, nextInfo.edge.Source);
						}
						else
						{
							alignMap.Set(nextInfo.edge.Target, currentInfo.edge.Target);
						}
						firstCell = firstCell.ShGg();
						nextFirstCell = nextFirstCell.ShGg();
					}
					while (secondCell != null && nextSecondCell != null)
					{
						BusEdgeInfo currentInfo = (BusEdgeInfo)secondCell.AhGX;
						BusEdgeInfo nextInfo = (BusEdgeInfo)nextSecondCell.AhGX;
						if (!bus.isOutgoing())
						{
							alignMap.Set(currentInfo.edge.Source, nextInfo.edge.Source);
						}
						else
						{
							alignMap.Set(nextInfo.edge.Target, currentInfo.edge.Target);
						}
						secondCell = secondCell.dhG5();
						nextSecondCell = nextSecondCell.dhG5();
					}
				}
			}
		}

		/// <summary>
		/// Orders each segment's infos by the GjgK value of their nodes through PositionComparator.
		/// </summary>
		private void sortSegments(Bus bus)
		{
			for (int i = 0; i < bus.segmentCount(); i++)
			{
				bus.getSegment(i).iqOg(new PositionComparator(layoutData));
			}
		}

		/// <summary>
		/// Removes the segment nodes and bus dummies and reattaches each member edge of a later
		/// segment to the root, joining its own path with the path of the chain edge at its segment
		/// node. Single-segment buses only lose their segment node, as their members never left the
		/// root. Finally every edge reversed in collectBuses goes through edgeReverser again.
		/// </summary>
		internal virtual void restoreGraph(XqXT labelMap)
		{
			if (buses == null)
			{
				return;
			}
			IIterator it = buses.ri();
			while (it.HasNext())
			{
				Bus bus = (Bus)it.Next();
				if (bus.segmentCount() <= 1)
				{
					graph.ejbq(bus.segmentNodes[0]);
				}
				else
				{
					rAp6 root = bus.root;
					for (int j = 1; j < bus.segmentCount(); j++)
					{
						rAp6 segmentNode = bus.segmentNodes[j];
						if (!bus.isOutgoing())
						{
							qqOh busPath = graph.njav(segmentNode.GApt);
							busPath.WqO9();
							// Member edges are gathered into a separate Phhn before the loop
							// reattaches them away from segmentNode.
							fqJR ec = new Phhn(segmentNode.mApB(null)).thhs();
							while (ec.vj5N())
							{
								Edge edge = ec.SjnK;
								qqOh path = graph.njav(edge);
								path.NqOT();
								path.WqOY(busPath);
								graph.xjbG(edge, edge.Source, root);
								graph.HjaB(edge, path);
								restoreLabels(edge, labelMap);
								ec.fj57();
							}
						}
						else
						{
							qqOh busPath = graph.njav(segmentNode.CApn);
							busPath.NqOT();
							fqJR ec = new Phhn(segmentNode.BApE(null)).thhs();
							while (ec.vj5N())
							{
								Edge edge = ec.SjnK;
								qqOh path = graph.njav(edge);
								for (HhGx cell = busPath.TqOI; cell != null; cell = cell.dhG5())
								{
									path.bqOR(cell.AhGX);
								}
								graph.xjbG(edge, root, edge.Target);
								graph.HjaB(edge, path);
								restoreLabels(edge, labelMap);
								ec.fj57();
							}
						}
						graph.ejbq(segmentNode);
					}
				}
				graph.ejbq(bus.dummy);
			}
			if (reversedEdges != null)
			{
				fqJR ec = reversedEdges.thhs();
				while (ec.vj5N())
				{
					edgeReverser.yjr6(graph, layoutData, ec.SjnK);
					ec.fj57();
				}
			}
		}

		/// <summary>
		/// Puts back labels saved before splitting; edges without a saved entry keep their labelMap
		/// entry.
		/// </summary>
		private void restoreLabels(Edge edge, XqXT labelMap)
		{
			if (originalLabels != null)
			{
				object labels = originalLabels.Get(edge);
				if (labels != null)
				{
					labelMap.Set(edge, labels);
				}
			}
		}

		/// <summary>
		/// Undoes collectBuses: restores or removes the id, flag and group-id providers, drops the
		/// alignment and instance keys, the segment provider when this instance added it, and the
		/// per-run state. Since providers are only installed once a bus survives, the early return
		/// leaves nothing installed.
		/// </summary>
		public virtual void dispose()
		{
			if (buses == null)
			{
				return;
			}
			graph.Ijbk("y.layout.hierarchic.incremental.SimlexNodePlacer.NODE_TO_ALIGN_WITH");
			if (previousIdProvider == null)
			{
				graph.Ijbk(LlQv.QlQB);
			}
			else
			{
				graph.ujeh(LlQv.QlQB, previousIdProvider);
			}
			if (previousFlagProvider == null)
			{
				graph.Ijbk(LlQv.KlQe);
			}
			else
			{
				graph.ujeh(LlQv.KlQe, previousFlagProvider);
			}
			if (previousGroupProvider == null)
			{
				graph.Ijbk(LlQv.ilQE);
			}
			else
			{
				graph.ujeh(LlQv.ilQE, previousGroupProvider);
			}
			graph.Djb6(dummyFlags);
			graph.Djb6(groupIds);
			if (originalLabels != null)
			{
				graph.Fjbv(originalLabels);
			}
			hider = null;
			groupIds = null;
			dummyFlags = null;
			originalLabels = null;
			reversedEdgeLabels = null;
			busEdgeLabels = null;
			groupingSupport = null;
			busEdges = null;
			busEdgeInfoMap = null;
			buses = null;
			busByDummy = null;
			excludedNodes = null;
			layerHasBusDummy = null;
			if (typeProviderAdded)
			{
				graph.Ijbk(ClLo.KlLW);
			}
			graph.Ijbk(InstanceDpKey);
		}

		/// <summary>
		/// Copies the lane only when the source has one, the target has none and the target is an
		/// xq33.
		/// </summary>
		private static void copyLane(oVhv target, oVhv source)
		{
			if (source.qjgI() != null && target.qjgI() == null && target is xq33)
			{
				((xq33)target).GjMK(source.qjgI());
			}
		}

		/// <summary>
		/// Hides each bus dummy, then walks up from each dummy's Kj26 parent, hiding ancestors
		/// while all their children no longer have a Graph.
		/// </summary>
		internal virtual void hideBusDummies(chOO nodeHider)
		{
			if (buses == null)
			{
				return;
			}
			Cqsf parents = new Cqsf();
			IIterator it = buses.ri();
			while (it.HasNext())
			{
				Bus bus = (Bus)it.Next();
				nodeHider.xjbP(bus.dummy);
				parents.Add(groupingSupport.Kj26(bus.dummy));
			}
			gqJh nc = parents.iqsw();
			while (nc.vj5N())
			{
				rAp6 node = nc.qjnJ;
				while (node != null && node.Graph != null && allChildrenHidden(node))
				{
					nodeHider.xjbP(node);
					node = groupingSupport.Kj26(node);
				}
				nc.fj57();
			}
		}

		private bool allChildrenHidden(rAp6 node)
		{
			gqJh nc = groupingSupport.sj2T(node).iqsw();
			while (nc.vj5N())
			{
				if (nc.qjnJ.Graph != null)
				{
					return false;
				}
				nc.fj57();
			}
			return true;
		}

		/// <summary>
		/// Builds the descriptor of the first chain edge: basic settings come from the first
		/// member's descriptor and each minimum is the largest over all members. The root-side
		/// length goes to OjNS for outgoing buses and the far-side length to IjNQ for incoming
		/// ones; for members whose target is the root, ljNy and ajN4 swap roles.
		/// </summary>
		private ula6 createDescriptor(Bus bus)
		{
			Edge firstEdge = ((BusEdgeInfo)bus.edgeInfos[0]).edge;
			ula6 template = layoutData.Ajgf(firstEdge).SjtE();
			ula6 descriptor = new ula6();
			descriptor.zj7c = template.zj7c;
			descriptor.eYO0(template.UYOT());
			descriptor.cYOB(template.uYOv());
			descriptor.TYOM(default(Llaf));
			descriptor.oj7T(false);
			double sourceLength = 0d;
			double targetLength = 0d;
			double minLength = 0d;
			double minSlope = 0d;
			double minDistance = 0d;
			double minOctilinear = 0d;
			rAp6 root = bus.root;
			IIterator it = bus.edgeInfos.ri();
			while (it.HasNext())
			{
				Edge edge = ((BusEdgeInfo)it.Next()).edge;
				ula6 edgeDescriptor = layoutData.Ajgf(edge).SjtE();
				bool atSource = (object)edge.Source == (object)root;
				sourceLength = Math.Max(sourceLength, atSource ? edgeDescriptor.ljNy() : edgeDescriptor.ajN4());
				targetLength = Math.Max(targetLength, atSource ? edgeDescriptor.ajN4() : edgeDescriptor.ljNy());
				minLength = Math.Max(minLength, edgeDescriptor.kjzU());
				minSlope = Math.Max(minSlope, edgeDescriptor.kYOe());
				minDistance = Math.Max(minDistance, edgeDescriptor.Ojyq());
				minOctilinear = Math.Max(minOctilinear, edgeDescriptor.bYHC());
			}
			if (bus.isOutgoing())
			{
				descriptor.OjNS(sourceLength);
				descriptor.IjNQ(0d);
			}
			else
			{
				descriptor.OjNS(0d);
				descriptor.IjNQ(targetLength);
			}
			descriptor.VjzF(minLength);
			descriptor.OYO2(minSlope);
			descriptor.Gjyl(minDistance);
			descriptor.aYHr(minOctilinear);
			return descriptor;
		}

		/// <summary>
		/// Segment s lies s + 1 layers from the root: with the root in layer 4, segment 1 is layer
		/// 6 for outgoing buses and layer 2 for incoming ones.
		/// </summary>
		private int getLayerOfSegment(Bus bus, int segment)
		{
			int rootLayer = layoutData.rjgw(bus.root).JjgX();
			if (bus.isOutgoing())
			{
				return rootLayer + 1 + segment;
			}
			return rootLayer - 1 - segment;
		}

		/// <summary>
		/// Inverse of getLayerOfSegment for layers on the bus's side: root 4 and layer 6 give
		/// segment 1 for an outgoing bus.
		/// </summary>
		private int getSegmentOfLayer(Bus bus, int layer)
		{
			int rootLayer = layoutData.rjgw(bus.root).JjgX();
			int direction;
			if (!bus.isOutgoing())
			{
				direction = -1;
			}
			else
			{
				direction = 1;
			}
			return Math.Abs(rootLayer + direction - layer);
		}

		/// <summary>
		/// Only valid for member nodes, the only keys busEdgeInfoMap holds.
		/// </summary>
		private int getSegmentIndex(rAp6 node)
		{
			return ((BusEdgeInfo)busEdgeInfoMap.Get(node)).segment;
		}

		/// <summary>
		/// For labels of bus edges the result equals isReversedEdgeLabel(label), whatever njtM
		/// reports; other labels, and all labels when support is null, follow the edge's njtM.
		/// </summary>
		internal static bool isLabelOnReversedSide(pVhg layoutData, BusStructureSupport support, Edge edge, YlAN label)
		{
			bool reversed = layoutData.Ajgf(edge).njtM();
			if (support != null && support.isBusEdgeLabel(label))
			{
				if (support.isReversedEdgeLabel(label) == reversed)
				{
					return reversed;
				}
				return !reversed;
			}
			return reversed;
		}

		/// <summary>
		/// Returns the instance registered by collectBuses, or null when no bus was kept or dispose
		/// has run.
		/// </summary>
		internal static BusStructureSupport getInstance(Graph graph)
		{
			IDataProvider provider = graph.ijb7(InstanceDpKey);
			if (provider != null)
			{
				return (BusStructureSupport)provider.Get(graph);
			}
			return null;
		}

		/// <summary>
		/// Uses the earlier provider's id and falls back to the item itself when there is no
		/// provider or it gives null, so bus dummies get themselves as id.
		/// </summary>
		private sealed class IdProvider : DataProviderBase
		{
			private readonly BusStructureSupport support;

			public IdProvider(BusStructureSupport support)
			{
				this.support = support;
			}

			public override object Get(object key)
			{
				object value = support.previousIdProvider != null ? support.previousIdProvider.Get(key) : null;
				if (value == null)
				{
					return key;
				}
				return value;
			}
		}

		/// <summary>
		/// dummyFlags decides for items it holds a value for; other items are answered by the
		/// earlier provider if one exists, else by dummyFlags.
		/// </summary>
		private sealed class FlagProvider : DataProviderBase
		{
			private readonly BusStructureSupport support;

			public FlagProvider(BusStructureSupport support)
			{
				this.support = support;
			}

			public override bool GetBool(object key)
			{
				if (support.previousFlagProvider != null && support.dummyFlags.Get(key) == null)
				{
					return support.previousFlagProvider.GetBool(key);
				}
				return support.dummyFlags.GetBool(key);
			}
		}

		/// <summary>
		/// groupIds wins; the earlier provider only answers for items without an entry there.
		/// </summary>
		private sealed class GroupIdProvider : DataProviderBase
		{
			private readonly BusStructureSupport support;

			public GroupIdProvider(BusStructureSupport support)
			{
				this.support = support;
			}

			public override object Get(object key)
			{
				if (support.previousGroupProvider != null)
				{
					object value = support.groupIds.Get(key);
					if (value == null)
					{
						return support.previousGroupProvider.Get(key);
					}
					return value;
				}
				return support.groupIds.Get(key);
			}
		}

		/// <summary>
		/// Key used by findBuses: equal when direction, type and group id are equal, with two nulls
		/// equal; the hash combines the same three fields.
		/// </summary>
		private class BusKey
		{
			internal readonly ClLo type;
			internal readonly bool outgoing;
			internal readonly object groupId;

			internal BusKey(ClLo type, bool outgoing, object groupId)
			{
				this.type = type;
				this.outgoing = outgoing;
				this.groupId = groupId;
			}

			public override bool Equals(object obj)
			{
				if ((object)this == obj)
				{
					return true;
				}
				if (obj == null || GetType() != obj.GetType())
				{
					return false;
				}
				BusKey other = (BusKey)obj;
				if (outgoing != other.outgoing)
				{
					return false;
				}
				if (type != null ? !type.Equals((object)other.type) : other.type != null)
				{
					return false;
				}
				return groupId != null ? groupId.Equals(other.groupId) : other.groupId == null;
			}

			public override int GetHashCode()
			{
				int hash = type != null ? type.GetHashCode() : 0;
				hash = 31 * hash + (outgoing ? 1 : 0);
				hash = 31 * hash + (groupId != null ? groupId.GetHashCode() : 0);
				return hash;
			}
		}

		/// <summary>
		/// Compares boxed segment numbers by the costs optimizeFixedSegments stored for them.
		/// </summary>
		private sealed class ValueComparer : IComparer<object>
		{
			private readonly CAMh values;

			public ValueComparer(CAMh values)
			{
				this.values = values;
			}

			public int Compare(object x, object y)
			{
				return aA0I.a(values.GetInt(x), values.GetInt(y));
			}
		}

		/// <summary>
		/// One bus: its root, member infos and, after segmenting, segments as lists of infos.
		/// firstSideCounts[s] counts first-side members of segment s; the second side is the rest,
		/// so the two sides always add up to the segment's size.
		/// </summary>
		private class Bus
		{
			internal readonly rAp6 root;
			internal readonly ClLo type;
			internal readonly Lqf3 edgeInfos;
			internal Lqf3 fixedEdgeInfos;
			internal Lqf3 incrementalEdgeInfos;
			internal bool hasRedirectedEdges;
			internal rAp6 dummy;
			internal rAp6[] segmentNodes;
			private bool outgoing;
			internal IDataProvider sideProvider;
			private Lqf3 segments;
			internal int[] firstSideCounts;
			internal int maxFirstSide;
			internal int maxSecondSide;

			internal Bus(rAp6 root, ClLo type, bool outgoing, Phhn edges)
			{
				this.root = root;
				edgeInfos = new Lqf3(edges.Count);
				this.type = type;
				fqJR ec = edges.thhs();
				while (ec.vj5N())
				{
					Edge edge = ec.SjnK;
					rAp6 opposite = edge.jAye(root);
					BusEdgeInfo info = new BusEdgeInfo(edge, opposite);
					edgeInfos.Add(info);
					ec.fj57();
				}
				this.outgoing = outgoing;
				segments = new Lqf3(5);
				// Starts with room for five segment counters; addSegment grows the array when
				// needed.
				firstSideCounts = new int[5];
			}

			internal virtual void addSegments(int count)
			{
				for (int i = 0; i < count; i++)
				{
					addSegment();
				}
			}

			internal virtual int segmentCount()
			{
				return segments.Count;
			}

			internal virtual qqOh getSegment(int index)
			{
				return (qqOh)segments[index];
			}

			/// <summary>
			/// A too-small counter array is replaced by one five longer than needed with the old
			/// counts copied: a sixth segment on a fresh bus gives length 11.
			/// </summary>
			internal virtual void addSegment()
			{
				int count = segmentCount() + 1;
				segments.Add(new qqOh());
				if (firstSideCounts.Length < count)
				{
					int[] counts = new int[count + 5];
					for (int i = 0; i < firstSideCounts.Length; i++)
					{
						counts[i] = firstSideCounts[i];
					}
					firstSideCounts = counts;
				}
			}

			/// <summary>
			/// Gives the two starting cells configureAlignment walks for segment index: only kqOD
			/// when the first side is empty, only TqOI when the second side is empty, otherwise the
			/// cell CqOX returns for the first-side count and its dhG5 neighbor.
			/// </summary>
			internal virtual HhGx[] getSplitCells(int index)
			{
				HhGx[] result = new HhGx[2];
				qqOh infos = getSegment(index);
				int first = firstSideCount(index);
				int second = secondSideCount(index);
				HhGx firstCell = null;
				HhGx secondCell = null;
				if (first == 0)
				{
					firstCell = infos.kqOD;
				}
				else if (second == 0)
				{
					secondCell = infos.TqOI;
				}
				else
				{
					firstCell = infos.CqOX(first);
					secondCell = firstCell.dhG5();
				}
				result[0] = firstCell;
				result[1] = secondCell;
				return result;
			}

			internal virtual int firstSideCount(int index)
			{
				return firstSideCounts[index];
			}

			internal virtual int secondSideCount(int index)
			{
				return getSegment(index).Count - firstSideCounts[index];
			}

			internal virtual bool isOutgoing()
			{
				return outgoing;
			}
		}

		/// <summary>
		/// A member edge and its node at the end away from the root; segment is set during segment
		/// assignment.
		/// </summary>
		private class BusEdgeInfo
		{
			internal readonly Edge edge;
			internal readonly rAp6 node;
			internal int segment;

			internal BusEdgeInfo(Edge edge, rAp6 node)
			{
				this.edge = edge;
				this.node = node;
			}
		}

		private class PositionComparator : IComparer<object>
		{
			private readonly pVhg layoutData;

			internal PositionComparator(pVhg layoutData)
			{
				this.layoutData = layoutData;
			}

			public virtual int Compare(object x, object y)
			{
				rAp6 first = ((BusEdgeInfo)x).node;
				rAp6 second = ((BusEdgeInfo)y).node;
				return aA0I.a(layoutData.rjgw(first).GjgK(), layoutData.rjgw(second).GjgK());
			}
		}

		/// <summary>
		/// Used to sort members for the sweep in assignSegmentsByPosition.
		/// </summary>
		private class TopComparator : IComparer<object>
		{
			private readonly BusStructureSupport support;

			public virtual int Compare(object x, object y)
			{
				BusEdgeInfo first = (BusEdgeInfo)x;
				BusEdgeInfo second = (BusEdgeInfo)y;
				return aA0I.uA6H(support.getTop(first.node), support.getTop(second.node));
			}

			internal TopComparator(BusStructureSupport support)
			{
				this.support = support;
			}
		}

		/// <summary>
		/// Ranks fixed members by their largest layer distance from the root to a neighbor outside
		/// busNodes; a node whose EApx() is 1 gets int.MaxValue, and the root as neighbor adds
		/// distance 0.
		/// </summary>
		private class DistanceComparator : IComparer<object>
		{
			private readonly int rootLayer;
			private readonly Iqap busNodes;
			private readonly BusStructureSupport support;

			internal DistanceComparator(BusStructureSupport support, int rootLayer, Iqap busNodes)
			{
				this.support = support;
				this.rootLayer = rootLayer;
				this.busNodes = busNodes;
			}

			public virtual int Compare(object x, object y)
			{
				rAp6 first = ((BusEdgeInfo)x).node;
				rAp6 second = ((BusEdgeInfo)y).node;
				int firstDistance = getMaxDistance(first);
				int secondDistance = getMaxDistance(second);
				return aA0I.a(firstDistance, secondDistance);
			}

			private int getMaxDistance(rAp6 node)
			{
				if (node.EApx() == 1)
				{
					return int.MaxValue;
				}
				int distance = 0;
				fqJR ec = node.QApv();
				while (ec.vj5N())
				{
					rAp6 opposite = ec.SjnK.jAye(node);
					if (!busNodes.c((object)opposite))
					{
						distance = Math.Max(distance, Math.Abs(support.layoutData.rjgw(opposite).JjgX() - rootLayer));
					}
					ec.fj57();
				}
				return distance;
			}
		}
	}
}
