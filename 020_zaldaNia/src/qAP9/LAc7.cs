/*
 * Moves the end segments of already routed edges at a node side onto lanes computed inside the
 * channels next to that side. ApplyLayout runs the optional core layouter, gives each edge a TAMn
 * record, splits long self-loops at a helper node, computes channels and a channel adjacency
 * graph, and binds every path segment to a channel. Each node side in scope, taken in the order
 * LAdh gives, is then solved on a temporary order graph. That graph joins each edge node to every
 * lane it may take, and AssignLanes picks one lane per edge and moves its end segment there.
 * Finally the split self-loops are joined again and the per-run maps are disposed or dropped.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace qAP9
{
	/// <summary>
	/// The private maps below are filled inside ApplyLayout, and several are set to null at its
	/// end, so the helper methods work only while ApplyLayout runs.
	/// </summary>
	internal class LAc7 : nAvr
	{
		/// <summary>
		/// Graph passed to the latest ApplyLayout; every helper reads paths and node bounds from
		/// it.
		/// </summary>
		private LqyC graph;
		/// <summary>
		/// Maps path segments to the channel that holds them; AssignChannels fills it, and
		/// MoveEndSegment and RebindSegments rewrite entries whenever segment objects are replaced.
		/// </summary>
		private uAgf segmentChannels;
		/// <summary>
		/// Flag per order-graph node, set once its lane or edge is decided in AssignLanes or
		/// RemoveChains; gAdv skips nodes flagged here.
		/// </summary>
		private NqCc finishedNodes;
		/// <summary>
		/// Order-graph edges chosen as final placements; AssignLanes and RemoveChains keep them
		/// when they pass a node's other order edges to kjbl.
		/// </summary>
		private XqXT fixedEdges;
		/// <summary>
		/// aAd3 record for every order-graph node, telling lane nodes (SAdO true) from edge nodes.
		/// </summary>
		private NqCc nodeData;
		/// <summary>
		/// Temporary graph rebuilt for each node side in ArrangeEdges; its edges join an edge node
		/// to each lane it may take.
		/// </summary>
		private zaldaNia.Algorithms.Graph orderGraph;
		/// <summary>
		/// Edges whose segments could not all be bound to channels; every arranging step skips
		/// them, and the map is disposed at the end of ApplyLayout.
		/// </summary>
		private XqXT ignoredEdges;
		/// <summary>
		/// TAMn record per layout edge, created in ApplyLayout, in AssignChannels when missing, and
		/// for each split-off self-loop edge.
		/// </summary>
		private XqXT edgeData;
		/// <summary>
		/// Channel lists from the tAdM builder; BuildChannelGraph gives border channels nodes but
		/// adds links only while visiting inner channels.
		/// </summary>
		private qqOh channels;
		private qqOh borderChannels;
		/// <summary>
		/// vANU per channel listing the layout nodes on its sides; read by AddLanes and
		/// FindAlignedChannels.
		/// </summary>
		private IDataProvider channelSides;
		/// <summary>
		/// vANU per layout node listing the channels at its four sides.
		/// </summary>
		private IDataProvider nodeSides;
		/// <summary>
		/// List of neighbouring channels per channel, read only while building the channel graph.
		/// </summary>
		private IDataProvider channelNeighbours;
		/// <summary>
		/// Two-way link between channels and channel-graph nodes: channelNodes goes from channel to
		/// node, nodeChannels from node to channel.
		/// </summary>
		private rAgZ channelNodes;
		private NqCc nodeChannels;
		/// <summary>
		/// LAdh per node in scope, telling which of its sides is handled next.
		/// </summary>
		private NqCc sideOrders;
		/// <summary>
		/// Sorted QAde list of the current AssignLanes run, shared with CanOccupy, ReleaseLanes and
		/// RemoveChains.
		/// </summary>
		private qqOh lanes;
		/// <summary>
		/// When true, AddLanes also adds evenly spaced or grid lanes outside the crossing
		/// positions.
		/// </summary>
		internal bool LAcw;
		/// <summary>
		/// When true, each scope method runs a second pass over all sides after resetting channel
		/// directions.
		/// </summary>
		internal bool eAcZ;
		/// <summary>
		/// When true, grid lanes come from nAcS and QAcQ, the channel builder gets 5*xAc4 and 0.5,
		/// and xAc4 replaces 2*sAcz as the spacing in AddLanes.
		/// </summary>
		internal bool wAcy;
		/// <summary>
		/// Grid origin; GetGridLanes uses its rhp3 or LhpO depending on the channel's y().
		/// </summary>
		internal fhpl nAcS;
		internal int xAc4;
		/// <summary>
		/// Grid step between lanes in GetGridLanes.
		/// </summary>
		internal int QAcQ;
		/// <summary>
		/// Base spacing without a grid: lanes sit 2*sAcz apart and sAcz inside the channel bounds.
		/// </summary>
		internal double sAcz;
		/// <summary>
		/// Scope code set by a(Scope): 1 limits arranging to nodes with edges marked under QAdV, 4
		/// to nodes marked under jAdA, and any other value arranges all nodes.
		/// </summary>
		internal sbyte tAdH;
		/// <summary>
		/// Keys of the data providers read for scope 4 and scope 1; ApplyLayout throws
		/// InvalidOperationException when the needed one is not registered.
		/// </summary>
		internal object jAdA;
		internal object QAdV;
		/// <summary>
		/// Split nodes made for self-loops: the set stops duplicates and the list keeps creation
		/// order for f().
		/// </summary>
		internal ISet<object> iAdq;
		internal IList<object> rAdl;

		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		public LAc7()
			: base(null)
		{
			// Both keys start as ElHJ constants and can be replaced before ApplyLayout.
			this.jAdA = ElHJ.hlHr;
			this.QAdV = ElHJ.FlHt;
		}

		/// <summary>
		/// The order of steps matters: port flags are set before self-loops are split, so the split
		/// edges copy them; channels exist before segments are bound; segments are bound before any
		/// side is arranged; and self-loops are joined only afterwards, so moved end points carry
		/// into the joined path.
		/// </summary>
		public override void ApplyLayout(LqyC layoutGraph)
		{
			// The scope checks run before the core layouter, so a missing provider fails with the
			// graph still unchanged.
			if (tAdH == 1)
			{
				if (layoutGraph.ijb7(QAdV) == null)
				{
					throw new InvalidOperationException("No DataProvider " + QAdV + " registered with graph!");
				}
			}
			else if (tAdH == 4)
			{
				if (layoutGraph.ijb7(jAdA) == null)
				{
					throw new InvalidOperationException("No DataProvider " + jAdA + " registered with graph!");
				}
			}
			// The core layouter, if set, runs first, and the steps below work on the paths it
			// leaves.
			jAYF coreLayouter = fjMc;
			if (coreLayouter != null)
			{
				coreLayouter.ApplyLayout(layoutGraph);
			}
			// When vAmy() is 0 the method stops after the core layouter, before any map is
			// created.
			if (layoutGraph.vAmy() == 0)
			{
				return;
			}
			graph = layoutGraph;
			edgeData = layoutGraph.Cjb0();
			fqJR edges = layoutGraph.Cjbp();
			// Every edge gets a fresh TAMn before port constraints are read; ApplyPortConstraints
			// casts these entries without a null check.
			while (edges.vj5N())
			{
				edgeData.Set(edges.SjnK, new TAMn(edges.SjnK));
				edges.fj57();
			}
			ApplyPortConstraints();
			orderGraph = new zaldaNia.Algorithms.Graph();
			nodeData = orderGraph.IjbT();
			finishedNodes = orderGraph.IjbT();
			fixedEdges = orderGraph.Cjb0();
			segmentChannels = new uAgf();
			ignoredEdges = layoutGraph.Cjb0();
			a(layoutGraph);
			ComputeChannels();
			BuildChannelGraph();
			d();
			// Exactly one arranging pass runs, and each one builds and disposes its own sideOrders
			// map.
			switch (tAdH)
			{
				case 1:
					h();
					break;
				case 4:
					g();
					break;
				default:
					e();
					break;
			}
			f();
			// ignoredEdges and edgeData are disposed on the layout graph; the channel structures
			// are only dropped by setting them to null.
			layoutGraph.Fjbv(ignoredEdges);
			layoutGraph.Fjbv(edgeData);
			channelNodes = null;
			nodeSides = null;
			channelSides = null;
			channelNeighbours = null;
			borderChannels = null;
			channels = null;
			nodeChannels = null;
		}

		/// <summary>
		/// Stores the scope as its numeric value, which ApplyLayout compares with 1 and 4.
		/// </summary>
		public virtual void a(zaldaNia.Layout.Router.Scope scope)
		{
			tAdH = (sbyte)scope;
		}

		/// <summary>
		/// For each edge, a source or target Jlly that is not null and whose VjIt() is true makes
		/// info.b run with true for that end. When graph.tja0(edge) is empty and exactly one end
		/// was set this way, info.c runs with true for the other end; with both ends or neither,
		/// nothing more happens.
		/// </summary>
		private void ApplyPortConstraints()
		{
			fqJR edges = graph.Cjbp();
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				TAMn info = (TAMn)edgeData.Get(edge);
				Jlly sourceConstraint = Jlly.zllz(graph, edge);
				Jlly targetConstraint = Jlly.QlhH(graph, edge);
				if (sourceConstraint != null && sourceConstraint.VjIt())
				{
					info.b(true, true);
				}
				if (targetConstraint != null && targetConstraint.VjIt())
				{
					info.b(false, true);
				}
				if (graph.tja0(edge).Count == 0)
				{
					if (info.b(true) && !info.b(false))
					{
						info.c(false, true);
					}
					else if (!info.b(true) && info.b(false))
					{
						info.c(true, true);
					}
				}
				edges.fj57();
			}
		}

		/// <summary>
		/// One node is made per channel whose u() and v() differ; channels with equal u() and v()
		/// get none, so channelNodes returns null for them. Border channels are mapped first, so
		/// inner channels can link to them. Two inner channels that list each other are linked
		/// once, when the later one is visited, because the earlier one finds its neighbour not yet
		/// mapped.
		/// </summary>
		private void BuildChannelGraph()
		{
			zaldaNia.Algorithms.Graph channelGraph = new zaldaNia.Algorithms.Graph();
			if (nodeChannels != null)
			{
				channelGraph.Djb6(nodeChannels);
			}
			nodeChannels = channelGraph.IjbT();
			channelNodes = new rAgZ();
			WVYw borderCursor = borderChannels.Cursor();
			while (borderCursor.vj5N())
			{
				aAgi channel = (aAgi)borderCursor.sj55;
				if (channel.u() != channel.v())
				{
					rAp6 channelNode = channelGraph.tjbA();
					channelNodes.a(channel, channelNode);
					nodeChannels.Set(channelNode, channel);
				}
				borderCursor.fj57();
			}
			WVYw channelCursor = channels.Cursor();
			while (channelCursor.vj5N())
			{
				aAgi channel = (aAgi)channelCursor.sj55;
				if (channel.u() != channel.v())
				{
					rAp6 channelNode = channelGraph.tjbA();
					channelNodes.a(channel, channelNode);
					nodeChannels.Set(channelNode, channel);
					// The box takes eAgM as a corner and the difference to OAgN as its extent; two
					// channels are linked only when vjxN holds for both boxes.
					DqDb bounds = new DqDb(channel.eAgM.rhp3, channel.eAgM.LhpO, channel.OAgN.rhp3 - channel.eAgM.rhp3, channel.OAgN.LhpO - channel.eAgM.LhpO);
					WVYw neighbourCursor = ((qqOh)channelNeighbours.Get(channel)).Cursor();
					while (neighbourCursor.vj5N())
					{
						aAgi neighbour = (aAgi)neighbourCursor.sj55;
						if (neighbour.u() != neighbour.v())
						{
							DqDb neighbourBounds = new DqDb(neighbour.eAgM.rhp3, neighbour.eAgM.LhpO, neighbour.OAgN.rhp3 - neighbour.eAgM.rhp3, neighbour.OAgN.LhpO - neighbour.eAgM.LhpO);
							if ((rAp6)channelNodes.Get(neighbour) != null && bounds.vjxN(neighbourBounds))
							{
								channelGraph.fjbV(channelNode, (rAp6)channelNodes.Get(neighbour));
							}
						}
						neighbourCursor.fj57();
					}
				}
				channelCursor.fj57();
			}
		}

		/// <summary>
		/// In grid mode the builder gets 5*xAc4 (for xAc4 = 4 that is 20.0) and 0.5, otherwise
		/// sAcz; the results are read only after TjNO has run.
		/// </summary>
		private void ComputeChannels()
		{
			tAdM channelBuilder = new tAdM(graph, new Phhn());
			if (wAcy)
			{
				channelBuilder.a((double)(5 * xAc4));
				channelBuilder.b(0.5);
			}
			else
			{
				channelBuilder.b(sAcz);
			}
			channelBuilder.b(true);
			channelBuilder.a((sbyte)8);
			channelBuilder.TjNO();
			channels = channelBuilder.z();
			borderChannels = channelBuilder.aa();
			channelSides = channelBuilder.ab();
			nodeSides = channelBuilder.ac();
			channelNeighbours = channelBuilder.ad();
		}

		/// <summary>
		/// Assigns the segments of every edge that is not ignored to channels.
		/// </summary>
		internal virtual void d()
		{
			fqJR edges = graph.Cjbp();
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				if (!ignoredEdges.GetBool(edge))
				{
					AssignChannels(edge);
				}
				edges.fj57();
			}
		}

		/// <summary>
		/// The first segment is bound among the channels on the source node's side, and each later
		/// segment among the channel-graph neighbours of the channel before it. A failure marks the
		/// edge in ignoredEdges and returns at once; segments bound so far stay in segmentChannels
		/// and info, but every arranging step skips the edge.
		/// </summary>
		private void AssignChannels(zaldaNia.Algorithms.Edge edge)
		{
			fhpl start, end;
			OA5E channel, nextChannel;
			rAp6 source = edge.Source;
			TAMn info = (TAMn)edgeData.Get(edge);
			if (info == null)
			{
				info = new TAMn(edge);
				edgeData.Set(edge, info);
			}
			ohmq segments = graph.hja6(edge).ShpT();
			AA4F segment = segments.xYv3;
			start = segment.mjxT;
			end = segment.djx6;
			// When QjaU(source).SjbO accepts both ends of the first segment, the edge is not bound
			// to any channel.
			if (graph.QjaU(source).SjbO(start) && graph.QjaU(source).SjbO(end))
			{
				ignoredEdges.SetBool(edge, true);
				return;
			}
			channel = FindStartChannel(edge, start, end, source);
			if (channel == null)
			{
				ignoredEdges.SetBool(edge, true);
				return;
			}
			if (channel.y())
			{
				channel.a(edge, start.rhp3, start.LhpO, end.LhpO);
			}
			else
			{
				channel.a(edge, start.LhpO, start.rhp3, end.rhp3);
			}
			segmentChannels.a(segment, channel);
			info.a(segment);
			segments.fj57();
			while (segments.vj5N())
			{
				AA4F nextSegment = segments.xYv3;
				start = nextSegment.mjxT;
				end = nextSegment.djx6;
				nextChannel = FindNextChannel(edge, start, end, channel);
				if (nextChannel == null)
				{
					ignoredEdges.SetBool(edge, true);
					return;
				}
				if (nextChannel.y())
				{
					nextChannel.a(edge, start.rhp3, start.LhpO, end.LhpO);
				}
				else
				{
					nextChannel.a(edge, start.LhpO, start.rhp3, end.rhp3);
				}
				segmentChannels.a(nextSegment, nextChannel);
				info.a(nextSegment);
				channel = nextChannel;
				segments.fj57();
			}
		}

		/// <summary>
		/// GetSide gives an index 0 to 3, and sides turns it into the code 1, 2, 8 or 4 that picks
		/// the node's channel list; indexes 0 and 1 test rhp3, 2 and 3 test LhpO. The first
		/// candidate whose half-open range [u(), v()) holds the position wins, so with u() = 10 and
		/// v() = 20, position 20 is not taken. A diagonal first segment (-9) or no match yields
		/// null.
		/// </summary>
		private OA5E FindStartChannel(zaldaNia.Algorithms.Edge edge, fhpl point, fhpl nextPoint, rAp6 node)
		{
			sbyte[] sides = new sbyte[] { 1, 2, 8, 4 };
			OA5E result = null;
			vANU nodeState = (vANU)nodeSides.Get(node);
			int side = GetSide(node, point, nextPoint);
			if (side == -9)
			{
				return null;
			}
			qqOh candidates = null;
			double position = 0d;
			switch (sides[side])
			{
				case 1:
					candidates = nodeState.dANF;
					position = point.rhp3;
					break;
				case 2:
					candidates = nodeState.uAN0;
					position = point.rhp3;
					break;
				case 4:
					candidates = nodeState.AANE;
					position = point.LhpO;
					break;
				case 8:
					candidates = nodeState.XANv;
					position = point.LhpO;
					break;
			}
			bool found = false;
			WVYw cursor = candidates.Cursor();
			while (cursor.vj5N() && !found)
			{
				OA5E candidate = (OA5E)cursor.sj55;
				if (position >= candidate.u() && position < candidate.v())
				{
					found = true;
					result = candidate;
				}
				cursor.fj57();
			}
			return result;
		}

		/// <summary>
		/// Looks only among channels next to the previous one in the channel graph, with the same
		/// half-open range test; the tested coordinate is LhpO for a y() channel and rhp3
		/// otherwise.
		/// </summary>
		private OA5E FindNextChannel(zaldaNia.Algorithms.Edge edge, fhpl point, fhpl nextPoint, OA5E previousChannel)
		{
			OA5E result = null;
			rAp6 channelNode = (rAp6)channelNodes.Get(previousChannel);
			double position = previousChannel.y() ? point.LhpO : point.rhp3;
			bool found = false;
			fqJR neighbourEdges = channelNode.QApv();
			while (neighbourEdges.vj5N() && !found)
			{
				OA5E candidate = (OA5E)nodeChannels.Get(neighbourEdges.SjnK.jAye(channelNode));
				if (position >= candidate.u() && position < candidate.v())
				{
					found = true;
					result = candidate;
				}
				neighbourEdges.fj57();
			}
			return result;
		}

		/// <summary>
		/// Same rule as LAdh.GetSide. Points agreeing in rhp3 within 0.01 give side 0 or 1, by
		/// comparing the second point's LhpO with the centre rjaO + Cjap/2. Agreement in LhpO gives
		/// 2 or 3, using nja3 + rjam/2, and anything else gives -9. Example: rjaO = 0 and Cjap = 40
		/// give centre 20, and a second point with LhpO 20 gives side 0.
		/// </summary>
		private int GetSide(rAp6 node, fhpl point, fhpl nextPoint)
		{
			int side;
			if (Math.Abs(point.rhp3 - nextPoint.rhp3) < 0.01)
			{
				double center = graph.rjaO(node) + graph.Cjap(node) / 2d;
				side = nextPoint.LhpO <= center ? 0 : 1;
			}
			else if (Math.Abs(point.LhpO - nextPoint.LhpO) < 0.01)
			{
				double center = graph.nja3(node) + graph.rjam(node) / 2d;
				side = nextPoint.rhp3 <= center ? 2 : 3;
			}
			else
			{
				side = -9;
			}
			return side;
		}

		/// <summary>
		/// Arranges the edges at all nodes, the nodes with the most edges on one side first.
		/// </summary>
		internal virtual void e()
		{
			// Each node gets an LAdh and is keyed by the negated edge count of its first side, so
			// a count of 5 gives key -5 and a count of 2 gives -2; nodes with no edges on that
			// side are not queued.
			rAp6 node;
			WqaV queue = new WqaV(graph);
			sideOrders = graph.IjbT();
			int count;
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				node = nodes.qjnJ;
				LAdh sideOrder = new LAdh(this, node, null);
				sideOrders.Set(node, sideOrder);
				count = sideOrder.e().Count;
				if (count > 0)
				{
					queue.BjnI(node, -count);
				}
				nodes.fj57();
			}
			ProcessQueue(queue);
			// The second pass restarts each node's side sequence after ResetDirections, reusing
			// the same LAdh objects and the segments moved in the first pass.
			if (eAcZ)
			{
				nodes = graph.Vjbm();
				while (nodes.vj5N())
				{
					node = nodes.qjnJ;
					ResetDirections((vANU)nodeSides.Get(node));
					LAdh sideOrder = (LAdh)sideOrders.Get(node);
					sideOrder.c();
					count = sideOrder.e().Count;
					if (count > 0)
					{
						queue.BjnI(node, -count);
					}
					nodes.fj57();
				}
				ProcessQueue(queue);
			}
			// sideOrders and the queue are rebuilt on every call, so both are disposed here.
			graph.Djb6(sideOrders);
			queue.fjny();
		}

		/// <summary>
		/// Each step handles one side: the node from du() has its current side arranged, then rjb3
		/// is called on the order graph before the next side is built. A node with a next side
		/// holding edges is re-keyed by that side's negated count; otherwise ojnw is called.
		/// Because LAdh orders sides by falling count, an empty next side means every later side is
		/// empty too.
		/// </summary>
		private void ProcessQueue(WqaV queue)
		{
			while (!queue.dr())
			{
				rAp6 node = queue.du();
				LAdh sideOrder = (LAdh)sideOrders.Get(node);
				ArrangeEdges(node, sideOrder.e());
				orderGraph.rjb3();
				if (sideOrder.d())
				{
					int count = sideOrder.e().Count;
					if (count > 0)
					{
						queue.b(node, -count);
					}
					else
					{
						queue.ojnw();
					}
				}
				else
				{
					queue.ojnw();
				}
			}
		}

		/// <summary>
		/// Passes to d() on every channel at the node the same flag that ArrangeEdges uses as
		/// forward for that side: false for dANF and XANv, true for uAN0 and AANE.
		/// </summary>
		private void ResetDirections(vANU nodeState)
		{
			WVYw cursor = nodeState.dANF.Cursor();
			while (cursor.vj5N())
			{
				((OA5E)cursor.sj55).d(false);
				cursor.fj57();
			}
			cursor = nodeState.uAN0.Cursor();
			while (cursor.vj5N())
			{
				((OA5E)cursor.sj55).d(true);
				cursor.fj57();
			}
			cursor = nodeState.XANv.Cursor();
			while (cursor.vj5N())
			{
				((OA5E)cursor.sj55).d(false);
				cursor.fj57();
			}
			cursor = nodeState.AANE.Cursor();
			while (cursor.vj5N())
			{
				((OA5E)cursor.sj55).d(true);
				cursor.fj57();
			}
		}

		/// <summary>
		/// Splits self-loops with many bends at an additional node.
		/// </summary>
		internal virtual void a(LqyC layoutGraph)
		{
			// Only self-loops whose point list has at least five entries are split. firstPoints
			// receives the two values returned by WqO9, then the HqOL of what remains, and the new
			// 1-by-1 node is placed at that same HqOL point. The new edge copies whether b(true)
			// and b(false) held for the loop, and the loop is re-attached from the split node to
			// its own target.
			iAdq = new oqwb();
			rAdl = new Lqf3();
			fqJR edges = layoutGraph.Cjbp();
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				if (edge.gAy7())
				{
					qqOh points = layoutGraph.njav(edge);
					if (points.Count >= 5)
					{
						qqOh firstPoints = new qqOh();
						firstPoints.Add(points.WqO9());
						firstPoints.Add(points.WqO9());
						firstPoints.Add(points.HqOL);
						rAp6 splitNode = layoutGraph.tjbA();
						layoutGraph.Mjem(splitNode, 1d, 1d);
						layoutGraph.djKu(splitNode, (fhpl)points.HqOL);
						zaldaNia.Algorithms.Edge firstEdge = layoutGraph.fjbV(edge.Source, splitNode);
						TAMn firstInfo = new TAMn(firstEdge);
						if (((TAMn)edgeData.Get(edge)).b(true))
						{
							firstInfo.b(true, true);
						}
						if (((TAMn)edgeData.Get(edge)).b(false))
						{
							firstInfo.b(false, true);
						}
						edgeData.Set(firstEdge, firstInfo);
						layoutGraph.HjaB(firstEdge, firstPoints);
						layoutGraph.xjbG(edge, splitNode, edge.Target);
						layoutGraph.HjaB(edge, points);
						// The list gets the node only when mqf8.a returns true for the set, so f()
						// visits each split node once.
						if (mqf8.a<object>((ICollection<object>)iAdq, (object)splitNode))
						{
							rAdl.Add((object)splitNode);
						}
					}
				}
				edges.fj57();
			}
		}

		/// <summary>
		/// Joins the self-loops that were split before.
		/// </summary>
		internal virtual void f()
		{
			// For each split node, NqOT is applied once to the CApn edge's points, and sqOo then
			// adds the GApt edge's points to them. The CApn edge goes to kjbl, the GApt edge is
			// re-attached from the CApn edge's source to its own target, and the split node goes
			// to ejbq. This runs after arranging, so end points moved on either half end up in the
			// joined path.
			IIterator splitNodes = mqf8.c<object>(rAdl);
			while (splitNodes.HasNext())
			{
				rAp6 splitNode = (rAp6)splitNodes.Next();
				zaldaNia.Algorithms.Edge firstEdge = splitNode.GApt;
				zaldaNia.Algorithms.Edge secondEdge = splitNode.CApn;
				qqOh firstPoints = graph.njav(firstEdge);
				qqOh secondPoints = graph.njav(secondEdge);
				secondPoints.NqOT();
				secondPoints.sqOo(firstPoints);
				graph.kjbl(secondEdge);
				graph.xjbG(firstEdge, secondEdge.Source, firstEdge.Target);
				graph.ejbq(splitNode);
				graph.HjaB(firstEdge, secondPoints);
			}
			iAdq = null;
			rAdl = null;
		}

		/// <summary>
		/// Arranges the edges at the nodes marked by the data provider of <see cref="jAdA"/>.
		/// </summary>
		internal virtual void g()
		{
			// Same two passes as e(), but only for nodes for which the jAdA provider returns true;
			// their LAdh still holds every edge of each side.
			rAp6 node;
			WqaV queue = new WqaV(graph);
			sideOrders = graph.IjbT();
			int count;
			IDataProvider scopeProvider = graph.ijb7(jAdA);
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				node = nodes.qjnJ;
				if (scopeProvider.GetBool(node))
				{
					LAdh sideOrder = new LAdh(this, node, null);
					sideOrders.Set(node, sideOrder);
					count = sideOrder.e().Count;
					if (count > 0)
					{
						queue.BjnI(node, -count);
					}
				}
				nodes.fj57();
			}
			ProcessQueue(queue);
			if (eAcZ)
			{
				nodes = graph.Vjbm();
				while (nodes.vj5N())
				{
					node = nodes.qjnJ;
					if (scopeProvider.GetBool(node))
					{
						ResetDirections((vANU)nodeSides.Get(node));
						LAdh sideOrder = (LAdh)sideOrders.Get(node);
						sideOrder.c();
						count = sideOrder.e().Count;
						if (count > 0)
						{
							queue.BjnI(node, -count);
						}
					}
					nodes.fj57();
				}
				ProcessQueue(queue);
			}
			graph.Djb6(sideOrders);
			queue.fjny();
		}

		/// <summary>
		/// Arranges the edges at the nodes of the edges marked by the data provider of <see cref="QAdV"/>.
		/// </summary>
		internal virtual void h()
		{
			// Each node with at least one non-ignored edge for which the QAdV provider returns
			// true is collected once, in node order. Its LAdh keeps only sides that hold such an
			// edge, so the other sides have no edges and are not arranged.
			Cqsf scopeNodes = new Cqsf();
			IDataProvider scopeProvider = graph.ijb7(QAdV);
			NqCc marked = graph.IjbT();
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				fqJR edges = node.QApv();
				while (edges.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					if (!ignoredEdges.GetBool(edge) && scopeProvider.GetBool(edge) && !marked.GetBool(node))
					{
						scopeNodes.Add(node);
						marked.SetBool(node, true);
						break;
					}
					edges.fj57();
				}
				nodes.fj57();
			}
			graph.Djb6(marked);
			WqaV queue = new WqaV(graph);
			sideOrders = graph.IjbT();
			int count;
			gqJh scopeCursor = scopeNodes.iqsw();
			while (scopeCursor.vj5N())
			{
				rAp6 node = scopeCursor.qjnJ;
				LAdh sideOrder = new LAdh(this, node, scopeProvider);
				sideOrders.Set(node, sideOrder);
				count = sideOrder.e().Count;
				if (count > 0)
				{
					queue.BjnI(node, -count);
				}
				scopeCursor.fj57();
			}
			ProcessQueue(queue);
			if (eAcZ)
			{
				scopeCursor = scopeNodes.iqsw();
				while (scopeCursor.vj5N())
				{
					rAp6 node = scopeCursor.qjnJ;
					ResetDirections((vANU)nodeSides.Get(node));
					LAdh sideOrder = (LAdh)sideOrders.Get(node);
					sideOrder.c();
					count = sideOrder.e().Count;
					if (count > 0)
					{
						queue.BjnI(node, -count);
					}
					scopeCursor.fj57();
				}
				ProcessQueue(queue);
			}
			graph.Djb6(sideOrders);
			queue.fjny();
		}

		/// <summary>
		/// Solves one side of one node. The side's edges are sorted with dANS and its channels with
		/// BAgS, and PrepareChannels computes each channel's lanes. The order graph then gets one
		/// node per lane, one per edge still free at this end, and a link wherever an edge node may
		/// take a lane. AssignLanes picks the lanes and moves the end segments; sides with fewer
		/// than two edges stay as they are.
		/// </summary>
		private void ArrangeEdges(rAp6 node, Phhn edges)
		{
			if (edges.Count < 2)
			{
				return;
			}
			dANS edgeComparer = new dANS(graph, node);
			edges.iqOg(edgeComparer);
			LAdh sideOrder = (LAdh)sideOrders.Get(node);
			sbyte[] sides = new sbyte[] { 1, 2, 8, 4 };
			vANU nodeState = (vANU)nodeSides.Get(node);
			qqOh sideChannels = null;
			bool forward = false;
			// sides must map indexes to codes exactly as LAdh.a(sbyte) does, so that the edges and
			// channels belong to the same side; forward is true for the uAN0 and AANE sides.
			switch (sides[sideOrder.f()])
			{
				case 1:
					sideChannels = nodeState.dANF;
					forward = false;
					break;
				case 2:
					sideChannels = nodeState.uAN0;
					forward = true;
					break;
				case 4:
					sideChannels = nodeState.AANE;
					forward = true;
					break;
				case 8:
					sideChannels = nodeState.XANv;
					forward = false;
					break;
			}
			BAgS channelComparer = new BAgS(graph.Oja1(node));
			sideChannels.iqOg(channelComparer);
			PrepareChannels(sideChannels, forward);
			// Lane nodes across all channels of the side are chained through aAd3.b(object) in
			// channel order, so gAdv can walk from a lane to every later one.
			aAd3 previous = null;
			WVYw channelCursor = sideChannels.Cursor();
			while (channelCursor.vj5N())
			{
				OA5E channel = (OA5E)channelCursor.sj55;
				qqOh channelLanes = channel.b(forward);
				if (channelLanes != null)
				{
					WVYw laneCursor = channelLanes.Cursor();
					while (laneCursor.vj5N())
					{
						OA5E.eA55 lane = (OA5E.eA55)laneCursor.sj55;
						rAp6 laneNode = orderGraph.tjbA();
						lane.MA5X = laneNode;
						if (previous != null)
						{
							previous.b((object)laneNode);
						}
						aAd3 laneData = new aAd3();
						laneData.SAdO = true;
						laneData.a((object)new MAdT(channel, lane.lA5o));
						laneData.a(lane.aA5W);
						nodeData.Set(laneNode, laneData);
						previous = laneData;
						laneCursor.fj57();
					}
				}
				channelCursor.fj57();
			}
			// Edge nodes form a separate chain, so previous starts over here.
			previous = null;
			fqJR edgeCursor = edges.thhs();
			while (edgeCursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
				bool atSource = (object)edge.Source == (object)node;
				TAMn info = (TAMn)edgeData.Get(edge);
				// An edge end is skipped when info.b or info.d holds for this end, when info.d()
				// holds, or when the edge is ignored.
				if (!info.b(atSource) && !info.d(atSource) && !info.d() && !ignoredEdges.GetBool(edge))
				{
					rAp6 edgeNode = orderGraph.tjbA();
					info.a(edgeNode);
					if (previous != null)
					{
						previous.b((object)edgeNode);
					}
					aAd3 edgeNodeData = new aAd3();
					previous = edgeNodeData;
					edgeNodeData.SAdO = false;
					edgeNodeData.a((object)edge);
					nodeData.Set(edgeNode, edgeNodeData);
					WVYw segmentCursor = info.c();
					if (atSource)
					{
						segmentCursor.nj5c();
					}
					else
					{
						segmentCursor.wj5d();
					}
					AA4F segment = (AA4F)segmentCursor.sj55;
					OA5E channel = (OA5E)segmentChannels.Get(segment);
					// With more than one segment, AAdF is the end segment's stretch measured from
					// the channel bound on the forward side: with w() = 100, segment ends at 40
					// and 130 and forward true, min becomes 100 and AAdF = 130 - 100 = 30. A
					// single-segment edge takes channel.r() instead.
					double bound = forward ? channel.w() : channel.x();
					double min, max, position;
					if (channel.y())
					{
						min = Math.Min(segment.mjxT.LhpO, segment.djx6.LhpO);
						max = Math.Max(segment.mjxT.LhpO, segment.djx6.LhpO);
						position = segment.mjxT.rhp3;
					}
					else
					{
						min = Math.Min(segment.mjxT.rhp3, segment.djx6.rhp3);
						max = Math.Max(segment.mjxT.rhp3, segment.djx6.rhp3);
						position = segment.mjxT.LhpO;
					}
					if (forward)
					{
						min = bound;
					}
					else
					{
						max = bound;
					}
					if (segmentCursor.lj5o == 1)
					{
						edgeNodeData.AAdF = channel.r();
					}
					else
					{
						edgeNodeData.AAdF = max - min;
					}
					ConnectLaneNodes(edgeNode, channel, edgeNodeData.AAdF, forward, position);
				}
				edgeCursor.fj57();
			}
			// Each edge node is also joined to the lanes of the channels from FindAlignedChannels
			// (for a two-point path) or FindConnectedChannels, as ConnectBlockingLanes allows.
			gqJh orderNodes = orderGraph.Vjbm();
			while (orderNodes.vj5N())
			{
				rAp6 orderNode = orderNodes.qjnJ;
				aAd3 orderData = (aAd3)nodeData.Get(orderNode);
				if (!orderData.SAdO)
				{
					zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)orderData.a();
					qqOh blockingChannels;
					if (graph.njav(edge).Count == 2)
					{
						blockingChannels = FindAlignedChannels(node, edge, sideChannels);
					}
					else
					{
						blockingChannels = FindConnectedChannels(node, edge, sideChannels);
					}
					WVYw blockingCursor = blockingChannels.Cursor();
					while (blockingCursor.vj5N())
					{
						OA5E blockingChannel = (OA5E)blockingCursor.sj55;
						ConnectBlockingLanes(orderNode, blockingChannel, orderData.AAdF, forward);
						blockingCursor.fj57();
					}
				}
				orderNodes.fj57();
			}
			// AssignLanes runs only when fAm4() of the order graph is false.
			if (!orderGraph.fAm4())
			{
				AssignLanes(node, forward);
			}
		}

		/// <summary>
		/// Picks a lane for each edge node in four passes. First, every edge node's AAdF is counted
		/// into lanes, and each lane node adds itself through c. Next, a lane node whose neighbour
		/// edge node has EApx() of 1 is bound to it at once. Then each remaining edge node takes an
		/// order neighbour that CanOccupy and gAdv accept, and single-choice chains are bound.
		/// Last, each bound lane moves its edge's end segment to the lane position.
		/// </summary>
		private void AssignLanes(rAp6 node, bool forward)
		{
			rAp6 current;
			aAd3 currentData = null;
			lanes = new qqOh();
			gqJh nodes = orderGraph.Vjbm();
			// When the first node from Vjbm is an edge node, the method returns and nothing is
			// moved.
			aAd3 firstData = (aAd3)nodeData.Get(nodes.qjnJ);
			if (!firstData.SAdO)
			{
				return;
			}
			double firstPosition = ((MAdT)firstData.a()).KAd6;
			// ArrangeEdges creates lane nodes before edge nodes; this loop skips the leading lane
			// nodes so the next loop counts only the nodes after them.
			while (nodes.vj5N() && ((aAd3)nodeData.Get(nodes.sj55)).SAdO)
			{
				nodes.fj57();
			}
			while (nodes.vj5N())
			{
				current = nodes.qjnJ;
				currentData = (aAd3)nodeData.Get(current);
				// b keeps lanes sorted by AAdF and counts in kAdi how many edge nodes have each
				// value: edge values 20, 40 and 20 give entries (20, kAdi 2) and (40, kAdi 1).
				b(lanes, currentData.g());
				nodes.fj57();
			}
			nodes.nj5c();
			while (nodes.vj5N())
			{
				current = nodes.qjnJ;
				currentData = (aAd3)nodeData.Get(current);
				if (!currentData.SAdO)
				{
					break;
				}
				// c adds this lane to AAdb of every entry whose value is at most the lane's AAdF:
				// a lane of 30 raises the 20 entry but not the 40 entry.
				c(lanes, currentData.g());
				bool removed = false;
				fqJR edges = current.QApv();
				while (edges.vj5N() && !removed)
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					rAp6 opposite = edge.jAye(current);
					if (opposite.EApx() == 1)
					{
						aAd3 oppositeData = (aAd3)nodeData.Get(opposite);
						// ReleaseLanes undoes the lane's AAdb count and takes one off kAdi of the
						// entry with the edge's value, removing the entry once kAdi reaches 0.
						ReleaseLanes(lanes, currentData.g(), oppositeData.g());
						fixedEdges.SetBool(edge, true);
						finishedNodes.SetBool(opposite, true);
						removed = true;
					}
					edges.fj57();
				}
				if (removed)
				{
					fqJR remaining = current.QApv();
					while (remaining.vj5N())
					{
						zaldaNia.Algorithms.Edge edge = remaining.SjnK;
						if (!fixedEdges.GetBool(edge))
						{
							orderGraph.kjbl(edge);
						}
						remaining.fj57();
					}
					finishedNodes.SetBool(current, true);
				}
				nodes.fj57();
			}
			// maxPosition starts at the first lane's KAd6 and grows with each lane used; once a
			// candidate exists, the scan for an edge node stops at the first sorted neighbour
			// whose KAd6 is at least maxPosition.
			double maxPosition = firstPosition;
			Cqsf chainNodes = new Cqsf();
			while (nodes.vj5N())
			{
				current = nodes.qjnJ;
				currentData = (aAd3)nodeData.Get(current);
				if (finishedNodes.GetBool(current))
				{
					rAp6 neighbour = current.QApv().SjnK.jAye(current);
					aAd3 neighbourData = (aAd3)nodeData.Get(neighbour);
					maxPosition = Math.Max(maxPosition, ((MAdT)neighbourData.a()).KAd6);
				}
				else
				{
					Phhn candidates = new Phhn();
					zA56 comparer = new zA56(current, nodeData);
					Phhn sortedEdges = new Phhn(current.QApv());
					sortedEdges.iqOg(comparer);
					bool placed = false;
					bool done = false;
					// laneCheck first collects the AAdF of the unfinished edge nodes after the
					// current one; its b then adds the lanes after the chosen lane and tests
					// whether those lanes can still serve those edges.
					gAdv laneCheck = new gAdv(this);
					laneCheck.a(current);
					fqJR edgeCursor = sortedEdges.thhs();
					while (edgeCursor.vj5N() && !done)
					{
						zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
						rAp6 neighbour = edge.jAye(current);
						aAd3 neighbourData = (aAd3)nodeData.Get(neighbour);
						double neighbourPosition = ((MAdT)neighbourData.a()).KAd6;
						if (!finishedNodes.GetBool(current) && CanOccupy(lanes, neighbourData.g(), currentData.g()))
						{
							candidates.Add(edge);
						}
						done = neighbourPosition >= maxPosition && !candidates.kqOp();
						edgeCursor.fj57();
					}
					zaldaNia.Algorithms.Edge selected = null;
					rAp6 selectedNeighbour = null;
					aAd3 selectedData = null;
					// Candidates are tried in the order they were added. When none passes
					// laneCheck, the last one taken is still used; only an empty list makes the
					// method return, leaving later edge nodes unbound and no segment moved.
					while (!candidates.kqOp() && !placed)
					{
						selected = (zaldaNia.Algorithms.Edge)candidates.NqOT();
						selectedNeighbour = selected.jAye(current);
						placed = laneCheck.b(selectedNeighbour);
						selectedData = (aAd3)nodeData.Get(selectedNeighbour);
						maxPosition = Math.Max(maxPosition, ((MAdT)selectedData.a()).KAd6);
					}
					if (selected == null)
					{
						return;
					}
					ReleaseLanes(lanes, selectedData.g(), currentData.g());
					fixedEdges.SetBool(selected, true);
					finishedNodes.SetBool(current, true);
					finishedNodes.SetBool(selectedNeighbour, true);
					// The chosen lane's other order edges go to kjbl, and an unfinished edge node
					// left with EApx() of 1 is handed to RemoveChains, which binds it and follows
					// the chain further.
					fqJR neighbourEdges = selectedNeighbour.QApv();
					while (neighbourEdges.vj5N())
					{
						zaldaNia.Algorithms.Edge other = neighbourEdges.SjnK;
						if ((object)other != (object)selected)
						{
							rAp6 chainNode = other.jAye(selectedNeighbour);
							orderGraph.kjbl(other);
							if (!finishedNodes.GetBool(chainNode) && chainNode.EApx() == 1)
							{
								chainNodes.Add(chainNode);
								RemoveChains(chainNodes);
							}
						}
						neighbourEdges.fj57();
					}
				}
				nodes.fj57();
			}
			// For each lane node with a fixed order edge, the routed edge's end segment at this
			// node is moved onto the lane. A lane in another channel than the segment updates both
			// channels with the crossing, and the segment moves to the lane's channel. A lane in
			// the same channel at another fA5c only updates the crossing position, and the segment
			// keeps its channel.
			nodes.nj5c();
			while (nodes.vj5N())
			{
				current = nodes.qjnJ;
				currentData = (aAd3)nodeData.Get(current);
				if (currentData.SAdO)
				{
					OA5E laneChannel = ((MAdT)currentData.a()).lAd0;
					double lanePosition = ((MAdT)currentData.a()).KAd6;
					zaldaNia.Algorithms.Edge fixedEdge = null;
					bool found = false;
					fqJR edgeCursor = current.QApv();
					while (edgeCursor.vj5N() && !found)
					{
						zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
						if (fixedEdges.GetBool(edge))
						{
							fixedEdge = edge;
							found = true;
						}
						edgeCursor.fj57();
					}
					if (found)
					{
						rAp6 edgeNode = fixedEdge.jAye(current);
						aAd3 edgeNodeData = (aAd3)nodeData.Get(edgeNode);
						zaldaNia.Algorithms.Edge routedEdge = (zaldaNia.Algorithms.Edge)edgeNodeData.a();
						TAMn info = (TAMn)edgeData.Get(routedEdge);
						WVYw segmentCursor = info.c();
						// atSource compares the side's node with the routed edge's source to find
						// which end segment belongs to this side.
						bool atSource = (object)node == (object)routedEdge.Source;
						if (atSource)
						{
							segmentCursor.nj5c();
						}
						else
						{
							segmentCursor.wj5d();
						}
						OA5E segmentChannel = (OA5E)segmentChannels.Get(segmentCursor.sj55);
						OA5E.aA57 crossing = segmentChannel.a(routedEdge, forward);
						if ((object)laneChannel != (object)segmentChannel && crossing != null)
						{
							segmentChannel.a(crossing);
							laneChannel.a(routedEdge, lanePosition, crossing.rA5d, crossing.yA5x);
							MoveEndSegment(routedEdge, atSource, lanePosition, laneChannel);
						}
						else if (crossing != null && lanePosition != crossing.fA5c)
						{
							laneChannel.a(crossing, lanePosition);
							MoveEndSegment(routedEdge, atSource, lanePosition, null);
						}
						// With more than one segment, moving the end point also changed its
						// neighbour segment. The segments are re-read from the path through
						// RebindSegments, and that neighbour's crossing is updated with its new
						// end points; a single-segment edge only gets info.f(true).
						if (segmentCursor.lj5o == 1)
						{
							info.f(true);
						}
						else
						{
							RebindSegments(routedEdge);
							segmentCursor = info.c();
							if (atSource)
							{
								segmentCursor.nj5c();
								segmentCursor.fj57();
							}
							else
							{
								segmentCursor.wj5d();
								segmentCursor.pj5k();
							}
							AA4F nextSegment = (AA4F)segmentCursor.sj55;
							OA5E nextChannel = (OA5E)segmentChannels.Get(nextSegment);
							OA5E.aA57 nextCrossing = nextChannel.a(routedEdge);
							nextChannel.a(nextCrossing, nextSegment.mjxT, nextSegment.djx6);
						}
					}
				}
				nodes.fj57();
			}
		}

		/// <summary>
		/// Pairs the stored segments with the segments of the current path in order and moves each
		/// channel binding from the old segment object to the new one; the walk is driven by the
		/// stored list.
		/// </summary>
		private void RebindSegments(zaldaNia.Algorithms.Edge edge)
		{
			TAMn info = (TAMn)edgeData.Get(edge);
			ohmq pathSegments = graph.hja6(edge).ShpT();
			WVYw oldSegments = info.c();
			qqOh newSegments = new qqOh();
			while (oldSegments.vj5N())
			{
				AA4F oldSegment = (AA4F)oldSegments.sj55;
				AA4F newSegment = (AA4F)pathSegments.sj55;
				OA5E channel = (OA5E)segmentChannels.Get(oldSegment);
				segmentChannels.a(oldSegment, null);
				segmentChannels.a(newSegment, channel);
				newSegments.Add(newSegment);
				oldSegments.fj57();
				pathSegments.fj57();
			}
			info.a(newSegments);
		}

		/// <summary>
		/// Sets the end point at the chosen end to position and gives the next point (the nearest
		/// bend, or the opposite end point when there are no bends) the same value, so both share
		/// that coordinate. Example: a y() channel at the source end with position 35 gives end
		/// point (35, old LhpO) and first bend (35, bend LhpO). The old segment's binding is
		/// cleared, and the new one goes to newChannel or, when it is null, to the old channel.
		/// </summary>
		private void MoveEndSegment(zaldaNia.Algorithms.Edge edge, bool atSource, double position, OA5E newChannel)
		{
			TAMn info = (TAMn)edgeData.Get(edge);
			WVYw segmentCursor = info.c();
			if (atSource)
			{
				segmentCursor.nj5c();
			}
			else
			{
				segmentCursor.wj5d();
			}
			AA4F segment = (AA4F)segmentCursor.sj55;
			OA5E channel = (OA5E)segmentChannels.Get(segment);
			RAY7 path = graph.OjLx(edge);
			fhpl endPoint = null;
			fhpl nextPoint = null;
			if (atSource)
			{
				if (channel.y())
				{
					endPoint = new fhpl(position, graph.ajbS(edge).LhpO);
					graph.Ija7(edge, endPoint);
					if (path.Jjep() > 0)
					{
						nextPoint = new fhpl(position, path.kje9(0).LhpO);
						path.YjeU(0, nextPoint.rhp3, nextPoint.LhpO);
					}
					else
					{
						nextPoint = new fhpl(position, graph.wjaN(edge).LhpO);
						graph.djak(edge, nextPoint);
					}
				}
				else
				{
					endPoint = new fhpl(graph.ajbS(edge).rhp3, position);
					graph.Ija7(edge, endPoint);
					if (path.Jjep() > 0)
					{
						nextPoint = new fhpl(path.kje9(0).rhp3, position);
						path.YjeU(0, nextPoint.rhp3, nextPoint.LhpO);
					}
					else
					{
						nextPoint = new fhpl(graph.wjaN(edge).rhp3, position);
						graph.djak(edge, nextPoint);
					}
				}
			}
			else if (channel.y())
			{
				endPoint = new fhpl(position, graph.wjaN(edge).LhpO);
				graph.djak(edge, endPoint);
				if (path.Jjep() > 0)
				{
					nextPoint = new fhpl(position, path.kje9(path.Jjep() - 1).LhpO);
					path.YjeU(path.Jjep() - 1, nextPoint.rhp3, nextPoint.LhpO);
				}
				else
				{
					nextPoint = new fhpl(position, graph.ajbS(edge).LhpO);
					graph.Ija7(edge, nextPoint);
				}
			}
			else
			{
				endPoint = new fhpl(graph.wjaN(edge).rhp3, position);
				graph.djak(edge, endPoint);
				if (path.Jjep() > 0)
				{
					nextPoint = new fhpl(path.kje9(path.Jjep() - 1).rhp3, position);
					path.YjeU(path.Jjep() - 1, nextPoint.rhp3, nextPoint.LhpO);
				}
				else
				{
					nextPoint = new fhpl(graph.ajbS(edge).rhp3, position);
					graph.Ija7(edge, nextPoint);
				}
			}
			AA4F newSegment = new AA4F(endPoint, nextPoint);
			segmentChannels.a(segment, null);
			segmentChannels.a(newSegment, newChannel != null ? newChannel : channel);
			info.a(atSource, newSegment);
		}

		/// <summary>
		/// For a two-point edge, returns the other side channels whose r() equals this channel's
		/// r() exactly. Their first node on each of the two relevant sides (dANF and uAN0 for a y()
		/// channel, else XANv and AANE) must also match this channel's; an empty side on this
		/// channel gives an empty result.
		/// </summary>
		private qqOh FindAlignedChannels(rAp6 node, zaldaNia.Algorithms.Edge edge, qqOh sideChannels)
		{
			qqOh result = new qqOh();
			WVYw segmentCursor = ((TAMn)edgeData.Get(edge)).c();
			segmentCursor.nj5c();
			aAgi channel = (aAgi)segmentChannels.Get(segmentCursor.sj55);
			double width = channel.r();
			vANU sides = (vANU)channelSides.Get(channel);
			qqOh firstSide = channel.y() ? sides.dANF : sides.XANv;
			qqOh secondSide = channel.y() ? sides.uAN0 : sides.AANE;
			if (firstSide.kqOp())
			{
				return result;
			}
			if (secondSide.kqOp())
			{
				return result;
			}
			rAp6 firstNode = (rAp6)firstSide.HqOL;
			rAp6 secondNode = (rAp6)secondSide.HqOL;
			WVYw cursor = sideChannels.Cursor();
			while (cursor.vj5N())
			{
				aAgi candidate = (aAgi)cursor.sj55;
				if ((object)candidate != (object)channel && candidate.r() == width)
				{
					vANU candidateSides = (vANU)channelSides.Get(candidate);
					rAp6 candidateFirst, candidateSecond;
					if (channel.y())
					{
						candidateFirst = (rAp6)candidateSides.dANF.HqOL;
						candidateSecond = (rAp6)candidateSides.uAN0.HqOL;
					}
					else
					{
						candidateFirst = (rAp6)candidateSides.XANv.HqOL;
						candidateSecond = (rAp6)candidateSides.AANE.HqOL;
					}
					if ((object)firstNode == (object)candidateFirst && (object)secondNode == (object)candidateSecond)
					{
						result.Add(candidate);
					}
				}
				cursor.fj57();
			}
			return result;
		}

		/// <summary>
		/// Returns the side channels, other than the end segment's own channel, that are adjacent
		/// in the channel graph to the channel of the segment next to the end segment; the caller
		/// uses it only for paths without exactly two points.
		/// </summary>
		private qqOh FindConnectedChannels(rAp6 node, zaldaNia.Algorithms.Edge edge, qqOh sideChannels)
		{
			qqOh result = new qqOh();
			WVYw segmentCursor = ((TAMn)edgeData.Get(edge)).c();
			AA4F nextSegment;
			aAgi channel;
			if ((object)node == (object)edge.Source)
			{
				segmentCursor.nj5c();
				channel = (aAgi)segmentChannels.Get(segmentCursor.sj55);
				segmentCursor.fj57();
				nextSegment = (AA4F)segmentCursor.sj55;
			}
			else
			{
				segmentCursor.wj5d();
				channel = (aAgi)segmentChannels.Get(segmentCursor.sj55);
				segmentCursor.pj5k();
				nextSegment = (AA4F)segmentCursor.sj55;
			}
			aAgi nextChannel = (aAgi)segmentChannels.Get(nextSegment);
			rAp6 nextChannelNode = (rAp6)channelNodes.Get(nextChannel);
			WVYw cursor = sideChannels.Cursor();
			while (cursor.vj5N())
			{
				aAgi candidate = (aAgi)cursor.sj55;
				if ((object)candidate != (object)channel)
				{
					gqJh neighbours = ((rAp6)channelNodes.Get(candidate)).HApe();
					while (neighbours.vj5N())
					{
						if ((object)neighbours.qjnJ == (object)nextChannelNode)
						{
							result.Add(candidate);
						}
						neighbours.fj57();
					}
				}
				cursor.fj57();
			}
			return result;
		}

		/// <summary>
		/// For each channel, AddLanes reads channel.a() before CollectCrossings calls e() and b()
		/// on that channel.
		/// </summary>
		private void PrepareChannels(qqOh sideChannels, bool forward)
		{
			if (sideChannels.kqOp())
			{
				return;
			}
			WVYw cursor = sideChannels.Cursor();
			while (cursor.vj5N())
			{
				OA5E channel = (OA5E)cursor.sj55;
				AddLanes(channel, forward);
				CollectCrossings(channel);
				cursor.fj57();
			}
		}

		/// <summary>
		/// Passes to channel.b each crossing of a channel-graph neighbour that overlaps the open
		/// range (u(), v()): with u() = 10 and v() = 20, a crossing from 5 to 10 is left out and
		/// one from 5 to 11 is taken.
		/// </summary>
		private void CollectCrossings(OA5E channel)
		{
			channel.e();
			gqJh neighbours = ((rAp6)channelNodes.Get(channel)).HApe();
			while (neighbours.vj5N())
			{
				OA5E neighbour = (OA5E)nodeChannels.Get(neighbours.qjnJ);
				if (neighbour != null)
				{
					WVYw crossings = neighbour.a();
					if (crossings != null)
					{
						while (crossings.vj5N())
						{
							OA5E.aA57 crossing = (OA5E.aA57)crossings.sj55;
							if (crossing.yA5x > channel.u() && crossing.rA5d < channel.v())
							{
								channel.b(crossing);
							}
							crossings.fj57();
						}
					}
				}
				neighbours.fj57();
			}
		}

		/// <summary>
		/// Builds one channel's lanes for one direction. The first node on the channel's side for
		/// that direction is the node whose edge ends are checked, and without one no lanes are
		/// added. With crossings, lanes go at crossing positions and, when LAcw is set, before the
		/// first and after the last crossing; without crossings, only the LAcw lanes are added.
		/// </summary>
		private void AddLanes(OA5E channel, bool forward)
		{
			vANU sides = (vANU)channelSides.Get(channel);
			qqOh sideNodes;
			if (channel.y())
			{
				sideNodes = forward ? sides.dANF : sides.uAN0;
			}
			else
			{
				sideNodes = forward ? sides.XANv : sides.AANE;
			}
			rAp6 sideNode = null;
			if (!sideNodes.kqOp())
			{
				sideNode = (rAp6)sideNodes.HqOL;
			}
			else
			{
				return;
			}
			WVYw crossings = channel.a();
			if (crossings != null && crossings.lj5o > 0)
			{
				channel.c(true);
				double position = ((OA5E.aA57)crossings.sj55).fA5c;
				OA5E.aA57 crossing;
				double low, high;
				bool blocked, first;
				// Before the first crossing there are grid points from u() to position - 1, or
				// lanes stepping down from position by 2*sAcz. Example: sAcz = 5, u() = 0, no
				// lower b() value above -5 and a first crossing at 40 give start 5, laneCount =
				// floor(35 / 10) = 3, and lanes at 30, 20 and 10.
				if (LAcw)
				{
					if (wAcy)
					{
						qqOh gridLanes = GetGridLanes(channel.u(), position - 1d, channel.y());
						if (gridLanes != null)
						{
							WVYw cursor = gridLanes.Cursor();
							while (cursor.vj5N())
							{
								double lanePosition = gqw7.f((IConvertible)(double?)cursor.sj55);
								channel.a(lanePosition, channel.r(), forward);
								cursor.fj57();
							}
						}
					}
					else
					{
						qqOh lowerChannels = channel.XAgT;
						double limit = channel.u() - sAcz;
						double highest = limit - 1d;
						double start;
						int laneCount;
						WVYw cursor = lowerChannels.Cursor();
						while (cursor.vj5N())
						{
							double end = ((OA5E)cursor.sj55).b();
							if (!double.IsNaN(end))
							{
								highest = Math.Max(limit, end);
							}
							cursor.fj57();
						}
						if (highest > limit)
						{
							start = highest + 2d * sAcz;
						}
						else
						{
							start = channel.u() + sAcz;
						}
						laneCount = gqw7.a(Math.Floor((position - start) / (2d * sAcz)));
						if (laneCount > 0)
						{
							for (int i = 1; i <= laneCount; i++)
							{
								channel.a(position - i * 2 * sAcz, channel.r(), forward);
							}
						}
					}
				}
				// Crossings are grouped by fA5c, and position starts one below the first fA5c so
				// the first crossing opens a group. A group yields a lane at its fA5c, marked
				// EA5J, only when none of its crossings blocked it; it closes when a larger fA5c
				// appears or after the loop.
				crossing = null;
				position--;
				low = 0d;
				high = 0d;
				blocked = false;
				first = true;
				while (crossings.vj5N())
				{
					crossing = (OA5E.aA57)crossings.sj55;
					if (crossing.fA5c > position)
					{
						if (!first && !blocked)
						{
							channel.a(position, high - low, forward).EA5J = true;
						}
						position = crossing.fA5c;
						low = channel.w();
						high = channel.x();
						blocked = false;
						first = false;
					}
					if (!blocked)
					{
						// Going forward, a crossing starting at w() blocks when its edge end at
						// sideNode has info.b or info.d, or when it reaches x() and info.d()
						// holds. A crossing starting elsewhere lowers high to its rA5d minus the
						// spacing and blocks the group; the backward case mirrors this with yA5x,
						// x() and low.
						if (forward)
						{
							if (crossing.rA5d == channel.w())
							{
								TAMn info = (TAMn)edgeData.Get(crossing.RA5k);
								bool atSource = (object)crossing.RA5k.Source == (object)sideNode;
								blocked = info.b(atSource) || info.d(atSource);
								blocked |= crossing.yA5x == channel.x() && info.d();
							}
							else
							{
								double limit = crossing.rA5d;
								limit -= wAcy ? xAc4 : 2d * sAcz;
								high = Math.Min(high, limit);
								blocked = true;
							}
						}
						else if (crossing.yA5x == channel.x())
						{
							TAMn info = (TAMn)edgeData.Get(crossing.RA5k);
							bool atSource = (object)crossing.RA5k.Source == (object)sideNode;
							blocked = info.b(atSource) || info.d(atSource);
							blocked |= crossing.rA5d == channel.w() && info.d();
						}
						else
						{
							double limit = crossing.yA5x;
							limit += wAcy ? xAc4 : 2d * sAcz;
							low = Math.Max(low, limit);
							blocked = true;
						}
					}
					crossings.fj57();
				}
				if (!blocked)
				{
					channel.a(position, high - low, forward).EA5J = true;
				}
				// After the last crossing there are grid points from its fA5c + 1 to v(), or lanes
				// every 2*sAcz above it up to end.
				if (LAcw)
				{
					if (wAcy)
					{
						qqOh gridLanes = GetGridLanes(crossing.fA5c + 1d, channel.v(), channel.y());
						if (gridLanes != null)
						{
							WVYw cursor = gridLanes.Cursor();
							while (cursor.vj5N())
							{
								double lanePosition = gqw7.f((IConvertible)(double?)cursor.sj55);
								channel.a(lanePosition, channel.r(), forward);
								cursor.fj57();
							}
							return;
						}
					}
					else
					{
						qqOh upperChannels = channel.OAg0;
						double limit = channel.v() + sAcz;
						double lowest = limit + 1d;
						double end;
						int laneCount;
						WVYw cursor = upperChannels.Cursor();
						while (cursor.vj5N())
						{
							double begin = ((OA5E)cursor.sj55).c();
							if (!double.IsNaN(begin))
							{
								lowest = Math.Min(limit, begin);
							}
							cursor.fj57();
						}
						if (lowest < limit)
						{
							end = lowest - 2d * sAcz;
						}
						else
						{
							end = channel.v() - sAcz;
						}
						laneCount = gqw7.a(Math.Floor((end - crossing.fA5c) / (2d * sAcz)));
						if (laneCount > 0)
						{
							for (int i = 1; i <= laneCount; i++)
							{
								channel.a(crossing.fA5c + i * 2 * sAcz, channel.r(), forward);
							}
							return;
						}
					}
				}
			}
			else if (LAcw)
			{
				if (wAcy)
				{
					qqOh gridLanes = GetGridLanes((aAgi)channel);
					if (gridLanes != null)
					{
						WVYw cursor = gridLanes.Cursor();
						while (cursor.vj5N())
						{
							double lanePosition = gqw7.f((IConvertible)(double?)cursor.sj55);
							channel.a(lanePosition, channel.r(), forward);
							cursor.fj57();
						}
						return;
					}
				}
				else
				{
					// Example: u() = 0, v() = 50, sAcz = 5 and no neighbour values inside the
					// limits give start 5, stop 45, laneCount = floor(40 / 10) = 4, and lanes at
					// 5, 15, 25 and 35.
					qqOh lowerChannels = channel.XAgT;
					double lowerLimit = channel.u() - sAcz;
					double highest = lowerLimit - 1d;
					double start, upperLimit, lowest;
					WVYw lowerCursor = lowerChannels.Cursor();
					while (lowerCursor.vj5N())
					{
						double end = ((OA5E)lowerCursor.sj55).b();
						if (!double.IsNaN(end))
						{
							highest = Math.Max(lowerLimit, end);
						}
						lowerCursor.fj57();
					}
					if (highest > lowerLimit)
					{
						start = highest + 2d * sAcz;
					}
					else
					{
						start = channel.u() + sAcz;
					}
					qqOh upperChannels = channel.OAg0;
					upperLimit = channel.v() + sAcz;
					lowest = upperLimit + 1d;
					double stop;
					int laneCount;
					WVYw upperCursor = upperChannels.Cursor();
					while (upperCursor.vj5N())
					{
						double begin = ((OA5E)upperCursor.sj55).c();
						if (!double.IsNaN(begin))
						{
							lowest = Math.Min(upperLimit, begin);
						}
						upperCursor.fj57();
					}
					if (lowest < upperLimit)
					{
						stop = lowest - 2d * sAcz;
					}
					else
					{
						stop = channel.v() - sAcz;
					}
					laneCount = gqw7.a(Math.Floor((stop - start) / (2d * sAcz)));
					if (laneCount > 0)
					{
						for (int i = 0; i < laneCount; i++)
						{
							channel.a(start + i * 2 * sAcz, channel.r(), forward);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the grid positions between the given bounds, or null if there are none.
		/// </summary>
		private qqOh GetGridLanes(double from, double to, bool horizontal)
		{
			// Snaps both bounds to the grid from nAcS and QAcQ, taking the first grid value not
			// below from and the last one below to. Example: origin 0, QAcQ = 10, from 13 and to
			// 40 give first 20 and last 30, so the list holds 20 and 30.
			qqOh result = null;
			double origin = horizontal ? nAcS.rhp3 : nAcS.LhpO;
			double first = gqw7.a(Math.Floor((from - origin) / QAcQ)) * QAcQ + origin;
			if (first < from)
			{
				first += QAcQ;
			}
			double last = gqw7.a(Math.Floor((to - origin) / QAcQ)) * QAcQ + origin;
			if (last >= to)
			{
				last -= QAcQ;
			}
			if (first >= from && last < to)
			{
				result = new qqOh();
				double position = first;
				while (position <= last)
				{
					result.Add((object)position);
					position += QAcQ;
				}
			}
			return result;
		}

		private qqOh GetGridLanes(aAgi channel)
		{
			return GetGridLanes(channel.u(), channel.v(), channel.y());
		}

		/// <summary>
		/// Joins the edge node to each lane in this direction that either sits at the edge's
		/// current position (lA5o equal to position, whatever its aA5W) or has aA5W at least
		/// length. Links are made only while both nodes still belong to orderGraph.
		/// </summary>
		private void ConnectLaneNodes(rAp6 edgeNode, OA5E channel, double length, bool forward, double position)
		{
			qqOh channelLanes = channel.b(forward);
			if (channelLanes == null)
			{
				return;
			}
			WVYw cursor = channelLanes.Cursor();
			while (cursor.vj5N())
			{
				OA5E.eA55 lane = (OA5E.eA55)cursor.sj55;
				if (lane.lA5o == position && (object)edgeNode.Graph == (object)orderGraph && (object)lane.MA5X.Graph == (object)orderGraph)
				{
					orderGraph.fjbV(edgeNode, lane.MA5X);
				}
				else if (lane.aA5W >= length)
				{
					if (forward)
					{
						channel.w();
					}
					else
					{
						channel.x();
					}
					_ = (aAd3)nodeData.Get(edgeNode);
					if ((object)edgeNode.Graph == (object)orderGraph && (object)lane.MA5X.Graph == (object)orderGraph)
					{
						orderGraph.fjbV(edgeNode, lane.MA5X);
					}
				}
				cursor.fj57();
			}
		}

		/// <summary>
		/// Joins the edge node to each lane whose aA5W is at least length, unless channel.a returns
		/// true for the lane's lA5o, the bound and the edge. The bound lies length past w() going
		/// forward or before x() going backward: forward with w() = 100 and length 30 gives 130.
		/// </summary>
		private void ConnectBlockingLanes(rAp6 edgeNode, OA5E channel, double length, bool forward)
		{
			qqOh channelLanes = channel.b(forward);
			if (channelLanes == null)
			{
				return;
			}
			WVYw cursor = channelLanes.Cursor();
			while (cursor.vj5N())
			{
				OA5E.eA55 lane = (OA5E.eA55)cursor.sj55;
				if (lane.aA5W >= length)
				{
					double bound = forward ? channel.w() + length : channel.x() - length;
					aAd3 edgeNodeData = (aAd3)nodeData.Get(edgeNode);
					if (!channel.a(lane.lA5o, bound, (zaldaNia.Algorithms.Edge)edgeNodeData.a()))
					{
						if ((object)edgeNode.Graph == (object)orderGraph && (object)lane.MA5X.Graph == (object)orderGraph)
						{
							orderGraph.fjbV(edgeNode, lane.MA5X);
						}
					}
				}
				cursor.fj57();
			}
		}

		/// <summary>
		/// Adds one edge value to the ascending list: an equal entry gets kAdi + 1, otherwise a new
		/// entry with AAdb 0 and kAdi 1 goes before the first larger value, or at the end.
		/// </summary>
		internal void b(qqOh laneStates, double position)
		{
			QAde state;
			bool inserted = false;
			HhGx cell = laneStates.kqOD;
			while (cell != null && !inserted)
			{
				state = (QAde)cell.AhGX;
				double current = state.MAd2;
				if (current < position)
				{
					cell = laneStates.QqO6(cell);
				}
				else if (current == position)
				{
					state.kAdi++;
					inserted = true;
				}
				else
				{
					state = new QAde(position, 0, 1);
					cell = laneStates.qqO3(state, cell);
					inserted = true;
				}
			}
			if (!inserted)
			{
				state = new QAde(position, 0, 1);
				laneStates.Add(state);
			}
		}

		/// <summary>
		/// Counts a lane of value position in AAdb of every entry from the start up to the first
		/// entry above position.
		/// </summary>
		internal void c(qqOh laneStates, double position)
		{
			bool passed = false;
			HhGx cell = laneStates.kqOD;
			while (cell != null && !passed)
			{
				QAde state = (QAde)cell.AhGX;
				if (state.MAd2 <= position)
				{
					state.AAdb++;
					cell = laneStates.QqO6(cell);
				}
				else
				{
					passed = true;
				}
			}
		}

		/// <summary>
		/// Reverses c for one lane and takes one off kAdi of the entry equal to position, without
		/// removing entries.
		/// </summary>
		private void ReleaseLane(qqOh laneStates, double position)
		{
			bool done = false;
			HhGx cell = laneStates.kqOD;
			while (cell != null && !done)
			{
				QAde state = (QAde)cell.AhGX;
				double current = state.MAd2;
				if (current < position)
				{
					state.AAdb--;
					cell = laneStates.QqO6(cell);
				}
				else if (current == position)
				{
					state.AAdb--;
					state.kAdi--;
					done = true;
				}
				else
				{
					done = true;
				}
			}
		}

		/// <summary>
		/// Undoes c for a lane of value position and takes one off kAdi of the entry equal to
		/// endPosition, removing any visited entry whose kAdi is 0. The walk stops after the first
		/// entry above position, so endPosition is reached only when it is not above position.
		/// </summary>
		private void ReleaseLanes(qqOh laneStates, double position, double endPosition)
		{
			bool after = false;
			WVYw cursor = laneStates.Cursor();
			while (cursor.vj5N() && !after)
			{
				QAde state = (QAde)cursor.sj55;
				if (state.MAd2 <= position)
				{
					state.AAdb--;
				}
				if (state.MAd2 == endPosition)
				{
					state.kAdi--;
				}
				if (state.kAdi == 0)
				{
					laneStates.GqON(cursor);
				}
				after = state.MAd2 > position;
				cursor.fj57();
			}
		}

		/// <summary>
		/// Tests, without changing lanes, whether putting an edge of value endPosition into a lane
		/// of value position leaves every remaining need coverable: walking down from the largest
		/// value, AAdb at each non-empty entry must reach the running kAdi total. Example: lanes 30
		/// and 50 with edges 20 and 40 give entries 20 (AAdb 2) and 40 (AAdb 1). Lane 50 for edge
		/// 20 leaves the 40 entry at 0 against a total of 1 and fails; lane 30 for edge 20 passes.
		/// </summary>
		private bool CanOccupy(qqOh laneStates, double position, double endPosition)
		{
			bool free = true;
			int used, allowed;
			int total = 0;
			WVYw cursor = laneStates.Cursor();
			cursor.wj5d();
			while (cursor.vj5N() & free)
			{
				QAde state = (QAde)cursor.sj55;
				used = state.AAdb;
				allowed = state.kAdi;
				if (state.MAd2 <= position)
				{
					used--;
				}
				if (state.MAd2 == endPosition)
				{
					allowed--;
				}
				total += allowed;
				if (allowed > 0 && used < total)
				{
					free = false;
				}
				if (used < allowed)
				{
					free = false;
				}
				cursor.pj5k();
			}
			return free;
		}

		/// <summary>
		/// Binds each edge node in chainNodes to the single lane it still has and removes it from
		/// the set. The lane's other unfixed order edges go to kjbl, and any edge node left
		/// unfinished with EApx() of 1 joins the set in turn.
		/// </summary>
		private void RemoveChains(Cqsf chainNodes)
		{
			gqJh cursor = chainNodes.iqsw();
			while (cursor.vj5N())
			{
				rAp6 chainNode = cursor.qjnJ;
				aAd3 chainData = (aAd3)nodeData.Get(chainNode);
				zaldaNia.Algorithms.Edge chainEdge = chainNode.QApv().SjnK;
				rAp6 opposite = chainEdge.jAye(chainNode);
				aAd3 oppositeData = (aAd3)nodeData.Get(opposite);
				ReleaseLanes(lanes, oppositeData.g(), chainData.g());
				fixedEdges.SetBool(chainEdge, true);
				finishedNodes.SetBool(chainNode, true);
				finishedNodes.SetBool(opposite, true);
				chainNodes.GqON(cursor);
				fqJR oppositeEdges = opposite.QApv();
				while (oppositeEdges.vj5N())
				{
					zaldaNia.Algorithms.Edge other = oppositeEdges.SjnK;
					if (!fixedEdges.GetBool(other))
					{
						rAp6 next = other.jAye(opposite);
						orderGraph.kjbl(other);
						if (!finishedNodes.GetBool(next) && next.EApx() == 1)
						{
							chainNodes.Add(next);
						}
					}
					oppositeEdges.fj57();
				}
				cursor.fj57();
			}
		}

		/// <summary>
		/// Virtual factories for the nested helper types; each calls the matching constructor,
		/// passing this LAc7 as owner where the type needs one.
		/// </summary>
		internal virtual LAdh a(rAp6 node, IDataProvider priorityEdges)
		{
			return new LAdh(this, node, priorityEdges);
		}

		internal virtual aAd3 i()
		{
			return new aAd3();
		}

		internal virtual MAdT a(OA5E channel, double position)
		{
			return new MAdT(channel, position);
		}

		internal virtual gAdv j()
		{
			return new gAdv(this);
		}

		internal virtual QAde a(double position, int used, int allowed)
		{
			return new QAde(position, used, allowed);
		}

		/// <summary>
		/// The edges at the four sides of a node and the order in which the sides are handled.
		/// </summary>
		internal class LAdh
		{
			/// <summary>
			/// Edges per side index 0 to 3, in the index order GetSide returns.
			/// </summary>
			private Phhn[] sideEdges;
			/// <summary>
			/// The sides ordered by the number of their edges: the side with the most edges first,
			/// the side with the fewest edges last.
			/// </summary>
			private int[] sequence;
			/// <summary>
			/// Position in sequence; it starts at 0 and d() moves it on.
			/// </summary>
			private int currentIndex;
			private rAp6 node;
			private LqyC graph;
			private readonly LAc7 owner;

			/// <summary>
			/// With priorityEdges, only sides holding at least one edge it returns true for keep
			/// their edges; without it, every edge goes to its side.
			/// </summary>
			public LAdh(LAc7 owner, rAp6 node, IDataProvider priorityEdges)
			{
				this.owner = owner;
				this.sideEdges = new Phhn[4];
				this.sequence = new int[4];
				for (int i = 0; i < 4; i++)
				{
					this.sideEdges[i] = new Phhn();
				}
				this.node = node;
				this.graph = (LqyC)(object)this.node.Graph;
				if (priorityEdges == null)
				{
					this.CollectAllEdges();
				}
				else
				{
					this.CollectEdges(priorityEdges);
				}
				this.ComputeSequence();
			}

			/// <summary>
			/// Ignored edges are left out here, unlike in CollectAllEdges; an edge whose end
			/// segment is diagonal (-9) joins no side.
			/// </summary>
			private void CollectEdges(IDataProvider priorityEdges)
			{
				bool[] sideUsed = new bool[4];
				fqJR edges = this.node.QApv();
				while (edges.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					if (!this.owner.ignoredEdges.GetBool(edge))
					{
						bool atSource = (object)this.node == (object)edge.Source;
						qqOh points = this.graph.njav(edge);
						int size = points.Count;
						fhpl point;
						fhpl nextPoint;
						// The end segment is taken from the edge's points: the first two for the
						// source end, the last two in reverse for the target end.
						if (atSource)
						{
							point = (fhpl)points.nqO0(0);
							nextPoint = (fhpl)points.nqO0(1);
						}
						else
						{
							point = (fhpl)points.nqO0(size - 1);
							nextPoint = (fhpl)points.nqO0(size - 2);
						}
						int side = this.GetSide(point, nextPoint);
						if (side != -9)
						{
							this.sideEdges[side].Add(edge);
							if (priorityEdges.GetBool(edge))
							{
								sideUsed[side] = true;
							}
						}
					}
					edges.fj57();
				}
				for (int i = 0; i < 4; i++)
				{
					if (!sideUsed[i])
					{
						this.sideEdges[i].Clear();
					}
				}
			}

			private void CollectAllEdges()
			{
				fqJR edges = this.node.QApv();
				while (edges.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					bool atSource = (object)this.node == (object)edge.Source;
					qqOh points = this.graph.njav(edge);
					int size = points.Count;
					fhpl point;
					fhpl nextPoint;
					if (atSource)
					{
						point = (fhpl)points.nqO0(0);
						nextPoint = (fhpl)points.nqO0(1);
					}
					else
					{
						point = (fhpl)points.nqO0(size - 1);
						nextPoint = (fhpl)points.nqO0(size - 2);
					}
					int side = this.GetSide(point, nextPoint);
					if (side != -9)
					{
						this.sideEdges[side].Add(edge);
					}
					edges.fj57();
				}
			}

			/// <summary>
			/// The side of the node at which the segment from the first to the second point leaves.
			/// </summary>
			/// <returns>-9 if the side can not be computed</returns>
			private int GetSide(fhpl point, fhpl nextPoint)
			{
				int side;
				if (Math.Abs(point.rhp3 - nextPoint.rhp3) < 0.01)
				{
					double center = this.graph.rjaO(this.node) + this.graph.Cjap(this.node) / 2d;
					side = nextPoint.LhpO <= center ? 0 : 1;
				}
				else if (Math.Abs(point.LhpO - nextPoint.LhpO) < 0.01)
				{
					double center = this.graph.nja3(this.node) + this.graph.rjam(this.node) / 2d;
					side = nextPoint.rhp3 <= center ? 2 : 3;
				}
				else
				{
					side = -9;
				}
				return side;
			}

			/// <summary>
			/// max takes the first side with the strictly largest count and min the last side with
			/// the smallest, so the two differ even when all counts are equal, and the two other
			/// sides always fill medium. Example: counts 3, 0, 5, 0 give max side 2, min side 3,
			/// medium sides 1 and 0, and sequence 2, 0, 1, 3; all counts equal give 0, 1, 2, 3.
			/// </summary>
			private void ComputeSequence()
			{
				int max = int.MinValue;
				int maxSide = -1;
				int min = int.MaxValue;
				int minSide = -1;
				int[] medium;
				for (int side = 0; side < 4; side++)
				{
					if (this.sideEdges[side].Count > max)
					{
						maxSide = side;
						max = this.sideEdges[side].Count;
					}
					if (this.sideEdges[side].Count <= min)
					{
						minSide = side;
						min = this.sideEdges[side].Count;
					}
				}
				this.sequence[0] = maxSide;
				this.sequence[3] = minSide;
				medium = new int[2];
				for (int side = 0; side < 4; side++)
				{
					if (side != minSide && side != maxSide)
					{
						medium[1] = medium[0];
						medium[0] = side;
					}
				}
				// The medium side with more edges comes first; on a tie, medium[1], the lower
				// index, comes first.
				if (this.sideEdges[medium[0]].Count <= this.sideEdges[medium[1]].Count)
				{
					this.sequence[1] = medium[1];
					this.sequence[2] = medium[0];
				}
				else
				{
					this.sequence[1] = medium[0];
					this.sequence[2] = medium[1];
				}
			}

			/// <summary>
			/// Restarts the sequence for the second pass.
			/// </summary>
			public virtual void c()
			{
				this.currentIndex = 0;
			}

			/// <summary>
			/// Moves to the next side.
			/// </summary>
			/// <returns>whether there is a next side</returns>
			public virtual bool d()
			{
				// e() and f() may be used only while d() last returned true, since index 4 lies
				// outside sequence.
				this.currentIndex++;
				return this.currentIndex >= 0 && this.currentIndex < 4;
			}

			public virtual Phhn e()
			{
				return this.sideEdges[this.sequence[this.currentIndex]];
			}

			public virtual int f()
			{
				return this.sequence[this.currentIndex];
			}

			/// <summary>
			/// Maps the side codes 1, 2, 8 and 4 to indexes 0 to 3, the inverse of the sides arrays
			/// in FindStartChannel and ArrangeEdges; any other code gives null.
			/// </summary>
			public virtual Phhn a(sbyte side)
			{
				Phhn result = null;
				switch (side)
				{
					case 1:
						result = this.sideEdges[0];
						break;
					case 2:
						result = this.sideEdges[1];
						break;
					case 8:
						result = this.sideEdges[2];
						break;
					case 4:
						result = this.sideEdges[3];
						break;
				}
				return result;
			}

			public override string ToString()
			{
				StringBuilder res = new StringBuilder();
				res.Append("[n: ").Append((object)this.node);
				res.Append("; sequence = (");
				for (int i = 0; i < 3; i++)
				{
					res.Append(this.sequence[i]).Append(", ");
				}
				res.Append(this.sequence[3]).Append(")");
				res.Append("; currIndex = ").Append(this.currentIndex).Append("]");
				return res.ToString();
			}
		}

		/// <summary>
		/// Record of one order-graph node: SAdO marks a lane node, whose data is a MAdT, while an
		/// edge node's data is its edge. next links to the following node of the same kind, and
		/// AAdF holds the lane's aA5W or the edge's computed value used in the lane lists.
		/// </summary>
		internal class aAd3
		{
			public bool SAdO;
			private object data;
			private int count;
			private int index;
			private object next;
			private Phhn edges;
			internal double AAdF;

			public virtual object a()
			{
				return this.data;
			}

			public virtual void a(object value)
			{
				this.data = value;
			}

			public virtual int b()
			{
				return this.count;
			}

			public virtual void a(int value)
			{
				this.count = value;
			}

			public virtual void c()
			{
				this.count--;
			}

			public virtual int d()
			{
				return this.index;
			}

			public virtual void b(int value)
			{
				this.index = value;
			}

			public virtual object e()
			{
				return this.next;
			}

			public virtual void b(object value)
			{
				this.next = value;
			}

			public virtual void a(zaldaNia.Algorithms.Edge edge)
			{
				if (this.edges == null)
				{
					this.edges = new Phhn();
				}
				this.edges.Add(edge);
			}

			public virtual fqJR f()
			{
				if (this.edges != null)
				{
					return this.edges.thhs();
				}
				return null;
			}

			public virtual double g()
			{
				return this.AAdF;
			}

			public virtual void a(double value)
			{
				this.AAdF = value;
			}

			public aAd3()
			{
			}
		}

		internal class MAdT
		{
			/// <summary>
			/// Channel and lA5o position of a lane; AssignLanes compares KAd6 with maxPosition and
			/// passes it to MoveEndSegment as the new position.
			/// </summary>
			public readonly OA5E lAd0;
			public readonly double KAd6;

			internal MAdT(OA5E channel, double position)
			{
				lAd0 = channel;
				KAd6 = position;
			}
		}

		/// <summary>
		/// Feasibility check for one edge node in AssignLanes, kept on its own QAde list apart from
		/// the owner's lanes.
		/// </summary>
		internal class gAdv
		{
			private qqOh lanes;
			private readonly LAc7 owner;

			public gAdv(LAc7 owner)
			{
				this.owner = owner;
				lanes = new qqOh();
			}

			/// <summary>
			/// Acts only for an edge node: it adds the AAdF of every later unfinished node on its
			/// next chain, not of the node itself.
			/// </summary>
			public virtual void a(rAp6 node)
			{
				aAd3 data = (aAd3)owner.nodeData.Get(node);
				if (data.SAdO)
				{
					return;
				}
				bool finished = false;
				while (!finished)
				{
					node = (rAp6)data.e();
					if (node == null)
					{
						finished = true;
					}
					else
					{
						data = (aAd3)owner.nodeData.Get(node);
						if (!owner.finishedNodes.GetBool(node))
						{
							owner.b(lanes, data.AAdF);
						}
					}
				}
			}

			/// <summary>
			/// Acts only for a lane node and returns false for an edge node. It counts each later
			/// unfinished lane on the chain through c, then tests the list; counts from earlier
			/// calls stay, since the list is never cleared.
			/// </summary>
			public virtual bool b(rAp6 node)
			{
				aAd3 data = (aAd3)owner.nodeData.Get(node);
				if (!data.SAdO)
				{
					return false;
				}
				bool finished = false;
				while (!finished)
				{
					node = (rAp6)data.e();
					if (node == null)
					{
						finished = true;
					}
					else
					{
						data = (aAd3)owner.nodeData.Get(node);
						if (!owner.finishedNodes.GetBool(node))
						{
							owner.c(lanes, data.AAdF);
						}
					}
				}
				return IsFeasible();
			}

			/// <summary>
			/// Same test as CanOccupy without a trial placement: walking down from the largest
			/// value, AAdb at each entry with kAdi above 0 must reach the running kAdi sum. An
			/// empty list is feasible.
			/// </summary>
			private bool IsFeasible()
			{
				bool feasible = true;
				int total = 0;
				WVYw cursor = lanes.Cursor();
				cursor.wj5d();
				while (cursor.vj5N() & feasible)
				{
					QAde state = (QAde)cursor.sj55;
					total += state.kAdi;
					if (state.kAdi > 0 && state.AAdb < total)
					{
						feasible = false;
					}
					if (state.AAdb < state.kAdi)
					{
						feasible = false;
					}
					cursor.pj5k();
				}
				return feasible;
			}
		}

		/// <summary>
		/// Entry of a lane list: MAd2 is the value, AAdb how many counted lanes reach it, and kAdi
		/// how many edge nodes have exactly that value.
		/// </summary>
		internal class QAde
		{
			internal double MAd2;
			internal int AAdb;
			internal int kAdi;

			internal QAde(double position, int used, int allowed)
			{
				MAd2 = position;
				AAdb = used;
				kAdi = allowed;
			}
		}
	}
}
