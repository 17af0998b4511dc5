using System;
using System.Collections.Generic;
using System.ComponentModel;
using zaldaNia.Graph;
using zaldaNia.Graph.Styles;
using zaldaNia.Geometry;
using zaldaNia.Services;
using zaldaNia.Utils;
using zaldaNia.Collections;

namespace zxGs
{
    /// <summary>
    ///   folding view that shows the subtree of a local root of the master graph with collapsed and expanded group nodes.
    /// </summary>
    internal class e3E1	: o3Ps, VxaX, INotifyPropertyChanged
    {
        #region fields

        /// <summary>
        /// the backing manager of this folding view
        /// </summary>
        internal readonly W3xJ v3x0;

        /// <summary>
        /// the graph shown by this folding view
        /// </summary>
        private readonly nxtG viewGraph;

        /// <summary>
        /// the grouping hierarchy of the view graph
        /// </summary>
        private readonly H3Mb hierarchy;

        /// <summary>
        /// the local root of this folded graph view in the master graph
        /// </summary>
        internal INode c3xy;

        /// <summary>
        /// Created in the constructor from this view and the manager. The view graph is taken from
        /// its l3WU and it is what BS2U returns. Its T3WG and O3Wj checks decide whether a view
        /// node or bend change is handed to the manager instead of the master graph, and it is told
        /// about items this view adds in response to master changes.
        /// </summary>
        private readonly A3Wc graphWrapper;

        /// <summary>
        /// Created over this view and registered on the view graph at construction; ViewLookup
        /// returns it for b3S5 requests, so lookups on the view graph reach it.
        /// </summary>
        private readonly a3MS hierarchyService;

        /// <summary>
        /// the node the current move/resize operation belongs to
        /// </summary>
        private INode nodeInLayoutChange;

        /// <summary>
        /// the bend the current interactive bend move operation belongs to
        /// </summary>
        private WxLX bendInLocationChange;

        /// <summary>
        /// the port the current location change belongs to
        /// </summary>
        private YxZ2 portInLocationChange;

        /// <summary>
        ///   owner of the tag that is currently modified
        /// </summary>
        private Mxyi itemInTagChange;

        /// <summary>
        /// Fallback for group nodes whose expanded state is not yet cached in expandedStates.
        /// GetExpandedState consults it at most once per node and stores the answer, so replacing
        /// it later through a(...) only affects nodes that have not been asked about before.
        /// </summary>
        private Predicate<INode> expandedPredicate;

        /// <summary>
        /// flag whether navigational undo units should be added to the undo engine
        /// </summary>
        private bool enqueueNavigationalUndoUnits;

        /// <summary>
        /// the folding edge converter instance.
        /// </summary>
        private M3PD edgeConverter;

        /// <summary>
        /// maps master node to view node
        /// </summary>
        private readonly Dictionary<INode,INode> masterToViewNode = new Dictionary<INode, INode>();

        /// <summary>
        /// maps master edge to view edge
        /// </summary>
        private readonly Dictionary<txO9,txO9> masterToViewEdge = new Dictionary<txO9, txO9>();

        /// <summary>
        /// maps master port to view port
        /// </summary>
        private readonly Dictionary<YxZ2,YxZ2> masterToViewPort = new Dictionary<YxZ2, YxZ2>();

        /// <summary>
        /// maps master label to view label
        /// </summary>
        private readonly Dictionary<sxyv, sxyv> masterToViewLabel = new Dictionary<sxyv, sxyv>();

        /// <summary>
        /// maps master bend to view bend
        /// </summary>
        private readonly Dictionary<WxLX, WxLX> masterToViewBend = new Dictionary<WxLX, WxLX>();

        /// <summary>
        /// maps view port to master port
        /// </summary>
        private readonly Dictionary<YxZ2,YxZ2> viewToMasterPort = new Dictionary<YxZ2, YxZ2>();

        /// <summary>
        /// maps view label to master label
        /// </summary>
        private readonly Dictionary<sxyv, sxyv> viewToMasterLabel = new Dictionary<sxyv, sxyv>();

        /// <summary>
        /// maps view bend to master bend
        /// </summary>
        private readonly Dictionary<WxLX,WxLX> viewToMasterBend = new Dictionary<WxLX, WxLX>();

        /// <summary>
        /// maps view node to its state
        /// </summary>
        private readonly Dictionary<INode,S3gp> viewNodeStates = new Dictionary<INode, S3gp>();

        /// <summary>
        /// maps view edge to its state
        /// </summary>
        private readonly Dictionary<txO9,o3gm> viewEdgeStates = new Dictionary<txO9, o3gm>();

        /// <summary>
        /// maps master node to the view node that represents it
        /// </summary>
        private readonly Dictionary<INode,INode> representatives = new Dictionary<INode, INode>();

        /// <summary>
        /// mapper holding for each node whether it is expanded, either the actual value or <code>null</code> if expanded state has not yet been determined
        /// </summary>
        private readonly zaldaNia.Graph.WeakDictionaryMapper<zaldaNia.Graph.INode,Nullable<bool>> expandedStates = new zaldaNia.Graph.WeakDictionaryMapper<zaldaNia.Graph.INode,Nullable<bool>>();

        /// <summary>
        /// whether this view is valid
        /// </summary>
        internal bool o3xC = true;

        /// <summary>
        /// flag whether to automatically switch to the ancestor when the local root becomes invalid.
        /// </summary>
        private bool autoSwitchToAncestor = true;

        /// <summary>
        /// Shared immutable args raised after every completed local-root change in ChangeLocalRoot;
        /// the "Invalid" notifications create fresh args each time instead.
        /// </summary>
        private static readonly PropertyChangedEventArgs LocalRootChangedArgs = new PropertyChangedEventArgs("LocalRoot");

        #endregion

        #region events

        /// <summary>
        /// Raised through OnPortAdded for every view port this class creates: ports mirroring
        /// master ports, folder ports, converter dummy ports and center ports alike.
        /// </summary>
        internal event EventHandler<vxXj<YxZ2>> PortAdded;
        /// <summary>
        /// Raised through OnEdgeAdded for local copies and for new dummy edges. Maps and edge state
        /// are already registered when it fires, but bends and labels are copied only afterwards.
        /// </summary>
        internal event EventHandler<vxXj<txO9>> EdgeAdded;
        /// <summary>
        /// Raised through OnLabelAdded for labels created by mirroring, copying or folder-state
        /// updates. Mapped and unmapped labels are reported alike.
        /// </summary>
        internal event EventHandler<vxXj<sxyv>> LabelAdded;
        /// <summary>
        /// Raised by CreateViewNode once the node is in masterToViewNode and viewNodeStates; the
        /// ports and labels that AddViewNode adds come after the event.
        /// </summary>
        internal event EventHandler<vxXj<INode>> NodeAdded;
        /// <summary>
        /// Raised at the very end of Collapse, after the recorded edges have been converted again.
        /// </summary>
        public event EventHandler<vxXj<INode>> Collapsed;
        /// <summary>
        /// Raised at the very end of Expand, after hidden children and crossing edges have been
        /// added back.
        /// </summary>
        public event EventHandler<vxXj<INode>> Expanded;
        /// <summary>
        /// Carries "LocalRoot", "Invalid", "EnqueueNavigationalUndoUnits" and
        /// "AutoSwitchToAncestor" notifications through a3cf.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region construction

        /// <summary>
        ///   constructs a new <see cref="e3E1"/> instance.
        /// </summary>
        /// <param name="manager">the manager of the view</param>
        /// <param name="localRoot">the local root that the folding view will have</param>
        /// <param name="predicate">a predicate that determines whether a group node is expanded</param>
        public e3E1( W3xJ manager, INode localRoot, Predicate<INode> predicate )
        {
            // The constructor only wires the view graph, its listeners and its lookups; no view
            // items exist until e() runs Populate.
            v3x0 = manager;
            expandedPredicate = predicate;
            c3xy = localRoot;
            graphWrapper = new A3Wc( this, manager );

            // Every listener attached below works on the view side and forwards user edits to the
            // master graph or the manager. Each one first compares the item with its *InChange
            // field, so writes made by this class are not sent back.
            viewGraph = graphWrapper.l3WU;
            viewGraph.H0rM( OnNodeBoundsChanged );
            viewGraph.R0rI( OnBendLocationChanged );
            viewGraph.U0rR( OnNodeTagChanged );
            viewGraph.h0r4( OnEdgeTagChanged );
            viewGraph.f0rv( OnBendTagChanged );
            viewGraph.A0oG( OnPortTagChanged );
            viewGraph.z0oP( OnLabelTagChanged );
            viewGraph.m0oB( OnPortLocationChanged );

            // Ports are not cleaned up automatically on either default set. Dummy ports without
            // edges are removed explicitly through V3c9, and mapped ports must live as long as
            // their master ports.
            viewGraph.R0lA().Ports.AutoCleanUp = viewGraph.j0lX().Ports.AutoCleanUp = false;
            // Label preferred sizes are copied from master labels or folder-state labels, so
            // automatic size adjustment is switched off for node and port labels on both default
            // sets to keep the copied sizes.
            viewGraph.R0lA().Labels.AutoAdjustPreferredSize = viewGraph.j0lX().Labels.AutoAdjustPreferredSize = false;
            viewGraph.R0lA().Ports.Labels.AutoAdjustPreferredSize = viewGraph.j0lX().Ports.Labels.AutoAdjustPreferredSize = false;

            // The cxTC found on the view graph gets a J3M2 for INode and an f3MJ for txO9, both
            // built on this view.
            PxaH.ixa1<cxTC>(viewGraph).a0yq( typeof( INode ), new J3M2( this ) );
            PxaH.ixa1<cxTC>(viewGraph).a0yq( typeof( txO9 ), new f3MJ( this ) );
            // The hierarchy obtained here is the one used for all view node creation, reparenting
            // and group flags in this class.
            hierarchy = viewGraph.ExuE( true );
            // ViewLookup makes this view, its manager, the hierarchy service and the master
            // graph's B3e4 reachable through lookups on the view graph.
            PxaH.ixa1<oxTN>( viewGraph ).Add( new ViewLookup( this ) );
            hierarchyService = new a3MS( this );
            // The hierarchy service is registered only after hierarchy exists, because the service
            // is built on this view.
            viewGraph.Ixua(hierarchyService);
        }
        #endregion

        /// <summary>
        /// Returns the current expanded-state fallback predicate.
        /// </summary>
        internal Predicate<INode> d()
        {
            return expandedPredicate;
        }

        /// <summary>
        /// Replaces the fallback predicate; null is rejected. Values already cached in
        /// expandedStates stay, and the view is not rebuilt, so existing folding does not change.
        /// </summary>
        internal void a( Predicate<zaldaNia.Graph.INode> predicate )
        {
            if (predicate == null) throw new ArgumentNullException();
            expandedPredicate = predicate;
        }

        /// <summary>
        /// Fills the view from the current local root. It expects an empty view:
        /// masterToViewNode.Add rejects a master node that is already mapped.
        /// </summary>
        public void e()
        {
            Populate();
        }


        /// <summary>
        /// checks whether a node is expanded
        /// </summary>
        /// <param name="node">the node of interest</param>
        /// <returns>true if the node is expanded</returns>
        private bool GetExpandedState( INode node )
        {
            // expandedStates holds null for nodes never asked about. The first query asks
            // expandedPredicate and caches the answer, so explicit values written by d0CH, T0CJ,
            // Expand or Collapse always win afterwards. Example: the predicate returns false for
            // G, so the first call stores false; after d0CH(G) stores true, the predicate is never
            // asked about G again.
            Nullable<bool> flag = expandedStates[node];
            if( flag.HasValue )
                return flag.GetValueOrDefault();
            else
            {
                bool value = expandedPredicate( node );
                expandedStates[node] = value;
                return value;
            }
        }

        private void OnPortLocationChanged( object sender, GxXf<YxZ2,fxZm> evt )
        {
            YxZ2 port = evt.Item;
            // portInLocationChange breaks the loop when the master update comes back through
            // d(...) or CopyPort, both of which set the field before moving the view port.
            if (portInLocationChange != port)
            {
                try
                {
                    portInLocationChange = port;
                    YxZ2 masterPort;
                    viewToMasterPort.TryGetValue(port, out masterPort);
                    if (masterPort != null)
                    {
                        INode node = (INode) port.Owner;
                        // A mapped port on a collapsed owner stores its location in the manager's
                        // folder port state through Q3Vn. On an expanded owner the master port
                        // itself is moved.
                        if (p(node).a())
                        {
                            v3x0.Q3Vn(masterPort, port.m0yL, true);
                        }
                        else
                        {
                            v3x0.Q3g8.v0oZ(masterPort, port.m0yL);
                        }
                    }
                    else
                    {
                        // A dummy port has no master port, so the new location goes to the manager
                        // under the key the wrapper derives from the view port.
                        v3x0.y3VX(graphWrapper.d(port), port.m0yL, true);
                    }
                }
                finally
                {
                    portInLocationChange = null;
                }
            }
        }

        /// <summary>
        /// Writes a view item's tag onto its master counterpart (found by s0C1) and returns false
        /// when there is none, as for dummy items. itemInTagChange holds the view item meanwhile,
        /// so l3ct skips writing the echoed master change back onto it.
        /// </summary>
        private bool SetMasterTag( GxZi item, Object value)
        {
            GxZi masterItem = s0C1<GxZi>(item);
            if( masterItem != null)
            {
                try
                {
                    itemInTagChange = item;
                    masterItem.Tag = value;
                }
                finally
                {
                    itemInTagChange = null;
                }
                return true;
            }
            return false;
        }

        #region synchronization eventhandlers (view->master)

        private void OnNodeTagChanged( object sender, GxXf<INode,object> evt )
        {
            INode node = evt.Item;
            // Changes made by this class (copying, echoing) set itemInTagChange to the node first
            // and are skipped here. A collapsed node resolves to its master group node through
            // s0C1, so its tag is also written there.
            if( itemInTagChange != node )
            {
                SetMasterTag(node, node.Tag);
            }
        }

        private void OnEdgeTagChanged( object sender, GxXf<txO9,object> evt )
        {
            txO9 edge = evt.Item;
            object value = edge.Tag;
            if( itemInTagChange != edge )
            {
                // A dummy edge keeps its tag in the manager's folded-edge state, keyed by this
                // view and the view edge. Only local copies write through to the master edge.
                if(F0Ck(edge))
                {
                    v3x0.h3VT(new GxYm((o3Ps)this, edge), value, true);
                    return;
                }
                SetMasterTag(edge, value);
            }
        }

        private void OnBendTagChanged( object sender, GxXf<WxLX,object> evt )
        {
            WxLX bend = evt.Item;
            if( itemInTagChange != bend )
            {
                SetMasterTag(bend, bend.Tag);
            }
        }

        private void OnPortTagChanged( object sender, GxXf<YxZ2,object> evt )
        {
            YxZ2 port = evt.Item;
            if( itemInTagChange != port )
            {
                object value = port.Tag;
                YxZ2 masterPort = s0C1<YxZ2>(port);
                if (masterPort != null)
                {
                    // A mapped port on a collapsed owner stores its tag in the manager's folder
                    // port state (L3Vh); on an expanded owner the master port's tag is set
                    // directly.
                    if(F0Ck((INode)port.Owner))
                        v3x0.L3Vh(masterPort, value, true);
                    else
                        masterPort.Tag = value;
                    return;
                }
                // A dummy port has no master port, so its tag is stored by the manager under the
                // wrapper's end-point key.
                v3x0.r3Vm(graphWrapper.d(port), value, true);
            }
        }

        private void OnLabelTagChanged(object sender, GxXf<sxyv,object> evt )
        {
            sxyv lbl = evt.Item;
            if( itemInTagChange != lbl )
            {
                object value = lbl.Tag;
                // Mapped labels write straight through to their master label. The remaining cases
                // are unmapped labels of folder nodes, dummy edges and ports, whose tags live in
                // manager state.
                if (SetMasterTag(lbl, value))
                    return;
                if (lbl.Owner is INode)
                {
                    // An unmapped node label is addressed through the key that graphWrapper.e
                    // builds for it, and y3V8 stores the tag with the manager.
                    wxYk nodeLabelKey = graphWrapper.e(lbl);
                    v3x0.y3V8(nodeLabelKey, value, true);
                }
                else if (lbl.Owner is txO9)
                {
                    rxYp edgeLabelKey = graphWrapper.j3Wd(lbl);
                    v3x0.y3VR(edgeLabelKey, value, true);
                }
                else if (lbl.Owner is YxZ2)
                {
                    YxZ2 owner = (YxZ2) lbl.Owner;
                    YxZ2 masterOwner = s0C1<YxZ2>(owner);
                    // The index from A3Wc.C3Wr selects the label within its port in manager state.
                    // A port with a master counterpart uses the folder-port setter p3Vf; a dummy
                    // port uses the end-point setter t3VL with the wrapper's key.
                    int index = A3Wc.C3Wr(lbl);
                    if (masterOwner != null)
                        v3x0.p3Vf(masterOwner, index, value, true);
                    else
                    {
                        MxtV endPoint = graphWrapper.d(owner);
                        v3x0.t3VL(endPoint, index, value, true);
                    }
                }
                else
                    throw new ArgumentException();
            }
        }

        #endregion

        #region view item event handlers (view->master)

        private void OnBendLocationChanged(object sender, WxLX bend, PointD newLocation)
        {
            // bendInLocationChange guards against d3wK, which moves this same view bend when the
            // master bend moves.
            if (bendInLocationChange != bend)
            {
                try
                {
                    bendInLocationChange = bend;
                    // Bends on edges that O3Wj reports are stored with the manager under the
                    // wrapper's bend key. Otherwise the mapped master bend is moved, and a bend
                    // without a master bend is ignored.
                    if (graphWrapper.O3Wj(bend.Owner))
                    {
                        v3x0.V33Y(graphWrapper.d(bend), cxou.Ux5E(bend.Location), false);
                    }
                    else
                    {
                        WxLX masterBend = s0C1<WxLX>(bend);
                        if (masterBend == null) return;
                        v3x0.Q3g8.U0oa(masterBend, cxou.Ux5E(bend.Location));
                    }
                }
                finally
                {
                    bendInLocationChange = null;
                }
            }
        }

        private void OnNodeBoundsChanged(object sender, INode node, RectD desiredBounds)
        {
            // nodeInLayoutChange suppresses the echo from z3c5 and from CopyNode, both of which
            // set it before writing view bounds.
            if (nodeInLayoutChange != node)
            {
                try
                {
                    nodeInLayoutChange = node;
                    // Nodes reported by T3WG have their bounds stored by the manager through n33F
                    // under the wrapper's key. All other nodes write their layout to their master
                    // node, found through N3cl.
                    if (graphWrapper.T3WG(node))
                    {
                        GxoV rect = node.Layout;
                        RectD bounds = new RectD(rect.X,rect.Y,rect.Width,rect.Height);
                        v3x0.n33F(graphWrapper.d(node), bounds, false);
                    }
                    else
                        v3x0.Q3g8.G0ol(N3cl(node), mxor.cxoI(node.Layout));
                }
                finally
                {
                    nodeInLayoutChange = null;
                }
            }
        }

        #endregion

        private void Populate()
        {
            // Collects the master descendants of c3xy without entering groups the cached or
            // predicate state calls collapsed. CollectDescendants lists every parent before its
            // children, which CreateRepresentatives relies on.
            IList<INode> nodeList = CollectDescendants(v3x0.g3gZ, c3xy, GetExpandedState);
            AddNodes(nodeList);
        }

        /// <summary>
        /// adds representatives for the given nodes and converts their edges
        /// </summary>
        /// <param name="nodes">the nodes that belong to the local root's subhierarchy</param>
        private void AddNodes(IList<INode> nodes)
        {
            // Edges are converted only after all nodes exist, because ConvertEdge needs both end
            // nodes in masterToViewNode or representatives to classify them.
            List<txO9> list = CreateRepresentatives(nodes, c3xy, GetExpandedState);
            foreach(txO9 edge in list)
            {
                ConvertEdge(edge);
            }
        }

        /// <summary>
        /// creates the view nodes for the given master nodes
        /// </summary>
        /// <param name="nodes">the list of master nodes</param>
        /// <param name="root">the node whose subhierarchy is added to this view</param>
        /// <param name="predicate">the predicate determining the expanded state</param>
        /// <returns>the edges of the given nodes</returns>
        private List<txO9> CreateRepresentatives( IList<INode> nodes, INode root, Predicate<INode> predicate)
        {
            List<txO9> newEdges = new List<txO9>();

            foreach(INode node in nodes)
            {
                INode parent = v3x0.Q3g8.X0jD(node);
                INode rep;
                // A node directly under root, or with no parent at all, gets no view parent. Any
                // other parent came earlier in the parent-first list, so masterToViewNode[parent]
                // is already filled.
                if(parent == null || parent == root)
                    rep = null;	// we're a toplevel node
                else
                    rep = masterToViewNode[parent];

                // All edges at each node are gathered. An edge between two listed nodes appears
                // twice, and ConvertEdge returns the existing view edge the second time.
                newEdges.AddRange(v3x0.Q3g8.D0lF(node, Hxv2.All));

                // For group nodes the predicate chooses between an expanded group node and a
                // folder node.
                if (v3x0.Q3g8.z0jh(node))
                {
                    bool expanded = predicate(node);
                    INode repNode = AddViewNode( node, rep, true, expanded );
                    // A collapsed group with children maps its nested groups to its view node in
                    // representatives and collects the edges leaving its subtree. These then
                    // become dummy edges at the folder node, since its descendants are not in the
                    // list.
                    if (!expanded && v3x0.Q3g8.j0jn(node).Count > 0)
                        CollectMovedEdges( node, repNode, newEdges, representatives );
                }
                else
                {
                    AddViewNode( node, rep, false, false );
                }
            }

            return newEdges;
        }

