using System;
using zaldaNia.Algorithms;
using zaldaNia.Annotations;
using zaldaNia.Layout;
using zaldaNia.Layout.Router;

namespace qAP9
{
    /// <summary>
    ///  Layout stage that routes the edges of a graph as curves. Each edge uses the curve edge layout descriptor
    ///  registered with <see cref="CURVE_EDGE_LAYOUT_DESCRIPTOR_DP_KEY"/>, or the default descriptor.
    /// </summary>
    public class CurveEdgeRouter : AbstractLayoutStage
    {
        private sbyte scope;

        private object selectedEdgesDpKey;
        private object selectedNodesDpKey;
        private DefaultCurveEdgeLayoutDescriptor defaultCurveEdgeLayoutDescriptor;

        private bool assignPortCandidates = true;
        private bool adjustOrientations = true;

        public CurveEdgeRouter([CanBeNull] ILayoutAlgorithm core = null) : base(core)
        {
            this.selectedEdgesDpKey = LayoutKeys.AffectedEdgesDpKey;
            this.selectedNodesDpKey = LayoutKeys.AffectedNodesDpKey;
            this.defaultCurveEdgeLayoutDescriptor = new DefaultCurveEdgeLayoutDescriptor();
        }

        /// <summary>
        /// Gets or sets the mode that is used to determine the scope of this stage.
        /// </summary>
        /// <exception cref="ArgumentException">If the given value is not a valid scope.</exception>
        public virtual zaldaNia.Layout.Router.Scope Scope {
            get => (zaldaNia.Layout.Router.Scope)scope;
            set {
                var tmp = (sbyte)value;
                if (tmp == (sbyte)zaldaNia.Layout.Router.Scope.RouteAllEdges || tmp == (sbyte)zaldaNia.Layout.Router.Scope.RouteAffectedEdges || tmp == (sbyte)zaldaNia.Layout.Router.Scope.RouteEdgesAtAffectedNodes) {
                    scope = tmp;
                } else {
                    throw new ArgumentException("Not a valid scope: " + tmp);
                }
            }
        }

        /// <summary>
        /// Gets or sets the data provider key that marks the edges to be routed by this stage.
        /// <p>
        /// Only used if the <see cref="Scope"/> is <see cref="zaldaNia.Layout.Router.Scope.RouteAffectedEdges"/>.
        /// </p>
        /// </summary>
        [NotNull]
        public virtual object SelectedEdgesDpKey {
            get => selectedEdgesDpKey;
            set {
                if (value == null)
                {
                    throw new ArgumentException("The given data provider key is null.");
                }
                selectedEdgesDpKey = value;
            }
        }

        /// <summary>
        /// Gets or sets the data provider key that marks the nodes whose edges are routed by this stage.
        /// <p>
        /// Only used if the <see cref="Scope"/> is <see cref="zaldaNia.Layout.Router.Scope.RouteEdgesAtAffectedNodes"/>.
        /// </p>
        /// </summary>
        [NotNull]
        public virtual object SelectedNodesDpKey {
            get => selectedNodesDpKey;
            set {
                if (value == null)
                {
                    throw new ArgumentException("The given data provider key is null.");
                }
                selectedNodesDpKey = value;
            }
        }

