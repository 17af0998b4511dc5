/*
 * Places labels by turning every label candidate into a node of a separate conflict graph,
 * virtGraph, and linking candidates of different labels whose areas meet. Label drives the
 * sequence: unless the strategy is None it builds a weighted profit model; FindConflicts then
 * gathers nodes, halos, edge segments, partition-grid parts and candidates, and ConflictHandler
 * adds conflict edges and feeds overlap penalties into the profit model for each reported
 * intersection. RemoveDominatedCandidates prunes candidates, and the subclass's ComputeSelection
 * picks nodes that ApplySelection turns into placed labels, either over the whole graph or per
 * connected component. The maps stateMap, origNodeMap and labelsToRelabelMap link nodes,
 * candidates and label indices and are shared by all of these steps.
 */
namespace LabelPlacementSimplifiedOrig
{
	using System;
	using System.Collections.Generic;
	using System.Text;

	using Graph = zaldaNia.Algorithms.Graph;
	using Edge = zaldaNia.Algorithms.Edge;

	/// <summary>
	/// Base class for label placement algorithms that select label candidates
	/// from a conflict graph of overlapping candidates.
	/// </summary>
	public abstract class BaseLabelPlacementAlgorithm : LabelPlacementAlgorithmBase
	{
		/// <summary>
		/// Decides in Label between one selection over the whole conflict graph (false) and one
		/// selection per conflict component (true); it starts as true, and the strategy setter sets
		/// it to false only for None.
		/// </summary>
		private bool profitConfigChanged = true;
		private double profitModelRatio = 0.1;

		/// <summary>
		/// Edge map holding, for each conflict edge, the distance between its two candidates as
		/// written by RegisterLabelConflict; BuildConflictGraph replaces it on every run.
		/// </summary>
		internal EdgeDataProvider lcm;
		/// <summary>
		/// Numeric value of the strategy; it selects the StrategyWeights row and is compared
		/// against None and Balanced throughout.
		/// </summary>
		private sbyte optStrat;
		/// <summary>
		/// Created anew in each Label call and reset in its finally block; while it is still null,
		/// AddNodeOverlap and AddAmbiguityNodeOverlap treat no node as a group node.
		/// </summary>
		private LabelPlacementSolver solver;
		private bool ignoreNodeLabels;

		[ProtoProfit]
		protected internal LGraph lgraph;
		[ProtoProfit]
		protected internal Graph virtGraph;
		[ProtoProfit]
		protected internal NodeDataProvider stateMap;
		[ProtoProfit]
		protected internal IDictionary<object, object> origNodeMap;
		[ProtoProfit]
		protected internal NodeDataProvider labelsToRelabelMap;

		/// <summary>
		/// Selects the candidate nodes of the conflict graph that should be applied for the given labels.
		/// </summary>
		internal abstract NodeList ComputeSelection(PlaceableLabel[] labels);

		/// <summary>
		/// One row of weights per strategy, picked by optStrat. CreateProfitModel reads columns 0,
		/// 1 and 3 to 12, and GetConflictWeight reads column 2, so every row needs all 13 entries.
		/// </summary>
		private static readonly double[][] StrategyWeights = new double[][]
		{
			new double[] { 5.0, 1.0, 1.0, 8.0, 3.0, 5.0, 2.0, 5.0, 3.0, 1.0, 1.0, 1.0, 1.0 },
			new double[] { 5.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 5.0, 3.0, 1.0, 1.0, 1.0, 1.0 },
			new double[] { 1.0, 1.0, 1.0, 8.0, 3.0, 1.0, 1.0, 5.0, 1.0, 1.0, 1.0, 1.0, 1.0 },
			new double[] { 1.0, 5.0, 1.0, 1.0, 1.0, 1.0, 0.0, 5.0, 1.0, 1.0, 1.0, 1.0, 1.0 },
			new double[] { 1.0, 1.0, 1.0, 1.0, 1.0, 15.0, 1.0, 5.0, 1.0, 1.0, 1.0, 1.0, 1.0 },
			new double[] { 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 2.0, 5.0, 1.0, 1.0, 8.0, 3.0, 15.0 }
		};

		public BaseLabelPlacementAlgorithm()
		{
			solver = null;
		}

		/// <summary>
		/// Gets or sets the ratio for the custom profit model.
		/// </summary>
		/// <remarks>
		/// The value must lie between 0 and 1. The default value is 0.1.
		/// </remarks>
		public virtual double ProfitModelRatio
		{
			get
			{
				return profitModelRatio;
			}
			set
			{
				// Both bounds are inclusive: 0 and 1 are accepted, while 1.0001 or -0.1 throw and
				// leave the old ratio in place.
				if (value > 1.0)
				{
					throw new ArgumentException("Custom profit ratio may not be greater than one: " + value);
				}
				else if (value < 0.0)
				{
					throw new ArgumentException("Negative custom profit ratio: " + value);
				}
				profitModelRatio = value;
			}
		}

		/// <summary>
		/// Gets or sets the optimization strategy that determines the weights of the profit model.
		/// </summary>
		public virtual OptimizationStrategy OptimizationStrategy
		{
			get
			{
				return (OptimizationStrategy)optStrat;
			}
			set
			{
				sbyte stratValue = (sbyte)value;
				// The numeric value must lie between those of Balanced and None, inclusive;
				// anything else throws before any field changes.
				if (stratValue < (sbyte)OptimizationStrategy.Balanced || stratValue > (sbyte)OptimizationStrategy.None)
				{
					throw new System.ArgumentException("Unknown optimization strategy: " + stratValue);
				}
				optStrat = (sbyte)value;
				// Choosing None switches Label to a single selection over the whole graph; any
				// other strategy switches back to per-component selection.
				if (value == OptimizationStrategy.None)
				{
					profitConfigChanged = false;
				}
				else
				{
					profitConfigChanged = true;
				}
			}
		}

		public override bool PlaceNodeLabels
		{
			get
			{
				return base.PlaceNodeLabels;
			}
			set
			{
				base.PlaceNodeLabels = value;
			}
		}