        /// <summary>
        /// converts the given master edge into its view representation
        /// </summary>
        /// <param name="masterEdge">the master edge</param>
        /// <returns>the view edge or null if the edge is not shown</returns>
        private txO9 ConvertEdge( txO9 masterEdge )
        {
            txO9 edge;
            // An already converted master edge, for example one met again from its other end,
            // returns its existing view edge.
            if( masterToViewEdge.TryGetValue(masterEdge,out edge) )
            {
                return edge;
            }

            S30F targetState;
            YxZ2 targetPort;
            INode targetOwner;
            GetPortState(masterEdge.TargetPort, out targetOwner, out targetState, out targetPort);
            // None means the end's owner is neither shown nor inside a shown collapsed group, so
            // the edge is not shown here and null is returned.
            if(targetState == S30F.None)
                return null;

            S30F sourceState;
            YxZ2 sourcePort;
            INode sourceOwner;
            GetPortState(masterEdge.SourcePort, out sourceOwner, out sourceState, out sourcePort);
            if(sourceState == S30F.None)
                return null;

            // Both ends sit on shown, expanded owners, so the edge becomes a plain copy between
            // the mapped view ports.
            if( (sourceState == S30F.Expanded) && (targetState == S30F.Expanded) )
            {
                // recreate existing edge
                return AddLocalEdge(masterEdge, sourcePort, targetPort);
            }
            // Both ends resolve to the same view node and at least one end has no mapped port, so
            // the edge runs inside a folded subtree and is dropped. Example: A and B both hidden
            // in collapsed G give owner G for both, ports null, and the result is null.
            if (sourceOwner == targetOwner && (sourcePort == null || targetPort == null))
                return null;
            // create a dummy edge
            return ConvertDummyEdge(sourceOwner, targetOwner, masterEdge);
        }

        /// <summary>
        ///   retrieves the state of the given master port
        /// </summary>
        /// <param name="masterPort">the port of interest in the master graph</param>
        /// <param name="owner">the view node that represents the port owner or null</param>
        /// <param name="state">the state of the port owner in this view</param>
        /// <param name="viewPort">the view port of the master port or null</param>
        private void GetPortState(YxZ2 masterPort, out INode owner, out S30F state, out YxZ2 viewPort )
        {
            // A mapped port gives the owner directly, and the owner's view state chooses Collapsed
            // or Expanded; viewPort stays filled in this case.
            if( masterToViewPort.TryGetValue( masterPort, out viewPort ) )
            {
                owner = (INode) viewPort.Owner;
                state = p( owner ).a() ? S30F.Collapsed : S30F.Expanded;
                return;
            }
            // A port whose owner is not a node cannot be shown in this view.
            INode masterOwner = masterPort.Owner as INode;
            if( masterOwner == null )
            {
                state = S30F.None;
                owner = null;
                return;
            }
            // Ports without a view port get their state from the owner node through G3Ez, and
            // viewPort stays null.
            state = G3Ez(masterOwner, out owner);
        }

        /// <summary>
        /// Classifies a master node for this view: shown expanded, shown collapsed, Folded (hidden,
        /// with viewNode set to the representative of its direct parent) or None. Only the direct
        /// parent is looked up, which is why CollectMovedEdges and Collapse store every nested
        /// group of a folded subtree in representatives. Example: X inside H inside collapsed G,
        /// with representatives[H] = G's view node, gives Folded with that view node.
        /// </summary>
        internal S30F G3Ez(INode masterNode, out INode viewNode)
        {
            if( masterToViewNode.TryGetValue( masterNode, out viewNode) )
            {
                if( p( viewNode ).a() )
                    return S30F.Collapsed;

                return S30F.Expanded;
            }
            INode parent = v3x0.Q3g8.X0jD(masterNode);
            if( parent != null && representatives.TryGetValue( parent, out viewNode ) )
            {
                return S30F.Folded;
            }

            viewNode = null;
            return S30F.None;
        }

        /// <summary>
        ///   collects the edges that have to be moved to the given representative
        /// </summary>
        /// <param name="masterNode">the master node whose descendants are represented by repNode</param>
        /// <param name="repNode">the view node that represents the descendants</param>
        /// <param name="edges">a collector for the edges that leave the represented subtree</param>
        /// <param name="map">a mapping of the master group nodes to their representative</param>
        private void CollectMovedEdges( INode masterNode, INode repNode, ICollection<txO9> edges, Dictionary<INode,INode> map)
        {
            // The first phase walks all group descendants of masterNode with an explicit stack.
            // Each is mapped to repNode when map is given, and groups that have children join
            // movedGroups, which starts with masterNode itself.
            J3Mk<INode> movedGroups = new J3Mk<INode>();
            movedGroups.Add( masterNode );
            List<INode> groups = new List<INode>();
            foreach( INode child in v3x0.Q3g8.j0jn( masterNode ) )
            {
                if (v3x0.Q3g8.z0jh(child))
                    groups.Add( child );
            }

            while( groups.Count != 0 )
            {
                INode group = groups[ groups.Count - 1 ];
                groups.RemoveAt( groups.Count - 1 );
                if( !v3x0.Q3g8.z0jh( group ) )
                    continue;
                if( map != null )
                    map[ group ] = repNode;
                if( v3x0.Q3g8.j0jn( group ).Count > 0 )
                {
                    movedGroups.Add( group );
                    foreach( INode child in v3x0.Q3g8.j0jn( group ) )
                    {
                        if (v3x0.Q3g8.z0jh(child))
                            groups.Add(child);
                    }
                }
            }

            // The second phase visits every descendant and keeps an edge whose opposite end's
            // parent is not in movedGroups, that is, an edge leaving the folded subtree. A null
            // edges collector makes this phase gather nothing. Example: G holds A and H, H holds
            // B; A–B is dropped because H is in movedGroups, while A–C with C outside is kept.
            List<INode> queue = new List<INode>();
            queue.AddRange( v3x0.Q3g8.j0jn( masterNode ) );
            while( queue.Count != 0 )
            {
                INode node = queue[ queue.Count - 1 ];
                queue.RemoveAt( queue.Count - 1 );
                if( v3x0.Q3g8.j0jn( node ).Count > 0 )
                    queue.AddRange( v3x0.Q3g8.j0jn( node ) );

                foreach(txO9 edge in v3x0.Q3g8.D0lF(node, Hxv2.All))
                {
                    if( edges == null )
                        continue;
                    // Each end of the edge is compared with the visited node separately; a
                    // self-loop's opposite is the node itself, whose parent is in movedGroups, so
                    // it is not collected.
                    if( Xx6i.wx61( edge ) == node )
                    {
                        INode opposite = Xx6i.wx6k( edge );
                        if( opposite != null && !movedGroups.Contains( v3x0.Q3g8.X0jD( opposite ) ) )
                            edges.Add( edge );
                    }
                    if( Xx6i.wx6k( edge ) == node )
                    {
                        INode opposite = Xx6i.wx61( edge );
                        if( opposite != null && !movedGroups.Contains( v3x0.Q3g8.X0jD( opposite ) ) )
                            edges.Add( edge );
                    }
                }
            }
        }

        /// <summary>
        /// converts the given master edge into a dummy edge using the edge converter.
        /// </summary>
        /// <param name="sourceContainer">the view node owning the source port</param>
        /// <param name="targetContainer">the view node owning the target port</param>
        /// <param name="masterEdge">the master edge</param>
        /// <returns>a folding representative of the given master edge</returns>
        private txO9 ConvertDummyEdge(INode sourceContainer, INode targetContainer, txO9 masterEdge)
        {
            // The key combines the master edge with each end's master node and collapsed flag, so
            // the same master edge has separate folded-edge state for every combination of folded
            // ends.
            var sourceState = p(sourceContainer);
            bool sourceCollapsed = sourceState.a();

            var targetState = p(targetContainer);
            bool targetCollapsed = targetState.a();

            var key = new GxYm(masterEdge, sourceState.s3gX, sourceState.a(), targetState.s3gX, targetState.a());

            // Stored folded-edge state for that key, if the manager has any, lets the factory
            // reuse its port templates and port labels when it creates dummy ports.
            M3Pn converterItem = N0CQ().H0Cn(key) ? N0CQ().c0Ct(key) : null;
            var factory = new DummyEdgeFactory(this, sourceContainer, targetContainer, masterEdge, converterItem);
            // The converter must call exactly one factory method: G0Cf creates a new dummy edge,
            // F0Cd merges into an existing one, and e0CL excludes the edge. Calling a second one
            // makes the factory throw.
            f().D0Cj(factory, this, masterEdge, sourceContainer, sourceCollapsed, targetContainer, targetCollapsed);
            txO9 res = factory.result;
            // Returning without any factory call is rejected, because result would be null without
            // the edge being excluded.
            if (res == null && !factory.excluded)
                throw new NotSupportedException("IFoldingEdgeConverter needs to call exactly one Add method!");

            // For an excluded edge the key is handed to the manager's d(...) and null is returned.
            if( factory.excluded )
            {
                v3x0.d( key );
            }
            return res;
        }

        /// <summary>
        /// Used by ReconnectDummyEdge when a converter leaves an end without a port. The port is
        /// not entered in viewToMasterPort, so V3c9 removes it again once no edge uses it.
        /// </summary>
        private YxZ2 AddCenterPort(INode node)
        {
            // to avoid port reps lying outside their owner, the new port reps are put at the node's center
            YxZ2 port = Xx6i.yxvR(viewGraph, node, mxor.qxov(node.Layout), VoidPortStyle.Instance, null);
            OnPortAdded(port);
            return port;
        }

        /// <summary>
        /// fires the port added event
        /// </summary>
        /// <param name="port">the view port</param>
        private void OnPortAdded(YxZ2 port)
        {
            if(PortAdded != null)
                PortAdded(this, new vxXj<YxZ2>(port));
        }

        /// <summary>
        /// adds a port to the view graph
        /// </summary>
        /// <param name="owner">the owner of the port</param>
        /// <param name="location">the location for the port</param>
        /// <param name="style">the style for the port</param>
        /// <param name="tag">the tag for the port</param>
        /// <returns>the created port instance</returns>
        private YxZ2 AddPort(INode owner, fxZm location, uxZs style, object tag)
        {
            // Creates an unmapped port, which this class counts as a dummy port; the dummy edge
            // factory uses it for missing edge ends.
            YxZ2 port = viewGraph.r0of(owner, location, style, tag);
            OnPortAdded(port);
            return port;
        }

        /// <summary>
        /// adds a port label to the view graph
        /// </summary>
        /// <param name="owner">the owner of the label</param>
        /// <param name="text">the label text</param>
        /// <param name="param">the label layout parameter</param>
        /// <param name="style">the label style</param>
        /// <param name="size">the preferred size</param>
        /// <param name="tag">the tag for the label</param>
        /// <returns>the created label instance</returns>
        private sxyv AddPortLabel(YxZ2 owner, String text, Tx8L param, WxZ6 style, SizeD size, object tag)
        {
            sxyv label = viewGraph.AddLabel(owner, text, param, style, size, tag);
            OnLabelAdded( label );
            return label;
        }

        /// <summary>
        /// Lists dummy view edges between sourceNode and targetNode, as merge candidates for a
        /// converter. Outgoing edges from sourceNode's ports that end at targetNode are always
        /// checked; with includeDanglingEdges, incoming edges that start at targetNode are checked
        /// as well. Local copies (V3gh false) are skipped, and a non-null predicate filters
        /// further.
        /// </summary>
        internal IEnumerable<txO9> T3c3(bool includeDanglingEdges, Predicate<txO9> predicate, INode sourceNode, INode targetNode)
        {
            var graph = viewGraph;
            List<txO9> list = new List<txO9>();
            List<txO9> list2 = list;

            // Iterate all ports of the source node
            foreach (YxZ2 port in sourceNode.S0yk)
            {
                // Iterate all outgoing edges
                foreach (txO9 edge in Xx6i.Bxvd(graph, port))
                {
                    if (edge.TargetPort.Owner != targetNode)
                        continue;
                    if (!e(edge).V3gh)
                        continue;
                    if (predicate == null || predicate(edge))
                        list.Add(edge);
                }
                if (!includeDanglingEdges)
                    continue;
                // Iterate all incoming edges
                foreach (txO9 edge in Xx6i.ixvf(graph, port))
                {
                    if (edge.SourcePort.Owner != targetNode)
                        continue;
                    if (!e(edge).V3gh)
                        continue;
                    if (predicate == null || predicate(edge))
                        list2.Add(edge);
                }
            }
            return list;
        }

        #region conversion services

        /// <summary>
        /// Creates a new dummy edge. With stored folded-edge state for the key, the edge takes that
        /// state's style and appearance and the key's master ports are updated through N33o;
        /// otherwise it takes the master edge's style, and RegisterEdgeState plus
        /// InitializeFoldedEdge create the state.
        /// </summary>
        private txO9 AddConvertedEdge( YxZ2 sourcePort, YxZ2 targetPort, txO9 masterEdge)
        {
            GxYm key = E3c0(masterEdge, sourcePort, targetPort);

            bool hasExplicitMapping = v3x0.H0Cn( key );
            M3Pn converterItem = null;
            txO9 edge;
            if (hasExplicitMapping)
            {
                converterItem = v3x0.c0Ct( key );
                v3x0.N33o(key, s0C1<YxZ2>(sourcePort), s0C1<YxZ2>(targetPort));
                edge = viewGraph.lSog(sourcePort, targetPort, converterItem.S3EL, masterEdge.Tag);
            }
            else
            {
                edge = viewGraph.lSog(sourcePort, targetPort, masterEdge.Style, masterEdge.Tag);
            }
            // Map and state entries exist before EdgeAdded fires, so handlers can already resolve
            // the master edge.
            masterToViewEdge.Add( masterEdge, edge );
            o3gm edgeData = new o3gm();
            edgeData.y3gs(masterEdge);
            // V3gh marks the edge as a dummy edge; F0Ck, RemoveViewEdge and the master handlers
            // branch on it.
            edgeData.V3gh = true;
            viewEdgeStates.Add(edge, edgeData);

            OnEdgeAdded(edge);

            if( !hasExplicitMapping )
            {
                RegisterEdgeState(key, edge);
                InitializeFoldedEdge(edge, edgeData);
            }
            else
            {
                CopyEdge( converterItem.S3Ec(), edge );
                UpdateFoldedEdge(edge, edgeData);
            }
            return edge;
        }

        /// <summary>
        /// fires the edge added event
        /// </summary>
        /// <param name="edge">the view edge</param>
        private void OnEdgeAdded(txO9 edge)
        {
            if(EdgeAdded != null)
                EdgeAdded(this,new vxXj<txO9>(edge));
        }

        /// <summary>
        /// Copies the master edge's bends, labels, tag and style onto the view edge, then registers
        /// that appearance with the manager under key, together with the master ports of both view
        /// ends (null for dummy ports).
        /// </summary>
        private void RegisterEdgeState(GxYm key, txO9 edge)
        {
            txO9 masterEdge = key.KxYn;
            CopyEdge( masterEdge, edge );

            YxZ2 sourcePort = edge.SourcePort;
            YxZ2 targetPort = edge.TargetPort;
            v3x0.b33Z(key, edge, s0C1<YxZ2>(sourcePort), s0C1<YxZ2>(targetPort));
        }

        /// <summary>
        /// Builds the folded-edge key from the master edge plus, for each view end, the owner's
        /// master node and collapsed flag. Example: a master edge from A, hidden in collapsed G, to
        /// B, shown expanded, yields (edge, G, true, B, false).
        /// </summary>
        internal GxYm E3c0(txO9 masterEdge, YxZ2 sourcePort, YxZ2 targetPort)
        {
            INode sourceNode = (INode) sourcePort.Owner;
            INode targetNode = (INode) targetPort.Owner;
            S3gp sState = p(sourceNode);
            S3gp tState = p(targetNode);

            var key = new GxYm(masterEdge, sState.s3gX, sState.a(), tState.s3gX, tState.a());
            return key;
        }

        /// <summary>
        /// copies bends, labels, tag and style of the sample edge to the given edge
        /// </summary>
        private void CopyEdge( txO9 sample, txO9 edge)
        {
            // Existing bends and labels are removed first, so the view edge ends up exactly like
            // the sample.
            while( edge.Bends.Count > 0 )
                viewGraph.Remove( edge.Bends[0] );

            while( edge.Labels.Count > 0 )
                viewGraph.Remove( edge.Labels[0] );

            int i = 0;
            foreach(WxLX sampleBend in sample.Bends)
            {
                // Bends are inserted at indices 0, 1, 2 in sample order. Their tags are set under
                // itemInTagChange so OnBendTagChanged does not send them anywhere.
                WxLX bend = viewGraph.Q0o8( edge, cxou.Ux5E(sampleBend.Location), i++ );
                try
                {
                    itemInTagChange = bend;
                    bend.Tag = sampleBend.Tag;
                }
                finally
                {
                    itemInTagChange = null;
                }
            }

            foreach( sxyv label in sample.Labels )
            {
                // Copied labels are reported but not entered in the label maps, unlike those from
                // AddViewLabel.
                sxyv newLabel = viewGraph.AddLabel(edge, label.Text, label.LayoutParameter, label.Style, label.PreferredSize, label.Tag);
                OnLabelAdded( newLabel );
            }

            try
            {
                itemInTagChange = edge;
                edge.Tag = sample.Tag;
            }
            finally
            {
                itemInTagChange = null;
            }
            viewGraph.o0oj(edge, sample.Style);
        }

        /// <summary>
        /// Copies labels, bounds, tag and style of src onto dst. nodeInLayoutChange and
        /// itemInTagChange are set so OnNodeBoundsChanged and OnNodeTagChanged ignore these writes;
        /// sizehint maps the new labels to src's labels. Collapsed nodes pass the folder node's
        /// k3S2 as src with sizehint false.
        /// </summary>
        private void CopyNode(INode src, INode dst, bool sizehint)
        {
            CopyLabels( src, dst, sizehint );
            GxoV srcBounds = src.Layout;
            nodeInLayoutChange = dst;
            try
            {
                viewGraph.G0ol(dst, mxor.cxoI(srcBounds));
                itemInTagChange = dst;
                dst.Tag = src.Tag;
            }
            finally
            {
                itemInTagChange = null;
                nodeInLayoutChange = null;
            }
            viewGraph.o0oj(dst, src.Style);
        }

        /// <summary>
        /// copies the labels
        /// </summary>
        /// <param name="srcOwner">the source label owner</param>
        /// <param name="dstOwner">the target label owner</param>
        /// <param name="sizehint">if true the new labels are mapped to the source labels</param>
        private void CopyLabels( zxZu srcOwner, zxZu dstOwner, bool sizehint)
        {
            // remove all labels from target
            while(dstOwner.Labels.Count > 0)
            {
                // Removed labels lose their entries in both maps, so no stale mapping can resolve
                // to a deleted view label.
                sxyv dstLabel = dstOwner.Labels[ 0 ];
                sxyv srcLabel;
                if(viewToMasterLabel.TryGetValue(dstLabel, out srcLabel))
                {
                    viewToMasterLabel.Remove(dstLabel);
                    masterToViewLabel.Remove(srcLabel);
                }
                viewGraph.Remove(dstLabel);
            }

            foreach(sxyv srcLabel in srcOwner.Labels)
            {
                sxyv dstLabel = viewGraph.AddLabel(dstOwner, srcLabel.Text, srcLabel.LayoutParameter, srcLabel.Style, srcLabel.PreferredSize, srcLabel.Tag);
                if(sizehint)
                {
                    viewToMasterLabel.Add(dstLabel, srcLabel);
                    masterToViewLabel.Add(srcLabel, dstLabel);
                }
                OnLabelAdded( dstLabel );
            }
        }

        /// <summary>
        /// fires the label added event
        /// </summary>
        /// <param name="label">the added label</param>
        private void OnLabelAdded( sxyv label )
        {
            if( LabelAdded != null )
                LabelAdded(this, new vxXj<sxyv>(label));
        }

        /// <summary>
        /// adds a view edge that mirrors the given master edge
        /// </summary>
        /// <param name="edge">the master edge</param>
        /// <param name="sourcePort">the view source port</param>
        /// <param name="targetPort">the view target port</param>
        private txO9 AddLocalEdge(txO9 edge, YxZ2 sourcePort, YxZ2 targetPort)
        {
            // Copies a master edge whose ends are both shown expanded. V3gh stays false, and every
            // bend and label is mapped one to one so later master changes reach them.
            txO9 resEdge = viewGraph.lSog(sourcePort, targetPort, edge.Style, edge.Tag);

            masterToViewEdge.Add(edge, resEdge);

            o3gm edgeInfo = new o3gm();
            edgeInfo.y3gs(edge);
            viewEdgeStates.Add(resEdge, edgeInfo);

            OnEdgeAdded(resEdge);

            foreach( WxLX bend in edge.Bends )
            {
                // bend.Index is not used, because indices have to be exactly 0..n-1 for the Bends API
                AddBend(resEdge, bend, resEdge.Bends.Count, cxou.Ux5E(bend.Location));
            }

            foreach( sxyv label in edge.Labels )
            {
                AddViewLabel(resEdge, label);
            }

            return resEdge;
        }

        /// <summary>
        ///   adds a view bend for the given master bend unless it already exists
        /// </summary>
        /// <param name="viewEdge">the view edge to which the bend is added</param>
        /// <param name="masterBend">the bend</param>
        /// <param name="index">the position inside the edge's bend collection</param>
        /// <param name="location">the location of the bend</param>
        /// <returns>the view bend</returns>
        private WxLX AddBend(txO9 viewEdge, WxLX masterBend, int index, PointD location)
        {
            // An already mapped master bend returns its existing view bend, so a repeated
            // notification does not duplicate it.
            if(! masterToViewBend.ContainsKey(masterBend))
            {
                WxLX viewBend = viewGraph.Q0o8(viewEdge, location, index);
                try
                {
                    itemInTagChange = viewBend;
                    viewBend.Tag = masterBend.Tag;
                }
                finally
                {
                    itemInTagChange = null;
                }

                masterToViewBend.Add( masterBend, viewBend );
                viewToMasterBend.Add( viewBend, masterBend );
                return viewBend;
            }
            return masterToViewBend[ masterBend ];
        }

