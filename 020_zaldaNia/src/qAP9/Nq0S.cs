/*
 * Manages edges taken out of the graph and gives them ports and routes separately, node by node
 * along layers. a(LqyC, bool) collects edges for which gAy7 holds. a(LqyC, Phhn, pVhg, Iqqv) then
 * creates a per-edge record in edgeInfos, and b(LqyC, Phhn, pVhg, Iqqv) fills it with both port
 * constraints, side numbers and a direction code. The record accessors throw through GetEdgeInfo
 * when a record is missing, so that order matters. a(LqyC, pVhg, bool) spreads edges into per-node
 * Sq0Z calculators, a(LqyC, TVhJ, pVhg) sorts them and assigns port points, and a(LqyC, TVhJ,
 * pVhg, long) routes them with an elwx router while data providers sit on the graph, adding routed
 * segments and labels as obstacles to a four-slot array refilled per node.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{

	internal class Nq0S
	{
		private readonly Hqjg drawMetric;
		private readonly KqGK portOptimizer;
		/// <summary>
		/// Edges taken out of the graph by a(LqyC, Edge); later passes iterate this list and show
		/// each edge only for as long as they need it.
		/// </summary>
		private readonly Phhn edges;
		/// <summary>
		/// Cast to YqQ4 when a port candidate is chosen, and handed to the router through zYpC.
		/// </summary>
		private readonly sbyte portAssignment;
		private readonly int scope;
		/// <summary>
		/// Set through a(bool); when true every edge counts as grouped in a(Edge, bool,
		/// IDataProvider), and the router receives the same value via cYpr.
		/// </summary>
		private bool includeAllEdges;
		/// <summary>
		/// Per-edge records keyed by edge, created lazily by a(LqyC, Phhn, pVhg, Iqqv); GetEdgeInfo
		/// throws ArgumentException while this is null or lacks the edge.
		/// </summary>
		private XqXT edgeInfos;
		/// <summary>
		/// Cache of one Sq0Z per node, filled lazily by a(LqyC, rAp6, pVhg).
		/// </summary>
		private Vqa3 portCalculators;
		/// <summary>
		/// Default 15; fallback for the edge spacing, edge margin and node spacing providers, and
		/// passed to the router's constructor.
		/// </summary>
		private double spacing;
		/// <summary>
		/// Default 10; fallback for the segment length provider, and passed to the router's
		/// constructor.
		/// </summary>
		private double minimumSegmentLength;

		public Nq0S(sbyte portAssignment, int scopeValue, Hqjg orthogonalDrawMetric, KqGK portOptimizer)
		{
			spacing = 15;
			minimumSegmentLength = 10;
			portCalculators = new Vqa3();
			drawMetric = orthogonalDrawMetric;
			this.portOptimizer = portOptimizer;
			edges = new Phhn();
			this.portAssignment = portAssignment;
			scope = scopeValue;
		}

		/// <summary>
		/// Returns the stored list itself, not a copy made here, so callers see later additions.
		/// </summary>
		internal virtual Phhn a()
		{
			return edges;
		}

		/// <summary>
		/// Builds the key under which edges sharing a port group at one end are merged: the group
		/// object from the edge data (vjte at the source, Fjt2 at the target) paired with that
		/// end's node. Returns null when the edge has no group at that end, and callers never merge
		/// edges on a null key.
		/// </summary>
		private static HqUs.MqFY CreatePortKey(zaldaNia.Algorithms.Edge edge, bool atSource, pVhg data)
		{
			object group;
			if (atSource)
			{
				group = data.Ajgf(edge).vjte();
			}
			else
			{
				group = data.Ajgf(edge).Fjt2();
			}
			if (group == null)
			{
				return null;
			}
			rAp6 node = atSource ? edge.Source : edge.Target;
			return new HqUs.MqFY(node, group);
		}

		/// <summary>
		/// Same as a(graph, true): pulls qualifying edges out and remembers them.
		/// </summary>
		public virtual void a(LqyC graph)
		{
			a(graph, true);
		}

		/// <summary>
		/// Walks the cursor from Cjbp and acts only on edges for which gAy7 is true. With register
		/// set, each goes through a(LqyC, Edge), which also records it; otherwise it is only taken
		/// out with xjbP when SjbO reports it present, and is not added to the list.
		/// </summary>
		public virtual void a(LqyC graph, bool register)
		{
			fqJR cursor = graph.Cjbp();
			while (cursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;
				if (edge.gAy7())
				{
					if (register)
					{
						a(graph, edge);
					}
					else if (graph.SjbO(edge))
					{
						graph.xjbP(edge);
					}
				}
				cursor.fj57();
			}
		}

		/// <summary>
		/// Takes the edge out with xjbP when SjbO reports it present, then appends it to the stored
		/// list.
		/// </summary>
		public virtual void a(LqyC graph, zaldaNia.Algorithms.Edge edge)
		{
			if (graph.SjbO(edge))
			{
				graph.xjbP(edge);
			}
			edges.Add(edge);
		}

		/// <summary>
		/// Puts a single edge back with Ajbj unless SjbO reports it already present, so a second
		/// call does not reinsert it again.
		/// </summary>
		public virtual void b(LqyC graph, zaldaNia.Algorithms.Edge edge)
		{
			if (!graph.SjbO(edge))
			{
				graph.Ajbj(edge);
			}
		}

		/// <summary>
		/// Reinserts every stored edge; the counterpart of a(LqyC, bool) with register set.
		/// </summary>
		public virtual void b(LqyC graph)
		{
			HhGx cell = edges.kqOD;
			while (cell != null)
			{
				b(graph, (zaldaNia.Algorithms.Edge) cell.AhGX);
				cell = cell.ShGg();
			}
		}

		/// <summary>
		/// Returns the node's Sq0Z, creating it on first request around a Fq6J built from the node,
		/// graph, draw metric and data, and caching it so later calls for the same node get the
		/// same instance.
		/// </summary>
		public virtual Sq0Z a(LqyC graph, rAp6 node, pVhg data)
		{
			Sq0Z portCalculator = (Sq0Z) portCalculators.b(node);
			if (portCalculator == null)
			{
				portCalculator = new Sq0Z(new Fq6J(node, graph, drawMetric, data));
				portCalculators.a(node, portCalculator);
			}
			return portCalculator;
		}

		/// <summary>
		/// Used by both per-layer passes to decide whether a node is processed at all; the answer
		/// comes from the calculator cache via c.
		/// </summary>
		public virtual bool a(rAp6 node)
		{
			return portCalculators.c(node);
		}

		/// <summary>
		/// Creates the record for each edge in edgeList and must run before b(LqyC, Phhn, pVhg,
		/// Iqqv) or anything else that reads records. Each edge is shown with Ajbj only while its
		/// grouping flag and default port constraints are worked out, then taken out with xjbP, so
		/// every listed edge is out of the graph on return.
		/// </summary>
		internal virtual void a(LqyC graph, Phhn edgeList, pVhg data, Iqqv result)
		{
			// An empty list returns before edgeInfos is created, so it may still be null
			// afterwards.
			if (edgeList.kqOp())
			{
				return;
			}
			if (edgeInfos == null)
			{
				edgeInfos = uhOT.ahOd();
			}
			IDataProvider groupMap = graph.ijb7(rlDQ.ol8R);
			HhGx cell = edgeList.kqOD;
			while (cell != null)
			{
				zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge) cell.AhGX;
				graph.Ajbj(edge);
				// The flag is true for every edge when includeAllEdges is set, otherwise only when
				// the group map holds a value other than Rl8D.hlI2.YlIb.
				bool flag = a(edge, includeAllEdges, groupMap);
				// Default constraints are published only for ungrouped edges, and only when a
				// result sink is given.
				if (!flag && result != null)
				{
					AssignDefaultPortConstraint(graph, data, edge, result, true);
					AssignDefaultPortConstraint(graph, data, edge, result, false);
				}
				// A new record is stored with only the grouping flag set; constraints, sides and
				// direction are filled later by UpdateEdgeInfo.
				elwx.klwS info = new elwx.klwS();
				info.blZH = flag;
				edgeInfos.Set(edge, info);
				graph.xjbP(edge);
				cell = cell.ShGg();
			}
		}

		/// <summary>
		/// Fills the remaining record fields for each edge; throws through GetEdgeInfo for an edge
		/// that a(LqyC, Phhn, pVhg, Iqqv) did not record.
		/// </summary>
		internal virtual void b(LqyC graph, Phhn edgeList, pVhg data, Iqqv result)
		{
			HhGx cell = edgeList.kqOD;
			while (cell != null)
			{
				UpdateEdgeInfo(graph, (zaldaNia.Algorithms.Edge) cell.AhGX, data, result);
				cell = cell.ShGg();
			}
		}

		/// <summary>
		/// Resolves both port constraints, publishes them to result when one is given, and derives
		/// the side numbers and direction code from them; the direction also uses the grouping
		/// flag, so that flag must already be in the record.
		/// </summary>
		private void UpdateEdgeInfo(LqyC graph, zaldaNia.Algorithms.Edge edge, pVhg data, Iqqv result)
		{
			elwx.klwS info = GetEdgeInfo(edge);
			info.blZV = GetSourcePortConstraint(graph, data, edge);
			info.HlZq = GetTargetPortConstraint(graph, data, edge);
			if (result != null)
			{
				result.jjt3(edge, true, info.blZV);
				result.jjt3(edge, false, info.HlZq);
			}
			// Side numbers come from each constraint's BjIn value through dqAy.a, with 2 passed
			// for the source end and 0 for the target end.
			info.IlwQ = dqAy.a((sbyte) info.blZV.BjIn(), 2);
			info.rlwz = dqAy.a((sbyte) info.HlZq.BjIn(), 0);
			// ilZA comes from elwx.a given the edge, both sides, the grouping flag and the graph;
			// c(Edge) returns it and the placement passes switch on it.
			info.ilZA = elwx.a(edge, info.IlwQ, info.rlwz, info.blZH, graph);
		}

		/// <summary>
		/// Hands every stored edge to the Sq0Z of its source node. For each end whose constraint is
		/// not VjIt, or for both ends when force is set, it also puts the edge on one of three
		/// lists of that calculator, chosen by the direction code and the end's side number. Of
		/// edges sharing a port key at one end only the first in list order is added, while edges
		/// without a key are always added. Every stored edge needs a record.
		/// </summary>
		internal virtual void a(LqyC graph, pVhg data, bool force)
		{
			// Returns when no edges were stored, so no record lookups happen.
			if (edges.kqOp())
			{
				return;
			}
			oqwb sourceKeys = new oqwb();
			oqwb targetKeys = new oqwb();
			for (HhGx cell = edges.kqOD; cell != null; cell = cell.ShGg())
			{
				zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge) cell.AhGX;
				// Edges not currently in the graph are shown only for this iteration and taken out
				// again at the bottom, so the graph's edge set is unchanged on return.
				bool wasVisible = graph.SjbO(edge);
				if (!wasVisible)
				{
					graph.Ajbj(edge);
				}
				// Both ends use the source node's calculator; the target end is not looked up on
				// the target node's calculator here.
				Sq0Z calculator = a(graph, edge.Source, data);
				calculator.yjLV(edge);
				elwx.klwS info = GetEdgeInfo(edge);
				// Constraints are recomputed instead of read from the record and then written
				// back, so this pass refreshes blZV and HlZq while sides and direction keep their
				// earlier values.
				info.blZV = GetSourcePortConstraint(graph, data, edge);
				info.HlZq = GetTargetPortConstraint(graph, data, edge);
				int direction = info.ilZA;
				int sourceSide = info.IlwQ;
				int targetSide = info.rlwz;
				// force makes both ends take part regardless of constraint strength.
				bool atSource = force || !info.blZV.VjIt();
				bool atTarget = force || !info.HlZq.VjIt();
				if (atSource)
				{
					object sourceKey = CreatePortKey(edge, true, data);
					// Add on the key set decides whether this is the first edge with the key;
					// later edges with the same source key are not added here.
					if (sourceKey == null || sourceKeys.Add(sourceKey))
					{
						// Direction codes map to lists: -3, -2 and 3 to ojtS, -4, 0 and 4 to Ajt4,
						// -1, 1 and 2 to ejtQ; any other code adds nothing. For example code 2
						// with source side 1 hands the edge to ejtQ(1).YjCz.
						switch (direction)
						{
							case -3:
							case -2:
							case 3:
								calculator.ojtS(sourceSide).YjCz(edge);
								break;
							case -4:
							case 0:
							case 4:
								calculator.Ajt4(sourceSide).YjCz(edge);
								break;
							case -1:
							case 1:
							case 2:
								calculator.ejtQ(sourceSide).YjCz(edge);
								break;
						}
					}
				}
				if (atTarget)
				{
					object targetKey = CreatePortKey(edge, false, data);
					if (targetKey == null || targetKeys.Add(targetKey))
					{
						// At the target end ojtS and ejtQ swap roles relative to the source end,
						// while -4, 0 and 4 still use Ajt4; code 2 with target side 3 therefore
						// goes to ojtS(3).
						switch (direction)
						{
							case -4:
							case 0:
							case 4:
								calculator.Ajt4(targetSide).YjCz(edge);
								break;
							case -3:
							case -2:
							case 3:
								calculator.ejtQ(targetSide).YjCz(edge);
								break;
							case -1:
							case 1:
							case 2:
								calculator.ojtS(targetSide).YjCz(edge);
								break;
						}
					}
				}
				if (!wasVisible)
				{
					graph.xjbP(edge);
				}
			}
		}

		/// <summary>
		/// Assigns concrete port points to the edges held by each node's calculator, walking layers
		/// in index order and nodes in layer order. Each calculator's edge list is first sorted
		/// with EdgeComparer. Then, at each end whose constraint is not VjIt, an edge either reuses
		/// the point of the first edge seen with the same port key or takes the point
		/// slot.Tjrl(slot.ajCS()) returns from the list chosen by direction and side. The key maps
		/// live for the whole call, so sharing also spans calculators.
		/// </summary>
		public virtual void a(LqyC graph, TVhJ layers, pVhg data)
		{
			IComparer<object> comparer = new EdgeComparer(this);
			Bqwq sourceEdgeByKey = new Bqwq();
			Bqwq targetEdgeByKey = new Bqwq();
			for (int i = 0; i < layers.Size(); i++)
			{
				for (HhGx nodeCell = layers.Hjgy(i).fj5h.kqOD; nodeCell != null; nodeCell = nodeCell.ShGg())
				{
					rAp6 node = (rAp6) nodeCell.AhGX;
					if (!a(node))
					{
						continue;
					}
					Sq0Z calculator = a(graph, node, data);
					// Sorted before the emptiness check; EdgeComparer reads sides through the
					// records, so every edge in the list needs one.
					calculator.zjLA().iqOg(comparer);
					if (calculator.zjLA().kqOp())
					{
						continue;
					}
					for (HhGx edgeCell = calculator.yjLq(); edgeCell != null; edgeCell = edgeCell.ShGg())
					{
						zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge) edgeCell.AhGX;
						bool wasVisible = graph.SjbO(edge);
						if (!wasVisible)
						{
							graph.Ajbj(edge);
						}
						int sourceSide = a(edge, true);
						int targetSide = a(edge, false);
						fhpl sourcePort = null;
						fhpl targetPort = null;
						int direction = c(edge);
						// first and last start as the edge's current source and target points; for
						// ungrouped edges they are replaced from the path clipped to the source
						// node's bounds widened by 0.1, when the clip returns any point.
						fhpl first = graph.ajbS(edge);
						fhpl last = graph.wjaN(edge);
						if (!b(edge))
						{
							// The same widened bounds are passed as both clip arguments.
							vAxE bounds = a(a(edge.Source, graph));
							mhpm clipped = VlAI.xlV0(a(edge, graph), bounds, bounds);
							if (clipped.EhpF() > 0)
							{
								last = clipped.ihpe;
								first = clipped.UhpB;
							}
						}
						if (!d(edge).VjIt())
						{
							object sourceKey = CreatePortKey(edge, true, data);
							// A key already seen in this call makes the edge reuse the source
							// point of the earlier edge, read back with ajbS, instead of taking a
							// slot.
							if (sourceKey != null && sourceEdgeByKey.ContainsKey(sourceKey))
							{
								zaldaNia.Algorithms.Edge other = (zaldaNia.Algorithms.Edge) sourceEdgeByKey[sourceKey];
								graph.Ija7(edge, graph.ajbS(other));
							}
							else
							{
								// The edge becomes the holder of this key for all later edges of
								// the call.
								sourceEdgeByKey[sourceKey] = edge;
								OVzP sourceSlot = null;
								switch (direction)
								{
									case -4:
									case 0:
									case 4:
										sourceSlot = calculator.Ajt4(sourceSide);
										break;
									case -3:
									case -2:
									case 3:
										sourceSlot = calculator.ojtS(sourceSide);
										break;
									case -1:
									case 1:
									case 2:
										sourceSlot = calculator.ejtQ(sourceSide);
										break;
								}
								// sourcePort stays null when no list matched the direction code.
								if (sourceSlot != null)
								{
									sourcePort = sourceSlot.Tjrl(sourceSlot.ajCS());
								}
								// Grouped edges and direction codes other than 0 and 4 write the
								// point with Ija7, the setter paired with source points. For codes
								// 0 and 4 it may instead go through djak, the setter paired with
								// target points.
								if (b(edge) || (direction != 0 && direction != 4))
								{
									graph.Ija7(edge, sourcePort);
								}
								else
								{
									// The end is picked from the source side and the order of
									// first and last on one axis: sides 2 and 0 compare X, sides 3
									// and 1 compare Y, and each pair sends the same comparison to
									// opposite setters. Example: side 2 with first.X 10 and last.X
									// 40 gives 10 < 40, so djak receives the source port; side 0
									// with the same numbers sends it to Ija7.
									switch (sourceSide)
									{
										case 2:
											if (first.X < last.X)
											{
												graph.djak(edge, sourcePort);
											}
											else
											{
												graph.Ija7(edge, sourcePort);
											}
											break;
										case 0:
											if (first.X < last.X)
											{
												graph.Ija7(edge, sourcePort);
											}
											else
											{
												graph.djak(edge, sourcePort);
											}
											break;
										case 3:
											if (first.Y < last.Y)
											{
												graph.djak(edge, sourcePort);
											}
											else
											{
												graph.Ija7(edge, sourcePort);
											}
											break;
										case 1:
											if (first.Y < last.Y)
											{
												graph.Ija7(edge, sourcePort);
											}
											else
											{
												graph.djak(edge, sourcePort);
											}
											break;
									}
								}
							}
						}
						// The target end mirrors the source end: reuse by target key through wjaN
						// and djak, otherwise a slot chosen with ojtS and ejtQ swapped.
						if (!e(edge).VjIt())
						{
							object targetKey = CreatePortKey(edge, false, data);
							if (targetKey != null && targetEdgeByKey.ContainsKey(targetKey))
							{
								zaldaNia.Algorithms.Edge other = (zaldaNia.Algorithms.Edge) targetEdgeByKey[targetKey];
								graph.djak(edge, graph.wjaN(other));
							}
							else
							{
								targetEdgeByKey[targetKey] = edge;
								OVzP targetSlot = null;
								switch (direction)
								{
									case -4:
									case 0:
									case 4:
										targetSlot = calculator.Ajt4(targetSide);
										break;
									case -3:
									case -2:
									case 3:
										targetSlot = calculator.ejtQ(targetSide);
										break;
									case -1:
									case 1:
									case 2:
										targetSlot = calculator.ojtS(targetSide);
										break;
								}
								if (targetSlot != null)
								{
									targetPort = targetSlot.Tjrl(targetSlot.ajCS());
								}
								// For codes 0 and 4 the choice below switches on sourceSide, and
								// each case picks the setter opposite to the source-end case with
								// the same side and comparison.
								if (b(edge) || (direction != 0 && direction != 4))
								{
									graph.djak(edge, targetPort);
								}
								else
								{
									switch (sourceSide)
									{
										case 1:
											if (first.Y < last.Y)
											{
												graph.djak(edge, targetPort);
											}
											else
											{
												graph.Ija7(edge, targetPort);
											}
											break;
										case 3:
											if (first.Y < last.Y)
											{
												graph.Ija7(edge, targetPort);
											}
											else
											{
												graph.djak(edge, targetPort);
											}
											break;
										case 0:
											if (first.X < last.X)
											{
												graph.djak(edge, targetPort);
											}
											else
											{
												graph.Ija7(edge, targetPort);
											}
											break;
										case 2:
											if (first.X < last.X)
											{
												graph.Ija7(edge, targetPort);
											}
											else
											{
												graph.djak(edge, targetPort);
											}
											break;
									}
								}
							}
						}
						if (!wasVisible)
						{
							graph.xjbP(edge);
						}
					}
				}
			}
		}

		/// <summary>
		/// Routes, in layer order, the edges of each node that has a calculator holding at least
		/// one edge, through one elwx router configured with spacing, minimum segment length, data,
		/// portAssignment, scope and includeAllEdges. Seven providers are registered on the graph
		/// under elwx keys and removed in the finally block even when routing throws. The source
		/// and target port providers go directly to VYp5 and read records through d and e, so a
		/// missing record surfaces as ArgumentException during routing.
		/// </summary>
		public virtual void a(LqyC graph, TVhJ layers, pVhg data, long timeLimit)
		{
			portCalculators.a();
			// Read once and passed to VYp5 for every node.
			IDataProvider groupMap = graph.ijb7(rlDQ.ol8R);
			IDataProvider sourcePortProvider = new SourcePortProvider(this);
			IDataProvider targetPortProvider = new TargetPortProvider(this);
			IDataProvider edgeSpacingProvider = new EdgeSpacingProvider(this, data);
			IDataProvider edgeMarginProvider = new EdgeMarginProvider(this, data);
			IDataProvider segmentLengthProvider = new EdgeSegmentLengthProvider(this, data);
			IDataProvider nodeSpacingProvider = new NodeSpacingProvider(this, data);
			IDataProvider edgeFlagProvider = new EdgeFlagProvider(data);
			IDataProvider edgeOffsetProvider = new EdgeOffsetProvider(data);
			IDataProvider thicknessProvider = new EdgeThicknessProvider(data);
			graph.ujeh(elwx.Hlws, segmentLengthProvider);
			graph.ujeh(elwx.llwn, edgeMarginProvider);
			graph.ujeh(elwx.UlwC, nodeSpacingProvider);
			graph.ujeh(elwx.clwL, edgeSpacingProvider);
			graph.ujeh(elwx.slwr, edgeFlagProvider);
			graph.ujeh(elwx.Plwt, edgeOffsetProvider);
			graph.ujeh(elwx.clwa, thicknessProvider);
			// grouping may be null; the segment obstacle step then treats every edge as ungrouped.
			jqed grouping = jqed.a(graph);
			try
			{
				// One four-slot array is reused for every node and refilled before each VYp5 call:
				// slot i comes from nodeData.qjgb(i, nodeLayout), or every slot is null when Wjg7
				// is nonzero, in which case no obstacles are added.
				zh1E[] obstacles = new zh1E[4];
				elwx router = new elwx(spacing, minimumSegmentLength);
				router.ljcF(data);
				router.zYpC(portAssignment);
				router.GYOU(scope);
				router.cYpr(includeAllEdges);
				for (int i = 0; i < layers.Size(); i++)
				{
					for (HhGx nodeCell = layers.Hjgy(i).fj5h.kqOD; nodeCell != null; nodeCell = nodeCell.ShGg())
					{
						rAp6 node = (rAp6) nodeCell.AhGX;
						eAYX nodeLayout = graph.yj2l(node);
						if (!a(node))
						{
							continue;
						}
						Sq0Z calculator = a(graph, node, data);
						if (calculator.zjLA().Count < 1)
						{
							continue;
						}
						// The node is moved to (0, 0) for routing and its saved position is
						// restored at the end of the iteration; b(LqyC, TVhJ, pVhg) adds the
						// source node's position to bends separately.
						double x = nodeLayout.X;
						double y = nodeLayout.Y;
						nodeLayout.Hje1(0, 0);
						oVhv nodeData = data.rjgw(node);
						if ((sbyte) nodeData.Wjg7 != 0)
						{
							for (int side = 0; side < 4; side++)
							{
								obstacles[side] = null;
							}
						}
						else
						{
							for (int side = 0; side < 4; side++)
							{
								obstacles[side] = nodeData.qjgb(side, nodeLayout);
							}
						}
						// Routing runs first, so the segments and labels added below come from the
						// paths VYp5 just produced, from source point through bends to target
						// point.
						router.VYp5(graph, node, calculator.yjLq(), sourcePortProvider, targetPortProvider, obstacles, portOptimizer, drawMetric, groupMap, edgeInfos, timeLimit);
						for (HhGx edgeCell = calculator.yjLq(); edgeCell != null; edgeCell = edgeCell.ShGg())
						{
							zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge) edgeCell.AhGX;
							RAY7 bends = graph.Pj2h(edge);
							// grouped needs a grouping object and a non-null grouping.b for the
							// source node; it only changes vertical segment obstacles.
							bool grouped = grouping != null && grouping.b(edge.Source) != null;
							// At least 1 through EdgeThicknessProvider.
							double thickness = thicknessProvider.GetDouble(edge);
							fhpl previous = graph.ajbS(edge);
							for (int j = 0; j < bends.Jjep(); j++)
							{
								fhpl current = bends.kje9(j);
								AddSegmentObstacle(obstacles, previous, current, thickness, grouped);
								previous = current;
							}
							AddSegmentObstacle(obstacles, previous, graph.wjaN(edge), thickness, grouped);
							AddLabelObstacles(obstacles, graph, edge, data);
						}
						nodeLayout.Hje1(x, y);
					}
				}
			}
			finally
			{
				graph.Ijbk(elwx.Hlws);
				graph.Ijbk(elwx.llwn);
				graph.Ijbk(elwx.UlwC);
				graph.Ijbk(elwx.clwL);
				graph.Ijbk(elwx.slwr);
				graph.Ijbk(elwx.Plwt);
				graph.Ijbk(elwx.clwa);
			}
		}

		/// <summary>
		/// Adds a routed segment, padded for edge thickness, to each non-null obstacle slot. Slots
		/// 0 and 2 receive spans along X at the low and high Y, and slots 3 and 1 spans along Y at
		/// the low and high X, matching AddRectangleObstacle.
		/// </summary>
		private static void AddSegmentObstacle(zh1E[] obstacles, fhpl start, fhpl end, double thickness, bool grouped)
		{
			// A segment that changes both X and Y is handed over as a sloped zh1E, widened by half
			// the thickness times √2; thickness 2 gives an offset of about 1.414.
			if ((start.rhp3 != end.rhp3) && (start.LhpO != end.LhpO))
			{
				double offset = Math.Sqrt(2) * thickness * 0.5;
				bool startIsLeft = start.rhp3 < end.rhp3;
				double left = startIsLeft ? start.rhp3 : end.rhp3;
				double right = startIsLeft ? end.rhp3 : start.rhp3;
				double leftY = startIsLeft ? start.LhpO : end.LhpO;
				double rightY = startIsLeft ? end.LhpO : start.LhpO;
				zh1E segment;
				// The padding applied for slot 0 stays in left, right, leftY and rightY, so slot 2
				// receives those values with its own padding added on top.
				if (obstacles[0] != null)
				{
					if (leftY < rightY)
					{
						leftY -= offset;
						right += offset;
					}
					else
					{
						rightY -= offset;
						left -= offset;
					}
					segment = new zh1E(left, right, leftY, rightY);
					obstacles[0].dYvH(segment);
				}
				if (obstacles[2] != null)
				{
					if (leftY < rightY)
					{
						rightY += offset;
						left -= offset;
					}
					else
					{
						leftY += offset;
						right += offset;
					}
					segment = new zh1E(left, right, leftY, rightY);
					obstacles[2].KY6z(segment);
				}
				// The same segment expressed by Y: top and bottom with their X values, where
				// bottom already includes one offset before the slot-specific padding.
				bool startIsTop = start.LhpO < end.LhpO;
				double top = startIsTop ? start.LhpO : end.LhpO;
				double bottom = (startIsTop ? end.LhpO : start.LhpO) + offset;
				double topX = startIsTop ? start.rhp3 : end.rhp3;
				double bottomX = startIsTop ? end.rhp3 : start.rhp3;
				if (obstacles[3] != null)
				{
					if (topX < bottomX)
					{
						topX -= offset;
						bottom += offset;
					}
					else
					{
						bottomX -= offset;
						top -= offset;
					}
					segment = new zh1E(top, bottom, topX, bottomX);
					obstacles[3].dYvH(segment);
				}
				if (obstacles[1] != null)
				{
					if (topX < bottomX)
					{
						bottomX += offset;
						top -= offset;
					}
					else
					{
						topX += offset;
						bottom += offset;
					}
					segment = new zh1E(top, bottom, topX, bottomX);
					obstacles[1].KY6z(segment);
				}
			}
			else
			{
				// Axis-parallel or zero-length segment: a box grown by half the thickness on every
				// side. Example: (0, 5) to (20, 5) with thickness 4 gives X from -2 to 22 and Y
				// from 3 to 7; 24 > 4, so it goes to slots 0 and 2.
				double halfThickness = thickness * 0.5;
				double minX = Math.Min(start.rhp3, end.rhp3) - halfThickness;
				double maxX = Math.Max(start.rhp3, end.rhp3) + halfThickness;
				double minY = Math.Min(start.LhpO, end.LhpO) - halfThickness;
				double maxY = Math.Max(start.LhpO, end.LhpO) + halfThickness;
				// Ties, including a zero-length segment whose box is square, take the vertical
				// branch.
				if ((maxX - minX) > (maxY - minY))
				{
					if (obstacles[0] != null)
					{
						obstacles[0].zY6L(minX, maxX, minY);
					}
					if (obstacles[2] != null)
					{
						obstacles[2].QY6n(minX, maxX, maxY);
					}
				}
				else
				{
					// For grouped edges the vertical box shrinks back to the bare segment, so
					// thickness is not counted there.
					if (grouped)
					{
						minX += halfThickness;
						maxX -= halfThickness;
						minY += halfThickness;
						maxY -= halfThickness;
					}
					if (obstacles[3] != null)
					{
						obstacles[3].zY6L(minY, maxY, minX);
					}
					if (obstacles[1] != null)
					{
						obstacles[1].QY6n(minY, maxY, maxX);
					}
				}
			}
		}

		/// <summary>
		/// Adds an obstacle for each label that portOptimizer.a returns, placed on the first path
		/// segment that passes RA40 or TA4T, depending on the right-angle test. The walk runs
		/// forward from the start for models with KjfB or sjfe, and backward from wj5d otherwise.
		/// Each walk checks at most Khp2() - 2 segments and stops at the first match, so a label
		/// adds at most one obstacle, and none when no segment qualifies.
		/// </summary>
		private void AddLabelObstacles(zh1E[] obstacles, LqyC graph, zaldaNia.Algorithms.Edge edge, pVhg data)
		{
			mhpm path = graph.hja6(edge);
			YlAN[] labels = portOptimizer.a(graph, edge, false);
			// A null label array means no label obstacles for this edge.
			if (labels == null)
			{
				return;
			}
			for (int i = 0; i < labels.Length; i++)
			{
				YlAN label = labels[i];
				YlRY model = label.mj2H;
				bool rightAngled = portOptimizer.a(edge, path, data);
				if (model.KjfB() || model.sjfe())
				{
					qhmN cursor = path.Points();
					cursor.fj57();
					fhpl previous = cursor.CjDf;
					cursor.fj57();
					for (int j = 1; j < path.Khp2() - 1; j++)
					{
						fhpl current = cursor.CjDf;
						if (rightAngled ? AA4F.RA40(previous, current) : AA4F.TA4T(previous, current))
						{
							AddLabelObstacle(obstacles, label, model, new AA4F(previous, current));
							break;
						}
						previous = current;
						cursor.fj57();
					}
				}
				else
				{
					qhmN cursor = path.Points();
					cursor.wj5d();
					cursor.pj5k();
					fhpl previous = cursor.CjDf;
					cursor.pj5k();
					for (int j = 1; j < path.Khp2() - 1; j++)
					{
						fhpl current = cursor.CjDf;
						// The backward walk passes the segment as (current, previous), which keeps
						// it in path order from the source side toward the target side.
						if (rightAngled ? AA4F.RA40(current, previous) : AA4F.TA4T(current, previous))
						{
							AddLabelObstacle(obstacles, label, model, new AA4F(current, previous));
							break;
						}
						previous = current;
						cursor.pj5k();
					}
				}
			}
		}

		/// <summary>
		/// Turns a label and its chosen segment into a rectangle for AddRectangleObstacle. Models
		/// with Ljfx centre the label on the segment. Otherwise it sits beside the segment, at a
		/// gap of ejf0 clamped to at least 0, on a side chosen by Ujfc or Gjf5 and the travel
		/// direction.
		/// </summary>
		private static void AddLabelObstacle(zh1E[] obstacles, YlAN label, YlRY model, AA4F segment)
		{
			if (segment == null)
			{
				return;
			}
			fhpl start = segment.mjxT;
			fhpl end = segment.djx6;
			bool leftToRight = start.X < end.X;
			bool topToBottom = start.Y < end.Y;
			// Example for a centred label on a KjxF segment from (10, 50) to (70, 50) with label
			// height 12: the rectangle starts at x 10, y 50 − 6 = 44, 12 high and |zjxd()| wide;
			// with the ends swapped it starts at the end point, again x 10.
			if (model.Ljfx())
			{
				if (segment.KjxF())
				{
					double height = label.Vj2V;
					double width = Math.Abs(segment.zjxd());
					if (leftToRight)
					{
						AddRectangleObstacle(obstacles, start.X, start.Y - height * 0.5, width, height);
					}
					else
					{
						AddRectangleObstacle(obstacles, end.X, end.Y - height * 0.5, width, height);
					}
				}
				else
				{
					double width = label.Aj2A;
					double height = Math.Abs(segment.Wjxg());
					if (topToBottom)
					{
						AddRectangleObstacle(obstacles, start.X - width * 0.5, start.Y, width, height);
					}
					else
					{
						AddRectangleObstacle(obstacles, end.X - width * 0.5, end.Y, width, height);
					}
				}
				return;
			}
			double distance = Math.Max(0.0, model.ejf0());
			if (segment.KjxF())
			{
				double height = label.Vj2V + distance;
				double width = Math.Abs(segment.zjxd());
				// With Ujfc, a segment running toward larger X gets the rectangle on the smaller-Y
				// side of its start, and one running the other way gets it on the larger-Y side of
				// its end, so the side flips with travel direction; without Ujfc the sides are
				// reversed.
				if (model.Ujfc())
				{
					if (leftToRight)
					{
						AddRectangleObstacle(obstacles, start.X, start.Y - height, width, height);
					}
					else
					{
						AddRectangleObstacle(obstacles, end.X, end.Y, width, height);
					}
				}
				else if (leftToRight)
				{
					AddRectangleObstacle(obstacles, start.X, start.Y, width, height);
				}
				else
				{
					AddRectangleObstacle(obstacles, end.X, end.Y - height, width, height);
				}
			}
			else
			{
				double height = Math.Abs(segment.Wjxg());
				double width = label.Aj2A + distance;
				// Vertical segments: Ujfc places the rectangle on the larger-X side when the
				// segment runs toward larger Y and on the smaller-X side otherwise, Gjf5 does the
				// reverse, and with neither flag no obstacle is added.
				if (model.Ujfc())
				{
					if (topToBottom)
					{
						AddRectangleObstacle(obstacles, start.X, start.Y, width, height);
					}
					else
					{
						AddRectangleObstacle(obstacles, end.X - width, end.Y, width, height);
					}
				}
				else if (model.Gjf5())
				{
					if (topToBottom)
					{
						AddRectangleObstacle(obstacles, start.X - width, start.Y, width, height);
					}
					else
					{
						AddRectangleObstacle(obstacles, end.X, end.Y, width, height);
					}
				}
			}
		}

		/// <summary>
		/// Adds the rectangle's four borders, one per slot: slot 0 the X span at y, slot 1 the Y
		/// span at x + width, slot 2 the X span at y + height, slot 3 the Y span at x; null slots
		/// are skipped.
		/// </summary>
		private static void AddRectangleObstacle(zh1E[] obstacles, double x, double y, double width, double height)
		{
			if (obstacles[0] != null)
			{
				obstacles[0].zY6L(x, x + width, y);
			}
			if (obstacles[1] != null)
			{
				obstacles[1].QY6n(y, y + height, x + width);
			}
			if (obstacles[2] != null)
			{
				obstacles[2].QY6n(x, x + width, y + height);
			}
			if (obstacles[3] != null)
			{
				obstacles[3].zY6L(y, y + height, x);
			}
		}

		/// <summary>
		/// Adds the source node's X and Y to every bend of each stored edge that SjbO reports
		/// present, and leaves absent edges alone. Example: bend (5, -20) with the source at (100,
		/// 200) becomes (105, 180). A second call shifts again.
		/// </summary>
		public virtual void b(LqyC graph, TVhJ layers, pVhg data)
		{
			for (HhGx cell = edges.kqOD; cell != null; cell = cell.ShGg())
			{
				zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge) cell.AhGX;
				if (!graph.SjbO(edge))
				{
					continue;
				}
				RAY7 bends = graph.Pj2h(edge);
				eAYX sourceLayout = graph.yj2l(edge.Source);
				double offsetX = sourceLayout.X;
				double offsetY = sourceLayout.Y;
				int index = 0;
				while (index < bends.Jjep())
				{
					fhpl bend = bends.kje9(index);
					bends.YjeU(index, bend.rhp3 + offsetX, bend.LhpO + offsetY);
					index++;
				}
			}
		}

		/// <summary>
		/// Resolves the source-end constraint: the explicit yjt7 value, or else one derived from
		/// port candidates by a(Edge, EqhX, LqyC, bool), which can also move the edge's source
		/// point. A constraint that is not vjIS is returned as it is; otherwise a side is chosen
		/// from the target-end constraint, keeping the VjIt strength of the source one.
		/// </summary>
		private Jlly GetSourcePortConstraint(LqyC graph, pVhg data, zaldaNia.Algorithms.Edge edge)
		{
			EqhX edgeData = data.Ajgf(edge);
			Jlly constraint = edgeData.yjt7() != null ? edgeData.yjt7() : a(edge, edgeData, graph, true);
			if (constraint != null && !constraint.vjIS())
			{
				return constraint;
			}
			// From the opposite end: missing or vjIS gives West, JjIa West, TjIZ South, XjI8 West,
			// WjIf South; if none apply, the original constraint is returned, possibly null.
			bool strong = constraint != null && constraint.VjIt();
			// Deriving the opposite end from candidates can also move the target point through
			// PjaM.
			Jlly opposite = edgeData.yjtk() != null ? edgeData.yjtk() : a(edge, edgeData, graph, false);
			if (opposite == null || opposite.vjIS())
			{
				return Jlly.Create(Nqzi.West, strong);
			}
			if (opposite.JjIa())
			{
				return Jlly.Create(Nqzi.West, strong);
			}
			if (opposite.TjIZ())
			{
				return Jlly.Create(Nqzi.South, strong);
			}
			if (opposite.XjI8())
			{
				return Jlly.Create(Nqzi.West, strong);
			}
			if (opposite.WjIf())
			{
				return Jlly.Create(Nqzi.South, strong);
			}
			return constraint;
		}

		/// <summary>
		/// Publishes a default constraint for one end of an ungrouped edge when that end has none
		/// or only a vjIS one. The side comes from where the path meets the source node's widened
		/// bounds (GetPortSide), and is forced to 1 for gAy7 edges whose source node grouping.b
		/// accepts. Strength is kept from the existing constraint.
		/// </summary>
		private void AssignDefaultPortConstraint(LqyC graph, pVhg data, zaldaNia.Algorithms.Edge edge, Iqqv result, bool atSource)
		{
			Jlly constraint;
			EqhX edgeData = data.Ajgf(edge);
			if (atSource)
			{
				if (edgeData.yjt7() != null)
				{
					constraint = edgeData.yjt7();
				}
				else
				{
					constraint = a(edge, edgeData, graph, true);
				}
			}
			else if (edgeData.yjtk() != null)
			{
				constraint = edgeData.yjtk();
			}
			else
			{
				constraint = a(edge, edgeData, graph, false);
			}
			// The lookup above runs even without a result sink, so a candidate-derived constraint
			// can still move the end point.
			if (result == null)
			{
				return;
			}
			if (constraint != null && !constraint.vjIS())
			{
				return;
			}
			// GetPortSide yields 1, 2, 4 or 8, cast directly to Nqzi below.
			sbyte side = GetPortSide(edge, graph, atSource);
			if (edge.gAy7())
			{
				jqed grouping = jqed.a(graph);
				if ((grouping != null) && grouping.b(edge.Source, data.rjgw(edge.Source)))
				{
					side = 1;
				}
			}
			bool strong = constraint != null && constraint.VjIt();
			result.jjt3(edge, atSource, Jlly.Create((Nqzi) side, strong));
		}

		/// <summary>
		/// Picks a port candidate for one end and returns its constraint for portAssignment. The
		/// winner has the smallest EjIW; on equal EjIW a candidate with XjIk false displaces one
		/// with XjIk true, and otherwise the first seen stays. Example: (3, true), (3, false), (5,
		/// false) picks the second. When the winner has XjIk, its coordinates are also written to
		/// the graph as the source or target point.
		/// </summary>
		internal virtual Jlly a(zaldaNia.Algorithms.Edge edge, EqhX edgeData, LqyC graph, bool atSource)
		{
			ICollection<object> candidates;
			if (atSource)
			{
				candidates = edgeData.Oj7z();
			}
			else
			{
				candidates = edgeData.rjkA();
			}
			// A missing candidate collection, or one that mqf8.b accepts, yields null, and callers
			// then fall back to their other rules.
			if (candidates == null)
			{
				return null;
			}
			if (mqf8.b<object>(candidates))
			{
				return null;
			}
			LllN best = null;
			IIterator iterator = mqf8.c<object>(candidates);
			while (iterator.HasNext())
			{
				LllN candidate = (LllN) iterator.Next();
				if (best != null)
				{
					if (candidate.EjIW() >= best.EjIW())
					{
						if (candidate.EjIW() != best.EjIW())
						{
							continue;
						}
						if (candidate.XjIk || !best.XjIk)
						{
							continue;
						}
					}
				}
				best = candidate;
			}
			if (best.XjIk)
			{
				double x = best.hjIJ((YqQ4) portAssignment);
				double y = best.mjIK((YqQ4) portAssignment);
				if (atSource)
				{
					graph.sjai(edge, new fhpl(x, y));
				}
				else
				{
					graph.PjaM(edge, new fhpl(x, y));
				}
			}
			return best.YjI5((YqQ4) portAssignment);
		}

		private Jlly GetTargetPortConstraint(LqyC graph, pVhg data, zaldaNia.Algorithms.Edge edge)
		{
			EqhX edgeData = data.Ajgf(edge);
			Jlly constraint = edgeData.yjtk() != null ? edgeData.yjtk() : a(edge, edgeData, graph, false);
			if (constraint != null && !constraint.vjIS())
			{
				return constraint;
			}
			bool strong = constraint != null && constraint.VjIt();
			Jlly opposite = edgeData.yjt7() != null ? edgeData.yjt7() : a(edge, edgeData, graph, true);
			if (opposite == null || opposite.vjIS())
			{
				return Jlly.Create(Nqzi.North, strong);
			}
			if (opposite.JjIa())
			{
				return Jlly.Create(Nqzi.East, strong);
			}
			if (opposite.TjIZ())
			{
				return Jlly.Create(Nqzi.North, strong);
			}
			if (opposite.XjI8())
			{
				return Jlly.Create(Nqzi.East, strong);
			}
			if (opposite.WjIf())
			{
				return Jlly.Create(Nqzi.North, strong);
			}
			return constraint;
		}

		/// <summary>
		/// Decides the grouping flag stored as blZH: always true with includeAll; otherwise false
		/// without a map or a map value, and true for any value except Rl8D.hlI2.YlIb. The (object)
		/// cast makes the last test a reference comparison.
		/// </summary>
		internal static bool a(zaldaNia.Algorithms.Edge edge, bool includeAll, IDataProvider groupMap)
		{
			if (includeAll)
			{
				return true;
			}
			if (groupMap == null || groupMap.Get(edge) == null)
			{
				return false;
			}
			return groupMap.Get(edge) != (object) Rl8D.hlI2.YlIb;
		}

		/// <summary>
		/// The single lookup behind every record accessor; it throws ArgumentException instead of
		/// returning null, both before edgeInfos exists and for edges never recorded.
		/// </summary>
		private elwx.klwS GetEdgeInfo(zaldaNia.Algorithms.Edge edge)
		{
			elwx.klwS info = (edgeInfos == null) ? null : (elwx.klwS) edgeInfos.Get(edge);
			if (info == null)
			{
				throw new ArgumentException("No EdgeInfo available for this edge");
			}
			return info;
		}

		/// <summary>
		/// Grouping flag from the record.
		/// </summary>
		internal virtual bool b(zaldaNia.Algorithms.Edge edge)
		{
			return GetEdgeInfo(edge).blZH;
		}

		/// <summary>
		/// Direction code; the placement passes act only on codes -4 to 4.
		/// </summary>
		internal virtual int c(zaldaNia.Algorithms.Edge edge)
		{
			return GetEdgeInfo(edge).ilZA;
		}

		/// <summary>
		/// Side number for the chosen end; EdgeComparer combines the two with &amp; 3.
		/// </summary>
		internal virtual int a(zaldaNia.Algorithms.Edge edge, bool atSource)
		{
			if (atSource)
			{
				return GetEdgeInfo(edge).IlwQ;
			}
			return GetEdgeInfo(edge).rlwz;
		}

		/// <summary>
		/// Source-end constraint last stored in the record; also passed to VjYp5's caller side
		/// through SourcePortProvider.
		/// </summary>
		internal virtual Jlly d(zaldaNia.Algorithms.Edge edge)
		{
			return GetEdgeInfo(edge).blZV;
		}

		/// <summary>
		/// Target-end constraint; also read through TargetPortProvider.
		/// </summary>
		internal virtual Jlly e(zaldaNia.Algorithms.Edge edge)
		{
			return GetEdgeInfo(edge).HlZq;
		}

		/// <summary>
		/// Classifies the end by the border point it reaches: 1 for the minimum-Y border, 2 for the
		/// maximum-Y one, 8 for the minimum-X one and 4 for the maximum-X one, checked in that
		/// order with tolerance 0.1, so a corner counts as a Y border. Both ends are measured
		/// against the source node's widened bounds. Without a match it returns 8 at the source and
		/// 1 at the target.
		/// </summary>
		private static sbyte GetPortSide(zaldaNia.Algorithms.Edge edge, LqyC graph, bool atSource)
		{
			vAxE bounds = a(a(edge.Source, graph));
			fhpl point = FindBorderIntersection(edge, bounds, graph, atSource);
			// Without a border crossing, the edge's own end point is classified instead.
			if (point == null)
			{
				point = atSource ? graph.ajbS(edge) : graph.wjaN(edge);
			}
			double x = point.X;
			double y = point.Y;
			// Example: source bounds (0, 0, 30, 20) widen to (-0.1, -0.1, 30.2, 20.2); a crossing
			// at (15, -0.1) gives |y − bounds.Y| = 0, so 1.
			if (Math.Abs(y - bounds.Y) <= 0.1)
			{
				return 1;
			}
			if (Math.Abs(y - bounds.Y - bounds.Height) <= 0.1)
			{
				return 2;
			}
			if (Math.Abs(x - bounds.X) <= 0.1)
			{
				return 8;
			}
			if (Math.Abs(x - bounds.X - bounds.Width) <= 0.1)
			{
				return 4;
			}
			if (atSource)
			{
				return 8;
			}
			return 1;
		}

		/// <summary>
		/// Widens bounds by 0.1 on every side; (10, 20, 30, 40) becomes (9.9, 19.9, 30.2, 40.2).
		/// </summary>
		internal static vAxE a(vAxE bounds)
		{
			fhpl location = bounds.Location;
			return new vAxE(location.X - 0.1, location.Y - 0.1, bounds.Width + 0.2, bounds.Height + 0.2);
		}

		/// <summary>
		/// Walks the path forward from the start, or backward from wj5d for the target end. For the
		/// first segment TA4v accepts against bounds that has a border hit, it returns the
		/// intersection with the minimum-Y, maximum-X, maximum-Y or minimum-X border, tried in that
		/// order; a segment TA4v accepts without a hit lets the walk continue. Returns null for
		/// paths with fewer than two points or when nothing is hit.
		/// </summary>
		private static fhpl FindBorderIntersection(zaldaNia.Algorithms.Edge edge, vAxE bounds, LqyC graph, bool fromSource)
		{
			mhpm path = a(edge, graph);
			if (path.EhpF() < 2)
			{
				return null;
			}
			qhmN points = path.Points();
			if (!fromSource)
			{
				points.wj5d();
			}
			fhpl previous = points.CjDf;
			Advance(points, fromSource);
			while (points.vj5N())
			{
				double x1 = previous.X;
				double y1 = previous.Y;
				fhpl current = points.CjDf;
				double x2 = current.X;
				double y2 = current.Y;
				if (AA4F.TA4v(bounds, x1, y1, x2, y2))
				{
					double left = bounds.X;
					double top = bounds.Y;
					double right = left + bounds.Width;
					double bottom = top + bounds.Height;
					fhpl intersection = IntersectSegments(x1, y1, x2, y2, left, top, right, top, false);
					if (intersection != null)
					{
						return intersection;
					}
					intersection = IntersectSegments(x1, y1, x2, y2, right, top, right, bottom, true);
					if (intersection != null)
					{
						return intersection;
					}
					intersection = IntersectSegments(x1, y1, x2, y2, right, bottom, left, bottom, false);
					if (intersection != null)
					{
						return intersection;
					}
					intersection = IntersectSegments(x1, y1, x2, y2, left, bottom, left, top, true);
					if (intersection != null)
					{
						return intersection;
					}
				}
				previous = current;
				Advance(points, fromSource);
			}
			return null;
		}

		private static void Advance(WVYw cursor, bool forward)
		{
			if (forward)
			{
				cursor.fj57();
			}
			else
			{
				cursor.pj5k();
			}
		}

		/// <summary>
		/// Prefers the path stored for the edge in the rlDQ.Xl8u provider and falls back to hja6
		/// when the provider or its entry is missing.
		/// </summary>
		internal static mhpm a(zaldaNia.Algorithms.Edge edge, LqyC graph)
		{
			IDataProvider pathMap = graph.ijb7(rlDQ.Xl8u);
			if (pathMap != null)
			{
				if (pathMap.Get(edge) != null)
				{
					return (mhpm) pathMap.Get(edge);
				}
			}
			return graph.hja6(edge);
		}

		/// <summary>
		/// Prefers bounds stored for the node in the rlDQ.Wl8Y provider and falls back to QjaU when
		/// the provider or its entry is missing.
		/// </summary>
		internal static vAxE a(rAp6 node, LqyC graph)
		{
			IDataProvider boundsMap = graph.ijb7(rlDQ.Wl8Y);
			if (boundsMap != null)
			{
				if (boundsMap.Get(node) != null)
				{
					return (vAxE) boundsMap.Get(node);
				}
			}
			return graph.QjaU(node);
		}

		/// <summary>
		/// Accepts the point Yh14 returns only if, within 1e-8, it lies inside the edge segment's
		/// span on one axis and the border's span on the other. For a vertical border that means
		/// the X range of the edge segment and the Y range of the border; for a horizontal one, the
		/// Y range of the edge segment and the X range of the border. Either endpoint order is
		/// accepted.
		/// </summary>
		private static fhpl IntersectSegments(double x1,
			double y1,
			double x2,
			double y2,
			double x3,
			double y3,
			double x4,
			double y4,
			bool vertical)
		{
			fhpl point = ih1s.Yh14(x1, y1, x2, y2, x3, y3, x4, y4);
			if (point == null)
			{
				return null;
			}
			double epsilon = 1e-08;
			double maxX = point.X + epsilon;
			double minX = point.X - epsilon;
			double maxY = point.Y + epsilon;
			double minY = point.Y - epsilon;
			if (vertical)
			{
				if (x1 < x2)
				{
					if (maxX < x1 || x2 < minX)
					{
						return null;
					}
				}
				else if (maxX < x2 || x1 < minX)
				{
					return null;
				}
				if (y3 < y4)
				{
					if (maxY < y3 || y4 < minY)
					{
						return null;
					}
				}
				else if (maxY < y4 || y3 < minY)
				{
					return null;
				}
			}
			else
			{
				if (y1 < y2)
				{
					if (maxY < y1 || y2 < minY)
					{
						return null;
					}
				}
				else if (maxY < y2 || y1 < minY)
				{
					return null;
				}
				if (x3 < x4)
				{
					if (maxX < x3 || x4 < minX)
					{
						return null;
					}
				}
				else if (maxX < x4 || x3 < minX)
				{
					return null;
				}
			}
			return point;
		}

		/// <summary>
		/// Read when the router is built and by the fallback providers whenever they run.
		/// </summary>
		public virtual void a(double value)
		{
			spacing = value;
		}

		public virtual double b()
		{
			return minimumSegmentLength;
		}

		public virtual void b(double value)
		{
			minimumSegmentLength = value;
		}

		/// <summary>
		/// Publishes South and North constraints for grouped stored edges from the rlDQ.sl8H
		/// direction map, only at ends whose edge data holds no constraint or a vjIS one. A
		/// positive value gives South at the source and North at the target, a negative one the
		/// reverse, and zero nothing; a missing map counts as 1. Example: -1 gives North at the
		/// source and South at the target.
		/// </summary>
		internal virtual void a(pVhg data, NqVt result, LqyC graph)
		{
			// Both shared constraints are created non-strong.
			Jlly south = Jlly.Create(Nqzi.South, false);
			Jlly north = Jlly.Create(Nqzi.North, false);
			IDataProvider directionMap = graph.ijb7(rlDQ.sl8H);
			IDataProvider groupMap = graph.ijb7(rlDQ.ol8R);
			fqJR cursor = edges.thhs();
			while (cursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;
				bool flag = a(edge, includeAllEdges, groupMap);
				double direction = (directionMap == null) ? 1 : directionMap.GetDouble(edge);
				if (flag && (direction != 0))
				{
					EqhX edgeData = data.Ajgf(edge);
					if ((edgeData.yjt7() == null) || edgeData.yjt7().vjIS())
					{
						result.jjt3(edge, true, (direction > 0) ? south : north);
					}
					if ((edgeData.yjtk() == null) || edgeData.yjtk().vjIS())
					{
						result.jjt3(edge, false, (direction > 0) ? north : south);
					}
				}
				cursor.fj57();
			}
		}

		/// <summary>
		/// Takes stored edges out of the graph when their source node is marked true in the
		/// rlDQ.Ml83 map; d(LqyC) puts them back. Without that map nothing changes.
		/// </summary>
		internal virtual void c(LqyC graph)
		{
			IDataProvider nodeMap = graph.ijb7(rlDQ.Ml83);
			if (nodeMap != null)
			{
				fqJR cursor = edges.thhs();
				while (cursor.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = cursor.SjnK;
					if (graph.SjbO(edge) && nodeMap.GetBool(edge.Source))
					{
						graph.xjbP(edge);
					}
					cursor.fj57();
				}
			}
		}

		/// <summary>
		/// Counterpart of c(LqyC): reinserts stored, currently absent edges whose source node is
		/// marked.
		/// </summary>
		internal virtual void d(LqyC graph)
		{
			IDataProvider nodeMap = graph.ijb7(rlDQ.Ml83);
			if (nodeMap != null)
			{
				fqJR cursor = edges.thhs();
				while (cursor.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = cursor.SjnK;
					if (!graph.SjbO(edge) && nodeMap.GetBool(edge.Source))
					{
						graph.Ajbj(edge);
					}
					cursor.fj57();
				}
			}
		}

		/// <summary>
		/// Must be set before a(LqyC, Phhn, pVhg, Iqqv) records grouping flags, since
		/// UpdateEdgeInfo does not recompute them.
		/// </summary>
		internal virtual void a(bool value)
		{
			includeAllEdges = value;
		}

		/// <summary>
		/// Lets the router read each edge's source constraint from its record; the key is cast to
		/// Edge, so any other key type throws.
		/// </summary>
		private sealed class SourcePortProvider : DataProviderBase
		{
			private readonly Nq0S owner;

			public SourcePortProvider(Nq0S owner)
			{
				this.owner = owner;
			}

			public override object Get(object key)
			{
				return owner.d((zaldaNia.Algorithms.Edge) key);
			}
		}

		/// <summary>
		/// Same as SourcePortProvider for the target-end constraint.
		/// </summary>
		private sealed class TargetPortProvider : DataProviderBase
		{
			private readonly Nq0S owner;

			public TargetPortProvider(Nq0S owner)
			{
				this.owner = owner;
			}

			public override object Get(object key)
			{
				return owner.e((zaldaNia.Algorithms.Edge) key);
			}
		}

		/// <summary>
		/// Spacing per edge: the ljNy value of the edge's SjtE object, or the owner's current
		/// spacing when the edge has none.
		/// </summary>
		private sealed class EdgeSpacingProvider : DataProviderBase
		{
			private readonly pVhg data;
			private readonly Nq0S owner;
			public EdgeSpacingProvider(Nq0S owner, pVhg data)
			{
				this.owner = owner;
				this.data = data;
			}

			public override double GetDouble(object key)
			{
				ula6 legacyPortCandidateSet = data.Ajgf((zaldaNia.Algorithms.Edge) key).SjtE();
				if (legacyPortCandidateSet == null)
				{
					return owner.spacing;
				}
				return legacyPortCandidateSet.ljNy();
			}
		}

		/// <summary>
		/// Margin per edge: ajN4 of the SjtE object, also falling back to spacing.
		/// </summary>
		private sealed class EdgeMarginProvider : DataProviderBase
		{
			private readonly pVhg data;
			private readonly Nq0S owner;
			public EdgeMarginProvider(Nq0S owner, pVhg data)
			{
				this.owner = owner;
				this.data = data;
			}

			public override double GetDouble(object key)
			{
				ula6 legacyPortCandidateSet = data.Ajgf((zaldaNia.Algorithms.Edge) key).SjtE();
				if (legacyPortCandidateSet == null)
				{
					return owner.spacing;
				}
				return legacyPortCandidateSet.ajN4();
			}
		}

		/// <summary>
		/// Minimum segment length per edge: bYHC of the SjtE object, or else minimumSegmentLength.
		/// </summary>
		private sealed class EdgeSegmentLengthProvider : DataProviderBase
		{
			private readonly pVhg data;
			private readonly Nq0S owner;
			public EdgeSegmentLengthProvider(Nq0S owner, pVhg data)
			{
				this.owner = owner;
				this.data = data;
			}

			public override double GetDouble(object key)
			{
				ula6 legacyPortCandidateSet = data.Ajgf((zaldaNia.Algorithms.Edge) key).SjtE();
				if (legacyPortCandidateSet == null)
				{
					return owner.minimumSegmentLength;
				}
				return legacyPortCandidateSet.bYHC();
			}
		}

		/// <summary>
		/// Keyed by node, not edge: bYHC of the node's UjgD settings, or else spacing.
		/// </summary>
		private sealed class NodeSpacingProvider : DataProviderBase
		{
			private readonly pVhg data;
			private readonly Nq0S owner;
			public NodeSpacingProvider(Nq0S owner, pVhg data)
			{
				this.owner = owner;
				this.data = data;
			}

			public override double GetDouble(object key)
			{
				llfP nodeSettings = data.rjgw((rAp6) key).UjgD();
				if (nodeSettings == null)
				{
					return owner.spacing;
				}
				return nodeSettings.bYHC();
			}
		}

		/// <summary>
		/// True only when the edge has an SjtE object whose zj7c.CYpx value is nonzero.
		/// </summary>
		private sealed class EdgeFlagProvider : DataProviderBase
		{
			private readonly pVhg data;
			public EdgeFlagProvider(pVhg data)
			{
				this.data = data;
			}

			public override bool GetBool(object key)
			{
				ula6 legacyPortCandidateSet = data.Ajgf((zaldaNia.Algorithms.Edge) key).SjtE();
				return legacyPortCandidateSet != null && ((sbyte) legacyPortCandidateSet.zj7c.CYpx()) != 0;
			}
		}

		/// <summary>
		/// Offset kYOe from the SjtE object, and 0 without one.
		/// </summary>
		private sealed class EdgeOffsetProvider : DataProviderBase
		{
			private readonly pVhg data;
			public EdgeOffsetProvider(pVhg data)
			{
				this.data = data;
			}

			public override double GetDouble(object key)
			{
				ula6 legacyPortCandidateSet = data.Ajgf((zaldaNia.Algorithms.Edge) key).SjtE();
				if (legacyPortCandidateSet != null)
				{
					return legacyPortCandidateSet.kYOe();
				}
				return 0;
			}
		}

		/// <summary>
		/// Clamps thickness to at least 1, so 0.5 becomes 1 and segment obstacles always get some
		/// padding.
		/// </summary>
		private sealed class EdgeThicknessProvider : DataProviderBase
		{
			private readonly pVhg data;
			public EdgeThicknessProvider(pVhg data)
			{
				this.data = data;
			}

			public override double GetDouble(object key)
			{
				return Math.Max(data.Ajgf((zaldaNia.Algorithms.Edge) key).Thickness, 1);
			}
		}

		/// <summary>
		/// Orders a calculator's edges by how their source and target sides relate. The turn (4 +
		/// target − source) &amp; 3 lies in 0 to 3: source 3 with target 1 gives 2, and source 0
		/// with target 3 gives 3. Two edges with turn 2 go to aA0I.a by the smaller side of each,
		/// second edge first; otherwise turns go through turnWeights, and equal weights fall back
		/// to the source sides.
		/// </summary>
		private sealed class EdgeComparer : IComparer<object>
		{
			private readonly int[] turnWeights;
			private readonly Nq0S owner;
			public int Compare(object first, object second)
			{
				int firstSource = owner.a((zaldaNia.Algorithms.Edge) first, true);
				int secondSource = owner.a((zaldaNia.Algorithms.Edge) second, true);
				int firstTarget = owner.a((zaldaNia.Algorithms.Edge) first, false);
				int secondTarget = owner.a((zaldaNia.Algorithms.Edge) second, false);
				int firstTurn = ((4 + firstTarget) - firstSource) & 3;
				int secondTurn = ((4 + secondTarget) - secondSource) & 3;
				if (firstTurn == 2 && secondTurn == 2)
				{
					return aA0I.a(Math.Min(secondSource, secondTarget), Math.Min(firstSource, firstTarget));
				}
				firstTurn = turnWeights[firstTurn];
				secondTurn = turnWeights[secondTurn];
				if (firstTurn != secondTurn)
				{
					return aA0I.a(firstTurn, secondTurn);
				}
				return aA0I.a(firstSource, secondSource);
			}

			public EdgeComparer(Nq0S owner)
			{
				this.owner = owner;
				// Only a turn of 2 gets weight 1; turns 0, 1 and 3 weigh the same.
				turnWeights = new[] {0, 0, 1, 0};
			}
		}
	}
}