		public override bool PlaceEdgeLabels
		{
			get
			{
				return base.PlaceEdgeLabels;
			}
			set
			{
				base.PlaceEdgeLabels = value;
			}
		}

		/// <summary>
		/// Gets or sets whether candidates are also rated by their distance to the element
		/// that owns the label.
		/// </summary>
		public virtual bool IgnoreNodeLabels
		{
			get
			{
				return ignoreNodeLabels;
			}
			set
			{
				ignoreNodeLabels = value;
			}
		}

		/// <summary>
		/// Places the given labels of the graph.
		/// </summary>
		/// <param name="graph">The containing graph.</param>
		/// <param name="labels">The labels to place.</param>
		internal override void Label(LGraph graph, PlaceableLabel[] labels)
		{
			// An empty array does nothing, leaving lgraph, the solver and all maps untouched.
			if (labels.Length >= 1)
			{
				lgraph = graph;
				origNodeMap = new ObjectDictionary();
				solver = new LabelPlacementSolver(graph);
				// The caller's profit model and custom flag are saved because the weighted model
				// replaces profitModel for this run; the finally block restores both even if a
				// step throws.
				IProfitModel previousProfitModel = profitModel;
				bool previousCustomProfitModel = customProfitModelEnabled;
				try
				{
					if (optStrat != (sbyte)OptimizationStrategy.None)
					{
						// CreateProfitModel still sees the caller's profitModel here and wraps it
						// as the custom model when customProfitModelEnabled is set.
						profitModel = CreateProfitModel(labels);
					}

					// Conflict edges must exist before pruning, because pruning keeps or drops
					// candidates by the degree of their nodes.
					BuildConflictGraph(labels);
					RemoveDominatedCandidates(labels);

					// With strategy None the subclass selects over the whole conflict graph at
					// once; otherwise each independent component is solved on its own.
					if (!profitConfigChanged)
					{
						NodeList selection = ComputeSelection(labels);
						ApplySelection(labels, selection);
					}
					else
					{
						ConflictComponent[] components = ComputeComponents(labels);
						for (int i = 0; i < components.Length; i++)
						{
							// Isolate hides every other node, and AssignLabelIndices renumbers
							// this component's candidate nodes to match componentLabels, which
							// ApplySelection indexes by those numbers; both must run before
							// ComputeSelection.
							components[i].Isolate();
							components[i].AssignLabelIndices();
							PlaceableLabel[] componentLabels = components[i].Labels;
							NodeList selection = ComputeSelection(componentLabels);
							ApplySelection(componentLabels, selection);
						}
					}

					// Only reached on success; after an exception the conflict graph and lgraph
					// keep their state while the finally block still runs.
					virtGraph.Clear();
					lgraph = null;
				}
				finally
				{
					profitModel = previousProfitModel;
					customProfitModelEnabled = previousCustomProfitModel;
					solver.Reset();
				}
			}
		}

		internal override void OptimizeCandidates(LGraph graph, ILabelSelection selection, int additionalElements)
		{
			CandidateOptimizer optimizer = new CandidateOptimizer();
			// The iteration factor grows with graph size: 800 nodes, 300 edges and no extra
			// elements give 1100, above 1000 but not above 5000, so the factor is 10.
			int size = graph.NodeCount() + graph.EdgeCount() + additionalElements;
			if (size > 5000)
			{
				optimizer.SetIterationFactor(20.0);
			}
			else if (size > 1000)
			{
				optimizer.SetIterationFactor(10.0);
			}
			else
			{
				optimizer.SetIterationFactor(5.0);
			}
			optimizer.SetMaximumDistance(35.0);
			optimizer.SetMinimumDistance(5.0);
			optimizer.SetConsiderNodes(true);
			optimizer.SetConsiderEdges(true);
			// Only the Balanced and None strategies ask the optimizer to prefer original
			// positions.
			bool preferOriginalPositions = optStrat == (sbyte)OptimizationStrategy.Balanced
				|| optStrat == (sbyte)OptimizationStrategy.None;
			optimizer.SetPreferOriginalPositions(preferOriginalPositions);
			optimizer.Optimize(graph, selection);
		}

		internal virtual void BuildConflictGraph(PlaceableLabel[] labels)
		{
			// A fresh graph and fresh maps per run; CreateCandidateNodes must fill the node maps
			// before AddConflictEdges, whose handler looks candidates up in origNodeMap and
			// labelsToRelabelMap.
			virtGraph = new Graph();
			lcm = virtGraph.CreateEdgeMap();
			stateMap = virtGraph.CreateNodeMap();
			labelsToRelabelMap = virtGraph.CreateNodeMap();
			CreateCandidateNodes(labels);
			AddConflictEdges();
		}