        #endregion

        #region utilities

        /// <summary>
        /// returns all the descendants of <paramref name="local"/>
        /// </summary>
        /// <param name="graph">the underlying graph structure</param>
        /// <param name="local">given node to get the descendants from</param>
        /// <param name="expanded">determines whether the children of a group node are included</param>
        /// <returns>a list of the descendants</returns>
        private static List<INode> CollectDescendants( ox6I graph, INode local, Predicate<INode> expanded)
        {
            // Depth-first walk with an explicit stack. Each node is listed before its children,
            // and a group's children are pushed only if expanded approves the group (a null
            // predicate approves every group). local itself is never listed. Example: under R,
            // collapsed G and expanded H with child X give H, X and G, but none of G's children.
            List<INode> nodes = new List<INode>();

            List<INode> frontier = new List<INode>();
            // start with the given node's children
            frontier.AddRange( graph.j0jn( local ) );
            while( frontier.Count > 0 )
            {
                INode node = frontier[ frontier.Count - 1 ];
                frontier.RemoveAt( frontier.Count - 1 );
                nodes.Add( node );

                if( !graph.z0jh( node ) )
                    continue;
                if(expanded != null)
                {
                    // is the node expanded?
                    if(!expanded(node))
                        continue;
                }
                // add all of its children
                if( graph.j0jn( node ).Count > 0 )
                    frontier.AddRange( graph.j0jn( node ) );
            }
            return nodes;
        }

        /// <summary>
        /// returns all the group node descendants of <paramref name="local"/>
        /// </summary>
        private static List<INode> CollectGroupDescendants(ox6I graph, INode local, Predicate<INode> expanded)
        {
            // Same walk restricted to groups: only group children are pushed, so non-group nodes
            // never appear in the result.
            List<INode> nodes = new List<INode>();
            List<INode> frontier = new List<INode>();
            foreach(INode node in graph.j0jn(local))
                if( graph.z0jh( node ) )
                    frontier.Add(node);

            while( frontier.Count > 0 )
            {
                INode node = frontier[frontier.Count - 1];
                frontier.RemoveAt(frontier.Count - 1);
                nodes.Add(node);

                if( !graph.z0jh( node ) )
                    continue;
                if( expanded != null )
                {
                    if(!expanded(node))
                        continue;
                }
                if( graph.j0jn( node ).Count > 0 )
                {
                    foreach(INode child in graph.j0jn(node))
                        if( graph.z0jh( child ) )
                            frontier.Add(child);
                }
            }
            return nodes;
        }

        /// <summary>
        /// Returns the wrapper, which is the graph clients work with; F0Ck and J0Cp check
        /// membership against it.
        /// </summary>
        public ox6I BS2U()
        {
            return graphWrapper;
        }

        #endregion

        #region folding view members

        /// <summary>
        /// notifies that a node has been collapsed
        /// </summary>
        protected void a3c8(vxXj<INode> args)
        {
            if (Collapsed != null)
                Collapsed(this, args);
        }

        /// <summary>
        /// notifies that a node has been expanded
        /// </summary>
        protected void s3ca(vxXj<INode> args)
        {
            if (Expanded != null)
                Expanded(this, args);
        }

        /// <summary>
        ///   notifies the caller that a property changed
        /// </summary>
        /// <param name="args">the event</param>
        protected void a3cf(PropertyChangedEventArgs args)
        {
            if(PropertyChanged!=null)
                PropertyChanged(this, args);
        }

        /// <summary>
        ///   backing folding manager
        /// </summary>
        public W3xJ N0CQ()
        {
            return v3x0;
        }

        /// <summary>
        ///   the local root of this view in the master graph
        /// </summary>
        public INode J0Cv()
        {
            return c3xy;
        }

        /// <summary>
        /// sets the local root of this view
        /// </summary>
        /// <param name="value">the new local root</param>
        public void j0C2(INode value)
        {
            // Setting the current root does nothing. A non-null root must belong to the master
            // hierarchy, and null is accepted.
            if(c3xy != value)
            {
                if(value != null && !v3x0.g3gZ.BSo8(value))
                    throw new ArgumentOutOfRangeException("value","The new local root needs to be part of the master's hierarchy!");
                // With navigational undo enabled and an undo engine present, a unit that calls
                // SetLocalRoot with the old and new root is added before the change.
                if(J0CI())
                {
                    PxX7 undoEngine = v3x0.p33d();
                    if(undoEngine!=null)
                        undoEngine.W04E(new a3Mp<INode>("SetLocalRoot", new a3Mp<INode>.t3Mn( SetLocalRoot ), c3xy, value));
                }
                ChangeLocalRoot(value);
            }
        }

        /// <summary>
        /// sets a new local root <paramref name="value"/> during undo and redo
        /// </summary>
        /// <param name="value">
        ///   new local root to be set
        /// </param>
        private void SetLocalRoot( INode value )
        {
            // Runs during undo and redo. If value is null or still in the master graph and z0jh
            // accepts it, the root changes normally.
            if(value == null || v3x0.Q3g8.BSo8(value))
            {
                if(v3x0.Q3g8.z0jh(value))
                {
                    if(c3xy != value)
                        ChangeLocalRoot(value);
                    return;
                }
            }
            // Otherwise the root is stored as it is, and a valid view becomes invalid and empty,
            // raising "Invalid" once.
            c3xy = value;
            if(o3xC)
            {
                // folded graph becomes invalid
                o3xC = false;
                a3cf(new PropertyChangedEventArgs("Invalid"));
                ClearAll();
            }
        }

        /// <summary>
        /// sets a new local root <paramref name="newRoot"/>
        /// </summary>
        /// <param name="newRoot">
        ///   new local root to be set
        /// </param>
        private void ChangeLocalRoot( INode newRoot )
        {
            // Picks one of three strategies. An ancestor of the old root keeps the current view
            // and adds the outer part when every node on the path is expanded, and rebuilds
            // otherwise. A node shown expanded in the view cuts the view down to its subtree. Any
            // other root, or an invalid view, causes a full rebuild.
            INode oldRoot = c3xy;
            c3xy = newRoot;
            INode ancestor = oldRoot;
            if(o3xC)
            {
                // Walks up from the old root looking for newRoot; the loop ends at the top when
                // newRoot is no ancestor.
                while(ancestor != null)
                {
                    ancestor = v3x0.Q3g8.X0jD(ancestor);
                    if(ancestor == newRoot)
                    {
                        // the new local root is an ancestor of the old one
                        INode node = oldRoot;
                        bool expanded = true;
                        // Checks each node from the old root up to, but not including, newRoot.
                        // Example: old root C under B under A, new root A: C and B are checked,
                        // and if either is collapsed the view is rebuilt instead.
                        while(expanded && node != newRoot)
                        {
                            expanded = GetExpandedState(node);
                            node = v3x0.Q3g8.X0jD(node);
                        }
                        if(expanded)
                            ExpandToAncestor(oldRoot, newRoot);
                        else
                            Rebuild(newRoot);
                        a3cf(LocalRootChangedArgs);
                        return;
                    }
                }
                INode viewNode;
                // A new root shown expanded here already has its subtree in the view, so
                // everything else is removed through ShowSubtree.
                if(masterToViewNode.TryGetValue(newRoot, out viewNode) && !p(viewNode).a())
                {
                    // the new local root is shown expanded in this view
                    ShowSubtree(viewNode);
                    a3cf(LocalRootChangedArgs);
                    return;
                }
            }

            // A rebuild also repairs an invalid view; "Invalid" is raised only if validity
            // actually changed.
            bool wasValid = o3xC;
            o3xC = true;
            Rebuild(newRoot);
            a3cf(LocalRootChangedArgs);
            if(wasValid != o3xC)
                a3cf(new PropertyChangedEventArgs("Invalid"));
        }

        /// <summary>
        /// Clears everything and repopulates. c3xy is set in between because Populate reads it, and
        /// expandedStates survives, so folding choices persist across rebuilds.
        /// </summary>
        private void Rebuild(INode localRoot)
        {
            ClearAll();
            c3xy = localRoot;
            Populate();
        }

        /// <summary>
        /// Empties the view graph and every map except expandedStates.
        /// </summary>
        private void ClearAll()
        {
            Xx6i.Lx66(viewGraph);
            viewNodeStates.Clear();
            viewEdgeStates.Clear();
            viewToMasterBend.Clear();
            viewToMasterLabel.Clear();
            viewToMasterPort.Clear();
            masterToViewNode.Clear();
            masterToViewEdge.Clear();
            masterToViewBend.Clear();
            masterToViewPort.Clear();
            masterToViewLabel.Clear();
            representatives.Clear();
        }

        /// <summary>
        /// removes everything but the subtree of the given view node which becomes the new top level
        /// </summary>
        /// <param name="viewRoot">the view node of the new local root</param>
        private void ShowSubtree(INode viewRoot)
        {
            // Collects all view nodes, descending everywhere except into viewRoot, so its
            // descendants are not in the list.
            List<INode> nodes = CollectDescendants(hierarchy.a(), null, candidate => candidate != viewRoot);
            hierarchy.a(viewRoot, (INode)null);
            // Runs in reverse so children go before their parents. Each node's edges are removed
            // first, because RemoveViewNodeCore throws when edges with state remain.
            for(int i = nodes.Count - 1; i >= 0; i--)
            {
                INode node = nodes[i];
                if(node == viewRoot)
                    continue;
                foreach(txO9 edge in new List<txO9>(viewGraph.D0lF(node, Hxv2.All)))
                {
                    if(viewGraph.BSo8(edge))
                        RemoveViewEdgeAndPorts(edge, e(edge));
                }
                S3gp state = p(node);
                INode masterNode = state.s3gX;
                // A collapsed node also drops the representatives of its hidden group descendants.
                if(state.a())
                    RemoveDescendantRepresentatives(masterNode);
                representatives.Remove(masterNode);
                RemoveViewNode(node);
            }
            // After the sweep, viewRoot's own children are passed to hierarchy with a null node,
            // then its edges and viewRoot itself are removed, so only its former descendants
            // remain in the view.
            foreach(INode child in new List<INode>(hierarchy.J3Mf(viewRoot)))
                hierarchy.a(child, (INode)null);
            foreach(txO9 edge in new List<txO9>(viewGraph.D0lF(viewRoot, Hxv2.All)))
            {
                if(viewGraph.BSo8(edge))
                    RemoveViewEdgeAndPorts(edge, e(edge));
            }
            representatives.Remove(N3cl(viewRoot));
            RemoveViewNode(viewRoot);
        }

        /// <summary>
        /// adds the part of the hierarchy between the old local root and its ancestor that became the new local root
        /// </summary>
        private void ExpandToAncestor( INode oldRoot, INode newRoot )
        {
            // The snapshot of nodes at the hierarchy's null level is taken before anything is
            // added, so only the old top-level nodes are later handed to hierarchy with the node
            // created for oldRoot.
            List<INode> topLevelNodes = new List<INode>(hierarchy.J3Mf(null));
            // The predicate stops at oldRoot, whose subtree is already in the view, and at
            // collapsed groups.
            List<INode> nodeList = CollectDescendants(v3x0.g3gZ, newRoot, candidate => candidate != oldRoot && GetExpandedState(candidate));
            // oldRoot itself is created separately below as an expanded group, so it must not go
            // through CreateRepresentatives.
            nodeList.Remove(oldRoot);
            List<txO9> list = CreateRepresentatives(nodeList, newRoot, candidate => GetExpandedState(candidate) || candidate == oldRoot);
            // c3xy is already newRoot here, so n(...) gives null when oldRoot's master parent is
            // the new root, which makes oldRoot top level.
            INode parent = n(v3x0.g3gZ.X0jD(oldRoot));
            INode createdNode = AddViewNode(oldRoot, parent, true, true);
            representatives[oldRoot] = createdNode;

            // Each former top-level node is passed to hierarchy with createdNode.
            foreach(INode node in topLevelNodes)
                hierarchy.a(node, createdNode);

            foreach(txO9 edge in list)
            {
                ConvertEdge(edge);
            }
            // Edges at oldRoot itself were not collected by CreateRepresentatives, so they are
            // converted separately.
            foreach(txO9 edge in v3x0.g3gZ.D0lF( oldRoot, Hxv2.All ))
            {
                ConvertEdge(edge);
            }
        }

        /// <summary>
        /// retrieves the master node of the provided view <paramref name="node"/>.
        /// </summary>
        /// <param name="node">the view node to get the master for</param>
        /// <returns>the master node</returns>
        internal INode N3cl(INode node)
        {
            // null stands for the local root, the reverse of n(), which maps the local root to
            // null.
            if( node == null )
                return c3xy;
            S3gp state = p( node );
            return state != null ? state.s3gX : null;
        }

        /// <summary>
        ///   determines the master edges that the given view edge represents.
        /// </summary>
        /// <param name="dummyEdge">the view edge</param>
        /// <returns>the master edges</returns>
        public IEnumerable<txO9> w0CA( txO9 dummyEdge)
        {
            // A dummy edge yields all merged master edges, a local copy its single master edge.
            // Edges without state throw, with a message that depends on whether the edge is in the
            // view graph.
            var edgeData = e(dummyEdge);
            if (edgeData != null)
            {
                if (edgeData.V3gh)
                    return edgeData.b();
                else
                    return new pxhZ<txO9>(edgeData.d());
            } 

            if (viewGraph.BSo8(dummyEdge))
                throw new ArgumentException("There is no information about this edge available.", "dummyEdge");
            else
                throw new ArgumentException("There edge is not part of this folding view graph.", "dummyEdge");
        }

        /// <summary>
        /// retrieves the view node of the provided master <paramref name="masterNode"/>.
        /// </summary>
        /// <param name="masterNode">the master node to get the view node for</param>
        /// <returns>the view node</returns>
        internal INode n(INode masterNode)
        {
            // The local root has no view node and gives null; master nodes not shown here give
            // null as well.
            if(masterNode == c3xy)
                return null;
            INode viewNode;
            masterToViewNode.TryGetValue( masterNode, out viewNode );
            return viewNode;
        }

        /// <summary>
        /// retrieves the matching item in the master graph
        /// </summary>
        /// <param name="item">the view item to retrieve the matching master item for</param>
        /// <returns>the matching item in the master graph</returns>
        public TItem s0C1<TItem>(TItem item) where TItem : class, GxZi
        {
            // Nodes and edges resolve through their state objects: a collapsed node yields its
            // master group node, a dummy edge its first master edge. Ports, labels and bends use
            // the reverse maps, so dummy ports and folder labels give null. An item of the master
            // graph throws instead of returning null.
            if(item is INode)
            {
                S3gp state = p((INode) (object) item);
                if(state != null)
                    return (TItem) (object) state.s3gX;
                return default(TItem);
            }
            else if(item is txO9)
            {
                o3gm state = e((txO9) (object) item);
                if(state != null)
                    return (TItem) (object) state.e();
                return default(TItem);
            }
            else if(item is YxZ2)
            {
                // The check on the manager's g3gZ separates master items passed by mistake from
                // unmapped view items, which simply return null.
                YxZ2 masterPort;
                viewToMasterPort.TryGetValue((YxZ2) (object) item, out masterPort);
                if(masterPort == null && v3x0.g3gZ.BSo8(item))
                    throw new ArgumentException("The item should be part of the folding view graph.", "item");
                return (TItem) (object) masterPort;
            }
            else if(item is sxyv)
            {
                sxyv masterLabel;
                viewToMasterLabel.TryGetValue((sxyv) (object) item, out masterLabel);
                if(masterLabel == null && v3x0.g3gZ.BSo8(item))
                    throw new ArgumentException("The item should be part of the folding view graph.", "item");
                return (TItem) (object) masterLabel;
            }
            else if(item is WxLX)
            {
                WxLX masterBend;
                viewToMasterBend.TryGetValue((WxLX) (object) item, out masterBend);
                if(masterBend == null && v3x0.g3gZ.BSo8(item))
                    throw new ArgumentException("The item should be part of the folding view graph.", "item");
                return (TItem) (object) masterBend;
            }
            if(item == null)
                throw new ArgumentNullException("item");
            throw new ArgumentException("Argument needs to be either node, edge, label, bend, or port", "item");
        }

        /// <summary>
        /// retrieves the master item for the view <paramref name="item"/> provided.
        /// </summary>
        /// <param name="item">the view item to get the master item for</param>
        /// <returns>the corresponding master item or null if not found</returns>
        [CanBeNull]
        internal GxZi o3cr(GxZi item)
        {
            // Lenient form of s0C1: it never throws and returns null for unknown, foreign or
            // unsupported items.
            if(item is INode)
            {
                S3gp state;
                viewNodeStates.TryGetValue((INode) (object) item, out state);
                if(state != null)
                    return state.s3gX;
                return null;
            }
            else if(item is txO9)
            {
                o3gm state;
                viewEdgeStates.TryGetValue((txO9) (object) item, out state);
                if(state != null)
                    return state.e();
                return null;
            }
            else if(item is YxZ2)
            {
                YxZ2 result;
                viewToMasterPort.TryGetValue((YxZ2) (object) item, out result);
                return result;
            }
            else if(item is sxyv)
            {
                sxyv result2;
                viewToMasterLabel.TryGetValue((sxyv) (object) item, out result2);
                return result2;
            }
            else if(item is WxLX)
            {
                WxLX result3;
                viewToMasterBend.TryGetValue((WxLX) (object) item, out result3);
                return result3;
            }
            else
                return null;
        }

        /// <summary>
        ///   determines whether a view item is a dummy item.
        /// </summary>
        /// <param name="item">the item of interest</param>
        /// <returns>true if the given item is not a plain copy of a master item</returns>
        public bool F0Ck(GxZi item)
        {
            // "Dummy" means a collapsed node, a dummy edge or a bend on one, a port without a
            // master port, or a label without a master label. Labels on collapsed nodes are
            // unmapped and therefore count, while folder ports are mapped and do not.
            if(item is INode)
            {
                S3gp state = p((INode) (object) item);
                if(state == null)
                    throw new ArgumentException("The item is not in this view.", "item");
                return state.a();
            }
            else if(item is txO9)
            {
                o3gm state2 = e((txO9) (object) item);
                if(state2 == null)
                    throw new ArgumentException("The item is not in this view.", "item");
                return state2.V3gh;
            }
            else if(item is WxLX)
            {
                o3gm state3 = e(((WxLX) (object) item).Owner);
                if(state3 == null)
                    throw new ArgumentException("The item is not in this view.", "item");
                return state3.V3gh;
            }
            else if(item is YxZ2)
            {
                // Ports and labels are checked against the wrapper graph first, so items from
                // elsewhere throw instead of looking like dummies.
                if(!BS2U().BSo8(item))
                    throw new ArgumentException("The item is not in this view.", "item");
                return !viewToMasterPort.ContainsKey((YxZ2) (object) item);
            }
            else if(item is sxyv)
            {
                if(!BS2U().BSo8(item))
                    throw new ArgumentException("The item is not in this view.", "item");
                return !viewToMasterLabel.ContainsKey((sxyv) (object) item);
            }
            throw new ArgumentOutOfRangeException("item", "Argument [" + item + "] must be of type INode, IEdge, IPort, IBend, or ILabel.");
        }

        /// <summary>
        /// retrieves the matching item in this view
        /// </summary>
        /// <param name="item">the master item or folding state to retrieve the matching view item for</param>
        /// <returns>the matching item in this view</returns>
        public TItem q0CT<TItem>(TItem item) where TItem : class, GxZi
        {
            // The direct master-to-view maps are tried first; a null result means item may be a
            // folding state object instead.
            TItem viewItem = GetViewItem<TItem>(item);
            if (viewItem != null)
                return viewItem;

            // For a label, its jxy2 state is found through PxaH.TxaJ, and its owner type decides
            // the lookup: folder node label, dummy edge label, folder port label, end point label,
            // or a port owner resolved recursively.
            if (item is sxyv)
            {
                jxy2 labelState = PxaH.TxaJ<jxy2>((VxaX)item);
                if (labelState == null)
                    return default(TItem);
                N3SU folderNode = labelState.Owner as N3SU;
                if (folderNode != null)
                    return (TItem)(object)GetFolderNodeLabel(new wxYk(labelState.Vxym(), folderNode.Y3SD));
                M3Pn foldedEdge = labelState.Owner as M3Pn;
                if (foldedEdge != null)
                    return (TItem)(object)GetDummyEdgeLabel(new rxYp(labelState.Vxym(), foldedEdge.b3EE()));
                r3gY folderPort = labelState.Owner as r3gY;
                if (folderPort != null)
                    return (TItem)(object)GetFolderPortLabel(folderPort.b(), labelState.Vxym());
                C303 endPoint = labelState.Owner as C303;
                if (endPoint != null)
                    return (TItem)(object)GetEndPointLabel(new MxtV((object)endPoint.c().D3Ej == endPoint, endPoint.c().b3EE()), labelState.Vxym());
                m30K portOwner = labelState.Owner as m30K;
                if (portOwner != null)
                    return (TItem)(object)q0CT<YxZ2>(portOwner.a());
                return default(TItem);
            }
            else if (item is WxLX)
            {
                // A bend state points at a folded edge; the bend is taken by index from the dummy
                // edge that still matches the folded-edge key.
                fxLD bendState = PxaH.TxaJ<fxLD>((VxaX)item);
                if (bendState == null)
                    return default(TItem);
                txO9 dummyEdge = GetDummyEdge(bendState.Owner.b3EE());
                if (dummyEdge == null)
                    return default(TItem);
                return (TItem)(object)dummyEdge.Bends[bendState.Index];
            }
            else if (item is YxZ2)
            {
                C303 endPoint = PxaH.TxaJ<C303>((VxaX)item);
                if (endPoint != null)
                    return (TItem)(object)GetEndPointPort(new MxtV(endPoint == (object)endPoint.c().D3Ej, endPoint.c().b3EE()));
                r3gY folderPort = PxaH.TxaJ<r3gY>((VxaX)item);
                if (folderPort == null)
                    return default(TItem);
                // A folder port resolves only while its node is shown collapsed in this view.
                if (GetCollapsedViewNode(folderPort.a().Y3SD) == null)
                    return default(TItem);
                return (TItem)(object)GetViewItem<YxZ2>(folderPort.b());
            }
            else if (item is txO9)
            {
                M3Pn foldedEdge = PxaH.TxaJ<M3Pn>((VxaX)item);
                if (foldedEdge == null)
                    return default(TItem);
                return (TItem)(object)GetDummyEdge(foldedEdge.b3EE());
            }
            else if (item is INode)
            {
                N3SU folderNode = PxaH.TxaJ<N3SU>((VxaX)item);
                if (folderNode != null)
                    return (TItem)(object)GetCollapsedViewNode(folderNode.Y3SD);
            }
            return default(TItem);
        }

