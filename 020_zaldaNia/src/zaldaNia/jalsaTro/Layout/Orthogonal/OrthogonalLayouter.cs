using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.Layout.Labeling;
using zaldaNia.jalsaTro.Layout.Tree;

namespace zaldaNia.jalsaTro.Layout.Orthogonal
{
	/// <summary>
	/// Orthogonal layout algorithm
	/// </summary>
	public class OrthogonalLayouter : MultiStageLayouter
	{
		private int layoutStyle;
		
		int nodeModel;
        bool considerEdgeLabels;
        bool considerNodeLabels;


        ICoreLayoutStage labelLayoutTranslator;
        SegmentLengthSettings edgeLayoutDescriptor;

        /// <summary>
        /// Gets or sets an integer value for the node model used in the layout.
        /// </summary>
        /// <remarks>
        /// The values 0 and 1 also set <see cref="Style"/> to <see cref="OrthogonalMode.Normal"/> and
        /// <see cref="OrthogonalMode.Uniform"/> respectively.
        /// </remarks>
        /// <seealso cref="Style" />
        /// <exception cref="ArgumentException"><paramref name="value"/> is smaller than 0 or greater than 6</exception>
        public virtual int NodeModel
        {
            get
            {
                return nodeModel;
            }
            set
            {
                // Only 0 to 6 are accepted; 0 and 1 also change Style, other values leave Style
                // unchanged.
                if (value < 0 || value > 6)
                {
                    throw new ArgumentException("Illegal value for node model: " + value);
                }
                if (value == 1)
                {
                    Style = OrthogonalMode.Uniform;
                }
                else if (value == 0)
                {
                    Style = OrthogonalMode.Normal;
                }

                nodeModel = value;
            }
        }

        /// <summary>
        /// Creates a default segment length settings instance
        /// </summary>
        /// <returns>a new instance of <see cref="SegmentLengthSettings"/></returns>
        protected virtual SegmentLengthSettings CreateSegmentLengths()
        {
            return new SegmentLengthSettings();
        }

        /// <summary>
        /// Returns the configured instance of <see cref="SegmentLengthSettings"/>, 
        /// which is used as the default settings for all <see cref="Edge"/>s.
        /// </summary>
        /// <seealso cref="EdgeLayoutDescriptorDpKey"/>
        /// <remarks>
        /// The returned instance may differ from individual instance for e.g. specific <see cref="Edge"/>s which are 
        /// configured by the <see cref="EdgeLayoutDescriptorDpKey"/>.
        /// </remarks>
        public virtual SegmentLengthSettings SegmentLengths
        {
            get
            {
                if (edgeLayoutDescriptor == null)
                {
                    edgeLayoutDescriptor = CreateSegmentLengths();
                }
                return edgeLayoutDescriptor;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                edgeLayoutDescriptor = value;
            }
        }
		
		

		/// <summary>
		/// Gets / sets whether node labels will be considered for the computation.
		/// </summary>
		/// <remarks><see langword="false"/> by default.</remarks>
        /// <exception cref="InvalidOperationException"> 
		/// when getting this property while node labels shall be considered and 
		/// no <see cref="LabelLayoutTranslator"/> is registered as label layouter.
		/// </exception>
		public virtual bool ConsiderNodeLabels
		{
			get 
			{
				ICoreLayoutStage t = LabelLayouter;
				if (t is LabelLayoutTranslator) 
				{
					return ((LabelLayoutTranslator)t).TranslateNodeLabels;
				}
				if (considerNodeLabels) 
				{
					throw new InvalidOperationException("No LabelLayoutTranslator registered");
				}
				return false;
			}
			set 
			{
				considerNodeLabels = value;
				IntegratedEdgeLabeling = this.considerEdgeLabels;
			}
		}


