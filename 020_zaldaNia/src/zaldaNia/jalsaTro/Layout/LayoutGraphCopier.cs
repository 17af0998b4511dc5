/*
 * Copies a graph into a new layout graph, carrying over node boxes, edge paths and labels, and,
 * through the nested grouping copier, the grouping ids. The methods fill the graph-copy factory
 * interface: CreateGraph makes the target, CreateNode and CreateEdge2 copy each element, and
 * BeforeCopy and AfterCopy bracket the run. Nodes and edges from a graph that is not a LayoutGraph
 * go to a default handler instead. The nested copier keeps the source and target id providers in
 * fields across its before-copy, per-node and after-copy hooks, so within one copy these hooks
 * must run in that order.
 */
using System;
using Math = System.Math;

namespace zaldaNia.jalsaTro.Layout {
    public class LayoutGraphCopier : zaldaNia.jalsaTro.Algorithms.Util.GraphCopier.IGraphCopyFactory {
        
        /// <summary>
        /// Handles nodes and edges whose graph is not a LayoutGraph; being static, one handler
        /// serves every instance.
        /// </summary>
        private static readonly zaldaNia.jalsaTro.Algorithms.Util.GraphCopier.IGraphCopyFactory Default = new zaldaNia.jalsaTro.Algorithms.GraphCopyHandler();
        
        /// <summary>
        /// Copies size, location and labels only when the node's graph is a LayoutGraph; the target
        /// is then cast to LayoutGraph, so it must be one too, or the cast throws.
        /// </summary>
        public virtual zaldaNia.jalsaTro.Algorithms.Node CreateNode(zaldaNia.jalsaTro.Algorithms.Graph targetGraph, zaldaNia.jalsaTro.Algorithms.Node originalNode) {
            zaldaNia.jalsaTro.Algorithms.Graph ograph = originalNode.Graph;
            if (ograph is LayoutGraph) {
                LayoutGraph graph = ((LayoutGraph)(ograph));
                INodeLayout originalDimension = graph.GetLayout(originalNode);
                zaldaNia.jalsaTro.Algorithms.Node newNode = targetGraph.CreateNode();
                LayoutGraph g = ((LayoutGraph)(targetGraph));
                INodeLayout newDimension = g.GetLayout(newNode);
                newDimension.SetSize(originalDimension.Width, originalDimension.Height);
                newDimension.SetLocation(originalDimension.X, originalDimension.Y);
                // Labels reach the new node only when the target is an EmptyLayoutGraph, as
                // CopyNodeLabels checks.
                CopyNodeLabels(graph, originalNode, g, newNode);
                return newNode;
            }
            return Default.CreateNode(targetGraph, originalNode);
        }
        
        /// <summary>
        /// For any target other than an EmptyLayoutGraph nothing is copied. The copy array keeps
        /// the original's length and order, so a node with no labels gets an empty array.
        /// </summary>
        protected virtual void CopyNodeLabels(LayoutGraph originalLayoutGraph, zaldaNia.jalsaTro.Algorithms.Node originalNode, LayoutGraph targetGraph, zaldaNia.jalsaTro.Algorithms.Node newNode) {
            if ((targetGraph is EmptyLayoutGraph)) {
                INodeWithLabels[] nodeLabelLayouts = originalLayoutGraph.GetLabelLayout(originalNode);
                EmptyLayoutGraph layoutGraph = ((EmptyLayoutGraph)(targetGraph));
                INodeWithLabels[] copyLabelLayouts = new INodeWithLabels[nodeLabelLayouts.Length];
                for (int i = 0; i < nodeLabelLayouts.Length; i++) {
                    INodeWithLabels nodeLabelLayout = nodeLabelLayouts[i];
                    copyLabelLayouts[i] = CloneNodeLabel(nodeLabelLayout);
                }
                layoutGraph.SetLabelLayout(newNode, copyLabelLayouts);
            }
        }
        
        /// <summary>
        /// Builds a new LabelModelHolder from the original's label model, user data and oriented
        /// box; override to change what a node-label copy holds.
        /// </summary>
        protected virtual INodeWithLabels CloneNodeLabel(INodeWithLabels nodeLabelLayout) {
            LabelModelHolder result = new LabelModelHolder();
            result.LabelModel = nodeLabelLayout.LabelModel;
            result.UserData = nodeLabelLayout.UserData;
            result.OrientedBox = nodeLabelLayout.OrientedBox;
            return result;
        }
        
