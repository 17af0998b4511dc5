/*
 * Lays out a graph with nested groups one group level at a time, using the base hierarchic layout
 * as the core. DoLayout checks the data providers and creates per-run maps and info objects, then
 * calls LayoutGroupLevel on the hierarchy root. LayoutGroupLevel lays out each group's contents
 * before the level that holds the group, swaps border-crossing edges for temporary edges and dummy
 * nodes, and stores the resulting bends as relative steps. MoveChildren and AssembleEdgePaths then
 * turn those steps into final positions. LayeringStage wraps the configured layerer, sequencer and
 * drawer so dummies can be pinned to the outer layers.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using YPoint = zaldaNia.jalsaTro.Util.Geom.jtgcdqf.Double;
using YSize = zaldaNia.jalsaTro.Algorithms.Geometry.Size2D;
using YRectD = zaldaNia.jalsaTro.Util.Geom.caclehkanbe;
using YList = zaldaNia.jalsaTro.Util.IList;
using YSet = zaldaNia.jalsaTro.Util.ISet;
using YMap = zaldaNia.jalsaTro.Util.INodeMap;

namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
    /// <summary>
    /// All per-run state lives in the fields below. DoLayout creates it at the start and clears it
    /// in its finally block, so LayoutGroupLevel, MoveChildren, AssembleEdgePaths, SplitEdgeLabels
    /// and the overridden ejqlojhqpeadepot depend on being called inside a DoLayout call on the
    /// same instance.
    /// </summary>
    public class HierarchicLayouter : HierarchicBaseLayouter
    {
        #region Fields

        /// <summary>
        /// Built from the graph at the start of DoLayout and disposed at its end. LayoutGroupLevel
        /// asks it for the children and parent of a node, for the node at a given level that
        /// contains a node (rddgkpekmktpjlgba), and for the edges crossing a group's border.
        /// </summary>
        private zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy groupHierarchy;
        /// <summary>
        /// Installed in base as Layerer, LayerSequencer and Drawer at all times, except in the
        /// early branch of DoLayout and while CreateSequencerMemento swaps in a
        /// MementoLayeringStage. It keeps the user's three objects in its own fields.
        /// </summary>
        private LayeringStage layeringStage;

        /// <summary>
        /// Created once per DoLayout. LayoutGroupLevel passes every node outside the current level
        /// to its ihpc and calls its dhddtjghd just before returning, so each core layout run sees
        /// only one level plus that level's temporary dummies.
        /// </summary>
        private rraifosapk nodeHider;
        private LayoutGraph graph;
        /// <summary>
        /// Holds two kinds of values. For each original edge it holds an EdgeLayoutInfo. For each
        /// temporary proxy or dummy edge made by LayoutGroupLevel it holds the original Edge that
        /// the temporary edge stands for. A lookup must know which kind of edge it is reading.
        /// </summary>
        private IEdgeMap edgeInfoMap;
        /// <summary>
        /// Holds one NodeLayoutInfo per original node. After a group's level has been laid out,
        /// Bounds holds the group's content bounds and Labels holds the edge labels of that level.
        /// MoveChildren and ejqlojhqpeadepot read these.
        /// </summary>
        private INodeMap nodeInfoMap;
        private INodeMap auxiliaryNodeMap;
        /// <summary>
        /// Internal so that LayeringStage can read it. habromfcsrhipkajg.dgsadnaeqnksasgmpgq fills
        /// it with an int component index for each node. This happens only when the layerer is not
        /// an fqafhfgnaes.
        /// </summary>
        internal INodeMap componentMap;
        /// <summary>
        /// Port constraint maps for the temporary edges. They exist only during DoLayout, are
        /// wrapped together with the source and target port constraint keys, and are given back to
        /// the graph in the finally block.
        /// </summary>
        private IEdgeMap sourcePortMap;
        private IEdgeMap targetPortMap;
        /// <summary>
        /// Group id maps for the temporary edges. They are created only when both group id
        /// providers are bound and stay null otherwise. While they are null, SetPair and CopyValue
        /// write nothing.
        /// </summary>
        private IEdgeMap sourceGroupMap;
        private IEdgeMap targetGroupMap;
        /// <summary>
        /// Taken from the port wrappers. LayoutGroupLevel reads the original edges' port
        /// constraints through these readers and copies them onto the temporary edges.
        /// </summary>
        private IDataMapReader sourcePortReader;
        private IDataMapReader targetPortReader;
        /// <summary>
        /// These readers are the providers bound under the group id keys, used directly. DoLayout
        /// makes sure that either both are set or neither is.
        /// </summary>
        private IDataMapReader sourceGroupReader;
        private IDataMapReader targetGroupReader;
        /// <summary>
        /// Every original node is given HierarchicBaseLayouter.r. Each dummy node made by
        /// LayoutGroupLevel is given HierarchicBaseLayouter.t. The map is bound under
        /// HierarchicBaseLayouter.q for the length of DoLayout.
        /// </summary>
        private INodeMap nodeTypeMap;
        /// <summary>
        /// nodeIdMap and edgeIdMap receive composite ids for temporary nodes and edges. They exist
        /// only when node and edge ids are in use. nodeIds and edgeIds are either the bound
        /// providers or maps that DoLayout generates.
        /// </summary>
        private INodeMap nodeIdMap;
        private IEdgeMap edgeIdMap;
        private IDataMapReader nodeIds;
        private IDataMapReader edgeIds;
        /// <summary>
        /// Exists only when an edge label provider is bound. It holds the label arrays given to
        /// temporary edges.
        /// </summary>
        private IEdgeMap edgeLabelMap;
        private zaldaNia.jalsaTro.Layout.Grouping.IGroupBoundsCalculator groupBoundsCalculator;

        /// <summary>
        /// Normally a MementoProxy, which runs the base layout. CreateSequencerMemento swaps in a
        /// MementoLayeringStage for its dry run. LayoutGroupLevel calls ApplyLayout on it once per
        /// level.
        /// </summary>
        private ILayouter coreLayouter;
        private bool strongPortsScaling = true;
        /// <summary>
        /// Set to true by the constructor. When true, DoLayout may record a sequencing memento
        /// first, and it needs node and edge ids, which it generates if none are bound.
        /// </summary>
        private bool globalSequencing;

        /// <summary>
        /// Strong constraints for the ends of temporary edges at group borders and dummies. Ends
        /// that enter a group or leave a top dummy get NorthConstraint. Ends that leave a group or
        /// reach a bottom dummy get SouthConstraint.
        /// </summary>
        private static readonly PortConstraint NorthConstraint = PortConstraint.Create(PortSide.North, true);
        private static readonly PortConstraint SouthConstraint = PortConstraint.Create(PortSide.South, true);

        /// <summary>
        /// Kind tags that pfood.Create combines with ids. The results are ids for temporary edges
        /// and dummy nodes, and per-level group id pairs. The tag values must stay distinct from
        /// one another, or ids of different kinds could collide.
        /// </summary>
        internal static readonly string InEdgeKey = "InEdge",
              OutEdgeKey = "OutEdge",
              TargetInEdgeKey = "TargetInEdge",
              SourceOutEdgeKey = "SourceOutEdge",
              UpperGroupNodeKey = "UpperGroupNode",
              LowerGroupNodeKey = "LowerGroupNode",
              LowerDummyNodeKey = "LowerDummyNode",
              UpperDummyNodeKey = "UpperDUmmyNode";

        #endregion
        #region Constructors
        /// <summary>
        /// Moves base's initial layerer, sequencer and drawer into layeringStage and then installs
        /// the stage in their place, so every base call goes through the stage. coreLayouter is a
        /// MementoProxy that runs base.DoLayout.
        /// </summary>
        public HierarchicLayouter()
        {
            coreLayouter = new MementoProxy(this);
            loqrqqahfkitdn = false;
            globalSequencing = true;
            layeringStage = new LayeringStage(this);
            groupBoundsCalculator = new zaldaNia.jalsaTro.Layout.Grouping.oiaphjfalpsspnriicqmtinbkdgmgstc();
            layeringStage.layerer = base.Layerer;
            layeringStage.sequencer = base.LayerSequencer;
            layeringStage.drawer = base.Drawer;
            base.Layerer = layeringStage;
            base.LayerSequencer = layeringStage;
            base.Drawer = layeringStage;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Null outside of DoLayout, because the hierarchy is created and disposed there.
        /// </summary>
        protected virtual zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy Grouping
        {
            get
            {
                return groupHierarchy;
            }
        }
        #endregion

        /// <summary>
        /// Accepts every graph. The check against the base layouter happens in
        /// MementoProxy.AcceptsGraph for each level.
        /// </summary>
        public override bool CanLayoutCore(LayoutGraph graph)
        {
            return true;
        }

        /// <summary>
        /// Sets up the per-run maps, wrappers and ids, optionally records a sequencing memento, and
        /// lays out the root level, which recurses into groups. It then moves nested contents and
        /// rebuilds edge paths. The finally block gives back every map and unbinds every key it
        /// bound, even if the layout throws.
        /// </summary>
        public override void DoLayout(LayoutGraph g)
        {
            // When hairqmemepfsefcopssfft() is false and GroupHierarchy.tncfep(g) holds, the
            // level-by-level handling is skipped. The user's layerer, sequencer and drawer are put
            // straight into base for one plain base layout, and the finally block puts
            // layeringStage back even on failure.
            if (!hairqmemepfsefcopssfft() && zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy.tncfep(g))
            {
                try
                {
                    base.LayerSequencer = layeringStage.sequencer;
                    base.Layerer = layeringStage.layerer;
                    base.Drawer = layeringStage.drawer;
                    base.DoLayout(g);
                }
                finally
                {
                    base.Layerer = layeringStage;
                    base.Drawer = layeringStage;
                    base.LayerSequencer = layeringStage;
                }
                return;
            }

            // The group id providers must come as a pair. If exactly one is bound, the exception
            // names the missing key. For example, if only SourceGroupIdDpKey is bound, the message
            // names TargetGroupIdDpKey.
            if ((g.jhnrddgjtljrbas(PortConstraintKeys.SourceGroupIdDpKey) == null) != (g.jhnrddgjtljrbas(PortConstraintKeys.TargetGroupIdDpKey) == null))
            {
                throw new InvalidOperationException("No DataProvider " + (g.jhnrddgjtljrbas(PortConstraintKeys.SourceGroupIdDpKey) == null ? PortConstraintKeys.SourceGroupIdDpKey : PortConstraintKeys.TargetGroupIdDpKey) + " bound to graph!");
            }
            // The same pairing is required for node and edge ids, but only when ids will be used.
            // Having both missing is allowed here because ids can be generated further down.
            if ((hairqmemepfsefcopssfft() || GlobalSequencingActive) && (g.jhnrddgjtljrbas(LayoutDataKeys.NodeIdDpKey) == null) != (g.jhnrddgjtljrbas(LayoutDataKeys.EdgeIdDpKey) == null))
            {
                throw new InvalidOperationException("No DataProvider " + (g.jhnrddgjtljrbas(LayoutDataKeys.NodeIdDpKey) == null ? LayoutDataKeys.NodeIdDpKey : LayoutDataKeys.EdgeIdDpKey) + " bound to graph!");
            }

            // Each map obtained from g here is passed back to g in the finally block. The fields
            // are then set to null.
            groupHierarchy = new zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy(g);
            edgeInfoMap = g.oimdrdfneblet();
            nodeInfoMap = g.offdnherdbpbh();
            auxiliaryNodeMap = g.offdnherdbpbh();
            componentMap = g.offdnherdbpbh();
            nodeTypeMap = g.offdnherdbpbh();
            graph = g;

            nodeHider = new rraifosapk(g);

            // Every node starts with type r. Binding the map under q makes it visible to the base
            // layout. Dummies added later are marked t in the same map.
            INodeCursor nc = graph.khrgpfroknjss();
            while (nc.IsValid)
            {
                nodeTypeMap.Set(nc.Node, HierarchicBaseLayouter.r);
                nc.Next();
            }
            g.dfkdnmlkqegqlma(HierarchicBaseLayouter.q, nodeTypeMap);

            aipiocntsklnntjdpslbgabfr labelWrapper;
            // Without a label provider, edgeLabelMap is never created. That is safe to rely on:
            // SplitEdgeLabels then leaves every label array at the empty default, and
            // LayoutGroupLevel writes to edgeLabelMap only for non-empty arrays.
            IDataMapReader dpEdgeLabels = g.jhnrddgjtljrbas(gfjatlolnkrgrik.EdgeLabelLayoutDpKey);
            if (dpEdgeLabels == null)
            {
                labelWrapper = null;
            }
            else
            {
                edgeLabelMap = g.oimdrdfneblet();
                labelWrapper = new aipiocntsklnntjdpslbgabfr((IDataMapReader)edgeLabelMap, g, gfjatlolnkrgrik.EdgeLabelLayoutDpKey);
            }

            // The port wrappers are created on every run, whether or not port providers are bound.
            // Each is released with imgpjd in the finally block before its map is given back.
            sourcePortMap = g.oimdrdfneblet();
            aipiocntsklnntjdpslbgabfr sourcePortWrapper = new aipiocntsklnntjdpslbgabfr((IDataMapReader)sourcePortMap, g, PortConstraintKeys.SourcePortConstraintDpKey);
            sourcePortReader = sourcePortWrapper.WrappedProvider;
            targetPortMap = g.oimdrdfneblet();
            aipiocntsklnntjdpslbgabfr targetPortWrapper = new aipiocntsklnntjdpslbgabfr((IDataMapReader)targetPortMap, g, PortConstraintKeys.TargetPortConstraintDpKey);
            targetPortReader = targetPortWrapper.WrappedProvider;

            aipiocntsklnntjdpslbgabfr sourceGroupWrapper;
            aipiocntsklnntjdpslbgabfr targetGroupWrapper;
            // If the source group provider is present, the target provider must be too, and the
            // reverse. When both are absent, both wrappers stay null and so do the group maps.
            sourceGroupReader = g.jhnrddgjtljrbas(PortConstraintKeys.SourceGroupIdDpKey);
            if (sourceGroupReader == null)
            {
                if (g.jhnrddgjtljrbas(PortConstraintKeys.TargetGroupIdDpKey) != null)
                {
                    throw new InvalidOperationException("No DataProvider " + PortConstraintKeys.SourceGroupIdDpKey + " bound to graph!");
                }
                targetGroupWrapper = null;
                sourceGroupWrapper = null;
            }
            else
            {
                sourceGroupMap = g.oimdrdfneblet();
                sourceGroupWrapper = new aipiocntsklnntjdpslbgabfr((IDataMapReader)sourceGroupMap, g, PortConstraintKeys.SourceGroupIdDpKey);
                targetGroupReader = g.jhnrddgjtljrbas(PortConstraintKeys.TargetGroupIdDpKey);
                if (targetGroupReader == null)
                {
                    throw new InvalidOperationException("No DataProvider " + PortConstraintKeys.TargetGroupIdDpKey + " bound to graph!");
                }
                targetGroupMap = g.oimdrdfneblet();
                targetGroupWrapper = new aipiocntsklnntjdpslbgabfr((IDataMapReader)targetGroupMap, g, PortConstraintKeys.TargetGroupIdDpKey);
            }

            nodeIds = g.jhnrddgjtljrbas(LayoutDataKeys.NodeIdDpKey);
            edgeIds = g.jhnrddgjtljrbas(LayoutDataKeys.EdgeIdDpKey);

            bool idsCreated = false;
            // With no id providers and global sequencing on, ids are generated: every node and
            // every edge is its own id. The maps are bound under the id keys, and idsCreated makes
            // the finally block unbind them again.
            if (nodeIds == null && edgeIds == null && GlobalSequencingActive)
            {
                INodeMap createdNodeIds = g.offdnherdbpbh();
                INodeCursor nodeCursor = g.khrgpfroknjss();
                while (nodeCursor.IsValid)
                {
                    createdNodeIds.Set(nodeCursor.Node, nodeCursor.Node);
                    nodeCursor.Next();
                }
                nodeIds = createdNodeIds;

                IEdgeMap createdEdgeIds = g.oimdrdfneblet();
                IEdgeCursor ec = g.qetabofqmmnpr();
                while (ec.IsValid)
                {
                    createdEdgeIds.Set(ec.Edge, ec.Edge);
                    ec.Next();
                }
                edgeIds = createdEdgeIds;

                g.dfkdnmlkqegqlma(LayoutDataKeys.NodeIdDpKey, nodeIds);
                g.dfkdnmlkqegqlma(LayoutDataKeys.EdgeIdDpKey, edgeIds);
                idsCreated = true;
            }

            aipiocntsklnntjdpslbgabfr nodeIdWrapper = null;
            // The id maps for temporary elements are made only when ids exist and are needed. Node
            // and edge ids must come together. Edge ids without node ids, or node ids without edge
            // ids, throw.
            if (nodeIds != null && (idsCreated || hairqmemepfsefcopssfft() || GlobalSequencingActive))
            {
                nodeIdMap = g.offdnherdbpbh();
                nodeIdWrapper = new aipiocntsklnntjdpslbgabfr((IDataMapReader)nodeIdMap, g, LayoutDataKeys.NodeIdDpKey);
            }

            aipiocntsklnntjdpslbgabfr edgeIdWrapper = null;
            if (edgeIds != null && (idsCreated || hairqmemepfsefcopssfft() || GlobalSequencingActive))
            {
                if (nodeIdWrapper == null)
                {
                    throw new InvalidOperationException("No DataProvider " + LayoutDataKeys.NodeIdDpKey + " bound to graph!");
                }
                edgeIdMap = g.oimdrdfneblet();
                edgeIdWrapper = new aipiocntsklnntjdpslbgabfr((IDataMapReader)edgeIdMap, g, LayoutDataKeys.EdgeIdDpKey);
            }
            else if (nodeIdWrapper != null)
            {
                throw new InvalidOperationException("No DataProvider " + LayoutDataKeys.EdgeIdDpKey + " bound to graph!");
            }

            // Visiting each node's out-edges reaches every edge exactly once, because each edge is
            // an out-edge of exactly one source node. Each edge gets a fresh info object with its
            // labels split by placement, which needs groupHierarchy to exist already.
            INodeCursor infoCursor = g.khrgpfroknjss();
            while (infoCursor.IsValid)
            {
                Node node = infoCursor.Node;
                nodeInfoMap.Set(node, new NodeLayoutInfo());
                Edge edge = node.namgsalcjlat;
                while (edge != null)
                {
                    EdgeLayoutInfo edgeInfo = new EdgeLayoutInfo();
                    SplitEdgeLabels(edge, edgeInfo);
                    edgeInfoMap.Set(edge, edgeInfo);
                    edge = edge.NextOutEdge;
                }
                infoCursor.Next();
            }

            try
            {
                IIncrementalPhase mementoSupport = null;
                bool finishIncremental;
                bool createMemento;
                object oldMemento;
                bool layeringAvailable;
                bool sequencingAvailable;
                // Without global sequencing, no memento work is done. With it, finishIncremental
                // is set when hairqmemepfsefcopssfft() is false. A new memento is recorded only
                // when MementoSupport reports the sequencing phase as not available.
                if (!globalSequencing)
                {
                    finishIncremental = false;
                    createMemento = false;
                    oldMemento = null;
                    sequencingAvailable = false;
                    layeringAvailable = false;
                }
                else
                {
                    finishIncremental = !hairqmemepfsefcopssfft();
                    mementoSupport = MementoSupport;
                    oldMemento = mementoSupport.Memento;
                    layeringAvailable = mementoSupport.sbtpflbncrpdic(LayoutPhase.Layering);
                    sequencingAvailable = mementoSupport.sbtpflbncrpdic(LayoutPhase.Sequencing);
                    createMemento = !sequencingAvailable;
                }

                // A fresh memento is installed and both phases are marked unavailable while
                // CreateSequencerMemento does its dry run. The recorded layer map is stored under
                // the sequencer key of the new memento.
                if (createMemento)
                {
                    object newMemento = mementoSupport.mrctrinpsiiji();
                    mementoSupport.Memento = newMemento;
                    mementoSupport.gitqrkgredqrmf(LayoutPhase.Layering, false);
                    mementoSupport.gitqrkgredqrmf(LayoutPhase.Sequencing, false);

                    YMap sequencerLayers = CreateSequencerMemento();
                    hf.abl seqMemento = new hf.abl();
                    seqMemento.a = sequencerLayers;
                    ((YMap)newMemento).Put("y.layout.hierarchic.MementoSequencer.SequencerMemento", seqMemento);

                    // The new results are carried into an existing memento. Missing entries are
                    // copied over, and existing ones are merged with smmhpc. For the layer entry,
                    // field a keeps the larger of the old and new values.
                    if (oldMemento != null)
                    {
                        if (!sequencingAvailable)
                        {
                            YMap oldMap = (YMap)oldMemento;
                            hf.abl oldSeqMemento = (hf.abl)oldMap.Get("y.layout.hierarchic.MementoSequencer.SequencerMemento");
                            if (oldSeqMemento == null)
                            {
                                ((YMap)oldMemento).Put("y.layout.hierarchic.MementoSequencer.SequencerMemento", seqMemento);
                            }
                            else
                            {
                                oldSeqMemento.a.smmhpc(seqMemento.a);
                            }
                        }
                        if (!layeringAvailable)
                        {
                            YMap oldMap = (YMap)oldMemento;
                            u.abj oldLayerMemento = (u.abj)oldMap.Get("y.layout.hierarchic.MementoLayerer.LayerMemento");
                            u.abj newLayerMemento = (u.abj)((YMap)newMemento).Get("y.layout.hierarchic.MementoLayerer.LayerMemento");
                            if (oldLayerMemento == null)
                            {
                                ((YMap)oldMemento).Put("y.layout.hierarchic.MementoLayerer.LayerMemento", newLayerMemento);
                            }
                            else
                            {
                                oldLayerMemento.a = Math.Max(oldLayerMemento.a, newLayerMemento.a);
                                oldLayerMemento.b.smmhpc(newLayerMemento.b);
                            }
                        }
                    }
                    // Both phases are marked available so that the real layout pass below uses the
                    // data just recorded. The block after LayoutGroupLevel restores the old flags
                    // and the previous memento.
                    mementoSupport.gitqrkgredqrmf(LayoutPhase.Layering, true);
                    mementoSupport.gitqrkgredqrmf(LayoutPhase.Sequencing, true);
                }

                // The real pass over the hierarchy. buildGraphsOnly is false, so every group is
                // laid out before the level that contains it.
                LayoutGroupLevel(groupHierarchy.Root, groupHierarchy.GetChildren(groupHierarchy.Root), false);

                if (createMemento)
                {
                    mementoSupport.gitqrkgredqrmf(LayoutPhase.Layering, layeringAvailable);
                    mementoSupport.gitqrkgredqrmf(LayoutPhase.Sequencing, sequencingAvailable);
                    mementoSupport.Memento = oldMemento;
                }
                if (finishIncremental)
                {
                    jofionllaidieapotcpca();
                }

                // MoveChildren must come after the whole recursion, because a group's Bounds is
                // known only once its level has been laid out. AssembleEdgePaths comes last
                // because it reads the final node positions.
                MoveChildren(groupHierarchy.Root, 0d, 0d);
                AssembleEdgePaths();
            }
            finally
            {
                // Each wrapper is released with imgpjd before its map goes back to the graph. The
                // order matches how they were built, in reverse of their dependency.
                if (nodeIdWrapper != null)
                {
                    nodeIdWrapper.imgpjd();
                    g.ffdasmrfprlscf(nodeIdMap);
                    nodeIdMap = null;
                }

                if (edgeIdWrapper != null)
                {
                    edgeIdWrapper.imgpjd();
                    g.melbhjfaikshsg(edgeIdMap);
                    edgeIdMap = null;
                }

                g.melbhjfaikshsg(edgeInfoMap);
                g.ffdasmrfprlscf(nodeInfoMap);
                g.ffdasmrfprlscf(auxiliaryNodeMap);
                g.ffdasmrfprlscf(componentMap);

                // Generated id maps were bound under the id keys, so those keys are unbound here.
                // The graph is then left without id providers, as it was before.
                if (idsCreated)
                {
                    g.jnmkinoqrjhkagoqtf(LayoutDataKeys.NodeIdDpKey);
                    g.jnmkinoqrjhkagoqtf(LayoutDataKeys.EdgeIdDpKey);
                    g.ffdasmrfprlscf(nodeIdMap);
                    g.melbhjfaikshsg(edgeIdMap);
                }

                // The type map key is unbound before the map itself is given back.
                g.jnmkinoqrjhkagoqtf(HierarchicBaseLayouter.q);
                g.ffdasmrfprlscf(nodeTypeMap);
                nodeTypeMap = null;

                if (labelWrapper != null)
                {
                    labelWrapper.imgpjd();
                    g.melbhjfaikshsg(edgeLabelMap);
                    edgeLabelMap = null;
                }

                sourcePortWrapper.imgpjd();
                graph.melbhjfaikshsg(sourcePortMap);
                sourcePortMap = null;
                targetPortWrapper.imgpjd();
                graph.melbhjfaikshsg(targetPortMap);
                targetPortMap = null;

                if (sourceGroupWrapper != null)
                {
                    sourceGroupWrapper.imgpjd();
                    graph.melbhjfaikshsg(sourceGroupMap);
                    sourceGroupMap = null;
                }

                if (targetGroupWrapper != null)
                {
                    targetGroupWrapper.imgpjd();
                    graph.melbhjfaikshsg(targetGroupMap);
                    targetGroupMap = null;
                }

                sourceGroupReader = null;
                targetGroupReader = null;
                sourcePortReader = null;
                targetPortReader = null;
                auxiliaryNodeMap = null;
                componentMap = null;
                nodeHider = null;
                graph = null;
                edgeInfoMap = null;
                nodeInfoMap = null;

                // groupHierarchy can be null if the constructor call at the start threw before the
                // try block was reached.
                if (groupHierarchy != null)
                    groupHierarchy.Dispose();

                groupHierarchy = null;
            }
        }

        #region Helpers
        /// <summary>
        /// Sorts an edge's labels into source, target and center groups by their
        /// PreferredPlacement. The groups are stored in A_1 and later given to the temporary edges
        /// that carry each end. Edges for which groupHierarchy.kflqmdmnltlj(A_0) holds, and all
        /// edges when no label provider is bound, keep the empty defaults.
        /// </summary>
        private void SplitEdgeLabels(Edge A_0, EdgeLayoutInfo A_1)
        {
            if (!groupHierarchy.kflqmdmnltlj(A_0))
            {
                IDataMapReader dpEdgeLabels = graph.jhnrddgjtljrbas(gfjatlolnkrgrik.EdgeLabelLayoutDpKey);
                if (dpEdgeLabels != null)
                {
                    amiaogsleqjmoop[] edgeLabels = (amiaogsleqjmoop[])dpEdgeLabels.Get(A_0);
                    if (edgeLabels != null)
                    {
                        YList labelAtSource = new NodeList(4);
                        YList labelAtTarget = new NodeList(4);
                        YList labelAtCenter = new NodeList(4);
                        // AtSource takes priority: a label with both AtSource and AtTarget set
                        // goes to the source list. A label with neither flag goes to the center
                        // list. Example placements: AtSource gives source, AtTarget gives target,
                        // and 0 gives center.
                        for (int i = 0; i < edgeLabels.Length; ++i)
                        {
                            amiaogsleqjmoop edgeLabel = edgeLabels[i];
                            if ((edgeLabel.PreferredPlacement & EdgeLabelPlacement.AtSource) != 0)
                            {
                                labelAtSource.Add(edgeLabel);
                            }
                            else if ((edgeLabel.PreferredPlacement & EdgeLabelPlacement.AtTarget) == 0)
                            {
                                labelAtCenter.Add(edgeLabel);
                            }
                            else
                            {
                                labelAtTarget.Add(edgeLabel);
                            }
                        }
                        // Only non-empty lists replace the shared empty default. The three arrays
                        // are therefore never null after this, although they may be empty.
                        if (labelAtSource.Count > 0)
                        {
                            A_1.SourceLabels = (amiaogsleqjmoop[])((zaldaNia.jalsaTro.Util.ICollection)labelAtSource).ToArray(new amiaogsleqjmoop[labelAtSource.Count]);
                        }
                        if (labelAtTarget.Count > 0)
                        {
                            A_1.TargetLabels = (amiaogsleqjmoop[])((zaldaNia.jalsaTro.Util.ICollection)labelAtTarget).ToArray(new amiaogsleqjmoop[labelAtTarget.Count]);
                        }
                        if (labelAtCenter.Count > 0)
                        {
                            A_1.CenterLabels = (amiaogsleqjmoop[])((zaldaNia.jalsaTro.Util.ICollection)labelAtCenter).ToArray(new amiaogsleqjmoop[labelAtCenter.Count]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Joins two label arrays into a new array, keeping their order. If either input is null or
        /// empty, the other input is returned as it is, without copying. It may itself be null.
        /// Example: arrays of length 2 and 3 give a new array of 5, with A_0's labels first.
        /// </summary>
        private amiaogsleqjmoop[] MergeLabels(amiaogsleqjmoop[] A_0, amiaogsleqjmoop[] A_1)
        {
            if (A_0 == null)
            {
                return A_1;
            }
            else if (A_0.Length == 0)
            {
                return A_1;
            }
            else if (A_1 == null)
            {
                return A_0;
            }
            else if (A_1.Length == 0)
            {
                return A_0;
            }
            amiaogsleqjmoop[] merged = new amiaogsleqjmoop[A_0.Length + A_1.Length];
            Array.Copy(A_0, 0, merged, 0, A_0.Length);
            Array.Copy(A_1, 0, merged, A_0.Length, A_1.Length);
            return merged;
        }

        /// <summary>
        /// Moves the children of A_0 by (A_1, A_2), recursing into groups. It also shifts the bends
        /// of the children's out-edges that end at a child of A_0, and the labels collected for
        /// A_0. It is first called with the root and zero offsets.
        /// </summary>
        private void MoveChildren(Node A_0, double A_1, double A_2)
        {
            CellCursor inc = groupHierarchy.GetChildren(A_0).FirstCell;
            while (inc != null)
            {
                Node n = (Node)inc.Info;
                graph.cdgkht(n, A_1, A_2);
                NodeLayoutInfo tI = (NodeLayoutInfo)nodeInfoMap.Get(n);
                // A child group's contents were laid out in their own level, inside the rectangle
                // stored in Bounds. They are moved by the group's current position minus that
                // rectangle's origin. Example: Bounds at (0, 0) and the group now at (200, 100)
                // shift the contents by (200, 100). Without Bounds, the parent's offset is passed
                // on.
                if (groupHierarchy.IsGroupNode(n))
                {
                    INodeLayout rect = graph.kmdcffqhjgkpg(n);
                    if (tI.Bounds != null)
                    {
                        double relativeX = rect.X - tI.Bounds.X;
                        double relativeY = rect.Y - tI.Bounds.Y;
                        MoveChildren(n, relativeX, relativeY);
                    }
                    else
                    {
                        MoveChildren(n, A_1, A_2);
                    }
                }
                // Only edges whose target's parent is A_0 are shifted here. Their bends came from
                // this level's layout, so they move together with the level.
                Edge e = n.namgsalcjlat;
                while (e != null)
                {
                    if (groupHierarchy.GetParent(e.Target) == A_0)
                    {
                        IEdgeLayout bl = graph.sahfrgpdbngso(e);
                        int i = bl.PointCount() - 1;
                        while (i >= 0)
                        {
                            Point2D bend = bl.GetPoint(i);
                            bl.SetPoint(i, bend.a + A_1, bend.b + A_2);
                            --i;
                        }
                    }
                    e = e.NextOutEdge;
                }
                inc = inc.qnng();
            }
            // Labels gathered for this level by LayoutGroupLevel are moved by the same offset as
            // the level's nodes.
            if (A_0 != null)
            {
                NodeLayoutInfo tI = (NodeLayoutInfo)nodeInfoMap.Get(A_0);
                YList tpc = tI.Labels;
                if (tpc != null)
                {
                    int i = tpc.Count - 1;
                    while (i >= 0)
                    {
                        amiaogsleqjmoop ldn = (amiaogsleqjmoop)tpc.Get(i);
                        ldn.pbqnkeekajm(ldn.X + A_1, ldn.Y + A_2);
                        --i;
                    }
                }
            }
        }

        /// <summary>
        /// Turns each edge's stored source and target steps into absolute bends. Edges with no
        /// stored steps keep the bends from the core layout. Stored points are changed in place as
        /// they are made absolute, so this runs only once per layout.
        /// </summary>
        private void AssembleEdgePaths()
        {
            PointPath path = new PointPath();

            INodeCursor nc = graph.khrgpfroknjss();
            while (nc.IsValid)
            {
                Node n = nc.Node;
                INodeLayout np = graph.kmdcffqhjgkpg(n);
                Edge e = n.namgsalcjlat;
                while (e != null)
                {
                    EdgeLayoutInfo tI = (EdgeLayoutInfo)edgeInfoMap.Get(e);
                    YList sourcePath = tI.SourcePath;
                    YList targetPath = tI.TargetPath;
                    if ((sourcePath != null && sourcePath.Count >= 1) || (targetPath != null && targetPath.Count >= 1))
                    {
                        INodeLayout tp = graph.kmdcffqhjgkpg(e.Target);
                        IEdgeLayout useMeThoseBendsInsteadOfCreatingNewOnes = graph.sahfrgpdbngso(e);
                        useMeThoseBendsInsteadOfCreatingNewOnes.ClearPoints();
                        path.Clear();

                        // The first entry is the source port offset and becomes SourcePoint.
                        // Adding the node center makes it absolute, and each later entry is a step
                        // added onto it. Example: center (50, 20) and first entry (0, 10) give an
                        // anchor of (50, 30); a next step of (0, 40) gives a bend at (50, 70).
                        if (sourcePath != null && sourcePath.Count > 0)
                        {
                            YPoint src = (YPoint)sourcePath.Get(0);
                            useMeThoseBendsInsteadOfCreatingNewOnes.SourcePoint = new Point2D(src.a, src.b);
                            src.a += np.X + np.Width * 0.5;
                            src.b += np.Y + np.Height * 0.5;

                            int j;
                            for (j = 1; j < sourcePath.Count; ++j)
                            {
                                YPoint bend = (YPoint)sourcePath.Get(j);
                                bend.a = src.a = src.a + bend.a;
                                bend.b = src.b = src.b + bend.b;
                                path.Add(bend);
                            }
                        }

                        // Target steps were recorded starting from the target. Inserting each new
                        // bend right after the last source bend reverses that order, so the whole
                        // path runs from source to target.
                        CellCursor lastSourceCell = path.LastCell;
                        if (targetPath != null && targetPath.Count > 0)
                        {
                            YPoint tgt = (YPoint)targetPath.Get(0);
                            useMeThoseBendsInsteadOfCreatingNewOnes.TargetPoint = new Point2D(tgt.a, tgt.b);
                            tgt.a += tp.X + tp.Width * 0.5;
                            tgt.b += tp.Y + tp.Height * 0.5;

                            int j;
                            for (j = 1; j < targetPath.Count; ++j)
                            {
                                YPoint bend = (YPoint)targetPath.Get(j);
                                bend.a = tgt.a = tgt.a + bend.a;
                                bend.b = tgt.b = tgt.b + bend.b;
                                path.InsertAfter(bend, lastSourceCell);
                            }
                        }

                        // The path is tidied starting from the start point given by
                        // heilddfhheishihtq. The end point from jitkhgmpcaojqaeeq is added as a
                        // sentinel so that the last real bend can also be checked. EPS is the
                        // tolerance for treating two coordinates as equal.
                        Point2D c = graph.heilddfhheishihtq(e);
                        double CoX = c.a;
                        double CoY = c.b;
                        bool horChange = false, verChange = false;
                        const double EPS = 0.001d;
                        Point2D sp = graph.jitkhgmpcaojqaeeq(e);
                        path.Add(new YPoint(sp.a, sp.b));
                        CellCursor bendCursorI = path.FirstCell;
                        while (bendCursorI != null)
                        {
                            YPoint _bend = (YPoint)bendCursorI.Info;
                            // A point that falls within EPS of the last kept point is a duplicate,
                            // and one of the two is removed: the point itself if it is first in
                            // the path, otherwise the point before it.
                            if (Math.Abs(_bend.a - CoX) < EPS
                                && Math.Abs(_bend.b - CoY) < EPS)
                            {
                                if (bendCursorI.tapt() == null)
                                {
                                    path.RemoveCell(bendCursorI);
                                }
                                else
                                {
                                    path.RemoveCell(bendCursorI.tapt());
                                }
                            }
                            else
                            {
                                // If the previous kept point and this one share a coordinate with
                                // the point before them, the previous point lies in the middle of
                                // a straight run and is dropped. Example: start (10, 0), bends
                                // (10, 5) and (10, 9), end (10, 20) leaves no bends.
                                if (verChange && Math.Abs(CoY - _bend.b) < EPS)
                                {
                                    path.RemoveCell(bendCursorI.tapt());
                                }
                                else if (horChange && Math.Abs(CoX - _bend.a) < EPS)
                                {
                                    path.RemoveCell(bendCursorI.tapt());
                                }

                                verChange = Math.Abs(CoY - _bend.b) < EPS;
                                horChange = Math.Abs(CoX - _bend.a) < EPS;
                                CoX = _bend.a;
                                CoY = _bend.b;
                            }
                            bendCursorI = bendCursorI.qnng();
                        }

                        // The sentinel end point is removed. The points that remain are written to
                        // the edge as its bends.
                        path.RemoveCell(path.LastCell);
                        CellCursor pointCursor = path.FirstCell;
                        while (pointCursor != null)
                        {
                            YPoint point = (YPoint)pointCursor.Info;
                            useMeThoseBendsInsteadOfCreatingNewOnes.AddPoint(point.a, point.b);
                            pointCursor = pointCursor.qnng();
                        }
                    }
                    e = e.NextOutEdge;
                }

                nc.Next();
            }
        }

        /// <summary>
        /// Lays out one level: the children of root. With buildGraphsOnly false it first recurses
        /// into child groups. Each crossing edge is replaced by temporary edges and dummies, the
        /// core layout runs, and the geometry is copied into the original edges' infos. The method
        /// returns the level's bounds, or null when the level is empty or buildGraphsOnly is set.
        /// </summary>
        protected virtual YRectD LayoutGroupLevel(Node root, rejiofas levelNodes, bool buildGraphsOnly)
        {
            if (levelNodes.Empty)
            {
                return null;
            }

            // Ids are scoped by the root's id so that the same group id at two levels gives
            // different keys. rootId stays null at the hierarchy root and when no node ids exist.
            object rootId = null;
            if (root != null && nodeIds != null)
            {
                rootId = nodeIds.Get(root);
            }
            object sourceOutKey = pfood.Create((object)SourceOutEdgeKey, rootId);
            object targetInKey = pfood.Create((object)TargetInEdgeKey, rootId);

            YSet levelNodeSet = new NodeSet();
            CellCursor nodesI = levelNodes.FirstCell;
            while (nodesI != null)
            {
                Node node = (Node)nodesI.Info;
                levelNodeSet.Add(node);
                // Child groups are handled before this level (post-order). Their Bounds,
                // TargetOffset and SourceOffset must be ready before this level makes temporary
                // edges that use them.
                if (groupHierarchy.IsGroupNode(node) && !buildGraphsOnly)
                {
                    YRectD groupBounds = LayoutGroupLevel(node, groupHierarchy.GetChildren(node), false);
                    if (groupBounds != null)
                    {
                        // Strong port offsets at the group are scaled by the ratio of content size
                        // to current node size. Example: a 100×50 node with 300×100 content gives
                        // factors 3 and 2, so an offset p becomes (p.a·3, p.b·2).
                        if (strongPortsScaling)
                        {
                            INodeLayout nodeLayout = graph.kmdcffqhjgkpg(node);
                            double scaleX = groupBounds.Width / nodeLayout.Width;
                            double scaleY = groupBounds.Height / nodeLayout.Height;
                            if (targetPortReader != null)
                            {
                                Edge inEdge = node.FirstInEdge;
                                while (inEdge != null)
                                {
                                    PortConstraint pc = (PortConstraint)targetPortReader.Get(inEdge);
                                    if (pc != null && pc.Strong)
                                    {
                                        Point2D port = graph.ooccpssjjeqsqpcih(inEdge);
                                        graph.gojrirrojskngbaon(inEdge, new Point2D(port.a * scaleX, port.b * scaleY));
                                    }
                                    inEdge = inEdge.NextInEdge;
                                }
                            }
                            if (sourcePortReader != null)
                            {
                                Edge outEdge = node.namgsalcjlat;
                                while (outEdge != null)
                                {
                                    PortConstraint pc = (PortConstraint)sourcePortReader.Get(outEdge);
                                    if (pc != null && pc.Strong)
                                    {
                                        Point2D port = graph.qppdscgepjppnihrn(outEdge);
                                        graph.idjjllrpporsjqqta(outEdge, new Point2D(port.a * scaleX, port.b * scaleY));
                                    }
                                    outEdge = outEdge.NextOutEdge;
                                }
                            }
                        }
                        // If the b component of the size from dnkrasl is at most 1, the group node
                        // is resized to 1.01 by 1.01 through ngffehq.
                        YSize size = graph.dnkrasl(node);
                        if (size.b <= 1d)
                        {
                            graph.ngffehq(node, 1.01, 1.01);
                        }
                    }
                }
                nodesI = nodesI.qnng();
            }

            // An edge can be listed for two groups of this level, entering one and leaving
            // another. processedEdges ensures that only one temporary edge is made for it.
            YSet processedEdges = new NodeSet();
            EdgeList groupEdges = new EdgeList();
            CellCursor groupsI = levelNodes.FirstCell;
            while (groupsI != null)
            {
                Node group = (Node)groupsI.Info;
                if (groupHierarchy.IsGroupNode(group))
                {
                    CellCursor inI = groupHierarchy.llkplsrtjibfpmo(group).FirstCell;
                    while (inI != null)
                    {
                        Edge inEdge = (Edge)inI.Info;
                        if (!processedEdges.Contains(inEdge))
                        {
                            EdgeLayoutInfo info = (EdgeLayoutInfo)edgeInfoMap.Get(inEdge);
                            Node source = inEdge.Source;
                            // The source's representative at this level is used only if its parent
                            // is root. Edges whose other end lies outside this level are skipped
                            // here and handled by the dummy passes below.
                            Node sourceRep = groupHierarchy.rddgkpekmktpjlgba(source, root);
                            if (sourceRep != null && groupHierarchy.GetParent(sourceRep) == root)
                            {
                                // The temporary edge enters the group at the offset stored when
                                // the group's own level was laid out, and gets a strong north
                                // constraint. Its target group id is paired with targetInKey so
                                // that it is scoped to this level.
                                Edge edge = graph.CreateEdge(sourceRep, group);
                                if (edgeIdMap != null)
                                {
                                    edgeIdMap.Set(edge, pfood.Create((object)InEdgeKey, edgeIds.Get(inEdge), nodeIds.Get(sourceRep), nodeIds.Get(group)));
                                }
                                IEdgeLayout el = graph.sahfrgpdbngso(edge);
                                el.TargetPoint = new Point2D(info.TargetOffset.a, info.TargetOffset.b);
                                targetPortMap.Set(edge, NorthConstraint);
                                SetPair(targetGroupMap, edge, targetInKey, targetGroupReader, inEdge);
                                // If the temporary edge starts at the real source, that end copies
                                // the original source group id and port data and carries both
                                // source and center labels. Otherwise it starts at another group,
                                // using that group's SourceOffset and a south constraint, and
                                // carries only center labels.
                                if (sourceRep == source)
                                {
                                    CopyValue(sourceGroupMap, edge, sourceGroupReader, inEdge);
                                    if ((info.SourceLabels != null && info.SourceLabels.Length > 0)
                                        || (info.CenterLabels != null && info.CenterLabels.Length > 0))
                                    {
                                        if (info.SourceLabels == null)
                                        {
                                            edgeLabelMap.Set(edge, info.CenterLabels);
                                        }
                                        else if (info.CenterLabels == null)
                                        {
                                            edgeLabelMap.Set(edge, info.SourceLabels);
                                        }
                                        else
                                        {
                                            // Source labels come before center labels, matching
                                            // their order along the edge.
                                            edgeLabelMap.Set(edge, MergeLabels(info.SourceLabels, info.CenterLabels));
                                        }
                                    }
                                    object sourcePort = null;
                                    if (sourcePortReader != null)
                                    {
                                        graph.idjjllrpporsjqqta(edge, graph.qppdscgepjppnihrn(inEdge));
                                        sourcePort = sourcePortReader.Get(inEdge);
                                    }
                                    // The representative is the group itself and no port
                                    // constraint was read. A weak south constraint is used in that
                                    // case.
                                    if (sourceRep == group && sourcePort == null)
                                    {
                                        sourcePort = PortConstraint.Create(PortSide.South, false);
                                    }
                                    sourcePortMap.Set(edge, sourcePort);
                                }
                                else
                                {
                                    SetPair(sourceGroupMap, edge, sourceOutKey, sourceGroupReader, inEdge);
                                    sourcePortMap.Set(edge, SouthConstraint);
                                    el.SourcePoint = new Point2D(info.SourceOffset.a, info.SourceOffset.b);
                                    if (info.CenterLabels != null && info.CenterLabels.Length > 0)
                                    {
                                        edgeLabelMap.Set(edge, info.CenterLabels);
                                    }
                                }
                                // groupEdges collects the temporary edges so their geometry can be
                                // copied after the layout. edgeInfoMap links each one back to its
                                // original edge.
                                groupEdges.Add(edge);
                                processedEdges.Add(inEdge);
                                edgeInfoMap.Set(edge, inEdge);
                            }
                        }
                        inI = inI.qnng();
                    }

                    // Mirrors the in-edge pass for edges leaving the group. The source end sits at
                    // the group with SourceOffset and a south constraint. The target end is either
                    // the real target, carrying target and center labels, or another group at this
                    // level.
                    CellCursor outI = groupHierarchy.lobrgsftscqaneqq(group).FirstCell;
                    while (outI != null)
                    {
                        Edge outEdge = (Edge)outI.Info;
                        if (!processedEdges.Contains(outEdge))
                        {
                            EdgeLayoutInfo info = (EdgeLayoutInfo)edgeInfoMap.Get(outEdge);
                            Node target = outEdge.Target;
                            Node targetRep = groupHierarchy.rddgkpekmktpjlgba(target, root);
                            if (targetRep != null && groupHierarchy.GetParent(targetRep) == root)
                            {
                                Edge edge = graph.CreateEdge(group, targetRep);
                                if (edgeIdMap != null)
                                {
                                    edgeIdMap.Set(edge, pfood.Create((object)OutEdgeKey, edgeIds.Get(outEdge), nodeIds.Get(group), nodeIds.Get(targetRep)));
                                }
                                IEdgeLayout el = graph.sahfrgpdbngso(edge);
                                el.SourcePoint = new Point2D(info.SourceOffset.a, info.SourceOffset.b);
                                sourcePortMap.Set(edge, SouthConstraint);
                                SetPair(sourceGroupMap, edge, sourceOutKey, sourceGroupReader, outEdge);
                                if (targetRep == target)
                                {
                                    CopyValue(targetGroupMap, edge, targetGroupReader, outEdge);
                                    if ((info.TargetLabels != null && info.TargetLabels.Length > 0)
                                        || (info.CenterLabels != null && info.CenterLabels.Length > 0))
                                    {
                                        if (info.TargetLabels == null)
                                        {
                                            edgeLabelMap.Set(edge, info.CenterLabels);
                                        }
                                        else if (info.CenterLabels == null)
                                        {
                                            edgeLabelMap.Set(edge, info.TargetLabels);
                                        }
                                        else
                                        {
                                            // Center labels come before target labels, matching
                                            // their order along the edge.
                                            edgeLabelMap.Set(edge, MergeLabels(info.CenterLabels, info.TargetLabels));
                                        }
                                    }
                                    object targetPort = null;
                                    if (targetPortReader != null)
                                    {
                                        graph.gojrirrojskngbaon(edge, graph.ooccpssjjeqsqpcih(outEdge));
                                        targetPort = targetPortReader.Get(outEdge);
                                    }
                                    if (targetRep == group && targetPort == null)
                                    {
                                        targetPort = PortConstraint.Create(PortSide.North, false);
                                    }
                                    targetPortMap.Set(edge, targetPort);
                                }
                                else
                                {
                                    SetPair(targetGroupMap, edge, targetInKey, targetGroupReader, outEdge);
                                    targetPortMap.Set(edge, NorthConstraint);
                                    el.TargetPoint = new Point2D(info.TargetOffset.a, info.TargetOffset.b);
                                    if (info.CenterLabels != null && info.CenterLabels.Length > 0)
                                    {
                                        edgeLabelMap.Set(edge, info.CenterLabels);
                                    }
                                }
                                groupEdges.Add(edge);
                                processedEdges.Add(outEdge);
                                edgeInfoMap.Set(edge, outEdge);
                            }
                        }
                        outI = outI.qnng();
                    }
                }
                groupsI = groupsI.qnng();
            }

            // Every node outside this level, including all deeper nodes, is hidden from the core
            // layout until nodeHider.dhddtjghd at the end.
            INodeCursor hideCursor = graph.khrgpfroknjss();
            while (hideCursor.IsValid)
            {
                Node node = hideCursor.Node;
                if (!levelNodeSet.Contains(node))
                {
                    nodeHider.ihpc(node);
                }
                hideCursor.Next();
            }

            // Each edge entering root from outside gets a zero-size top dummy. Edges that share a
            // target group id share one dummy. Example: three entering edges, two of which have
            // the same target group id, give two dummies.
            YMap dummiesByGroup = new EdgeDataMap();
            rejiofas upperDummies = new rejiofas();
            CellCursor upperI = groupHierarchy.llkplsrtjibfpmo(root).FirstCell;
            while (upperI != null)
            {
                Edge inEdge = (Edge)upperI.Info;
                EdgeLayoutInfo info = (EdgeLayoutInfo)edgeInfoMap.Get(inEdge);
                Node target = inEdge.Target;
                Node targetRep = groupHierarchy.rddgkpekmktpjlgba(target, root);
                Node dummy = null;
                object groupId = targetGroupReader != null ? targetGroupReader.Get(inEdge) : null;
                if (groupId != null)
                {
                    dummy = (Node)dummiesByGroup.Get(groupId);
                }
                if (dummy == null)
                {
                    dummy = graph.tpeofjrqdn();
                    nodeTypeMap.Set(dummy, HierarchicBaseLayouter.t);
                    graph.ngffehq(dummy, 0d, 0d);
                    upperDummies.Add(dummy);
                    // Dummy ids combine the kind tag with either the edge id or the group id, plus
                    // the root id. This gives stable ids across layouts.
                    if (groupId == null)
                    {
                        if (nodeIdMap != null)
                        {
                            nodeIdMap.Set(dummy, pfood.Create((object)UpperDummyNodeKey, edgeIds.Get(inEdge), nodeIds.Get(root)));
                        }
                    }
                    else
                    {
                        dummiesByGroup.Put(groupId, dummy);
                        if (nodeIdMap != null)
                        {
                            nodeIdMap.Set(dummy, pfood.Create((object)UpperGroupNodeKey, groupId, nodeIds.Get(root)));
                        }
                    }
                }
                // The edge runs from the dummy to the node at this level that contains the target.
                Edge edge = graph.CreateEdge(dummy, targetRep);
                if (edgeIdMap != null)
                {
                    edgeIdMap.Set(edge, pfood.Create((object)InEdgeKey, edgeIds.Get(inEdge), nodeIds.Get(root), nodeIds.Get(targetRep)));
                }
                // The source end gets the target group id so that edges sharing a dummy are
                // grouped at their start as well. When the end is a group rather than the real
                // target, the target id is paired with targetInKey.
                if (sourceGroupMap != null)
                {
                    object targetGroup = targetGroupReader.Get(inEdge);
                    if (targetGroup != null)
                    {
                        sourceGroupMap.Set(edge, targetGroup);
                        if (targetRep != target)
                        {
                            SetPair(targetGroupMap, edge, targetInKey, targetGroupReader, inEdge);
                        }
                        else
                        {
                            targetGroupMap.Set(edge, targetGroup);
                        }
                    }
                }
                // If the edge reaches the real target, that target's port data and target labels
                // are copied. Otherwise it enters a group at the group's stored TargetOffset with
                // a strong north constraint.
                if (targetRep == target)
                {
                    if (targetPortReader != null)
                    {
                        targetPortMap.Set(edge, targetPortReader.Get(inEdge));
                        graph.gojrirrojskngbaon(edge, graph.ooccpssjjeqsqpcih(inEdge));
                    }
                    if (info.TargetLabels != null && info.TargetLabels.Length > 0)
                    {
                        edgeLabelMap.Set(edge, info.TargetLabels);
                    }
                }
                else
                {
                    IEdgeLayout el = graph.sahfrgpdbngso(edge);
                    el.TargetPoint = new Point2D(info.TargetOffset.a, info.TargetOffset.b);
                    targetPortMap.Set(edge, NorthConstraint);
                }
                edgeInfoMap.Set(edge, inEdge);
                upperI = upperI.qnng();
            }

            // The stage places these dummies in the first layer. dummiesByGroup is cleared so that
            // the lower pass does not reuse top dummies.
            layeringStage.SetTopNodes(upperDummies);
            dummiesByGroup.Clear();

            // Mirrors the top pass for edges leaving root. There is one bottom dummy per edge or
            // per shared source group id, and the stage places these in the last layer.
            rejiofas lowerDummies = new rejiofas();
            CellCursor lowerI = groupHierarchy.lobrgsftscqaneqq(root).FirstCell;
            while (lowerI != null)
            {
                Edge outEdge = (Edge)lowerI.Info;
                EdgeLayoutInfo info = (EdgeLayoutInfo)edgeInfoMap.Get(outEdge);
                Node source = outEdge.Source;
                Node sourceRep = groupHierarchy.rddgkpekmktpjlgba(source, root);
                Node dummy = null;
                object groupId = sourceGroupReader != null ? sourceGroupReader.Get(outEdge) : null;
                if (groupId != null)
                {
                    dummy = (Node)dummiesByGroup.Get(groupId);
                }
                if (dummy == null)
                {
                    dummy = graph.tpeofjrqdn();
                    nodeTypeMap.Set(dummy, HierarchicBaseLayouter.t);
                    graph.ngffehq(dummy, 0d, 0d);
                    lowerDummies.Add(dummy);
                    if (groupId == null)
                    {
                        if (nodeIdMap != null)
                        {
                            nodeIdMap.Set(dummy, pfood.Create((object)LowerDummyNodeKey, edgeIds.Get(outEdge), nodeIds.Get(root)));
                        }
                    }
                    else
                    {
                        dummiesByGroup.Put(groupId, dummy);
                        if (nodeIdMap != null)
                        {
                            nodeIdMap.Set(dummy, pfood.Create((object)LowerGroupNodeKey, groupId, nodeIds.Get(root)));
                        }
                    }
                }
                Edge edge = graph.CreateEdge(sourceRep, dummy);
                if (edgeIdMap != null)
                {
                    edgeIdMap.Set(edge, pfood.Create((object)OutEdgeKey, edgeIds.Get(outEdge), nodeIds.Get(sourceRep), nodeIds.Get(root)));
                }
                if (sourceGroupMap != null)
                {
                    object sourceGroup = sourceGroupReader.Get(outEdge);
                    if (sourceGroup != null)
                    {
                        if (sourceRep != source)
                        {
                            SetPair(sourceGroupMap, edge, sourceOutKey, sourceGroupReader, outEdge);
                        }
                        else
                        {
                            sourceGroupMap.Set(edge, sourceGroup);
                        }
                        targetGroupMap.Set(edge, sourceGroup);
                    }
                }
                if (sourceRep == source)
                {
                    if (sourcePortReader != null)
                    {
                        sourcePortMap.Set(edge, sourcePortReader.Get(outEdge));
                        graph.idjjllrpporsjqqta(edge, graph.qppdscgepjppnihrn(outEdge));
                    }
                    if (info.SourceLabels != null && info.SourceLabels.Length > 0)
                    {
                        edgeLabelMap.Set(edge, info.SourceLabels);
                    }
                }
                else
                {
                    IEdgeLayout el = graph.sahfrgpdbngso(edge);
                    el.SourcePoint = new Point2D(info.SourceOffset.a, info.SourceOffset.b);
                    sourcePortMap.Set(edge, SouthConstraint);
                }
                edgeInfoMap.Set(edge, outEdge);
                lowerI = lowerI.qnng();
            }

            layeringStage.SetBottomNodes(lowerDummies);

            try
            {
                // While this non-root level is laid out, rootId is handed to MementoSupport
                // through tb.a. The finally block resets it to null even if the layout throws.
                if (nodeIdMap != null && root != null)
                {
                    ((HierarchicBaseLayouter.tb)(object)MementoSupport).a(rootId);
                }
                // Runs the core layout on the visible graph: this level's nodes, the temporary
                // edges and the dummies.
                coreLayouter.ApplyLayout(graph);
            }
            finally
            {
                if (nodeIdMap != null && root != null)
                {
                    ((HierarchicBaseLayouter.tb)(object)MementoSupport).a((object)null);
                }
            }

            YRectD bounds;
            if (!buildGraphsOnly)
            {
                IDataMapReader dpEdgeLabels = graph.jhnrddgjtljrbas(gfjatlolnkrgrik.EdgeLabelLayoutDpKey);
                // At the hierarchy root the bounds are an empty rectangle. For a group,
                // groupBoundsCalculator computes them from the level's nodes, and they are stored
                // on the group's info for MoveChildren and ejqlojhqpeadepot.
                if (root == null)
                {
                    bounds = new YRectD.Double();
                }
                else
                {
                    bounds = groupBoundsCalculator.toajhmgsaktcmir(graph, root, levelNodes);
                    NodeLayoutInfo rootInfo = (NodeLayoutInfo)nodeInfoMap.Get(root);
                    rootInfo.Bounds = bounds;
                    // Labels on all visible edges, including temporary ones, are collected for the
                    // group. MoveChildren can then shift them with the group later. Within each
                    // array they are added last to first.
                    if (dpEdgeLabels != null)
                    {
                        YList labels = new NodeList(10);
                        INodeCursor labelCursor = graph.khrgpfroknjss();
                        while (labelCursor.IsValid)
                        {
                            Edge edge = labelCursor.Node.namgsalcjlat;
                            while (edge != null)
                            {
                                amiaogsleqjmoop[] edgeLabels = (amiaogsleqjmoop[])dpEdgeLabels.Get(edge);
                                if (edgeLabels != null)
                                {
                                    for (int i = edgeLabels.Length - 1; i >= 0; --i)
                                    {
                                        labels.Add(edgeLabels[i]);
                                    }
                                }
                                edge = edge.NextOutEdge;
                            }
                            labelCursor.Next();
                        }
                        rootInfo.Labels = labels;
                    }
                }

                // Dummy positions are stored relative to the center of the level's bounds. This
                // keeps them valid after the group is moved.
                double centerX = bounds.CenterX;
                double centerY = bounds.CenterY;

                // Each temporary edge's start, bends and end are stored as steps from the previous
                // point. Example: start (100, 40), bends (100, 80) and (160, 80), end (160, 120)
                // add steps (0, 40), (60, 0) and (0, 40) to the source path. The end step is added
                // only when the edge does not reach the real target.
                CellCursor groupEdgesI = groupEdges.FirstCell;
                while (groupEdgesI != null)
                {
                    Edge edge = (Edge)groupEdgesI.Info;
                    Edge original = (Edge)edgeInfoMap.Get(edge);
                    YList sourcePath = GetSourcePath(original);
                    IEdgeLayout el = graph.sahfrgpdbngso(edge);
                    Point2D sourcePoint = el.SourcePoint;
                    if (edge.Source == original.Source)
                    {
                        sourcePath.Add(new YPoint(sourcePoint.a, sourcePoint.b));
                    }
                    Point2D last = graph.heilddfhheishihtq(edge);
                    for (int i = 0; i < el.PointCount(); i++)
                    {
                        Point2D bend = el.GetPoint(i);
                        sourcePath.Add(new YPoint(bend.a - last.a, bend.b - last.b));
                        last = bend;
                    }
                    if (edge.Target != original.Target)
                    {
                        Point2D end = graph.jitkhgmpcaojqaeeq(edge);
                        sourcePath.Add(new YPoint(end.a - last.a, end.b - last.b));
                    }
                    else
                    {
                        YList targetPath = GetTargetPath(original);
                        Point2D targetPoint = el.TargetPoint;
                        targetPath.Add(new YPoint(targetPoint.a, targetPoint.b));
                    }
                    // After its geometry has been copied, the temporary edge is passed to
                    // dctsqoftbh.
                    graph.dctsqoftbh(edge);
                    groupEdgesI = groupEdgesI.qnng();
                }

                // Target paths are built backwards from the target end to the dummy. The dummy's
                // position relative to the center becomes the original edge's TargetOffset, which
                // the enclosing level uses as the entry point. Example: center (150, 100) and
                // dummy at (130, 0) give (-20, -100).
                CellCursor upperDummiesI = upperDummies.FirstCell;
                while (upperDummiesI != null)
                {
                    Node dummy = (Node)upperDummiesI.Info;
                    Edge edge = dummy.namgsalcjlat;
                    while (edge != null)
                    {
                        Edge original = (Edge)edgeInfoMap.Get(edge);
                        YList targetPath = GetTargetPath(original);
                        IEdgeLayout el = graph.sahfrgpdbngso(edge);
                        if (edge.Target == original.Target)
                        {
                            Point2D targetPoint = el.TargetPoint;
                            targetPath.Add(new YPoint(targetPoint.a, targetPoint.b));
                        }
                        Point2D last = graph.jitkhgmpcaojqaeeq(edge);
                        for (int i = el.PointCount() - 1; i >= 0; i--)
                        {
                            Point2D bend = el.GetPoint(i);
                            targetPath.Add(new YPoint(bend.a - last.a, bend.b - last.b));
                            last = bend;
                        }
                        Point2D start = graph.heilddfhheishihtq(edge);
                        targetPath.Add(new YPoint(start.a - last.a, start.b - last.b));
                        SetTargetOffset(original, start.a - centerX, start.b - centerY);
                        edge = edge.NextOutEdge;
                    }
                    graph.omatgrfkgg(dummy);
                    upperDummiesI = upperDummiesI.qnng();
                }

                // Source paths run from the source out to the dummy. The dummy's position relative
                // to the center becomes SourceOffset, the exit point used by the enclosing level.
                CellCursor lowerDummiesI = lowerDummies.FirstCell;
                while (lowerDummiesI != null)
                {
                    Node dummy = (Node)lowerDummiesI.Info;
                    Edge edge = dummy.FirstInEdge;
                    while (edge != null)
                    {
                        Edge original = (Edge)edgeInfoMap.Get(edge);
                        YList sourcePath = GetSourcePath(original);
                        IEdgeLayout el = graph.sahfrgpdbngso(edge);
                        if (edge.Source == original.Source)
                        {
                            Point2D sourcePoint = el.SourcePoint;
                            sourcePath.Add(new YPoint(sourcePoint.a, sourcePoint.b));
                        }
                        Point2D last = graph.heilddfhheishihtq(edge);
                        for (int i = 0; i < el.PointCount(); i++)
                        {
                            Point2D bend = el.GetPoint(i);
                            sourcePath.Add(new YPoint(bend.a - last.a, bend.b - last.b));
                            last = bend;
                        }
                        Point2D end = graph.jitkhgmpcaojqaeeq(edge);
                        sourcePath.Add(new YPoint(end.a - last.a, end.b - last.b));
                        SetSourceOffset(original, end.a - centerX, end.b - centerY);
                        edge = edge.NextInEdge;
                    }
                    graph.omatgrfkgg(dummy);
                    lowerDummiesI = lowerDummiesI.qnng();
                }
            }
            else
            {
                bounds = null;
                CellCursor edgesI = groupEdges.FirstCell;
                while (edgesI != null)
                {
                    graph.dctsqoftbh((Edge)edgesI.Info);
                    edgesI = edgesI.qnng();
                }
                CellCursor lowerI2 = lowerDummies.FirstCell;
                while (lowerI2 != null)
                {
                    graph.omatgrfkgg((Node)lowerI2.Info);
                    lowerI2 = lowerI2.qnng();
                }
                CellCursor upperI2 = upperDummies.FirstCell;
                while (upperI2 != null)
                {
                    graph.omatgrfkgg((Node)upperI2.Info);
                    upperI2 = upperI2.qnng();
                }
            }

            // Hidden nodes are brought back before returning, so the next level's nodeHider pass
            // starts from the full graph.
            nodeHider.dhddtjghd();
            return bounds;
        }

        /// <summary>
        /// Records sequencing data in a dry run. A MementoLayeringStage is installed as both the
        /// stage and coreLayouter, and every group level plus the root level is run with
        /// buildGraphsOnly true. The finally block restores the saved layouter, stage and drawer
        /// whether the run succeeds or throws.
        /// </summary>
        private YMap CreateSequencerMemento()
        {
            no sequencerMemento = new no(LayerSequencer);
            ILayouter savedLayouter = coreLayouter;
            LayeringStage layoutInformation = layeringStage;
            ILayerSequencer drawerMemento = Drawer;
            try
            {
                MementoLayeringStage mementoStage = new MementoLayeringStage(this, sequencerMemento);
                mementoStage.drawer = layoutInformation.drawer;
                mementoStage.sequencer = layoutInformation.sequencer;
                mementoStage.layerer = layoutInformation.layerer;
                layeringStage = mementoStage;
                base.Drawer = layeringStage;
                base.LayerSequencer = layeringStage;
                base.Layerer = layeringStage;
                coreLayouter = mementoStage;

                // Groups are visited from the last to the first entry of atjcjdnffqjjaj(root).
                // Because buildGraphsOnly blocks recursion, each group with children is laid out
                // once here, with its own node id as groupId.
                rejiofas rootNodes = groupHierarchy.atjcjdnffqjjaj(groupHierarchy.Root);
                CellCursor groupCrs = rootNodes.LastCell;

                while (groupCrs != null)
                {
                    Node groupN = (Node)groupCrs.Info;
                    if (groupHierarchy.IsGroupNode(groupN))
                    {
                        rejiofas groupChildren = groupHierarchy.GetChildren(groupN);
                        if (groupChildren.Count > 0)
                        {
                            mementoStage.groupId = nodeIds.Get(groupN);
                            LayoutGroupLevel(groupN, groupChildren, true);
                        }
                    }
                    groupCrs = groupCrs.tapt();
                }
                // The root level runs last with groupId null, matching the null rootId used for
                // the root in LayoutGroupLevel.
                mementoStage.groupId = null;
                LayoutGroupLevel(groupHierarchy.Root, groupHierarchy.GetChildren(groupHierarchy.Root), true);
                sequencerMemento.a((object)null);
                return sequencerMemento.a();
            }
            finally
            {
                coreLayouter = savedLayouter;
                layeringStage = layoutInformation;
                base.Drawer = layeringStage;
                base.LayerSequencer = layeringStage;
                base.Layerer = layeringStage;
                // Assigning through the Drawer property writes the saved drawer back into the
                // restored stage.
                Drawer = drawerMemento;
            }
        }

        /// <summary>
        /// Writes pfood.Create(A_2, value) for A_1 only when the map, the reader and the value read
        /// for A_4 are all non-null. In every other case, nothing is written.
        /// </summary>
        private static void SetPair(IEdgeMap A_0, object A_1, object A_2, IDataMapReader A_3, object A_4)
        {
            if (A_0 != null)
            {
                if (A_3 != null)
                {
                    object o = A_3.Get(A_4);
                    if (o != null)
                    {
                        A_0.Set(A_1, pfood.Create(A_2, o));
                    }
                }
            }
        }

        /// <summary>
        /// Copies the value read for A_3 onto A_1 without change, under the same null checks as
        /// SetPair.
        /// </summary>
        private static void CopyValue(IEdgeMap A_0, object A_1, IDataMapReader A_2, object A_3)
        {
            if (A_0 != null)
            {
                if (A_2 != null)
                {
                    object o = A_2.Get(A_3);
                    if (o != null)
                    {
                        A_0.Set(A_1, o);
                    }
                }
            }
        }

        public override void ApplyMemento(LayoutGraph graph)
        {
            base.ApplyMemento(graph);
        }

        /// <summary>
        /// Changes the YPoint held by the original edge's info in place. The enclosing level reads
        /// it when it builds its temporary edges.
        /// </summary>
        private void SetSourceOffset(Edge A_0, double A_1, double A_2)
        {
            EdgeLayoutInfo tI = (EdgeLayoutInfo)edgeInfoMap.Get(A_0);
            tI.SourceOffset.a = A_1;
            tI.SourceOffset.b = A_2;
        }

        private void SetTargetOffset(Edge A_0, double A_1, double A_2)
        {
            EdgeLayoutInfo tI = (EdgeLayoutInfo)edgeInfoMap.Get(A_0);
            tI.TargetOffset.a = A_1;
            tI.TargetOffset.b = A_2;
        }

        /// <summary>
        /// Creates the list the first time it is needed. Edges that never cross a group keep a null
        /// path, and AssembleEdgePaths leaves them alone.
        /// </summary>
        private YList GetSourcePath(Edge A_0)
        {
            EdgeLayoutInfo tI = (EdgeLayoutInfo)edgeInfoMap.Get(A_0);
            if (tI.SourcePath == null)
            {
                tI.SourcePath = new NodeList();
            }
            return tI.SourcePath;
        }

        private YList GetTargetPath(Edge A_0)
        {
            EdgeLayoutInfo tI = (EdgeLayoutInfo)edgeInfoMap.Get(A_0);
            if (tI.TargetPath == null)
            {
                tI.TargetPath = new NodeList();
            }
            return tI.TargetPath;
        }
        #endregion

        #region Public API
        /// <summary>
        /// The value is stored in layeringStage, and the stage is put back in base. Base therefore
        /// always calls the stage, which passes calls on to the stored object.
        /// </summary>
        public override ILayerSplitter LayerSequencer
        {
            get
            {
                return layeringStage.sequencer;
            }
            set
            {
                layeringStage.sequencer = value;
                base.LayerSequencer = layeringStage;
            }
        }

        /// <summary>
        /// Gets or sets the current layerer used by this layout stage.
        /// </summary>
        public override ICrossingReducer Layerer
        {
            get
            {
                return layeringStage.layerer;
            }
            set
            {
                layeringStage.layerer = value;
                base.Layerer = layeringStage;
            }
        }

        public virtual zaldaNia.jalsaTro.Layout.Grouping.IGroupBoundsCalculator GroupBoundsCalculator
        {
            get
            {
                return groupBoundsCalculator;
            }
            set
            {
                groupBoundsCalculator = value;
            }
        }

        public override ILayerSequencer Drawer
        {
            get
            {
                return layeringStage.drawer;
            }
            set
            {
                layeringStage.drawer = value;
                base.Drawer = layeringStage;
            }
        }

        /// <summary>
        /// layeringStage is null until the constructor body assigns it. The guard skips forwarding
        /// during the base constructor. After that, whatever drawer the base setter installed is
        /// moved into the stage.
        /// </summary>
        public override LayeringAlgorithm qignsptpfbr
        {
            set
            {
                base.qignsptpfbr = value;
                if (layeringStage != null)
                {
                    Drawer = base.Drawer;
                }
            }
        }

        public override CoreLayeringMode jghaecnfpdnhqgbt
        {
            set
            {
                base.jghaecnfpdnhqgbt = value;
                if (layeringStage != null)
                {
                    Layerer = base.Layerer;
                }
            }
        }

        /// <summary>
        /// Let the nested stage and proxy classes run the base implementations, skipping this
        /// class's overrides.
        /// </summary>
        internal virtual bool CanLayoutCoreBase(LayoutGraph graph)
        {
            return base.CanLayoutCore(graph);
        }

        internal virtual void DoLayoutBase(LayoutGraph graph)
        {
            base.DoLayout(graph);
        }
        #endregion

        /// <summary>
        /// Gets or sets whether the offsets of strong port constraints at group nodes
        /// are scaled to the size computed for the group's contents.
        /// </summary>
        /// <remarks>
        /// Default value is <code>true</code>
        /// </remarks>
        public virtual bool StrongPortsScalingActive
        {
            get
            {
                return strongPortsScaling;
            }
            set
            {
                strongPortsScaling = value;
            }
        }

        /// <summary>
        /// Before the base step, each node with computed content bounds is resized to those bounds.
        /// Nodes without info are left as they are. The loop runs only during DoLayout, while
        /// nodeInfoMap exists.
        /// </summary>
        protected override rejiofas[] ejqlojhqpeadepot(LayoutGraph g, INodeMap LayerKey, int maxLayer)
        {
            if (nodeInfoMap != null)
            {
                // group nodes get the size of their computed content bounds
                INodeCursor nc = g.khrgpfroknjss();
                while (nc.IsValid)
                {
                    Node n = nc.Node;
                    NodeLayoutInfo tI = (NodeLayoutInfo)nodeInfoMap.Get(n);
                    if (tI != null)
                    {
                        YRectD bounds = tI.Bounds;
                        if (bounds != null)
                        {
                            graph.ngffehq(n, bounds.Width, bounds.Height);
                        }
                    }
                    nc.Next();
                }
            }
            return base.ejqlojhqpeadepot(g, LayerKey, maxLayer);
        }

        public virtual bool GlobalSequencingActive
        {
            get
            {
                return globalSequencing;
            }
            set
            {
                globalSequencing = value;
            }
        }

        /// <summary>
        /// Source and target paths store the first entry as a port offset, followed by steps from
        /// one point to the next. Offsets are relative to the center of the level bounds. Label
        /// arrays start as the shared empty array, not null.
        /// </summary>
        internal sealed class EdgeLayoutInfo
        {
            public YList SourcePath, TargetPath;
            public YPoint SourceOffset, TargetOffset;
            public int FirstIndex;
            public int SecondIndex;
            public double FirstValue;
            public double SecondValue;
            public amiaogsleqjmoop[] SourceLabels, TargetLabels, CenterLabels;

            internal EdgeLayoutInfo()
            {
                FirstValue = 0;
                SecondValue = 0;
                SourceOffset = new YPoint();
                TargetOffset = new YPoint();
                SourceLabels = TargetLabels = CenterLabels = NoLabels;
            }

            private static readonly amiaogsleqjmoop[] NoLabels = new amiaogsleqjmoop[0];
        }

        /// <summary>
        /// Bounds and Labels are set by LayoutGroupLevel for group nodes. They stay null for other
        /// nodes.
        /// </summary>
        internal sealed class NodeLayoutInfo
        {
            public YRectD Bounds;
            public YList Labels;

            internal NodeLayoutInfo()
            {
            }
        }

        /// <summary>
        /// Sits between base and the user's layerer, sequencer and drawer. Layering is done by the
        /// stage itself so that top dummies go into the first layer and bottom dummies into the
        /// last. Ordering and drawing are passed straight through.
        /// </summary>
        internal class LayeringStage : ICrossingReducer, ILayerSplitter, ILayerSequencer
        {
            internal ICrossingReducer layerer;
            internal ILayerSplitter sequencer;
            internal ILayerSequencer drawer;
            internal rejiofas topNodes;
            internal rejiofas bottomNodes;
            private readonly HierarchicLayouter owner;

            internal virtual void SetTopNodes(rejiofas A_0)
            {
                topNodes = A_0;
            }

            internal virtual void SetBottomNodes(rejiofas A_0)
            {
                bottomNodes = A_0;
            }

            /// <summary>
            /// Top and bottom dummies are hidden, the remaining nodes are layered, and the dummies
            /// are then added back. The return value counts layers. Example: the inner layerer
            /// returns 3 and both kinds of dummy exist, so inner nodes move to layers 1–3, top
            /// dummies go to 0, bottom dummies go to 4, and the result is 5.
            /// </summary>
            public virtual int gpeojrlgmernhji(LayoutGraph g, INodeMap layer, EdgeList reversedEdges)
            {
                rraifosapk nl = new rraifosapk(g);
                bool bl1 = false;
                bool bl2 = false;
                int extraLayers = 0;
                if (topNodes != null && topNodes.Count > 0)
                {
                    CellCursor zz = topNodes.FirstCell;
                    while (zz != null)
                    {
                        Node node = (Node)zz.Info;
                        if (g.Contains(node))
                        {
                            layer.SetInt(node, 0);
                            nl.ihpc(node);
                            bl1 = true;
                        }
                        zz = zz.qnng();
                    }
                }
                if (bottomNodes != null && bottomNodes.Count > 0)
                {
                    CellCursor y = bottomNodes.FirstCell;
                    while (y != null)
                    {
                        Node node = (Node)y.Info;
                        if (g.Contains(node))
                        {
                            nl.ihpc(node);
                            bl2 = true;
                        }
                        y = y.qnng();
                    }
                }

                int offsetTop = bl1 ? 1 : 0;
                int offsetBottom = bl2 ? 1 : 0;
                extraLayers = offsetTop + offsetBottom;

                int componentCount;
                // When the layerer is not an fqafhfgnaes, each component is layered on its own,
                // with the other nodes hidden. The largest layer count wins, so components share
                // layer 0.
                if (layerer is fqafhfgnaes)
                {
                    componentCount = 1;
                }
                else
                {
                    componentCount = habromfcsrhipkajg.dgsadnaeqnksasgmpgq(g, owner.componentMap);
                }

                int maxLayer;
                if (componentCount <= 1)
                {
                    maxLayer = layerer.gpeojrlgmernhji(g, layer, reversedEdges);
                }
                else
                {
                    maxLayer = 0;
                    rraifosapk componentHider = new rraifosapk(g);
                    for (int component = componentCount - 1; component >= 0; component--)
                    {
                        INodeCursor nc = g.khrgpfroknjss();
                        while (nc.IsValid)
                        {
                            Node node = nc.Node;
                            if (owner.componentMap.GetInt(node) != component)
                            {
                                componentHider.ihpc(node);
                            }
                            nc.Next();
                        }
                        maxLayer = Math.Max(maxLayer, layerer.gpeojrlgmernhji(g, layer, reversedEdges));
                        componentHider.dhddtjghd();
                    }
                }

                // This runs while the dummies are still hidden, so only the inner nodes are
                // shifted down one layer to free layer 0.
                if (bl1)
                {
                    INodeCursor cd = g.khrgpfroknjss();
                    while (cd.IsValid)
                    {
                        Node to = cd.Node;
                        layer.SetInt(to, layer.GetInt(to) + 1);
                        cd.Next();
                    }
                }
                nl.dhddtjghd();

                if (bl1)
                {
                    CellCursor zz = topNodes.FirstCell;
                    while (zz != null)
                    {
                        Node node = (Node)zz.Info;
                        if (g.Contains(node))
                        {
                            layer.SetInt(node, 0);
                        }
                        zz = zz.qnng();
                    }
                }
                if (bl2)
                {
                    CellCursor y = bottomNodes.FirstCell;
                    while (y != null)
                    {
                        Node node = (Node)y.Info;
                        if (g.Contains(node))
                        {
                            // Bottom dummies go into the last index, maxLayer + extraLayers − 1.
                            // With no top dummies this is maxLayer itself.
                            layer.SetInt(node, maxLayer + extraLayers - 1);
                        }
                        y = y.qnng();
                    }
                }
                return maxLayer + extraLayers;
            }

            public virtual rejiofas[] OrderLayers(LayoutGraph g, INodeMap layerID, int maxLayer)
            {
                rejiofas[] layerListsx = sequencer.OrderLayers(g, layerID, maxLayer);
                return layerListsx;
            }

            public virtual void bcjddkbdgfdajtats(LayoutGraph g, rejiofas[] layerLists, IDataMapReader layerID)
            {
                IDataMapReader dummyMapSymb = layerID;
                drawer.bcjddkbdgfdajtats(g, layerLists, dummyMapSymb);
            }

            /// <summary>
            /// These setters pass values straight to the wrapped drawer.
            /// </summary>
            public virtual INodeMap khnhajbi
            {
                set
                {
                    drawer.DummyMap = value;
                }
            }

            public virtual double poatgsikpbniappptja
            {
                set
                {
                    drawer.MinimalEdgeDistance = value;
                }
            }

            public virtual double cbjcqgelrtssnkfrbklm
            {
                set
                {
                    drawer.MinimalLayerDistance = value;
                }
            }

            public virtual double edjeccmirsropfpgbptnfbtn
            {
                set
                {
                    drawer.MinimalMultiEdgeDistance = value;
                }
            }

            public virtual double plmdcjbdorplbmkgtpb
            {
                set
                {
                    drawer.MinimalNodeDistance = value;
                }
            }

            internal LayeringStage(HierarchicLayouter A_0)
            {
                owner = A_0;
            }
        }

        /// <summary>
        /// Used only during CreateSequencerMemento. Ordering records the layering in the memento,
        /// and drawing does nothing. As coreLayouter, it runs the base layout directly.
        /// </summary>
        internal sealed class MementoLayeringStage : LayeringStage, ILayouter
        {
            internal no memento;
            internal object groupId;
            private readonly HierarchicLayouter layouter;

            public MementoLayeringStage(HierarchicLayouter A_0, no A_1)
                : base(A_0)
            {
                layouter = A_0;
                memento = A_1;
            }

            /// <summary>
            /// Records groupId, the layering, the dummies and the current id, port and group
            /// providers in the memento. It then returns plain per-layer buckets in cursor order.
            /// Every layer value must be in the range 0 to maxLayer − 1.
            /// </summary>
            public override rejiofas[] OrderLayers(LayoutGraph g, INodeMap layerID, int maxLayer)
            {
                memento.a(groupId, g, layerID, maxLayer,
                    topNodes, bottomNodes,
                    layouter.graph.jhnrddgjtljrbas(LayoutDataKeys.NodeIdDpKey),
                    layouter.graph.jhnrddgjtljrbas(LayoutDataKeys.EdgeIdDpKey),
                    layouter.graph.jhnrddgjtljrbas(PortConstraintKeys.SourcePortConstraintDpKey),
                    layouter.graph.jhnrddgjtljrbas(PortConstraintKeys.TargetPortConstraintDpKey),
                    layouter.graph.jhnrddgjtljrbas(PortConstraintKeys.SourceGroupIdDpKey),
                    layouter.graph.jhnrddgjtljrbas(PortConstraintKeys.TargetGroupIdDpKey));
                rejiofas[] result = new rejiofas[maxLayer];
                int i = 0;
                while (i < result.Length)
                {
                    result[i] = new rejiofas();
                    ++i;
                }
                INodeCursor cd = g.khrgpfroknjss();
                while (cd.IsValid)
                {
                    result[layerID.GetInt(cd.Node)].Add(cd.Node);
                    cd.Next();
                }
                return result;
            }

            /// <summary>
            /// Empty, so the dry run assigns no coordinates.
            /// </summary>
            public override void bcjddkbdgfdajtats(LayoutGraph g, rejiofas[] layerLists, IDataMapReader layerID)
            {
            }

            public bool AcceptsGraph(LayoutGraph graph)
            {
                return true;
            }

            public void ApplyLayout(LayoutGraph graph)
            {
                layouter.DoLayoutBase(graph);
            }
        }

        /// <summary>
        /// The default coreLayouter. It sends each level's acceptance check and layout straight to
        /// the base layouter.
        /// </summary>
        internal class MementoProxy : ILayouter
        {
            private readonly HierarchicLayouter layouter;

            public virtual bool AcceptsGraph(LayoutGraph graph)
            {
                return layouter.CanLayoutCoreBase(graph);
            }

            public virtual void ApplyLayout(LayoutGraph graph)
            {
                layouter.DoLayoutBase(graph);
            }

            internal MementoProxy(HierarchicLayouter A_0)
            {
                layouter = A_0;
            }
        }
    }
}