        /// <summary>
        /// Gets or sets the descriptor that provides layout information for curved edges.
        /// <p>
        /// It is used for edges that have no descriptor registered with <see cref="CURVE_EDGE_LAYOUT_DESCRIPTOR_DP_KEY"/>.
        /// </p>
        /// </summary>
        [NotNull]
        public virtual DefaultCurveEdgeLayoutDescriptor DefaultEdgeLayoutDescriptor {
            get => defaultCurveEdgeLayoutDescriptor;
            set {
                if (value == null)
                {
                    throw new ArgumentException("The given default curve edge layout descriptor is null.");
                }
                defaultCurveEdgeLayoutDescriptor = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance assigns port candidates to the routed edges.
        /// </summary>
        /// <value>
        /// The default is true.
        /// </value>
        public virtual bool AssignPortCandidates
        {
            get => assignPortCandidates;
            set => assignPortCandidates = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance adjusts the orientation of the ports.
        /// </summary>
        /// <value>
        /// The default is true.
        /// </value>
        public virtual bool AdjustOrientations
        {
            get => adjustOrientations;
            set => adjustOrientations = value;
        }

        /// <summary>
        /// The data provider key which is used to look up the curve edge layout descriptor of an edge.
        /// </summary>
        [NotNull]
        public static readonly DataProviderKey<DefaultCurveEdgeLayoutDescriptor> CURVE_EDGE_LAYOUT_DESCRIPTOR_DP_KEY = new DataProviderKey<DefaultCurveEdgeLayoutDescriptor>(typeof(CurveEdgeRouter), "CurveRoutingStage", "CurveEdgeLayoutDescriptorDpKey");

        /// <summary>
        /// Routes the edges of <paramref name="graph"/> with the configured settings.
        /// </summary>
        /// <param name="graph">The input graph.</param>
        public override void ApplyLayout([NotNull] LayoutGraph graph)
        {
            PrepareOperation(graph);
            if (graph.EdgeCount == 0)
            {
                return;
            }

            var edgeRouter = new Core(this, graph);
            if (graph.GetDataProvider(PortCandidate.SourcePcListDpKey) != null && graph.GetDataProvider(PortCandidate.TargetPcListDpKey) != null)
            {
                edgeRouter.ApplyLayout(graph);
            }
            else
            {
                var wrapper = new PortCandidateAssignmentStage();
                wrapper.AssignSourcePortCandidates = AssignPortCandidates;
                wrapper.AssignTargetPortCandidates = AssignPortCandidates;
                wrapper.AdjustPortOrientation = AdjustOrientations;
                wrapper.AdjustMarginsForTargetArrowAtSource = false;
                wrapper.AdjustMarginsForSourceArrowAtTarget = false;
                wrapper.CoreLayout = edgeRouter;

                // invoke the port candidate assignment
                wrapper.ApplyLayout(graph);
            }
        }

        /// <summary>
        ///  The layout algorithm that is wrapped by this stage.
        /// </summary>
        private class Core : AbstractEdgeRouterCore, ILayoutStage, ILayoutAlgorithm
        {
            private readonly IDataProvider edgeLayoutMap;
            private ILayoutAlgorithm baseLayoutAlgorithm;
            private readonly CurveEdgeRouter enclosingInstance;

            public Core(CurveEdgeRouter enclosingInstance, LayoutGraph graph) : base(graph)
            {
                this.enclosingInstance = enclosingInstance;
                this.edgeLayoutMap = graph.GetDataProvider(CurveEdgeRouter.CURVE_EDGE_LAYOUT_DESCRIPTOR_DP_KEY);
            }

            public override void DoLayout()
            {
                EnsureBendsAreEvenlyInBounds();
                IDataProvider selectedEdgesDP = graph.GetDataProvider(enclosingInstance.SelectedEdgesDpKey);
                IDataProvider selectedNodesDP = graph.GetDataProvider(enclosingInstance.SelectedNodesDpKey);

                EdgeList selectedEdges = new EdgeList();
                for (IEdgeCursor cursor = graph.GetEdgeCursor(); cursor.Ok; cursor.Next())
                {
                    Edge edge = cursor.Edge;
                    bool selected = false;
                    if (enclosingInstance.scope == (sbyte)zaldaNia.Layout.Router.Scope.RouteAllEdges)
                    {
                        selected = true;
                    }
                    else if (enclosingInstance.scope == (sbyte)zaldaNia.Layout.Router.Scope.RouteAffectedEdges)
                    {
                        selected = selectedEdgesDP != null && selectedEdgesDP.GetBool(edge);
                    }
                    else if (enclosingInstance.scope == (sbyte)zaldaNia.Layout.Router.Scope.RouteEdgesAtAffectedNodes)
                    {
                        selected = selectedNodesDP != null && (selectedNodesDP.GetBool(edge.Source) || selectedNodesDP.GetBool(edge.Target));
                    }

                    if (selected)
                    {
                        RegisterEdge(edge);
                        selectedEdges.Add(edge);
                    }
                }

                if (enclosingInstance.AssignPortCandidates)
                {
                    ClearPortCandidates();
                    AssignDynamicPortCandidates(selectedEdges);
                }

                // port constraints that were set by the caller
                var sourcePortConstraints = graph.GetDataProvider(PortConstraintKeys.SourcePortConstraintDpKey);
                var targetPortConstraints = graph.GetDataProvider(PortConstraintKeys.TargetPortConstraintDpKey);
                if (sourcePortConstraints != null || targetPortConstraints != null)
                {
                    ApplyPortConstraints(selectedEdges, sourcePortConstraints, targetPortConstraints);
                }

                base.DoLayout();
            }

            protected override double GetMinimumFirstSegmentLength(Edge edge)
            {
                return LookupEdgeLayoutDescriptor(edge).SourceStubLength;
            }

            protected override double GetMinimumLastSegmentLength(Edge edge)
            {
                return LookupEdgeLayoutDescriptor(edge).TargetStubLength;
            }


            protected override double GetMinimumDistance(Edge edge)
            {
                return LookupEdgeLayoutDescriptor(edge).MinimumDistance;
            }

            protected override double GetMinimumSegmentLength(Node node)
            {
                return 0.0d;
            }

            protected override double GetMinimumInitialSegmentLength(Edge edge)
            {
                 return LookupEdgeLayoutDescriptor(edge).InitialSegmentLength;
            }

            protected override bool RouteSelfLoopsTightly(Edge edge)
            {
                return LookupEdgeLayoutDescriptor(edge).SelfLoopRouting;
            }

            protected override bool MustOrientPortCandidatesHorizontally(Edge edge)
            {
                return HasPortConstraints(edge);
            }

            protected override bool MustOrientStubsHorizontally(Edge edge, bool fromSource)
            {
                if (fromSource)
                {
                    return LookupEdgeLayoutDescriptor(edge).IsSegmentHorizontal();
                }
                else
                {
                    return LookupEdgeLayoutDescriptor(edge).IsSegmentHorizontal();
                }

            }

            protected override double GetGridSpacing(Edge edge)
            {
                return LookupEdgeLayoutDescriptor(edge).GridSpacing;
            }

            protected override sbyte GetStubAngle(Edge edge, bool fromSource)
            {
                DefaultCurveEdgeLayoutDescriptor descr = LookupEdgeLayoutDescriptor(edge);
                if (fromSource)
                {
                    return (sbyte)descr.SourceOrientation;
                }
                else
                {
                    return (sbyte)descr.TargetOrientation;
                }
            }

            private DefaultCurveEdgeLayoutDescriptor LookupEdgeLayoutDescriptor(Edge edge)
            {
                if (edgeLayoutMap != null)
                {
                    var edgeLayout = (DefaultCurveEdgeLayoutDescriptor) edgeLayoutMap.Get(edge);
                    if (edgeLayout != null) 
                    {
                        return edgeLayout;
                    }
                }
                return enclosingInstance.DefaultEdgeLayoutDescriptor;
            }

            protected override YPointPath[] GetSectionCandidates(Node node)
            {
                if (!enclosingInstance.AdjustOrientations)
                {
                    return null;
                }
                return base.GetSectionCandidates(node);
            }

            protected override YPointPath[] GetCandidates(Edge edge)
            {
                if (!enclosingInstance.AssignPortCandidates)
                {
                    return null;
                }
                return base.GetCandidates(edge);
            }

            public virtual ILayoutAlgorithm CoreLayout
            {
                get => baseLayoutAlgorithm;
                set => baseLayoutAlgorithm = value;
            }

            public virtual void ApplyLayout(LayoutGraph layoutGraph)
            {
                DoLayout();
            }
        }
    }
}