        /// <summary>
        /// Copies end points, bends and labels when the edge's graph is a LayoutGraph; the target
        /// is cast to LayoutGraph, and newSource and newTarget must be nodes of it, since the edge
        /// is created there.
        /// </summary>
        public virtual zaldaNia.jalsaTro.Algorithms.Edge CreateEdge2(zaldaNia.jalsaTro.Algorithms.Graph targetGraph, zaldaNia.jalsaTro.Algorithms.Node newSource, zaldaNia.jalsaTro.Algorithms.Node newTarget, zaldaNia.jalsaTro.Algorithms.Edge originalEdge) {
            zaldaNia.jalsaTro.Algorithms.Graph originalGraph = originalEdge.Graph;
            if (originalGraph is LayoutGraph) {
                LayoutGraph graph = ((LayoutGraph)(targetGraph));
                zaldaNia.jalsaTro.Algorithms.Edge newEdge = graph.CreateEdge(newSource, newTarget);
                IEdgeLayout newPath = graph.GetLayout(newEdge);
                LayoutGraph originalLayoutGraph = ((LayoutGraph)(originalGraph));
                IEdgeLayout originalPath = originalLayoutGraph.GetLayout(originalEdge);
                newPath.SourcePoint = originalPath.SourcePoint;
                newPath.TargetPoint = originalPath.TargetPoint;
                // Bends are appended by index from 0 to GetPointCount() - 1, so the copied path
                // runs in the same direction as the original.
                for (int i = 0; i < originalPath.GetPointCount(); i++) {
                    zaldaNia.jalsaTro.Algorithms.Geometry.Point2D point = originalPath.GetPoint(i);
                    newPath.AddPoint(point.X, point.Y);
                }
                CopyEdgeLabels(originalLayoutGraph, originalEdge, graph, newEdge);
                return newEdge;
            }
            return Default.CreateEdge2(targetGraph, newSource, newTarget, originalEdge);
        }
        
        /// <summary>
        /// An EmptyLayoutGraph is the only target type for which CopyNodeLabels and CopyEdgeLabels
        /// copy any labels.
        /// </summary>
        public virtual zaldaNia.jalsaTro.Algorithms.Graph CreateGraph() {
            return new EmptyLayoutGraph();
        }
        
        /// <summary>
        /// Same rule as CopyNodeLabels: only an EmptyLayoutGraph target gets labels, in the
        /// original's order.
        /// </summary>
        protected virtual void CopyEdgeLabels(LayoutGraph originalLayoutGraph, zaldaNia.jalsaTro.Algorithms.Edge originalEdge, LayoutGraph layoutGraph, zaldaNia.jalsaTro.Algorithms.Edge edge) {
            if ((layoutGraph is EmptyLayoutGraph)) {
                ILabelLayout[] edgeLabelLayouts = originalLayoutGraph.GetLabelLayout(originalEdge);
                EmptyLayoutGraph g = ((EmptyLayoutGraph)(layoutGraph));
                ILabelLayout[] copyLabelLayouts = new ILabelLayout[edgeLabelLayouts.Length];
                for (int i = 0; i < edgeLabelLayouts.Length; i++) {
                    ILabelLayout edgeLabelLayout = edgeLabelLayouts[i];
                    copyLabelLayouts[i] = CloneEdgeLabel(edgeLabelLayout);
                }
                g.SetLabelLayout(edge, copyLabelLayouts);
            }
        }
        
        /// <summary>
        /// Unlike a node-label copy, an edge-label copy also takes the placement settings, which
        /// LabelPlacementScorer reads for the preferred spot along the edge.
        /// </summary>
        protected virtual ILabelLayout CloneEdgeLabel(ILabelLayout edgeLabelLayout) {
            PlacementLabel result = new PlacementLabel();
            result.EdgeLabelModel = edgeLabelLayout.LabelModel;
            result.UserData = edgeLabelLayout.UserData;
            result.PlacementSettings = edgeLabelLayout.PlacementSettings;
            result.OrientedBox = edgeLabelLayout.OrientedBox;
            return result;
        }
        