        /// <summary>
        /// Master-to-view form of s0C1; view items passed by mistake throw, and unshown master
        /// items give null.
        /// </summary>
        private TItem GetViewItem<TItem>(TItem item) where TItem : class, GxZi
        {
            if(item is INode)
            {
                INode viewNode;
                masterToViewNode.TryGetValue((INode) (object) item, out viewNode);
                if(viewNode == null && viewGraph.BSo8((INode) (object) item))
                    throw new ArgumentException("The item should be part of the master graph.", "item");
                return (TItem) (object) viewNode;
            }
            else if(item is txO9)
            {
                txO9 viewEdge;
                masterToViewEdge.TryGetValue((txO9) (object) item, out viewEdge);
                if(viewEdge == null && viewGraph.BSo8((txO9) (object) item))
                    throw new ArgumentException("The item should be part of the master graph.", "item");
                return (TItem) (object) viewEdge;
            }
            else if(item is YxZ2)
            {
                YxZ2 viewPort;
                masterToViewPort.TryGetValue((YxZ2) (object) item, out viewPort);
                if(viewPort == null && viewGraph.BSo8(item))
                    throw new ArgumentException("The item should be part of the master graph.", "item");
                return (TItem) (object) viewPort;
            }
            else if(item is sxyv)
            {
                sxyv viewLabel;
                masterToViewLabel.TryGetValue((sxyv) (object) item, out viewLabel);
                if(viewLabel == null && viewGraph.BSo8(item))
                    throw new ArgumentException("The item should be part of the master graph.", "item");
                return (TItem) (object) viewLabel;
            }
            else if(item is WxLX)
            {
                WxLX viewBend;
                masterToViewBend.TryGetValue((WxLX) (object) item, out viewBend);
                if(viewBend == null && viewGraph.BSo8(item))
                    throw new ArgumentException("The item should be part of the master graph.", "item");
                return (TItem) (object) viewBend;
            }
            if(item == null)
                throw new ArgumentNullException("item");
            throw new ArgumentException("Argument needs to be either node, edge, label, bend, or port", "item");
        }

        /// <summary>
        /// Marks the view invalid (raising "Invalid" only if it was valid), drops the root, empties
        /// the view and unregisters it from the manager through E3gP.
        /// </summary>
        public void Dispose()
        {
            if(o3xC)
            {
                o3xC = false;
                a3cf(new PropertyChangedEventArgs("Invalid"));
            }

            c3xy = null;

            ClearAll();
            // remove from manager
            v3x0.E3gP(this);
        }

        /// <summary>
        /// Creates a node through the manager so it exists in the master graph, then returns its
        /// view node. The parent must be a shown, expanded node of this view; a null parent maps to
        /// the local root through N3cl, so the node lands at this view's top level.
        /// </summary>
        public INode J0Cp([CanBeNull] INode parent = null, RectD? bounds = null, [Fxfb] Fxkm style = null, [CanBeNull] object tag = null)
        {
            if (parent != null && !BS2U().BSo8(parent))
            {
                throw new ArgumentException("Parent node must be part of the current folded graph view", "parent");
            }
            if (parent != null && F0Ck(parent))
            {
                throw new ArgumentException("Parent node must be expanded", "parent");
            }
            // Missing bounds default to the origin with the wrapper's default node size; a missing
            // style defaults to the wrapper's default style.
            if (!bounds.HasValue)
                bounds = new RectD(PointD.Origin, BS2U().B0oo.Size);
            if (style == null)
                style = BS2U().B0oo.I0y5();
            INode masterParent = N3cl(parent);
            ox6I masterGraph = v3x0.Q3g8;
            // The master node keeps the requested top-left corner but takes the master graph's
            // default size and style; the view bounds and style as given are passed to n3xs too.
            var rect = new RectD(bounds.Value.TopLeft, masterGraph.B0oo.Size);
            Fxkm masterStyle = masterGraph.B0oo.I0y5();
            var result = v3x0.n3xs(masterParent, rect, bounds.Value, masterStyle, style, tag);
            return n(result);
        }

        /// <summary>
        /// updates the layout of the view node of the given master node
        /// </summary>
        /// <param name="masterNode">the master node whose layout changed</param>
        internal void z3c5(INode masterNode)
        {
            // Copies master bounds onto the view node unless the node is being changed from the
            // view side (nodeInLayoutChange) or T3WG reports it.
            INode viewNode = n(masterNode);
            if(viewNode != null && viewNode != nodeInLayoutChange && !graphWrapper.T3WG(viewNode))
            {
                nodeInLayoutChange = viewNode;
                try
                {
                    viewGraph.G0ol(viewNode, mxor.cxoI(masterNode.Layout));
                }
                finally
                {
                    nodeInLayoutChange = null;
                }
            }
        }

        public object Lookup( System.Type type )
        {
            if( type == typeof( e3E1 ) )
                return this;
            else
                return null;
        }

        public void d0CH( INode groupNode )
        {
            // Accepts a master or a view node. A master node not shown here only gets true cached,
            // so it opens when it appears later.
            if( v3x0.Q3g8.BSo8( groupNode ) )
            {
                INode viewNode = n(groupNode);
                if(viewNode == null)
                {
                    // not shown in this view -> only store the expanded state
                    expandedStates[ groupNode ] = true;
                    return;
                }
                groupNode = viewNode;
            }
            // An already expanded node is left alone. Otherwise an o3eb undo unit is added first
            // when navigational undo is on.
            S3gp state = p(groupNode);
            if(state == null)
                throw new ArgumentException("The node does not belong to this graph.","groupNode");
            if(!state.a())
                return;
            if(J0CI())
            {
                PxX7 undoEngine = v3x0.p33d();
                if(undoEngine!= null)
                    undoEngine.W04E(new o3eb(this, state.s3gX));
            }
            Expand( groupNode, state );
        }

        private void Expand(INode viewNode, S3gp state)
        {
            // State and cache flip first. That makes GetPortState classify this node's ports as
            // Expanded and lets later GetExpandedState calls treat the group as open.
            state.a( false );
            expandedStates[state.s3gX] = true;

            // CopyNode with sizehint replaces the folder labels with mapped copies of the master
            // labels and restores master bounds, tag and style.
            CopyNode(state.s3gX, viewNode, true);
            viewGraph.B0oQ( viewNode, true );

            // A snapshot is needed because removing edges can remove ports from this node, for
            // example through V3c9 on a self-loop's other end.
            foreach( YxZ2 port in new List<YxZ2>(viewNode.S0yk) )
            {
                // The port may already be gone through an earlier removal, so membership is
                // checked before each step.
                if( !viewGraph.BSo8( port ) )
                    continue;
                foreach( txO9 edge in new List<txO9>( Xx6i.Bxvd(viewGraph, port) ) )
                {
                    o3gm info = e(edge);
                    RemoveEdgeItemMappings( edge );
                    YxZ2 target = edge.TargetPort;
                    RemoveViewEdge(edge, info);
                    V3c9(target);
                }
                if( !viewGraph.BSo8( port ) )
                    continue;
                foreach( txO9 edge in new List<txO9>( Xx6i.ixvf(viewGraph, port) ) )
                {
                    o3gm info = e(edge);
                    RemoveEdgeItemMappings( edge );
                    YxZ2 source = edge.SourcePort;
                    RemoveViewEdge(edge, info);
                    V3c9( source );
                }
                if( !viewGraph.BSo8( port ) )
                    continue;
                V3c9( port );
            }

            // Each master port of a shown node already has a mapped view port from AddViewNode, so
            // the indexer finds it; the port gets its master appearance back with mapped labels.
            if( state.s3gX.S0yk.Count > 0 )
            {
                foreach( YxZ2 masterPort in state.s3gX.S0yk )
                {
                    YxZ2 viewPort = masterToViewPort[masterPort];
                    CopyPort( masterPort, viewPort, true );
                }
            }

            // The hidden children are added now that the group counts as expanded; nested groups
            // still follow their own cached state.
            Predicate<INode> predicate = GetExpandedState;
            IList<INode> nodeList = CollectDescendants(v3x0.g3gZ, N3cl(viewNode), predicate);
            AddNodes( nodeList );
            var edges = new List<txO9>();
            // Edges leaving the subtree are gathered with a null map, so representatives stays as
            // it is. The group's own edges are added too, since at the folder node they were dummy
            // edges as well.
            CollectMovedEdges( state.s3gX, viewNode, edges, null );
            edges.AddRange( v3x0.g3gZ.D0lF( state.s3gX, Hxv2.All ) );
            foreach( txO9 edge in edges )
            {
                ConvertEdge(edge);
            }
            s3ca( new vxXj<INode>( viewNode ) );
        }

        internal void V3c9( YxZ2 port )
        {
            // Only unmapped ports that no edge uses anymore are removed; mapped ports stay even
            // without edges.
            if(!viewToMasterPort.ContainsKey( port ))
            {
                // remove unused dummy port
                if( viewGraph.D0lF( port, Hxv2.All ).Count == 0 )
                {
                    viewGraph.Remove( port );
                    viewToMasterPort.Remove( port );
                }
            }
        }

        public void T0CJ( INode groupNode )
        {
            if( v3x0.Q3g8.BSo8( groupNode ) )
            {
                INode viewNode = n(groupNode);
                if( viewNode == null )
                {
                    // not shown in this view -> only store the collapsed state
                    expandedStates[ groupNode ] = false;
                    return;
                }
                groupNode = viewNode;
            }
            // Same dispatch as d0CH, storing false for a master node that is not shown here.
            S3gp state = p(groupNode);
            if(state == null)
                throw new ArgumentException("The node does not belong to this graph.","groupNode");
            if(state.a())
                return;
            // Besides already collapsed nodes, view nodes whose master node is not a group are
            // left as they are. Otherwise an a3ee undo unit is added when navigational undo is on.
            if(!v3x0.Q3g8.z0jh(state.s3gX))
                return;
            if(J0CI())
            {
                PxX7 undoEngine = v3x0.p33d();
                if(undoEngine!=null)
                    undoEngine.W04E(new a3ee( this, state.s3gX ));
            }
            Collapse( groupNode, state );
        }

        private void Collapse(INode viewNode, S3gp state)
        {
            // Flipping the state first makes GetPortState classify this node's ports as Collapsed
            // when the recorded edges are converted at the end.
            state.a( true );
            expandedStates[state.s3gX] = false;
            H3Mb oldHierarchy = hierarchy;
            
            // remove and record children
            var children = new List<INode>();

            // remove local edges and record the master edges
            var edges = new List<txO9>();

            // The node's own edges go first, with a null owner, so their dummy ports on either
            // side are checked by V3c9.
            RemoveEdges( viewGraph.D0lF(viewNode, Hxv2.All), edges, null );
            children.AddRange( oldHierarchy.J3Mf( viewNode ) );

            // Descendants are removed leaves first. A child that still has children pushes them
            // and is visited again once they are gone, so RemoveViewNodeCore never meets a node
            // with remaining descendants.
            while(children.Count > 0)
            {
                INode child = children[ children.Count - 1 ];
                if( oldHierarchy.J3Mf( child ).Count > 0 )
                {
                    children.AddRange( oldHierarchy.J3Mf( child ) );
                    continue;
                }

                // Passing child as owner keeps V3c9 away from dummy ports on child, which is
                // removed right after.
                RemoveEdges( viewGraph.D0lF(child, Hxv2.All), edges, child );
                S3gp childState = p( child );
                // Hidden groups, including everything already folded below a collapsed child, are
                // re-pointed to viewNode, so G3Ez reports their nodes as Folded under the new
                // folder node.
                if( v3x0.Q3g8.z0jh( childState.s3gX ) )
                {
                    representatives[childState.s3gX] = viewNode;
                    if( childState.a() )
                    {
                        foreach( INode descendant in zxzq.yxzO(v3x0.g3gZ).uxzr(childState.s3gX) )
                        {
                            if( v3x0.g3gZ.z0jh( descendant ) )
                                representatives[descendant] = viewNode;
                        }
                    }
                }
                RemoveNodeItemMappings( child );
                RemoveViewNodeCore( child, childState.s3gX );
                children.RemoveAt( children.Count - 1 );
            }

            // Every label is removed through index 0 and unmapped, clearing the way for the folder
            // appearance.
            for( int i = viewNode.Labels.Count - 1; i >= 0; i-- )
            {
                sxyv label = viewNode.Labels[ 0 ];
                sxyv masterLabel;
                if( viewToMasterLabel.TryGetValue( label, out masterLabel ) )
                {
                    viewToMasterLabel.Remove( label );
                    masterToViewLabel.Remove( masterLabel );
                }
                viewGraph.Remove( label );
            }

            // N0Cs is queried before j0CF is called, and the stored answer decides between
            // updating existing folder state and initializing new state.
            bool hasFolderState = v3x0.N0Cs(state.s3gX);
            N3SU folderNode = v3x0.j0CF(state.s3gX);
            CopyNode( folderNode.k3S2(), viewNode, false );
            if( hasFolderState )
                UpdateFolderNode( folderNode, viewNode, state.s3gX );
            else
                InitializeFolderNode( folderNode, viewNode, state.s3gX );

            hierarchy.a( viewNode, false );
            // Mapped ports stay mapped but take their appearance from the folder node's port
            // states, with unmapped labels.
            if( state.s3gX.S0yk.Count > 0 )
            {
                foreach( YxZ2 masterPort in state.s3gX.S0yk )
                {
                    YxZ2 viewPort = masterToViewPort[masterPort];
                    SxZH portState = folderNode.k3Sv(masterPort);
                    CopyPort( portState.H0yo(), viewPort, false );
                }
            }
            // Re-converting turns edges that leave the subtree into dummy edges at viewNode and
            // drops those inside it.
            foreach( txO9 edge in edges )
            {
                ConvertEdge( edge );
            }
            // collapsed event notification
            a3c8( new vxXj<INode>( viewNode ) );
        }

        /// <summary>
        /// removes the given view edges and optionally records their master edges
        /// </summary>
        private void RemoveEdges( IListEnumerable<txO9> edges, List<txO9> masterEdges, INode owner )
        {
            // Removes view edges and, if masterEdges is given, records the master edges they stood
            // for: all of them for a merged dummy edge, the single one otherwise. A copy of the
            // list is iterated because removal changes the graph.
            if(edges.Count == 0)
                return;
            foreach( var edge in new List<txO9>(edges) )
            {
                if( !viewGraph.BSo8( edge ) )
                    continue;
                o3gm state = e( edge );
                RemoveEdgeItemMappings( edge );

                if(masterEdges != null)
                {
                    // Merged dummy edges (more than one master) contribute every master edge, so
                    // each is converted again on its own.
                    if(state.a() > 1)
                        masterEdges.AddRange( state.b() );
                    else
                        masterEdges.Add( state.d() );
                }
                YxZ2 targetPort = edge.TargetPort;
                YxZ2 sourcePort = edge.SourcePort;
                RemoveViewEdge( edge, state );
                // take care of referencing dummy ports
                if(state.V3gh)
                {
                    if(sourcePort.Owner != owner)
                        V3c9(sourcePort);
                    if(targetPort.Owner != owner)
                        V3c9(targetPort);
                }
            }
        }

        private void RemoveViewEdge(txO9 edge, o3gm state)
        {
            // A local copy unmaps its single master edge. A dummy edge with no master just
            // disappears; one with a single master unmaps it; a merged one also unmaps its master
            // bends.
            if(! state.V3gh)
            {
                viewGraph.Remove( edge );
                masterToViewEdge.Remove( state.d() );
            }
            else if(state.a() == 0)
            {
                viewGraph.Remove( edge );
            }
            else if(state.a() <= 1)
            {
                txO9 masterEdge = state.d();
                viewGraph.Remove(edge);
                masterToViewEdge.Remove(masterEdge);
            }
            else
            {
                viewGraph.Remove( edge );
                foreach( txO9 masterEdge in state.b() )
                {
                    RemoveMasterEdgeMapping( masterEdge );
                }
            }
            viewEdgeStates.Remove( edge );
        }

        private void RemoveMasterEdgeMapping( txO9 masterEdge )
        {
            // Only master-to-view entries are cleared here; view-side bend and label entries are
            // cleared by RemoveEdgeItemMappings.
            foreach( WxLX bend in masterEdge.Bends )
            {
                masterToViewBend.Remove( bend );
            }
            masterToViewEdge.Remove( masterEdge );
        }

        /// <summary>
        /// Must run while the edge still exists, because its bends and labels are enumerated to
        /// find the entries to drop in both maps.
        /// </summary>
        private void RemoveEdgeItemMappings(txO9 viewEdge)
        {
            // remove map entries for all bends and labels
            foreach( WxLX viewBend in viewEdge.Bends )
            {
                WxLX masterBend;
                if( viewToMasterBend.TryGetValue(viewBend, out masterBend) )
                {
                    viewToMasterBend.Remove(viewBend);
                    masterToViewBend.Remove(masterBend);
                }
            }
            foreach( sxyv viewLabel in viewEdge.Labels )
            {
                sxyv masterLabel;
                if( viewToMasterLabel.TryGetValue(viewLabel, out masterLabel) )
                {
                    viewToMasterLabel.Remove(viewLabel);
                    masterToViewLabel.Remove(masterLabel);
                }
            }
        }


        /// <summary>
        /// overrides Object#ToString()
        /// </summary>
        /// <returns>result of the method</returns>
        public override String ToString()
        {
            // Prints "n/a" as the local root while the view is invalid.
            return "FoldingView{ LocalRoot: " + ( D0CU() ? "n/a" : "" + c3xy ) + "; Invalid: " + ( D0CU() ) + "; }";
        }

        /// <summary>
        /// removes the given view node with its mappings
        /// </summary>
        /// <param name="viewNode">the view node to remove</param>
        private void RemoveViewNode( INode viewNode)
        {
            // Unmaps labels and ports, then removes the node through RemoveViewNodeCore; the node
            // must be in viewNodeStates, or the indexer throws.
            RemoveNodeItemMappings(viewNode);
            S3gp state = viewNodeStates[ viewNode ];
            RemoveViewNodeCore( viewNode, state.s3gX );
        }

        /// <summary>
        /// Unmaps the node's labels, ports and port labels in both directions; the node's edges are
        /// handled separately by the callers.
        /// </summary>
        private void RemoveNodeItemMappings(INode viewNode)
        {
            // remove label maps
            foreach( sxyv label in viewNode.Labels )
            {
                sxyv masterLabel;
                if( viewToMasterLabel.TryGetValue( label, out masterLabel ) )
                {
                    masterToViewLabel.Remove(masterLabel);
                    viewToMasterLabel.Remove(label);
                }
            }
            // iterate over all ports
            foreach( YxZ2 port in viewNode.S0yk )
            {
                YxZ2 masterPort;
                if(viewToMasterPort.TryGetValue(port, out masterPort))
                {
                    viewToMasterPort.Remove(port);
                    masterToViewPort.Remove( masterPort );
                }
                // remove port label maps
                foreach( sxyv label in port.Labels )
                {
                    sxyv masterLabel;
                    if( viewToMasterLabel.TryGetValue( label, out masterLabel ) )
                    {
                        masterToViewLabel.Remove(masterLabel);
                        viewToMasterLabel.Remove(label);
                    }
                }
            }
        }

        /// <summary>
        /// removes the view node representing the master node without any further connectivity checks
        /// </summary>
        /// <param name="viewNode">the view node to remove</param>
        /// <param name="masterNode">the master node of the view node</param>
        private void RemoveViewNodeCore( INode viewNode, INode masterNode )
        {
            // Precondition: edges with state and mapped ports at this node must already be gone;
            // otherwise these checks throw ApplicationException.
            foreach( txO9 edge in viewGraph.D0lF(viewNode, Hxv2.All ) )
            {
                if( viewEdgeStates.ContainsKey( edge ) )
                    throw new System.ApplicationException( "Bug - this should not be the case!" );
            }
            foreach( YxZ2 port in viewNode.S0yk )
            {
                if( viewToMasterPort.ContainsKey( port ) )
                    throw new System.ApplicationException( "Bug - this should not be the case!" );
            }
            viewGraph.Remove( viewNode );
            viewNodeStates.Remove( viewNode );
            masterToViewNode.Remove( masterNode );
        }

        /// <summary>
        ///   determines whether a node is expanded in this <see cref="e3E1">folding view</see>
        /// </summary>
        /// <param name="groupNode">the node to retrieve the expansion state for</param>
        /// <returns>
        ///   true if the node is expanded
        /// </returns>
        public bool IsExpanded( INode groupNode )
        {
            // Master nodes answer from the cache or the predicate; view nodes answer from their
            // collapsed flag; null and the local root count as expanded. A view node without state
            // throws.
            if(v3x0.g3gZ.BSo8(groupNode))
                return GetExpandedState( groupNode );
            else if(groupNode != c3xy && groupNode != null)
            {
                S3gp s;
                if(( s = p( groupNode ) ) != null)
                    return !s.a();
                throw new ArgumentException("The node does not belong to this graph.","groupNode");
            }
            else
                return true;
        }

