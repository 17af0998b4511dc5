/*
 * Wraps a core layouter so that it sees labels as LabelLayoutInfo arrays with absolute boxes
 * instead of model parameters. Before the core runs, performLabeling fills temporary node and edge
 * maps and registers them under the LabelLayoutKeys entries, but only where no provider is
 * registered yet and the matching translate flag is on. After the core runs, writeBackData
 * converts each stored box back into a parameter of the label's own model, whether this stage or
 * the caller registered the provider. cleanUp then removes only the providers this instance
 * created. Without a core layouter, PerformLayout does nothing at all.
 */
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Labeling;

namespace zaldaNia.jalsaTro.Layout
{
    /// <summary>
    /// Layout stage that stores the labels of a graph as label layout data with their absolute
    /// bounds before its core layouter runs, and afterwards writes the resulting label
    /// bounds back to the labels as model parameters.
    /// </summary>
    public class LabelLayoutTranslator : ICoreLayoutStage
    {
        ILayoutStage mCoreLayouter;
        /// <summary>
        /// Non-null only between performLabeling and cleanUp, and then only if this instance
        /// registered the edge provider; cleanUp relies on this to avoid removing a provider
        /// supplied by the caller.
        /// </summary>
        IEdgeMap mLabelLayoutTmp;
        INodeMap mNodeLabelLayoutTmp;
        /// <summary>
        /// By default only edge labels are translated and written back; node labels are translated
        /// or written back only when their flags are set.
        /// </summary>
        bool mTranslateNodeLabels = false;
        bool mTranslateEdgeLabels = true;
        bool mWriteBackEdgeLabelins = true;
        bool mWriteBackNodeLabelings = false;
        private bool mAutoFlippingEnabled = true;
        private bool mResettingNodeLabelOrientation = false;
        private bool mResettingEdgeLabelOrientation = true;

        public LabelLayoutTranslator()
            : base()
        {
        }

        public virtual ILayoutStage CoreLayouter
        {
            get { return mCoreLayouter; }
            set { this.mCoreLayouter = value; }
        }

        public virtual void PerformLayout(LayoutGraph graph)
        {
            if (mCoreLayouter != null)
            {
                if (TranslateEdgeLabels || TranslateNodeLabels)
                {
                    // When both translate flags are off no data is built, but write-back below
                    // still runs against any providers already registered.
                    performLabeling(graph);
                }
                mCoreLayouter.PerformLayout(graph);
                // Write-back must come before cleanUp, because cleanUp unregisters the providers
                // it reads.
                writeBackData(graph);
                cleanUp(graph);
            }
        }

        /// <summary>
        /// Whether edge label bounds are flipped to point upwards before they are written back.
        /// </summary>
        public virtual bool AutoFlippingEnabled
        {
            get { return mAutoFlippingEnabled; }
            set { this.mAutoFlippingEnabled = value; }
        }

        /// <summary>
        /// Whether node labels are turned upright before their layout data is stored.
        /// </summary>
        public virtual bool ResettingNodeLabelOrientation
        {
            get { return mResettingNodeLabelOrientation; }
            set { this.mResettingNodeLabelOrientation = value; }
        }
        /// <summary>
        /// Whether edge labels are turned upright before their layout data is stored.
        /// </summary>
        public virtual bool ResettingEdgeLabelOrientation
        {
            get { return mResettingEdgeLabelOrientation; }
            set { this.mResettingEdgeLabelOrientation = value; }
        }

        public virtual bool CanLayout(LayoutGraph graph)
        {
            if (mCoreLayouter == null)
            {
                // Without a core layouter this stage cannot lay anything out.
                return false;
            }
            else
            {
                return mCoreLayouter.CanLayout(graph);
            }
        }

