/*
 * Finds chains of nodes in a graph, hides them while the rest of the graph is processed, and later
 * lays each chain back out, either straight or in rows that alternate turning direction, with
 * extra edges between rows. b detects chains with bhYQ.Uhuq and splits them into open chains and
 * chains attached at both ends. For a chain attached at both ends, its end edge becomes a bypass
 * between the two outside neighbours. d then hides the chain nodes through nodeHider. a(mV0i,
 * XV3n) reinserts each chain and writes direction labels onto its edges, and AddTurnEdge records
 * every edge it creates. d(LqyC) deletes those edges and clears the chain state, so detection,
 * layout and cleanup must run in that order.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
	internal class IVeO
	{
		/// <summary>
		/// Key under which b registers IgnoredNodesPredicate only while bhYQ.Uhuq runs; whatever
		/// provider was stored under it before is put back afterwards, or the key is removed.
		/// </summary>
		internal static readonly object fVeb = "y.algo.Substructures.IGNORE_NODE_DPKEY";

		/// <summary>
		/// True when exactly one chain survived detection and its node count equals the yAmf()
		/// value read from the graph; layout then treats that chain as a loop closed through
		/// AttachNode.
		/// </summary>
		private bool singleCycle;

		/// <summary>
		/// Created in b for the detected graph; its xY6i, xjbP and vY6M calls take chain nodes out
		/// of the graph and put them back.
		/// </summary>
		private chOO nodeHider;

		/// <summary>
		/// Holds ChainInfo entries. It is null before b runs and after d(LqyC), and empty when
		/// style is 0 or yAmf() is below minimumSize.
		/// </summary>
		private IList<object> chains;

		/// <summary>
		/// Edges created by AddTurnEdge; created lazily and deleted again by RemoveAddedEdges.
		/// </summary>
		private Phhn addedEdges;

		/// <summary>
		/// Must be assigned through a(XqXT) before layout, because AddTurnEdge writes into it
		/// without a null check.
		/// </summary>
		private XqXT edgeLayouts;

		/// <summary>
		/// 0 disables detection, 1 lays chains in a straight line, and 3 writes three-direction
		/// corner labels at turns; any other nonzero value turns without corner labels.
		/// </summary>
		private sbyte style;

		private int minimumSize;

		private oqwb bypassEdges;

		/// <summary>
		/// When nonzero, a chain whose two outside neighbours are the same node is dropped once its
		/// node count reaches sizeLimit.
		/// </summary>
		private sbyte sizeLimitMode;

		private int sizeLimit;

		private rV2D settings;

		private mV0i layoutGraph;

		private XV3n graphTools;

		/// <summary>
		/// An open chain with either end in this set is discarded during detection.
		/// </summary>
		private ISet<object> fixedNodes;

		public IVeO(ChainSubstructureStyle chainStyle, int minimumChainSize)
		{
			style = (sbyte) chainStyle;
			minimumSize = minimumChainSize;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual rV2D a()
		{
			return settings;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(rV2D value)
		{
			settings = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(CycleSubstructureStyle value)
		{
			sizeLimitMode = (sbyte) value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(int value)
		{
			sizeLimit = value;
		}

		internal virtual IList<object> b()
		{
			return chains;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(XqXT value)
		{
			edgeLayouts = value;
		}

		internal virtual void a(ISet<object> value)
		{
			fixedNodes = value;
		}

		/// <summary>
		/// Returns Eqfc.sqfd when there are no chains. Otherwise it returns each chain's EndNode,
		/// which b assigns only for open chains outside the single-cycle case, so the other entries
		/// are null.
		/// </summary>
		internal virtual ICollection<object> c()
		{
			if (chains == null || mqf8.b(chains))
			{
				return Eqfc.sqfd;
			}
			Lqf3 result = new Lqf3();
			IIterator iterator = mqf8.c(chains);
			while (iterator.HasNext())
			{
				result.Add(((ChainInfo) iterator.Next()).EndNode);
			}
			return result;
		}

		public virtual bool c(zaldaNia.Algorithms.Edge edge)
		{
			return bypassEdges != null && bypassEdges.Contains(edge);
		}

		/// <summary>
		/// Detects chains and prepares them. Bypass edges are rerouted and the chain nodes are
		/// hidden at the end through d. Calling it again replaces chains but keeps earlier
		/// bypassEdges entries.
		/// </summary>
		public virtual void b(LqyC graph)
		{
			chains = new Lqf3();
			if (style == 0)
			{
				return;
			}
			int minimum = minimumSize;
			if (graph.yAmf() < minimum)
			{
				return;
			}
			// Nodes to ignore come from the settings object; with no settings nothing is
			// registered under fVeb.
			ISet<object> ignoredNodes = this.a() != null ? this.a().a() : null;
			int nodeCount = graph.yAmf();
			IDataProvider previousIgnoreData = graph.ijb7(fVeb);
			if (ignoredNodes != null)
			{
				graph.ujeh(fVeb, new IgnoredNodesPredicate(ignoredNodes));
			}
			// Reads two providers from the graph and passes them to bhYQ.Uhuq with minimumSize.
			IDataProvider secondaryData = graph.ijb7(YldG.Cld3);
			IDataProvider primaryData = graph.ijb7(ElHJ.QlHL);
			IList<object> foundChains = bhYQ.Uhuq(graph, minimumSize, primaryData, secondaryData);
			if (ignoredNodes != null)
			{
				if (previousIgnoreData != null)
				{
					graph.ujeh(fVeb, previousIgnoreData);
				}
				else
				{
					graph.Ijbk(fVeb);
				}
			}
			// Marks both ends of every found chain, so a chain whose attach node or neighbour is
			// another chain's end can be recognised and dropped below.
			NqCc marked = graph.IjbT();
			IIterator found = mqf8.c(foundChains);
			while (found.HasNext())
			{
				thYK chain = (thYK) found.Next();
				Cqsf chainNodes = chain.LhYr;
				marked.SetBool(chainNodes.CqsZ(), true);
				marked.SetBool(chainNodes.mqsy(), true);
				chains.Add(new ChainInfo(chainNodes, chain.fhYL));
			}
			nodeHider = new chOO(graph);
			// Node count is taken before any chain is trimmed. Example: one chain of 12 nodes in a
			// 12-node graph sets singleCycle.
			singleCycle = chains.Count == 1 && ((ChainInfo) chains[0]).Nodes.Count == nodeCount;
			IIterator iterator = mqf8.c(chains);
			while (iterator.HasNext())
			{
				ChainInfo info = (ChainInfo) iterator.Next();
				Cqsf nodes = info.Nodes;
				rAp6 first = nodes.CqsZ();
				rAp6 last = nodes.mqsy();
				Phhn edges = info.Edges;
				// Open chain: at least one end has EApx() equal to 1.
				if (first.EApx() == 1 || last.EApx() == 1)
				{
					info.BothEndsAttached = false;
					// Dropping the chain also clears singleCycle, because the one chain it
					// described is gone.
					if (fixedNodes != null && (fixedNodes.Contains(first) || fixedNodes.Contains(last)))
					{
						marked.SetBool(first, false);
						marked.SetBool(last, false);
						iterator.Remove();
						singleCycle = false;
						continue;
					}
					if (singleCycle)
					{
						info.AttachNode = nodes.CqsZ();
					}
					else
					{
						// When the first node is the end with EApx() 1, LqOx is applied to both
						// the node list and the edge list before EndNode is read with GqsS.
						if (first.EApx() == 1)
						{
							nodes.LqOx();
							edges.LqOx();
						}
						info.EndNode = nodes.GqsS();
						// The attach node is the far end of the first edge at EndNode other than
						// the chain's first edge. FindOtherEdge throws if no such edge exists.
						zaldaNia.Algorithms.Edge outerEdge = FindOtherEdge(info.EndNode, edges.Vhha());
						info.AttachNode = outerEdge.jAye(info.EndNode);
						// Attaching to another chain's end is not supported, so this chain is
						// dropped and its ends unmarked.
						if (marked.GetBool(info.AttachNode))
						{
							marked.SetBool(first, false);
							marked.SetBool(last, false);
							iterator.Remove();
							continue;
						}
					}
					// Walks the edges in chain order and records each edge whose Source is not the
					// node just reached. Example: walking A to B to C over edges A→B and C→B marks
					// C→B as reversed, so LayOutChain later labels its paired edge instead.
					rAp6 current = singleCycle ? info.AttachNode : info.EndNode;
					fqJR edgeCursor = edges.thhs();
					while (edgeCursor.vj5N())
					{
						zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
						if (edge.Source != current)
						{
							info.MarkReversed(edge);
						}
						current = edge.jAye(current);
						edgeCursor.fj57();
					}
				}
				else
				{
					// Both ends lead outside the chain: the edges leaving first and last are
					// found, excluding the chain's first and last edges.
					info.BothEndsAttached = true;
					zaldaNia.Algorithms.Edge startEdge = FindOtherEdge(first, edges.Vhha());
					rAp6 startNeighbor = startEdge.jAye(first);
					zaldaNia.Algorithms.Edge endEdge = FindOtherEdge(last, edges.RhhD());
					rAp6 endNeighbor = endEdge.jAye(last);
					rAp6 innerFirst = first;
					rAp6 innerLast = last;
					// Both ends touch the same outside node. The check uses Count - 2 because the
					// neighbours and end edges are then taken from the chain's own lists and the
					// new inner ends are marked. Example: 7 nodes with minimum 5 gives 5, which is
					// kept; 6 nodes gives 4, which is dropped.
					if (startNeighbor == endNeighbor)
					{
						marked.SetBool(first, false);
						marked.SetBool(last, false);
						bool tooLarge = sizeLimitMode != 0 && nodes.Count >= sizeLimit;
						if (tooLarge || nodes.Count - 2 < minimum)
						{
							iterator.Remove();
							continue;
						}
						startNeighbor = nodes.GqsS();
						innerFirst = nodes.CqsZ();
						endNeighbor = (rAp6) nodes.NqOT();
						innerLast = nodes.mqsy();
						marked.SetBool(innerFirst, true);
						marked.SetBool(innerLast, true);
						startEdge = (zaldaNia.Algorithms.Edge) edges.WqO9();
						endEdge = (zaldaNia.Algorithms.Edge) edges.NqOT();
					}
					// A neighbour that is another chain's end would make the bypass overlap that
					// chain, so the chain is dropped.
					if (marked.GetBool(startNeighbor) || marked.GetBool(endNeighbor))
					{
						marked.SetBool(innerFirst, false);
						marked.SetBool(innerLast, false);
						iterator.Remove();
						continue;
					}
					info.StartEdge = startEdge;
					info.BypassEdge = endEdge;
					// Records whether the end edge points from the end neighbour, which decides
					// how ArrangeBypassedChain reconnects it later.
					info.BypassReversed = endEdge.Source == endNeighbor;
					if (bypassEdges == null)
					{
						bypassEdges = new oqwb();
					}
					bypassEdges.Add(info.BypassEdge);
					// Calls xjbG to attach the end edge between the two outside neighbours,
					// skipping the chain.
					graph.xjbG(info.BypassEdge, startNeighbor, endNeighbor);
				}
			}
			// Returns the temporary marker map obtained from IjbT.
			graph.Djb6(marked);
			d();
		}

		/// <summary>
		/// Returns the first edge in node.QApv() order that is not excluded. It throws
		/// InvalidOperationException when excluded is the node's only edge.
		/// </summary>
		private static zaldaNia.Algorithms.Edge FindOtherEdge(rAp6 node, zaldaNia.Algorithms.Edge excluded)
		{
			fqJR cursor = node.QApv();
			while (cursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;
				if (edge != excluded)
				{
					return edge;
				}
				cursor.fj57();
			}
			throw new InvalidOperationException("Did not find non-chain edge!");
		}

		/// <summary>
		/// Calls xY6i before hiding, then hides every chain node with xjbP; e performs only the
		/// xY6i step.
		/// </summary>
		public virtual void d()
		{
			if (chains == null || mqf8.b(chains))
			{
				return;
			}
			nodeHider.xY6i();
			IIterator iterator = mqf8.c(chains);
			while (iterator.HasNext())
			{
				gqJh nodeCursor = ((ChainInfo) iterator.Next()).Nodes.iqsw();
				while (nodeCursor.vj5N())
				{
					nodeHider.xjbP(nodeCursor.qjnJ);
					nodeCursor.fj57();
				}
			}
		}

		public virtual void e()
		{
			if (chains != null && !mqf8.b(chains))
			{
				nodeHider.xY6i();
			}
		}

		/// <summary>
		/// Runs detection only if it has not run yet; an empty result still counts as having run.
		/// </summary>
		internal virtual void c(LqyC graph)
		{
			if (chains == null)
			{
				b(graph);
			}
		}

		/// <summary>
		/// Layout entry point. It stores the graph and tools for the helper methods and then
		/// reinserts the chains.
		/// </summary>
		internal virtual void a(mV0i graph, XV3n tools)
		{
			if (chains == null || mqf8.b(chains))
			{
				return;
			}
			layoutGraph = graph;
			graphTools = tools;
			// Single loop: the nodes are brought back with e and laid out from AttachNode without
			// an entry edge, starting in direction VVeD.QVef.
			if (singleCycle)
			{
				ChainInfo cycle = (ChainInfo) chains[0];
				rAp6 attachNode = cycle.AttachNode;
				e();
				LayOutChain(cycle, null, VVeD.QVef);
				graph.c(attachNode);
				gqJh nodeCursor = cycle.Nodes.iqsw();
				while (nodeCursor.vj5N())
				{
					graph.c(nodeCursor.qjnJ);
					nodeCursor.fj57();
				}
				tools.cjdR();
				// cjdR is called once on its own, then again with the cycle's first edge, and that
				// result goes to tools.d.
				tools.d(tools.cjdR(cycle.Edges.Vhha()));
				return;
			}
			IIterator iterator = mqf8.c(chains);
			while (iterator.HasNext())
			{
				ChainInfo info = (ChainInfo) iterator.Next();
				// The cursor is taken before the chain is arranged. Afterwards it skips edges that
				// have an endpoint whose Graph is null, and the first remaining edge is passed
				// through tools.cjdR to tools.d.
				fqJR edgeCursor = graph.d().b();
				if (info.BothEndsAttached)
				{
					ArrangeBypassedChain(info);
				}
				else
				{
					ArrangeOpenChain(info);
				}
				tools.cjdR();
				while (edgeCursor.SjnK.Source.Graph == null || edgeCursor.SjnK.Target.Graph == null)
				{
					edgeCursor.fj57();
				}
				tools.d(tools.cjdR(edgeCursor.SjnK));
			}
		}

		/// <summary>
		/// Reinserts a chain attached at both ends between its start edge and its bypass edge,
		/// labelling each chain edge with a direction. It uses nodeHider, layoutGraph and
		/// graphTools, so a(mV0i, XV3n) must have set the latter two.
		/// </summary>
		private void ArrangeBypassedChain(ChainInfo info)
		{
			zaldaNia.Algorithms.Graph graph = layoutGraph.a();
			zaldaNia.Algorithms.Edge edge = info.BypassEdge;
			zaldaNia.Algorithms.Edge reverse = layoutGraph.c(edge);
			Phhn path = null;
			// A bypass edge with a null Graph has been replaced by a path from graphTools.i, and
			// the path's first edge stands in for it.
			if (edge.Graph == null)
			{
				path = new Phhn(graphTools.i(edge));
				edge = path.Vhha();
				reverse = layoutGraph.c(edge);
				// Collapses the leading run of segments whose targets pass sj2T into one edge.
				// Their labels are concatenated, and the bend nodes are collected so they can be
				// removed with ejbq.
				if (layoutGraph.sj2T(edge.Target))
				{
					zaldaNia.Algorithms.Edge current = path.Ohh8();
					zaldaNia.Algorithms.Edge firstSegment = current;
					int firstValue = layoutGraph.Vjew(current);
					string joinedLabel = layoutGraph.BjeZ(current);
					Cqsf bendNodes = new Cqsf();
					while (layoutGraph.sj2T(current.Target))
					{
						bendNodes.Add(current.Target);
						current = path.Ohh8();
						joinedLabel += layoutGraph.BjeZ(current);
					}
					rAp6 end = current.Target;
					int lastValue = layoutGraph.Vjew(layoutGraph.c(current));
					fqJR edgeCursor = layoutGraph.d().b();
					// If the run used up the whole path, the original bypass edge and its paired
					// edge are put back with Ajbj and take the first segment's value.
					if (path.kqOp())
					{
						path = null;
						graph.Ajbj(info.BypassEdge);
						graph.Ajbj(layoutGraph.c(info.BypassEdge));
						edge = info.BypassEdge;
						reverse = layoutGraph.c(info.BypassEdge);
						layoutGraph.a(edge, firstValue);
						CVEw.a(firstSegment.Source, edge, firstSegment, false);
						Phhn originalPath = new Phhn(graphTools.i(info.BypassEdge));
						graphTools.a(info.BypassEdge, originalPath, (EVuh) 1);
					}
					else
					{
						// Otherwise the first segment and its pair are stretched to the run's end
						// node.
						graph.xjbG(edge, edge.Source, end);
						graph.xjbG(reverse, end, edge.Source);
					}
					layoutGraph.a(reverse, lastValue);
					CVEw.a(end, reverse, layoutGraph.c(current), false);
					layoutGraph.a(edge, joinedLabel);
					layoutGraph.i(edge);
					gqJh bendCursor = bendNodes.iqsw();
					while (bendCursor.vj5N())
					{
						graph.ejbq(bendCursor.qjnJ);
						bendCursor.fj57();
					}
					graphTools.cjdR();
					while (edgeCursor.SjnK.Graph == null)
					{
						edgeCursor.fj57();
					}
					graphTools.d(graphTools.cjdR(edgeCursor.SjnK));
				}
			}
			VVY4 edgeData = layoutGraph.d(edge);
			VVY4 reverseData = layoutGraph.d(reverse);
			string label = layoutGraph.BjeZ(edge);
			rAp6 source = edge.Source;
			rAp6 target = edge.Target;
			bool straight = style == 1;
			bool withCorners = style == 3;
			Cqsf nodes = info.Nodes;
			// Row length is the rounded-up square root of the node count. Example: 10 nodes give
			// ceil(3.16) = 4.
			int rowLength = gqw7.a(Math.Ceiling(Math.Sqrt(nodes.Count)));
			nodeHider.vY6M(nodes, true);
			NqCc incomingEdges = graph.IjbT();
			string startLabel;
			string endLabel;
			VVeD direction;
			// A one-character label serves both ends. A two-character label is resolved by
			// ChooseStartDirection, and a longer label uses its second character as the direction.
			if (label.Length > 1)
			{
				if (label.Length == 2)
				{
					string[] labels = new string[2];
					direction = ChooseStartDirection(info, edge, labels);
					startLabel = labels[0];
					endLabel = labels[1];
				}
				else
				{
					direction = VVeD.a(label[1]);
					startLabel = gqw7.a(label, 0, 2);
					endLabel = gqw7.a(label, 1, label.Length);
				}
			}
			else
			{
				direction = VVeD.a(label[0]);
				startLabel = label;
				endLabel = label;
			}
			zaldaNia.Algorithms.Edge startEdge = info.StartEdge;
			// The start edge may point into the chain or out of it, so the matching data and
			// paired edge are chosen by comparing its Source with the bypass edge's source.
			bool startReversed = startEdge.Source != source;
			graphTools.Kj26(startEdge);
			graphTools.a(startEdge, nodes.CqsZ(), startReversed ? reverseData : edgeData);
			zaldaNia.Algorithms.Edge firstEdge = startReversed ? layoutGraph.c(startEdge) : startEdge;
			layoutGraph.a(firstEdge, startLabel);
			layoutGraph.i(firstEdge);
			layoutGraph.a(firstEdge, layoutGraph.Vjew(edge));
			CVEw.a(source, firstEdge, edge, false);
			int count = 0;
			// Straight layout keeps the label direction; other styles start with direction.b().
			VVeD currentDirection = straight ? direction : direction.b();
			rAp6 previous = nodes.CqsZ();
			incomingEdges.Set(previous, startEdge);
			bool turnLeft = true;
			rAp6 olderRowStart = null;
			rAp6 rowStart = nodes.CqsZ();
			fqJR cursor = info.Edges.thhs();
			while (cursor.vj5N())
			{
				zaldaNia.Algorithms.Edge chainEdge = cursor.SjnK;
				rAp6 next = chainEdge.jAye(previous);
				incomingEdges.Set(next, chainEdge);
				bool forward = chainEdge.Source == previous;
				graphTools.Kj26(chainEdge);
				graphTools.a(chainEdge, next, forward ? edgeData : reverseData);
				zaldaNia.Algorithms.Edge directedEdge = chainEdge.Source == previous ? chainEdge : layoutGraph.c(chainEdge);
				// Turning rule: count is checked before it is incremented, so with rowLength 4
				// three edges keep currentDirection and the fourth turns. count then resets and
				// turnLeft flips, so successive rows alternate their turns.
				if (!straight && count == rowLength - 1)
				{
					VVeD turn = turnLeft ? currentDirection.a() : currentDirection.b();
					VVeD after = turnLeft ? turn.a() : turn.b();
					if (withCorners)
					{
						layoutGraph.a(directedEdge, currentDirection.ToString() + turn.ToString() + after.ToString());
					}
					else
					{
						layoutGraph.a(directedEdge, turn.ToString());
					}
					// From the second turn on, a connecting edge joins the current node to the row
					// start two rows back.
					if (olderRowStart != null)
					{
						AddTurnEdge(previous, olderRowStart, turn.c(), turnLeft, incomingEdges);
					}
					if (withCorners)
					{
						AddTurnEdge(next, previous, turn.c(), !turnLeft, incomingEdges);
					}
					olderRowStart = rowStart;
					rowStart = next;
					currentDirection = after;
					count = 0;
					turnLeft = !turnLeft;
				}
				else
				{
					layoutGraph.a(directedEdge, currentDirection);
					count++;
				}
				layoutGraph.i(directedEdge);
				previous = next;
				cursor.fj57();
			}
			// The bypass edge pair is re-attached from the chain's last node to the original
			// target, with the direction of the pair kept as it was found.
			if (!info.BypassReversed)
			{
				graph.xjbG(edge, nodes.mqsy(), target);
				graph.xjbG(reverse, target, nodes.mqsy());
				layoutGraph.a(edge, endLabel);
				layoutGraph.i(edge);
				if (path != null)
				{
					graph.xjbG(info.BypassEdge, nodes.mqsy(), path.RhhD().Target);
					if (path.Vhha() != edge)
					{
						path.bqOR(edge);
						graphTools.a(info.BypassEdge, path, (EVuh) 0);
					}
				}
			}
			else
			{
				// For a reversed bypass, each remaining path segment and its pair are reversed and
				// swap labels and values, so the path still runs in the direction of the bypass.
				int reverseValue = layoutGraph.Vjew(reverse);
				if (path != null)
				{
					graph.xjbG(info.BypassEdge, path.RhhD().Target, nodes.mqsy());
					fqJR pathCursor = path.thhs();
					while (pathCursor.vj5N())
					{
						if (pathCursor.SjnK != edge)
						{
							zaldaNia.Algorithms.Edge segment = pathCursor.SjnK;
							zaldaNia.Algorithms.Edge segmentReverse = layoutGraph.c(segment);
							zaldaNia.Algorithms.Edge segmentNeighbor = graphTools.p(segment);
							zaldaNia.Algorithms.Edge reverseNeighbor = graphTools.p(segmentReverse);
							int segmentValue = layoutGraph.Vjew(segment);
							int segmentReverseValue = layoutGraph.Vjew(segmentReverse);
							string segmentReverseLabel = layoutGraph.BjeZ(segmentReverse);
							graph.ReverseEdge(segment);
							graph.ReverseEdge(segmentReverse);
							layoutGraph.a(segment, segmentReverseLabel);
							layoutGraph.i(segment);
							layoutGraph.a(segment, segmentReverseValue);
							layoutGraph.a(segmentReverse, segmentValue);
							CVEw.a(segment.Source, segment, reverseNeighbor, false);
							CVEw.a(segmentReverse.Source, segmentReverse, segmentNeighbor, false);
						}
						pathCursor.fj57();
					}
				}
				graph.xjbG(edge, target, nodes.mqsy());
				CVEw.a(target, edge, reverse, false);
				graph.xjbG(reverse, nodes.mqsy(), target);
				if (path != null)
				{
					path.LqOx();
					if (path.RhhD() != edge)
					{
						path.Add(edge);
					}
					graphTools.a(info.BypassEdge, path, (EVuh) 0);
				}
				layoutGraph.a(reverse, endLabel);
				layoutGraph.i(reverse);
				layoutGraph.a(edge, reverseValue);
			}
			// A closing connecting edge is added only if the walk ended exactly at a turn point
			// and at least one earlier row start exists.
			if (!straight && olderRowStart != null && count == rowLength - 1)
			{
				VVeD closingTurn = turnLeft ? currentDirection.b() : currentDirection.a();
				AddTurnEdge(previous, olderRowStart, closingTurn, turnLeft, incomingEdges);
			}
			gqJh nodeCursor = info.Nodes.iqsw();
			while (nodeCursor.vj5N())
			{
				layoutGraph.c(nodeCursor.qjnJ);
				nodeCursor.fj57();
			}
			// Returns the map of each node's incoming chain edge, which AddTurnEdge read.
			graph.Djb6(incomingEdges);
		}

		/// <summary>
		/// Picks a direction for a two-character label. It hides the start edge and the chain edges
		/// while testing so they do not count as occupying directions, restores them, and prefers
		/// the first character, then the second. If neither fits, the start label also gets the
		/// first character appended.
		/// </summary>
		private VVeD ChooseStartDirection(ChainInfo info, zaldaNia.Algorithms.Edge edge, string[] labels)
		{
			string label = layoutGraph.BjeZ(edge);
			zaldaNia.Algorithms.Graph graph = layoutGraph.a();
			VVeD first = VVeD.a(label[0]);
			VVeD second = VVeD.a(label[1]);
			graph.xjbP(info.StartEdge);
			fqJR hideCursor = info.Edges.thhs();
			while (hideCursor.vj5N())
			{
				graph.xjbP(hideCursor.SjnK);
				hideCursor.fj57();
			}
			bool startFits = CanStartWith(edge, first, second, true);
			bool endFits = CanStartWith(edge, first, second, false);
			fqJR restoreCursor = info.Edges.thhs();
			while (restoreCursor.vj5N())
			{
				graph.Ajbj(restoreCursor.SjnK);
				restoreCursor.fj57();
			}
			graph.Ajbj(info.StartEdge);
			if (startFits)
			{
				labels[0] = first.ToString();
				labels[1] = label;
				return first;
			}
			if (endFits)
			{
				labels[0] = label;
				labels[1] = second.ToString();
				return second;
			}
			labels[0] = label + first.ToString();
			labels[1] = label;
			return first;
		}

		/// <summary>
		/// Tests whether an end of the edge is free in direction required. It fails if another edge
		/// there already has that direction with a one-character label and a target that does not
		/// pass sj2T. It then inspects the neighbour edge returned by p or q, depending on
		/// following. At the target end both directions are taken through c().
		/// </summary>
		private bool CanStartWith(zaldaNia.Algorithms.Edge edge, VVeD first, VVeD second, bool atSource)
		{
			VVeD required;
			VVeD following;
			if (atSource)
			{
				required = first;
				following = second;
			}
			else
			{
				required = second.c();
				following = first.c();
			}
			rAp6 node = atSource ? edge.Source : edge.Target;
			fqJR cursor = node.BApE(null);
			while (cursor.vj5N())
			{
				zaldaNia.Algorithms.Edge other = cursor.SjnK;
				if (layoutGraph.Kj26(other).b(required) && !layoutGraph.sj2T(other.Target) && layoutGraph.BjeZ(other).Length == 1)
				{
					return false;
				}
				cursor.fj57();
			}
			zaldaNia.Algorithms.Edge neighbor;
			if (!following.a().b(required))
			{
				zaldaNia.Algorithms.Edge start = atSource ? edge : layoutGraph.c(edge);
				neighbor = graphTools.q(start);
			}
			else
			{
				zaldaNia.Algorithms.Edge start = atSource ? edge : layoutGraph.c(edge);
				neighbor = graphTools.p(start);
			}
			if (!layoutGraph.Kj26(neighbor).b(required))
			{
				return true;
			}
			string label = GetCombinedLabel(neighbor);
			// The second label character of the neighbour, including a bend continuation, decides
			// whether it conflicts with the direction that follows.
			VVeD labelDirection = VVeD.a(label[1]);
			if (labelDirection.b(following))
			{
				return false;
			}
			if (!labelDirection.b(following.c()))
			{
				return true;
			}
			if (label.Length != 2)
			{
				return true;
			}
			return !HasSiblingInSameDirection(layoutGraph.c(neighbor));
		}

		/// <summary>
		/// When the target passes sj2T, appends the label of the target's other edge (GApt or LApa,
		/// whichever is not the paired edge) to this edge's label.
		/// </summary>
		private string GetCombinedLabel(zaldaNia.Algorithms.Edge edge)
		{
			rAp6 target = edge.Target;
			if (layoutGraph.sj2T(target))
			{
				zaldaNia.Algorithms.Edge next = (target.GApt == layoutGraph.c(edge)) ? target.LApa : target.GApt;
				return layoutGraph.BjeZ(edge) + layoutGraph.BjeZ(next);
			}
			return layoutGraph.BjeZ(edge);
		}

		/// <summary>
		/// True if any edge returned by BApE at the edge's source has the same Kj26 direction as
		/// this edge.
		/// </summary>
		private bool HasSiblingInSameDirection(zaldaNia.Algorithms.Edge edge)
		{
			fqJR cursor = edge.Source.BApE(null);
			while (cursor.vj5N())
			{
				zaldaNia.Algorithms.Edge other = cursor.SjnK;
				if (layoutGraph.Kj26(other).b(layoutGraph.Kj26(edge)))
				{
					return true;
				}
				cursor.fj57();
			}
			return false;
		}

		/// <summary>
		/// AttachNode is recomputed here as the source of EndNode.CApn, replacing the value b
		/// stored. The entry edge's last label character gives the starting direction.
		/// </summary>
		private void ArrangeOpenChain(ChainInfo info)
		{
			nodeHider.vY6M(info.Nodes, true);
			info.AttachNode = info.EndNode.CApn.Source;
			zaldaNia.Algorithms.Edge entryEdge = info.AttachNode.aApi(info.EndNode);
			string label = layoutGraph.BjeZ(entryEdge);
			VVeD direction = VVeD.a(label[label.Length - 1]);
			LayOutChain(info, entryEdge, direction);
			layoutGraph.c(info.EndNode);
			gqJh nodeCursor = info.Nodes.iqsw();
			while (nodeCursor.vj5N())
			{
				layoutGraph.c(nodeCursor.qjnJ);
				nodeCursor.fj57();
			}
		}

		/// <summary>
		/// Lays out an open chain or the single loop and writes direction labels, adding connecting
		/// edges at turns unless the style is straight. In the single-loop case AttachNode is
		/// appended to Nodes, which changes the list for later readers.
		/// </summary>
		private void LayOutChain(ChainInfo info, zaldaNia.Algorithms.Edge entryEdge, VVeD initialDirection)
		{
			bool straight = style == 1;
			bool withCorners = style == 3;
			rAp6 previous = info.AttachNode;
			if (singleCycle)
			{
				info.Nodes.Add(info.AttachNode);
			}
			int rowLength = gqw7.a(Math.Ceiling(Math.Sqrt(info.Nodes.Count)));
			// remaining counts down per edge and resets to rowLength after reaching 1. A turn
			// happens when it equals rowLength. Example: an open chain with rowLength 3 starts at
			// 3, so the entry edge is skipped and the 4th, 7th and later edges turn.
			int remaining = 0;
			NqCc incomingEdges = null;
			if (!straight)
			{
				remaining = singleCycle ? rowLength - 1 : rowLength;
				incomingEdges = layoutGraph.a().IjbT();
			}
			rAp6 olderRowStart = null;
			rAp6 rowStart = null;
			bool turnLeft = true;
			VVeD direction = initialDirection;
			// The entry edge is prepended so the walk starts at the attach node, and it is taken
			// off again after the loop.
			if (!singleCycle && entryEdge != null)
			{
				info.Edges.bqOR(entryEdge);
			}
			fqJR cursor = info.Edges.thhs();
			while (cursor.vj5N())
			{
				zaldaNia.Algorithms.Edge chainEdge = cursor.SjnK;
				rAp6 next = chainEdge.jAye(previous);
				if (incomingEdges != null)
				{
					incomingEdges.Set(next, chainEdge);
				}
				if (previous == info.AttachNode)
				{
					rowStart = singleCycle ? info.AttachNode : next;
				}
				// On an open chain the edge leaving the attach node is the entry edge, which
				// already carries its label, so it is not relabelled.
				if (previous != info.AttachNode || singleCycle)
				{
					graphTools.Kj26(chainEdge);
					if (entryEdge == null)
					{
						graphTools.GjMK(chainEdge);
					}
					else
					{
						graphTools.a(chainEdge, next, layoutGraph.d(entryEdge));
					}
					// Edges recorded as reversed in b are labelled through their paired edge so
					// labels follow the walking direction.
					zaldaNia.Algorithms.Edge directedEdge = info.IsReversed(chainEdge) ? layoutGraph.c(chainEdge) : chainEdge;
					if (remaining != rowLength)
					{
						layoutGraph.a(directedEdge, direction.ToString());
					}
					else
					{
						VVeD turn = turnLeft ? direction.a() : direction.b();
						VVeD after = turnLeft ? turn.a() : turn.b();
						if (withCorners)
						{
							layoutGraph.a(directedEdge, direction.ToString() + turn.ToString() + after.ToString());
						}
						else
						{
							layoutGraph.a(directedEdge, turn.ToString());
						}
						if (olderRowStart != null)
						{
							AddTurnEdge(previous, olderRowStart, turn.c(), turnLeft, incomingEdges);
						}
						if (withCorners)
						{
							AddTurnEdge(next, previous, turn.c(), !turnLeft, incomingEdges);
						}
						olderRowStart = rowStart;
						rowStart = next;
						direction = after;
						turnLeft = !turnLeft;
					}
					layoutGraph.i(directedEdge);
				}
				previous = next;
				if (remaining == 1)
				{
					remaining = rowLength;
				}
				else
				{
					remaining--;
				}
				cursor.fj57();
			}
			if (!singleCycle && entryEdge != null)
			{
				info.Edges.Ohh8();
			}
			if (incomingEdges != null)
			{
				layoutGraph.a().Djb6(incomingEdges);
			}
		}

		/// <summary>
		/// Creates a connecting edge between two rows and orders it next to each endpoint's
		/// incoming chain edge, with that edge flipped to face outward. It labels the edge with a
		/// direction, gives it a zeroed Tlcn in edgeLayouts, and records it in addedEdges for later
		/// removal.
		/// </summary>
		private void AddTurnEdge(rAp6 startNode, rAp6 endNode, VVeD direction, bool clockwise, NqCc incomingEdges)
		{
			zaldaNia.Algorithms.Edge edge = graphTools.j().fjbV(startNode, endNode);
			if (incomingEdges.Get(startNode) != null)
			{
				zaldaNia.Algorithms.Edge startNeighbor = (zaldaNia.Algorithms.Edge) incomingEdges.Get(startNode);
				if (startNeighbor.Target == startNode)
				{
					startNeighbor = layoutGraph.c(startNeighbor);
				}
				CVEw.a(startNode, edge, startNeighbor, clockwise);
				graphTools.Kj26(edge);
			}
			// GjMK returns the paired edge, which is ordered at the end node.
			zaldaNia.Algorithms.Edge counterpart = graphTools.GjMK(edge);
			if (incomingEdges.Get(endNode) != null)
			{
				zaldaNia.Algorithms.Edge endNeighbor = (zaldaNia.Algorithms.Edge) incomingEdges.Get(endNode);
				if (endNeighbor.Target == endNode)
				{
					endNeighbor = layoutGraph.c(endNeighbor);
				}
				CVEw.a(endNode, counterpart, endNeighbor, clockwise);
			}
			layoutGraph.a(edge, direction.ToString());
			layoutGraph.i(edge);
			if (addedEdges == null)
			{
				addedEdges = new Phhn();
			}
			addedEdges.Add(edge);
			Tlcn edgeLayout = new Tlcn();
			edgeLayout.OjNS(0d);
			edgeLayout.IjNQ(0d);
			edgeLayout.vYRL(0d);
			edgeLayouts.Set(edge, edgeLayout);
		}

		/// <summary>
		/// Cleanup after layout: deletes every added connecting edge and drops the chain state, so
		/// later c(), d() and layout calls return early.
		/// </summary>
		public virtual void d(LqyC graph)
		{
			RemoveAddedEdges(graph);
			chains = null;
			nodeHider = null;
		}

		private void RemoveAddedEdges(LqyC graph)
		{
			if (addedEdges == null || addedEdges.kqOp())
			{
				return;
			}
			fqJR cursor = addedEdges.thhs();
			while (cursor.vj5N())
			{
				graph.kjbl(cursor.SjnK);
				cursor.fj57();
			}
			addedEdges = null;
		}

		/// <summary>
		/// Takes each bypass edge out of the graph with xjbP; f puts them back with Ajbj, the same
		/// pair ChooseStartDirection uses.
		/// </summary>
		public virtual void e(LqyC graph)
		{
			if (chains == null || mqf8.b(chains))
			{
				return;
			}
			IIterator iterator = mqf8.c(chains);
			while (iterator.HasNext())
			{
				ChainInfo info = (ChainInfo) iterator.Next();
				if (info.BothEndsAttached)
				{
					graph.xjbP(info.BypassEdge);
				}
			}
		}

		public virtual void f(LqyC graph)
		{
			if (chains == null || mqf8.b(chains))
			{
				return;
			}
			IIterator iterator = mqf8.c(chains);
			while (iterator.HasNext())
			{
				ChainInfo info = (ChainInfo) iterator.Next();
				if (info.BothEndsAttached)
				{
					graph.Ajbj(info.BypassEdge);
				}
			}
		}

		/// <summary>
		/// Boolean provider that answers true exactly for members of the given set; the set is
		/// held, not copied.
		/// </summary>
		private sealed class IgnoredNodesPredicate : DataProviderBase
		{
			private readonly ISet<object> nodes;

			public IgnoredNodesPredicate(ISet<object> ignoredNodes)
			{
				nodes = ignoredNodes;
			}

			public override bool GetBool(object node)
			{
				return nodes.Contains(node);
			}
		}

		/// <summary>
		/// Per-chain state. Nodes and Edges are in chain order. EndNode is set only for open
		/// chains, while StartEdge, BypassEdge and BypassReversed are set only when
		/// BothEndsAttached is true.
		/// </summary>
		private class ChainInfo
		{
			internal rAp6 AttachNode;

			internal bool BothEndsAttached;

			internal readonly Cqsf Nodes;

			internal readonly Phhn Edges;

			/// <summary>
			/// Created on the first MarkReversed call, so IsReversed returns false for chains with
			/// no reversed edges.
			/// </summary>
			private ISet<object> reversedEdges;

			internal rAp6 EndNode;

			internal zaldaNia.Algorithms.Edge StartEdge;

			internal zaldaNia.Algorithms.Edge BypassEdge;

			internal bool BypassReversed;

			public ChainInfo(Cqsf nodes, Phhn edges)
			{
				Nodes = nodes;
				Edges = edges;
			}

			internal virtual void MarkReversed(zaldaNia.Algorithms.Edge edge)
			{
				if (reversedEdges == null)
				{
					reversedEdges = new oqwb();
				}
				reversedEdges.Add(edge);
			}

			internal virtual bool IsReversed(zaldaNia.Algorithms.Edge edge)
			{
				return reversedEdges != null && reversedEdges.Contains(edge);
			}
		}
	}
}