        /// <summary>
        ///   gets the state of the given view node
        /// </summary>
        /// <param name="viewNode">the view node to retrieve the state for</param>
        /// <returns>the state</returns>
        [CanBeNull]
        internal S3gp p( [Fxfb] INode viewNode )
        {
            // Returns null for nodes not in this view, but throws for nodes of the master graph,
            // which catches master and view items being mixed up.
            S3gp state;
            viewNodeStates.TryGetValue( viewNode, out state );
            if(state == null && v3x0.g3gZ.BSo8(viewNode))
                throw new ArgumentException("The argument needs to be part of the folding view graph.","slaveNode");
            return state;
        }

        /// <summary>
        ///   gets the state of the given view edge
        /// </summary>
        /// <param name="viewEdge">the view edge to retrieve the state for</param>
        /// <returns>the state</returns>
        internal o3gm e(txO9 viewEdge)
        {
            // Same contract for edges: null when unknown, an exception for master edges.
            o3gm state;
            viewEdgeStates.TryGetValue( viewEdge, out state );
            if(state == null && v3x0.g3gZ.BSo8(viewEdge))
                throw new ArgumentException("The argument needs to be part of the folding view graph.","slaveEdge");
            return state;
        }

        /// <summary>
        ///   whether this view is invalid.
        /// </summary>
        public bool D0CU()
        {
            // True once o3xC is cleared, for example when the local root is removed or stops being
            // a group.
            return ! o3xC;
        }

        /// <summary>
        ///   indicates whether navigational changes will add to the undo queue.
        /// </summary>
        public bool J0CI()
        {
            return enqueueNavigationalUndoUnits;
        }

        /// <summary>
        /// Setter for <see cref="J0CI"/>
        /// </summary>
        public void t0Ci( bool value )
        {
            // Raises the notification only on an actual change.
            if( value != enqueueNavigationalUndoUnits )
            {
                enqueueNavigationalUndoUnits = value;
                a3cf( new PropertyChangedEventArgs( "EnqueueNavigationalUndoUnits" ) );
            }
        }

        /// <summary>
        ///   determines whether to switch to the ancestor if the folding view gets invalid.
        /// </summary>
        public bool H0Cq()
        {
            return autoSwitchToAncestor;
        }

        /// <summary>
        /// Setter for <see cref="H0Cq"/>
        /// </summary>
        public void q0CO( bool value )
        {
            // Raises the notification only on an actual change; p3ci and D3cH read the flag before
            // switching to the parent.
            if( value != autoSwitchToAncestor )
            {
                autoSwitchToAncestor = value;
                a3cf( new PropertyChangedEventArgs( "AutoSwitchToAncestor" ) );
            }
        }
        #endregion

        #region eventhandler

        /// <summary>
        ///  node added eventhandler of the master graph
        /// </summary>
        /// <param name="sender">the instance firing the event</param>
        /// <param name="evt">the added node</param>
        internal void K3cN( object sender, vxXj<INode> evt )
        {
            // A master node was added. An invalid view becomes valid again when the lost root
            // reappears as a group; any other addition is ignored while invalid.
            INode masterNode = evt.Item;
            if(!o3xC)
            {
                if(masterNode == c3xy && v3x0.Q3g8.z0jh(masterNode))
                {
                    o3xC = true;
                    a3cf(new PropertyChangedEventArgs("Invalid"));
                }
                return;
            }
            // A node whose parent has no representative in this view lies outside the shown
            // subtree and is ignored.
            INode parent = v3x0.Q3g8.X0jD(masterNode);
            INode parentRep;
            if(!TryGetParentRepresentative(parent, out parentRep))
                return;
            bool isGroup = v3x0.Q3g8.z0jh(masterNode);
            // A null representative means top level and counts as expanded. Under a collapsed
            // representative the node stays hidden; a new group is recorded under that
            // representative, and its expanded state is cached now.
            if(!IsExpanded(parentRep))
            {
                representatives[parent] = parentRep;
                if(isGroup)
                {
                    representatives[masterNode] = parentRep;
                    GetExpandedState(masterNode);
                }
                return;
            }
            // If hierarchy.f does not accept the representative, it is passed to hierarchy with
            // true and recorded in representatives before the child is added.
            if(parentRep != null && !hierarchy.f(parentRep))
            {
                hierarchy.a(parentRep, true);
                representatives[parent] = parentRep;
            }
            INode viewNode;
            if(isGroup)
            {
                viewNode = AddViewNode(masterNode, parentRep, true, GetExpandedState(masterNode));
                representatives[masterNode] = viewNode;
            }
            else
                viewNode = AddViewNode(masterNode, parentRep, false, true);
            // The new view node is reported to graphWrapper after its ports and labels exist.
            graphWrapper.P3WM(viewNode);
        }

        /// <summary>
        /// Resolves the view parent for a child of masterParent. It returns true with null when
        /// masterParent is the local root, so the child goes to the top level. It returns false
        /// when masterParent is null while a root is set, when there is no representative, or when
        /// the representative has left the view graph.
        /// </summary>
        private bool TryGetParentRepresentative(INode masterParent, out INode representative)
        {
            if(masterParent == null && c3xy != null)
            {
                representative = null;
                return false;
            }
            if(masterParent == c3xy)
            {
                representative = null;
                return true;
            }
            if(!representatives.TryGetValue(masterParent, out representative))
            {
                representative = null;
                return false;
            }
            if(representative != null && !viewGraph.BSo8(representative))
            {
                representative = null;
                return false;
            }
            return representative != null;
        }

        /// <summary>
        /// node removed eventhandler of the master graph
        /// </summary>
        internal void p3ci( object sender, Q3SW evt )
        {
            // Removing the local root invalidates the view and, with H0Cq set, moves the root to
            // evt.Parent through j0C2, which rebuilds the view.
            if(evt.Item == c3xy)
            {
                o3xC = false;
                a3cf(new PropertyChangedEventArgs("Invalid"));
                if(H0Cq())
                    j0C2(evt.Parent);
            }

            // A shown node loses its item mappings, the representatives of its hidden groups and
            // its view node; a hidden node only loses representatives.
            INode viewNode = n(evt.Item);
            if(viewNode != null)
            {
                RemoveNodeItemMappings(viewNode);
                INode masterNode = evt.Item;
                RemoveDescendantRepresentatives(masterNode);
                RemoveViewNodeCore(viewNode, masterNode);
                representatives.Remove(masterNode);
            }
            else
            {
                INode masterNode = evt.Item;
                RemoveDescendantRepresentatives(masterNode);
                representatives.Remove(masterNode);
            }
        }

        /// <summary>
        /// Only groups that are still in the master graph and have children have group descendants
        /// to drop.
        /// </summary>
        private void RemoveDescendantRepresentatives( INode masterNode )
        {
            if( v3x0.g3gZ.BSo8( masterNode ) && v3x0.Q3g8.z0jh( masterNode ) && v3x0.Q3g8.j0jn( masterNode ).Count > 0 )
            {
                foreach(INode descendant in CollectGroupDescendants( v3x0.Q3g8, masterNode, null ))
                {
                    representatives.Remove( descendant );
                }
            }
        }

        /// <summary>
        /// node style changed eventhandler of the master graph
        /// </summary>
        internal void C3c6(object sender, GxXf<zaldaNia.Graph.INode, Fxkm> evt )
        {
            // A collapsed view node takes its style from folder state, so the folder node
            // converter runs instead of copying the master style.
            INode viewNode = n(evt.Item);
            if(viewNode != null && viewNode != c3xy)
            {
                S3gp state = p(viewNode);
                if(state.a())
                {
                    UpdateFolderNode(v3x0.j0CF(state.s3gX), viewNode, evt.Item);
                    return;
                }
                viewGraph.o0oj(viewNode, evt.Item.Style);
            }
        }

        /// <summary>
        /// The converter runs inside a using scope obtained from the manager's e().
        /// </summary>
        private void UpdateFolderNode( N3SU folderNode, INode viewNode, INode masterNode )
        {
            using (v3x0.e())
            {
                GetFolderNodeConverter().W0qK(folderNode, this, viewNode, masterNode);
            }
        }


        private void InitializeFolderNode(N3SU folderNode, INode viewNode, INode masterNode)
        {
            using (v3x0.e())
            {
                GetFolderNodeConverter().s0qj(folderNode, this, viewNode, masterNode);
            }
        }

        /// <summary>
        /// The folder node converter is always the manager's D3gQ; views have no converter of their
        /// own for nodes.
        /// </summary>
        private M3MF GetFolderNodeConverter()
        {
            return v3x0.D3gQ;
        }

        /// <summary>
        ///   group node state changed eventhandler of the master graph
        /// </summary>
        internal void D3cH( object sender, Q3SW evt )
        {
            // Master node changed between group and non-group.
            INode masterNode = evt.Item;
            INode parent = v3x0.Q3g8.X0jD(masterNode);
            INode viewNode = n(masterNode);
            bool isGroup = v3x0.Q3g8.z0jh(masterNode);
            // For the local root, becoming a group makes the view valid again, and losing group
            // status invalidates it and, with H0Cq set, moves the root to the parent.
            if(masterNode == J0Cv())
            {
                if(isGroup)
                {
                    if(!o3xC)
                    {
                        o3xC = true;
                        a3cf(new PropertyChangedEventArgs("Invalid"));
                    }
                }
                else if(o3xC)
                {
                    // folded graph becomes invalid
                    o3xC = false;
                    a3cf(new PropertyChangedEventArgs("Invalid"));
                    if(H0Cq())
                        j0C2( evt.Parent );
                }
                return;
            }
            // A hidden node only changes representatives: groups point to the parent's
            // representative, non-groups lose their entry.
            if(viewNode == null)
            {
                INode parentRep;
                if(TryGetParentRepresentative( parent, out parentRep ))
                {
                    if(isGroup)
                        representatives[masterNode] = parentRep;
                    else
                        representatives.Remove(masterNode);
                }
                return;
            }
            // A shown, expanded node only brings its group flag in line with the master, and
            // updates representatives accordingly.
            S3gp state = p( viewNode );
            if(!state.a())
            {
                bool isViewGroup = hierarchy.f( viewNode );
                if(isGroup != isViewGroup)
                {
                    if(!isViewGroup)
                    {
                        hierarchy.a( viewNode, true );
                        representatives[masterNode] = viewNode;
                    }
                    else
                    {
                        hierarchy.a( viewNode, false );
                        representatives.Remove( masterNode );
                    }
                }
                return;
            }
            // A collapsed node that is still a group needs nothing. One that stopped being a group
            // is replaced by a plain view node under the same parent, and its edges are converted
            // again.
            if(isGroup)
                return;
            // the collapsed node is no group node anymore
            representatives.Remove(masterNode);
            List<txO9> edges = new List<txO9>();
            RemoveEdges( viewGraph.D0lF(viewNode, Hxv2.All), edges, viewNode );
            // The parent view node is read before removal, because the new plain node goes under
            // the same parent.
            INode parentViewNode = hierarchy.e( viewNode );
            RemoveNodeItemMappings( viewNode );
            RemoveViewNodeCore( viewNode, state.s3gX );
            AddViewNode( state.s3gX, parentViewNode, false, false );
            foreach( txO9 edge in edges )
            {
                ConvertEdge(edge);
            }
        }

        /// <summary>
        ///  parent changed eventhandler of the master graph
        /// </summary>
        /// <param name="sender">the master graph hierarchy</param>
        /// <param name="evt">parent change related information</param>
        internal void O3cJ( object sender, Q3SW evt )
        {
            // Master parent change, ignored while invalid. evt.Parent is the old master parent and
            // parent the new one.
            if(!o3xC)
                return;
            INode masterNode = evt.Item;
            INode parent = v3x0.Q3g8.X0jD(masterNode);
            // A shown node leaves the view when the new parent has no representative; moves into a
            // folder node when the new parent's representative is collapsed; or is simply
            // reparented otherwise.
            INode viewNode = n(masterNode);
            if(viewNode != null)
            {
                INode parentRep;
                if(!TryGetParentRepresentative( parent, out parentRep ))
                {
                    RemoveSubtree( masterNode, viewNode );
                    return;
                }
                S3gp parentState;
                // The subtree disappears into the collapsed representative; edges leaving the new
                // parent's subtree are converted again so they attach to the folder node.
                if(parentRep != null && viewNodeStates.TryGetValue(parentRep, out parentState) && parentState.a())
                {
                    RemoveSubtree( masterNode, viewNode );
                    List<txO9> movedEdges = new List<txO9>();
                    CollectMovedEdges( parent, parentRep, movedEdges, representatives );
                    foreach( txO9 edge in movedEdges )
                        ConvertEdge( edge );
                    return;
                }
                hierarchy.a( viewNode, parentRep );
                return;
            }

            INode oldParentRep;
            // A hidden node: edges it took part in at the old representative must be detached
            // before it can show up elsewhere.
            bool oldParentShown = TryGetParentRepresentative( evt.Parent, out oldParentRep );
            INode newParentRep;
            if(!TryGetParentRepresentative( parent, out newParentRep ))
            {
                // Leaving the view entirely: its hidden groups lose their representatives and the
                // old representative's dummy edges are updated.
                if(!oldParentShown)
                    return;
                if(v3x0.Q3g8.z0jh( masterNode ))
                {
                    RemoveDescendantRepresentatives( masterNode );
                    representatives.Remove( masterNode );
                }
                ReconnectEdges( masterNode, oldParentRep );
                return;
            }
            // Moving between two parents with the same shown representative changes nothing
            // visible.
            if(newParentRep == oldParentRep && oldParentShown)
                return;
            if(oldParentShown)
                ReconnectEdges( masterNode, oldParentRep );

            S3gp newParentState;
            // A collapsed new representative absorbs the node; edges leaving the new parent's
            // subtree are converted again against it.
            if(newParentRep != null && viewNodeStates.TryGetValue(newParentRep, out newParentState) && newParentState.a())
            {
                List<txO9> movedEdges = new List<txO9>();
                CollectMovedEdges( parent, newParentRep, movedEdges, representatives );
                foreach( txO9 edge in movedEdges )
                    ConvertEdge( edge );
                return;
            }

            // sender is cast to ox6I here, so this handler expects the master graph hierarchy as
            // sender.
            bool isGroup = ((ox6I) sender).z0jh(masterNode);
            bool expanded = isGroup ? GetExpandedState( masterNode ) : false;
            INode newViewNode = AddViewNode( masterNode, newParentRep, isGroup, expanded );
            if(isGroup)
            {
                if(!expanded)
                {
                    List<txO9> movedEdges = new List<txO9>();
                    CollectMovedEdges( masterNode, newViewNode, movedEdges, representatives );
                    foreach( txO9 edge in movedEdges )
                        ConvertEdge( edge );
                }
                else
                {
                    IList<INode> nodes = CollectDescendants( v3x0.g3gZ, masterNode, GetExpandedState );
                    AddNodes( nodes );
                }
            }
            // Finally the node's own edges are converted, now that it has a view node.
            foreach( txO9 edge in v3x0.g3gZ.D0lF( masterNode, Hxv2.All ) )
            {
                ConvertEdge( edge );
            }
        }

        /// <summary>
        /// updates the edges at the old representative of a node that has been moved away from it
        /// </summary>
        /// <param name="masterNode">the moved master node</param>
        /// <param name="oldRepresentative">the view node that represented the master node</param>
        private void ReconnectEdges( [Fxfb] INode masterNode, [Fxfb] INode oldRepresentative )
        {
            // movedNodes holds the moved node and all its descendants, regardless of expansion,
            // because any of them may have contributed master edges to dummy edges at the old
            // representative.
            J3Mk<INode> movedNodes = new J3Mk<INode>( CollectDescendants( v3x0.Q3g8, masterNode, candidate => true ) );
            movedNodes.Add( masterNode );
            foreach( txO9 edge in new List<txO9>( viewGraph.D0lF( oldRepresentative, Hxv2.All ) ) )
            {
                if( !viewGraph.BSo8( edge ) )
                    continue;
                // Local copies are skipped; only dummy edges can stand for master edges inside the
                // moved subtree.
                o3gm state = e( edge );
                if( !state.V3gh )
                    continue;
                // A single-master dummy edge touching the moved set is removed with its unused
                // dummy ports.
                if( state.a() <= 1 )
                {
                    txO9 masterEdge = state.d();
                    if( movedNodes.Contains( (INode) masterEdge.SourcePort.Owner ) || movedNodes.Contains( (INode) masterEdge.TargetPort.Owner ) )
                        RemoveViewEdgeAndPorts( edge, state );
                    continue;
                }
                // A merged edge drops every master edge touching the moved set, iterating a copy
                // because z3gn changes the list.
                foreach( txO9 masterEdge in new List<txO9>( state.b() ) )
                {
                    if( movedNodes.Contains( Xx6i.wx61( masterEdge ) ) || movedNodes.Contains( Xx6i.wx6k( masterEdge ) ) )
                    {
                        state.z3gn( masterEdge );
                        RemoveMasterEdgeMapping( masterEdge );
                    }
                }
                if( state.a() == 0 )
                {
                    RemoveViewEdgeAndPorts( edge, state );
                    continue;
                }
                // If the folded-edge state's y3EM is no longer the edge's first master, T3EB gets
                // state.e(), and the converter then refreshes the edge.
                M3Pn foldedEdge = N0CQ().c0Ct( new GxYm( (o3Ps) this, edge ) );
                if( foldedEdge.y3EM() != state.e() )
                    foldedEdge.T3EB( state.e() );
                UpdateFoldedEdge( edge, state );
            }
        }

        /// <summary>
        /// removes the view items of a master node and its subtree
        /// </summary>
        /// <param name="masterNode">the master node</param>
        /// <param name="viewNode">the view node of the master node</param>
        private void RemoveSubtree( INode masterNode, INode viewNode )
        {
            // For groups, every hidden group descendant loses its representatives entry before the
            // shown descendants are removed.
            if(v3x0.Q3g8.z0jh(masterNode))
            {
                // The predicate descends only into groups that are shown and not collapsed, so the
                // list covers the descendants that have view nodes; reverse order removes children
                // before parents.
                List<INode> collapsedNodes = CollectDescendants(v3x0.Q3g8, masterNode, IsCollapsedInView);
                foreach(INode descendant in CollectGroupDescendants( v3x0.Q3g8, masterNode, null ))
                    representatives.Remove( descendant );
                representatives.Remove( masterNode );
                for(int i = collapsedNodes.Count - 1; i >= 0; i--)
                {
                    INode node = collapsedNodes[ i ];
                    INode descendantViewNode;
                    if(masterToViewNode.TryGetValue(node, out descendantViewNode))
                    {
                        RemoveEdges(Xx6i.Pxv8(viewGraph, descendantViewNode), null, descendantViewNode);
                        RemoveEdges(Xx6i.wxva(viewGraph, descendantViewNode), null, descendantViewNode);
                        RemoveViewNode(descendantViewNode);
                    }
                }
            }
            // Incoming and outgoing edges at the node are removed with the node as owner before
            // the node itself goes.
            RemoveEdges(Xx6i.Pxv8( viewGraph, viewNode ), null, viewNode );
            RemoveEdges(Xx6i.wxva( viewGraph, viewNode ), null, viewNode );
            RemoveViewNode( viewNode );
        }

        /// <summary>
        /// A mapped port whose appearance comes from the folder node's port state (k3Sv) rather
        /// than the master port; its labels stay unmapped.
        /// </summary>
        private YxZ2 AddFolderPort(INode viewNode, YxZ2 masterPort)
        {
            YxZ2 viewPort = AddViewPort(viewNode, masterPort);
            SxZH portState = v3x0.j0CF((INode) masterPort.Owner).k3Sv(masterPort);
            CopyPort( portState.H0yo(), viewPort, false );
            return viewPort;
        }

        /// <summary>
        /// Copies style, location and labels from source. sizehint maps the new labels to source's
        /// labels, used when source is a master port; folder port states leave them unmapped.
        /// </summary>
        private void CopyPort( YxZ2 source, YxZ2 viewPort, bool sizehint )
        {
            viewGraph.o0oj( viewPort, source.Style );
            portInLocationChange = viewPort; // ignore this change, not to get into an infinite loop
            viewGraph.v0oZ( viewPort, source.m0yL );
            portInLocationChange = null;
            CopyLabels( source, viewPort, sizehint );
        }

        private YxZ2 AddMappedPort(INode viewNode, YxZ2 masterPort)
        {
            return AddViewPort(viewNode, masterPort);
        }

        /// <summary>
        /// Creates a view port mirroring a master port, maps it both ways and mirrors its labels,
        /// which are mapped too.
        /// </summary>
        private YxZ2 AddViewPort( INode viewNode, YxZ2 masterPort )
        {
            YxZ2 port = viewGraph.r0of(viewNode, masterPort.m0yL, masterPort.Style, masterPort.Tag);
            masterToViewPort.Add(masterPort, port);
            viewToMasterPort.Add(port, masterPort);
            OnPortAdded(port);
            foreach( sxyv label in masterPort.Labels )
            {
                AddViewLabel(port, label);
            }
            return port;
        }

        /// <summary>
        /// adds a view label that mirrors the given master label
        /// </summary>
        /// <param name="owner">the view label owner</param>
        /// <param name="masterLabel">the master label</param>
        private sxyv AddViewLabel(zxZu owner, sxyv masterLabel)
        {
            // Mapped both ways, so later master label changes reach the copy and view-side tag
            // edits reach the master label.
            sxyv viewLabel = viewGraph.AddLabel(owner, masterLabel.Text, masterLabel.LayoutParameter, masterLabel.Style, masterLabel.PreferredSize, masterLabel.Tag);
            masterToViewLabel.Add( masterLabel, viewLabel );
            viewToMasterLabel.Add( viewLabel, masterLabel );
            OnLabelAdded( viewLabel );
            return viewLabel;
        }