		/// <summary>
		/// Gets / sets whether edge labels should be considered in the computation.
		/// </summary>
		/// <remarks><see langword="false"/> by default.</remarks>
		/// <exception cref="InvalidOperationException"> 
		/// when getting this property while edge labels shall be considered and 
		/// no <see cref="LabelLayoutTranslator"/> is registered as label layouter.
		/// </exception>
		public virtual bool IntegratedEdgeLabeling
		{
			get 
			{
				ICoreLayoutStage t = LabelLayouter;
				if (t is LabelLayoutTranslator) 
				{
					if (!((LabelLayoutTranslator)t).TranslateEdgeLabels) 
					{
						return false;
					}
					return ((LabelLayoutTranslator)t).WriteBackEdgeLabels;
				}
				if (this.considerEdgeLabels)
				{
					throw new InvalidOperationException("No LabelLayoutTranslator registered");
				}
				return false;
			}
			set 
			{
				considerEdgeLabels = value;
				if (this.considerEdgeLabels) 
				{
					LabelLayouter = labelLayoutTranslator;
					if (LabelLayouter is LabelLayoutTranslator) 
					{
						((LabelLayoutTranslator)LabelLayouter).TranslateEdgeLabels = this.considerEdgeLabels;
						((LabelLayoutTranslator)LabelLayouter).WriteBackEdgeLabels = this.considerEdgeLabels;
						((LabelLayoutTranslator)LabelLayouter).TranslateNodeLabels = considerNodeLabels;
					}
					LabelLayouterEnabled = true;
				} 
				else if (this.considerNodeLabels) 
				{
					LabelLayouter = labelLayoutTranslator;
					if (LabelLayouter is LabelLayoutTranslator) 
					{
						((LabelLayoutTranslator)LabelLayouter).TranslateEdgeLabels = this.considerEdgeLabels;
						((LabelLayoutTranslator)LabelLayouter).WriteBackEdgeLabels = this.considerEdgeLabels;
						((LabelLayoutTranslator)LabelLayouter).TranslateNodeLabels = considerNodeLabels;
					}
					LabelLayouterEnabled = true;
				} 
				else 
				{
					if (LabelLayouter is LabelLayoutTranslator) 
					{
						((LabelLayoutTranslator)LabelLayouter).TranslateEdgeLabels = false;
						((LabelLayoutTranslator)LabelLayouter).WriteBackEdgeLabels = false;
						((LabelLayoutTranslator)LabelLayouter).TranslateNodeLabels = false;
					}
					LabelLayouterEnabled = false;
				}
			}
		}

		/// <summary>
		/// Default grid is 25; the Grid setter allows only values of 1 or more.
		/// </summary>
		int gridSize = 25;

        bool lengthReduction = true;

        bool postCrossingMinimization = true;

        bool randomization = true;

        /// <summary>
        /// Creates an instance of OrthogonalLayouter.
        /// </summary>
        public OrthogonalLayouter()
        {
            // Plain translator used when label consideration is switched on; the adapter uses a
            // subclass instead.
            labelLayoutTranslator = new LabelLayoutTranslator();
            ParallelEdgeLayouterEnabled = false;
            SelfLoopLayouterEnabled = false;
            ICoreLayoutStage groupingStage = GroupingStage;
            if (groupingStage is GroupingLayouter)
            {
                ((GroupingLayouter)groupingStage).HidingEmptyGroupNodes = false;
            }
            // Edge labels are not considered when the orientation is changed.
            OrientationStage = new PartitionOrientationLayouter { ConsiderEdgeLabels = false };
        }


        /// <summary>
        /// Gets/sets whether the <see cref="OrthogonalLayouter">layouter</see> should use randomization.
        /// </summary>
        /// <value>True by default.</value>
        public virtual bool UseRandomization
		{
			get
			{
				return this.randomization;
			}
			set
			{
				this.randomization = value;
			}
		}

		bool faceMaximization;

        /// <summary>
        /// Gets / sets whether the <see cref="OrthogonalLayouter"/> should try to maximize the size of the largest face of the layout.
        /// </summary>
        /// <value><see langword="false"/> by default.</value>
        public virtual bool UseFaceMaximization
		{
			get
			{
				return this.faceMaximization;
			}
			set
			{
				this.faceMaximization = value;
			}
		}

        /// <summary>
        /// Gets / sets whether the <see cref="OrthogonalLayouter"/> should try to reduce crossings and bends after all other layout phases.
        /// </summary>
        /// <value>True by default.</value>
        public virtual bool UseCrossingPostprocessing
        {
            get
            {
                return postCrossingMinimization;
            }
            set
            {
                postCrossingMinimization = value;
            }
        }


        bool optimizePerceivedBends;

        /// <summary>
        /// Gets/sets whether the <see cref="OrthogonalLayouter"/> should try to optimize the number of perceived bends.
        /// </summary>
        /// <value>False by default.</value>
        public virtual bool OptimizePerceivedBends
        {
            get
            {
                return this.optimizePerceivedBends;
            }
            set
            {
                this.optimizePerceivedBends = value;
            }
        }