        private void performLabeling(LayoutGraph graph)
        {
            IDataAccessor edgeLabelData = graph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutDpKey);
            // An existing provider is reused as it is, and no entries are built for it.
            if (edgeLabelData == null && TranslateEdgeLabels)
            {
                mLabelLayoutTmp = graph.CreateEdgeMap();
                graph.AddDataProvider(LabelLayoutKeys.EdgeLabelLayoutDpKey, mLabelLayoutTmp);

                for (IEdgeCursor ec = graph.CreateEdgeCursor(); ec.Ok; ec.Next())
                {
                    Edge edge = ec.Edge;
                    INodeLayout sourceLayout = graph.GetNodeLayout(edge.Source);
                    INodeLayout targetLayout = graph.GetNodeLayout(edge.Target);
                    IEdgeLayout edgeLayout = graph.GetEdgeLayout(edge);
                    IEdgeLabelLayout[] labels = graph.GetEdgeLabelLayouts(edge);
                    LabelLayoutInfo[] oldLabels = new LabelLayoutInfo[labels.Length];
                    for (int i = 0; i < labels.Length; i++)
                    {
                        // The label's current parameter is turned into an absolute box against the
                        // current edge and node layouts.
                        OrientedRectangle bounds = labels[i].LabelModel.CalculateLabelBox(labels[i].OrientedBox.Size,
                            edgeLayout, sourceLayout, targetLayout, labels[i].UserData);
                        if (mResettingEdgeLabelOrientation)
                        {
                            // Turning the box upright moves its anchor, so the center is saved and
                            // put back; the label keeps its center but loses its rotation.
                            Point2D center = bounds.Center;
                            bounds.SetUpVector(0, -1);
                            bounds.Center = center;
                        }
                        // The box stays absolute, as the core layouters move and place it and
                        // the write-back hands it to the label model as it is.
                        oldLabels[i] = new LabelLayoutInfo(bounds, labels[i].PlacementSettings);
                    }

                    // The array is stored in the same order as the edge's labels, which write-back
                    // depends on.
                    mLabelLayoutTmp.Set(edge, oldLabels);
                }
            }

            /**
             * Same for NodeLabels
             */
            IDataAccessor nodeLabelData = graph.GetDataProvider(LabelLayoutKeys.NodeLabelLayoutDpKey);
            if (nodeLabelData == null && TranslateNodeLabels)
            {
                mNodeLabelLayoutTmp = graph.CreateNodeMap();
                graph.AddDataProvider(LabelLayoutKeys.NodeLabelLayoutDpKey, mNodeLabelLayoutTmp);

                for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
                {
                    Node node = nc.Node;
                    INodeLayout nodeLayout = graph.GetNodeLayout(node);
                    INodeLabelLayout[] labels = graph.GetNodeLabelLayouts(node);
                    LabelLayoutInfo[] labelCopies = new LabelLayoutInfo[labels.Length];

                    for (int i = 0; i < labels.Length; i++)
                    {
                        OrientedRectangle bounds = labels[i].LabelModel.CalculateLabelBox(labels[i].OrientedBox.Size,
                            nodeLayout, labels[i].UserData);
                        if (mResettingNodeLabelOrientation)
                        {
                            Point2D center = bounds.Center;
                            bounds.SetUpVector(0, -1);
                            bounds.Center = center;
                        }
                        // Node label entries use the one-argument constructor, so their placement
                        // is Anywhere.
                        labelCopies[i] = new LabelLayoutInfo(bounds);
                    }

                    mNodeLabelLayoutTmp.Set(node, labelCopies);
                }
            }
        }

        private void writeBackData(LayoutGraph graph)
        {
            IDataAccessor labelLayout = graph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutDpKey);
            IDataAccessor nodeLabelLayout =
                graph.GetDataProvider(LabelLayoutKeys.NodeLabelLayoutDpKey);

            // With neither provider registered there is nothing to write back.
            if (labelLayout == null && nodeLabelLayout == null)
            {
                return;
            }
            if (!mWriteBackEdgeLabelins && !mWriteBackNodeLabelings)
            {
                return;
            }