        /// <summary>
        /// creates the view node for the given master node.
        /// </summary>
        /// <param name="masterNode">the master node</param>
        /// <param name="parent">the parent view node</param>
        /// <param name="layout">the layout of the new node</param>
        /// <param name="style">the style of the new node</param>
        /// <param name="isGroup">whether the master node is a group node</param>
        /// <param name="expanded">whether the node is expanded</param>
        /// <returns>the created view node</returns>
        private INode CreateViewNode( INode masterNode, INode parent, GxoV layout, Fxkm style, bool isGroup, bool expanded )
        {
            // Expanded groups and other nodes are created through two different hierarchy calls.
            INode viewNode;
            if(isGroup)
            {
                if(expanded)
                    viewNode = hierarchy.a(parent, mxor.cxoI(layout), style, masterNode.Tag);
                else
                    viewNode = hierarchy.b(parent, mxor.cxoI(layout), style, masterNode.Tag);
                // Every group, expanded or collapsed, is its own representative, so its hidden
                // children resolve to this view node through TryGetParentRepresentative.
                representatives[masterNode] = viewNode;
            }
            else
            {
                viewNode = hierarchy.b(parent, mxor.cxoI(layout), style, masterNode.Tag);
            }
            masterToViewNode.Add(masterNode, viewNode);

            S3gp state = new S3gp( masterNode );
            // D3gD is true only for collapsed groups.
            state.D3gD = isGroup && !expanded;
            viewNodeStates.Add( viewNode, state );

            // event notification
            OnNodeAdded( viewNode );
            return viewNode;
        }

        /// <summary>
        /// fires the node added event
        /// </summary>
        /// <param name="node">the node that has been added to this view</param>
        private void OnNodeAdded( INode node )
        {
            if(NodeAdded != null)
                NodeAdded(this,new vxXj<INode>(node));
        }

        /// <summary>
        /// tag changed eventhandler of the master graph
        /// </summary>
        internal void l3ct( Mxyi item, object oldValue, object newValue)
        {
            // q0CT also resolves folding state objects, so tags of folder and folded-edge items
            // reach their view items. The write is skipped when that view item started the change.
            if(item is GxZi)
            {
                GxZi viewItem = this.q0CT<GxZi>( (GxZi) item );
                if(viewItem != null && (object) viewItem != itemInTagChange)
                {
                    try
                    {
                        itemInTagChange = viewItem;
                        viewItem.Tag = newValue;
                    }
                    finally
                    {
                        itemInTagChange = null;
                    }
                }
            }
        }

        /// <summary>
        /// label text changed eventhandler of the master graph
        /// </summary>
        internal void H3cu( sxyv label, string oldText )
        {
            // q0CT gives null for master labels not shown here, which leaves the view unchanged.
            sxyv viewLabel = q0CT<sxyv>(label);
            if(viewLabel != null)
                viewGraph.P0od(viewLabel, label.Text);
        }

        /// <summary>
        /// bend removed eventhandler of the master graph
        /// </summary>
        internal void V3cz(object sender, vxXj<WxLX> args)
        {
            // Only mapped bends, those on local copies, are removed; bends of dummy edges come
            // from folded-edge state.
            WxLX viewBend;
            masterToViewBend.TryGetValue(args.Item, out viewBend);
            if(viewBend != null)
            {
                viewGraph.Remove( viewBend );
                masterToViewBend.Remove( args.Item );
                viewToMasterBend.Remove( viewBend );
            }
        }

        /// <summary>
        /// graph cleared eventhandler of the master graph
        /// </summary>
        internal void x3wW(object sender, System.EventArgs args)
        {
            // Clearing the master graph is forwarded to the view graph's M0rw.
            viewGraph.M0rw();
        }

        /// <summary>
        /// bend added eventhandler of the master graph
        /// </summary>
        internal void d3wP( object sender, vxXj<WxLX> evt )
        {
            // Only local copies get a mirrored bend: q0CT must find the view edge, O3Wj must not
            // report it, and the bend must not be mapped yet.
            txO9 edge = q0CT<txO9>( evt.Item.Owner );
            if(edge != null && !graphWrapper.O3Wj(edge) && !masterToViewBend.ContainsKey(evt.Item))
            {
                // A bend at the last position takes the last index directly; any other position is
                // computed by Xx6i.Jx6X.
                IListEnumerable<WxLX> bends = evt.Item.Owner.Bends;
                int index;
                if( bends[ bends.Count - 1 ] == evt.Item )
                    index = bends.Count - 1;
                else
                    index = Xx6i.Jx6X(evt.Item);

                WxLX viewBend = AddBend( edge, evt.Item, index, cxou.Ux5E(evt.Item.Location) );
                graphWrapper.L3WR( viewBend );
            }
        }

        /// <summary>
        /// label removed eventhandler of the master graph
        /// </summary>
        internal void J3wE( object sender, vxXj<sxyv> evt )
        {
            // Labels not mapped in this view are ignored.
            RemoveViewLabel( evt.Item );
        }

        private void RemoveViewLabel(sxyv masterLabel)
        {
            sxyv viewLabel;
            if(masterToViewLabel.TryGetValue(masterLabel, out viewLabel))
            {
                viewGraph.Remove( viewLabel );
                masterToViewLabel.Remove( masterLabel );
                viewToMasterLabel.Remove( viewLabel );
            }
        }

        /// <summary>
        /// label added eventhandler of the master graph
        /// </summary>
        internal void H3ww( object sender, vxXj<sxyv> evt )
        {
            // Ignored when the owner is not shown or the label is already mapped.
            zxZu viewOwner = q0CT<zxZu>(evt.Item.Owner);
            if(viewOwner == null || masterToViewLabel.ContainsKey(evt.Item))
                return;
            if(viewOwner is INode)
            {
                INode viewNode = (INode) viewOwner;
                S3gp state = p(viewNode);
                // A collapsed node shows folder-state labels, so the folder node converter is run
                // instead of adding a mirror.
                if(state.a())
                {
                    UpdateFolderNode(v3x0.j0CF(state.s3gX), viewNode, state.s3gX);
                    return;
                }
            }
            else if(viewOwner is txO9)
            {
                txO9 viewEdge = (txO9) viewOwner;
                o3gm edgeState = e( viewEdge );
                // A dummy edge shows folded-edge labels, so the converter refreshes it instead.
                if(edgeState.V3gh)
                {
                    UpdateFoldedEdge(viewEdge, edgeState);
                    return;
                }
            }
            else if(viewOwner is YxZ2)
            {
                YxZ2 viewPort = (YxZ2) viewOwner;
                INode viewNode = viewPort.Owner as INode;
                // A port on a collapsed node is a folder port, so its folder node is refreshed
                // instead.
                if( e(viewPort) == k30D.Collapsed && viewNode != null )
                {
                    INode masterNode = N3cl(viewNode);
                    UpdateFolderNode(v3x0.j0CF(masterNode), viewNode, masterNode);
                    return;
                }
            }
            // In all other cases a mapped mirror is added and reported to graphWrapper.
            sxyv viewLabel = AddViewLabel(viewOwner, evt.Item);
            graphWrapper.l3WB( viewLabel );
        }

        /// <summary>
        /// label style changed eventhandler of the master graph
        /// </summary>
        internal void v3wx(object sender, GxXf<sxyv, WxZ6> args)
        {
            // Style changes reach only mapped labels; folder and folded-edge labels change through
            // their own handlers.
            sxyv label;
            if(masterToViewLabel.TryGetValue(args.Item, out label))
            {
                viewGraph.o0oj(label, args.Item.Style);
            }
        }

        /// <summary>
        /// label model parameter changed eventhandler of the master graph
        /// </summary>
        internal void l3w3(object sender, GxXf<sxyv, Tx8L> args)
        {
            sxyv label;
            if(masterToViewLabel.TryGetValue(args.Item, out label))
            {
                viewGraph.d0oy(label, args.Item.LayoutParameter);
            }
        }

        /// <summary>
        /// port removed eventhandler of the master graph
        /// </summary>
        internal void K3wV(object sender, vxXj<YxZ2> args)
        {
            // Only mapped view ports are removed; dummy ports disappear through V3c9 when their
            // edges go.
            YxZ2 viewPort;
            YxZ2 port = args.Item;
            if(masterToViewPort.TryGetValue(port, out viewPort))
            {
                viewGraph.Remove( viewPort );
                masterToViewPort.Remove(port);
                viewToMasterPort.Remove(viewPort);
            }
        }

        /// <summary>
        /// port added eventhandler of the master graph
        /// </summary>
        internal void k3wg(object sender, vxXj<YxZ2> args)
        {
            INode viewOwner;

            YxZ2 masterPort = args.Item;
            INode masterOwner = masterPort.Owner as INode;
            // Only ports on shown owners that are not yet mapped are added.
            if(masterOwner != null && masterToViewNode.TryGetValue(masterOwner, out viewOwner) && !masterToViewPort.ContainsKey(args.Item))
            {
                // A collapsed owner gets a folder port with folder-state appearance, an expanded
                // owner a plain mirror; both are mapped to the master port and reported to
                // graphWrapper.
                if(p( viewOwner ).a())
                {
                    YxZ2 viewPort = AddFolderPort(viewOwner, masterPort);
                    graphWrapper.Q3Wb( viewPort );
                }
                else
                {
                    YxZ2 viewPort = AddMappedPort(viewOwner, masterPort);
                    graphWrapper.Q3Wb( viewPort );
                }
            }
        }

        /// <summary>
        /// port style changed eventhandler of the master graph
        /// </summary>
        internal void j3wS( object sender, GxXf<YxZ2, uxZs> args)
        {
            // A collapsed owner shows folder port state, so its folder node is refreshed instead
            // of copying the style.
            YxZ2 viewPort;
            masterToViewPort.TryGetValue(args.Item, out viewPort);
            if(viewPort != null)
            {
                INode viewNode = (INode) viewPort.Owner;
                S3gp state = p(viewNode);
                if(state.a())
                {
                    UpdateFolderNode(v3x0.j0CF(state.s3gX), viewNode, state.s3gX);
                    return;
                }
                viewGraph.o0oj(viewPort, args.Item.Style);
            }
        }

        /// <summary>
        /// edge removed eventhandler of the master graph
        /// </summary>
        internal void W3w0( object sender, vxXj<txO9> args )
        {
            // Ignored while the view is invalid.
            if(o3xC)
            {
                txO9 removedEdge = args.Item;
                txO9 viewEdge;
                masterToViewEdge.TryGetValue(removedEdge, out viewEdge);
                if(viewEdge != null)
                {
                    o3gm viewEdgeState = e(viewEdge);
                    // A merged dummy edge only drops this master edge; if the folded-edge state's
                    // y3EM pointed to it, T3EB gets the first remaining master, and the edge is
                    // refreshed.
                    if(viewEdgeState.a() > 1)
                    {
                        viewEdgeState.z3gn( removedEdge );
                        masterToViewEdge.Remove(removedEdge);
                        var foldedEdge = N0CQ().c0Ct(new GxYm((o3Ps)this, viewEdge));
                        if(foldedEdge.y3EM() == removedEdge)
                            foldedEdge.T3EB(viewEdgeState.e());
                        UpdateFoldedEdge(viewEdge, viewEdgeState);
                    }
                    else if(viewEdgeState.V3gh)
                    {
                        // A single-master dummy edge is removed together with its unused dummy
                        // ports.
                        RemoveViewEdgeAndPorts(viewEdge, viewEdgeState);
                    }
                    else
                    {
                        // A local copy is removed with its bend and label mappings.
                        RemoveEdgeItemMappings( viewEdge );
                        RemoveViewEdge(viewEdge, viewEdgeState);
                    }
                }
            }
        }


        /// <summary>
        /// edge added eventhandler of the master graph
        /// </summary>
        internal void c3we( object sender, vxXj<txO9> args )
        {
            // Ignored while invalid; shown edges are reported to graphWrapper along with the
            // original event.
            if(o3xC)
            {
                txO9 edge = ConvertEdge(args.Item);
                if(edge != null)
                {
                    graphWrapper.U3W5( sender, args, edge );
                }
            }
        }

        /// <summary>
        /// edge ports changed eventhandler of the master graph
        /// </summary>
        internal void I3wM( object sender, c3SV evt, bool reversed )
        {
            // An edge not yet shown is simply converted. Otherwise both new ends are classified
            // again.
            txO9 masterEdge = evt.Item;
            txO9 viewEdge;
            if(!masterToViewEdge.TryGetValue(masterEdge, out viewEdge))
            {
                ConvertEdge( masterEdge );
                return;
            }
            o3gm state = e(viewEdge);
            INode sourceOwner, targetOwner;
            S30F sourceState, targetState;
            YxZ2 sourcePort, targetPort;
            GetPortState(masterEdge.SourcePort, out sourceOwner, out sourceState, out sourcePort);
            GetPortState(masterEdge.TargetPort, out targetOwner, out targetState, out targetPort);
            // An end outside the view detaches the view edge from this master edge through
            // UpdateDummyEdge.
            if(sourceState == S30F.None || targetState == S30F.None)
            {
                UpdateDummyEdge(viewEdge, state, masterEdge);
                return;
            }

            bool local = sourceState == S30F.Expanded && targetState == S30F.Expanded;
            // A local copy that stays local is reconnected to the new mapped ports; otherwise it
            // is replaced by a dummy edge.
            if(!state.V3gh)
            {
                // changing local edge
                if(local)
                {
                    if(sourcePort == null || targetPort == null)
                        throw new NotSupportedException("Could not determine source and target port.");
                    viewGraph.x0ln(viewEdge, sourcePort, targetPort);
                    return;
                }
                // The local copy is removed with its mappings before ConvertDummyEdge creates the
                // replacement.
                RemoveEdgeItemMappings( viewEdge );
                RemoveViewEdge(viewEdge, state);
                ConvertDummyEdge(sourceOwner, targetOwner, masterEdge);
                return;
            }

            // changing dummy edge
            if(sourcePort == null && e(viewEdge.SourcePort) == k30D.Dummy && sourceOwner == viewEdge.SourcePort.Owner)
                sourcePort = viewEdge.SourcePort;
            // An end without a mapped port keeps the edge's current dummy port when that port
            // still sits on the same owner; the source end is handled the same way just above.
            if(targetPort == null && e(viewEdge.TargetPort) == k30D.Dummy && targetOwner == viewEdge.TargetPort.Owner)
                targetPort = viewEdge.TargetPort;

            if(local)
            {
                // A merged dummy edge gives up this master edge, whose new local copy is added
                // separately.
                if(state.a() != 1)
                {
                    state.z3gn(masterEdge);
                    RemoveMasterEdgeMapping(masterEdge);
                    M3Pn foldedEdge = N0CQ().c0Ct(new GxYm((o3Ps)this, viewEdge));
                    if(foldedEdge.y3EM() == masterEdge)
                        foldedEdge.T3EB(state.e());
                    UpdateFoldedEdge(viewEdge, state);
                    AddLocalEdge(masterEdge, sourcePort, targetPort);
                    return;
                }
                // A single dummy edge becomes a local copy in place: it is reconnected, old dummy
                // ports are pruned, V3gh is cleared, and bends, labels, tag and style are rebuilt
                // from the master edge with mappings.
                if(sourcePort == null || targetPort == null)
                    throw new NotSupportedException("Could not determine new local ports.");
                YxZ2 oldSourcePort = viewEdge.SourcePort;
                YxZ2 oldTargetPort = viewEdge.TargetPort;
                viewGraph.x0ln(viewEdge, sourcePort, targetPort);
                V3c9(oldSourcePort);
                V3c9(oldTargetPort);
                state.V3gh = false;
                txO9 sample = state.d();

                while(viewEdge.Bends.Count > 0)
                    viewGraph.Remove( viewEdge.Bends[ 0 ] );
                while( viewEdge.Labels.Count > 0 )
                    viewGraph.Remove( viewEdge.Labels[ 0 ] );

                // Bend indices restart at 0 so they run 0 to n-1 in master order.
                int index = 0;
                foreach(WxLX bend in sample.Bends)
                    AddBend(viewEdge, bend, index++, cxou.Ux5E(bend.Location));
                foreach(sxyv label in sample.Labels)
                    AddViewLabel(viewEdge, label);
                try
                {
                    itemInTagChange = viewEdge;
                    viewEdge.Tag = sample.Tag;
                }
                finally
                {
                    itemInTagChange = null;
                }
                viewGraph.o0oj(viewEdge, sample.Style);
                return;
            }

            // When evt's x3SS and j3Se equal the master edge's current ports, the method returns
            // without touching the view.
            if(evt.x3SS == masterEdge.SourcePort && evt.j3Se == masterEdge.TargetPort)
                return;

            // A merged dummy edge releases this master edge, which then gets its own dummy edge
            // through ConvertDummyEdge.
            if(state.a() > 1)
            {
                state.z3gn(masterEdge);
                RemoveMasterEdgeMapping(masterEdge);
                M3Pn foldedEdge = N0CQ().c0Ct(new GxYm((o3Ps)this, viewEdge));
                if(foldedEdge.y3EM() == masterEdge)
                    foldedEdge.T3EB(state.e());
                UpdateFoldedEdge(viewEdge, state);
                ConvertDummyEdge(sourceOwner, targetOwner, masterEdge);
                return;
            }

            // A single dummy edge is handed to the converter through m3eK. Default ports swap when
            // reversed; otherwise the current dummy port is kept when it still sits on the same
            // owner.
            YxZ2 oldSource = viewEdge.SourcePort;
            YxZ2 oldTarget = viewEdge.TargetPort;
            YxZ2 defaultSourcePort;
            if(reversed)
                defaultSourcePort = viewEdge.TargetPort;
            else if(e(viewEdge.SourcePort) == k30D.Dummy && sourceOwner == viewEdge.SourcePort.Owner)
                defaultSourcePort = viewEdge.SourcePort;
            else
                defaultSourcePort = null;
            YxZ2 defaultTargetPort;
            if(reversed)
                defaultTargetPort = viewEdge.SourcePort;
            else if(e(viewEdge.TargetPort) == k30D.Dummy && targetOwner == viewEdge.TargetPort.Owner)
                defaultTargetPort = viewEdge.TargetPort;
            else
                defaultTargetPort = null;

            m3eK factory = new m3eK(this, viewEdge, sourceOwner, targetOwner, defaultSourcePort, defaultTargetPort);
            txO9 result = f().D0Cj(factory, this, masterEdge, sourceOwner, sourceState != S30F.Expanded, targetOwner, targetState != S30F.Expanded);
            // The converter must call one factory method and return that call's result.
            if(factory.J3er == null && !factory.C3eZ)
                throw new NotSupportedException("Converter needs to call at least one of the methods from the factory.");
            if(result != factory.J3er)
                throw new NotSupportedException("Converter needs to return result of call to factory.");

            // When the edge is excluded or merged into another edge, the old edge goes. When
            // merged (F3el), this master edge joins the other edge's masters, its folded-edge key
            // is moved to that edge through T3Vt, and the edge is refreshed.
            if(factory.C3eZ || result != viewEdge)
            {
                RemoveViewEdgeAndPorts(viewEdge, state);
                if(factory.F3el)
                {
                    o3gm resultState = e(result);
                    resultState.y3gs(masterEdge);
                    masterToViewEdge.Add(masterEdge, result);
                    S3gp sourceViewState = p(sourceOwner);
                    S3gp targetViewState = p(targetOwner);
                    GxYm oldKey = new GxYm(masterEdge, sourceViewState.s3gX, sourceViewState.a(), targetViewState.s3gX, targetViewState.a());
                    GxYm newKey = new GxYm((o3Ps)this, result);
                    v3x0.T3Vt(oldKey, newKey);
                    UpdateFoldedEdge(result, resultState);
                }
                return;
            }
            // When the edge was reconnected to other ports, the old ones are pruned if they are
            // now unused dummy ports.
            if(result.SourcePort != oldSource || result.TargetPort != oldTarget)
            {
                V3c9(oldSource);
                V3c9(oldTarget);
            }
        }

        /// <summary>
        /// edge style changed eventhandler of the master graph
        /// </summary>
        internal void d3wB(object sender, GxXf<txO9, ExDs> args)
        {
            txO9 viewEdge;
            var masterEdge = args.Item;
            // A dummy edge's style comes from folded-edge state, so the converter refreshes it;
            // local copies take the master style directly.
            if(masterToViewEdge.TryGetValue(masterEdge, out viewEdge))
            {
                o3gm viewEdgeState = e(viewEdge);
                if(viewEdgeState.V3gh)
                    UpdateFoldedEdge(viewEdge, viewEdgeState);
                else
                    viewGraph.o0oj(viewEdge, masterEdge.Style);
            }
        }

        /// <summary>
        /// Called from m3eK.G0Cf. Missing ports become center dummy ports, and the key is
        /// recomputed for the new ends.
        /// </summary>
        private void ReconnectDummyEdge(txO9 viewEdge, INode sourceContainer, YxZ2 newSourcePort, INode targetContainer, YxZ2 newTargetPort)
        {
            o3gm state = e( viewEdge );
            if(newSourcePort == null)
                newSourcePort = AddCenterPort(sourceContainer);
            if(newTargetPort == null)
                newTargetPort = AddCenterPort(targetContainer);

            YxZ2 oldSourcePort = viewEdge.SourcePort;
            YxZ2 oldTargetPort = viewEdge.TargetPort;
            viewGraph.x0ln(viewEdge, newSourcePort, newTargetPort);
            GxYm key = E3c0( state.d(), newSourcePort, newTargetPort );

            // Without stored state for the new key, the edge registers fresh state copied from its
            // master edge and the converter initializes it.
            if(!v3x0.H0Cn( key ))
            {
                RegisterEdgeState(key, viewEdge);
                InitializeFoldedEdge(viewEdge, state);
                return;
            }
            // With stored state, the key's master ports are updated only if an end actually
            // changed, and the stored appearance is copied onto the edge.
            if(oldSourcePort != newSourcePort || oldTargetPort != newTargetPort)
                v3x0.N33o(key, s0C1<YxZ2>(newSourcePort), s0C1<YxZ2>(newTargetPort));
            CopyEdge( v3x0.c0Ct( key ).S3Ec(), viewEdge );
            UpdateFoldedEdge(viewEdge, state);
        }