		/// <summary>
		/// Removes candidates without conflicts except the most profitable one, as well as all
		/// conflicting candidates that are not more profitable than that one.
		/// </summary>
		private void RemoveDominatedCandidates(PlaceableLabel[] labels)
		{
			for (int i = 0; i < labels.Length; i++)
			{
				PlaceableLabel label = labels[i];
				// Labels already placed keep all their candidates.
				if (label.IsPlaced())
				{
					continue;
				}

				YList candidates = label.GetCandidates();
				CellList removedCells = new CellList();
				// -1.0 marks that no isolated candidate was found yet; if none is found, the
				// second pass drops only conflicting candidates with a profit of at most -1.0.
				double bestIsolatedProfit = -1.0;
				Node bestIsolatedNode = null;
				ListCell bestIsolatedCell = null;
				YList conflictingCells = new YList();

				for (ListCell cell = candidates.FirstCell; cell != null; cell = cell.Next())
				{
					LabelCandidate candidate = (LabelCandidate)cell.Info;
					Node node = (Node)origNodeMap[candidate];
					// Degree zero means no candidate of another label was reported to overlap this
					// one.
					if (node.Degree() != 0)
					{
						// The list cell itself is stored as the item, which the second pass
						// unwraps to reach the candidate.
						conflictingCells.Add(cell);
					}
					else
					{
						double profit = GetProfit(candidate);
						// Strictly greater: on equal profits the first isolated candidate is kept
						// and later ones are removed.
						if (profit > bestIsolatedProfit)
						{
							if (bestIsolatedNode != null)
							{
								virtGraph.RemoveNode(bestIsolatedNode);
								removedCells.Add(bestIsolatedCell);
							}
							bestIsolatedNode = node;
							bestIsolatedProfit = profit;
							bestIsolatedCell = cell;
						}
						else
						{
							virtGraph.RemoveNode(node);
							removedCells.Add(cell);
						}
					}
				}

				for (ListCell cell = conflictingCells.FirstCell; cell != null; cell = cell.Next())
				{
					ListCell candidateCell = (ListCell)cell.Info;
					LabelCandidate candidate = (LabelCandidate)candidateCell.Info;
					// Example: isolated candidates with profits 0.5 and 0.8 leave only the 0.8
					// one; conflicting candidates with 0.6 and 0.9 then lose the 0.6 one and keep
					// the 0.9 one.
					if (GetProfit(candidate) <= bestIsolatedProfit)
					{
						removedCells.Add(candidateCell);
						virtGraph.RemoveNode((Node)origNodeMap[candidate]);
					}
				}

				// Cells are removed from the candidate list only after both passes, so neither
				// walk runs over a list it is changing.
				ListIterator it = removedCells.Iterator();
				while (it.HasNext())
				{
					candidates.RemoveCell((ListCell)it.NextItem());
				}
			}
		}

		/// <summary>
		/// Splits the conflict graph into independent groups of labels and their candidates.
		/// </summary>
		private ConflictComponent[] ComputeComponents(PlaceableLabel[] labels)
		{
			// Flags the helper nodes added below so the following loops can tell them apart from
			// candidate nodes.
			NodeDataProvider labelNodeFlags = virtGraph.CreateNodeMap();
			Node[] labelNodes = new Node[labels.Length];
			for (int i = 0; i < labels.Length; i++)
			{
				// One helper node per label, linked to all that label's candidate nodes, forces
				// every candidate of a label into the same connected component even when those
				// candidates share no conflict edge.
				labelNodes[i] = virtGraph.CreateNode();
				labelNodeFlags.SetBool(labelNodes[i], true);
			}

			for (NodeCursor nc = virtGraph.Nodes(); nc.Ok(); nc.Next())
			{
				Node node = nc.Node;
				if (labelNodeFlags.GetBool(node))
				{
					continue;
				}
				int labelIndex = labelsToRelabelMap.GetInt(node);
				virtGraph.CreateEdge(labelNodes[labelIndex], node);
			}

			// Component numbers are kept in an array-backed map sized to the node count, helper
			// nodes included.
			NodeDataProvider componentMap = Maps.CreateIndexNodeMap(new int[virtGraph.NodeCount()]);
			int componentCount = GraphConnectivity.ConnectedComponents(virtGraph, componentMap);
			ConflictComponent[] components = new ConflictComponent[componentCount];
			for (int i = 0; i < componentCount; i++)
			{
				components[i] = new ConflictComponent(this);
			}

			// A label none of whose candidates has a node keeps the default 0 here and is
			// therefore grouped with component 0.
			int[] labelComponents = new int[labels.Length];
			for (NodeCursor nc = virtGraph.Nodes(); nc.Ok(); nc.Next())
			{
				Node node = nc.Node;
				if (labelNodeFlags.GetBool(node))
				{
					continue;
				}
				int component = componentMap.GetInt(node);
				labelComponents[labelsToRelabelMap.GetInt(node)] = component;
				components[component].Add(node);
				// Only out-edges are walked; helper edges start at helper nodes, so from a
				// candidate node this collects each conflict edge exactly once, at its source.
				for (EdgeCursor ec = node.OutEdges(null); ec.Ok(); ec.Next())
				{
					Edge edge = ec.Edge;
					if (componentMap.GetInt(edge.Target) == component)
					{
						components[component].Add(edge);
					}
				}
			}

			virtGraph.DisposeNodeMap(labelNodeFlags);

			for (int i = 0; i < labels.Length; i++)
			{
				components[labelComponents[i]].Add(labels[i]);
			}

			// Helper nodes are removed once components are known, so later selection sees only
			// candidate nodes.
			for (int i = 0; i < labelNodes.Length; i++)
			{
				virtGraph.RemoveNode(labelNodes[i]);
			}

			return components;
		}

		internal virtual void ApplySelection(PlaceableLabel[] labels, NodeList selection)
		{
			for (NodeCursor nc = selection.Nodes(); nc.Ok(); nc.Next())
			{
				PlaceableLabel label = labels[labelsToRelabelMap.GetInt(nc.Node)];
				// When several selected nodes belong to one label, the first in the selection is
				// applied and the rest are ignored.
				if (!label.IsPlaced())
				{
					((LabelCandidate)stateMap.Get(nc.Node)).Select();
					label.SetPlaced(true);
				}
			}

			// Every label still unplaced, including one with no selected candidate, falls back to
			// PlaceDefault.
			for (int i = 0; i < labels.Length; i++)
			{
				if (!labels[i].IsPlaced())
				{
					labels[i].PlaceDefault();
				}
			}
		}

		internal virtual void CreateCandidateNodes(PlaceableLabel[] labels)
		{
			for (int i = 0; i < labels.Length; i++)
			{
				YList candidates = labels[i].GetCandidates();
				// A label without a candidate list gets no nodes, but its index i is still
				// consumed so stored indices keep matching positions in the labels array.
				if (candidates == null)
				{
					continue;
				}
				for (ItemCursor cursor = candidates.Cursor(); cursor.Ok(); cursor.Next())
				{
					LabelCandidate candidate = (LabelCandidate)cursor.Current;
					Node node = virtGraph.CreateNode();
					stateMap.Set(node, candidate);
					origNodeMap[candidate] = node;
					labelsToRelabelMap.SetInt(node, i);
				}
			}
		}

