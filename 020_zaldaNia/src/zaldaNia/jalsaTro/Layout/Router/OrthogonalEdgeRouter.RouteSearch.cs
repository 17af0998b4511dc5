/*
 * Finds one route between a source and a target node with a Dijkstra-style bidirectional search on
 * a routing graph. Two priority queues take turns expanding one node each and share one status
 * map, per-node distance maps and predecessor and successor edge maps. When a frontier reaches a
 * node the other side has opened or closed, IsAdmissible checks ordering limits before that
 * meeting node's path can become the best. With a positive crossing cost, InsertSplitNode splits
 * nodes when they are first reached; afterwards CollapseSplitPath and UnsplitEdges undo the
 * splits. RerouteSelectedEdges temporarily swaps a marked edge map in under the selected-edges
 * key, reruns routing steps and restores the previous map.
 */
using System;
using System.Collections;

using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout.Router
{
	public partial class OrthogonalEdgeRouter : RouterBase
	{
		/// <summary>
		/// Per-node search states kept in nodeStatus; a node is open or closed on the forward
		/// (source) side or the backward (target) side, and meetings are detected when a frontier
		/// reaches a node carrying the other side's state.
		/// </summary>
		private const int StatusUnvisited = 0;
		private const int StatusBackwardOpen = 16;
		private const int StatusForwardOpen = 64;
		private const int StatusBackwardClosed = 144;
		private const int StatusForwardClosed = 192;

		/// <summary>
		/// Returns the cheapest source-to-target path found, or an empty list if the frontiers
		/// never meet; throws for directed searches, and when crossings are priced it undoes all
		/// node splits before returning.
		/// </summary>
		private EdgeList FindRoute(Graph searchGraph, Node source, Node target, bool directed, IEdgeMap costMap, EdgeCandidate candidate)
		{
			Edge candidateEdge = candidate.b();
			// The reversed flags record whether the source lies past the target on each axis; they
			// decide which side of each node faces the other node.
			bool reversedX = graphData.hkab(candidateEdge.Source) > graphData.hkab(candidateEdge.Target);
			bool reversedY = graphData.ffaj(candidateEdge.Source) > graphData.ffaj(candidateEdge.Target);
			// A bound on the side facing the other node is always kept; a bound facing away is
			// kept only if IsSideFree allows it, otherwise it opens to Double.MinValue or
			// MaxValue. Example: source hkab 0 with lksofokrf 20 and target hkab 100 gives
			// sourceMaxX 20, and sourceMinX is 0 or MinValue.
			double sourceMinX = reversedX || IsSideFree(candidate, true, true, reversedX) ? graphData.hkab(candidateEdge.Source) : Double.MinValue;
			double sourceMaxX = !reversedX || IsSideFree(candidate, true, true, reversedX) ? graphData.hkab(candidateEdge.Source) + graphData.lksofokrf(candidateEdge.Source) : Double.MaxValue;
			double targetMinX = !reversedX || IsSideFree(candidate, false, true, reversedX) ? graphData.hkab(candidateEdge.Target) : Double.MinValue;
			double targetMaxX = reversedX || IsSideFree(candidate, false, true, reversedX) ? graphData.hkab(candidateEdge.Target) + graphData.lksofokrf(candidateEdge.Target) : Double.MaxValue;
			double sourceMinY = reversedY || IsSideFree(candidate, true, false, reversedY) ? graphData.ffaj(candidateEdge.Source) : Double.MinValue;
			double sourceMaxY = !reversedY || IsSideFree(candidate, true, false, reversedY) ? graphData.ffaj(candidateEdge.Source) + graphData.aqqlphgj(candidateEdge.Source) : Double.MaxValue;
			double targetMinY = !reversedY || IsSideFree(candidate, false, false, reversedY) ? graphData.ffaj(candidateEdge.Target) : Double.MinValue;
			double targetMaxY = reversedY || IsSideFree(candidate, false, false, reversedY) ? graphData.ffaj(candidateEdge.Target) + graphData.aqqlphgj(candidateEdge.Target) : Double.MaxValue;
			tdtjqcdoljfjjt forwardQueue;
			tdtjqcdoljfjjt backwardQueue;
			EdgeList bestPath = null;

			// All shared per-node and per-edge state is reset here, so earlier searches leave no
			// distances or penalties behind.
			nodeStatus.fffoncsa(StatusUnvisited);
			sourceDistances.fffoncsa(Double.PositiveInfinity);
			targetDistances.fffoncsa(Double.PositiveInfinity);
			edgeCosts.fffoncsa(0.0);
			double forwardDistance;
			double backwardDistance;
			// Both weights stay 1.0 unless weights and bends are both on; then they split one
			// unit, so a ratio of 0.7 gives 0.7 for distance and 0.3 for bends.
			double distanceWeight = 1.0;
			double bendWeight = 1.0;
			if (useWeights && useBends)
			{
				distanceWeight = centerToSpaceRatio;
				bendWeight = 1.0 - distanceWeight;
			}
			bool done = false;
			bool stop = false;
			double bestCost = Double.PositiveInfinity;
			if (directed)
			{
				throw new System.InvalidOperationException("No logic for directed graphs.");
			}
			// Each queue gets its own node map, passed as both of its index arguments.
			INodeMap forwardIndex = nfts.sbeagdkoejkioooifkn();
			forwardQueue = new tdtjqcdoljfjjt(searchGraph.NodeCount, forwardIndex, forwardIndex);
			INodeMap backwardIndex = nfts.sbeagdkoejkioooifkn();
			backwardQueue = new tdtjqcdoljfjjt(searchGraph.NodeCount, backwardIndex, backwardIndex);
			// Both searches start at priority 0, and the two endpoints are marked open on their
			// own side, so each can be met by the other frontier.
			forwardQueue.Add(source, 0.0);
			nodeStatus.SetInt(source, StatusForwardOpen);
			backwardQueue.Add(target, 0.0);
			nodeStatus.SetInt(target, StatusBackwardOpen);
			backwardDistance = 0;
			forwardDistance = 0;

			if (hasPenalties)
			{
				ComputeCandidateRoutes();
			}

			// The anchor and the two maximum spans feed the distance penalty below, which is
			// scaled by the span of the axis in use.
			Point2D anchor = a(connectingEdge);
			double maxDistanceX = Math.Max(Math.Abs(anchor.a - leftBound), Math.Abs(anchor.a - maximumCost));
			double maxDistanceY = Math.Max(Math.Abs(anchor.b - minimumWidth), Math.Abs(anchor.b - bottomBound));
			double range = 0;

			// Each pass expands at most one forward node and then at most one backward node.
			while (!done)
			{
				bool forwardStepped = false;
				while (!forwardQueue.Empty && !forwardStepped)
				{
					forwardStepped = true;
					forwardDistance = forwardQueue.MinPriority;
					// Standard bidirectional stop: once the smallest open forward distance plus
					// the last backward minimum exceeds the best meeting cost, no cheaper path can
					// appear. Ties keep searching, and with bestCost still infinite this never
					// fires.
					if (forwardDistance + backwardDistance > bestCost)
					{
						stop = true;
						break;
					}

					// The minimum is read before removal, so forwardDistance is the settled
					// distance of this node.
					Node current = (Node) forwardQueue.qbjidrdgn();
					nodeStatus.SetInt(current, StatusForwardClosed);
					NodeRouteInfo2 info = (NodeRouteInfo2) edgeRouteSelection.Get(current);
					// The default limit is the source bound facing away from the target; for a
					// node whose info reports aa(), the walk goes back along predecessor edges
					// past further aa() nodes to the first one that doesn't, and that node's z or
					// q becomes the limit.
					double limitX = reversedX ? sourceMaxX : sourceMinX;
					if (IsFirstModeSet() && info != null && info.aa())
					{
						NodeRouteInfo2 chainInfo = info;
						Node chainNode = current;
						while (chainInfo != null && chainInfo.aa())
						{
							chainNode = ((Edge) predEdgeMap.Get(chainNode)).ronektcm(chainNode);
							chainInfo = chainNode != null ? (NodeRouteInfo2) edgeRouteSelection.Get(chainNode) : null;
						}
						if (chainInfo != null)
						{
							limitX = reversedX ? chainInfo.z() : chainInfo.q();
						}
					}
					// Same walk for the second mode, stopping at the first predecessor whose info
					// reports aa().
					double limitY = reversedY ? sourceMaxY : sourceMinY;
					if (IsSecondModeSet() && info != null && !info.aa())
					{
						NodeRouteInfo2 chainInfo = info;
						Node chainNode = current;
						while (chainInfo != null && !chainInfo.aa())
						{
							chainNode = ((Edge) predEdgeMap.Get(chainNode)).ronektcm(chainNode);
							chainInfo = chainNode != null ? (NodeRouteInfo2) edgeRouteSelection.Get(chainNode) : null;
						}
						if (chainInfo != null)
						{
							limitY = reversedY ? chainInfo.z() : chainInfo.q();
						}
					}

					// range keeps its last value when info is null, so the penalty below may use
					// the span of an earlier node.
					if (useWeights && info != null)
					{
						range = info.aa() ? maxDistanceY : maxDistanceX;
					}
					double extent = 0.0;
					if (useBends && info != null)
					{
						extent = a(current);
					}

					// Outgoing edges are scanned first, then incoming ones, so the graph is
					// searched as undirected.
					bool outgoing = true;
					Edge edge = current.namgsalcjlat;
					while (true)
					{
						if (edge == null)
						{
							if (!outgoing || current.InDegree <= 0)
								break;
							outgoing = false;
							edge = current.FirstInEdge;
						}

						Node neighbor = edge.ronektcm(current);
						int status = nodeStatus.GetInt(neighbor);
						NodeRouteInfo2 neighborInfo = (NodeRouteInfo2) edgeRouteSelection.Get(neighbor);
						// Nodes without route info are always allowed; otherwise a node whose aa()
						// is false must have its q..z interval overlap the window from the current
						// limit to the target's far bound. Example, not reversed: limit 10 and
						// targetMaxX 50 accept q 40, z 60 but reject q 0, z 8.
						bool allowed = !IsAnyModeSet() || neighborInfo == null;
						if (!allowed && IsFirstModeSet())
						{
							allowed = (neighborInfo.aa() && !IsSecondModeSet()) ||
								(!neighborInfo.aa() && ((!reversedX && neighborInfo.z() >= limitX && neighborInfo.q() <= targetMaxX) || (reversedX && neighborInfo.q() <= limitX && neighborInfo.z() >= targetMinX)));
						}
						if (!allowed && IsSecondModeSet())
						{
							allowed = (!neighborInfo.aa() && !IsFirstModeSet()) ||
								(neighborInfo.aa() && ((!reversedY && neighborInfo.z() >= limitY && neighborInfo.q() <= targetMaxY) || (reversedY && neighborInfo.q() <= limitY && neighborInfo.z() >= targetMinY)));
						}
						// Closed forward nodes are final and never relaxed again.
						if (status != StatusForwardClosed && allowed)
						{
							// The edge cost is the base cost plus a penalty; the penalty starts
							// from the value saved for this edge on an earlier relaxation.
							double distance = forwardDistance + costMap.GetDouble(edge);
							double penalty = edgeCosts.GetDouble(edge);
							if (useWeights && info != null && neighborInfo != null)
							{
								bool horizontal = info.aa();
								double anchorCoordinate = horizontal ? anchor.b : anchor.a;
								double neighborCoordinate = horizontal ? neighborInfo.r() : neighborInfo.s();
								// The distance term replaces the saved penalty; 2*range+1 keeps
								// the divisor positive when range is 0. Example: weight 0.5,
								// offset 10, range 20 gives 0.5*10/41, about 0.12.
								penalty = distanceWeight * (Math.Abs(anchorCoordinate - neighborCoordinate) / (2.0 * range + 1));
							}
							if (useBends && info != null && neighborInfo != null)
							{
								// Bend term: wider neighbor extents than the current node's cost
								// less. Example: extent 30, size 10, weight 0.5 adds 0.5*20/61,
								// about 0.16.
								double size = info.aa() ? neighborInfo.b.b - neighborInfo.deq.b : neighborInfo.b.a - neighborInfo.deq.a;
								penalty += bendWeight * ((extent - size) / (2.0 * extent + 1));
							}
							if (hasPenalties)
							{
								NodeRouteInfo routeInfo = (NodeRouteInfo) edgeRouteSelection.Get(neighbor);
								if (routeInfo != null)
								{
									penalty += routeInfo.h();
								}
							}
							// The penalty is saved per edge so the other frontier starts from it
							// when it relaxes the same edge.
							distance += penalty;
							edgeCosts.SetDouble(edge, penalty);

							switch (status)
							{
								case StatusUnvisited:
									// The split happens before the node enters the queue; the edge
									// group holding current stays on neighbor, so the edge just
									// relaxed still ends at it.
									if (HasCrossingCost())
									{
										InsertSplitNode(neighbor, current, splitMap, source, target, costMap);
									}
									forwardQueue.Add(neighbor, distance);
									sourceDistances.SetDouble(neighbor, distance);
									nodeStatus.SetInt(neighbor, StatusForwardOpen);
									predEdgeMap.Set(neighbor, edge);
									break;
								// Only a distance smaller than the neighbor's current queue
								// priority replaces its entry and predecessor.
								case StatusForwardOpen:
									if (distance < forwardQueue.dmfjkctlgrf(neighbor))
									{
										forwardQueue.ijdcsqpeagfcrnlb(neighbor, distance);
										sourceDistances.SetDouble(neighbor, distance);
										predEdgeMap.Set(neighbor, edge);
									}
									break;
								// A node already reached from the target side is a meeting point;
								// its predecessor is set so the forward chain runs through it
								// before the path is built.
								case StatusBackwardOpen:
								case StatusBackwardClosed:
									if (IsAdmissible(current, info, neighbor, neighborInfo, true, reversedX, reversedY))
									{
										predEdgeMap.Set(neighbor, edge);
										double total = distance + targetDistances.GetDouble(neighbor);
										if (total < bestCost)
										{
											bestPath = a(source, neighbor, target);
											bestCost = total;
										}
									}
									break;
							}
						}
						edge = outgoing ? edge.NextOutEdge : edge.NextInEdge;
					}
				}

				// If the forward half hit the stop test, the backward half is skipped for this
				// pass.
				bool backwardStepped = stop;
				while (!backwardQueue.Empty && !backwardStepped)
				{
					backwardStepped = true;
					// Mirror of the forward expansion: targetDistances, succEdgeMap and the
					// backward states replace their forward counterparts, and the limits start
					// from the target's side facing away from the source.
					backwardDistance = backwardQueue.MinPriority;
					if (backwardDistance + forwardDistance > bestCost)
					{
						stop = true;
						break;
					}

					Node current = (Node) backwardQueue.qbjidrdgn();
					nodeStatus.SetInt(current, StatusBackwardClosed);
					NodeRouteInfo2 info = (NodeRouteInfo2) edgeRouteSelection.Get(current);
					double limitX = reversedX ? targetMinX : targetMaxX;
					if (IsFirstModeSet() && info != null && info.aa())
					{
						NodeRouteInfo2 chainInfo = info;
						Node chainNode = current;
						while (chainInfo != null && chainInfo.aa())
						{
							chainNode = ((Edge) succEdgeMap.Get(chainNode)).ronektcm(chainNode);
							chainInfo = chainNode != null ? (NodeRouteInfo2) edgeRouteSelection.Get(chainNode) : null;
						}
						if (chainInfo != null)
						{
							limitX = reversedX ? chainInfo.q() : chainInfo.z();
						}
					}
					double limitY = reversedY ? targetMinY : targetMaxY;
					if (IsSecondModeSet() && info != null && !info.aa())
					{
						NodeRouteInfo2 chainInfo = info;
						Node chainNode = current;
						while (chainInfo != null && !chainInfo.aa())
						{
							chainNode = ((Edge) succEdgeMap.Get(chainNode)).ronektcm(chainNode);
							chainInfo = chainNode != null ? (NodeRouteInfo2) edgeRouteSelection.Get(chainNode) : null;
						}
						if (chainInfo != null)
						{
							limitY = reversedY ? chainInfo.q() : chainInfo.z();
						}
					}

					if (useWeights && info != null)
					{
						range = info.aa() ? maxDistanceY : maxDistanceX;
					}
					double extent = 0;
					if (useBends && info != null)
					{
						extent = a(current);
					}

					bool outgoing = true;
					Edge edge = current.namgsalcjlat;
					while (true)
					{
						if (edge == null)
						{
							if (!outgoing || current.InDegree <= 0)
								break;
							outgoing = false;
							edge = current.FirstInEdge;
						}

						Node neighbor = edge.ronektcm(current);
						int status = nodeStatus.GetInt(neighbor);
						NodeRouteInfo2 neighborInfo = (NodeRouteInfo2) edgeRouteSelection.Get(neighbor);
						// Window for the backward side: the neighbor's interval must overlap the
						// span from the current limit back to the source's near bound.
						bool allowed = !IsAnyModeSet() || neighborInfo == null;
						if (!allowed && IsFirstModeSet())
						{
							allowed = (neighborInfo.aa() && !IsSecondModeSet()) ||
								(!neighborInfo.aa() && ((!reversedX && neighborInfo.q() <= limitX && neighborInfo.z() >= sourceMinX) || (reversedX && neighborInfo.z() >= limitX && neighborInfo.q() <= sourceMaxX)));
						}
						if (!allowed && IsSecondModeSet())
						{
							allowed = (!neighborInfo.aa() && !IsFirstModeSet()) ||
								(neighborInfo.aa() && ((!reversedY && neighborInfo.q() <= limitY && neighborInfo.z() >= sourceMinY) || (reversedY && neighborInfo.z() >= limitY && neighborInfo.q() <= sourceMaxY)));
						}
						if (status != StatusBackwardClosed && allowed)
						{
							double distance = backwardDistance + costMap.GetDouble(edge);
							double penalty = edgeCosts.GetDouble(edge);
							if (useWeights && info != null && neighborInfo != null)
							{
								bool horizontal = info.aa();
								double anchorCoordinate = horizontal ? anchor.b : anchor.a;
								double neighborCoordinate = horizontal ? neighborInfo.r() : neighborInfo.s();
								penalty = distanceWeight * (Math.Abs(anchorCoordinate - neighborCoordinate) / (2.0 * range + 1));
							}
							if (useBends && info != null && neighborInfo != null)
							{
								double size = info.aa() ? neighborInfo.b.b - neighborInfo.deq.b : neighborInfo.b.a - neighborInfo.deq.a;
								penalty += bendWeight * ((extent - size) / (2.0 * extent + 1));
							}
							if (hasPenalties)
							{
								NodeRouteInfo routeInfo = (NodeRouteInfo) edgeRouteSelection.Get(neighbor);
								if (routeInfo != null)
								{
									penalty += routeInfo.h();
								}
							}
							distance += penalty;
							edgeCosts.SetDouble(edge, penalty);

							switch (status)
							{
								case StatusUnvisited:
									if (HasCrossingCost())
									{
										InsertSplitNode(neighbor, current, splitMap, source, target, costMap);
									}
									backwardQueue.Add(neighbor, distance);
									targetDistances.SetDouble(neighbor, distance);
									nodeStatus.SetInt(neighbor, StatusBackwardOpen);
									succEdgeMap.Set(neighbor, edge);
									break;
								case StatusBackwardOpen:
									if (distance < backwardQueue.dmfjkctlgrf(neighbor))
									{
										backwardQueue.ijdcsqpeagfcrnlb(neighbor, distance);
										targetDistances.SetDouble(neighbor, distance);
										succEdgeMap.Set(neighbor, edge);
									}
									break;
								// Meeting from the target side: the successor edge is set on the
								// forward-reached node so the backward chain joins it.
								case StatusForwardOpen:
								case StatusForwardClosed:
									if (IsAdmissible(current, info, neighbor, neighborInfo, false, reversedX, reversedY))
									{
										succEdgeMap.Set(neighbor, edge);
										double total = distance + sourceDistances.GetDouble(neighbor);
										if (total < bestCost)
										{
											bestPath = a(source, neighbor, target);
											bestCost = total;
										}
									}
									break;
							}
						}
						edge = outgoing ? edge.NextOutEdge : edge.NextInEdge;
					}
				}
				// The search also continues while only one queue still has nodes; it ends when
				// both are empty or the stop test fired.
				done = forwardQueue.Empty && backwardQueue.Empty ? true : stop;
			}
			// No meeting means no route; callers receive an empty list rather than null.
			if (bestPath == null)
			{
				bestPath = new EdgeList();
			}
			// The path must be collapsed before UnsplitEdges clears the split map, since
			// collapsing reads that map to spot helper edges.
			if (HasCrossingCost())
			{
				CollapseSplitPath(bestPath, splitMap);
				UnsplitEdges(searchGraph, splitMap);
			}

			return bestPath;
		}

		/// <summary>
		/// Decides whether joining the two frontiers at node and neighbor keeps the boundary limits
		/// in order; forward tells which of the two is on the source side.
		/// </summary>
		private bool IsAdmissible(Node node, NodeRouteInfo2 info, Node neighbor, NodeRouteInfo2 neighborInfo, bool forward, bool reversedX, bool reversedY)
		{
			// Without modes or route info on either node there is nothing to compare.
			if (!IsAnyModeSet() || neighborInfo == null || info == null)
			{
				return true;
			}
			if (IsFirstModeSet())
			{
				// Walks from the source-side node back along predecessors past aa() nodes; the
				// first node whose info doesn't report aa() supplies the source-side limit (z when
				// reversed, otherwise q).
				double siblLimit = Double.MaxValue;
				NodeRouteInfo2 siblPath = forward ? info : neighborInfo;
				Node siblNode = forward ? node : neighbor;
				while (siblPath != null && siblPath.aa())
				{
					Edge siblEdge = (Edge) predEdgeMap.Get(siblNode);
					siblNode = siblEdge != null ? siblEdge.ronektcm(siblNode) : null;
					siblPath = siblNode != null ? (NodeRouteInfo2) edgeRouteSelection.Get(siblNode) : null;
				}
				if (siblPath != null)
				{
					siblLimit = reversedX ? siblPath.z() : siblPath.q();
				}
				// MaxValue doubles as "not found", so a limit that is itself MaxValue skips the
				// check.
				if (siblLimit != Double.MaxValue)
				{
					double otherLimit;
					NodeRouteInfo2 otherPath = forward ? neighborInfo : info;
					Node otherNode = forward ? neighbor : node;
					while (otherPath != null && otherPath.aa())
					{
						Edge otherEdge = (Edge) succEdgeMap.Get(otherNode);
						otherNode = otherEdge != null ? otherEdge.ronektcm(otherNode) : null;
						otherPath = otherNode != null ? (NodeRouteInfo2) edgeRouteSelection.Get(otherNode) : null;
					}
					// The target-side walk follows successors; the two limits are compared only
					// when different info objects were found.
					if (otherPath != null && !(otherPath == siblPath))
					{
						otherLimit = reversedX ? otherPath.q() : otherPath.z();
						// Not reversed, the target-side limit must be larger. Example: source-side
						// q 10 and target-side z 40 pass; z 5 rejects the meeting.
						bool ordered = reversedX ? (otherLimit < siblLimit) : (otherLimit > siblLimit);
						if (!ordered)
						{
							return false;
						}
					}
				}
			}
			// Same test for the second mode, with the roles of aa() inverted and the Y reversal
			// flag.
			if (IsSecondModeSet())
			{
				double siblLimit = Double.MaxValue;
				NodeRouteInfo2 siblPath = forward ? info : neighborInfo;
				Node siblNode = forward ? node : neighbor;
				while (siblPath != null && !siblPath.aa())
				{
					Edge siblEdge = (Edge) predEdgeMap.Get(siblNode);
					siblNode = siblEdge != null ? siblEdge.ronektcm(siblNode) : null;
					siblPath = siblNode != null ? (NodeRouteInfo2) edgeRouteSelection.Get(siblNode) : null;
				}
				if (siblPath != null)
				{
					siblLimit = reversedY ? siblPath.z() : siblPath.q();
				}
				if (siblLimit != Double.MaxValue)
				{
					double otherLimit;
					NodeRouteInfo2 otherPath = forward ? neighborInfo : info;
					Node otherNode = forward ? neighbor : node;
					while (otherPath != null && !otherPath.aa())
					{
						Edge otherEdge = (Edge) succEdgeMap.Get(otherNode);
						otherNode = otherEdge != null ? otherEdge.ronektcm(otherNode) : null;
						otherPath = otherNode != null ? (NodeRouteInfo2) edgeRouteSelection.Get(otherNode) : null;
					}
					if (otherPath != null && !(otherPath == siblPath))
					{
						otherLimit = reversedY ? otherPath.q() : otherPath.z();
						bool ordered = reversedY ? (otherLimit < siblLimit) : (otherLimit > siblLimit);
						if (!ordered)
						{
							return false;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Gets or sets the cost of a crossing between a selected edge and another edge.
		/// </summary>
		public virtual double CrossingCost
		{
			get
			{
				return crossingPenalty;
			}
			
			set
			{
				this.crossingPenalty = value;
			}
			
		}
		
		public virtual bool Rerouting
		{
			get
			{
				return reroutingEnabled;
			}
			
			set
			{
				reroutingEnabled = value;
			}
			
		}

		/// <summary>
		/// Zero or negative crossing cost turns node splitting off entirely.
		/// </summary>
		internal virtual bool HasCrossingCost()
		{
			return this.crossingPenalty > 0.0;
		}

		/// <summary>
		/// An edge lies inside one split group when both endpoints map to the same non-null
		/// original node, as the helper edges do.
		/// </summary>
		internal virtual bool IsSplitEdge(Edge e, IDataMapReader splitMap)
		{
			object origSource = splitMap.Get(e.Source);
			object origTarget = splitMap.Get(e.Target);
			return origSource != null && origSource == origTarget;
		}

		/// <summary>
		/// Reattaches edges from nodes created by splitting to their original node, then clears the
		/// split map for every node.
		/// </summary>
		internal virtual void UnsplitEdges(Graph rig, INodeMap splitMap)
		{
			// Edges are copied into a buffer first because reconnecting them changes the adjacency
			// lists being walked.
			Edge[] edges = EnsureEdgeBuffer(2 * graphData.E);
			INodeCursor nodeCursor = rig.khrgpfroknjss();
			while (nodeCursor.IsValid)
			{
				Node node = nodeCursor.Node;
				Node original = (Node) splitMap.Get(node);
				// Unsplit nodes and the original node, which maps to itself, are left in place.
				if (original == null || original == node)
				{
					nodeCursor.Next();
					continue;
				}
				int edgeCount = 0;
				for (Edge inEdge = node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
				{
					edges[edgeCount++] = inEdge;
				}
				for (Edge outEdge = node.namgsalcjlat; outEdge != null; outEdge = outEdge.NextOutEdge)
				{
					edges[edgeCount++] = outEdge;
				}
				// reconnect all edges except those inside the split to the original node
				for (int i = 0; i < edgeCount; ++i)
				{
					Edge edge = edges[i];
					if (!IsSplitEdge(edge, splitMap))
					{
						if (edge.Source == node)
						{
							rig.brdnslefpq(edge, original, edge.Target);
						}
						else
						{
							rig.brdnslefpq(edge, edge.Source, original);
						}
					}
				}
				// Each created node is handed back through splitter.a after its outer edges have
				// been moved off it.
				splitter.a(node);
				nodeCursor.Next();
			}
			// Clearing the map last keeps IsSplitEdge working during the reconnection loop above.
			for (INodeCursor clearCursor = rig.khrgpfroknjss(); clearCursor.IsValid; clearCursor.Next())
			{
				splitMap.Set(clearCursor.Node, null);
			}
		}

		/// <summary>
		/// Drops helper edges from the path, leaving edges that UnsplitEdges then reattaches to one
		/// original node. Example: s→x1, x1→x2, x2→t with x1 and x2 mapped to v keeps s→x1 and
		/// x2→t.
		/// </summary>
		internal virtual void CollapseSplitPath(EdgeList path, INodeMap splitMap)
		{
			CellCursor cell = path.FirstCell;
			while (cell != null)
			{
				Edge e = (Edge) cell.Info;
				Node n1 = (Node) splitMap.Get(e.Source);
				Node n2 = (Node) splitMap.Get(e.Target);
				if (n1 != null && n1 == n2)
				{
					path.RemoveCell(cell);
				}
				cell = cell.qnng();
			}
		}

		/// <summary>
		/// Splits v into groups of incident edges linked in a chain by helper edges, so passing
		/// between groups costs crossingPenalty per step.
		/// </summary>
		internal virtual void InsertSplitNode(Node v, Node pred, INodeMap splitMap, Node source, Node target, IEdgeMap costMap)
		{
			NodeRouteInfo2 xPath = (NodeRouteInfo2) edgeRouteSelection.Get(v);
			// Nodes without route info, and nodes already in the split map, are left unchanged.
			if (xPath == null)
			{
				return;
			}
			else if (splitMap.Get(v) != null)
			{
				return;
			}

			// After sorting with EdgeOrderComparer, consecutive edges form groups, and each group
			// ends on one node.
			IComparer cmp = new EdgeOrderComparer(this, v, source, xPath);
			Edge[] edges = EnsureEdgeBuffer(v.Degree);
			int edgeCount = 0;
			for (Edge inE = v.FirstInEdge; inE != null; inE = inE.NextInEdge)
			{
				edges[edgeCount++] = inE;
			}
			for (Edge outE = v.namgsalcjlat; outE != null; outE = outE.NextOutEdge)
			{
				edges[edgeCount++] = outE;
			}
			jomflltdoib.Sort(edges, 0, edgeCount, cmp);

			Node previousNode = null;
			int groupStart = 0;
			bool containsPred = false;
			for (int i = 0; i < edgeCount; ++i)
			{
				Node tmp = edges[i].ronektcm(v);
				NodeRouteInfo2 tmpPath = (NodeRouteInfo2) edgeRouteSelection.Get(tmp);
				// A group closes at the last edge, when the next neighbor's z exceeds this
				// neighbor's q by more than Epsilon, or when the next neighbor's info has f set,
				// xPath lies strictly between its g and h, and its owner is neither end node.
				bool closeGroup = i == edgeCount - 1;
				if (!closeGroup)
				{
					Node peer = edges[i + 1].ronektcm(v);
					NodeRouteInfo2 peerPath = (NodeRouteInfo2) edgeRouteSelection.Get(peer);
					if (peerPath != null)
					{
						if (tmpPath != null && peerPath.z() - tmpPath.q() > Epsilon)
						{
							closeGroup = true;
						}
						if (peerPath.f && xPath.z() < peerPath.h && xPath.q() > peerPath.g)
						{
							Node owner = (Node) nodeMap.Get(peerPath);
							if (owner != null && owner != sourceNode && owner != targetNode)
							{
								closeGroup = true;
							}
						}
					}
				}
				if (tmp == pred)
				{
					containsPred = true;
				}
				if (!closeGroup)
				{
					continue;
				}

				Node newNode;
				// The group holding the predecessor's edge stays on v, which maps to itself.
				if (containsPred)
				{
					// the group reached from the predecessor stays at the node itself
					newNode = v;
					splitMap.Set(newNode, v);
				}
				else
				{
					// Other groups move to a new node carrying xPath, mapped back to v and reset
					// to unvisited with infinite distances so the search treats it as fresh.
					newNode = splitter.a();
					edgeRouteSelection.Set(newNode, xPath);
					splitMap.Set(newNode, v);
					nodeStatus.SetInt(newNode, StatusUnvisited);
					sourceDistances.SetDouble(newNode, Double.PositiveInfinity);
					targetDistances.SetDouble(newNode, Double.PositiveInfinity);
					// Edges keep their direction; only the endpoint that was v is replaced.
					while (groupStart <= i)
					{
						Edge edge = edges[groupStart++];
						if (edge.Source != v)
						{
							graph.brdnslefpq(edge, edge.Source, newNode);
						}
						else
						{
							graph.brdnslefpq(edge, newNode, edge.Target);
						}
					}
				}
				// Example: groups A, B (with the predecessor) and C give new node n1, v, new node
				// n2, with helper edges n1–v and v–n2 each costing crossingPenalty.
				groupStart = i + 1;
				// create helper edge
				if (previousNode != null)
				{
					Edge helperEdge = splitter.a(previousNode, newNode);
					costMap.SetDouble(helperEdge, crossingPenalty);
				}
				previousNode = newNode;
				containsPred = false;
			}
		}

		/// <summary>
		/// Reruns routing for the selected path plus every edge at endpoints that carry a node
		/// marker, by registering a temporary marker map under the selected-edges key.
		/// </summary>
		internal virtual void RerouteSelectedEdges()
		{
			EdgeList path = gdfotpnokpgjksagngq();
			if (path.Empty)
			{
				return;
			}
			IEdgeMap copyMap = graphData.oimdrdfneblet();
			for (IEdgeCursor pathCursor = path.Edges(); pathCursor.IsValid; pathCursor.Next())
			{
				Edge e = pathCursor.Edge;
				copyMap.SetBool(e, true);
				// With adjustPaths on, edges without a bend lose their port sides before
				// rerouting.
				if (adjustPaths && !edgeHasBend.GetBool(e))
				{
					ClearPortSides(e, graphData);
				}
			}
			for (IEdgeCursor edgeCursor = path.Edges(); edgeCursor.IsValid; edgeCursor.Next())
			{
				Edge e = edgeCursor.Edge;
				if (HasNodeMarker(e.Source))
				{
					for (IEdgeCursor sourceCursor = e.Source.qetabofqmmnpr(); sourceCursor.IsValid; sourceCursor.Next())
					{
						copyMap.SetBool(sourceCursor.Edge, true);
					}
				}
				if (HasNodeMarker(e.Target))
				{
					for (IEdgeCursor targetCursor = e.Target.qetabofqmmnpr(); targetCursor.IsValid; targetCursor.Next())
					{
						copyMap.SetBool(targetCursor.Edge, true);
					}
				}
			}
			// The previous map and edgeState are saved so they can be restored after the routing
			// steps below run with the temporary map.
			object key = SelectedEdgesDpKey;
			IDataMapReader edgeMap = graphData.jhnrddgjtljrbas(key);
			sbyte mode = edgeState;
			edgeState = 2;
			graphData.dfkdnmlkqegqlma(key, copyMap);
			RestoreGraphState();
			CollectEdgeStates();
			InitializeGrid();
			i();
			// Restoration runs in reverse: state first, then the key is removed and the old map
			// re-registered if one existed, and finally the temporary map goes back through
			// melbhjfaikshsg.
			edgeState = mode;
			graphData.jnmkinoqrjhkagoqtf(key);
			if (edgeMap != null)
			{
				graphData.dfkdnmlkqegqlma(key, edgeMap);
			}
			graphData.melbhjfaikshsg(copyMap);
		}
	}
}
