/*
 * Runs a hierarchic layout by holding settings and pushing them into a lazily created
 * GroupedIncrementalLayerer, which does the actual work. LayoutCore first gives swimlanes their
 * positions. ConfigureLayouter then writes the settings as properties and picks the layerer and
 * sequencer for the current mode. Next, the edge and node layout descriptor providers are swapped
 * for wrappers that fall back to shared default settings, and PerformLayout runs. A finally block
 * puts back the original providers, incremental hints and group ids. The constructor captures the
 * layouter's own label layouter, sequencer and layerer as the from-scratch defaults.
 */
using zaldaNia.jalsaTro.Util;
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	public partial class IncrementalHierarchicLayouter : MultiStageLayouter
	{
		/// <summary>
		/// Holds the graph's source group id provider while it is removed during a run with
		/// automatic edge grouping; RestoreGraphState re-adds it and clears this field.
		/// </summary>
		private zaldaNia.jalsaTro.Algorithms.IDataAccessor sourceGroupIds;
		private zaldaNia.jalsaTro.Algorithms.IDataAccessor targetGroupIds;
		private bool compactGroups;
		/// <summary>
		/// Created on first access through the Layouter property, so a subclass can supply its own
		/// via CreateLayouter.
		/// </summary>
		private zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.GroupedIncrementalLayerer layouter;
		private zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.IIncrementalLayerer fixedElementsLayerer;
		private zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.ILayerItemPlacer fixedElementsSequencer;
		private zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.IIncrementalLayerer fromScratchLayerer;
		private zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.ILayerItemPlacer fromScratchSequencer;
		private sbyte layoutMode;
		/// <summary>
		/// Default edge layout descriptor: LayoutCore hands it out for every edge that has no
		/// descriptor of its own.
		/// </summary>
		private zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.HierarchicIncrementalSettings orthogonalEdgeRouter;
		/// <summary>
		/// Default node layout descriptor, used the same way as orthogonalEdgeRouter but for nodes.
		/// </summary>
		private zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.HierarchicLayoutSettings nodeRouter;
		private bool integratedEdgeLabeling;
		private bool considerNodeLabels;
		/// <summary>
		/// Label layouter captured from the layouter at construction; the label setters reinstall
		/// it as LabelLayouter whenever edge or node labels are wanted.
		/// </summary>
		private ICoreLayoutStage labelLayouter;
		private bool automaticEdgeGrouping;
		private bool backloopRouting;
		/// <summary>
		/// Set by ConfigureLayouter when the layouter had no port constraint optimizer, so
		/// RestoreGraphState knows to reset it after the run.
		/// </summary>
		private bool portConstraintOptimizerCreated;
		/// <summary>
		/// Kept as a raw sbyte and cast on access; ConfigureLayouter passes it to the layouter as
		/// the recursive group alignment property.
		/// </summary>
		public virtual NodeAlignment GroupAlignment
		{
			get
			{
				return (NodeAlignment)groupAlignment;
			}
			set
			{
				groupAlignment = (sbyte)value;
			}
		}
		public virtual bool CompactGroups
		{
			get
			{
				return compactGroups;
			}
			set
			{
				compactGroups = value;
			}
		}
		/// <summary>
		/// Only the Compact and Topmost values are accepted; any other value throws
		/// ArgumentException before anything is stored.
		/// </summary>
		public virtual GroupCompaction LayeringPolicy
		{
			get
			{
				return (GroupCompaction)this.layeringPolicy;
			}
			set
			{
				switch ((sbyte)value)
				{
					case (sbyte)GroupCompaction.Compact:
					case (sbyte)GroupCompaction.Topmost:
					{
						this.layeringPolicy = (sbyte)value;
						// Reassigning the current strategy to itself rebuilds the from-scratch
						// layerer, because that setter picks its component wrapper from
						// layeringPolicy. If the getter reports Unknown, the setter throws even
						// though the policy was already stored.
						LayeringStrategy dummy = FromScratchLayeringStrategy;
						FromScratchLayeringStrategy = dummy;
						return ;
					}

					default:
					{
						throw new System.ArgumentException("Invalid policy: " + (sbyte)value);
					}

				}
			}
		}
		/// <summary>
		/// Copied into the layouter's MaximalDuration on every run; the default is long.MaxValue.
		/// </summary>
		public virtual long MaximalDuration
		{
			get
			{
				return maximalDuration;
			}
			set
			{
				maximalDuration = value;
			}
		}
		public virtual bool RecursiveGroupLayering
		{
			get
			{
				return this.recursiveGroupLayering;
			}
			set
			{
				this.recursiveGroupLayering = value;
			}
		}
		private sbyte groupAlignment = (sbyte)66;
		private bool recursiveGroupLayering = true;
		/// <summary>
		/// A stored value of 0 makes FromScratchLayeringStrategy wrap the inner layerer in
		/// AspectRatioComponentLayerer and sets the useAspectRatioLayerer property to true. Any
		/// other value, such as this default 1, uses ComponentwiseLayerer.
		/// </summary>
		private sbyte layeringPolicy = (sbyte)1;
		private long maximalDuration = long.MaxValue;
		private double minimumLayerDistance = 20.0d;
		/// <summary>
		/// Turns off the base class's parallel edge, self loop, component and grouping stages, and
		/// installs a swimlane stage, an edge label stage and an orientation stage that ignores
		/// edge labels.
		/// </summary>
		public IncrementalHierarchicLayouter()
		{
			ParallelEdgeLayouterEnabled = false;
			SelfLoopLayouterEnabled = false;
			ComponentLayouterEnabled = false;
			GroupingEnabled = false;
			layoutMode = (sbyte)1;
			// Reading Layouter here calls the virtual CreateLayouter, so an override runs before a
			// subclass constructor body has set its own fields.
			zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.GroupedIncrementalLayerer dummy = this.Layouter;
			this.labelLayouter = dummy.LabelLayouter;
			this.fromScratchSequencer = dummy.Sequencer;
			this.fromScratchLayerer = dummy.Layerer;
			AddTrailingStage(new zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.SwimlaneLayouter());
			AddLeadingStage(new EdgeLabelStage());
			OrientationStage = new PartitionOrientationLayouter
									{ConsiderEdgeLabels = false};
		}
		public virtual bool BackloopRouting
		{
			get
			{
				return this.backloopRouting;
			}
			set
			{
				this.backloopRouting = value;
			}
		}
		public virtual bool AutomaticEdgeGrouping
		{
			get
			{
				return automaticEdgeGrouping;
			}
			set
			{
				automaticEdgeGrouping = value;
			}
		}
		/// <summary>
		/// Reads and writes the flag on the default edge descriptor, so it affects only edges for
		/// which the graph supplies no descriptor of their own.
		/// </summary>
		public virtual bool OrthogonalRouting
		{
			get
			{
				return OrthogonalEdgeRouter.OrthogonallyRouted;
			}
			set
			{
				OrthogonalEdgeRouter.OrthogonallyRouted = value;
			}
		}
		/// <summary>
		/// Returns true only when the translator both translates and writes back edge labels. It
		/// throws if edge labeling was requested but the label layouter is not a
		/// LabelLayoutTranslator.
		/// </summary>
		public virtual bool IntegratedEdgeLabeling
		{
			get
			{
				ICoreLayoutStage llot = LabelLayouter;
				if (llot is LabelLayoutTranslator)
				{
					return ((LabelLayoutTranslator)llot).TranslateEdgeLabels ? ((LabelLayoutTranslator)llot)
						.WriteBackEdgeLabels : false;
				}
				if (integratedEdgeLabeling)
				{
					throw new System.InvalidOperationException("No LabelLayoutTranslator registered");
				}
				return false;
			}
			set
			{
				integratedEdgeLabeling = value;
				// Enabling reinstalls the captured label layouter first, so an earlier replacement
				// of LabelLayouter is undone before the flags are set.
				if (integratedEdgeLabeling)
				{
					LabelLayouter = this.labelLayouter;
					ICoreLayoutStage llot = LabelLayouter;
					if (!(llot is LabelLayoutTranslator))
					{
						throw new System.InvalidOperationException("No LabelLayoutTranslator registered");
					}
					((LabelLayoutTranslator)llot).TranslateEdgeLabels = integratedEdgeLabeling;
					((LabelLayoutTranslator)llot).WriteBackEdgeLabels = integratedEdgeLabeling;
					((LabelLayoutTranslator)llot).TranslateNodeLabels = this.considerNodeLabels;
				}
				else
				{
					// Node labels alone still need the translator, but with edge translation and
					// write-back switched off.
					if (this.considerNodeLabels)
					{
						LabelLayouter = this.labelLayouter;
						ICoreLayoutStage llot = LabelLayouter;
						if (!(llot is LabelLayoutTranslator))
						{
							throw new System.InvalidOperationException("No LabelLayoutTranslator registered");
						}
						((LabelLayoutTranslator)llot).TranslateEdgeLabels = integratedEdgeLabeling;
						((LabelLayoutTranslator)llot).WriteBackEdgeLabels = integratedEdgeLabeling;
						((LabelLayoutTranslator)llot).TranslateNodeLabels = this.considerNodeLabels;
					}
					else
					{
						// The label stage is disabled only when neither edge labels nor node
						// labels are wanted, and the translator's flags are cleared.
						ICoreLayoutStage llot = LabelLayouter;
						if (llot is LabelLayoutTranslator)
						{
							((LabelLayoutTranslator)llot).TranslateEdgeLabels = false;
							((LabelLayoutTranslator)llot).WriteBackEdgeLabels = false;
							((LabelLayoutTranslator)llot).TranslateNodeLabels = false;
						}
						LabelLayouterEnabled = false;
						return ;
					}
				}
				// Reached by both enabling branches; the disabling branch returns before it.
				LabelLayouterEnabled = true;
			}
		}
		public virtual bool ConsiderNodeLabels
		{
			get
			{
				// Reports the translator's own node flag, not the field, so it reflects what the
				// label stage will actually do.
				ICoreLayoutStage llot = LabelLayouter;
				if (!(llot is LabelLayoutTranslator))
				{
					if (this.considerNodeLabels)
					{
						throw new System.InvalidOperationException("No LabelLayoutTranslator registered"
							);
					}
					return false;
				}
				return ((LabelLayoutTranslator)llot).TranslateNodeLabels;
			}
			set
			{
				this.considerNodeLabels = value;
				// Re-running the edge labeling setter with its current value writes the new node
				// flag into the translator and turns the label stage on or off. For example, with
				// edge labeling false, setting this to true leaves the edge flags false, sets node
				// translation true and enables the label stage.
				IntegratedEdgeLabeling = integratedEdgeLabeling;
			}
		}
		public virtual double MinimumLayerDistance
		{
			get
			{
				return this.minimumLayerDistance;
			}
			set
			{
				this.minimumLayerDistance = value;
			}
		}
		/// <summary>
		/// These three distances are stored on the layouter's distance calculator, not here, so
		/// they throw InvalidOperationException whenever DistanceCalculator does.
		/// </summary>
		public virtual double NodeToNodeDistance
		{
			get
			{
				return DistanceCalculator.Node2NodeDistance;
			}
			set
			{
				DistanceCalculator.Node2NodeDistance = value;
			}
		}
		public virtual double NodeToEdgeDistance
		{
			get
			{
				return DistanceCalculator.Node2EdgeDistance;
			}
			set
			{
				DistanceCalculator.Node2EdgeDistance = value;
			}
		}
		public virtual double EdgeToEdgeDistance
		{
			get
			{
				return DistanceCalculator.Edge2EdgeDistance;
			}
			set
			{
				DistanceCalculator.Edge2EdgeDistance = value;
			}
		}
		protected virtual zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.IncrementalLayerDistancer DistanceCalculator
		{
			get
			{
				// Any drawing distance calculator that is not an IncrementalLayerDistancer makes
				// every distance property fail.
				zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.ISequenceCostProvider dummy = this.Layouter
					.DrawingDistanceCalculator;
				if (dummy is zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.IncrementalLayerDistancer)
				{
					return (zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.IncrementalLayerDistancer)dummy;
				}
				throw new System.InvalidOperationException();
			}
		}
		protected virtual zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.GroupedIncrementalLayerer CreateLayouter
			()
		{
			return new zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.GroupedIncrementalLayerer();
		}
		public virtual zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.GroupedIncrementalLayerer Layouter
		{
			get
			{
				if (layouter == null)
				{
					layouter = CreateLayouter();
				}
				return layouter;
			}
		}
		/// <summary>
		/// Unwraps at most one ComponentwiseLayerer, then one AspectRatioComponentLayerer, then one
		/// LayererAdapter, in that order, before mapping the inner layerer's type to a strategy.
		/// </summary>
		public virtual LayeringStrategy FromScratchLayeringStrategy
		{
			get
			{
				System.Object o = FromScratchLayerer;
				if (o is zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.ComponentwiseLayerer)
				{
					o = ((zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.ComponentwiseLayerer)o).SingleComponentLayerer;
				}
				if (o is zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.AspectRatioComponentLayerer)
				{
					o = ((zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.AspectRatioComponentLayerer)o).SingleComponentLayerer;
				}
				if (o is zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.LayererAdapter)
				{
					o = ((zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.LayererAdapter)o).OldLayerer;
				}
				if (o is TopologicalLayerer)
				{
					TopologicalLayerer inpl = (TopologicalLayerer)o;
					switch ((sbyte)inpl.RankingPolicy)
					{
						case (sbyte)RerankingMode.TightTree:
						{
							return LayeringStrategy.HierarchicalTightTree;
						}

						case (sbyte)RerankingMode.NoReranking:
						{
							return LayeringStrategy.HierarchicalTopmost;
						}

						case (sbyte)RerankingMode.DownShift:
						{
							return LayeringStrategy.HierarchicalDownshift;
						}

						default:
						{
							// A TopologicalLayerer with any other ranking policy is not mapped
							// here and continues to the remaining type checks.
							break;
						}

					}
				}
				if (o is AcyclicLayerer)
				{
					return LayeringStrategy.HierarchicalOptimal;
				}
				if (o is CoreNodeLayerer)
				{
					return LayeringStrategy.Bfs;
				}
				if (o is GivenLayersLayerer)
				{
					return LayeringStrategy.UserDefined;
				}
				if (o is NodeSizeLayerer)
				{
					return LayeringStrategy.FromSketch;
				}
				return LayeringStrategy.Unknown;
			}
			set
			{
				zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.IIncrementalLayerer innerLayerer = null;
				switch ((sbyte)value)
				{
					// From-sketch and user-defined layerers are stored unwrapped, with no
					// component wrapper, and switch recursive group layering off.
					case (sbyte)LayeringStrategy.FromSketch:
					{
						FromScratchLayerer = new NodeSizeLayerer();
						RecursiveGroupLayering = false;
						return ;
					}

					case (sbyte)LayeringStrategy.UserDefined:
					{
						FromScratchLayerer = new GivenLayersLayerer();
						RecursiveGroupLayering = false;
						return ;
					}

					case (sbyte)LayeringStrategy.HierarchicalTopmost:
					{
						TopologicalLayerer inpl = new TopologicalLayerer();
						inpl.RankingPolicy = RerankingMode.NoReranking;
						innerLayerer = inpl;
						break;
					}

					case (sbyte)LayeringStrategy.HierarchicalDownshift:
					{
						TopologicalLayerer inpl = new TopologicalLayerer();
						inpl.RankingPolicy = RerankingMode.DownShift;
						innerLayerer = inpl;
						break;
					}

					case (sbyte)LayeringStrategy.Bfs:
					{
						innerLayerer = new CoreNodeLayerer();
						// Setting this to false sticks, because ConfigureLayouter writes true only
						// when the property holds no bool yet.
						Layouter.SetProperty("y.layout.hierarchic.incremental.HierarchicLayouter.considerGroupNodeEdges"
							, false);
						break;
					}

					case (sbyte)LayeringStrategy.HierarchicalTightTree:
					{
						TopologicalLayerer inpl = new TopologicalLayerer();
						inpl.RankingPolicy = RerankingMode.TightTree;
						innerLayerer = inpl;
						break;
					}

					case (sbyte)LayeringStrategy.HierarchicalOptimal:
					{
						innerLayerer = new AcyclicLayerer();
						break;
					}

					default:
					{
						throw new System.ArgumentException("Unknown strategy: " + (sbyte)value);
					}

				}
				// Every other strategy gets a component wrapper chosen by the stored layering
				// policy.
				if (this.layeringPolicy == (sbyte)0)
				{
					zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.AspectRatioComponentLayerer amOptLayerer;
					amOptLayerer = new zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.AspectRatioComponentLayerer
						(innerLayerer);
					FromScratchLayerer = amOptLayerer;
				}
				else
				{
					FromScratchLayerer = new zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.ComponentwiseLayerer
						(innerLayerer);
				}
			}
		}
		/// <summary>
		/// The answer comes entirely from the inner layouter.
		/// </summary>
		public override bool CanLayoutCore(LayoutGraph graph)
		{
			return this.Layouter.CanLayout(graph);
		}
		/// <summary>
		/// Gives every distinct LaneKey one SwimlaneNodeData shared by all of its nodes, and
		/// collects the keys in first-seen order. If any lane index is free, the keys are sorted
		/// and numbered, SwimlaneOrderer reorders them, and each resulting position is written to
		/// LaneKey.ClientObject. When every index is fixed, nothing is written back.
		/// </summary>
		private void AssignSwimlanePositions(LayoutGraph graph)
		{
			zaldaNia.jalsaTro.Algorithms.IDataAccessor swimlaneDesc = graph.GetDataProvider(SwimlaneDescriptorDpKey
				);
			if (swimlaneDesc != null)
			{
				zaldaNia.jalsaTro.Algorithms.INodeMap swimlanePos = graph.CreateNodeMap();
				zaldaNia.jalsaTro.Util.DataMap keyMap = new HashMapping();
				zaldaNia.jalsaTro.Algorithms.DoublyLinkedList hints = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();
				bool hasFreeSwimlanePositions = false;
				zaldaNia.jalsaTro.Algorithms.INodeCursor nc = graph.GetNodeCursor();
				while (nc.Ok)
				{
					zaldaNia.jalsaTro.Algorithms.Node node = nc.Node;
					zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.LaneKey vie = (zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.LaneKey
						)swimlaneDesc.Get(node);
					if (vie != null)
					{
						SwimlaneOrderer.SwimlaneNodeData key;
						if (keyMap.ContainsKey(vie))
						{
							key = (SwimlaneOrderer.SwimlaneNodeData)keyMap.Get(vie);
							swimlanePos.Set(node, key);
						}
						else
						{
							hints.Add(vie);
							// The flag passed here is true exactly for lanes whose index is not
							// fixed.
							key = new SwimlaneOrderer.SwimlaneNodeData(0, !vie.IndexFixed);
							swimlanePos.Set(node, key);
							keyMap.Put(vie, key);
						}
						hasFreeSwimlanePositions |= !vie.IndexFixed;
					}
					nc.Next();
				}
				if (hasFreeSwimlanePositions)
				{
					// The comparer puts free lanes before fixed ones. For example, free A, fixed B
					// and free C, with A before C by CompareTo, are numbered A=0, C=1, B=2 before
					// OrderSwimlanes runs.
					hints.Sort(new IncrementalHierarchicLayouter.NodeIndexComparer());
					int pos = 0;
					zaldaNia.jalsaTro.Algorithms.ICursor elemCursor = hints.Cursor();
					while (elemCursor.Ok)
					{
						SwimlaneOrderer.SwimlaneNodeData key = (SwimlaneOrderer.SwimlaneNodeData)keyMap.Get(elemCursor
							.Current);
						key.SwimlanePos = pos++;
						elemCursor.Next();
					}
					SwimlaneOrderer.OrderSwimlanes(graph, swimlanePos, 5, GroupInclusion.Mixed);
					nc = graph.GetNodeCursor();
					while (nc.Ok)
					{
						zaldaNia.jalsaTro.Algorithms.Node node = nc.Node;
						zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.LaneKey vie = (zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.LaneKey
							)swimlaneDesc.Get(node);
						if (vie != null)
						{
							SwimlaneOrderer.SwimlaneNodeData key = (SwimlaneOrderer.SwimlaneNodeData)swimlanePos.
								Get(node);
							vie.ClientObject = key.SwimlanePos;
						}
						nc.Next();
					}
				}
				// Reached on both paths, so the node map is released whether or not positions were
				// written.
				graph.DisposeNodeMap(swimlanePos);
			}
		}
		public override void LayoutCore(LayoutGraph g)
		{
			// A null graph does nothing at all.
			if (g != null)
			{
				// Swimlane positions are assigned before ConfigureLayouter, so they are already in
				// place when the layouter runs.
				AssignSwimlanePositions(g);
				zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.GroupedIncrementalLayerer ihl = this.Layouter;
				ConfigureLayouter(g, ihl);
				zaldaNia.jalsaTro.Algorithms.IDataAccessor edgeDP = g.GetDataProvider(zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.GroupedIncrementalLayerer
					.EdgeLayoutDescriptorDpKey);
				zaldaNia.jalsaTro.Algorithms.IDataAccessor wrapper;
				if (edgeDP != null)
				{
					// The original provider is removed and later restored by reference, so the
					// graph ends the run holding the same object it started with.
					g.RemoveDataProvider(zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.GroupedIncrementalLayerer
						.EdgeLayoutDescriptorDpKey);
					// Edges whose descriptor is null receive the shared default
					// OrthogonalEdgeRouter.
					wrapper = new IncrementalHierarchicLayouter.FallbackDataMap(edgeDP, OrthogonalEdgeRouter);
				}
				else
				{
					wrapper = zaldaNia.jalsaTro.Algorithms.Util.DataProviderFactory.CreateConstantDataProvider
						(OrthogonalEdgeRouter);
				}
				g.AddDataProvider(zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.GroupedIncrementalLayerer
					.EdgeLayoutDescriptorDpKey, wrapper);
				zaldaNia.jalsaTro.Algorithms.IDataAccessor theNodeLayoutDescriptors = g.GetDataProvider(zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.GroupedIncrementalLayerer
					.NodeLayoutDescriptorDpKey);
				if (theNodeLayoutDescriptors != null)
				{
					g.RemoveDataProvider(zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.GroupedIncrementalLayerer
						.NodeLayoutDescriptorDpKey);
					wrapper = new IncrementalHierarchicLayouter.FallbackDataMap(theNodeLayoutDescriptors
						, NodeRouter);
				}
				else
				{
					wrapper = zaldaNia.jalsaTro.Algorithms.Util.DataProviderFactory.CreateConstantDataProvider
						(NodeRouter);
				}
				g.AddDataProvider(zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.GroupedIncrementalLayerer
					.NodeLayoutDescriptorDpKey, wrapper);
				zaldaNia.jalsaTro.Algorithms.IDataAccessor theMemento = null;
				// Outside incremental mode the incremental hints are hidden from PerformLayout, so
				// previous hints do not steer a from-scratch run.
				if ((sbyte)this.LayoutMode != (sbyte)BuildMode.Incremental)
				{
					theMemento = g.GetDataProvider(IncrementalHintsDpKey);
					g.RemoveDataProvider(IncrementalHintsDpKey);
				}
				try
				{
					ihl.PerformLayout(g);
				}
				finally
				{
					// Always removes the wrapper, and re-adds the original only if the graph had
					// one, so a graph without descriptors ends without this key.
					g.RemoveDataProvider(zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.GroupedIncrementalLayerer
						.EdgeLayoutDescriptorDpKey);
					if (edgeDP != null)
					{
						g.AddDataProvider(zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.GroupedIncrementalLayerer
							.EdgeLayoutDescriptorDpKey, edgeDP);
					}
					g.RemoveDataProvider(zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.GroupedIncrementalLayerer
						.NodeLayoutDescriptorDpKey);
					if (theNodeLayoutDescriptors != null)
					{
						g.AddDataProvider(zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.GroupedIncrementalLayerer
							.NodeLayoutDescriptorDpKey, theNodeLayoutDescriptors);
					}
					if ((sbyte)this.LayoutMode != (sbyte)BuildMode.Incremental && theMemento != null)
					{
						g.AddDataProvider(IncrementalHintsDpKey, theMemento);
					}
					// Runs inside finally, so port-constraint and group-id state is restored even
					// if PerformLayout throws.
					RestoreGraphState(g, ihl);
				}
			}
		}
		/// <summary>
		/// Returns the orientation stage's port sides as an int, and 4 when that stage is not a
		/// PartitionOrientationLayouter.
		/// </summary>
		protected virtual int MirrorMask
		{
			get
			{
				ICoreLayoutStage lpkj = this.OrientationStage;
				if (lpkj is PartitionOrientationLayouter)
				{
					PartitionOrientationLayouter inpk = (PartitionOrientationLayouter)lpkj;
					return (int)inpk.PortSides;
				}
				else
				{
					return 4;
				}
			}
		}
		protected virtual void ConfigureLayouter(LayoutGraph graph, zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.GroupedIncrementalLayerer
			 ihl)
		{
			// The flag is set whenever no optimizer was present, even if none gets created because
			// no port-candidate data exists. RestoreGraphState then resets the optimizer to null
			// and clears the flag, so one created here never leaks into the next run.
			if (ihl.PortConstraintOptimizer == null)
			{
				portConstraintOptimizerCreated = true;
				if (graph.GetDataProvider(PortCandidateSet.NodeDpKey) != null || graph.GetDataProvider
					(PortCandidate.SourcePcListDpKey) != null || graph.GetDataProvider(PortCandidate.TargetPcListDpKey) !=
					 null)
				{
					zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.PortConstraintAssigner pcOpt = new zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.PortConstraintAssigner
						();
					pcOpt.Placement = this.Orientation;
					pcOpt.Ordering = (FlowDirection)this.MirrorMask;
					ihl.PortConstraintOptimizer = pcOpt;
				}
			}
			// The layouter uses the same orientation stage object as this class.
			ihl.OrientationStage = this.OrientationStage;
			// Group id providers are hidden from the layouter while automatic edge grouping is on;
			// RestoreGraphState re-adds them after the run.
			if (automaticEdgeGrouping)
			{
				this.sourceGroupIds = graph.GetDataProvider(PortConstraintKeys.SourceGroupIdDpKey);
				graph.RemoveDataProvider(PortConstraintKeys.SourceGroupIdDpKey);
				this.targetGroupIds = graph.GetDataProvider(PortConstraintKeys.TargetGroupIdDpKey);
				graph.RemoveDataProvider(PortConstraintKeys.TargetGroupIdDpKey);
			}
			ihl.SetProperty("y.layout.hierarchic.incremental.HierarchicLayouter.layoutOrientation"
				, (sbyte)this.Orientation);
			ihl.SetProperty("y.layout.hierarchic.incremental.HierarchicLayouter.mirrorMask", MirrorMask)
				;
			ihl.SetProperty("y.layout.hierarchic.incremental.HierarchicLayouter.automaticEdgeGroupingEnabled"
				, AutomaticEdgeGrouping);
			ihl.SetProperty("y.layout.hierarchic.incremental.HierarchicLayouter.backloopRoutingEnabled"
				, BackloopRouting);
			ihl.MaximalDuration = MaximalDuration;
			ihl.SetProperty("DefaultEdgeRouter.defaultMinLayerDistance", MinimumLayerDistance);
			ihl.SetProperty("DefaultEdgeRouter.minimumEdgeDistance", OrthogonalEdgeRouter.MinimumDistance
				);
			ihl.SetProperty("y.layout.hierarchic.incremental.HierarchicLayouter.RecursiveGroupLayerer.enabled"
				, RecursiveGroupLayering);
			// Written only when the property holds no bool yet, so a value set on the layouter
			// before the run is kept.
			if (!(ihl.GetProperty("y.layout.hierarchic.incremental.HierarchicLayouter.RecursiveGroupLayerer.interEdgePromotionEnabled"
				) is bool?))
			{
				ihl.SetProperty("y.layout.hierarchic.incremental.HierarchicLayouter.RecursiveGroupLayerer.interEdgePromotionEnabled"
					, RecursiveGroupLayering);
			}
			if (!(ihl.GetProperty("y.layout.hierarchic.incremental.HierarchicLayouter.considerGroupNodeEdges"
				) is bool?))
			{
				ihl.SetProperty("y.layout.hierarchic.incremental.HierarchicLayouter.considerGroupNodeEdges"
					, true);
			}
			ihl.SetProperty("y.layout.hierarchic.incremental.HierarchicLayouter.RecursiveGroupLayerer.alignment"
				, (sbyte)this.GroupAlignment);
			ihl.SetProperty("y.layout.hierarchic.incremental.HierarchicLayouter.RecursiveGroupLayerer.compactionEnabled"
				, CompactGroups);
			ihl.SetProperty("y.layout.hierarchic.incremental.HierarchicLayouter.useAspectRatioLayerer"
				, this.layeringPolicy == (sbyte)0);
			// Constraint-aware layering is needed when the partition grid has grouped partitions
			// or a layer constraint memento is registered.
			bool assureLayers = zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.PartitionGrid.HasGroupedPartitions
				(graph) || graph.GetDataProvider(zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.LayerConstraintKeys
				.LayerConstraintsMementoDpKey) != null;
			switch ((sbyte)this.LayoutMode)
			{
				case (sbyte)BuildMode.FromScratch:
				{
					// The wrapper goes only into the layouter, while FromScratchLayerer itself
					// stays unwrapped, so a fresh wrapper is built on every run that needs one.
					if (assureLayers && !(FromScratchLayerer is zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.ConstraintIncrementalLayerer
						))
					{
						ihl.Layerer = new zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.ConstraintIncrementalLayerer
							(FromScratchLayerer);
					}
					else
					{
						ihl.Layerer = FromScratchLayerer;
					}
					ihl.Sequencer = FromScratchSequencer;
					break;
				}

				case (sbyte)BuildMode.Incremental:
				{
					// Incremental runs use the fixed-elements pair, which defaults to
					// NodeSizeLayerer and GroupLayerPlacer when first read.
					ihl.Layerer = FixedElementsLayerer;
					ihl.Sequencer = FixedElementsSequencer;
					break;
				}

			}
		}
		/// <summary>
		/// Undoes the graph and layouter changes made by ConfigureLayouter. Each group id provider
		/// is re-added only if one was removed, so a graph that had none is left without it.
		/// </summary>
		protected virtual void RestoreGraphState(LayoutGraph graph, zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.GroupedIncrementalLayerer
			 ihl)
		{
			if (portConstraintOptimizerCreated)
			{
				ihl.PortConstraintOptimizer = null;
				portConstraintOptimizerCreated = false;
			}
			if (sourceGroupIds != null)
			{
				graph.AddDataProvider(PortConstraintKeys.SourceGroupIdDpKey, this.sourceGroupIds);
				this.sourceGroupIds = null;
			}
			if (targetGroupIds != null)
			{
				graph.AddDataProvider(PortConstraintKeys.TargetGroupIdDpKey, this.targetGroupIds);
				this.targetGroupIds = null;
			}
		}
		public virtual zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.IIdentityProvider GetIncrementalHints
			()
		{
			// The hints provider comes from the layouter and is not cached here.
			return this.Layouter.GetIncrementalHintsProvider();
		}
		public virtual zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.IOrderHistory GetSequenceConstraints
			(LayoutGraph graph)
		{
			return this.Layouter.CreateNodeOrderer(graph);
		}
		public virtual zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.IPlacementConstraintFactory
			 GetLayeringData(zaldaNia.jalsaTro.Algorithms.Graph graph)
		{
			return this.Layouter.CreateLayerAssigner(graph);
		}
		/// <summary>
		/// Creates the factory of the sequence constraints (which node goes before which in its layer, or at the start
		/// or end of it), over the same node order history that <see cref="GetSequenceConstraints"/> gives; its memento
		/// is registered on <paramref name="graph"/> where given.
		/// </summary>
		public virtual zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.IPlacementOrderConstraintFactory
			 CreateSequenceConstraintFactory(zaldaNia.jalsaTro.Algorithms.Graph graph)
		{
			return new zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.DefaultNodeOrder(graph);
		}
		/// <summary>
		/// The getter returns the stored layerer as-is, including any component wrapper added by
		/// FromScratchLayeringStrategy.
		/// </summary>
		public virtual zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.IIncrementalLayerer FromScratchLayerer
		{
			get
			{
				return this.fromScratchLayerer;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException();
				}
				this.fromScratchLayerer = value;
			}
		}
		public virtual zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.ILayerItemPlacer FromScratchSequencer
		{
			get
			{
				return this.fromScratchSequencer;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException();
				}
				this.fromScratchSequencer = value;
			}
		}
		/// <summary>
		/// Stored directly on the layouter; there is no field in this class for it.
		/// </summary>
		public virtual zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.ILayerPlacer NodePlacer
		{
			get
			{
				return this.Layouter.NodePlacer;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException();
				}
				this.Layouter.NodePlacer = value;
			}
		}
		/// <summary>
		/// A NodeSizeLayerer is created on first read if none was set; null assignments are
		/// rejected.
		/// </summary>
		public virtual zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.IIncrementalLayerer FixedElementsLayerer
		{
			get
			{
				if (this.fixedElementsLayerer == null)
				{
					this.fixedElementsLayerer = new NodeSizeLayerer();
				}
				return this.fixedElementsLayerer;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException();
				}
				this.fixedElementsLayerer = value;
			}
		}
		public virtual zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.ILayerItemPlacer FixedElementsSequencer
		{
			get
			{
				if (this.fixedElementsSequencer == null)
				{
					this.fixedElementsSequencer = new zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.GroupLayerPlacer();
				}
				return this.fixedElementsSequencer;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException();
				}
				this.fixedElementsSequencer = value;
			}
		}
		/// <summary>
		/// The setter accepts only FromScratch and Incremental and throws ArgumentException for any
		/// other value.
		/// </summary>
		public virtual BuildMode LayoutMode
		{
			get
			{
				return (BuildMode)layoutMode;
			}
			set
			{
				if (value != BuildMode.FromScratch)
				{
					if ((sbyte)value != (sbyte)BuildMode.Incremental)
					{
						throw new System.ArgumentException();
					}
				}
				layoutMode = (sbyte)value;
			}
		}
		protected virtual zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.HierarchicIncrementalSettings
			 CreateOrthogonalEdgeRouter()
		{
			return new zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.HierarchicIncrementalSettings();
		}
		/// <summary>
		/// Created on first read through the overridable CreateOrthogonalEdgeRouter; it is the
		/// fallback descriptor for edges in LayoutCore.
		/// </summary>
		public virtual zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.HierarchicIncrementalSettings
			 OrthogonalEdgeRouter
		{
			get
			{
				if (this.orthogonalEdgeRouter == null)
				{
					this.orthogonalEdgeRouter = CreateOrthogonalEdgeRouter();
				}
				return this.orthogonalEdgeRouter;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException();
				}
				this.orthogonalEdgeRouter = value;
			}
		}
		protected virtual zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.HierarchicLayoutSettings
			 CreateNodeRouter()
		{
			return new zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.HierarchicLayoutSettings();
		}
		/// <summary>
		/// Created on first read through CreateNodeRouter; it is the fallback descriptor for nodes
		/// in LayoutCore.
		/// </summary>
		public virtual zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.HierarchicLayoutSettings
			 NodeRouter
		{
			get
			{
				if (this.nodeRouter == null)
				{
					this.nodeRouter = CreateNodeRouter();
				}
				return this.nodeRouter;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException();
				}
				this.nodeRouter = value;
			}
		}
		/// <summary>
		/// Read-only view over a graph provider that substitutes one shared default object whenever
		/// the provider yields null for an element.
		/// </summary>
		private sealed class FallbackDataMap : zaldaNia.jalsaTro.Algorithms.Util.DataAccessor
		{
			private readonly zaldaNia.jalsaTro.Algorithms.IDataAccessor source;
			private readonly System.Object defaultValue;
			public FallbackDataMap(zaldaNia.jalsaTro.Algorithms.IDataAccessor source, System.Object defaultValue) : base()
			{
				this.source = source;
				this.defaultValue = defaultValue;
			}
			public override System.Object Get(System.Object dataHolder)
			{
				System.Object val = this.source.Get(dataHolder);
				if (val != null)
				{
					return val;
				}
				return this.defaultValue;
			}
		}
		/// <summary>
		/// Orders free lanes before fixed ones and returns 0 for two fixed lanes. Two free lanes
		/// are compared by LaneKey.CompareTo.
		/// </summary>
		private class NodeIndexComparer : System.Collections.IComparer, zaldaNia.jalsaTro.Algorithms.Util.IStableComparer
		{
			public virtual int Compare(System.Object o1, System.Object o2)
			{
				zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.LaneKey vie1 = (zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.LaneKey
					)o1;
				zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.LaneKey vie2 = (zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.LaneKey
					)o2;
				if (vie1.IndexFixed)
				{
					if (vie2.IndexFixed)
					{
						return 0;
					}
					return 1;
				}
				if (vie2.IndexFixed)
				{
					return -1;
				}
				return vie1.CompareTo(o2);
			}
			public NodeIndexComparer()
			{
			}
		}
	}
}