		protected virtual void AddConflictEdges()
		{
			FindConflicts(lgraph);
		}

		/// <summary>
		/// Creates a map that holds the profit of each candidate node reduced by its cost.
		/// </summary>
		[Preserve]
		protected internal virtual NodeDataProvider CreateProfitMap()
		{
			// Example: a candidate with profit 0.8 and cost 0.3 gets 0.5. The map is created on
			// virtGraph and not disposed here.
			NodeDataProvider profitMap = virtGraph.CreateNodeMap();
			for (NodeCursor nc = virtGraph.Nodes(); nc.Ok(); nc.Next())
			{
				Node node = nc.Node;
				LabelCandidate candidate = (LabelCandidate)stateMap.Get(node);
				profitMap.SetDouble(node, GetProfit(candidate) - candidate.GetCost());
			}
			return profitMap;
		}

		private void FindConflicts(LGraph graph)
		{
			// Every geometric item a candidate may collide with goes into one list; the
			// intersection finder then reports overlapping pairs to ConflictHandler.
			YList elements = new YList();

			for (NodeCursor nc = graph.Nodes(); nc.Ok(); nc.Next())
			{
				Node node = nc.Node;
				YRectangle box = graph.GetBoundingBox(node);
				elements.Add(new ConflictElement(node, box, ConflictElement.NodeType));
				NodeHalo halo = NodeHalo.GetHalo(graph, node);
				// A halo adds a second, larger element around the node box: box (10, 20, 30, 40)
				// with halo left 5, top 2, right 5, bottom 2 becomes (5, 18, 40, 44).
				if (!NodeHalo.Zero.Equals(halo))
				{
					YRectangle haloBox = new YRectangle(box.X - halo.Left, box.Y - halo.Top,
						box.Width + halo.Left + halo.Right, box.Height + halo.Top + halo.Bottom);
					elements.Add(new ConflictElement(node, haloBox, ConflictElement.HaloType));
				}
			}

			for (EdgeCursor ec = graph.Edges(); ec.Ok(); ec.Next())
			{
				Edge edge = ec.Edge;
				// Each pair of consecutive path points forms one segment element, so a path of n
				// points yields n - 1 segments.
				ItemCursor points = graph.GetPath(edge).Cursor();
				YPoint previous = (YPoint)points.Current;
				points.Next();
				for (; points.Ok(); points.Next())
				{
					YPoint current = (YPoint)points.Current;
					elements.Add(new ConflictElement(edge, (IBounded)new LineSegment(previous, current), ConflictElement.EdgeSegmentType));
					previous = current;
				}
			}

			PartitionGrid grid = PartitionGrid.GetPartitionGrid(lgraph);
			if (grid != null)
			{
				YList rows = new YList();
				YList columns = new YList();
				for (ListIterator it = grid.GetRows().Iterator(); it.HasNext(); )
				{
					rows.Add((RowDescriptor)it.NextItem());
				}
				for (ListIterator it = grid.GetColumns().Iterator(); it.HasNext(); )
				{
					columns.Add((ColumnDescriptor)it.NextItem());
				}
				// Sorting by computed position puts the outermost column and row at the list ends,
				// from which minX, maxX, minY and maxY are read.
				columns.Sort(new ColumnComparer());
				rows.Sort(new RowComparer());

				double minX = ((ColumnDescriptor)columns.First).GetComputedPosition();
				ColumnDescriptor lastColumn = (ColumnDescriptor)columns.Last;
				double maxX = lastColumn.GetComputedPosition() + lastColumn.GetComputedWidth();
				double minY = ((RowDescriptor)rows.First).GetComputedPosition();
				RowDescriptor lastRow = (RowDescriptor)rows.Last;
				double maxY = lastRow.GetComputedPosition() + lastRow.GetComputedHeight();

				double previousInset = 0.0;
				double height = maxY - minY;
				for (ItemCursor cursor = columns.Cursor(); cursor.Ok(); cursor.Next())
				{
					ColumnDescriptor column = (ColumnDescriptor)cursor.Current;
					double x = column.GetComputedPosition();
					YPoint top = new YPoint(x, minY);
					YPoint bottom = new YPoint(x, maxY);
					elements.Add(new ConflictElement(grid, (IBounded)new LineSegment(top, bottom), ConflictElement.GridLineType));
					// Each column line gets one inset strip that joins the previous column's right
					// inset and this column's left inset across the line: insets 4 and 6 at x =
					// 100 give a strip from 96 to 106. Strips of 0.001 or less are skipped.
					if (column.GetLeftInset() + previousInset > 0.001)
					{
						YRectangle insetBox = new YRectangle(top.X - previousInset, top.Y, previousInset + column.GetLeftInset(), height);
						elements.Add(new ConflictElement(grid, insetBox, ConflictElement.GridInsetType));
					}
					previousInset = column.GetRightInset();
				}

				// Closing line on the right edge of the grid, with the last column's right inset
				// as a strip just inside it.
				elements.Add(new ConflictElement(grid, (IBounded)new LineSegment(new YPoint(maxX, minY), new YPoint(maxX, maxY)), ConflictElement.GridLineType));
				if (previousInset > 0.001)
				{
					YRectangle insetBox = new YRectangle(maxX - previousInset, minY, previousInset, height);
					elements.Add(new ConflictElement(grid, insetBox, ConflictElement.GridInsetType));
				}

				// Rows repeat the same scheme vertically, with bottom insets carried forward to
				// the next row's line.
				previousInset = 0.0;
				double width = maxX - minX;
				for (ItemCursor cursor = rows.Cursor(); cursor.Ok(); cursor.Next())
				{
					RowDescriptor row = (RowDescriptor)cursor.Current;
					double y = row.GetComputedPosition();
					YPoint left = new YPoint(minX, y);
					YPoint right = new YPoint(maxX, y);
					elements.Add(new ConflictElement(grid, (IBounded)new LineSegment(left, right), ConflictElement.GridLineType));
					if (previousInset + row.GetTopInset() > 0.001)
					{
						YRectangle insetBox = new YRectangle(left.X, left.Y - previousInset, width, previousInset + row.GetTopInset());
						elements.Add(new ConflictElement(grid, insetBox, ConflictElement.GridInsetType));
					}
					previousInset = row.GetBottomInset();
				}

				elements.Add(new ConflictElement(grid, (IBounded)new LineSegment(new YPoint(minX, maxY), new YPoint(maxX, maxY)), ConflictElement.GridLineType));
				if (previousInset > 0.001)
				{
					YRectangle insetBox = new YRectangle(minX, maxY - previousInset, width, previousInset);
					elements.Add(new ConflictElement(grid, insetBox, ConflictElement.GridInsetType));
				}

				// The whole grid area becomes one element so candidates lying in or across it can
				// be rated.
				YRectangle gridBounds = new YRectangle(minX, minY, width, height);
				elements.Add(new ConflictElement(grid, gridBounds, ConflictElement.GridBoundsType));
			}

			for (NodeCursor nc = virtGraph.Nodes(); nc.Ok(); nc.Next())
			{
				LabelCandidate candidate = (LabelCandidate)stateMap.Get(nc.Node);
				ILabelLayout owner = candidate.Owner;
				// Candidates with zero, negative or NaN width or height take no part in conflict
				// detection at all.
				if (!(candidate.Width > 0.0) || !(candidate.Height > 0.0))
				{
					continue;
				}

				if (owner is IEdgeLabelLayout)
				{
					Edge edge = graph.GetOwner((IEdgeLabelLayout)owner);
					// Without the flag a candidate is matched by its own box; with it, the box is
					// enlarged by the candidate's distance to its own edge path, so elements
					// nearby are also reported and rated as ambiguity.
					if (!ignoreNodeLabels)
					{
						elements.Add(new ConflictElement(edge, candidate, ConflictElement.CandidateType));
					}
					else
					{
						double distance = GetDistanceToPath(graph, candidate, edge);
						OrientedRectangle extendedBox = Enlarge(candidate.Box, distance);
						elements.Add(new ConflictElement(edge, candidate, ConflictElement.CandidateType, extendedBox));
					}
				}
				else if (owner is INodeLabelLayout)
				{
					Node node = graph.GetOwner((INodeLabelLayout)owner);
					if (!ignoreNodeLabels)
					{
						elements.Add(new ConflictElement(node, candidate, ConflictElement.CandidateType));
					}
					else
					{
						// Node labels are enlarged by their distance to the bounding box of the
						// owning node.
						OrientedRectangle extendedBox = Enlarge(candidate.Box,
							Distances.Calculate(lgraph.GetBoundingBox(node), candidate.Box));
						elements.Add(new ConflictElement(node, candidate, ConflictElement.CandidateType, extendedBox));
					}
				}
				else
				{
					// Candidates owned by neither an edge nor a node label layout get a null
					// owner, which the node and halo cases of ConflictHandler skip.
					elements.Add(new ConflictElement(null, candidate, ConflictElement.CandidateType));
				}
			}

			IntersectionFinder.FindIntersections(elements, new ConflictHandler(this));
		}