        /// <summary>
        /// Gets / sets the size of the grid on which the layout is to be drawn.
        /// </summary>
        /// <value>25 by default.</value>
        /// <exception cref="ArgumentException"><paramref name="value"/> is smaller than 1</exception>
        public virtual int Grid
        {
            get
            {
                return gridSize;
            }
            set
            {
                if (value < 1)
                {
                    throw new ArgumentException(
                        "Illegal value for grid size: " + value);
                }
                gridSize = value;
            }
        }

        /// <summary>
        /// Gets / sets the layout style.
        /// </summary>
        /// <exception cref="ArgumentException"><paramref name="value"/> is not a valid <see cref="OrthogonalMode"/>.</exception>
        public virtual OrthogonalMode Style
        {
            get
            {
                return (OrthogonalMode)layoutStyle;
            }
            set
            {
                // Same 0 to 6 range as NodeModel, checked on the underlying integer because any
                // int can be cast to the enum.
                if ((int)value < 0 || (int)value > 6)
                {
                    throw new ArgumentException("Illegal value for layout style: "
                        + (int)value);
                }
                layoutStyle = (int)value;
            }
        }

        /// <summary>
        /// Controls the space between nodes and edges in the drawing.
        /// </summary>
        public virtual bool UseSpacePostprocessing
        {
            // Always false and setting it has no effect.
            get
            {
                return false;
            } 
            set
            {              
                // nop
            }
        }

        /// <summary>
        /// Controls the edge length of the drawing.
        /// </summary>
        /// <value>True by default.</value>
        public virtual bool UseLengthReduction
        {
            get
            {
                return lengthReduction;
            }
            set
            {
                lengthReduction = value;
            }
        }

        bool sketching1;
        
        /// <summary>
        /// Gets / sets whether the <see cref="OrthogonalLayouter"/> should try to draw the output in sketching style.
        /// </summary>
        /// <value>False by default.</value>
        public virtual bool UseSketchDrawing
        {
            get
            {
                return this.sketching1;
            }
            set
            {
                this.sketching1 = value;
            }
        }

        /// <inheritdoc />
        public override bool CanLayoutCore(LayoutGraph graph)
        {
            // Accepts every graph.
            return true;
        }

