/*
 * Partitions a graph by repeatedly taking the edge at the front of a priority queue keyed by
 * negated weight, handing it to a hider, and checking with a two-sided breadth-first search
 * whether its removal splits a component. Partition drives the loop, while a RemovalStrategy
 * variant owns the edge queue, the node-to-index map and the component list. The variant also
 * decides when edge weights are recomputed: per component, around the removed edge
 * (LocalStrategy), or in batches (BatchedStrategy). After each split the evaluator scores the
 * current partition, and a Solution snapshot replaces the best one when it qualifies. Strategy
 * state is released once the loop ends.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Geometry;
using zaldaNia.Algorithms.Util;
using zaldaNia.Annotations;
using zaldaNia.Geometry;

namespace qAP9
{
	/// <summary>
	/// Splits a graph into components by repeatedly removing the edge with the highest weight
	/// and keeps the best evaluated partition.
	/// </summary>
	internal class SqW7
	{
		/// <summary>
		/// Values stored in mode. Partition builds a LocalStrategy only for LocalType, and
		/// GetSettings prints a name for each of the four.
		/// </summary>
		const int DefaultType = 0;
		const int PivotType = 1;
		const int LocalType = 2;
		const int RandomType = 3;

		/// <summary>
		/// Computes edge weights for the strategies. SetMode, SetWeighterFlag and SetSearchDepth
		/// forward to it, and LocalStrategy reads its search depth through b().
		/// </summary>
		private readonly cqWT weighter;
		private int mode;
		private zqo8 evaluator;
		/// <summary>
		/// Components with more nodes than this have their edges queued, and smaller ones have them
		/// taken out. SetSplitSize never lets it drop below 2.
		/// </summary>
		private int splitSize;
		private int minComponents;
		private int maxComponents;
		private bool deferLeafEdges;
		private double batchFactor;
		private bool batched;

		/// <summary>
		/// Adds values' entry onto target's entry for each element the cursor yields. Example: a
		/// target of 3.0 plus a value of 1.5 leaves 4.5.
		/// </summary>
		internal static void AddValues(WVYw cursor, CAMh target, IDataProvider values)
		{
			cursor.nj5c();
			while (cursor.vj5N())
			{
				target.SetDouble(cursor.sj55, target.GetDouble(cursor.sj55) + values.GetDouble(cursor.sj55));
				cursor.fj57();
			}
		}

		/// <summary>
		/// LocalStrategy uses this with AddValues: it takes a neighborhood's old contribution out
		/// of the edge weights and later adds a recomputed one back.
		/// </summary>
		internal static void SubtractValues(WVYw cursor, CAMh target, IDataProvider values)
		{
			cursor.nj5c();
			while (cursor.vj5N())
			{
				target.SetDouble(cursor.sj55, target.GetDouble(cursor.sj55) - values.GetDouble(cursor.sj55));
				cursor.fj57();
			}
		}

		/// <summary>
		/// Used both to snapshot a partition into a Solution and to write the best partition into
		/// the caller's map.
		/// </summary>
		internal static void CopyInts(WVYw cursor, IDataProvider source, IDataAcceptor target)
		{
			cursor.nj5c();
			while (cursor.vj5N())
			{
				target.SetInt(cursor.sj55, source.GetInt(cursor.sj55));
				cursor.fj57();
			}
		}

		/// <summary>
		/// Labels both sides of a removed edge and returns 1 if they are still connected, 2 otherwise.
		/// </summary>
		internal static int CountComponents(Edge removed, NqCc labels, int label)
		{
			// Two searches share one queue: nodes reached from the source carry +label and nodes
			// reached from the target carry -label. Meeting a neighbour with the opposite sign
			// proves a path around the removed edge, so the result is 1 at once; an emptied queue
			// means the sides never met. Marks from earlier calls have a different magnitude, so
			// they count as unvisited and are overwritten.
			Cqsf queue = new Cqsf();
			queue.Add(removed.Source);
			labels.SetInt(removed.Source, label);
			queue.Add(removed.Target);
			labels.SetInt(removed.Target, -label);
			while (!queue.kqOp())
			{
				rAp6 node = queue.GqsS();
				int nodeLabel = labels.GetInt(node);
				fqJR edges = node.QApv();
				while (edges.vj5N())
				{
					rAp6 opposite = edges.SjnK.jAye(node);
					int oppositeLabel = labels.GetInt(opposite);
					if (oppositeLabel != nodeLabel)
					{
						if (oppositeLabel == -nodeLabel)
						{
							return 1;
						}
						labels.SetInt(opposite, nodeLabel);
						queue.Add(opposite);
					}
					edges.fj57();
				}
			}
			return 2;
		}

		/// <summary>
		/// Collects the nodes and edges within the given distance of an edge.
		/// </summary>
		internal static void CollectNeighborhood(Edge edge, int depth, Cqsf nodes, Phhn edges, NqCc distances)
		{
			if (edge == null)
			{
				return;
			}
			// Both endpoints start at distance 1, and a node is queued only if its distance stays
			// within depth and it has no positive distance yet, so distances must hold no positive
			// entries on entry. Example with depth 2: the endpoints get 1, their neighbours get 2,
			// and nothing farther is queued.
			XqXT visited = uhOT.ahOd();
			Cqsf queue = new Cqsf();
			queue.Add(edge.Source);
			distances.SetInt(edge.Source, 1);
			queue.Add(edge.Target);
			distances.SetInt(edge.Target, 1);
			while (!queue.kqOp())
			{
				rAp6 node = queue.GqsS();
				int distance = distances.GetInt(node);
				nodes.Add(node);
				fqJR cursor = node.QApv();
				while (cursor.vj5N())
				{
					Edge current = cursor.SjnK;
					rAp6 opposite = current.jAye(node);
					if (distance + 1 <= depth && distances.GetInt(opposite) <= 0)
					{
						distances.SetInt(opposite, distance + 1);
						queue.Add(opposite);
					}
					// An edge is collected once its far end has a positive distance, and visited
					// stops an edge seen from both ends from being added twice. Edges leading out
					// of the neighborhood are left out.
					if (distances.GetInt(opposite) > 0 && !visited.GetBool(current))
					{
						edges.Add(current);
						visited.SetBool(current, true);
					}
					cursor.fj57();
				}
			}
		}

		/// <summary>
		/// Defaults: at least 2 components, no upper bound, and a split size of 2, since the 1
		/// passed in is raised. Leaf edges are deferred and batching is off. mode is assigned
		/// directly, so the weighter is not told the mode here.
		/// </summary>
		internal SqW7()
		{
			SetMinComponents(2);
			SetMaxComponents(int.MaxValue);
			SetSplitSize(1);
			weighter = new cqWT();
			evaluator = zqo8.f();
			mode = DefaultType;
			deferLeafEdges = true;
			batched = false;
			batchFactor = 1.0;
		}

		/// <summary>
		/// Chooses the settings for the given ratio between speed and quality.
		/// </summary>
		internal virtual void SetQuality(double ratio)
		{
			// Every setting is reset first, so earlier calls leave no trace, and then the ratio
			// picks the mode. Example: 0.5 lies in (0.29, 0.69] and gives pivot mode with batching
			// and a factor of 4.0. 0.9 gives the default mode and 0.2 gives local mode.
			if (ratio < 0.0 || ratio > 1.0)
			{
				throw new System.ArgumentException("Ratio must be within [0,1]");
			}
			SetDeferLeafEdges(true);
			SetMinComponents(2);
			SetMaxComponents(int.MaxValue);
			SetSplitSize(4);
			SetMode(DefaultType);
			SetBatched(false);
			SetBatchFactor(1.0);
			SetSearchDepth(2);
			if (ratio > 0.84)
			{
				SetMode(DefaultType);
			}
			else if (ratio > 0.69)
			{
				SetMode(PivotType);
			}
			else if (ratio > 0.29)
			{
				SetMode(PivotType);
				SetBatched(true);
				SetBatchFactor(4.0);
			}
			else
			{
				SetMode(LocalType);
				SetSearchDepth(2);
			}
		}

		internal virtual zqo8 GetEvaluator()
		{
			return evaluator;
		}

		internal virtual void SetEvaluator(zqo8 value)
		{
			if (value == null)
			{
				throw new System.ArgumentException();
			}
			evaluator = value;
		}

		internal virtual int GetSplitSize()
		{
			return splitSize;
		}

		internal virtual void SetSplitSize(int value)
		{
			if (value > 1)
			{
				splitSize = value;
			}
			else
			{
				splitSize = 2;
			}
		}

		internal virtual void SetWeighterFlag(bool value)
		{
			weighter.a(value);
		}

		internal virtual int GetMaxComponents()
		{
			return maxComponents;
		}

		internal virtual void SetMaxComponents(int value)
		{
			// Any value of 1 or less means no upper bound.
			if (value > 1)
			{
				maxComponents = value;
			}
			else
			{
				maxComponents = int.MaxValue;
			}
		}

		internal virtual int GetMinComponents()
		{
			return minComponents;
		}

		internal virtual void SetMinComponents(int value)
		{
			if (value > 0)
			{
				minComponents = value;
			}
			else
			{
				minComponents = 1;
			}
		}

		internal virtual int GetMode()
		{
			return mode;
		}

		internal virtual void SetMode(int value)
		{
			// The mode is forwarded to the weighter as well, so assigning the field alone would
			// leave the weighter on its old mode.
			mode = value;
			weighter.a(value);
		}

		internal virtual double GetBatchFactor()
		{
			return batchFactor;
		}

		internal virtual void SetBatchFactor(double value)
		{
			batchFactor = value;
		}

		internal virtual bool IsBatched()
		{
			return batched;
		}

		internal virtual void SetBatched(bool value)
		{
			batched = value;
		}

		internal virtual void SetSearchDepth(int value)
		{
			weighter.b(value);
		}

		internal virtual void SetDeferLeafEdges(bool value)
		{
			deferLeafEdges = value;
		}

		internal virtual cqWT GetWeighter()
		{
			return weighter;
		}

		/// <summary>
		/// Returns a readable representation of the current settings.
		/// </summary>
		internal virtual string GetSettings()
		{
			StringBuilder builder = new StringBuilder();
			// Example: pivot mode, batched with factor 4.0, min 2, max int.MaxValue and split 4
			// gives "pivot_4 min:2 max:2147483647 split:4". Local mode appends the weighter's
			// search depth instead of a batch factor.
			switch (mode)
			{
			case LocalType:
				builder.Append("local");
				builder.Append('_').Append(weighter.b());
				break;
			case DefaultType:
				builder.Append("default");
				if (batched)
				{
					builder.Append('_').Append(batchFactor);
				}
				break;
			case RandomType:
				builder.Append("random");
				break;
			case PivotType:
				builder.Append("pivot");
				if (batched)
				{
					builder.Append('_').Append(batchFactor);
				}
				break;
			default:
				builder.Append("no mode");
				break;
			}
			builder.Append(" min:").Append(minComponents);
			builder.Append(" max:").Append(maxComponents);
			builder.Append(" split:").Append(splitSize);
			return builder.ToString();
		}

		internal virtual int Partition(Graph graph, NqCc nodeComponents)
		{
			chOO hider = new chOO(graph);
			Edge[] edges = graph.yAmn();
			RemovalStrategy strategy;
			// Local mode takes precedence, so batched only matters for the other modes.
			if (mode == LocalType)
			{
				strategy = new LocalStrategy(this, graph);
			}
			else if (batched)
			{
				strategy = new BatchedStrategy(this, graph);
			}
			else
			{
				strategy = new RemovalStrategy(this, graph);
			}
			Cqsf[] initialComponents = AhRC.XhRr(graph);
			for (int i = 0; i < initialComponents.Length; i++)
			{
				// Each group returned by AhRC.XhRr becomes a starting component with its own
				// index, in array order.
				strategy.AddComponent(initialComponents[i]);
			}
			// The starting partition is scored as the first candidate, so it is what gets returned
			// if no removal ever splits a component.
			Solution best = Solution.Create(graph, strategy.GetNodeComponents(), strategy.GetComponentCount(), evaluator.vjn6(edges, strategy.GetNodeComponents(), strategy.GetComponentCount()));
			// labels is shared by every CountComponents call and is never cleared; the rising
			// label keeps old marks from being mistaken for current ones.
			NqCc labels = uhOT.lhOB(new int[graph.qAm8()]);
			int label = 1;
			khli timer = khli.shl7(graph);
			// The loop ends when maxComponents is reached or HasNextEdge returns false. If the
			// starting count already reaches maxComponents, no edge is taken.
			while (strategy.GetComponentCount() < maxComponents && strategy.HasNextEdge())
			{
				timer.nYq9();
				Edge edge = strategy.NextEdge();
				// The hider receives each removed edge before CountComponents walks from its ends;
				// XY6N is called only after the loop.
				hider.xjbP(edge);
				// Looked up before any split, while both endpoints still carry the same index.
				Cqsf component = strategy.GetComponent(edge.Source);
				int count = CountComponents(edge, labels, ++label);
				if (count == 1)
				{
					// Still connected: the same node set is stored again, and UpdateComponent
					// re-queues or drops its edges by size.
					strategy.UpdateComponent(component);
				}
				else if (count == 2)
				{
					strategy.SplitComponent(component, labels);
					Solution current = Solution.Create(graph, strategy.GetNodeComponents(), strategy.GetComponentCount(), evaluator.vjn6(edges, strategy.GetNodeComponents(), strategy.GetComponentCount()));
					// A partition with exactly minComponents always replaces the best, even at
					// lower quality. Otherwise only a strictly higher quality wins, so ties keep
					// the earlier snapshot.
					if (current.GetComponentCount() == minComponents || current.GetQuality() > best.GetQuality())
					{
						best = current;
					}
				}
				else
				{
					throw new System.InvalidOperationException("There shouldn't be more than 2 components after an edge removal.");
				}
			}
			// The best snapshot is copied out rather than the strategy's live map, which has kept
			// changing since that snapshot was taken.
			CopyInts((WVYw) graph.Vjbm(), (IDataProvider) best.GetComponents(), (IDataAcceptor) nodeComponents);
			// Hands the strategy's edge maps back to the graph; the strategy must not be used
			// afterwards.
			strategy.Release();
			hider.XY6N();
			return best.GetComponentCount();
		}

		/// <summary>
		/// Scored snapshot of a partition. Create copies the node-to-component ints into a fresh
		/// map, so later splits in the strategy's live map leave it unchanged.
		/// </summary>
		internal class Solution
		{
			private readonly Graph graph;
			private readonly NqCc components;
			private readonly int componentCount;
			private readonly double quality;

			internal static Solution Create(Graph graph, NqCc nodeComponents, int componentCount, double quality)
			{
				NqCc copy = uhOT.lhOB(new int[graph.qAm8()]);
				CopyInts((WVYw) graph.Vjbm(), (IDataProvider) nodeComponents, (IDataAcceptor) copy);
				return new Solution(graph, copy, componentCount, quality);
			}

			private Solution(Graph graph, NqCc components, int componentCount, double quality)
			{
				this.graph = graph;
				this.components = components;
				this.componentCount = componentCount;
				this.quality = quality;
			}

			internal virtual NqCc GetComponents()
			{
				return components;
			}

			internal virtual int GetComponentCount()
			{
				return componentCount;
			}

			internal virtual double GetQuality()
			{
				return quality;
			}

			internal virtual Graph GetGraph()
			{
				return graph;
			}
		}

		/// <summary>
		/// Re-weights only around each removed edge. NextEdge subtracts the neighborhood's
		/// contribution from weights, and SplitComponent adds a recomputed one back and re-queues
		/// those edges. EnqueueEdges is empty, so UpdateComponent never re-weights a whole
		/// component here.
		/// </summary>
		internal class LocalStrategy : RemovalStrategy
		{
			internal readonly Cqsf localNodes;
			internal readonly Phhn localEdges;
			internal NqCc distances;
			internal readonly XqXT localWeights;
			private readonly SqW7 owner;

			internal LocalStrategy(SqW7 owner, Graph graph) : base(owner, graph)
			{
				this.owner = owner;
				localWeights = graph.Cjb0();
				localNodes = new Cqsf();
				localEdges = new Phhn();
			}

			internal override void Release()
			{
				// localWeights is handed back before base.Release clears graph, because this call
				// goes through graph.
				graph.Fjbv(localWeights);
				localNodes.Clear();
				localEdges.Clear();
				distances = null;
				base.Release();
			}

			internal override Cqsf[] SplitComponent(Cqsf component, NqCc labels)
			{
				// Weights are recomputed with the distances from the latest NextEdge, and only the
				// localEdges entries are added back into weights.
				owner.weighter.a(graph, component, distances, localWeights);
				AddValues((WVYw) localEdges.thhs(), (CAMh) weights, (IDataProvider) localWeights);
				fqJR cursor = localEdges.thhs();
				while (cursor.vj5N())
				{
					base.EnqueueEdge(cursor.SjnK);
					cursor.fj57();
				}
				return base.SplitComponent(component, labels);
			}

			internal override void EnqueueEdges(Cqsf component)
			{
			}

			/// <summary>
			/// A fresh distances map is made for each edge because CollectNeighborhood needs one
			/// with no positive entries. The chosen edge is then removed from localEdges so
			/// SplitComponent does not queue it again.
			/// </summary>
			internal override Edge NextEdge()
			{
				Edge edge = base.NextEdge();
				localNodes.Clear();
				localEdges.Clear();
				distances = uhOT.lhOB(new int[graph.qAm8()]);
				CollectNeighborhood(edge, owner.weighter.b(), localNodes, localEdges, distances);
				owner.weighter.a(graph, localNodes, distances, localWeights);
				SubtractValues((WVYw) localEdges.thhs(), (CAMh) weights, (IDataProvider) localWeights);
				localEdges.Remove(edge);
				return edge;
			}
		}

		/// <summary>
		/// Holds the edge queue, keyed by negated weight so the heaviest edge has the smallest key,
		/// plus the node-to-index map and the index-to-component list. Indices run from 0 to
		/// componentCount - 1, and components[i] is the node set whose nodes map to i.
		/// </summary>
		internal class RemovalStrategy
		{
			internal Graph graph;
			internal XqXT weights;
			internal NqCc nodeComponents;
			internal int componentCount;
			internal Lqf3 components;
			private readonly Lqs0 queue;
			private readonly XqXT queueIndices;
			private readonly SqW7 owner;

			internal RemovalStrategy(SqW7 owner, Graph graph)
			{
				this.owner = owner;
				this.graph = graph;
				weights = graph.Cjb0();
				queueIndices = graph.Cjb0();
				queue = new Lqs0(graph.E, queueIndices, queueIndices);
				nodeComponents = uhOT.lhOB(new int[graph.qAm8()]);
				componentCount = 0;
				components = new Lqf3();
			}

			/// <summary>
			/// graph is cleared last, after both maps have been handed back through it.
			/// </summary>
			internal virtual void Release()
			{
				queue.Vjew();
				graph.Fjbv(weights);
				graph.Fjbv(queueIndices);
				graph = null;
			}

			/// <summary>
			/// Gives every node the next index, but only components larger than splitSize get
			/// weights and queued edges. Example with splitSize 2: a 3-node component is weighted
			/// and queued, while a 2-node one is recorded but its edges are never taken.
			/// </summary>
			internal virtual void AddComponent(Cqsf component)
			{
				gqJh cursor = component.iqsw();
				while (cursor.vj5N())
				{
					nodeComponents.SetInt(cursor.qjnJ, componentCount);
					cursor.fj57();
				}
				components.Add(component);
				if (component.Count > Math.Max(owner.splitSize, 1))
				{
					owner.weighter.c(graph, component, weights);
					gqJh nodes = component.iqsw();
					while (nodes.vj5N())
					{
						for (Edge edge = nodes.qjnJ.GApt; edge != null; edge = edge.gAyd)
						{
							queue.a((object) edge, -weights.GetDouble(edge));
						}
						nodes.fj57();
					}
				}
				componentCount++;
			}

			/// <summary>
			/// Nodes with a non-positive label, the target side in CountComponents, keep the old
			/// index, and the rest get componentCount. An empty placeholder is appended before
			/// UpdateComponent runs, because UpdateComponent stores each part at its index and the
			/// new index equals the list's old size.
			/// </summary>
			internal virtual Cqsf[] SplitComponent(Cqsf component, NqCc labels)
			{
				int num = 2;
				Cqsf[] parts = new Cqsf[num];
				for (int i = 0; i < num; i++)
				{
					parts[i] = new Cqsf();
				}
				int oldIndex = nodeComponents.GetInt(component.CqsZ());
				int newIndex = componentCount;
				gqJh cursor = component.iqsw();
				while (cursor.vj5N())
				{
					if (labels.GetInt(cursor.qjnJ) <= 0)
					{
						parts[0].XqOG(cursor.qjnJ);
						nodeComponents.SetInt(cursor.qjnJ, oldIndex);
					}
					else
					{
						parts[1].XqOG(cursor.qjnJ);
						nodeComponents.SetInt(cursor.qjnJ, newIndex);
					}
					cursor.fj57();
				}
				components.Add(new Cqsf());
				componentCount++;
				for (int j = 0; j < num; j++)
				{
					UpdateComponent(parts[j]);
				}
				return parts;
			}

			internal virtual void UpdateComponent(Cqsf component)
			{
				// The index is read from a node of the component, so the component must be
				// non-empty and its nodes must already carry the right index.
				components[nodeComponents.GetInt(component.CqsZ())] = component;
				if (component.Count > Math.Max(owner.splitSize, 1))
				{
					EnqueueEdges(component);
				}
				else
				{
					DequeueEdges(component);
				}
			}

			internal virtual void EnqueueEdges(Cqsf component)
			{
				owner.weighter.c(graph, component, weights);
				gqJh cursor = component.iqsw();
				while (cursor.vj5N())
				{
					for (Edge edge = cursor.qjnJ.GApt; edge != null; edge = edge.gAyd)
					{
						EnqueueEdge(edge);
					}
					cursor.fj57();
				}
			}

			/// <summary>
			/// With deferral on, an edge with an endpoint whose EApx() is below 2 gets the largest
			/// possible key instead of its negated weight.
			/// </summary>
			internal virtual void EnqueueEdge(Edge edge)
			{
				if (owner.deferLeafEdges)
				{
					if (IsLeafEdge(edge))
					{
						queue.d((object) edge, double.MaxValue);
						return;
					}
				}
				queue.d((object) edge, -weights.GetDouble(edge));
			}

			internal virtual void DequeueEdges(Cqsf component)
			{
				gqJh cursor = component.iqsw();
				while (cursor.vj5N())
				{
					for (Edge edge = cursor.qjnJ.GApt; edge != null; edge = edge.gAyd)
					{
						queue.c((object) edge);
					}
					cursor.fj57();
				}
			}

			/// <summary>
			/// When an endpoint's EApx() is exactly 2, each of its other edges is re-keyed to
			/// double.MaxValue.
			/// </summary>
			internal virtual void DeferNeighbors(Edge edge)
			{
				if (!owner.deferLeafEdges)
				{
					return;
				}
				if (edge.Source.EApx() == 2)
				{
					fqJR sourceEdges = edge.Source.QApv();
					while (sourceEdges.vj5N())
					{
						if (!sourceEdges.SjnK.Equals((object) edge))
						{
							queue.d((object) sourceEdges.SjnK, double.MaxValue);
						}
						sourceEdges.fj57();
					}
				}
				if (edge.Target.EApx() == 2)
				{
					fqJR targetEdges = edge.Target.QApv();
					while (targetEdges.vj5N())
					{
						if (!targetEdges.SjnK.Equals((object) edge))
						{
							queue.d((object) targetEdges.SjnK, double.MaxValue);
						}
						targetEdges.fj57();
					}
				}
			}

			/// <summary>
			/// A leaf edge taken from the front is put back with double.MaxValue and the next edge
			/// taken, while HasNextEdge allows it. If that check fails, the leaf edge in hand is
			/// returned anyway.
			/// </summary>
			internal virtual Edge NextEdge()
			{
				Edge edge = (Edge) queue.a();
				while (owner.deferLeafEdges && IsLeafEdge(edge) && HasNextEdge())
				{
					queue.a((object) edge, double.MaxValue);
					edge = (Edge) queue.a();
				}
				DeferNeighbors(edge);
				return edge;
			}

			/// <summary>
			/// Partition's loop ends the first time this returns false, even when edges are still
			/// in the queue.
			/// </summary>
			internal virtual bool HasNextEdge()
			{
				return !queue.d() && queue.c() < 1.0;
			}

			internal virtual bool IsLeafEdge(Edge edge)
			{
				return edge.Source.EApx() < 2 || edge.Target.EApx() < 2;
			}

			internal virtual Cqsf GetComponent(rAp6 node)
			{
				return (Cqsf) components[nodeComponents.GetInt(node)];
			}

			internal virtual int GetComponentCount()
			{
				return componentCount;
			}

			internal virtual NqCc GetNodeComponents()
			{
				return nodeComponents;
			}

			internal virtual Lqs0 GetQueue()
			{
				return queue;
			}
		}

		/// <summary>
		/// Delays re-weighting: components changed by removals wait in pending and are re-queued
		/// together once batchSize removals have been taken.
		/// </summary>
		internal class BatchedStrategy : RemovalStrategy
		{
			internal int removals;
			internal readonly PendingComponents pending;
			internal int batchSize;
			private readonly SqW7 owner;

			internal BatchedStrategy(SqW7 owner, Graph graph) : base(owner, graph)
			{
				this.owner = owner;
				removals = 0;
				// Example: E = 100 and a factor of 4 give sqrt(400) = 20. Since 100 / 20 = 5 is
				// below 15, batchSize becomes gqw7.d of 100 / 15, about 6.67.
				batchSize = (int) gqw7.d(Math.Sqrt(graph.E * owner.batchFactor));
				if ((double) graph.E / batchSize < 15.0)
				{
					batchSize = gqw7.d(graph.E / 15.0f);
				}
				pending = new PendingComponents(batchSize);
			}

			internal override void Release()
			{
				pending.Clear();
				base.Release();
			}

			internal override Edge NextEdge()
			{
				removals++;
				return base.NextEdge();
			}

			internal override Cqsf[] SplitComponent(Cqsf component, NqCc labels)
			{
				// The old component object is replaced by its two parts, so it leaves pending
				// before the base split registers them.
				pending.Remove((object) component);
				return base.SplitComponent(component, labels);
			}

			internal override void UpdateComponent(Cqsf component)
			{
				components[nodeComponents.GetInt(component.CqsZ())] = component;
				// Small components leave pending and the queue at once. Larger ones wait until
				// removals reaches batchSize, and then every pending component is re-weighted and
				// re-queued and the counter restarts.
				if (component.Count <= Math.Max(owner.splitSize, 1))
				{
					pending.Remove((object) component);
					DequeueEdges(component);
					return;
				}
				pending.Add((object) component);
				if (removals < batchSize)
				{
					return;
				}
				IIterator cursor = pending.GetCursor();
				while (cursor.HasNext())
				{
					EnqueueEdges((Cqsf) cursor.Next());
				}
				removals = 0;
				pending.Clear();
			}
		}

		/// <summary>
		/// entries maps each item to its node in order, so Add ignores an item already present and
		/// Remove reaches the item's node in order through entries.
		/// </summary>
		internal class PendingComponents
		{
			internal readonly IDictionary<object, object> entries;
			internal readonly qqOh order;

			internal PendingComponents(int capacity)
			{
				entries = new Bqwq(capacity);
				order = new qqOh();
			}

			internal virtual void Clear()
			{
				entries.Clear();
				order.Clear();
			}

			internal virtual void Add(object item)
			{
				if (!entries.ContainsKey(item))
				{
					HhGx node = order.bqOR(item);
					entries[item] = node;
				}
			}

			internal virtual void Remove(object item)
			{
				if (entries.ContainsKey(item))
				{
					HhGx node = (HhGx) mqf8.a<object, object>(entries, item);
					order.WqOM(node);
				}
			}

			internal virtual IIterator GetCursor()
			{
				return order.b();
			}
		}
	}

}