		private static OrientedRectangle Enlarge(OrientedRectangle box, double distance)
		{
			OrientedRectangle result = new OrientedRectangle(box);
			// Example: a 40 by 10 candidate at distance 5 becomes 70 by 40; the center is set
			// again after resizing so the enlarged box stays centered on the original.
			result.SetSize(box.Width + 2.0 * distance + 20.0, box.Height + 2.0 * distance + 20.0);
			result.Center = box.Center;
			return result;
		}

		private static double GetDistanceToPath(LGraph graph, LabelCandidate candidate, Edge edge)
		{
			PointPath path = graph.GetPath(edge);
			// The result is the smallest distance over all path segments; a path without segments
			// returns double.MaxValue.
			double minDistance = double.MaxValue;
			for (SegmentCursor sc = path.Segments(); sc.Ok(); sc.Next())
			{
				LineSegment segment = sc.Segment;
				minDistance = Math.Min(Distances.Calculate(candidate.Box, segment), minDistance);
			}
			return minDistance;
		}

		internal virtual double GetConflictWeight()
		{
			// Reads column 2 of the row chosen by the current strategy.
			return StrategyWeights[optStrat][2];
		}

		internal virtual IProfitModel CreateProfitModel(PlaceableLabel[] labels)
		{
			WeightedProfitModel model = new WeightedProfitModel(labels, lgraph, GetProfitSettings());
			// The mapping is not in column order: column 2 is not passed here, column 3 goes to
			// halo overlap and column 4 to edge overlap.
			double[] weights = StrategyWeights[optStrat];
			model.SetLabelOverlapWeight(weights[0]);
			model.SetNodeOverlapWeight(weights[1]);
			model.SetEdgeOverlapWeight(weights[4]);
			model.SetHaloOverlapWeight(weights[3]);
			model.SetAmbiguityWeight(weights[5]);
			model.SetPreferredPlacementWeight(weights[6]);
			model.SetProfitWeight(weights[7]);
			model.SetDistanceWeight(weights[8]);
			model.SetGroupOverlapWeight(weights[9]);
			model.SetGridLineOverlapWeight(weights[10]);
			model.SetGridInsetOverlapWeight(weights[11]);
			model.SetGridBoundsOverlapWeight(weights[12]);
			// The caller's own model is mixed in with profitModelRatio as its share.
			if (customProfitModelEnabled)
			{
				model.SetCustomProfitModel(profitModel);
				model.SetCustomProfitModelRatio(profitModelRatio);
			}
			return model;
		}