        /// <summary>
        /// A plain copy needs no setup or cleanup; subclasses can override both hooks.
        /// </summary>
        public virtual void BeforeCopy(zaldaNia.jalsaTro.Algorithms.Graph originalGraph, zaldaNia.jalsaTro.Algorithms.Graph newGraph) {
        }
        
        public virtual void AfterCopy(zaldaNia.jalsaTro.Algorithms.Graph originalGraph, zaldaNia.jalsaTro.Algorithms.Graph newGraph, zaldaNia.jalsaTro.Util.DataMap nodeMap, zaldaNia.jalsaTro.Util.DataMap edgeMap) {
        }
        
        public LayoutGraphCopier() {
        }
        
        /// <summary>
        /// Wraps another factory and also copies the grouping providers: group flag, node id and
        /// parent node id. Copied nodes get new ids, by default the copied node itself, and parent
        /// ids are rewritten after the copy to point at those new ids.
        /// </summary>
        public class GroupingGraphCopier : zaldaNia.jalsaTro.Algorithms.Util.GraphCopier.DelegatingGraphCopyFactory {
            
            /// <summary>
            /// Source-graph accessors read in OnBeforeCopy; null when the source lacks the
            /// provider, and reset to null after each copy.
            /// </summary>
            private zaldaNia.jalsaTro.Algorithms.IDataAccessor groupId;
            
            private zaldaNia.jalsaTro.Algorithms.IDataAccessor nodeId;
            
            private zaldaNia.jalsaTro.Algorithms.IDataAccessor parentNodeId;
            
            /// <summary>
            /// Target-graph maps, set only when the source has all three grouping providers, so a
            /// null nodeIdDp means no grouping data is copied.
            /// </summary>
            private zaldaNia.jalsaTro.Algorithms.DoubleDataProvider groupDp;
            
            private zaldaNia.jalsaTro.Algorithms.DoubleDataProvider nodeIdDp;
            
            private zaldaNia.jalsaTro.Algorithms.DoubleDataProvider parentNodeIdDp;
            
            /// <summary>
            /// Wraps a plain LayoutGraphCopier.
            /// </summary>
            public GroupingGraphCopier() : 
                    this(new LayoutGraphCopier()) {
            }
            
            public GroupingGraphCopier(zaldaNia.jalsaTro.Algorithms.Util.GraphCopier.IGraphCopyFactory delegatingFactory) : 
                    base(delegatingFactory) {
            }
            
            protected override void OnBeforeCopy(zaldaNia.jalsaTro.Algorithms.Graph src, zaldaNia.jalsaTro.Algorithms.Graph dst) {
                base.OnBeforeCopy(src, dst);
                groupId = src.GetDataProvider(zaldaNia.jalsaTro.Layout.Grouping.GroupingKeys.GroupDpKey);
                nodeId = src.GetDataProvider(zaldaNia.jalsaTro.Layout.Grouping.GroupingKeys.NodeIdDpKey);
                parentNodeId = src.GetDataProvider(zaldaNia.jalsaTro.Layout.Grouping.GroupingKeys.ParentNodeIdDpKey);
                // Grouping is copied only when all three source providers exist; target providers
                // already present are reused, and missing ones are made as node maps.
                if ((((groupId != null) && (nodeId != null)) && (parentNodeId != null))) {
                    groupDp = ((zaldaNia.jalsaTro.Algorithms.DoubleDataProvider)(dst.GetDataProvider(zaldaNia.jalsaTro.Layout.Grouping.GroupingKeys.GroupDpKey)));
                    nodeIdDp = ((zaldaNia.jalsaTro.Algorithms.DoubleDataProvider)(dst.GetDataProvider(zaldaNia.jalsaTro.Layout.Grouping.GroupingKeys.NodeIdDpKey)));
                    parentNodeIdDp = ((zaldaNia.jalsaTro.Algorithms.DoubleDataProvider)(dst.GetDataProvider(zaldaNia.jalsaTro.Layout.Grouping.GroupingKeys.ParentNodeIdDpKey)));
                    if ((groupDp == null)) {
                        dst.AddDataProvider(zaldaNia.jalsaTro.Layout.Grouping.GroupingKeys.GroupDpKey, groupDp = dst.CreateNodeMap());
                    }
                    if ((nodeIdDp == null)) {
                        dst.AddDataProvider(zaldaNia.jalsaTro.Layout.Grouping.GroupingKeys.NodeIdDpKey, nodeIdDp = dst.CreateNodeMap());
                    }
                    if ((parentNodeIdDp == null)) {
                        dst.AddDataProvider(zaldaNia.jalsaTro.Layout.Grouping.GroupingKeys.ParentNodeIdDpKey, parentNodeIdDp = dst.CreateNodeMap());
                    }
                }
            }
            