        /// <inheritdoc />
        public override void LayoutCore(LayoutGraph graph)
        {
            LayoutPipeline pipeline = new LayoutPipeline();
            pipeline.SetGridSpacing(gridSize);
            pipeline.SetSegmentLengths(SegmentLengths);

            IEdgeMap incrementalEdges = null;
            INodeMap incrementalNodes = null;
            IRoutingStage routingStage = null;
            IBendStage bendStage = null;
            IGridStage gridStage = null;
            IPostStage postStage = null;

            // Styles 0, 1 and 4 count as uniform-node styles; they get compaction rules,
            // PlacementStage and edge-label handling.
            bool uniformNodes = layoutStyle == 0 || layoutStyle == 4 || layoutStyle == 1;
            if (uniformNodes)
            {
                pipeline.SetLayoutOption(new DefaultCompactionRules());
            }

            if (layoutStyle == 4)
            {
                TreeStyleLayouter treeLayouter = new TreeStyleLayouter();
                treeLayouter.RootPlacement = AspectRatioTreeLayouter.PlacementCornerTop;
                // Spacing is at least 10 and bend distance at least 20, even with a finer grid;
                // with grid 5 the spaces are 10 and the bend distance 20.
                treeLayouter.VerticalSpace = Math.Max(gridSize, 10);
                treeLayouter.HorizontalSpace = Math.Max(gridSize, 10);
                treeLayouter.BendDistance = Math.Max(gridSize, 20);
                treeLayouter.DisableAllLayouters();
                TreeComponentLayouter treeComponentLayouter = new TreeComponentLayouter(treeLayouter);
                // Orientation optimisation is off in sketch mode so the tree keeps the sketch's
                // orientation.
                treeComponentLayouter.OrientationOptimizationActive = !UseSketchDrawing;
                pipeline.AddTrailingStage(treeComponentLayouter);
                pipeline.SetTreeLayoutEnabled(true);
            }
            else
            {
                pipeline.SetTreeLayoutEnabled(false);
            }

            // The maps are filled from the incremental hints before routing and must be disposed
            // at the end of this method.
            if (sketching1)
            {
                incrementalEdges = graph.CreateEdgeMap();
                incrementalNodes = graph.CreateNodeMap();
                StoreInitialInformation(graph, incrementalNodes, incrementalEdges);
                SketchRouter sketchRouter = new SketchRouter();
                sketchRouter.SetIncrementalEdges(incrementalEdges);
                sketchRouter.SetIncrementalNodes(incrementalNodes);
                sketchRouter.SetUniformNodes(uniformNodes);
                routingStage = sketchRouter;
            }
            else
            {
                ModularRouter router = new ModularRouter();
                // A limit of -1 is passed; fixed faces are used whenever face maximisation is off.
                router.SetIterationLimit(-1);
                router.SetFixedFaces(!faceMaximization);
                router.SetRandomization(randomization);
                router.SetCrossingPostprocessing(postCrossingMinimization);
                router.SetFaceMaximization(faceMaximization);
                routingStage = router;
            }

            // Non-uniform styles always use the perceived-bend optimizer, sketch mode or not.
            if (!uniformNodes)
            {
                PerceivedBendOptimizer perceivedBendOptimizer = new PerceivedBendOptimizer();
                perceivedBendOptimizer.SetOptimizePerceivedBends(OptimizePerceivedBends);
                bendStage = perceivedBendOptimizer;
            }
            else if (!sketching1)
            {
                BendOptimizer bendOptimizer = new BendOptimizer();
                bendOptimizer.SetOptimizePerceivedBends(OptimizePerceivedBends);
                bendStage = bendOptimizer;
            }
            else
            {
                SketchBendOptimizer sketchBendOptimizer = new SketchBendOptimizer();
                sketchBendOptimizer.SetIncrementalEdges(incrementalEdges);
                bendStage = sketchBendOptimizer;
            }

            if (uniformNodes)
            {
                PlacementStage placementStage = new PlacementStage();
                placementStage.SetBendCostEnabled(false);
                // A constant spacing of 5 is registered on the graph for this run and removed
                // after the pipeline finishes.
                graph.AddDataProvider(PlacementStage.SpacingDpKey, DataProviderFactory.CreateConstantDataProvider(5));
                // Tree style 4 uses node model 0 like style 0.
                if (layoutStyle == 0 || layoutStyle == 4)
                {
                    placementStage.SetNodeModel(0);
                }
                else if (layoutStyle == 1)
                {
                    placementStage.SetNodeModel(1);
                }
                placementStage.SetPortMode(0);
                if (lengthReduction)
                {
                    placementStage.SetCompactionMode(2);
                }
                else
                {
                    placementStage.SetCompactionMode(3);
                }
                gridStage = placementStage;
            }
            else if (Style == OrthogonalMode.Box || Style == OrthogonalMode.Mixed)
            {
                BoxPlacement boxPlacement = new BoxPlacement();
                boxPlacement.SetPlacementMode(0);
                if (lengthReduction)
                {
                    boxPlacement.SetCompactionMode(2);
                }
                else
                {
                    boxPlacement.SetCompactionMode(3);
                }
                boxPlacement.SetAlignment(0);
                gridStage = boxPlacement;
            }
            else if (Style == OrthogonalMode.FixedBox || Style == OrthogonalMode.FixedMixed)
            {
                FixedPlacement fixedPlacement = new FixedPlacement();
                fixedPlacement.SetPlacementMode(0);
                if (lengthReduction)
                {
                    fixedPlacement.SetCompactionMode(2);
                }
                else
                {
                    fixedPlacement.SetCompactionMode(3);
                }
                gridStage = fixedPlacement;
            }

            if (Style == OrthogonalMode.Box || Style == OrthogonalMode.Mixed)
            {
                MixedPlacement mixedPlacement = new MixedPlacement();
                if (Style == OrthogonalMode.Mixed)
                {
                    mixedPlacement.SetMixedMode(1);
                }
                else
                {
                    mixedPlacement.SetMixedMode(0);
                }
                postStage = mixedPlacement;
            }
            else if (layoutStyle == 6 || layoutStyle == 5)
            {
                FixedMixedPlacement fixedMixedPlacement = new FixedMixedPlacement();
                if (Style == OrthogonalMode.FixedMixed)
                {
                    fixedMixedPlacement.SetPortMode(2);
                }
                else
                {
                    fixedMixedPlacement.SetPortMode(3);
                }
                postStage = fixedMixedPlacement;
            }

            pipeline.SetRoutingStage(routingStage);
            pipeline.SetBendStage(bendStage);
            pipeline.SetGridStage(gridStage);
            pipeline.SetPostStage(postStage);
            // Non-uniform styles turn off tree layout, compaction and edge-label handling again,
            // overriding the earlier tree setting.
            if (!uniformNodes)
            {
                pipeline.SetTreeLayoutEnabled(false);
                pipeline.SetCompactionEnabled(false);
                pipeline.SetConsiderEdgeLabels(false);
            }
            else
            {
                // Edge labels are considered only when the graph provides edge label layouts.
                pipeline.SetConsiderEdgeLabels(graph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutDpKey) != null);
            }