		internal void AddLabelOverlapPenalty(LabelCandidate first, LabelCandidate second, double distance)
		{
			// The cast relies on profitModel being the WeightedProfitModel that Label installs
			// whenever the strategy is not None.
			if (optStrat != (sbyte)OptimizationStrategy.None)
			{
				((WeightedProfitModel)profitModel).AddLabelOverlap(first, second, distance);
			}
		}

		protected internal virtual void RegisterLabelConflict([Preserve] LabelCandidate candidate1, [Preserve] LabelCandidate candidate2, [Preserve] Edge edge)
		{
			if (optStrat != (sbyte)OptimizationStrategy.None)
			{
				// Stores the candidates' distance on the conflict edge, which ConflictHandler
				// reads right after to size the overlap penalty; under None nothing is stored.
				double distance = CandidateDistances.Calculate(candidate1.Box, candidate2.Box);
				lcm.SetDouble(edge, distance);
			}
		}

		protected internal virtual void AddNodeOverlap([Preserve] LabelCandidate labelCandidate, [Preserve] Node node, [Preserve] YRectangle nodeBox)
		{
			if (optStrat == (sbyte)OptimizationStrategy.None)
			{
				return;
			}
			WeightedProfitModel model = (WeightedProfitModel)profitModel;
			// Ordinary nodes, and every node while no solver exists, are penalized directly.
			if (solver == null || !solver.IsGroupNode(node))
			{
				model.AddNodeOverlap(labelCandidate, node, nodeBox);
				return;
			}
			// Over a group node only edge labels can be penalized; node labels and unowned
			// candidates overlapping a group node add nothing.
			if (!(labelCandidate.Owner is IEdgeLabelLayout) || !(node.Graph is LGraph))
			{
				return;
			}
			Edge edge = ((LGraph)node.Graph).GetOwner((IEdgeLabelLayout)labelCandidate.Owner);
			// The box is shrunk by 0.001 so paths merely touching its border do not count; an edge
			// label is penalized only when its own path stays outside the group node.
			if (!PathIntersects(lgraph, Grow(nodeBox, -0.001), edge))
			{
				model.AddNodeOverlap(labelCandidate, node, nodeBox);
			}
		}

		internal void AddAmbiguityNodeOverlap(LabelCandidate candidate, OrientedRectangle extendedBox, Node node, YRectangle nodeBox)
		{
			if (optStrat == (sbyte)OptimizationStrategy.None)
			{
				return;
			}
			WeightedProfitModel model = (WeightedProfitModel)profitModel;
			// Same group-node rules as AddNodeOverlap, applied to the enlarged box of the
			// ambiguity test.
			if (solver == null || !solver.IsGroupNode(node))
			{
				model.AddAmbiguityOverlap(candidate, extendedBox, nodeBox);
				return;
			}
			if (!(candidate.Owner is IEdgeLabelLayout) || !(node.Graph is LGraph))
			{
				return;
			}
			Edge edge = ((LGraph)node.Graph).GetOwner((IEdgeLabelLayout)candidate.Owner);
			if (!PathIntersects(lgraph, Grow(nodeBox, -0.001), edge))
			{
				model.AddAmbiguityOverlap(candidate, extendedBox, nodeBox);
			}
		}

		private static bool PathIntersects(LGraph graph, YRectangle box, Edge edge)
		{
			for (SegmentCursor sc = graph.GetPath(edge).Segments(); sc.Ok(); sc.Next())
			{
				if (sc.Segment.Intersects(box))
				{
					return true;
				}
			}
			return false;
		}

		internal static YRectangle Grow(YRectangle box, double amount)
		{
			// Negative amounts shrink: box (0, 0, 10, 10) grown by -0.001 becomes (0.001, 0.001,
			// 9.998, 9.998).
			return new YRectangle(box.X - amount, box.Y - amount, box.Width + 2.0 * amount, box.Height + 2.0 * amount);
		}

		protected internal virtual void AddEdgeOverlap([Preserve] LabelCandidate labelCandidate, [Preserve] Edge edge, [Preserve] LineSegment eSegment)
		{
			if (optStrat != (sbyte)OptimizationStrategy.None)
			{
				((WeightedProfitModel)profitModel).AddEdgeOverlap(labelCandidate, edge, eSegment);
			}
		}

		internal void AddAmbiguityEdgeOverlap(LabelCandidate candidate, OrientedRectangle extendedBox, LineSegment segment)
		{
			if (optStrat != (sbyte)OptimizationStrategy.None)
			{
				((WeightedProfitModel)profitModel).AddAmbiguityOverlap(candidate, extendedBox, segment);
			}
		}

		protected internal virtual void AddNodeHaloOverlap([Preserve] LabelCandidate labelCandidate, [Preserve] Node node, [Preserve] YRectangle haloRect)
		{
			if (optStrat != (sbyte)OptimizationStrategy.None)
			{
				// Conflict elements are matched through axis-aligned bounding boxes, so the
				// candidate's own box is tested again against the halo with 0.001 tolerance before
				// the node box is looked up.
				if (OrientedRectangle.Intersects(labelCandidate.Box, haloRect, 0.001))
				{
					WeightedProfitModel model = (WeightedProfitModel)profitModel;
					YRectangle nodeBox = lgraph.GetBoundingBox(node);
					model.AddNodeHaloOverlap(labelCandidate, node, nodeBox, haloRect);
				}
			}
		}

		protected internal virtual void AddGridLineOverlap([Preserve] LabelCandidate labelCandidate, [Preserve] LineSegment lineSegment)
		{
			if (optStrat != (sbyte)OptimizationStrategy.None)
			{
				((WeightedProfitModel)profitModel).AddGridLineOverlap(labelCandidate, lineSegment);
			}
		}

		protected internal virtual void AddGridInsetOverlap([Preserve] LabelCandidate labelCandidate, [Preserve] YRectangle insetBox)
		{
			if (optStrat != (sbyte)OptimizationStrategy.None)
			{
				((WeightedProfitModel)profitModel).AddGridInsetOverlap(labelCandidate, insetBox);
			}
		}