        private void UpdateDummyEdge(txO9 viewEdge, o3gm state, txO9 masterEdge)
        {
            // A merged dummy edge drops this master edge, a single dummy edge is removed with its
            // ports, and a local copy is removed with its mappings.
            if(state.V3gh)
            {
                if(state.a() > 1)
                {
                    // remove the master edge from the represented edges
                    state.z3gn(masterEdge);
                    RemoveMasterEdgeMapping(masterEdge);
                    var foldedEdge = N0CQ().c0Ct(new GxYm((o3Ps)this, viewEdge));
                    if(foldedEdge.y3EM() == masterEdge)
                        foldedEdge.T3EB( state.e() );
                    UpdateFoldedEdge(viewEdge, state);
                    return;
                }
                RemoveViewEdgeAndPorts(viewEdge, state);
                return;
            }

            RemoveEdgeItemMappings( viewEdge );
            RemoveViewEdge(viewEdge, state);
        }

        /// <summary>
        /// Both ends are read before removal and are pruned afterwards if they were dummy ports
        /// left without edges.
        /// </summary>
        private void RemoveViewEdgeAndPorts(txO9 viewEdge, o3gm edgeInfo)
        {
            RemoveEdgeItemMappings( viewEdge );
            YxZ2 source = viewEdge.SourcePort;
            YxZ2 target = viewEdge.TargetPort;
            RemoveViewEdge(viewEdge, edgeInfo);
            V3c9(source);
            V3c9(target);
        }

        /// <summary>
        /// bend location changed eventhandler of the master graph
        /// </summary>
        internal void d3wK( WxLX masterBend )
        {
            // Only mapped bends, those on local copies, follow their master bends.
            WxLX viewBend;
            masterToViewBend.TryGetValue(masterBend, out viewBend);
            if(viewBend != null)
            {
                // prevent interactive cross changes
                if((object) viewBend != bendInLocationChange)
                {
                    try
                    {
                        bendInLocationChange = viewBend;
                        viewGraph.U0oa(viewBend, cxou.Ux5E(masterBend.Location));
                    }
                    finally
                    {
                        bendInLocationChange = null;
                    }
                }
            }
        }
        /// <summary>
        /// folder node bounds changed eventhandler
        /// </summary>
        internal void X3wj(INode masterNode, RectD bounds)
        {
            INode viewNode;
            if(masterToViewNode.TryGetValue(masterNode, out viewNode))
            {
                // Applied only when the bounds differ and the node is shown collapsed, so equal
                // bounds cause no view change.
                if(viewNode.Layout.X != bounds.X
                    || viewNode.Layout.Y != bounds.Y
                    || viewNode.Layout.Width != bounds.Width
                    || viewNode.Layout.Height != bounds.Height)
                {
                    S3gp state;
                    if(viewNodeStates.TryGetValue(viewNode, out state))
                    {
                        if(state.a())
                            viewGraph.G0ol(viewNode, bounds);
                    }
                }
            }
        }

        /// <summary>
        /// folded edge bend removed eventhandler
        /// </summary>
        internal void j3w8(ext0 bendKey)
        {
            // bendKey.sxte indexes the dummy edge's bends; out-of-range indices are ignored.
            txO9 viewEdge = GetDummyEdge(bendKey.QxtM);
            if(viewEdge != null && viewEdge.Bends.Count > bendKey.sxte)
            {
                viewGraph.Remove( viewEdge.Bends[ bendKey.sxte ] );
            }
        }

        /// <summary>
        /// folded edge bend inserted eventhandler
        /// </summary>
        internal void D3wa(ext0 bendKey, PointD location)
        {
            // The bend is inserted at the key's index and reported to graphWrapper.
            txO9 viewEdge = GetDummyEdge(bendKey.QxtM);
            if(viewEdge != null)
            {
                WxLX bend = viewGraph.Q0o8(viewEdge, location, bendKey.sxte);
                graphWrapper.L3WR( bend );
            }
        }

