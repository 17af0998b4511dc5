/*
 * Runs an optional core layouter and then places only those edge labels whose stored placement
 * asks for the source or target end, leaving all other labels alone. It reads one LabelLayoutInfo
 * array per edge from the data provider under EdgeLabelLayoutDpKey, which must already be
 * registered. Each qualifying label gets a PlacementLabelModel, and the internal labeling
 * algorithm picks one candidate per label, scored by LabelProfitModel. A second pass over the
 * edges turns each chosen parameter back into an oriented box and stores it in the matching
 * LabelLayoutInfo, so callers read results from the provider rather than from the labels.
 */
using System;
using System.Linq;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Layout.Labeling;

namespace zaldaNia.jalsaTro.Layout
{
    /// <summary>
    /// Layout stage that runs its core layouter and then uses an internal labeling algorithm
    /// to place those edge labels that prefer a position at the source or the target of their edge.
    /// The label layout data registered with the graph is updated with the computed bounds.
    /// </summary>
    public class EdgeLabelingLayouter : CoreDelegatingLayouter
    {
        /// <summary>
        /// Compared with the PlaceAlongEdge value in CreatePlacements; an along-edge value equal to
        /// neither constant skips the ratio filter there.
        /// </summary>
        private const int PLACE_AT_SOURCE = 1;
        private const int PLACE_AT_TARGET = 2;

        /// <summary>
        /// Configured in the constructor and given a fresh LabelProfitModel on every run that has
        /// labels to place.
        /// </summary>
        private AbstractLabelingAlgorithm mInternalLabeling;

        /// <summary>
        /// Creates a new instance of this algorithm that removes node and edge overlaps.
        /// </summary>
        public EdgeLabelingLayouter()
        {
            // By default the conflict-graph labeler is asked to avoid candidates that overlap
            // edges or nodes.
            mInternalLabeling = new ConflictGraphLabeler();
            mInternalLabeling.RemoveEdgeOverlaps = true;
            mInternalLabeling.RemoveNodeOverlaps = true;
        }

        /// <summary>
        /// The labeling algorithm used to compute the placement of the labels.
        /// </summary>
        public virtual AbstractLabelingAlgorithm InternalLabelingAlgorithm
        {
            get { return mInternalLabeling; }
            set { this.mInternalLabeling = value; }
        }


        public override bool CanLayout(LayoutGraph graph)
        {
            // Any graph is accepted here, even with no core layouter; a graph without the label
            // layout provider fails later, in PerformLayout.
            return true;
        }

        public override void PerformLayout(LayoutGraph graph)
        {
            ILayoutStage core = CoreLayouter;
            if (core != null)
            {
                // The core layouter runs first, so the labels are placed against the final node
                // and edge geometry.
                core.PerformLayout(graph);
            }

            doLayouts(graph);
        }

        private void doLayouts(LayoutGraph graph)
        {
            // The adapter's edges are mapped back to original edges so that the provider, which is
            // keyed by original edges, can be read.
            LayoutGraphAdapter helper = new LayoutGraphAdapter(graph);
            DoublyLinkedList wrapperList = new DoublyLinkedList();

            IDataAccessor candidateDataMap = graph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutDpKey);
            if (candidateDataMap == null)
            {
                // Without this provider there is nowhere to read preferences from or write results
                // to, so the stage refuses to run.
                throw new System.InvalidOperationException("No LabelLayoutData registered with graph!");
            }
            for (IEdgeCursor ec = helper.CreateEdgeCursor(); ec.Ok; ec.Next())
            {
                Edge edge = ec.Edge;
                Edge originalEdge = (Edge)helper.GetOriginalEdge(edge);
                ILabelLayout[] labels = helper.GetEdgeLabelLayouts(edge);
                LabelLayoutInfo[] labelLayouts =
                    (LabelLayoutInfo[])candidateDataMap.Get(originalEdge);

                for (int i = 0; i < labels.Length; i++)
                {
                    // The stored array is read by the same index as the adapter's labels, so both
                    // must list the same labels in the same order.
                    LabelLayoutInfo layout = labelLayouts[i];
                    EdgeLabelPlacement ppd = layout.Placement;
                    /** only labels that prefer the source or the target of their edge are placed here */
                    if (ppd.IsAtSource || ppd.IsAtTarget)
                    {
                        PlacementLabel label = (PlacementLabel)labels[i];
                        // The new model keeps the LabelLayoutInfo and the adapter edge, which it
                        // needs later to build the default parameter and filter candidates.
                        label.EdgeLabelModel = new PlacementLabelModel(layout, edge);
                        label.UserData = label.LabelModel.DefaultParameter;
                        label.PlacementSettings = layout.Placement;
                        // Only these labels go to the labeler, which is why the second pass uses
                        // the same source/target test.
                        wrapperList.Add(label);
                    }
                }
            }
            /** no such labels present */
            if (wrapperList.Empty)
            {
                // With nothing to place, the labeler is not run and no bounds change.
                return;
            }

