using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout
{
	/// <summary>
	/// Base class for layout algorithms that wrap a core layout with a chain of optional stages:
	/// self-loop routing, parallel edge routing, component arrangement, subgraph handling,
	/// orientation, labeling and grouping. Additional leading and trailing stages can be registered.
	/// </summary>
	/// <remarks>
	/// Before the layout runs, the sizes of all nodes are checked. Nodes with zero width or height
	/// are rejected.
	/// </remarks>
	public abstract class MultiStageLayouter : ILayoutStage
	{
		/// <summary>
		/// The presence of a data provider under this key on the graph marks node sizes as already
		/// checked. Nested layouters and the core adapter skip their own check while it is present.
		/// </summary>
		private static readonly string NodeSizeCheckedDpKey = "y.layout.CANONIC_MULTI_STAGE_LAYOUTER_NODE_SIZE_CHECKED_DPKEY";

		private ICoreLayoutStage selfLoopStage;
		private ICoreLayoutStage parallelEdgeStage;
		private ICoreLayoutStage componentStage;
		private ICoreLayoutStage subgraphStage;
		private ICoreLayoutStage orientationStage;
		private ICoreLayoutStage labelStage;
		private ICoreLayoutStage groupingStage;
		internal bool subgraphEnabled;
		internal bool labelEnabled;
		/// <summary>
		/// The stage order in these lists is significant. See CreatePipeline for how each list is
		/// wrapped.
		/// </summary>
		internal IList leadingStages;
		internal IList trailingStages;
		internal bool parallelEdgeEnabled = true;
		internal bool selfLoopEnabled = true;
		internal bool componentEnabled = true;
		internal bool orientationEnabled = true;
		internal bool groupingEnabled = true;

		/// <summary>
		/// Performs the core layout.
		/// </summary>
		public abstract void LayoutCore(LayoutGraph graph);

		/// <summary>
		/// Returns whether the core layout can handle the given graph.
		/// </summary>
		public abstract bool CanLayoutCore(LayoutGraph graph);

		/// <summary>
		/// Creates an instance.
		/// </summary>
		public MultiStageLayouter()
		{
			// Only self-loop, parallel edge, component, orientation and grouping start enabled.
			// Subgraph and labeling start disabled because their flags default to false.
			this.leadingStages = new ObjectList(5);
			trailingStages = new ObjectList(5);
			this.selfLoopStage = new SelfLoopLayouter();
			this.parallelEdgeStage = new ParallelEdgeLayouter();
			componentStage = new ComponentLayouter();
			this.subgraphStage = new SubgraphLayouter();
			this.orientationStage = new PartitionOrientationLayouter();
			labelStage = new zaldaNia.jalsaTro.Layout.Labeling.ConflictGraphLabeler();
			groupingStage = new zaldaNia.jalsaTro.Layout.Grouping.GroupingLayouter();
		}

		internal void CheckNodeSizes(LayoutGraph graph)
		{
			CheckNodeSizes(graph, graph);
		}

		/// <summary>
		/// A node counts as a group node only if the group data provider returns true for it.
		/// Without that provider every node is checked as a normal node.
		/// </summary>
		private void CheckNodeSizes(IDataProviderHost graph, ILayoutDataProvider layout)
		{
			IDataAccessor groupDp = graph.GetDataProvider(zaldaNia.jalsaTro.Layout.Grouping.GroupingKeys.GroupDpKey);
			if (groupDp == null)
			{
				// A constant false provider lets the loop below run without a null check on every
				// node.
				groupDp = DataProviderFactory.CreateConstantDataProvider(false);
			}
			IIterator nodes = graph.GetNodeObjects();
			while (nodes.HasNext)
			{
				object node = nodes.Next();
				if (groupDp.GetBool(node))
				{
					CheckGroupNodeSize(layout, node);
				}
				else
				{
					CheckNodeSize(layout, node);
				}
			}
		}

		//checks the size of a normal node
		protected virtual void CheckNodeSize(ILayoutDataProvider layout, object node)
		{
			INodeLayout nodeLayout = layout.GetNodeLayout(node);
			// Only an exact zero width or height is rejected. Negative or tiny sizes pass this
			// check.
			if (nodeLayout.Width == 0d || nodeLayout.Height == 0d)
			{
				throw new ArgumentException("Graph contains nodes with zero width/height. Please enlarge those nodes manually or by using LayoutStage y.layout.MinNodeSizeStage.");
			}
		}

		//checks the size of a group node
		protected virtual void CheckGroupNodeSize(ILayoutDataProvider layout, object node)
		{
			INodeLayout nodeLayout = layout.GetNodeLayout(node);
			if (nodeLayout.Width == 0d || nodeLayout.Height == 0d)
			{
				throw new ArgumentException("Graph contains group nodes with zero width/height. Please enlarge those nodes manually or by using LayoutStage y.layout.MinNodeSizeStage.");
			}
		}

		/// <summary>
		/// Adds a stage that is placed outside of all other stages.
		/// </summary>
		public virtual void AddLeadingStage(ICoreLayoutStage stage)
		{
			this.leadingStages.Add(stage);
		}

		/// <summary>
		/// Adds a stage that is placed directly around the core layout.
		/// </summary>
		public virtual void AddTrailingStage(ICoreLayoutStage stage)
		{
			trailingStages.Add(stage);
		}

		/// <summary>
		/// Removes a previously added leading or trailing stage.
		/// </summary>
		public virtual void RemoveStage(ICoreLayoutStage stage)
		{
			// Both lists are searched, so a stage registered as both leading and trailing is
			// removed from each. A stage that is not registered is ignored.
			int index = this.leadingStages.IndexOf(stage);
			if (index >= 0)
			{
				this.leadingStages.Remove(index);
			}
			index = trailingStages.IndexOf(stage);
			if (index >= 0)
			{
				trailingStages.Remove(index);
			}
		}

		/// <summary>
		/// Returns or sets the labeling stage to use.
		/// </summary>
		public virtual ICoreLayoutStage LabelLayouter
		{
			get
			{
				return labelStage;
			}
			set
			{
				labelStage = value;
			}
		}

		/// <summary>
		/// Returns or sets the self-loop routing stage to use.
		/// </summary>
		public virtual ICoreLayoutStage SelfLoopStage
		{
			get
			{
				return this.selfLoopStage;
			}
			set
			{
				this.selfLoopStage = value;
			}
		}

		/// <summary>
		/// Returns or sets the parallel edge routing stage to use.
		/// </summary>
		public virtual ICoreLayoutStage ParallelEdgeStage
		{
			get
			{
				return this.parallelEdgeStage;
			}
			set
			{
				this.parallelEdgeStage = value;
			}
		}

		/// <summary>
		/// Returns or sets the component layout stage to use.
		/// </summary>
		public virtual ICoreLayoutStage ComponentStage
		{
			get
			{
				return componentStage;
			}
			set
			{
				componentStage = value;
			}
		}

		/// <summary>
		/// Returns or sets the subgraph handling stage to use.
		/// </summary>
		public virtual ICoreLayoutStage SubgraphStage
		{
			get
			{
				return this.subgraphStage;
			}
			set
			{
				this.subgraphStage = value;
			}
		}

		/// <summary>
		/// Returns or sets the grouping stage to use.
		/// </summary>
		public virtual ICoreLayoutStage GroupingStage
		{
			get
			{
				return groupingStage;
			}
			set
			{
				groupingStage = value;
			}
		}

		/// <summary>
		/// Returns or sets the orientation stage to use.
		/// </summary>
		public virtual ICoreLayoutStage OrientationStage
		{
			get
			{
				return this.orientationStage;
			}
			set
			{
				this.orientationStage = value;
			}
		}

		/// <summary>
		/// Returns or sets whether the orientation stage is enabled.
		/// </summary>
		public virtual bool OrientationLayouterEnabled
		{
			get
			{
				return orientationEnabled;
			}
			set
			{
				orientationEnabled = value;
			}
		}

		/// <summary>
		/// Convenience property for the orientation of the orientation stage.
		/// </summary>
		public virtual LayoutOrientation Orientation
		{
			get
			{
				// A replaced orientation stage of another type is not queried. In that case the
				// getter reports TopToBottom regardless of that stage's setting.
				if (this.orientationStage is PartitionOrientationLayouter)
				{
					return ((PartitionOrientationLayouter) this.orientationStage).Orientation;
				}
				return LayoutOrientation.TopToBottom;
			}
			set
			{
				// With a non-partition orientation stage, the assignment is silently dropped.
				if (this.orientationStage is PartitionOrientationLayouter)
				{
					((PartitionOrientationLayouter) this.orientationStage).Orientation = value;
				}
			}
		}

		/// <summary>
		/// Returns or sets whether the self-loop routing stage is enabled.
		/// </summary>
		public virtual bool SelfLoopLayouterEnabled
		{
			get
			{
				return this.selfLoopEnabled;
			}
			set
			{
				this.selfLoopEnabled = value;
			}
		}

		/// <summary>
		/// Returns or sets whether the labeling stage is enabled.
		/// </summary>
		public virtual bool LabelLayouterEnabled
		{
			get
			{
				return this.labelEnabled;
			}
			set
			{
				this.labelEnabled = value;
			}
		}

		/// <summary>
		/// Returns or sets whether the grouping stage is enabled.
		/// </summary>
		public virtual bool GroupingEnabled
		{
			get
			{
				return this.groupingEnabled;
			}
			set
			{
				this.groupingEnabled = value;
			}
		}

		/// <summary>
		/// Returns or sets whether the component layout stage is enabled.
		/// </summary>
		public virtual bool ComponentLayouterEnabled
		{
			get
			{
				return this.componentEnabled;
			}
			set
			{
				this.componentEnabled = value;
			}
		}

		/// <summary>
		/// Returns or sets whether the parallel edge routing stage is enabled.
		/// </summary>
		public virtual bool ParallelEdgeLayouterEnabled
		{
			get
			{
				return this.parallelEdgeEnabled;
			}
			set
			{
				this.parallelEdgeEnabled = value;
			}
		}

		/// <summary>
		/// Returns or sets whether the subgraph handling stage is enabled.
		/// </summary>
		public virtual bool SubgraphLayouterEnabled
		{
			get
			{
				return this.subgraphEnabled;
			}
			set
			{
				this.subgraphEnabled = value;
			}
		}

		/// <summary>
		/// Disables all optional stages.
		/// </summary>
		/// <seealso cref="LabelLayouterEnabled"/>
		/// <seealso cref="OrientationLayouterEnabled"/>
		/// <seealso cref="ParallelEdgeLayouterEnabled"/>
		/// <seealso cref="SelfLoopLayouterEnabled"/>
		/// <seealso cref="ComponentLayouterEnabled"/>
		/// <seealso cref="SubgraphLayouterEnabled"/>
		/// <seealso cref="GroupingEnabled"/>
		public virtual void DisableAllLayouters()
		{
			this.subgraphEnabled = false;
			this.parallelEdgeEnabled = false;
			this.labelEnabled = false;
			this.selfLoopEnabled = false;
			this.componentEnabled = false;
			orientationEnabled = false;
			this.groupingEnabled = false;
		}

		// chains the core layout, the trailing stages, the enabled optional stages and the leading stages
		private ILayoutStage CreatePipeline()
		{
			ILayoutStage chain = new MultiStageLayouter.CoreLayouterAdapter(this);
			for (int k = trailingStages.Count - 1; k >= 0; k--)
			{
				ICoreLayoutStage stage = (ICoreLayoutStage) trailingStages.Get(k);
				// Rebuilding the chain overwrites CoreLayouter on the shared stage instances. The
				// same stage object therefore cannot sit in two positions or in two concurrently
				// running pipelines.
				stage.CoreLayouter = chain;
				chain = stage;
			}
			if (this.parallelEdgeEnabled)
			{
				this.parallelEdgeStage.CoreLayouter = chain;
				chain = this.parallelEdgeStage;
			}
			if (this.selfLoopEnabled)
			{
				this.selfLoopStage.CoreLayouter = chain;
				chain = this.selfLoopStage;
			}
			if (orientationEnabled)
			{
				this.orientationStage.CoreLayouter = chain;
				chain = this.orientationStage;
			}
			if (this.labelEnabled)
			{
				labelStage.CoreLayouter = chain;
				chain = labelStage;
			}
			if (this.componentEnabled)
			{
				componentStage.CoreLayouter = chain;
				chain = componentStage;
			}
			if (this.subgraphEnabled)
			{
				this.subgraphStage.CoreLayouter = chain;
				chain = this.subgraphStage;
			}
			if (this.groupingEnabled)
			{
				groupingStage.CoreLayouter = chain;
				chain = groupingStage;
			}
			for (int k = 0; k < this.leadingStages.Count; k++)
			{
				ICoreLayoutStage stage = (ICoreLayoutStage) this.leadingStages.Get(k);
				stage.CoreLayouter = chain;
				chain = stage;
			}
			return chain;
		}

		/// <summary>
		/// Performs the layout on the specified graph.
		/// </summary>
		/// <param name="layoutGraph">the given graph</param>
		public virtual void PerformLayout(LayoutGraph layoutGraph)
		{
			bool checkedHere = false;
			// The check runs only at the outermost call. The marker is removed only by the call
			// that added it, so an outer caller's marker survives nested layouts.
			if (layoutGraph.GetDataProvider(NodeSizeCheckedDpKey) == null)
			{
				CheckNodeSizes(layoutGraph);
				layoutGraph.AddDataProvider(NodeSizeCheckedDpKey, DataProviderFactory.CreateConstantDataProvider(true));
				checkedHere = true;
			}
			try
			{
				ILayoutStage pipeline = this.CreatePipeline();
				pipeline.PerformLayout(layoutGraph);
			}
			finally
			{
				if (checkedHere)
				{
					layoutGraph.RemoveDataProvider(NodeSizeCheckedDpKey);
				}
			}
		}

		/// <summary>
		/// Performs the layout on the specified graph using the given layout information.
		/// </summary>
		public virtual void DoLayout(IDataProviderHost graph, ILayoutDataProvider layout)
		{
			bool checkedHere = false;
			if (graph.GetDataProvider(NodeSizeCheckedDpKey) == null)
			{
				this.CheckNodeSizes(graph, layout);
				// The marker can only be stored on a Graph. For other hosts the sizes are checked
				// here, and nested calls check them again.
				if (graph is Graph)
				{
					((Graph) graph).AddDataProvider(NodeSizeCheckedDpKey, DataProviderFactory.CreateConstantDataProvider(true));
					checkedHere = true;
				}
			}
			try
			{
				new DelegatingLayouter(this.CreatePipeline()).DoLayoutOnGraph(graph, layout);
			}
			finally
			{
				if (checkedHere)
				{
					((Graph) graph).RemoveDataProvider(NodeSizeCheckedDpKey);
				}
			}
		}

		/// <summary>
		/// Calculates the layout of the specified graph and returns it without applying it.
		/// </summary>
		public virtual ILayoutDataProvider LayoutToResult(LayoutGraph layoutGraph)
		{
			return LayoutToResult(layoutGraph, layoutGraph);
		}

		/// <summary>
		/// Calculates the layout of the specified graph and returns it without applying it.
		/// </summary>
		public virtual ILayoutDataProvider LayoutToResult(IDataProviderHost graph, ILayoutDataProvider layout)
		{
			bool checkedHere = false;
			if (graph.GetDataProvider(NodeSizeCheckedDpKey) == null)
			{
				this.CheckNodeSizes(graph, layout);
				if (graph is Graph)
				{
					((Graph) graph).AddDataProvider(NodeSizeCheckedDpKey, DataProviderFactory.CreateConstantDataProvider(true));
					checkedHere = true;
				}
			}
			try
			{
				return new DelegatingLayouter(this.CreatePipeline()).ApplyLayout(graph, layout);
			}
			finally
			{
				if (checkedHere)
				{
					((Graph) graph).RemoveDataProvider(NodeSizeCheckedDpKey);
				}
			}
		}

		/// <summary>
		/// Returns false for zero-sized nodes instead of throwing. This method never adds the
		/// marker, so the core adapter re-checks the sizes.
		/// </summary>
		public virtual bool CanLayout(LayoutGraph graph)
		{
			// Sizes are skipped when an enclosing layout has already checked them.
			if (graph.GetDataProvider(NodeSizeCheckedDpKey) == null)
			{
				try
				{
					CheckNodeSizes(graph);
				}
				catch (ArgumentException)
				{
					return false;
				}
			}
			ILayoutStage chain = this.CreatePipeline();
			return chain.CanLayout(graph);
		}

		// connects the stage chain with the core layout
		internal class CoreLayouterAdapter : ILayoutStage
		{
			private readonly MultiStageLayouter owner;

			public virtual void PerformLayout(LayoutGraph graph)
			{
				bool checkedHere = false;
				if (graph.GetDataProvider(MultiStageLayouter.NodeSizeCheckedDpKey) == null)
				{
					this.owner.CheckNodeSizes(graph);
					graph.AddDataProvider(MultiStageLayouter.NodeSizeCheckedDpKey, DataProviderFactory.CreateConstantDataProvider(true));
					checkedHere = true;
				}
				try
				{
					this.owner.LayoutCore(graph);
				}
				finally
				{
					if (checkedHere)
					{
						graph.RemoveDataProvider(MultiStageLayouter.NodeSizeCheckedDpKey);
					}
				}
			}

			public virtual bool CanLayout(LayoutGraph graph)
			{
				if (graph.GetDataProvider(MultiStageLayouter.NodeSizeCheckedDpKey) == null)
				{
					try
					{
						this.owner.CheckNodeSizes(graph);
					}
					catch (ArgumentException)
					{
						return false;
					}
				}
				return this.owner.CanLayoutCore(graph);
			}

			internal CoreLayouterAdapter(MultiStageLayouter owner)
			{
				this.owner = owner;
			}
		}
	}
}