		protected internal virtual void AddGridBoundsOverlap([Preserve] LabelCandidate labelCandidate, [Preserve] YRectangle partitionGridBounds)
		{
			if (optStrat != (sbyte)OptimizationStrategy.None)
			{
				((WeightedProfitModel)profitModel).AddGridBoundsOverlap(labelCandidate, partitionGridBounds);
			}
		}

		/// <summary>
		/// A group of labels whose candidates conflict only with each other.
		/// </summary>
		internal class ConflictComponent
		{
			/// <summary>
			/// Candidate nodes and conflict edges of this component, filled by ComputeComponents
			/// and brought back by Isolate.
			/// </summary>
			private NodeList nodes;
			private EdgeList edges;
			private YList labels;
			private readonly BaseLabelPlacementAlgorithm algorithm;

			public ConflictComponent(BaseLabelPlacementAlgorithm algorithm)
			{
				this.algorithm = algorithm;
				nodes = new NodeList();
				edges = new EdgeList();
				labels = new YList();
			}

			public virtual void Add(Node node)
			{
				nodes.Add(node);
			}

			public virtual void Add(Edge edge)
			{
				edges.Add(edge);
			}

			public virtual void Add(PlaceableLabel label)
			{
				labels.Add(label);
			}

			public override string ToString()
			{
				PlaceableLabel[] labelArray = Labels;
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < labelArray.Length; i++)
				{
					sb.Append(labelArray[i].ToString() + "\n");
				}
				return sb.ToString();
			}

			public virtual PlaceableLabel[] Labels
			{
				get
				{
					// Builds a new array in insertion order, the same order in which
					// AssignLabelIndices numbers the labels.
					PlaceableLabel[] result = new PlaceableLabel[labels.Count];
					int index = 0;
					for (ItemCursor cursor = labels.Cursor(); cursor.Ok(); cursor.Next())
					{
						result[index++] = (PlaceableLabel)cursor.Current;
					}
					return result;
				}
			}

			public virtual void AssignLabelIndices()
			{
				int index = 0;
				for (ItemCursor labelCursor = labels.Cursor(); labelCursor.Ok(); labelCursor.Next())
				{
					// Each candidate node gets its label's position within this component,
					// overwriting the index into the full labels array set by
					// CreateCandidateNodes.
					ItemCursor candidateCursor = ((PlaceableLabel)labelCursor.Current).GetCandidates().Cursor();
					for (; candidateCursor.Ok(); candidateCursor.Next())
					{
						LabelCandidate candidate = (LabelCandidate)candidateCursor.Current;
						Node node = (Node)algorithm.origNodeMap[candidate];
						algorithm.labelsToRelabelMap.SetInt(node, index);
					}
					index++;
				}
			}

			public virtual void Isolate()
			{
				// Hides every node still visible, including those of earlier components, then
				// brings back only this component's nodes and conflict edges so ComputeSelection
				// sees nothing else.
				for (NodeCursor nc = algorithm.virtGraph.Nodes(); nc.Ok(); nc.Next())
				{
					algorithm.virtGraph.HideNode(nc.Node);
				}
				for (NodeCursor nc = nodes.Nodes(); nc.Ok(); nc.Next())
				{
					algorithm.virtGraph.Reinsert(nc.Node);
				}
				for (EdgeCursor ec = edges.Edges(); ec.Ok(); ec.Next())
				{
					algorithm.virtGraph.Reinsert(ec.Edge);
				}
			}
		}

		private sealed class ColumnComparer : IComparer<object>
		{
			public ColumnComparer()
			{
			}

			public int Compare(object o1, object o2)
			{
				// Orders columns by computed position so FindConflicts can read the outermost ones
				// from the list ends.
				return Comparers.CompareDouble(((ColumnDescriptor)o1).GetComputedPosition(), ((ColumnDescriptor)o2).GetComputedPosition());
			}
		}

		private sealed class RowComparer : IComparer<object>
		{
			public RowComparer()
			{
			}

			public int Compare(object o1, object o2)
			{
				// Orders rows by computed position, the vertical counterpart of ColumnComparer.
				return Comparers.CompareDouble(((RowDescriptor)o1).GetComputedPosition(), ((RowDescriptor)o2).GetComputedPosition());
			}
		}

		/// <summary>
		/// A geometric element that takes part in the conflict detection.
		/// </summary>
		internal class ConflictElement : IBounded
		{
			/// <summary>
			/// Kind tags read by ConflictHandler; EdgeSegmentType is the only one handled by its
			/// default branch.
			/// </summary>
			internal const sbyte NodeType = 0;
			internal const sbyte EdgeSegmentType = 1;
			internal const sbyte CandidateType = 2;
			internal const sbyte HaloType = 3;
			internal const sbyte GridLineType = 4;
			internal const sbyte GridInsetType = 5;
			internal const sbyte GridBoundsType = 6;

			private LabelCandidate candidate;
			private object owner;
			private IBounded element;
			private sbyte type;
			/// <summary>
			/// Set only by the four-argument constructor and null otherwise, which the handler
			/// reads as no ambiguity test.
			/// </summary>
			private OrientedRectangle extendedBox;

			internal ConflictElement(object owner, IBounded element, sbyte type)
			{
				this.owner = owner;
				this.element = element;
				this.type = type;
				candidate = null;
			}

			internal ConflictElement(object owner, LabelCandidate candidate, sbyte type)
			{
				this.owner = owner;
				this.candidate = candidate;
				// The candidate is matched by the axis-aligned bounding box of its box.
				element = candidate.BoundingBox;
				this.type = type;
			}

			public ConflictElement(object owner, LabelCandidate candidate, sbyte type, OrientedRectangle extendedBox)
				: this(owner, candidate, type)
			{
				this.extendedBox = extendedBox;
				// The enlarged box's bounding box replaces the candidate's own, so the
				// intersection finder reports elements near the candidate, not only those touching
				// it.
				element = extendedBox.BoundingBox;
			}

			public virtual object Owner
			{
				get
				{
					return owner;
				}
			}