            mInternalLabeling.ProfitModel = new LabelProfitModel();
            // An empty list is passed for node labels, so only the collected edge labels are
            // placed.
            mInternalLabeling.Label((LayoutGraph)helper, new DoublyLinkedList(), wrapperList);
            /** write calculated positions back to LabelLayoutInfo instances */
            for (IEdgeCursor ec = helper.CreateEdgeCursor(); ec.Ok; ec.Next())
            {
                Edge edge = ec.Edge;
                Edge originalEdge = (Edge)helper.GetOriginalEdge(edge);
                // Labels are read from the adapter, as in the first pass, so they carry the model
                // and parameter assigned there.
                ILabelLayout[] labels = helper.GetEdgeLabelLayouts(edge);
                LabelLayoutInfo[] labelLayouts =
                    (LabelLayoutInfo[])candidateDataMap.Get(originalEdge);

                for (int i = 0; i < labels.Length; i++)
                {
                    LabelLayoutInfo layout = labelLayouts[i];
                    EdgeLabelPlacement ppd = layout.Placement;
                    if (ppd.IsAtSource || ppd.IsAtTarget)
                    {
                        ILabelLayout label = labels[i];
                        IEdgeLabelModel model = label.LabelModel;
                        // The parameter stored in UserData is turned back into a box using the
                        // edge's and its end nodes' current layouts.
                        OrientedRectangle bounds = model.CalculateLabelBox(layout.Bounds.Size,
                            helper.GetEdgeLayout(edge), helper.GetNodeLayout(edge.Source),
                            helper.GetNodeLayout(edge.Target), label.UserData);
                        layout.Bounds = bounds;
                    }
                }
            }
        }
        
        /// <summary>
        /// Wraps an EdgeLabelModel and limits its candidates to positions closer to the preferred
        /// end than the label's stored position, then adds that stored position as one more
        /// candidate.
        /// </summary>
        private class PlacementLabelModel : IEdgeLabelModel
        {
            internal EdgeLabelModel innerModel;
            internal LabelLayoutInfo layoutInfo;
            internal Edge edge;

            internal PlacementLabelModel(LabelLayoutInfo layoutInfo, Edge edge)
            {
                this.edge = edge;
                this.layoutInfo = layoutInfo;
                // Labels that prefer the left or right of the edge use side positions; all others
                // use positions centered on the edge.
                if (this.UsesSidePlacement())
                {
                    innerModel = new EdgeLabelModel(PlacementSide.Side);
                }
                else
                {
                    innerModel = new EdgeLabelModel(PlacementSide.Center);
                }
            }

            internal virtual bool UsesSidePlacement()
            {
                EdgeLabelPlacement ppd = this.layoutInfo.Placement;
                return ppd.IsLeftOfEdge || ppd.IsRightOfEdge;
            }

            public virtual object GetParameter(OrientedRectangle labelBounds, IEdgeLayout edgeLayout,
                INodeLayout sourceLayout, INodeLayout targetLayout)
            {
                // Turning bounds into a parameter is not offered; any call fails with
                // NotSupportedException.
                throw new NotSupportedException();
            }

            public virtual object DefaultParameter
            {
                get
                {
                    LayoutGraph graph = (LayoutGraph)edge.Graph;
                    IEdgeLayout edgeLayout = graph.GetLayout(edge);
                    INodeLayout sourceLayout = graph.GetLayout(edge.Source);
                    INodeLayout targetLayout = graph.GetLayout(edge.Target);
                    // The default parameter describes the stored bounds relative to the edge's
                    // current layout in its own graph.
                    return innerModel.GetParameter(layoutInfo.Bounds, edgeLayout, sourceLayout, targetLayout);
                }
            }

