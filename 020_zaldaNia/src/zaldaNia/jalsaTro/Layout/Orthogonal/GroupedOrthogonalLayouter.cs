/*
 * Lays out a graph orthogonally while bundling edge ends that share a group id at the same node,
 * by turning source and target group ids into PortGroupSpec values for a core
 * SegmentLayoutSettings pass. RunLayout copies every edge's segment-length descriptor and counts
 * source and target group ids to decide whether to reverse all edges. Reversing also rewrites
 * label placements and swaps the group-id providers and first/last segment lengths. It then builds
 * default and group specs, thins them in two propagation passes, and runs the core under an
 * orientation combined from its own direction and the user's OrientationStage. Afterwards it
 * removes the temporary maps, reverses everything back, restores the original descriptor provider
 * and simplifies polylines.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.jalsaTro.Layout.Orthogonal
{
    /// <summary>
    /// Orthogonal layouter that supports edge groups at the source and target side of edges.
    /// </summary>
    public class GroupedOrthogonalLayouter : LayoutStage
    {
        /// <summary>
        /// Shares its key object with OrthogonalLayouter, so descriptors registered for that
        /// layouter are read here too; RunLayout swaps in per-edge copies under this key and later
        /// puts the original provider back or removes the key.
        /// </summary>
        public static readonly object EdgeLayoutDescriptorDpKey = OrthogonalLayouter.EdgeLayoutDescriptorDpKey;
        /// <summary>
        /// Per-edge boolean read by initializeGroupings and AssignGroupings; when no provider is
        /// registered, every edge is handled as undirected.
        /// </summary>
        public static readonly object DirectedEdgeDpKey = "#DIRECTED_EDGE_DPKEY";

        private bool useSketchLayout;
        private bool edgeLabeling;
        private bool nodeLabeling;
        /// <summary>
        /// Created once in the constructor and swapped into LabelLayouter whenever any labeling is
        /// requested, so repeated toggling reconfigures this same instance.
        /// </summary>
        private ILayouter labelLayoutTranslator;
        /// <summary>
        /// Holds each label's placement from before AssignLabelPlacements rewrote it;
        /// RestoreEdgeLabelDescriptors reads it back and clears it. It stays null until the first
        /// reversal with edge labeling.
        /// </summary>
        private DataMap originalPlacements;
        private SegmentLengthSettings segmentLayouter;
        /// <summary>
        /// Used twice per layout: as component spacing in DoLayout and as core grid spacing in
        /// RunLayout.
        /// </summary>
        private int gridSize = 20;
        private bool doPostprocessing = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupedOrthogonalLayouter"/> class.
        /// </summary>
        public GroupedOrthogonalLayouter()
        {
            this.labelLayoutTranslator = new LabelLayoutTranslator();
            ParallelEdgeLayouterEnabled = false;
            SelfLoopLayouterEnabled = false;

            // Empty group nodes are kept instead of hidden only when the grouping stage is a
            // GroupingLayouter; any other grouping stage is left as is.
            ILayouter layouter = GroupingStage;
            if (layouter is Grouping.GroupingLayouter)
            {
                ((Grouping.GroupingLayouter)layouter).HidingEmptyGroupNodes = false;
            }

            // This stage must stay a PartitionOrientationLayouter, because RunLayout casts
            // OrientationStage to that type; assigning another type makes RunLayout throw
            // InvalidCastException.
            PartitionOrientationLayouter orientationLayouter = new PartitionOrientationLayouter();
            orientationLayouter.ConsiderEdgeLabels = false;
            OrientationStage = orientationLayouter;
        }

        /// <summary>
        /// Factory for the lazily created default, so a subclass can change the default descriptor
        /// without replacing the property.
        /// </summary>
        protected virtual SegmentLengthSettings CreateSegmentLayouter() {
            return new SegmentLengthSettings();
        }

        /// <summary>
        /// Gets or sets the default segment length settings used for edges without an own descriptor.
        /// </summary>
        public virtual SegmentLengthSettings SegmentLayouter
        {
            // Created on first read, so an overridden CreateSegmentLayouter is not called during
            // construction.
            get {
                if (segmentLayouter == null) {
                    segmentLayouter = CreateSegmentLayouter();
                }
                return segmentLayouter;
            }
            set {
                // Null is rejected because getGrl falls back to this value for every edge without
                // its own descriptor, and RunLayout calls CreateCopy on the result.
                if (value == null) {
                    throw new ArgumentNullException();
                }
                segmentLayouter = value;
            }
        }

        /// <summary>
        /// Specifies if node labels should be considered during layout calculation.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Default is <c>false</c>.
        /// </para>
        /// </remarks>
        public virtual bool ConsiderNodeLabels
        {
            get {
                ILayouter labelLayouter = LabelLayouter;
                // Without a translator the getter returns false only when node labeling was not
                // requested; if it was requested, it throws InvalidOperationException.
                if (!(labelLayouter is LabelLayoutTranslator))
                {
                    if (!nodeLabeling)
                        return false;
                    else
                        throw new InvalidOperationException("No LabelLayoutTranslator registered");
                }

                return ((LabelLayoutTranslator)labelLayouter).TranslateNodeLabels;
            }
            set {
                nodeLabeling = value;
                // Re-runs the edge-labeling setter with its current value so the shared translator
                // and LabelLayouterEnabled reflect the new node flag; nodeLabeling must be
                // assigned first because that setter reads it.
                IntegratedEdgeLabeling = edgeLabeling;
            }
        }

        /// <summary>
        /// Specifies if edge labels should be considered during layout calculation.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Default is <c>false</c>.
        /// </para>
        /// </remarks>
        public virtual bool IntegratedEdgeLabeling
        {
            get {
                ILayouter labelLayouter = LabelLayouter;
                if (!(labelLayouter is LabelLayoutTranslator))
                {
                    if (!edgeLabeling)
                        return false;
                    else
                        throw new InvalidOperationException("No LabelLayoutTranslator registered");
                }

                // Reports true only when the translator both translates and writes back edge
                // labels.
                return ((LabelLayoutTranslator)labelLayouter).TranslateEdgeLabels
                && ((LabelLayoutTranslator)labelLayouter).WriteBackEdgeLabels;
            }
            set {
                edgeLabeling = value;

                // The translator is enabled when either kind of labeling is requested. When
                // neither is, the label stage is switched off and the translator's flags are
                // cleared.
                if (edgeLabeling || nodeLabeling)
                {
                    //swap in the label layout translator instead of the default implementation
                    LabelLayouter = labelLayoutTranslator;

                    // Reading LabelLayouter back and checking its type keeps the casts below from
                    // throwing if the property holds a different layouter.
                    ILayouter labelLayouter = LabelLayouter;
                    if (labelLayouter is LabelLayoutTranslator)
                    {
                        ((LabelLayoutTranslator)labelLayouter).TranslateEdgeLabels = edgeLabeling;
                        ((LabelLayoutTranslator)labelLayouter).WriteBackEdgeLabels = edgeLabeling;
                        ((LabelLayoutTranslator)labelLayouter).TranslateNodeLabels = nodeLabeling;
                    }

                    LabelLayouterEnabled = true;
                }
                else
                {
                    // Clearing the translator's flags as well as disabling the stage makes both
                    // getters report false afterwards.
                    ILayouter labelLayouter = LabelLayouter;
                    if (labelLayouter is LabelLayoutTranslator)
                    {
                        ((LabelLayoutTranslator)labelLayouter).TranslateEdgeLabels = false;
                        ((LabelLayoutTranslator)labelLayouter).WriteBackEdgeLabels = false;
                        ((LabelLayoutTranslator)labelLayouter).TranslateNodeLabels = false;
                    }
                    LabelLayouterEnabled = false;
                }
            }
        }

        /// <summary>
        /// The grid size to use.
        /// </summary>
        /// <remarks>
        /// The default grid size is <c>20</c>.
        /// </remarks>
        public virtual int Grid
        {
            get {
                return gridSize;
            }
            // Not validated; the value is passed unchanged to the component stage and to the core
            // layouter.
            set {
                gridSize = value;
            }
        }

        /// <summary>
        /// Specifies whether the existing drawing should be considered during layout calculation.
        /// </summary>
        /// <remarks>
        /// <para>Default is <c>false</c>.</para>
        /// </remarks>
        public virtual bool UseSketchDrawing
        {
            get {
                return useSketchLayout;
            }
            set {
                useSketchLayout = value;
            }
        }

        /// <summary>
        /// Specifies whether the layout should post-process its output.
        /// </summary>
        /// <remarks>
        /// <para>Default is <c>true</c>.</para>
        /// </remarks>
        public virtual bool UsePostprocessing
        {
            get {
                return doPostprocessing;
            }
            set {
                doPostprocessing = value;
            }
        }

        public override void DoLayout(LayoutGraph graph)
        {
            // ComponentStage is cast directly, so any other stage type makes every layout throw
            // InvalidCastException. The spacing is set before base.DoLayout so components use the
            // same grid as the core.
            ComponentLayouter er = (ComponentLayouter)ComponentStage;
            er.GridSpacing = Grid;

            base.DoLayout(graph);
        }

        /// <summary>
        /// Returns the edge's own descriptor when a provider exists and holds one, otherwise the
        /// shared default SegmentLayouter; since that default is shared, callers copy the result
        /// before mutating it.
        /// </summary>
        private SegmentLengthSettings getGrl(IDataAccessor descriptors, Edge e)
        {
            return descriptors != null && descriptors.Get(e) != null ? (SegmentLengthSettings)descriptors.Get(e) : SegmentLayouter;
        }

        /// <summary>
        /// The order of steps matters: descriptors are copied before any reversal, labels are
        /// rewritten before the edges flip and restored before they flip back, and specs are built
        /// after the reversal so they read the already swapped group-id providers.
        /// </summary>
        public override void RunLayout(LayoutGraph graph)
        {
            IEdgeMap tmpSourceGrouping = graph.CreateEdgeMap();
            IEdgeMap tmpTargetGrouping = graph.CreateEdgeMap();
            IDataAccessor origEdgeDescs = graph.GetDataProvider(EdgeLayoutDescriptorDpKey);
            IEdgeMap edgeDescs = MapFactory.CreateHashedEdgeMap();
            EdgeCursor ec = graph.GetEdgeCursor();
            while (ec.Ok)
            {
                Edge edge = ec.Edge;
                // Every edge gets its own copy, including edges that used the default, so the
                // segment-length swaps in ReverseEdges never alter the caller's descriptors or the
                // shared default.
                edgeDescs.Set(edge, getGrl(origEdgeDescs, edge).CreateCopy());
                ec.Next();
            }
            graph.AddDataProvider(EdgeLayoutDescriptorDpKey, edgeDescs);

            // Example: three edges with a source group id and two with a target group id give
            // false, so all edges are reversed and the more common source groups act as target
            // groups; equal counts, including zero and zero, keep the direction.
            bool keepDirection = hasDominantTargetGroups(graph);
            if (!keepDirection)
            {
                if (edgeLabeling)
                {
                    AssignLabelPlacements(graph);
                }
                // Uses the edgeLabeling field, so placements are rewritten only when
                // IntegratedEdgeLabeling was set; they are changed while the edges still point
                // their original way.
                ReverseEdges(graph);
            }

            // Source propagation runs before target propagation, and both edit the same two maps
            // in place.
            initializeGroupings(graph, tmpSourceGrouping, tmpTargetGrouping);
            PropagateSourceGroupings(graph, tmpSourceGrouping, tmpTargetGrouping);
            PropagateTargetGroupings(graph, tmpSourceGrouping, tmpTargetGrouping);
            graph.AddDataProvider(PortGroupSpec.SourceGroupDpKey, tmpSourceGrouping);
            graph.AddDataProvider(PortGroupSpec.TargetGroupDpKey, tmpTargetGrouping);

            // The two cases pick opposite orientations, so once the reversed edges are flipped
            // back, the original edges run the same way in both cases.
            LayoutOrientation orientation = keepDirection ? LayoutOrientation.BottomToTop : LayoutOrientation.TopToBottom;
            PartitionOrientationLayouter directionLayouter = new PartitionOrientationLayouter(orientation);
            directionLayouter.ConsiderEdgeLabels = false;
            PartitionOrientationLayouter userOrientation = (PartitionOrientationLayouter)OrientationStage;
            // The user's OrientationStage is only read for its orientation and side setting;
            // directionLayouter is what runs the layout, while the combined orientation is handed
            // to the core's constructor.
            PartitionOrientationLayouter combinedOrientation = combineOrientationLayouters(directionLayouter, userOrientation);

            SegmentLayoutSettings coreLayouter = new SegmentLayoutSettings(combinedOrientation);
            coreLayouter.SetSegmentLengthSettings(SegmentLayouter);
            // Core label handling follows whether the label layout providers are present on the
            // graph, not the ConsiderNodeLabels or IntegratedEdgeLabeling flags.
            coreLayouter.SetConsiderNodeLabels(graph.GetDataProvider(LabelLayoutKeys.NodeLabelLayoutDpKey) != null);
            coreLayouter.SetConsiderEdgeLabels(graph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutDpKey) != null);
            coreLayouter.SetStyle((short)0);
            // The postprocessing switch only chooses between the two quality values passed here.
            if (doPostprocessing)
            {
                coreLayouter.SetQuality((short)2);
            }
            else
            {
                coreLayouter.SetQuality((short)3);
            }
            coreLayouter.SetRoutingEnabled(true);
            coreLayouter.SetUseSketch(UseSketchDrawing);
            coreLayouter.SetGridSpacing(Grid);

            directionLayouter.CoreLayouter = coreLayouter;
            directionLayouter.PerformLayout(graph);

            // The grouping maps are removed and disposed before the edges flip back, since their
            // specs describe the reversed edge ends.
            graph.RemoveDataProvider(PortGroupSpec.SourceGroupDpKey);
            graph.DisposeEdgeMap(tmpSourceGrouping);
            graph.RemoveDataProvider(PortGroupSpec.TargetGroupDpKey);
            graph.DisposeEdgeMap(tmpTargetGrouping);

            // Mirrors the earlier branch in reverse order; the second ReverseEdges call returns
            // edges, bend order, group-id providers and the copied segment lengths to their
            // original orientation.
            if (!keepDirection)
            {
                if (edgeLabeling)
                {
                    RestoreEdgeLabelDescriptors(graph);
                }
                ReverseEdges(graph);
            }

            // When the caller had no provider, the key is removed so the copied descriptors do not
            // stay on the graph.
            if (origEdgeDescs == null)
            {
                graph.RemoveDataProvider(EdgeLayoutDescriptorDpKey);
            }
            else
            {
                graph.AddDataProvider(EdgeLayoutDescriptorDpKey, origEdgeDescs);
            }

            // Simplification runs on the restored geometry after all temporary providers are gone.
            new PolylineSimplifier().PerformLayout(graph);
        }

        /// <summary>
        /// Example: BottomToTop (cycle index 2) combined with LeftToRight (index 3) gives (2+3)%4 =
        /// 1, RightToLeft. The side flags come from each input's IsSideEnabled on its own
        /// orientation and are combined with XOR, so two set flags cancel.
        /// </summary>
        private PartitionOrientationLayouter combineOrientationLayouters(PartitionOrientationLayouter first, PartitionOrientationLayouter second)
        {
            LayoutOrientation firstOrientation = first.Orientation;
            LayoutOrientation secondOrientation = second.Orientation;
            LayoutOrientation combined = combineOrientations(firstOrientation, secondOrientation);
            bool firstMirrored = first.IsSideEnabled(firstOrientation);
            bool secondMirrored = second.IsSideEnabled(secondOrientation);
            bool mirrored = combineMirroring(firstMirrored, secondMirrored);
            FlowDirection portSides = getPortSides(combined, mirrored);
            PartitionOrientationLayouter result = new PartitionOrientationLayouter(combined);
            result.PortSides = portSides;
            result.ConsiderEdgeLabels = false;
            return result;
        }

        /// <summary>
        /// Without mirroring no port side is fixed; with it the side follows the combined
        /// orientation, and any other orientation throws ArgumentException carrying its numeric
        /// value.
        /// </summary>
        private FlowDirection getPortSides(LayoutOrientation orientation, bool mirrored)
        {
            if (!mirrored)
            {
                return FlowDirection.None;
            }
            switch (orientation)
            {
                case LayoutOrientation.BottomToTop:
                    return FlowDirection.South;
                case LayoutOrientation.TopToBottom:
                    return FlowDirection.North;
                case LayoutOrientation.LeftToRight:
                    return FlowDirection.West;
                case LayoutOrientation.RightToLeft:
                    return FlowDirection.East;
                default:
                    throw new ArgumentException(Convert.ToString((int)orientation));
            }
        }

        private bool combineMirroring(bool first, bool second)
        {
            return first ^ second;
        }

        // rotations are combined in clockwise order
        private LayoutOrientation combineOrientations(LayoutOrientation first, LayoutOrientation second)
        {
            // TopToBottom sits at index 0, so combining with it returns the other orientation
            // unchanged; an orientation missing from the array throws ArgumentException.
            LayoutOrientation[] cycle = {
                LayoutOrientation.TopToBottom,
                LayoutOrientation.RightToLeft,
                LayoutOrientation.BottomToTop,
                LayoutOrientation.LeftToRight
            };
            int firstIndex = Array.IndexOf(cycle, first);
            if (firstIndex < 0)
            {
                throw new ArgumentException(Convert.ToString((int)first));
            }
            int secondIndex = Array.IndexOf(cycle, second);
            if (secondIndex < 0)
            {
                throw new ArgumentException(Convert.ToString((int)second));
            }
            return cycle[(firstIndex + secondIndex) % cycle.Length];
        }

        /// <summary>
        /// Saves each label's original placement before replacing it; each call replaces the saved
        /// map, so RestoreEdgeLabelDescriptors must follow before the next call.
        /// </summary>
        internal virtual void AssignLabelPlacements(LayoutGraph graph)
        {
            IDataAccessor labelProvider = graph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutDpKey);
            originalPlacements = new HashMapping();
            EdgeCursor ec = graph.GetEdgeCursor();
            while (ec.Ok) {
                Edge e = ec.Edge;
                if (labelProvider != null) {
                    LabelLayoutInfo[] labels = (LabelLayoutInfo[])labelProvider.Get(e);
                    if (labels != null) {
                        for (int i = 0; i < labels.Length; i++) {
                            LabelLayoutInfo label = labels[i];
                            EdgeLabelPlacement original = label.Placement;
                            originalPlacements.Put(label, original);
                            // Normalizing first gives every property one definite value, so the
                            // single predicate checks below decide each case.
                            EdgeLabelPlacement normalized = normalizeLabelPlacement(original);
                            EdgeLabelPlacement reversed = new EdgeLabelPlacement(normalized);
                            label.Placement = reversed;

                            // Left and right swap only for sides measured against the edge flow,
                            // since reversing the edge turns its left into its right; absolute
                            // sides are kept.
                            if (normalized.IsSideRelativeToEdgeFlow) {
                                // A label moved to the right side gets clockwise rotation and no
                                // offset there, so its angle applies unchanged.
                                if (normalized.IsLeftOfEdge) {
                                    reversed.SideOfEdge = LabelPlacement.RightOfEdge;
                                    reversed.AngleRotationOnRightSide = RotationDirection.Clockwise;
                                    reversed.AngleOffsetOnRightSide = OverlapMode.None;
                                } else if (normalized.IsRightOfEdge) {
                                    reversed.SideOfEdge = LabelPlacement.LeftOfEdge;
                                    // Before moving left, the right-side rotation and offset are
                                    // folded into the angle: a counter-rotating right label at 0.5
                                    // with a 180 offset becomes -0.5 + π.
                                    double angle = normalized.Angle;
                                    if (normalized.IsAngleOnRightSideCounterRotating) {
                                        angle = -angle;
                                    }
                                    if (normalized.IsAngleOffsetOnRightSide180) {
                                        angle += Math.PI;
                                    }
                                    reversed.Angle = angle;
                                }
                            }

                            // Runs after the side branch, so both adjustments can add up: the
                            // label above, if its angle is also relative to the edge flow, ends at
                            // -0.5 + 2π.
                            if (normalized.IsAngleRelativeToEdgeFlow) {
                                reversed.Angle = reversed.Angle + Math.PI;
                            }

                            // Source and target positions swap along with the edge ends; center
                            // positions are left as they are.
                            if (normalized.IsAtSource) {
                                reversed.PlaceAlongEdge = LabelPlacement.AtTarget;
                            } else if (normalized.IsAtTarget) {
                                reversed.PlaceAlongEdge = LabelPlacement.AtSource;
                            }
                        }
                    }
                }
                ec.Next();
            }
        }

        /// <summary>
        /// Requires a preceding AssignLabelPlacements, since originalPlacements is null before it;
        /// labels are looked up as the objects the provider returned then, and the map is cleared
        /// afterwards.
        /// </summary>
        internal virtual void RestoreEdgeLabelDescriptors(LayoutGraph graph)
        {
            IDataAccessor labelProvider = graph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutDpKey);
            EdgeCursor ec = graph.GetEdgeCursor();
            while (ec.Ok) {
                Edge e = ec.Edge;
                if (labelProvider != null) {
                    LabelLayoutInfo[] labels = (LabelLayoutInfo[])labelProvider.Get(e);
                    if (labels != null) {
                        for (int i = 0; i < labels.Length; i++) {
                            LabelLayoutInfo label = labels[i];
                            label.Placement = (EdgeLabelPlacement)originalPlacements.Get(label);
                        }
                    }
                }
                ec.Next();
            }
            originalPlacements.Clear();
        }

        /// <summary>
        /// Requires a provider under EdgeLayoutDescriptorDpKey, which RunLayout registers first;
        /// two calls in a row restore edges, bend order, group-id providers and segment lengths.
        /// </summary>
        internal virtual void ReverseEdges(LayoutGraph graph)
        {
            EdgeCursor ec = graph.GetEdgeCursor();
            while (ec.Ok) {
                Edge e = ec.Edge;
                DoublyLinkedList points = graph.GetPoints(e);
                // The bend list is read before ReverseEdge and reversed afterwards, so the bends
                // still run from the new source to the new target.
                graph.ReverseEdge(e);
                points.Reverse();
                graph.SetPoints(e, points);
                ec.Next();
            }

            // Swapping the providers keeps each group id on the same node after the ends flip, so
            // a former source group is now read as a target group.
            IDataAccessor key = graph.GetDataProvider(ConverterDataKeys.SourceGroupIdDpKey);
            graph.AddDataProvider(ConverterDataKeys.SourceGroupIdDpKey, graph.GetDataProvider(ConverterDataKeys.TargetGroupIdDpKey));
            graph.AddDataProvider(ConverterDataKeys.TargetGroupIdDpKey, key);

            IDataAccessor oldEdgeDescs = graph.GetDataProvider(EdgeLayoutDescriptorDpKey);
            EdgeCursor ec2 = graph.GetEdgeCursor();
            while (ec2.Ok) {
                // First and last minimum segment lengths trade places because the first segment
                // now starts at the other node.
                SegmentLengthSettings desc = (SegmentLengthSettings)oldEdgeDescs.Get(ec2.Edge);
                if (desc != null) {
                    SwapSegmentLengths(desc);
                }
                ec2.Next();
            }
        }

        private static void SwapSegmentLengths(SegmentLengthSettings descriptor)
        {
            double tmp = descriptor.MinimumFirstSegmentLength;
            descriptor.MinimumFirstSegmentLength = descriptor.MinimumLastSegmentLength;
            descriptor.MinimumLastSegmentLength = tmp;
        }

        /// <summary>
        /// Edges where neither end's spec allows source grouping are hidden first, so they take no
        /// part in the topological order or the scans below.
        /// </summary>
        internal virtual void PropagateSourceGroupings(LayoutGraph graph, IEdgeMap sourceGrouping, IEdgeMap targetGrouping)
        {
            GraphHider hider = new GraphHider(graph);
            EdgeCursor ec = graph.GetEdgeCursor();
            while (ec.Ok) {
                PortGroupSpec sourceSpec = (PortGroupSpec)sourceGrouping.Get(ec.Edge);
                PortGroupSpec targetSpec = (PortGroupSpec)targetGrouping.Get(ec.Edge);
                if (!sourceSpec.AllowsSourceGrouping() && !targetSpec.AllowsSourceGrouping()) {
                    hider.HideEdge(ec.Edge);
                }
                ec.Next();
            }

            int[] order = new int[graph.N];
            TopologicalSort.ComputeOrder(graph, order);
            DataMap replacements = new HashMapping();
            EdgeCursor ec2 = graph.GetEdgeCursor();
            while (ec2.Ok) {
                Edge e = ec2.Edge;
                // Only edges whose source comes before their target in the computed order count;
                // each qualifying spec object gets one replacement keeping alignment and priority
                // with fixed remaining arguments, cached so edges sharing the spec share the new
                // one.
                if (order[e.Source.Index] < order[e.Target.Index]) {
                    PortGroupSpec sourceSpec = (PortGroupSpec)sourceGrouping.Get(e);
                    PortGroupSpec replacement = (PortGroupSpec)replacements.Get(sourceSpec);
                    if (replacement == null && sourceSpec.AllowsSourceGrouping()) {
                        replacement = new PortGroupSpec(sourceSpec.GetAlignment(), sourceSpec.GetPriority(), 1, false, 1);
                        replacements.Put(sourceSpec, replacement);
                    }

                    PortGroupSpec targetSpec = (PortGroupSpec)targetGrouping.Get(e);
                    replacement = (PortGroupSpec)replacements.Get(targetSpec);
                    if (replacement == null && targetSpec.AllowsSourceGrouping()) {
                        replacement = new PortGroupSpec(targetSpec.GetAlignment(), targetSpec.GetPriority(), 1, false, 1);
                        replacements.Put(targetSpec, replacement);
                    }
                }
                ec2.Next();
            }

            // Applied before UnhideAll, so only visible edges are rewritten; replacement goes by
            // spec object, so it reaches every visible edge holding that spec, even ones that
            // failed the order test.
            applyReplacements(graph, sourceGrouping, targetGrouping, replacements);
            hider.UnhideAll();
        }

        internal virtual void PropagateTargetGroupings(LayoutGraph graph, IEdgeMap sourceGrouping, IEdgeMap targetGrouping)
        {
            GraphHider hider = new GraphHider(graph);
            EdgeCursor ec = graph.GetEdgeCursor();
            while (ec.Ok) {
                PortGroupSpec sourceSpec = (PortGroupSpec)sourceGrouping.Get(ec.Edge);
                PortGroupSpec targetSpec = (PortGroupSpec)targetGrouping.Get(ec.Edge);
                if (!sourceSpec.AllowsTargetGrouping() && !targetSpec.AllowsTargetGrouping()) {
                    hider.HideEdge(ec.Edge);
                }
                ec.Next();
            }

            // Marks, for each target node, the first visible in-edge the cursor reaches. Example:
            // in-edges a, b and c of one node, in cursor order, mark only a, so only the specs of
            // b and c are replaced.
            IEdgeMap firstInEdges = MapFactory.CreateIndexEdgeMap(new bool[graph.EdgeCount]);
            INodeMap reachedNodes = MapFactory.CreateIndexNodeMap(new bool[graph.NodeCount]);
            EdgeCursor ec2 = graph.GetEdgeCursor();
            while (ec2.Ok) {
                Edge e = ec2.Edge;
                if (!reachedNodes.GetBool(e.Target)) {
                    firstInEdges.SetBool(e, true);
                    reachedNodes.SetBool(e.Target, true);
                }
                ec2.Next();
            }

            DataMap replacements = new HashMapping();
            EdgeCursor ec3 = graph.GetEdgeCursor();
            while (ec3.Ok) {
                Edge e = ec3.Edge;
                if (!firstInEdges.GetBool(e)) {
                    PortGroupSpec sourceSpec = (PortGroupSpec)sourceGrouping.Get(e);
                    PortGroupSpec replacement = (PortGroupSpec)replacements.Get(sourceSpec);
                    if (replacement == null && sourceSpec.AllowsTargetGrouping()) {
                        // Keeps alignment, priority and mode, but passes false where
                        // AssignGroupings passes true for target-side groups.
                        replacement = new PortGroupSpec(sourceSpec.GetAlignment(), sourceSpec.GetPriority(), sourceSpec.GetMode(), false, 1);
                        replacements.Put(sourceSpec, replacement);
                    }

                    PortGroupSpec targetSpec = (PortGroupSpec)targetGrouping.Get(e);
                    replacement = (PortGroupSpec)replacements.Get(targetSpec);
                    if (replacement == null && targetSpec.AllowsTargetGrouping()) {
                        replacement = new PortGroupSpec(targetSpec.GetAlignment(), targetSpec.GetPriority(), targetSpec.GetMode(), false, 1);
                        replacements.Put(targetSpec, replacement);
                    }
                }
                ec3.Next();
            }

            // Replacement is per spec object, so edge a in the example above also receives it when
            // it shares a spec with b or c.
            applyReplacements(graph, sourceGrouping, targetGrouping, replacements);
            hider.UnhideAll();
        }

        /// <summary>
        /// The two maps are checked separately because one spec object can sit in both, as
        /// initializeGroupings assigns the same object to both ends of an edge; null specs are
        /// skipped.
        /// </summary>
        private void applyReplacements(LayoutGraph graph, IEdgeMap sourceGrouping, IEdgeMap targetGrouping, DataMap replacements)
        {
            EdgeCursor ec = graph.GetEdgeCursor();
            while (ec.Ok) {
                Edge e = ec.Edge;
                PortGroupSpec sourceSpec = (PortGroupSpec)sourceGrouping.Get(e);
                if (sourceSpec != null && replacements.ContainsKey(sourceSpec)) {
                    sourceGrouping.Set(e, (PortGroupSpec)replacements.Get(sourceSpec));
                }
                PortGroupSpec targetSpec = (PortGroupSpec)targetGrouping.Get(e);
                if (targetSpec != null && replacements.ContainsKey(targetSpec)) {
                    targetGrouping.Set(e, (PortGroupSpec)replacements.Get(targetSpec));
                }
                ec.Next();
            }
        }

        /// <summary>
        /// Every edge first gets one fresh default spec, shared by both ends and chosen by its
        /// directed flag; AssignGroupings then overwrites the side that belongs to a group of two
        /// or more edges.
        /// </summary>
        private void initializeGroupings(LayoutGraph graph, IEdgeMap sourceGrouping, IEdgeMap targetGrouping)
        {
            IDataAccessor directedEdges = graph.GetDataProvider(DirectedEdgeDpKey);
            IDataAccessor sourceGroups = graph.GetDataProvider(ConverterDataKeys.SourceGroupIdDpKey);
            IDataAccessor targetGroups = graph.GetDataProvider(ConverterDataKeys.TargetGroupIdDpKey);
            EdgeCursor ec = graph.GetEdgeCursor();
            while (ec.Ok) {
                Edge e = ec.Edge;
                PortGroupSpec spec;
                if (directedEdges != null && directedEdges.GetBool(e)) {
                    spec = new PortGroupSpec(1, 2, 2, false, 1);
                } else {
                    spec = new PortGroupSpec(0, 2, 1, false, 1);
                }
                sourceGrouping.Set(e, spec);
                targetGrouping.Set(e, spec);
                ec.Next();
            }

            AssignGroupings(graph, sourceGroups, true, directedEdges, sourceGrouping);
            AssignGroupings(graph, targetGroups, false, directedEdges, targetGrouping);
        }

        /// <summary>
        /// A missing source provider counts as dominant targets, and a missing target provider as
        /// dominant sources; only when both exist are edges with non-null ids counted.
        /// </summary>
        private bool hasDominantTargetGroups(LayoutGraph graph)
        {
            IDataAccessor sourceGroups = graph.GetDataProvider(ConverterDataKeys.SourceGroupIdDpKey);
            IDataAccessor targetGroups = graph.GetDataProvider(ConverterDataKeys.TargetGroupIdDpKey);
            if (sourceGroups == null) {
                return true;
            }
            if (targetGroups == null) {
                return false;
            }
            int targetCount = 0;
            int sourceCount = 0;
            EdgeCursor ec = graph.GetEdgeCursor();
            while (ec.Ok) {
                Edge e = ec.Edge;
                if (sourceGroups.Get(e) != null) {
                    sourceCount++;
                }
                if (targetGroups.Get(e) != null) {
                    targetCount++;
                }
                ec.Next();
            }
            return targetCount >= sourceCount;
        }

        /// <summary>
        /// Returns at once without a provider. Edges are collected by a pair of group id and the
        /// node at the chosen end, so the same id at two different nodes forms two groups;
        /// edgeLists keeps the groups in first-seen order.
        /// </summary>
        private void AssignGroupings(Graph graph, IDataAccessor groupIds, bool atSource, IDataAccessor directedEdges, IEdgeMap groupings) {
            if (groupIds == null)
                return;
            DoublyLinkedList edgeLists = new DoublyLinkedList();
            DataMap dic = new HashMapping();
            EdgeCursor ec = graph.GetEdgeCursor();
            while (ec.Ok) {
                Edge e = ec.Edge;
                if (groupIds.Get(e) != null) {
                    object p = new ObjectPair(groupIds.Get(e), atSource ? e.Source : e.Target);

                    EdgeList edges = (EdgeList)dic.Get(p);
                    if (edges == null) {
                        edges = new EdgeList(e);
                        dic.Put(p, edges);
                        edgeLists.Add(edges);
                    } else
                        edges.Add(e);
                }
                ec.Next();
            }
            ICursor lc = edgeLists.Cursor();
            while (lc.Ok) {
                EdgeList edges = (EdgeList)lc.Current;
                // Single-edge groups keep their default spec. A larger group gets one shared spec
                // that uses the directed alignment and mode if any member is directed, with the
                // fourth argument true only on the target side.
                if (edges.Count > 1) {
                    bool directedPresent = false;
                    EdgeCursor ec2 = edges.Edges();
                    while (ec2.Ok) {
                        if (directedEdges != null && directedEdges.GetBool(ec2.Edge)) {
                            directedPresent = true;
                            break;
                        }
                        ec2.Next();
                    }

                    PortGroupSpec spec = new PortGroupSpec(directedPresent ? (short)1 : (short)0, (short)1, directedPresent ? (short)2 : (short)1, atSource ? false : true, 1);
                    EdgeCursor ec3 = edges.Edges();
                    while (ec3.Ok) {
                        groupings.Set(ec3.Edge, spec);
                        ec3.Next();
                    }
                }
                lc.Next();
            }
        }

        /// <summary>
        /// Accepts every graph without inspecting it.
        /// </summary>
        public override bool CanLayout(LayoutGraph graph)
        {
            return true;
        }

        /// <summary>
        /// Copies the placement, then writes one explicit value per property; each chain takes the
        /// first predicate that holds, so source wins over center. A placement matching none falls
        /// back to target, right of edge, absolute with right in north, absolute angle,
        /// counter-clockwise rotation and Semi offset.
        /// </summary>
        private EdgeLabelPlacement normalizeLabelPlacement(EdgeLabelPlacement placement)
        {
            EdgeLabelPlacement result = new EdgeLabelPlacement(placement);

            if (placement.IsAtSource) {
                result.PlaceAlongEdge = LabelPlacement.AtSource;
            } else if (placement.IsAtCenter) {
                result.PlaceAlongEdge = LabelPlacement.AtCenter;
            } else {
                result.PlaceAlongEdge = LabelPlacement.AtTarget;
            }

            if (placement.IsLeftOfEdge) {
                result.SideOfEdge = LabelPlacement.LeftOfEdge;
            } else if (placement.IsOnEdge) {
                result.SideOfEdge = LabelPlacement.OnEdge;
            } else {
                result.SideOfEdge = LabelPlacement.RightOfEdge;
            }

            if (placement.IsSideRelativeToEdgeFlow) {
                result.SideReference = OrientationMode.RelativeToEdgeFlow;
            } else if (placement.IsSideAbsoluteWithLeftInNorth) {
                result.SideReference = OrientationMode.AbsoluteWithLeftInNorth;
            } else {
                result.SideReference = OrientationMode.AbsoluteWithRightInNorth;
            }

            if (placement.IsAngleRelativeToEdgeFlow) {
                result.AngleReference = ReferenceFrame.RelativeToEdgeFlow;
            } else {
                result.AngleReference = ReferenceFrame.Absolute;
            }

            if (placement.IsAngleOnRightSideCoRotating) {
                result.AngleRotationOnRightSide = RotationDirection.Clockwise;
            } else {
                result.AngleRotationOnRightSide = RotationDirection.CounterClockwise;
            }

            if (placement.IsAngleOffsetOnRightSideZero) {
                result.AngleOffsetOnRightSide = OverlapMode.None;
            } else {
                result.AngleOffsetOnRightSide = OverlapMode.Semi;
            }

            return result;
        }
    }
}