            // Node labels are considered only for styles 0 and 4 and only when node label layouts
            // are provided.
            bool considerNodeLabelLayouts = graph.GetDataProvider(LabelLayoutKeys.NodeLabelLayoutDpKey) != null
                && (layoutStyle == 0 || layoutStyle == 4);
            pipeline.SetConsiderNodeLabels(considerNodeLabelLayouts);

            if (this.ComponentStage is ComponentLayouter)
            {
                ComponentLayouter componentLayouter = (ComponentLayouter)this.ComponentStage;
                componentLayouter.GridSpacing = Grid;
                // Components are packed with no extra spacing but aligned to the grid.
                componentLayouter.ComponentSpacing = 0;
            }

            // The pipeline's own layout stages are turned off so it performs only the configured
            // phases.
            pipeline.DisableAllLayouters();
            pipeline.PerformLayout(graph);

            if (sketching1)
            {
                graph.DisposeEdgeMap(incrementalEdges);
                graph.DisposeNodeMap(incrementalNodes);
            }
            if (uniformNodes)
            {
                graph.RemoveDataProvider(PlacementStage.SpacingDpKey);
            }
            // Runs after the cleanup on every layout, whatever the style.
            new PolylineSimplifier().PerformLayout(graph);
        }

        private void StoreInitialInformation(LayoutGraph graph, INodeMap incrementalNodes, IEdgeMap incrementalEdges)
        {
            // Without hints the maps stay at their defaults; hints are copied per edge and node so
            // the router can read them.
            IDataAccessor edgeHints = graph.GetDataProvider(IncrementalEdgesDpKey);
            if (edgeHints != null)
            {
                for (IEdgeCursor edges = graph.CreateEdgeCursor(); edges.Ok; edges.Next())
                {
                    Edge edge = edges.Edge;
                    incrementalEdges.SetBool(edge, edgeHints.GetBool(edge));
                }
            }
            IDataAccessor nodeHints = graph.GetDataProvider(IncrementalNodesDpKey);
            if (nodeHints != null)
            {
                for (INodeCursor nodes = graph.GetNodeCursor(); nodes.Ok; nodes.Next())
                {
                    Node node = nodes.Node;
                    incrementalNodes.SetBool(node, nodeHints.GetBool(node));
                }
            }
        }

        private static readonly object IncrementalNodesDpKey = "y.layout.orthogonal.OrthogonalLayouter.INCREMENTAL_NODES_DPKEY";

        private static readonly object IncrementalEdgesDpKey = "y.layout.orthogonal.OrthogonalLayouter.INCREMENTAL_EDGES_DPKEY";

        /// <summary>
        /// Key to register additional <see cref="SegmentLengthSettings"/> instances on edges.
        /// </summary>
        /// <remarks>
        /// Instances registered this way will be used to
        /// specify the segment lengths of each <see cref="Edge"/>,
        /// instead of the default settings specified in <see cref="SegmentLengths"/>.
        /// </remarks>
        public static readonly object EdgeLayoutDescriptorDpKey = "y.layout.orthogonal.OrthogonalLayouter.EDGE_LAYOUT_DESCRIPTOR_DPKEY";

        internal class TreeStyleLayouter : AspectRatioTreeLayouter
        {
            /// <inheritdoc/>
            public override void DoLayout(LayoutGraph graph)
            {
                // The root is found before the layout so the result can be moved to put the root's
                // centre at the origin.
                Node root = TreeAlgorithms.GetRoot(graph);
                base.DoLayout(graph);
                double dx = -graph.GetCenterX(root);
                double dy = -graph.GetCenterY(root);
                LayoutHelper.MoveSubgraph(graph, graph.GetNodeCursor(), dx, dy);
            }
        }
    }
}