            public virtual DoublyLinkedList CreatePlacements(ILabelLayout labelLayout, IEdgeLayout edgeLayout,
                INodeLayout sourceLayout, INodeLayout targetLayout)
            {
                EdgeLabelModel.EdgeLabelParameter defaultParam = (EdgeLabelModel.EdgeLabelParameter)
                    innerModel.GetParameter(layoutInfo.Bounds, edgeLayout, sourceLayout, targetLayout);
                EdgeLabelPlacement ppd = this.layoutInfo.Placement;
                int alongEdge = (sbyte)ppd.PlaceAlongEdge;
                DoublyLinkedList result = innerModel.CreatePlacements(labelLayout, edgeLayout, sourceLayout, targetLayout);

                /**
                 * Remove candidates that lie farther from the preferred end of the edge than
                 * the default position or on the side that is not preferred.
                 */
                LinkedNode cell = result.FirstCell;
                while (cell != null)
                {
                    PlacedLabelWithOwner candidate = (PlacedLabelWithOwner)cell.Info;
                    EdgeLabelModel.EdgeLabelParameter param = (EdgeLabelModel.EdgeLabelParameter)candidate.Parameter;
                    // For example, with a default ratio of 0.3 and a source preference, candidates
                    // at 0.1 and 0.2 are kept and those at 0.3 or 0.5 are removed; a target
                    // preference keeps only ratios above 0.3.
                    if (alongEdge == PLACE_AT_SOURCE && param.AbsRatio >= defaultParam.AbsRatio)
                    {
                        result.RemoveCell(cell);
                    }
                    else if (alongEdge == PLACE_AT_TARGET && param.AbsRatio <= defaultParam.AbsRatio)
                    {
                        result.RemoveCell(cell);
                    }
                    else if (ppd.IsLeftOfEdge && param.LabelPosition == 3)
                    {
                        result.RemoveCell(cell);
                    }
                    else if (ppd.IsRightOfEdge && param.LabelPosition == 4)
                    {
                        result.RemoveCell(cell);
                    }
                    // Previous() is the tail-ward link, so this walks forward; a removed cell keeps
                    // that link.
                    cell = cell.Previous();
                }

                // The stored position is always added back, so the labeler has at least one
                // candidate per label even if every generated one was filtered out.
                result.Add(new PlacedLabelWithOwner(
                                          new Point2D(layoutInfo.X, layoutInfo.Y),
                                          new Dimension2D(layoutInfo.Width,
                                                    layoutInfo.Height), defaultParam,
                                          labelLayout, !this.UsesSidePlacement()));
                return result;
            }

            public virtual OrientedRectangle CalculateLabelBox(Dimension2D labelSize, IEdgeLayout edgeLayout,
                INodeLayout sourceLayout, INodeLayout targetLayout, object param)
            {
                // Used by the second pass in doLayouts to turn the chosen parameter into final
                // bounds.
                return innerModel.CalculateLabelBox(labelSize, edgeLayout, sourceLayout, targetLayout, param);
            }
        }

        /// <summary>
        /// Scores a candidate by how well its ratio along the edge suits the label's placement
        /// setting.
        /// </summary>
        internal class LabelProfitModel : IProfitModel
        {
            public virtual double CalculateProfit(PlacedLabel cand)
            {
                if (cand.Owner is ILabelLayout)
                {
                    ILabelLayout label = (ILabelLayout)cand.Owner;
                    EdgeLabelPlacement ppd = label.PlacementSettings;

                    object param = cand.Parameter;
                    if (param is EdgeLabelModel.EdgeLabelParameter)
                    {
                        EdgeLabelModel.EdgeLabelParameter pc = (EdgeLabelModel.EdgeLabelParameter)param;
                        /**
                        * Labels at the source prefer candidates close to the source,
                        * labels at the target prefer candidates close to the target.
                        */
                        if (ppd.IsAtSource)
                        {
                            // For a ratio of 0.2, a source-preferring label scores 0.8 and a
                            // target-preferring label scores 0.2.
                            return 1 - pc.AbsRatio;
                        }
                        else if (ppd.IsAtTarget)
                        {
                            return pc.AbsRatio;
                        }
                        else
                        {
                            // Labels with neither preference score higher toward either end: a
                            // ratio of 0.2 or 0.8 gives 0.8, and 0.5 gives 0.5.
                            return Math.Abs(0.5 - pc.AbsRatio) + 0.5;
                        }
                    }
                    // Candidates whose parameter is not an edge label parameter get a fixed 0.9,
                    // and candidates owned by something that is not a label layout get 1.0.
                    return 0.9;
                }
                return 1.0;
            }
        }
    }
}