            protected override void OnAfterCopy(zaldaNia.jalsaTro.Algorithms.Graph src, zaldaNia.jalsaTro.Algorithms.Graph dst, zaldaNia.jalsaTro.Util.DataMap nodeMap, zaldaNia.jalsaTro.Util.DataMap edgeMap) {
                base.OnAfterCopy(src, dst, nodeMap, edgeMap);
                // Parent ids are rewritten only after every node is copied, because a parent's new
                // id may not exist yet when its child is copied. Example: source P has id 7 and
                // child C has parent id 7; the lookup gives 7 to P, nodeMap gives P to P', and C'
                // gets P''s new id, by default P' itself.
                if ((nodeIdDp != null)) {
                    HashMapping nodeIdToCopyMap = new HashMapping();
                    for (zaldaNia.jalsaTro.Algorithms.INodeCursor srcodes = src.GetNodes(); srcodes.Ok; srcodes.Next()) {
                        zaldaNia.jalsaTro.Algorithms.Node srcNode = srcodes.Node;
                        nodeIdToCopyMap.Put(nodeId.Get(srcNode), srcNode);
                    }
                    for (zaldaNia.jalsaTro.Algorithms.INodeCursor srcodes = src.GetNodes(); srcodes.Ok; srcodes.Next()) {
                        zaldaNia.jalsaTro.Algorithms.Node srcNode = srcodes.Node;
                        zaldaNia.jalsaTro.Algorithms.Node copyNode = ((zaldaNia.jalsaTro.Algorithms.Node)(nodeMap.Get(srcNode)));
                        zaldaNia.jalsaTro.Algorithms.Node srcParent = ((zaldaNia.jalsaTro.Algorithms.Node)(nodeIdToCopyMap.Get(parentNodeId.Get(srcNode))));
                        zaldaNia.jalsaTro.Algorithms.Node copyParent = ((zaldaNia.jalsaTro.Algorithms.Node)(nodeMap.Get(srcParent)));
                        // When a parent id matches no source node, or that parent was not copied,
                        // no parent id is written for the copy.
                        if (((copyNode != null) && (copyParent != null))) {
                            parentNodeIdDp.Set(copyNode, nodeIdDp.Get(copyParent));
                        }
                    }
                }
                // Clearing all six fields ends this copy's state, so a later copy from a source
                // without grouping cannot reuse these providers.
                this.groupDp = this.nodeIdDp = this.parentNodeIdDp = null;
                this.groupId = this.nodeId = this.parentNodeId = null;
            }
            
            /// <summary>
            /// Writes each copy's new id and group flag; OnAfterCopy later reads these ids to fill
            /// parent ids. groupDp is set whenever nodeIdDp is, so it is not null here.
            /// </summary>
            protected override void OnNodeCopied(zaldaNia.jalsaTro.Algorithms.Node src, zaldaNia.jalsaTro.Algorithms.Node dst) {
                base.OnNodeCopied(src, dst);
                if (((nodeId != null) && (nodeIdDp != null))) {
                    object id = nodeId.Get(src);
                    nodeIdDp.Set(dst, MapNodeId(id, dst));
                    groupDp.SetBool(dst, groupId.GetBool(src));
                }
            }
            
            /// <summary>
            /// Gives the id a copied node gets: by default the node itself, with srcId ignored.
            /// Override to keep or translate the source id.
            /// </summary>
            protected virtual object MapNodeId(object srcId, zaldaNia.jalsaTro.Algorithms.Node dst) {
                return dst;
            }
        }
    }
}