        /// <summary>
        /// Resolves a folded-edge key back to the view. The key's master edge must be shown by a
        /// dummy edge whose two owners still match the key's master nodes and collapsed flags;
        /// otherwise null is returned.
        /// </summary>
        private txO9 GetDummyEdge(GxYm key)
        {
            txO9 viewEdge;
            o3gm edgeState;
            if(masterToViewEdge.TryGetValue(key.KxYn, out viewEdge) && viewEdgeStates.TryGetValue(viewEdge, out edgeState) && edgeState.V3gh)
            {
                // Example: key (e, G, true, B, false) matches only while e is drawn from G's
                // collapsed view node to B's expanded view node.
                INode firstOwner = Xx6i.wx61(viewEdge);
                S3gp firstOwnerState = p(firstOwner);
                if(firstOwnerState.a() == key.qxYu() && firstOwnerState.s3gX == key.cxYh)
                {
                    INode secondOwner = Xx6i.wx6k(viewEdge);
                    S3gp secondOwnerState = p( secondOwner );
                    if(secondOwnerState.a() == key.MxtW() && secondOwnerState.s3gX == key.PxYt)
                    {
                        // still the same port owners
                        return viewEdge;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// folded edge bend location changed eventhandler
        /// </summary>
        internal void k3wd(ext0 bendKey, PointD newLocation)
        {
            // The bend is moved only when its index exists and its location actually differs.
            txO9 viewEdge = GetDummyEdge(bendKey.QxtM);
            if(viewEdge != null)
            {
                if(viewEdge.Bends.Count > bendKey.sxte)
                {
                    WxLX viewBend = viewEdge.Bends[ bendKey.sxte ];
                    if(viewBend.Location.Y != newLocation.Y
                        || viewBend.Location.X != newLocation.X)
                        viewGraph.U0oa(viewBend, newLocation);
                }
            }
        }
        /// <summary>
        /// folder node label text changed eventhandler
        /// </summary>
        internal void X3wL(wxYk labelKey, String newText)
        {
            // Folder label updates reach only nodes shown collapsed, with the label chosen by
            // index.
            sxyv viewLabel = GetFolderNodeLabel(labelKey);
            if(viewLabel != null)
                viewGraph.P0od(viewLabel, newText);
        }
        /// <summary>
        /// folder node label style changed eventhandler
        /// </summary>
        internal void L3wy(wxYk labelKey, WxZ6 newValue)
        {
            sxyv viewLabel = GetFolderNodeLabel(labelKey);
            if(viewLabel != null)
                viewGraph.o0oj(viewLabel, newValue);
        }

        /// <summary>
        /// folder node style changed eventhandler
        /// </summary>
        internal void u3wZ(INode masterNode, Fxkm style)
        {
            // GetCollapsedViewNode returns null for expanded or unshown nodes, so folder style
            // only reaches folder nodes.
            INode viewNode = GetCollapsedViewNode(masterNode);
            if(viewNode != null)
                viewGraph.o0oj(viewNode, style);
        }

        /// <summary>
        /// folded edge style changed eventhandler
        /// </summary>
        internal void C3wl(GxYm key, ExDs style)
        {
            // Stale keys that no longer match a dummy edge are ignored.
            txO9 viewEdge = GetDummyEdge(key);
            if(viewEdge != null)
                viewGraph.o0oj(viewEdge, style);
        }

        /// <summary>
        /// The tag is set under itemInTagChange so OnEdgeTagChanged does not send it back to the
        /// manager.
        /// </summary>
        internal void G3wr(GxYm key, object tag)
        {
            txO9 viewEdge = GetDummyEdge(key);
            if(viewEdge != null)
            {
                try
                {
                    itemInTagChange = viewEdge;
                    viewEdge.Tag = tag;
                }
                finally
                {
                    itemInTagChange = null;
                }
            }
        }

        /// <summary>
        /// folded edge port style changed eventhandler
        /// </summary>
        internal void O3wo(MxtV endPoint, uxZs style)
        {
            // End point styles apply to the dummy edge's source or target port, whichever endPoint
            // selects.
            YxZ2 viewPort = GetEndPointPort(endPoint);
            if(viewPort != null)
                viewGraph.o0oj(viewPort, style);
        }

        /// <summary>
        /// folder node port style changed eventhandler
        /// </summary>
        internal void W3w5(YxZ2 masterPort, uxZs style)
        {
            YxZ2 viewPort = GetFolderPort(masterPort);
            if(viewPort != null)
                viewGraph.o0oj(viewPort, style);
        }

        /// <summary>
        /// folder node label size changed eventhandler
        /// </summary>
        internal void m3w4(wxYk labelKey, SizeD size)
        {
            sxyv viewLabel = GetFolderNodeLabel(labelKey);
            if(viewLabel != null)
                viewGraph.m0oL(viewLabel, size);
        }

        /// <summary>
        /// folder node label model parameter changed eventhandler
        /// </summary>
        internal void f3w9(wxYk labelKey, [Fxfb] Tx8L newValue)
        {
            sxyv viewLabel = GetFolderNodeLabel(labelKey);
            if(viewLabel != null)
            {
                viewGraph.d0oy(viewLabel, newValue);
            }
        }

        /// <summary>
        /// folded edge label model parameter changed eventhandler
        /// </summary>
        internal void d3wQ(rxYp labelKey, [Fxfb] Tx8L newValue)
        {
            sxyv viewLabel = GetDummyEdgeLabel(labelKey);
            if(viewLabel != null)
                viewGraph.d0oy(viewLabel, newValue);
        }

        /// <summary>
        /// folded edge port label model parameter changed eventhandler
        /// </summary>
        internal void S3wC(MxtV endPoint, int index, [Fxfb] Tx8L newValue)
        {
            sxyv viewLabel = GetEndPointLabel(endPoint, index);
            if(viewLabel != null)
                viewGraph.d0oy(viewLabel, newValue);
        }

        /// <summary>
        /// Folder port label updates apply only while the port's owner is shown collapsed and the
        /// index exists.
        /// </summary>
        internal void I3wq(YxZ2 masterPort, int index, [Fxfb] Tx8L newValue)
        {
            sxyv viewLabel = GetFolderPortLabel(masterPort, index);
            if(viewLabel != null)
                viewGraph.d0oy(viewLabel, newValue);
        }

        /// <summary>
        /// Set under itemInTagChange so OnLabelTagChanged does not store the tag with the manager
        /// again.
        /// </summary>
        internal void Q3wO(wxYk labelKey, Object newValue)
        {
            sxyv viewLabel = GetFolderNodeLabel(labelKey);
            if(viewLabel != null)
            {
                try
                {
                    itemInTagChange = viewLabel;
                    viewLabel.Tag = newValue;
                }
                finally
                {
                    itemInTagChange = null;
                }
            }
        }

        /// <summary>
        /// Same guard for dummy edge labels.
        /// </summary>
        internal void q3w7(rxYp labelKey, Object newValue)
        {
            sxyv label = GetDummyEdgeLabel(labelKey);
            if(label != null)
            {
                try
                {
                    itemInTagChange = label;
                    label.Tag = newValue;
                }
                finally
                {
                    itemInTagChange = null;
                }
            }
        }

        /// <summary>
        /// Same guard for folder port labels.
        /// </summary>
        internal void z3wU(YxZ2 masterPort, int index, Object newValue)
        {
            sxyv viewLabel = GetFolderPortLabel(masterPort, index);
            if(viewLabel != null)
            {
                try
                {
                    itemInTagChange = viewLabel;
                    viewLabel.Tag = newValue;
                }
                finally
                {
                    itemInTagChange = null;
                }
            }
        }

        /// <summary>
        /// Same guard for end point labels.
        /// </summary>
        internal void q3wN(MxtV endPoint, int index, Object newValue)
        {
            sxyv viewLabel = GetEndPointLabel(endPoint, index);
            if(viewLabel != null)
            {
                try
                {
                    itemInTagChange = viewLabel;
                    viewLabel.Tag = newValue;
                }
                finally
                {
                    itemInTagChange = null;
                }
            }
        }

        internal void N3wI(ext0 bendKey, Object newValue)
        {
            txO9 viewEdge = GetDummyEdge(bendKey.QxtM);
            if(viewEdge != null && viewEdge.Bends.Count > bendKey.sxte)
            {
                WxLX viewBend = viewEdge.Bends[ bendKey.sxte ];
                // An equal tag is not written again.
                if(viewBend.Tag != newValue)
                {
                    try
                    {
                        itemInTagChange = viewBend;
                        viewBend.Tag = newValue;
                    }
                    finally
                    {
                        itemInTagChange = null;
                    }
                }
            }
        }

        internal void H3wi(rxYp labelKey, String text)
        {
            sxyv viewLabel = GetDummyEdgeLabel(labelKey);
            if(viewLabel != null)
                viewGraph.P0od(viewLabel, text);
        }

        internal void k3w6(rxYp labelKey, WxZ6 style)
        {
            sxyv viewLabel = GetDummyEdgeLabel(labelKey);
            if(viewLabel != null)
                viewGraph.o0oj(viewLabel, style);
        }

        internal void X3wv(MxtV endPoint, int index, WxZ6 style)
        {
            sxyv viewLabel = GetEndPointLabel(endPoint, index);
            if(viewLabel != null)
                viewGraph.o0oj(viewLabel, style);
        }

        /// <summary>
        /// null when the dummy edge is unknown or the index exceeds its port's labels.
        /// </summary>
        private sxyv GetEndPointLabel(MxtV endPoint, int index)
        {
            YxZ2 viewPort = GetEndPointPort(endPoint);
            if(viewPort != null && viewPort.Labels.Count > index)
                return viewPort.Labels[ index ];
            else
                return null;
        }

        internal void A3wH( YxZ2 masterPort, int index, WxZ6 style)
        {
            sxyv viewLabel = GetFolderPortLabel(masterPort, index );
            if(viewLabel != null)
                viewGraph.o0oj(viewLabel, style);
        }

        /// <summary>
        /// null unless the port's owner is shown collapsed and the index exists.
        /// </summary>
        private sxyv GetFolderPortLabel(YxZ2 masterPort, int index)
        {
            YxZ2 viewPort = GetFolderPort(masterPort);
            if(viewPort != null && viewPort.Labels.Count > index)
                return viewPort.Labels[ index ];
            return null;
        }

        internal void j3w1(rxYp labelKey, SizeD size)
        {
            sxyv label = GetDummyEdgeLabel(labelKey);
            if(label != null)
                viewGraph.m0oL(label, size);
        }

        /// <summary>
        /// The index is checked against the end point port's current label count before the size is
        /// set.
        /// </summary>
        internal void D3wk(MxtV endPoint, int index, SizeD size)
        {
            YxZ2 viewPort = GetEndPointPort(endPoint);
            sxyv label = null;
            if(viewPort != null && viewPort.Labels.Count > index)
                label = viewPort.Labels[ index ];
            if(label != null)
                viewGraph.m0oL(label, size);
        }

        internal void h3wA(YxZ2 masterPort, int index, SizeD size)
        {
            YxZ2 viewPort = GetFolderPort(masterPort);
            sxyv label = null;
            if(viewPort != null && viewPort.Labels.Count > index)
                label = viewPort.Labels[ index ];
            if(label != null)
                viewGraph.m0oL(label, size);
        }

        internal void S3wT(YxZ2 masterPort, int index, string newValue)
        {
            YxZ2 viewPort = GetFolderPort(masterPort);
            sxyv label = null;
            if(viewPort != null && viewPort.Labels.Count > index)
                label = viewPort.Labels[ index ];
            if(label != null)
                viewGraph.P0od(label, newValue);
        }

        internal void D3wp(MxtV endPoint, int index, string text)
        {
            YxZ2 viewPort = GetEndPointPort(endPoint);
            sxyv viewLabel = null;
            if(viewPort != null && viewPort.Labels.Count > index)
                viewLabel = viewPort.Labels[ index ];
            if(viewLabel != null)
                viewGraph.P0od(viewLabel, text);
        }

        /// <summary>
        /// null unless the master node is shown collapsed, so folder-state changes never touch
        /// expanded nodes.
        /// </summary>
        private INode GetCollapsedViewNode(INode masterNode)
        {
            INode viewNode;
            if(masterToViewNode.TryGetValue(masterNode, out viewNode))
            {
                S3gp viewState;
                if(viewNodeStates.TryGetValue(viewNode, out viewState))
                {
                    if( viewState.a() )
                    {
                        return viewNode;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The label is chosen by index on the collapsed node; out-of-range indices give null.
        /// </summary>
        private sxyv GetFolderNodeLabel(wxYk labelKey)
        {
            INode viewNode = GetCollapsedViewNode(labelKey.GxYT);
            if(viewNode != null && viewNode.Labels.Count > labelKey.nxYA)
                return viewNode.Labels[labelKey.nxYA];
            return null;
        }

        /// <summary>
        /// The label is chosen by index on the matching dummy edge; out-of-range indices give null.
        /// </summary>
        private sxyv GetDummyEdgeLabel(rxYp labelKey)
        {
            txO9 viewEdge = GetDummyEdge(labelKey.exYD);
            if(viewEdge != null && viewEdge.Labels.Count > labelKey.txYX)
                return viewEdge.Labels[labelKey.txYX];
            return null;
        }

        /// <summary>
        /// Chooses the source or the target port of the matching dummy edge, depending on endPoint.
        /// </summary>
        private YxZ2 GetEndPointPort(MxtV endPoint)
        {
            txO9 viewEdge = GetDummyEdge(endPoint.b());
            if(viewEdge != null)
            {
                if(endPoint.a())
                    return viewEdge.SourcePort;
                return viewEdge.TargetPort;
            }
            return null;
        }

        /// <summary>
        /// A mapped port counts as a folder port only while its owner is collapsed.
        /// </summary>
        private YxZ2 GetFolderPort(YxZ2 masterPort)
        {
            YxZ2 viewPort;
            if(masterToViewPort.TryGetValue(masterPort, out viewPort))
            {
                if(p((INode) viewPort.Owner ).a())
                    return viewPort;
            }
            return null;
        }

        /// <summary>
        /// End point locations move the dummy edge's port directly, without the
        /// portInLocationChange guard.
        /// </summary>
        internal void L3wF(MxtV endPoint, fxZm location)
        {
            YxZ2 viewPort = GetEndPointPort(endPoint);
            if(viewPort != null)
                viewGraph.v0oZ(viewPort, location);
        }

        internal void J3wh(YxZ2 masterPort, fxZm location)
        {
            YxZ2 viewPort = GetFolderPort(masterPort);
            if(viewPort != null)
                viewGraph.v0oZ(viewPort, location);
        }


        /// <summary>
        /// Set under itemInTagChange so OnPortTagChanged ignores it.
        /// </summary>
        internal void i3wY(MxtV endPoint, Object tag)
        {
            YxZ2 viewPort = GetEndPointPort(endPoint);
            if(viewPort != null)
            {
                try
                {
                    itemInTagChange = viewPort;
                    viewPort.Tag = tag;
                }
                finally
                {
                    itemInTagChange = null;
                }
            }
        }

        internal void Y3wt(YxZ2 masterPort, Object tag)
        {
            YxZ2 viewPort = GetFolderPort(masterPort);
            if(viewPort != null)
            {
                try
                {
                    itemInTagChange = viewPort;
                    viewPort.Tag = tag;
                }
                finally
                {
                    itemInTagChange = null;
                }
            }
        }

        /// <summary>
        /// Removes the folder node label at that index, if present.
        /// </summary>
        internal void Y3wu(wxYk labelKey)
        {
            INode viewNode = GetCollapsedViewNode(labelKey.GxYT);
            if(viewNode != null)
            {
                if(viewNode.Labels.Count > labelKey.nxYA)
                    viewGraph.Remove( viewNode.Labels[ labelKey.nxYA ] );
            }
        }

        internal void V3wz(rxYp labelKey)
        {
            txO9 viewEdge = GetDummyEdge(labelKey.exYD);
            if(viewEdge != null && viewEdge.Labels.Count > labelKey.txYX)
                viewGraph.Remove( viewEdge.Labels[ labelKey.txYX ] );
        }

        /// <summary>
        /// Removes the folder port label at that index, if present.
        /// </summary>
        internal void l3xW( r3gY folderPort, int index )
        {
            YxZ2 viewPort = GetFolderPort(folderPort.b());
            if(viewPort != null)
            {
                if(viewPort.Labels.Count > index)
                    viewGraph.Remove( viewPort.Labels[ index ] );
            }
        }

        internal void d3xP(MxtV endPoint, int index)
        {
            YxZ2 viewPort = GetEndPointPort(endPoint);
            if(viewPort != null)
            {
                if(viewPort.Labels.Count > index)
                    viewGraph.Remove( viewPort.Labels[ index ] );
            }
        }

        /// <summary>
        /// folder node label added eventhandler
        /// </summary>
        /// <param name="masterNode">the master node of the folder node</param>
        /// <param name="labelState">the added label state</param>
        internal void F3xE(INode masterNode, jxy2 labelState)
        {
            // Folder-state labels are added unmapped, unlike master labels, and are reported to
            // graphWrapper and LabelAdded.
            INode viewNode = GetCollapsedViewNode(masterNode);
            if(viewNode != null)
            {
                sxyv viewLabel = viewGraph.AddLabel(viewNode, labelState.Text, labelState.dxZV, labelState.Hxyt, labelState.Exyu(), labelState.Tag);
                graphWrapper.l3WB(viewLabel);
                OnLabelAdded( viewLabel );
            }
        }

        /// <summary>
        /// folded edge label added eventhandler
        /// </summary>
        /// <param name="key">the folded edge key</param>
        /// <param name="labelState">the added label state</param>
        internal void v3xc(GxYm key, jxy2 labelState)
        {
            // Same for labels of folded edges, added to the matching dummy edge.
            txO9 viewEdge = GetDummyEdge(key);
            if(viewEdge != null)
            {
                sxyv viewLabel = viewGraph.AddLabel(viewEdge, labelState.Text, labelState.dxZV, labelState.Hxyt, labelState.Exyu(), labelState.Tag);
                graphWrapper.l3WB(viewLabel);
                OnLabelAdded( viewLabel );
            }
        }

        /// <summary>
        /// folder node port label added eventhandler
        /// </summary>
        /// <param name="masterPort">the master port</param>
        /// <param name="labelState">the added label state</param>
        internal void I3xw(YxZ2 masterPort, jxy2 labelState)
        {
            YxZ2 viewPort = GetFolderPort(masterPort);
            if(viewPort != null)
            {
                sxyv viewLabel = viewGraph.AddLabel(viewPort, labelState.Text, labelState.dxZV, labelState.Hxyt, labelState.Exyu(), labelState.Tag);
                graphWrapper.l3WB(viewLabel);
                OnLabelAdded( viewLabel );
            }
        }


        /// <summary>
        /// folded edge port label added eventhandler
        /// </summary>
        /// <param name="endPoint">the end point of the folded edge</param>
        /// <param name="labelState">the added label state</param>
        internal void d3xx(MxtV endPoint, jxy2 labelState)
        {
            YxZ2 viewPort = GetEndPointPort(endPoint);
            if(viewPort != null)
            {
                sxyv viewLabel = viewGraph.AddLabel(viewPort, labelState.Text, labelState.dxZV, labelState.Hxyt, labelState.Exyu(), labelState.Tag);
                graphWrapper.l3WB(viewLabel);
                OnLabelAdded( viewLabel );
            }
        }

        /// <summary>
        /// Size changes reach only mapped labels.
        /// </summary>
        internal void C3x3(sxyv masterLabel)
        {
            sxyv viewLabel;
            if(masterToViewLabel.TryGetValue(masterLabel, out viewLabel))
            {
                viewGraph.m0oL(viewLabel, masterLabel.PreferredSize);
            }
        }

        /// <summary>
        /// port location changed eventhandler of the master graph
        /// </summary>
        /// <param name="masterPort">the port whose location changed</param>
        internal void d(YxZ2 masterPort)
        {
            // Only ports on expanded owners follow the master port; collapsed owners keep folder
            // port locations, which J3wh updates.
            YxZ2 viewPort;
            if(masterToViewPort.TryGetValue(masterPort, out viewPort))
            {
                // portInLocationChange keeps OnPortLocationChanged from sending this move back.
                if(!p((INode) viewPort.Owner).a())
                {
                    portInLocationChange = viewPort;
                    viewGraph.v0oZ(viewPort, masterPort.m0yL);
                    portInLocationChange = null;
                }
            }
        }

        /// <summary>
        /// Mapped ports are Collapsed or Expanded depending on their owner; unmapped ports are
        /// Dummy.
        /// </summary>
        internal k30D e(YxZ2 viewPort)
        {
            YxZ2 masterPort;
            if(viewToMasterPort.TryGetValue(viewPort, out masterPort))
            {
                if(p( (INode) viewPort.Owner).a())
                    return k30D.Collapsed;
                return k30D.Expanded;
            }
            return k30D.Dummy;
        }

        /// <summary>
        /// Refreshes the folder node only while the node is shown collapsed.
        /// </summary>
        internal void v3xV([Fxfb]INode masterNode)
        {
            INode viewNode = n(masterNode);
            if(viewNode != null)
            {
                S3gp state = p( viewNode );
                if(state != null && state.a())
                {
                    N3SU folderNode = v3x0.j0CF(masterNode);
                    UpdateFolderNode(folderNode, viewNode, masterNode);
                }
            }
        }

        /// <summary>
        /// Refreshes only dummy edges; local copies are left as they are.
        /// </summary>
        internal void r3xg([Fxfb]txO9 masterEdge)
        {
            txO9 viewEdge = this.q0CT<txO9>(masterEdge);
            if(viewEdge != null)
            {
                o3gm state = e(viewEdge);
                if(state != null && state.V3gh)
                {
                    UpdateFoldedEdge(viewEdge, state);
                }
            }
        }
        #endregion

        #region folding edge converter

        /// <summary>
        /// True when the master node is shown and its view node is not collapsed.
        /// </summary>
        private bool IsCollapsedInView(INode masterNode )
        {
            INode viewNode;
            return masterToViewNode.TryGetValue(masterNode, out viewNode) && ! p(viewNode).a();
        }

        /// <summary>
        /// Per-view converter; f() falls back to the manager's p3g9 while this is null.
        /// </summary>
        internal void J3cT( M3PD converter )
        {
            edgeConverter = converter;
        }

        /// <summary>
        ///   gets the converter for edges spanning two different levels.
        /// </summary>
        internal M3PD f()
        {
            // A converter set on this view wins over the manager's.
            return edgeConverter ?? v3x0.p3g9;
        }

        /// <summary>
        /// initializes the folding state of a new dummy edge with the converter
        /// </summary>
        /// <param name="viewEdge">the dummy edge in the view</param>
        /// <param name="state">the state of the dummy edge</param>
        private void InitializeFoldedEdge(txO9 viewEdge, o3gm state)
        {
            // Gets the manager's folded-edge state for this view edge and lets the converter
            // initialize it with the read-only list of master edges from state.c().
            var foldingEdge = N0CQ().c0Ct(new GxYm((o3Ps)this, viewEdge));
            using (v3x0.e())
            {
                f().X0Ca(foldingEdge, this, viewEdge, state.c());
            }
        }

        /// <summary>
        /// updates a dummy edge with the converter
        /// </summary>
        /// <param name="viewEdge">the dummy edge in the view</param>
        /// <param name="state">the state of the dummy edge</param>
        private void UpdateFoldedEdge( txO9 viewEdge, o3gm state )
        {
            // Same lookup, but the converter updates existing folded-edge state, for example after
            // masters were added or removed.
            M3Pn foldingEdge = N0CQ().c0Ct(new GxYm( (o3Ps)this, viewEdge ));
            using (v3x0.e())
            {
                f().U0C8(foldingEdge, this, viewEdge, state.c());
            }
        }

        /// <summary>
        /// adds the view node for the given master node
        /// </summary>
        /// <param name="masterNode">the master node</param>
        /// <param name="parent">the parent view node</param>
        /// <param name="isGroup">whether the master node is a group node</param>
        /// <param name="expanded">whether the node is expanded</param>
        private INode AddViewNode(INode masterNode, INode parent, bool isGroup, bool expanded)
        {
            // Non-groups and expanded groups mirror master layout, style, ports and labels, all
            // mapped.
            if (!isGroup || expanded)
            {
                INode viewNode = CreateViewNode(masterNode, parent, masterNode.Layout, masterNode.Style, isGroup, expanded);
                if(masterNode.S0yk.Count > 0)
                {
                    foreach( YxZ2 masterPort in masterNode.S0yk )
                    {
                        AddMappedPort(viewNode, masterPort);
                    }
                }
                if(masterNode.Labels.Count > 0)
                {
                    foreach( sxyv label in masterNode.Labels )
                    {
                        AddViewLabel(viewNode, label);
                    }
                }
                return viewNode;
            }
            else
            {
                // Collapsed groups take layout and style from folder state. N0Cs is read before
                // j0CF, so the choice between update and initialize reflects whether folder state
                // existed before.
                bool hasFolderState = v3x0.N0Cs(masterNode);
                var folderNode = v3x0.j0CF(masterNode);
                var viewNode = CreateViewNode(masterNode, parent, folderNode.Layout, folderNode.O3Sp, true, false);
                // The folder template from k3S2 supplies labels, bounds, tag and style, unmapped,
                // before the converter runs.
                CopyNode( folderNode.k3S2(), viewNode, false );
                if (hasFolderState)
                    UpdateFolderNode( folderNode, viewNode, masterNode );
                else
                    InitializeFolderNode( folderNode, viewNode, masterNode );
                // Each master port becomes a mapped folder port with folder-state appearance.
                if(masterNode.S0yk.Count > 0)
                {
                    foreach( YxZ2 masterPort in masterNode.S0yk )
                    {
                        AddFolderPort(viewNode, masterPort);
                    }
                }
                return viewNode;
            }
        }

        #endregion

        #region internal classes used for the item states
        /// <summary>
        ///   stores the view node's state
        /// </summary>
        internal class S3gp
        {
            /// <summary>
            /// The master node this view node represents; N3cl and s0C1 return it.
            /// </summary>
            [Fxfb]
            internal readonly zaldaNia.Graph.INode s3gX;
            /// <summary>
            /// True while the node is shown collapsed; a() reads it and a(bool) writes it.
            /// </summary>
            internal bool D3gD;

            public S3gp( [Fxfb] zaldaNia.Graph.INode masterNode )
            {
                s3gX = masterNode;
            }

            internal bool a()
            {
                return D3gD;
            }

            internal void a( bool collapsed )
            {
                D3gD = collapsed;
            }
        };

        /// <summary>
        ///   stores the view edge's state
        /// </summary>
        internal class o3gm
        {
            /// <summary>
            /// masters is null, a single edge, or a List of edges, so the common one-master case
            /// needs no list.
            /// </summary>
            private object masters;
            /// <summary>
            /// True for dummy edges built through the converter, false for local copies.
            /// </summary>
            internal bool V3gh;

            /// <summary>
            /// 0 for null, 1 for a single edge, otherwise the list's count.
            /// </summary>
            internal int a()
            {
                return masters == null ? 0 : masters is txO9 ? 1 : ((IList<txO9>) masters).Count;
            }

            /// <summary>
            /// An empty, one-element or list view of the masters.
            /// </summary>
            internal IEnumerable<txO9> b()
            {
                return masters == null ? xxDX<txO9>.YxDD : masters is txO9 ? new pxhZ<txO9>( (txO9) masters) : (IList<txO9>) masters;
            }

            /// <summary>
            /// Read-only form passed to the converter.
            /// </summary>
            internal IList<txO9> c()
            {
                return masters == null ? w3eP<txO9>.n3eE : masters is txO9 ? new f30z<txO9>( (txO9) masters) : ((List<txO9>) masters).AsReadOnly();
            }

            /// <summary>
            /// Throws unless exactly one master is stored.
            /// </summary>
            public txO9 d()
            {
                if (masters is txO9)
                    return (txO9)masters;
                throw new System.InvalidOperationException("There is more than a single master.");
            }

            /// <summary>
            /// First master or null; for a merged edge it is the list's first entry.
            /// </summary>
            public txO9 e()
            {
                return masters == null ? null : masters is txO9 ? (txO9)masters: ((List<txO9>) masters)[0];
            }

            /// <summary>
            /// Example: adding e1 gives masters = e1; adding e2 gives the list [e1, e2]; adding e3
            /// gives [e1, e2, e3].
            /// </summary>
            internal void y3gs( txO9 edge )
            {
                if(masters == null)
                    masters = edge;
                else if(masters is txO9)
                {
                    List<txO9> l = new List<txO9>(8);
                    l.Add((txO9)masters);
                    l.Add(edge);
                    masters = l;
                }
                else
                    ((List<txO9>) masters).Add( edge );
            }

            /// <summary>
            /// Example: removing e2 from [e1, e2] leaves masters = e1; removing e1 then leaves
            /// null, which count reports as 0.
            /// </summary>
            internal void z3gn( txO9 edge )
            {
                if(masters == edge)
                    masters = null;
                else if(masters != null)
                {
                    List<txO9> l = ((List<txO9>) masters);
                    l.Remove( edge );
                    if(l.Count == 1)
                        masters = l[0];
                }
            }
        }
        #endregion

        #region dummy edge factory

        /// <summary>
        /// Handed to the converter by ConvertDummyEdge. Exactly one of G0Cf, F0Cd or e0CL may be
        /// called, enforced through result and excluded.
        /// </summary>
        private class DummyEdgeFactory : i3Pm
        {
            private readonly e3E1 owner;
            private readonly INode sourceNode;
            private readonly INode targetNode;
            private readonly txO9 masterEdge;
            private readonly M3Pn foldedEdge;
            /// <summary>
            /// Read back by ConvertDummyEdge; null together with excluded false means the converter
            /// called nothing.
            /// </summary>
            internal txO9 result;
            internal bool excluded;

            public DummyEdgeFactory(e3E1 owner, INode sourceNode, INode targetNode, txO9 masterEdge, M3Pn foldedEdge)
            {
                this.owner = owner;
                this.sourceNode = sourceNode;
                this.targetNode = targetNode;
                this.masterEdge = masterEdge;
                this.foldedEdge = foldedEdge;
            }

            public txO9 G0Cf(YxZ2 sourcePort, YxZ2 targetPort)
            {
                if (result != null || excluded)
                    throw new System.NotSupportedException("Cannot call an Add method twice!");
                // Given ports must sit on the expected end nodes; otherwise the call throws.
                if (sourcePort != null)
                {
                    if (sourcePort.Owner != sourceNode)
                        throw new System.ArgumentException("Source port needs to be at the local source node.", "sourcePort");
                }
                else
                {
                    // A missing port is created as a dummy port from the stored folded-edge end
                    // template, or else from the master edge's own port, together with the
                    // template's labels.
                    YxZ2 template = foldedEdge != null ? foldedEdge.D3Ej.H0yo() : masterEdge.SourcePort;
                    sourcePort = owner.AddPort(sourceNode, template.m0yL, template.Style, template.Tag);
                    if( foldedEdge != null )
                    {
                        foreach( jxy2 label in foldedEdge.D3Ej.r0q0 )
                            owner.AddPortLabel(sourcePort, label.Text, label.dxZV, label.Hxyt, label.Exyu(), label.Tag);
                    }
                }

                if (targetPort != null)
                {
                    if (targetPort.Owner != targetNode)
                        throw new System.ArgumentException("Target port needs to be at the local target node.", "targetPort");
                }
                else
                {
                    YxZ2 template = foldedEdge != null ? foldedEdge.c3Ea.H0yo() : masterEdge.TargetPort;
                    targetPort = owner.AddPort(targetNode, template.m0yL, template.Style, template.Tag);
                    if( foldedEdge != null )
                    {
                        foreach( jxy2 label in foldedEdge.c3Ea.r0q0 )
                            owner.AddPortLabel(targetPort, label.Text, label.dxZV, label.Hxyt, label.Exyu(), label.Tag);
                    }
                }

                // h3Vz gets the key for the new ends before AddConvertedEdge reads the manager's
                // state for it.
                owner.v3x0.h3Vz(owner.E3c0(masterEdge, sourcePort, targetPort));
                return result = owner.AddConvertedEdge( sourcePort, targetPort, masterEdge);
            }

            /// <summary>
            /// Merges the master edge into an existing dummy edge.
            /// </summary>
            public txO9 F0Cd(txO9 viewEdge)
            {
                if (result != null || excluded)
                    throw new System.NotSupportedException("Cannot call an Add method twice!");
                o3gm edgeState = owner.e( viewEdge );
                // The master edge joins the existing edge's masters and is mapped to it.
                edgeState.y3gs(masterEdge);
                owner.masterToViewEdge.Add(masterEdge, viewEdge);
                S3gp sourceState = owner.p( sourceNode );
                S3gp targetState = owner.p( targetNode );
                var oldKey = new GxYm(masterEdge, sourceState.s3gX, sourceState.a(), targetState.s3gX, targetState.a());
                var newKey = new GxYm((o3Ps)owner, viewEdge);
                // The folded-edge state moves from the per-master key to the key of the shared
                // view edge, and the converter refreshes that edge.
                owner.v3x0.T3Vt(oldKey, newKey);
                owner.UpdateFoldedEdge(viewEdge, edgeState);
                return result = viewEdge;
            }

            /// <summary>
            /// Marks the edge as excluded; after an add this throws.
            /// </summary>
            public txO9 e0CL()
            {
                if (result != null)
                    throw new System.NotSupportedException("Cannot add and exclude an edge!");
                excluded = true;
                return null;
            }

            /// <summary>
            /// Candidates run from sourceNode to targetNode, with no extra filter.
            /// </summary>
            public IEnumerable<txO9> J0Cy(bool includeDanglingEdges)
            {
                return owner.T3c3(includeDanglingEdges, null, sourceNode, targetNode);
            }
        }
        #endregion

        /// <summary>
        /// Undo unit added by T0CJ.
        /// </summary>
        internal sealed class a3ee : HxTD
        {
            private readonly e3E1 view;
            private readonly zaldaNia.Graph.INode masterNode;

            public a3ee( e3E1 view, zaldaNia.Graph.INode masterNode )
                : base( nxTn.d("CollapseNode.UndoName"), nxTn.d("CollapseNode.RedoName") )
            {
                this.view = view;
                this.masterNode = masterNode;
            }

            /// <summary>
            /// Undo expands the node again, but only if the master node still has a view node other
            /// than the root and is currently collapsed.
            /// </summary>
            public override void Undo()
            {
                INode node = view.n(masterNode);
                if( node != null && view.c3xy != node )
                {
                    S3gp state = view.p( node );
                    if( state.a() )
                        view.Expand(node, state);
                }
            }

            /// <summary>
            /// Redo collapses it again under the same conditions, if it is currently expanded.
            /// </summary>
            public override void Redo()
            {
                INode node = view.n(masterNode);
                if( node != null && view.c3xy != node )
                {
                    S3gp state = view.p( node );
                    if( ! state.a() )
                        view.Collapse(node, state);
                }
            }
        }

        /// <summary>
        /// Undo unit added by d0CH; the exact mirror of a3ee.
        /// </summary>
        internal sealed class o3eb : HxTD
        {
            private readonly e3E1 view;
            private readonly zaldaNia.Graph.INode masterNode;

            public o3eb( e3E1 view, zaldaNia.Graph.INode masterNode )
                : base( nxTn.d("ExpandNode.UndoName"), nxTn.d("ExpandNode.RedoName") )
            {
                this.view = view;
                this.masterNode = masterNode;
            }

            public override void Undo()
            {
                INode node = view.n(masterNode);
                if( node != null && view.c3xy != node )
                {
                    S3gp state = view.p( node );
                    if( ! state.a() )
                        view.Collapse(node, state);
                }
            }

            public override void Redo()
            {
                INode node = view.n(masterNode);
                if( node != null && view.c3xy != node )
                {
                    S3gp state = view.p( node );
                    if( state.a() )
                        view.Expand( node, state );
                }
            }
        }

        #region edge factory for changed edges

        /// <summary>
        /// Factory used when a single dummy edge's master edge changes ends. G0Cf reconnects the
        /// existing view edge, F0Cd reports a merge into another edge (F3el), and e0CL excludes the
        /// edge (C3eZ).
        /// </summary>
        internal sealed class m3eK : i3Pm
        {
            internal bool C3eZ;
            internal bool F3el;
            internal txO9 J3er;
            private readonly e3E1 owner;
            private readonly txO9 viewEdge;
            private readonly INode sourceNode;
            private readonly INode targetNode;
            private readonly YxZ2 defaultSourcePort;
            private readonly YxZ2 defaultTargetPort;

            public m3eK(e3E1 owner, txO9 viewEdge, INode sourceNode, INode targetNode, YxZ2 defaultSourcePort, YxZ2 defaultTargetPort)
            {
                this.owner = owner;
                this.viewEdge = viewEdge;
                this.sourceNode = sourceNode;
                this.targetNode = targetNode;
                this.defaultSourcePort = defaultSourcePort;
                this.defaultTargetPort = defaultTargetPort;
            }

            /// <summary>
            /// Missing ports fall back to the defaults chosen by I3wM, and ReconnectDummyEdge
            /// creates center ports for any still missing.
            /// </summary>
            public txO9 G0Cf(YxZ2 sourcePort, YxZ2 targetPort)
            {
                if (J3er != null)
                    throw new System.NotSupportedException("Cannot exclude and add an edge at the same time.");
                if (C3eZ)
                    throw new System.NotSupportedException("Cannot exclude and add an edge at the same time.");
                if (sourcePort == null)
                    sourcePort = defaultSourcePort;
                if (targetPort == null)
                    targetPort = defaultTargetPort;
                owner.ReconnectDummyEdge(viewEdge, sourceNode, sourcePort, targetNode, targetPort);
                return J3er = viewEdge;
            }

            /// <summary>
            /// Only records the merge target; I3wM moves the master edge and its key afterwards.
            /// </summary>
            public txO9 F0Cd(txO9 edge)
            {
                if (J3er != null)
                    throw new System.NotSupportedException("Cannot exclude and add an edge at the same time.");
                if (C3eZ)
                    throw new System.NotSupportedException("Cannot exclude and add an edge at the same time.");
                F3el = true;
                J3er = edge;
                return J3er;
            }

            /// <summary>
            /// Marks exclusion; I3wM then removes the view edge.
            /// </summary>
            public txO9 e0CL()
            {
                if (J3er != null)
                    throw new System.NotSupportedException("Cannot exclude and add an edge at the same time.");
                C3eZ = true;
                return null;
            }

            public IEnumerable<txO9> J0Cy(bool includeDanglingEdges)
            {
                // Candidates exclude the edge being changed, so a converter cannot merge it into
                // itself.
                return owner.T3c3(includeDanglingEdges, delegate(txO9 edge) { return edge != viewEdge; }, sourceNode, targetNode);
            }
        }
        #endregion

        /// <summary>
        /// Answers lookups on the view graph: the manager, this view, the hierarchy service and the
        /// master graph's B3e4. Requests for nxtG and PxX7 get null, and all other types go to the
        /// base lookup.
        /// </summary>
        private sealed class ViewLookup : ExT7
        {
            private readonly e3E1 view;

            public ViewLookup( e3E1 view )
            {
                this.view = view;
            }

            public override Object Lookup( Object item, System.Type type )
            {
                if( type == typeof( W3xJ ) )
                {
                    return view.N0CQ();
                }
                else if( type == typeof( o3Ps ) )
                {
                    return view;
                }
                else if(type==typeof(b3S5))
                {
                    return view.hierarchyService;
                }
                else if(type==typeof(nxtG))
                {
                    return null;
                }
                else if( type == typeof( e3E1 ) )
                {
                    return view;
                }
                else if( type == typeof( B3e4 ) )
                {
                    return PxaH.TxaJ<B3e4>( view.N0CQ().Q3g8 );
                }
                else if(type==typeof(PxX7))
                {
                    return null;
                }
                else
                    return base.Lookup( item, type );
            }
        }
    }
}
