using System;
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
	/// <summary>
	/// Groups the nodes of a layout into components that share the same attachments
	/// and selects the endpoints and ranks of these components.
	/// </summary>
	internal class TAwz
	{
		private int visitCount;

		private readonly QlNU layout;

		private readonly Plic graph;

		private DlNB context;

		private PenaltySettings settings;

		private Bqwq attachments;

		private Graph componentGraph;

		private bool componentsDirty;

		private XqXT edgeCosts;

		private CAMh componentNodes;

		private Bqwq roots;

		private NqCc componentMembers;

		/// <summary>
		/// Creates a new instance for the given owner.
		/// </summary>
		/// <param name="owner">
		/// The enclosing instance.
		/// </param>
		internal TAwz(QlNU owner)
		{
			componentsDirty = true;
			layout = owner;
			graph = owner.AjcI.ijcp;
			attachments = new Bqwq();
			roots = new Bqwq();
		}

		/// <summary>
		/// Determines the endpoints and ranks for the given context.
		/// </summary>
		/// <param name="A_0">
		/// The context to process.
		/// </param>
		internal virtual void a(DlNB A_0)
		{
			context = A_0;
			BAZ3 result = A_0.pj7n();
			PenaltySettings newSettings = A_0.gYh9().lj74().xj7x;
			if (SettingsChanged(newSettings))
			{
				attachments = new Bqwq();
				ClearRoots();
				componentsDirty = true;
			}
			settings = newSettings;
			bool handled = SelectEndpoints(true);
			result.a(handled);
			if (handled)
			{
				return;
			}
			if (componentsDirty)
			{
				qqOh nodes = AssignRoots();
				BuildComponentGraph(nodes);
				componentsDirty = false;
			}
			rAp6 source = (rAp6)componentNodes.Get(c(result.a()));
			rAp6 target = (rAp6)componentNodes.Get(c(result.b()));
			Lqf3 cheapestPaths = new Lqf3();
			int bestCost = int.MaxValue;
			WVYw paths = JhYG.ahY2(componentGraph, edgeCosts, source, target, 10);
			while (paths.vj5N())
			{
				Phhn path = (Phhn)paths.sj55;
				int cost = 0;
				fqJR edges = path.thhs();
				while (edges.vj5N())
				{
					cost += edgeCosts.GetInt(edges.SjnK);
					edges.fj57();
				}
				if (cost > bestCost)
				{
					break;
				}
				bestCost = cost;
				cheapestPaths.Add(path);
				paths.fj57();
			}
			IIterator pathIterator = cheapestPaths.ri();
			while (pathIterator.HasNext())
			{
				Phhn path = (Phhn)pathIterator.Next();
				int middle = path.Count / 2;
				result.a(c(result.a()), middle);
				result.a(c(result.b()), 0);
				int rank = middle - 1;
				bool alternate = false;
				fqJR edges = path.thhs();
				while (edges.vj5N())
				{
					rAp6 node = edges.SjnK.Target;
					if ((object)node != (object)target)
					{
						IIterator members = ((qqOh)componentMembers.Get(node)).b();
						while (members.HasNext())
						{
							wlMu member = (wlMu)members.Next();
							result.e(member);
							AddAttachments(result, member, true);
							result.a(c(member), rank);
						}
						if (alternate)
						{
							rank--;
						}
					}
					alternate = !alternate;
					edges.fj57();
				}
			}
		}

		/// <summary>
		/// Returns the root of the component the given node belongs to.
		/// </summary>
		/// <param name="A_0">The node.</param>
		/// <returns>The associated root.</returns>
		internal virtual object c(wlMu A_0)
		{
			return roots.get_Item(A_0);
		}

		/// <summary>
		/// Sets the root of the component the given node belongs to.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="root">The root.</param>
		private void SetRoot(wlMu node, object root)
		{
			roots.set_Item(node, root);
		}

		/// <summary>
		/// Clears all roots associated with the nodes.
		/// </summary>
		private void ClearRoots()
		{
			roots = new Bqwq();
		}

		/// <summary>
		/// Returns <code>true</code> if settings were applied before and any of
		/// their three weighting factors differs from the given settings.
		/// </summary>
		/// <param name="other">The settings to compare the current ones with.</param>
		private bool SettingsChanged(PenaltySettings other)
		{
			if (settings != null)
			{
				if (other.GetNodeLabelCrossingPenalty() != settings.GetNodeLabelCrossingPenalty())
				{
					return true;
				}
				if (other.GetMinimumNodeToEdgeDistancePenalty() != settings.GetMinimumNodeToEdgeDistancePenalty())
				{
					return true;
				}
				return other.GetMinimumGroupNodeToEdgeDistancePenalty() != settings.GetMinimumGroupNodeToEdgeDistancePenalty();
			}
			return false;
		}

		/// <summary>
		/// Builds the graph of components from the given nodes and assigns
		/// costs to its edges.
		/// </summary>
		private void BuildComponentGraph(qqOh nodes)
		{
			edgeCosts = uhOT.ahOd();
			componentNodes = uhOT.ehOg();
			componentMembers = uhOT.chOk();
			componentGraph = new Graph();
			NqCc attached = uhOT.chOk();
			IIterator nodeIterator = nodes.b();
			while (nodeIterator.HasNext())
			{
				wlMu node = (wlMu)nodeIterator.Next();
				object root = c(node);
				rAp6 component = (rAp6)componentNodes.Get(root);
				if (component != null)
				{
					((qqOh)componentMembers.Get(component)).Add(node);
				}
				else
				{
					rAp6 newComponent = componentGraph.tjbA();
					componentNodes.Set(root, newComponent);
					qqOh members = new qqOh();
					componentMembers.Set(newComponent, members);
					members.Add(node);
					attached.SetBool(newComponent, HasAttachments(node));
				}
			}
			gqJh components = componentGraph.Vjbm();
			while (components.vj5N())
			{
				rAp6 component = components.qjnJ;
				qqOh members = (qqOh)componentMembers.Get(component);
				oqwb seenRoots = new oqwb();
				IIterator memberIterator = members.b();
				while (memberIterator.HasNext())
				{
					wlMu member = (wlMu)memberIterator.Next();
					IIterator neighbors = mqf8.c<object>(graph.tYqu(member));
					while (neighbors.HasNext())
					{
						wlMu neighbor = (wlMu)neighbors.Next();
						object neighborRoot = c(neighbor);
						if (!seenRoots.Add(neighborRoot))
						{
							continue;
						}
						if (c(member).Equals(neighborRoot))
						{
							continue;
						}
						rAp6 other = (rAp6)componentNodes.Get(neighborRoot);
						if (other.EApM(component) != null)
						{
							continue;
						}
						componentGraph.fjbV(component, other);
						componentGraph.fjbV(other, component);
					}
				}
				components.fj57();
			}
			fqJR edges = componentGraph.Cjbp();
			while (edges.vj5N())
			{
				Edge edge = edges.SjnK;
				if (!attached.GetBool(edge.Target))
				{
					edgeCosts.SetInt(edge, 0);
				}
				else
				{
					edgeCosts.SetInt(edge, 1);
				}
				edges.fj57();
			}
		}

		/// <summary>
		/// Assigns roots to all nodes reachable from the first node and returns them.
		/// </summary>
		/// <returns>the nodes that received a root</returns>
		private qqOh AssignRoots()
		{
			qqOh result = new qqOh();
			wlMu start = context.YYhB(0);
			HasAttachments(start);
			SetRoot(start, start.fjyZ);
			qqOh pending = new qqOh();
			pending.Add(start);
			while (!pending.kqOp())
			{
				wlMu next = (wlMu)pending.WqO9();
				if (c(next) == null || start.Equals(next))
				{
					CollectComponent(result, pending, next);
				}
			}
			return result;
		}

		/// <summary>
		/// Performs a breadth-first search starting with the passed node and assigns
		/// its root to all reachable nodes that have the same attachments.
		/// </summary>
		/// <param name="members">
		/// Receives all nodes visited for the current root.
		/// </param>
		/// <param name="deferred">
		/// Receives the nodes that start components of their own.
		/// </param>
		/// <param name="start">
		/// The node to start from.
		/// </param>
		private void CollectComponent(qqOh members, qqOh deferred, wlMu start)
		{
			qqOh queue = new qqOh();
			oqwb visited = new oqwb();
			queue.Add(start);
			visited.Add(start);
			object root = c(start);
			if (root == null)
			{
				root = start.fjyZ;
				SetRoot(start, root);
			}
			while (!queue.kqOp())
			{
				wlMu current = (wlMu)queue.WqO9();
				members.Add(current);
				bool currentAttached = HasAttachments(current);
				IIterator neighbors = mqf8.c<object>(graph.tYqu(current));
				while (neighbors.HasNext())
				{
					wlMu neighbor = (wlMu)neighbors.Next();
					if (!visited.Add(neighbor))
					{
						continue;
					}
					object neighborRoot = c(neighbor);
					if (root.Equals(neighborRoot))
					{
						queue.Add(neighbor);
						continue;
					}
					if (neighborRoot != null)
					{
						continue;
					}
					bool join;
					if (HasAttachments(neighbor))
					{
						join = currentAttached && HaveSameAttachments(current, neighbor);
					}
					else
					{
						join = !currentAttached;
					}
					if (join)
					{
						SetRoot(neighbor, root);
						queue.Add(neighbor);
					}
					else
					{
						deferred.Add(neighbor);
					}
				}
			}
		}

		/// <summary>
		/// Returns <code>true</code> if the owner of one of the edge's ports is fixed or
		/// if one of the given candidates matches the source or target port.
		/// </summary>
		/// <param name="edge">the edge to check.</param>
		private static bool IsConstrained(iACM edge)
		{
			YlMA sourcePort = edge.Xj78;
			YlMA targetPort = edge.Target;
			if (IsFixedOwner(sourcePort.tYlv()))
			{
				return true;
			}
			if (IsFixedOwner(targetPort.tYlv()))
			{
				return true;
			}
			FAwc candidates = edge.AjkV();
			IIterator sources = mqf8.c<object>(candidates.b(true));
			while (sources.HasNext())
			{
				LllN candidate = (LllN)sources.Next();
				if (UACt.a(sourcePort.hj80(), candidate))
				{
					return true;
				}
			}
			IIterator targets = mqf8.c<object>(candidates.b(false));
			while (targets.HasNext())
			{
				LllN candidate = (LllN)targets.Next();
				if (UACt.a(targetPort.hj80(), candidate))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns <code>true</code> if the given owner is a fixed one.
		/// </summary>
		private static bool IsFixedOwner(object owner)
		{
			return owner is UACt.HACs;
		}

		/// <summary>
		/// Determines if the second node has attachments that the first node lacks.
		/// </summary>
		/// <param name="first">the first node</param>
		/// <param name="second">the second node</param>
		private bool HasExtraAttachments(wlMu first, wlMu second)
		{
			if (HaveSameAttachments(first, second))
			{
				return false;
			}
			if (!attachments.ContainsKey(second))
			{
				return false;
			}
			if (!attachments.ContainsKey(first))
			{
				return true;
			}
			ISet<object> firstSet = (ISet<object>)attachments.get_Item(first);
			IIterator secondItems = mqf8.c<object>((ISet<object>)attachments.get_Item(second));
			while (secondItems.HasNext())
			{
				object item = secondItems.Next();
				if (!firstSet.Contains(item))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Determines if the given nodes have the same attachments.
		/// </summary>
		/// <param name="first">the first node</param>
		/// <param name="second">the second node</param>
		private bool HaveSameAttachments(wlMu first, wlMu second)
		{
			if (attachments.ContainsKey(first))
			{
				if (attachments.ContainsKey(second))
				{
					return SetsEqual((ISet<object>)attachments.get_Item(first), (ISet<object>)attachments.get_Item(second));
				}
			}
			return false;
		}

		/// <summary>
		/// Returns <code>true</code> if both sets contain the same elements.
		/// </summary>
		/// <param name="first">the first set</param>
		/// <param name="second">the second set</param>
		private static bool SetsEqual(ISet<object> first, ISet<object> second)
		{
			if (first.Count != second.Count)
			{
				return false;
			}
			IIterator items = mqf8.c<object>(first);
			while (items.HasNext())
			{
				if (!second.Contains(items.Next()))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Selects start and end nodes directly where possible.
		/// </summary>
		/// <param name="directed">
		/// flag indicating whether to consider the edge's direction
		/// </param>
		/// <returns><code>true</code> if no further processing is needed</returns>
		private bool SelectEndpoints(bool directed)
		{
			BAZ3 result = context.pj7n();
			if (context.gYh9().rjkY())
			{
				return true;
			}
			if (IsConstrained(context.gYh9()))
			{
				return true;
			}
			bool[] isolated = new bool[1];
			oqwb placed = new oqwb();
			lqaY startNodes = CollectStartNodes(directed, isolated, placed);
			if (startNodes.d())
			{
				return true;
			}
			result.b((wlMu)startNodes.b(0));
			if (context.RYh1().gAy7())
			{
				return true;
			}
			wlMu start = wlMu.a(startNodes);
			CAMh map = uhOT.ehOg();
			Lqs0 queue = new Lqs0(100, map, map);
			oqwb startRoots = null;
			if (isolated[0])
			{
				startRoots = new oqwb();
				for (int index = 0; index < startNodes.a(); index++)
				{
					object root = c((wlMu)startNodes.b(index));
					if (root != null)
					{
						startRoots.Add(root);
					}
				}
			}
			lqaY reached = new lqaY();
			oqwb visited = new oqwb();
			EnqueueNeighbors(queue, start, visited, reached, directed);
			if (reached.d())
			{
				return true;
			}
			result.a((wlMu)reached.b(0));
			bool unattachedSeen = false;
			while (!queue.d())
			{
				JleK current = (JleK)queue.a();
				if (!unattachedSeen)
				{
					unattachedSeen = !HasAttachments(current.HYAt);
				}
				IIterator neighbors = mqf8.c<object>(graph.tYqu(current.HYAt));
				while (neighbors.HasNext())
				{
					wlMu neighbor = (wlMu)neighbors.Next();
					bool excluded = directed ? context.wYhE(neighbor) : context.yYhN(neighbor);
					if (excluded)
					{
						continue;
					}
					visitCount++;
					if (!visited.Add(neighbor))
					{
						continue;
					}
					reached.a((object)neighbor);
					if (placed.Contains(neighbor))
					{
						if (directed && context.wYhY.HYhq(context, true))
						{
							JleK last = new JleK(neighbor);
							last.BYAa(current);
							last.aYAZ(vlMK.a(current, last.HYAt));
						}
						return true;
					}
					if (startRoots != null)
					{
						object root = c(neighbor);
						if (root != null)
						{
							if (!startRoots.rr() && startRoots.Contains(root))
							{
								return true;
							}
							continue;
						}
						if (!startRoots.rr())
						{
							continue;
						}
					}
					if (unattachedSeen && HasAttachments(neighbor))
					{
						continue;
					}
					JleK next = new JleK(neighbor);
					next.BYAa(current);
					queue.a((object)next, GetDistance(start, neighbor));
				}
			}
			return false;
		}

		/// <summary>
		/// Adds the unvisited neighbors of all context nodes to the queue, prioritized
		/// by their distance to the start node.
		/// </summary>
		/// <param name="queue">the queue to fill</param>
		/// <param name="start">the node distances are measured from</param>
		/// <param name="visited">the set of already visited nodes</param>
		/// <param name="reached">receives the enqueued nodes</param>
		/// <param name="directed">
		/// flag indicating whether to consider the edge's direction
		/// </param>
		private void EnqueueNeighbors(Lqs0 queue, wlMu start, oqwb visited, lqaY reached, bool directed)
		{
			for (int i = 0; i < (directed ? context.qYh6() : context.DYhb()); i++)
			{
				wlMu node = directed ? context.YYhB(i) : context.pYhM(i);
				IIterator neighbors = mqf8.c<object>(graph.tYqu(node));
				while (neighbors.HasNext())
				{
					wlMu neighbor = (wlMu)neighbors.Next();
					bool excluded = directed ? context.wYhE(neighbor) : context.yYhN(neighbor);
					if (visited.Contains(neighbor) || excluded)
					{
						continue;
					}
					JleK entry = new JleK(neighbor);
					entry.BYAa(new JleK(node));
					queue.a((object)entry, GetDistance(start, neighbor));
					visited.Add(neighbor);
					reached.a((object)neighbor);
				}
			}
		}

		/// <summary>
		/// Returns the sum of the attachment weights of the given node.
		/// </summary>
		/// <param name="node">the node to calculate the sum for</param>
		/// <param name="weights">a cache of nodes to weights</param>
		/// <returns>the sum of the attachment weights of the given node</returns>
		private double GetAttachmentWeight(wlMu node, IDictionary<object, object> weights)
		{
			double[] array;
			if (weights[(object)node] == null)
			{
				array = ComputeAttachmentWeights(node);
				weights[(object)node] = (object)array;
			}
			else
			{
				array = (double[])weights[(object)node];
			}
			double sum = 0.0;
			if (array != null)
			{
				for (int i = 0; i < array.Length; i++)
				{
					sum += array[i];
				}
			}
			return sum;
		}

		/// <summary>
		/// Collects the nodes next to the context nodes that can be placed directly, or,
		/// if there are none, the nodes on the cheapest paths to attached nodes.
		/// </summary>
		/// <param name="directed">
		/// flag indicating whether to consider the edge's direction
		/// </param>
		/// <param name="isolated">receives whether direct nodes were found</param>
		/// <param name="placed">the set of placed nodes</param>
		/// <returns>the collected nodes</returns>
		private lqaY CollectStartNodes(bool directed, bool[] isolated, oqwb placed)
		{
			lqaY result = new lqaY();
			isolated[0] = true;
			qqOh pending = new qqOh();
			oqwb queued = new oqwb();
			Bqwq weights = new Bqwq();
			oqwb preferred = new oqwb();
			for (int i = 0; i < (directed ? context.DYhb() : context.qYh6()); i++)
			{
				wlMu node = directed ? context.pYhM(i) : context.YYhB(i);
				IIterator neighbors = mqf8.c<object>(graph.tYqu(node));
				while (neighbors.HasNext())
				{
					wlMu neighbor = (wlMu)neighbors.Next();
					bool excluded = directed ? context.yYhN(neighbor) : context.wYhE(neighbor);
					if (placed.Contains(neighbor) || excluded)
					{
						continue;
					}
					bool weighted = GetAttachmentWeight(neighbor, (IDictionary<object, object>)weights) > 0d;
					bool allowed = ContainsPair(node, neighbor, !directed);
					if (allowed)
					{
						preferred.Add(neighbor);
					}
					if (!weighted && allowed)
					{
						placed.Add(neighbor);
						result.a((object)neighbor);
						continue;
					}
					if (!queued.Contains(neighbor))
					{
						pending.Add(neighbor);
						queued.Add(neighbor);
					}
				}
			}
			if (!result.d())
			{
				return result;
			}
			isolated[0] = false;
			BAZ3 layoutResult = context.pj7n();
			CAMh nodeMap = uhOT.ehOg();
			NqCc memberMap = uhOT.chOk();
			XqXT costs = uhOT.ahOd();
			Graph searchGraph = new Graph();
			rAp6 sink = BuildWeightedGraph(searchGraph, (IList<object>)pending, nodeMap, memberMap, costs, weights, directed);
			qqOh bestPaths = new qqOh();
			double bestCost = double.MaxValue;
			chOO pathFinder = new chOO(searchGraph);
			IIterator pendingIterator = pending.b();
			while (pendingIterator.HasNext())
			{
				wlMu candidate = (wlMu)pendingIterator.Next();
				rAp6 source = (rAp6)nodeMap.Get(candidate);
				int count = 0;
				Phhn path = JhYG.FhYU(searchGraph, sink, source, true, costs);
				while (count < 16 && !path.kqOp())
				{
					count++;
					double cost = GetPathCost(path, costs);
					if (!preferred.Contains(candidate))
					{
						cost += settings.GetPortViolationPenalty();
					}
					if (cost < bestCost)
					{
						bestCost = cost;
						bestPaths.Clear();
						bestPaths.Add(path);
					}
					else if (cost == bestCost)
					{
						bestPaths.Add(path);
					}
					else
					{
						break;
					}
					pathFinder.xjbP(path.Vhha());
					path = JhYG.FhYU(searchGraph, sink, source, true, costs);
				}
				pathFinder.xY6i();
			}
			IIterator pathIterator = bestPaths.b();
			while (pathIterator.HasNext())
			{
				fqJR edges = ((Phhn)pathIterator.Next()).thhs();
				while (edges.vj5N())
				{
					rAp6 pathNode = edges.SjnK.Target;
					wlMu member = (wlMu)memberMap.Get(pathNode);
					if (placed.Add(member))
					{
						result.a((object)member);
						double[] factors = (double[])weights.get_Item(member);
						if (factors != null)
						{
							layoutResult.a(Math.Max(layoutResult.d(), factors[0]));
							layoutResult.c(Math.Max(layoutResult.f(), factors[1]));
							layoutResult.b(Math.Max(layoutResult.e(), factors[2]));
						}
						layoutResult.c(member);
						AddAttachments(layoutResult, member, false);
					}
					edges.fj57();
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the sum of the costs of all edges of the given path.
		/// </summary>
		private double GetPathCost(Phhn path, XqXT costs)
		{
			double cost = 0d;
			fqJR edges = path.thhs();
			while (edges.vj5N())
			{
				cost += costs.GetDouble(edges.SjnK);
				edges.fj57();
			}
			return cost;
		}

		/// <summary>
		/// Builds a weighted search graph from the given nodes and their neighbors and
		/// returns the node that all unweighted neighbors lead to.
		/// </summary>
		private rAp6 BuildWeightedGraph(Graph searchGraph, IList<object> nodes, CAMh nodeMap, NqCc memberMap, XqXT costs, Bqwq weights, bool directed)
		{
			qqOh queue = new qqOh();
			IIterator nodeIterator = mqf8.c<object>(nodes);
			while (nodeIterator.HasNext())
			{
				wlMu node = (wlMu)nodeIterator.Next();
				if (nodeMap.Get(node) != null)
				{
					continue;
				}
				rAp6 copy = searchGraph.tjbA();
				nodeMap.Set(node, copy);
				memberMap.Set(copy, node);
				queue.Add(node);
			}
			rAp6 sink = searchGraph.tjbA();
			while (!queue.kqOp())
			{
				wlMu current = (wlMu)queue.WqO9();
				rAp6 currentCopy = (rAp6)nodeMap.Get(current);
				bool sinkConnected = false;
				IIterator neighbors = mqf8.c<object>(graph.tYqu(current));
				while (neighbors.HasNext())
				{
					wlMu neighbor = (wlMu)neighbors.Next();
					bool excluded = directed ? context.yYhN(neighbor) : context.wYhE(neighbor);
					if (excluded)
					{
						continue;
					}
					double weight = GetAttachmentWeight(neighbor, (IDictionary<object, object>)weights);
					if (weight == 0d)
					{
						if (!sinkConnected)
						{
							Edge sinkEdge = searchGraph.fjbV(sink, currentCopy);
							double sinkWeight = GetAttachmentWeight(current, (IDictionary<object, object>)weights);
							costs.SetDouble(sinkEdge, sinkWeight);
							sinkConnected = true;
						}
						continue;
					}
					rAp6 neighborCopy = (rAp6)nodeMap.Get(neighbor);
					if (neighborCopy == null)
					{
						neighborCopy = searchGraph.tjbA();
						nodeMap.Set(neighbor, neighborCopy);
						memberMap.Set(neighborCopy, neighbor);
						queue.Add(neighbor);
					}
					if (neighborCopy.aApi(currentCopy) != null)
					{
						continue;
					}
					Edge forward = searchGraph.fjbV(currentCopy, neighborCopy);
					if (HasExtraAttachments(current, neighbor))
					{
						costs.SetDouble(forward, weight);
					}
					Edge backward = searchGraph.fjbV(neighborCopy, currentCopy);
					if (HasExtraAttachments(neighbor, current))
					{
						costs.SetDouble(backward, GetAttachmentWeight(current, (IDictionary<object, object>)weights));
					}
				}
			}
			return sink;
		}

		/// <summary>
		/// Adds or removes the owners attached to the ports of the given node.
		/// </summary>
		private void AddAttachments(BAZ3 result, wlMu node, bool include)
		{
			IIterator ports = mqf8.c<object>(graph.HYq3(node));
			while (ports.HasNext())
			{
				object owner = ((YlMA)ports.Next()).tYlv();
				if (owner is rAp6)
				{
					if (include)
					{
						result.a(owner);
					}
					else
					{
						result.b(owner);
					}
				}
				else if (owner is CA8V.wA8h)
				{
					gAYd attached = ((CA8V.wA8h)owner).a();
					if (attached != null)
					{
						if (include)
						{
							result.a((object)attached);
						}
						else
						{
							result.b((object)attached);
						}
					}
				}
				else if (owner is VAKp.gAKv)
				{
					PAYe attached = ((VAKp.gAKv)owner).b();
					if (attached != null)
					{
						if (include)
						{
							result.a((object)attached);
						}
						else
						{
							result.b((object)attached);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns whether the given pair of nodes is contained in the context's pairs.
		/// </summary>
		private bool ContainsPair(wlMu first, wlMu second, bool directed)
		{
			FAwc pairs = context.gYh9().AjkV();
			QlMh pair = vlMK.b(first, second);
			return pairs.a(pair, directed);
		}

		/// <summary>
		/// Returns the distance between the given nodes.
		/// </summary>
		private static double GetDistance(wlMu first, wlMu second)
		{
			return second.hj80().bjNm(first.hj80());
		}

		/// <summary>
		/// Returns whether the given node has any attachments.
		/// </summary>
		private bool HasAttachments(wlMu node)
		{
			if (attachments.ContainsKey(node))
			{
				return !mqf8.b<object>((ICollection<object>)(ISet<object>)attachments.get_Item(node));
			}
			return ComputeAttachmentWeights(node) != null;
		}

		/// <summary>
		/// Computes the three attachment weights of the given node and records its
		/// attached owners; returns <code>null</code> if nothing is attached.
		/// </summary>
		private double[] ComputeAttachmentWeights(wlMu node)
		{
			double nodeWeight = settings.GetNodeLabelCrossingPenalty();
			double labelWeight = settings.GetMinimumNodeToEdgeDistancePenalty();
			double itemWeight = settings.GetMinimumGroupNodeToEdgeDistancePenalty();
			if (nodeWeight == 0d && labelWeight == 0d && itemWeight == 0d)
			{
				return null;
			}
			oqwb owners;
			if (attachments.ContainsKey(node))
			{
				owners = null;
			}
			else
			{
				owners = new oqwb();
				attachments.set_Item(node, owners);
			}
			double[] weights = new double[3];
			bool found = false;
			IList<object> ports = graph.HYq3(node);
			eAsJ ignored = layout.Hjkq();
			IIterator portIterator = mqf8.c<object>(ports);
			while (portIterator.HasNext())
			{
				object owner = ((YlMA)portIterator.Next()).tYlv();
				if (nodeWeight > 0d && owner is rAp6 && !ignored.b((rAp6)owner))
				{
					rAp6 ownerNode = (rAp6)owner;
					if (layout.GYhR().vYUD(ownerNode))
					{
						continue;
					}
					weights[0] = nodeWeight;
					found = true;
					if (owners != null)
					{
						owners.Add(ownerNode);
					}
					continue;
				}
				if (labelWeight > 0d && owner is CA8V.wA8h)
				{
					weights[1] = labelWeight;
					found = true;
					if (owners != null)
					{
						owners.Add(owner);
					}
					continue;
				}
				if (itemWeight > 0d && owner is VAKp.gAKv)
				{
					weights[2] = itemWeight;
					found = true;
					if (owners != null)
					{
						owners.Add(owner);
					}
				}
			}
			return found ? weights : null;
		}
	}
}
