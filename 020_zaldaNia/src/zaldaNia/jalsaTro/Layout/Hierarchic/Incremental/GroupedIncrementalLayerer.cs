/*
 * Wraps a multi-stage layouter whose pluggable stages (layerer, sequencer, node placer, port
 * allocator, port constraint optimizer, drawing distance calculator) are each created on first
 * read of their property through an overridable factory method. Setters replace a stage, and most
 * reject null. The constructor turns off the parallel-edge, self-loop, component and grouping
 * stages and installs a label translator and an orientation stage. A property map stores extra
 * settings by key. A static helper removes weighted edges until the graph becomes a forest and
 * returns the edges that must stay removed.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	using System;

	using zaldaNia.jalsaTro.Algorithms;
	using zaldaNia.jalsaTro.Algorithms.Util;
	using zaldaNia.jalsaTro.Util;

    public partial class GroupedIncrementalLayerer:MultiStageLayouter
	{
		/// <summary>
		/// Each stage field stays null until its property getter first runs and fills it from the
		/// matching Create method, so overriding a factory only matters if no setter ran first.
		/// </summary>
		IIdentityProvider hintsProvider;
		IIncrementalLayerer layerer;
		ILayerItemPlacer sequencer;
		IPlacementStage portAllocator;
		IItemPlanner portConstraintOptimizer;
		ISequenceCostProvider drawingDistanceCalculator;
		ILayerPlacer groupingContext;
		DataMap properties;
		private readonly EdgeGroupingSupport edgeGroupingSupport = new EdgeGroupingSupport();

		/// <summary>
		/// Hook of the run after edge routing and the orientation restore, before the duplicated
		/// edges are removed; does nothing here.
		/// </summary>
		protected virtual void PostProcess(LayoutGraph graph)
		{
		}

		public GroupedIncrementalLayerer() : base()
		{
			properties = new HashMapping();
			ParallelEdgeLayouterEnabled = false;
			SelfLoopLayouterEnabled = false;
			ComponentLayouterEnabled = false;
			GroupingEnabled = false;
			// The label stage is enabled only when the factory returns a non-null layouter, so an
			// override that returns null leaves label layout off.
			ICoreLayoutStage av = CreateLabelLayouter();
			LabelLayouter = av;
			if (av != null)
			{
				LabelLayouterEnabled = true;
			}
			// Edge labels are excluded from the orientation step here.
			PartitionOrientationLayouter aw = new PartitionOrientationLayouter();
			aw.ConsiderEdgeLabels = false;
			this.OrientationStage = aw;
		}

		protected virtual ICoreLayoutStage CreateLabelLayouter()
		{
			LabelLayoutTranslator av = new LabelLayoutTranslator();
			av.WriteBackNodeLabels = false;
			av.TranslateNodeLabels = true;
			return av;
		}

		protected virtual IIncrementalLayerer CreateLayerer()
		{
			return new ComponentwiseLayerer(new AcyclicLayerer());
		}

		/// <summary>
		/// Defaults to no limit; the setter clamps negatives to zero, so setting -5 stores 0.
		/// </summary>
		long maximalDuration = long.MaxValue;

		public virtual long MaximalDuration
		{
			get
			{
				return maximalDuration;
			}
			set
			{
				this.maximalDuration = Math.Max(0L, value);
			}
		}

		protected virtual ILayerItemPlacer CreateSequencer()
		{
			return new CrossingReducer();
		}

		protected virtual ISequenceCostProvider CreateDrawingDistanceCalculator()
		{
			return new IncrementalLayerDistancer();
		}

		protected virtual IPlacementStage CreatePortAllocator()
		{
			return new SelfLoopPortLayouter();
		}

		protected virtual IItemPlanner CreatePortConstraintOptimizer()
		{
			// Because this default returns null, the PortConstraintOptimizer getter calls it again
			// on every read while the field is still null.
			return null;
		}

		protected virtual ILayerPlacer CreateNodePlacer()
		{
			return new SimplexNodePlacer();
		}

		public virtual IIncrementalLayerer Layerer
		{
			get
			{
				if (layerer == null)
				{
					layerer = CreateLayerer();
				}
				return layerer;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				layerer = value;
			}
		}

		public virtual ILayerItemPlacer Sequencer
		{
			get
			{
				if (sequencer == null)
				{
					sequencer = CreateSequencer();
				}
				return sequencer;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				sequencer = value;
			}
		}

		public virtual ILayerPlacer NodePlacer
		{
			get
			{
				if (groupingContext == null)
				{
					groupingContext = CreateNodePlacer();
				}
				return groupingContext;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				groupingContext = value;
			}
		}

		public virtual IPlacementStage PortAllocator
		{
			get
			{
				if (portAllocator == null)
				{
					portAllocator = CreatePortAllocator();
				}
				return portAllocator;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				portAllocator = value;
			}
		}

		public virtual IItemPlanner PortConstraintOptimizer
		{
			get
			{
				if (portConstraintOptimizer == null)
				{
				    portConstraintOptimizer = CreatePortConstraintOptimizer();
				}
				return portConstraintOptimizer;
			}
			// This is the only stage setter that accepts null.
			set
			{
				portConstraintOptimizer = value;
			}
		}

		public virtual ISequenceCostProvider DrawingDistanceCalculator
		{
			get
			{
				if (drawingDistanceCalculator == null)
				{
					drawingDistanceCalculator = CreateDrawingDistanceCalculator();
				}
				return drawingDistanceCalculator;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				drawingDistanceCalculator = value;
			}
		}

		public override bool CanLayoutCore(LayoutGraph graph) {
			return true;
		}

		public virtual object GetProperty(object key)
		{
			return properties.Get(key);
		}

		/// <summary>
		/// Passing null deletes the key instead of storing null.
		/// </summary>
		public virtual void SetProperty(object key, object value)
		{
			if (value == null)
			{
				properties.Remove(key);
			}
			else
			{
				properties.Put(key, value);
			}
		}

		/// <summary>
		/// Returns an empty list at once when the graph is already a forest; otherwise it removes
		/// edges from the graph and reinserts some of them before returning.
		/// </summary>
		static EdgeList RemoveCriticalEdges(LayoutGraphAdapter graph)
		{
			if (GraphPredicates.IsForest(graph))
			{
				return new EdgeList();
			}
			else
			{
				IDataAccessor critical_edge_dp = graph.GetDataProvider(zaldaNia.jalsaTro.Layout.Hierarchic.IncrementalHierarchicLayouter.CriticalEdgeDpKey);
				if (critical_edge_dp == null)
				{
					// Without a registered provider, every edge weighs 1.
					critical_edge_dp = DataProviderFactory.CreateConstantDataProvider(1);
				}

				IEdgeMap weights = MapFactory.CreateHashedEdgeMap();
				for (IEdgeCursor i = graph.GetEdgeCursor(); i.Ok; i.Next())
				{
					Edge e = i.Edge;
					weights.SetInt(e, critical_edge_dp.GetInt(e));
				}

				EdgeList back_edges = new EdgeList();
				EdgeList cycle;
				// Each pass removes at least one edge, because the minimum is subtracted from
				// every collected edge, so the loop ends.
				while (!(cycle = CycleEdgeFinder.CollectDfsEdges(graph, true)).Empty) {
					// A single collected edge is removed directly, and its weight is left
					// unchanged.
					if (cycle.Count == 1) {
						Edge el = cycle.FirstEdge();
						back_edges.Add(el);
						graph.RemoveEdge(el);
						continue;
					}
					// With weights 3, 1 and 2, min_sum is 1 and the weights become 2, 0 and 1.
					// Only the edge that reaches 0 is removed, and the reduced weights carry into
					// later passes.
					int min_sum = int.MaxValue;
					for (IEdgeCursor i = cycle.Edges(); i.Ok; i.Next()) {
						int sum = weights.GetInt(i.Edge);
						if (sum < min_sum)
						{
							min_sum = sum;
						}
					}
					for (IEdgeCursor i = cycle.Edges(); i.Ok; i.Next())
					{
						Edge e = i.Edge;
						int remaining = weights.GetInt(e) - min_sum;
						weights.SetInt(e, remaining);
						if (remaining == 0)
						{
							back_edges.Add(e);
							graph.RemoveEdge(e);
						}
					}
				}

				// Edges are tried in comparer order. An edge that leaves the graph a forest stays
				// in the graph and is dropped from the list; any other edge is removed again, so
				// the list ends with only the edges still removed.
				back_edges.Sort(new CriticalEdgeComparer(critical_edge_dp));
				for (IEdgeCursor i = back_edges.Edges(); i.Ok; i.Next())
				{
					Edge e = i.Edge;
					graph.ReinsertEdge(e);
					if (GraphPredicates.IsForest(graph))
					{
						back_edges.RemoveAt(i);
					}
					else
					{
						graph.RemoveEdge(e);
					}
				}
				return back_edges;
			}
		}
	}
}