            for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
            {
                Node node = nc.Node;
                if (nodeLabelLayout != null && mWriteBackNodeLabelings)
                {
                    LabelLayoutInfo[] old = (LabelLayoutInfo[])nodeLabelLayout.Get(node);
                    INodeLabelLayout[] labels = graph.GetNodeLabelLayouts(node);
                    // A missing array, or one whose length differs from the label count, skips
                    // that node's labels entirely instead of matching them partly.
                    if (old != null && labels != null && old.Length == labels.Length)
                    {
                        for (int i = 0; i < labels.Length; i++)
                        {
                            writeBackNodeLabel(graph, node, labels[i], old[i]);
                        }
                    }
                }

                if (labelLayout != null && mWriteBackEdgeLabelins)
                {
                    // Edges are visited as out-edges of their source nodes, so each edge is
                    // handled exactly once.
                    for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
                    {
                        LabelLayoutInfo[] oldLabels = (LabelLayoutInfo[])labelLayout.Get(edge);
                        IEdgeLabelLayout[] labels = graph.GetEdgeLabelLayouts(edge);
                        if (oldLabels != null && labels != null && oldLabels.Length == labels.Length)
                        {
                            for (int i = 0; i < labels.Length; i++)
                            {
                                writeBackEdgeLabel(graph, edge, labels[i], oldLabels[i]);
                            }
                        }
                    }
                }
            }
        }

        private void writeBackNodeLabel(LayoutGraph graph, Node node,
                                        INodeLabelLayout label, LabelLayoutInfo labelLayout)
        {
            INodeLabelModel model = label.LabelModel;
            // The node label's parameter is recreated from the box the core left in the
            // LabelLayoutInfo.
            label.UserData = model.CreateParameter(labelLayout.Bounds, graph.GetNodeLayout(node));
        }

        private void writeBackEdgeLabel(LayoutGraph graph, Edge edge,
                                        IEdgeLabelLayout label,
                                        LabelLayoutInfo labelLayout)
        {
          IEdgeLabelModel labelModel = label.LabelModel;
          OrientedRectangle bounds = labelLayout.Bounds;
          if (AutoFlippingEnabled)
          {
              // When enabled, the box is passed through LayoutHelper.FlipRectUp before the model
              // builds a parameter from it.
              LayoutHelper.FlipRectUp(bounds);
          }
          // The model builds the new parameter from the box and the edge's and end nodes' layouts
          // after the core ran.
          label.UserData =
              labelModel.
                  CreateParameter(bounds,
                               graph.GetEdgeLayout(edge),
                               graph.GetNodeLayout(edge.Source),
                               graph.GetNodeLayout(edge.Target));
        }

        private void cleanUp(LayoutGraph graph)
        {
            if (mLabelLayoutTmp != null)
            {
                // The provider is unregistered before its map is disposed, and the field is
                // cleared so a later run starts fresh.
                graph.RemoveDataProvider(LabelLayoutKeys.EdgeLabelLayoutDpKey);
                graph.DisposeEdgeMap(mLabelLayoutTmp);
                this.mLabelLayoutTmp = null;
            }
            if (mNodeLabelLayoutTmp != null)
            {
                // Node data follows the same rule: only a map this instance created is removed.
                graph.RemoveDataProvider(LabelLayoutKeys.NodeLabelLayoutDpKey);
                graph.DisposeNodeMap(mNodeLabelLayoutTmp);
                this.mNodeLabelLayoutTmp = null;
            }
        }

        /// <summary>
        /// Controls only write-back; the edge data may still come from a provider someone else
        /// registered.
        /// </summary>
        public virtual bool WriteBackEdgeLabels
        {
            get { return mWriteBackEdgeLabelins; }
            set { this.mWriteBackEdgeLabelins = value; }
        }

        public virtual bool WriteBackNodeLabels
        {
            get { return mWriteBackNodeLabelings; }
            set { this.mWriteBackNodeLabelings = value; }
        }


        /// <summary>
        /// Only decides whether this stage builds node label data; writing it back needs
        /// WriteBackNodeLabels too.
        /// </summary>
        public virtual bool TranslateNodeLabels
        {
            get { return mTranslateNodeLabels; }
            set { this.mTranslateNodeLabels = value; }
        }

        public virtual bool TranslateEdgeLabels
        {
            get { return mTranslateEdgeLabels; }
            set { this.mTranslateEdgeLabels = value; }
        }
    }
}