			public virtual IBounded Element
			{
				get
				{
					return element;
				}
			}

			public virtual sbyte Type
			{
				get
				{
					return type;
				}
			}

			public virtual LabelCandidate Candidate
			{
				get
				{
					return candidate;
				}
			}

			public virtual YRectangle BoundingBox
			{
				get
				{
					return element.BoundingBox;
				}
			}

			public virtual OrientedRectangle ExtendedBox
			{
				get
				{
					return extendedBox;
				}
			}
		}

		/// <summary>
		/// Rates each intersection of a label candidate with another element.
		/// </summary>
		internal class ConflictHandler : IntersectionFinder.IIntersectionHandler
		{
			private readonly CancelHandler cancelHandler;
			private readonly BaseLabelPlacementAlgorithm algorithm;

			public ConflictHandler(BaseLabelPlacementAlgorithm algorithm)
			{
				this.algorithm = algorithm;
				// Taken from lgraph, so a handler can only be built while Label has set the graph.
				cancelHandler = CancelHandler.GetFor(algorithm.lgraph);
			}

			public virtual void HandleIntersection(object first, object second)
			{
				// Runs the cancel check on every reported pair, so long conflict searches can be
				// stopped between pairs.
				cancelHandler.Check();
				ConflictElement firstElement = (ConflictElement)first;
				ConflictElement secondElement = (ConflictElement)second;
				ConflictElement candidateElement = null;
				ConflictElement other = null;
				if (firstElement.Type == ConflictElement.CandidateType)
				{
					candidateElement = firstElement;
					other = secondElement;
				}
				else if (secondElement.Type == ConflictElement.CandidateType)
				{
					candidateElement = secondElement;
					other = firstElement;
				}
				// Pairs with no candidate, such as a node and an edge segment, carry no label
				// conflict; when both are candidates the first one is treated as the candidate.
				if (candidateElement == null)
				{
					return;
				}

				LabelCandidate candidate = candidateElement.Candidate;
				switch (other.Type)
				{
					case ConflictElement.NodeType:
					{
						// Unowned candidates and a label's own node are never rated against node
						// boxes.
						if (candidateElement.Owner == null || candidateElement.Owner == other.Owner)
						{
							return;
						}
						YRectangle nodeBox = other.BoundingBox;
						if (OrientedRectangle.Intersects(candidate.Box, nodeBox, 0.001))
						{
							algorithm.AddNodeOverlap(candidate, (Node)other.Owner, nodeBox);
							return;
						}
						// Without an exact overlap, the node counts only as an ambiguity and only
						// when the enlarged box is in use.
						if (!algorithm.ignoreNodeLabels || candidateElement.ExtendedBox == null)
						{
							return;
						}
						algorithm.AddAmbiguityNodeOverlap(candidate, candidateElement.ExtendedBox, (Node)other.Owner, nodeBox);
						return;
					}
					case ConflictElement.HaloType:
					{
						if (candidateElement.Owner == null || candidateElement.Owner == other.Owner)
						{
							return;
						}
						algorithm.AddNodeHaloOverlap(candidate, (Node)other.Owner, other.BoundingBox);
						return;
					}
					case ConflictElement.CandidateType:
					{
						LabelCandidate otherCandidate = other.Candidate;
						Node node1 = (Node)algorithm.origNodeMap[candidate];
						Node node2 = (Node)algorithm.origNodeMap[otherCandidate];
						int? labelIndex1 = (int?)algorithm.labelsToRelabelMap.Get(node1);
						int? labelIndex2 = (int?)algorithm.labelsToRelabelMap.Get(node2);
						// Candidates of one label never get a conflict edge with each other; the
						// nullable Equals compares their stored label indices.
						if (labelIndex1.Equals(labelIndex2))
						{
							return;
						}
						// No exact geometric test is made here: every reported pair from different
						// labels gets an edge.
						Edge conflictEdge = algorithm.virtGraph.CreateEdge(node1, node2);
						algorithm.RegisterLabelConflict(candidate, otherCandidate, conflictEdge);
						// Labels of the same owner still conflict in the graph but add no overlap
						// penalty.
						if (other.Owner == candidateElement.Owner)
						{
							return;
						}
						double distance = algorithm.lcm.GetDouble(conflictEdge);
						algorithm.AddLabelOverlapPenalty(candidate, otherCandidate, distance);
						return;
					}
					case ConflictElement.GridLineType:
					{
						LineSegment segment = (LineSegment)other.Element;
						if (OrientedRectangle.Intersects(candidate.Box, segment, 0.001))
						{
							algorithm.AddGridLineOverlap(candidate, segment);
						}
						return;
					}
					case ConflictElement.GridInsetType:
					{
						YRectangle insetBox = (YRectangle)other.Element;
						if (OrientedRectangle.Intersects(candidate.Box, insetBox, 0.001))
						{
							algorithm.AddGridInsetOverlap(candidate, insetBox);
						}
						return;
					}
					case ConflictElement.GridBoundsType:
					{
						YRectangle gridBounds = (YRectangle)other.Element;
						if (OrientedRectangle.Intersects(candidate.Box, gridBounds, 0.001))
						{
							algorithm.AddGridBoundsOverlap(candidate, gridBounds);
						}
						return;
					}
					default:
					{
						// A candidate overlapping a segment of its own edge is still penalized;
						// the owner check below only blocks the ambiguity rating against its own
						// edge.
						Edge edge = (Edge)other.Owner;
						LineSegment segment = (LineSegment)other.Element;
						if (OrientedRectangle.Intersects(candidate.Box, segment, 0.001))
						{
							algorithm.AddEdgeOverlap(candidate, edge, segment);
							return;
						}
						if (!algorithm.ignoreNodeLabels || other.Owner == candidateElement.Owner || candidateElement.ExtendedBox == null)
						{
							return;
						}
						algorithm.AddAmbiguityEdgeOverlap(candidate, candidateElement.ExtendedBox, segment);
						return;
					}
				}
			}
		}
	}
}
