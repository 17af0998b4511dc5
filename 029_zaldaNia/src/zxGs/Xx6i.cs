/*
 * Static extension helpers over the ox6I graph and its nodes, edges, ports, bends and labels,
 * covering bulk removal, edge reversal, index lookup, adjacency queries, default lookups and undo
 * hooks. Many mutating helpers first check membership with graph.BSo8 and reject NaN coordinates
 * through cxou.Ox5w, then hand the change to a single graph call such as G0ol, v0oZ, Q0o8 or m0oL.
 * Optional services are found through PxaH.TxaJ: the undo support, the LxsH decorator, the o3Ps
 * handler, and the context's graph and selection. When one is missing, most helpers fall back, do
 * nothing, or return null or an empty edit; Txv7 throws instead. Adjacency queries wrap the edge
 * lists from D0lF in small lazy enumerables that map each edge to the owner at its far end.
 */
namespace zxGs {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using zaldaNia.Controls;
	using zaldaNia.Geometry;
	using zaldaNia.Graph;
	using zaldaNia.Graph.LabelModels;
	using zaldaNia.Utils;
	
	/// <summary>
	/// The class has no fields, so every call works only on its arguments and on the services found
	/// on them.
	/// </summary>
	public static class Xx6i {
	    
        /// <summary>
        /// Removes every node, edge, port and label that graph.BSo8 reports at the moment each one
        /// is reached, in that order of kinds. When zxzq.yxzO(graph).CxzK() is false the nodes come
        /// from a copy of bS6c; when it is true they come from that object's Rxz5(null) sequence.
        /// </summary>
        public static	void Lx66(	[Fxfb] this ox6I 	graph	) {	// 1 
            // A null graph throws before anything is touched.
            if (graph == null) throw new ArgumentNullException("graph");
            if (!zxzq.yxzO(graph).CxzK()) {
                // Enumerates a copy, so the Remove calls do not change the collection being
                // walked.
                var nodeList = new List<INode>(graph.bS6c);
                foreach (INode node in nodeList) {
                    // Each item is checked again right before Remove, so an item that BSo8 no
                    // longer reports at that moment is skipped rather than passed to Remove.
                    if (graph.BSo8(node)) {
                        graph.Remove(node);
                    }
                }
            } else {
                // This sequence is enumerated directly, without a copy.
                foreach (INode node in zxzq.yxzO(graph).Rxz5(null)) {
                    if (graph.BSo8(node)) {
                        graph.Remove(node);
                    }
                }
            }
            // Edges, ports and labels are handled after the nodes. Each snapshot is taken at its
            // own point, so it reflects whatever the node removals left.
            var edgeList = new List<txO9>(graph.VSok);
            foreach (txO9 edge in edgeList) {
                if (graph.BSo8(edge)) {
                    graph.Remove(edge);
                }
            }
            var portList = new List<YxZ2>(graph.S0yk);
            foreach (YxZ2 port in portList) {
                if (graph.BSo8(port)) {
                    graph.Remove(port);
                }
            }
            var labelList = new List<sxyv>(graph.Labels);
            foreach (sxyv label in labelList) {
                if (graph.BSo8(label)) {
                    graph.Remove(label);
                }
            }
        }
	
	    /// <summary>
	    /// Returns a rectangle for the node, bounded by its LxsH decorator. It starts from theArea,
	    /// or from the node layout converted by mxor.cxoI when theArea.vxrX() holds. It then
	    /// applies the maximum size through SizeD.HxZo, adds the K04D label bounds, and applies the
	    /// minimum size, keeping the current center at each step. Because the minimum comes last,
	    /// it wins over the maximum. With no decorator the starting area comes back unchanged.
	    /// </summary>
	    internal static		RectD		Sx6v(	[Fxfb] this INode 	node	,	RectD		theArea	,	bool		forceMinimumSize	) {	// 2 
	        if (theArea.vxrX()) {
	            theArea = mxor.cxoI(node.Layout);
	        }
	        // The decorator is looked up on the node on every call, and all three limits come from
	        // it.
	        var ourAbstractTightFitDecorator = PxaH.TxaJ<LxsH>(node);
	        if (ourAbstractTightFitDecorator == null) {
	            return theArea;
	        }
	        
	        var result = theArea;
	        var maximumSize 	= ourAbstractTightFitDecorator.L04X(node);
	        // An empty maximum size means no upper limit. Otherwise the result is resized only
	        // when its width or height exceeds the maximum.
	        if (!maximumSize.IsEmpty && (result.Width > maximumSize.Width || result.Height > maximumSize.Height)) {
	            result 	= RectD.Kxrp(result.Center, SizeD.HxZo(result.Size, maximumSize));
	        }
	        
	        var minLabelBounds = ourAbstractTightFitDecorator.K04D(node);
	        // The label bounds are skipped when mxor.RxoH reports true for them; otherwise the
	        // RectD + operator merges them into the result.
	        if (!mxor.RxoH(minLabelBounds)) {
	            result 	+= minLabelBounds;
	        }
	        
	        SizeD minimumSize 	= ourAbstractTightFitDecorator.Q04p(node);
	        // With forceMinimumSize the result takes exactly the minimum size around its current
	        // center, so the sizes from the earlier steps are discarded. For example, a 100×50
	        // area with a 30×30 minimum becomes 30×30 on the same center. A minimum with a
	        // non-positive side leaves the result unchanged here.
	        if (forceMinimumSize) {
	            if (minimumSize.Width > 0.0 && minimumSize.Height > 0.0) {
	                result 	= RectD.Kxrp(result.Center, new SizeD(minimumSize.Width, minimumSize.Height));
	            }
	        } else if (!minimumSize.IsEmpty && (result.Width < minimumSize.Width || result.Height < minimumSize.Height)) {
	            result 	= RectD.Kxrp(result.Center, SizeD.txZr(result.Size, minimumSize));
	        }
	        return result;
	    }
	    
	    /**
	     * The graph for this context.
	     * @see zaldaNia.Controls.CanvasControl#Graph
	     */
	    [	CanBeNull]	public static		ox6I		hx62(	[CanBeNull]	this ex9E 	context	) {	// 3 
	        if (context == null) {
	            return null;
	        }
	        // A graph registered on the context itself takes precedence over anything reachable
	        // from the canvas control.
	        var thisGraph = PxaH.TxaJ<ox6I>(context);
	        if (thisGraph != null) {
	            return thisGraph;
	        }
	        
	        var canvasControl = context.Q0Zo;
	        if (canvasControl != null) {
	            thisGraph = PxaH.TxaJ<ox6I>(canvasControl);
	            if (thisGraph != null) {
	                return thisGraph;
	            }
	            var graphControl = canvasControl as GraphControl;
	            if (graphControl != null) {
	                return graphControl.Graph;
	            }
	        }
	        
	        return null;
	    }

	    /**
	     * Invalidates the graph for this context to update to changes.
	     * @see CanvasControl#invalidate()
	     * @see CanvasControl#Graph
	     */
	    public static	void		hx6H(	[CanBeNull]	this ex9E 	context	) {	// 4 
	        if (context == null) {
	            return;
	        }
	        var thisGraph = zxGs.Xx6i.hx62(context);
	        if (thisGraph != null) {
	            thisGraph.M0rw();
	            return;
	        }
	        
	        var canvasControl = context.Q0Zo;
	        if (canvasControl != null) {
	            canvasControl.rxNS();
	        }
	    }

	    /**
	     * The selection for this context.
	     * @see zaldaNia.Controls.CanvasControl#Selection
	     */
	    [	CanBeNull	]	internal static		U3Bf		fx6J(	[CanBeNull	]	this ex9E 	context	) {	// 5 
	        if (context == null) {
	            return null;
	        }
	        var selection = PxaH.TxaJ<U3Bf>(context);
	        if (selection != null) {
	            return selection;
	        }
	        var canvasControl = context.Q0Zo;
	        if (canvasControl != null) {
	            selection = PxaH.TxaJ<U3Bf>(canvasControl);
	            if (selection != null) {
	                return selection;
	            }
	            if (canvasControl is GraphControl) {
	                return ((GraphControl)canvasControl).Selection;
	            }
	        }
	        return null;
	    }

	    
	    /// <summary>
	    /// Returns null when the source port's owner is not an INode.
	    /// </summary>
	    [CanBeNull]	public static		INode		wx61(	[Fxfb]	this txO9 	edge	) {	// 7 
	        return edge.SourcePort.Owner as INode;
	    }
	    
	    /// <summary>
	    /// Returns null when the target port's owner is not an INode.
	    /// </summary>
	    [CanBeNull]	public static		INode		wx6k(	[Fxfb]	this txO9 	edge	) {	// 8 
	        return edge.TargetPort.Owner as INode;
	    }
	    
	    /**
	     * Returns <code>true</code> if the source of this edge equals the target.
	     * @return <code>getSourcePort().getOwner() == getTargetPort().getOwner()</code>
	     */
	    public static		bool		Lx6A(	[Fxfb]	this txO9 	edge	) {	// 12 
	        return edge.SourcePort.Owner == edge.TargetPort.Owner;
	    }
	    
	    /// <summary>
	    /// When QxvC finds an o3Ps, the edge goes to W3xJ.b3gE and Ox6p is not run. Otherwise Ox6p
	    /// swaps the ends and reverses the bends directly.
	    /// </summary>
	    public static void Mx6T([Fxfb] this ox6I graph, [Fxfb] txO9 edge) {
            // Validation order is null edge first, then membership; both checks throw before any
            // lookup.
            if (edge == null) throw new ArgumentNullException("edge");
            if (!graph.BSo8(edge)) throw new ArgumentException("Edge is not in the graph.", "edge");

            o3Ps o3h = graph.QxvC();
            if (o3h != null) {
                W3xJ.b3gE(o3h, edge);
                return;
            } else {
                Ox6p(graph, edge);
            }
        }
        
        /// <summary>
        /// Snapshots every bend as a d3Cp holding a copied location (through cxou.Ux5E) and its
        /// Tag. It then sets the ports to (TargetPort, SourcePort) through x0ln and rebuilds the
        /// bends in reverse order. The snapshot must come first because lxvB removes the original
        /// bends.
        /// </summary>
        internal static void Ox6p(ox6I graph, txO9 edge)
        {
            WxLX[] thisBends = new WxLX[edge.Bends.Count];
            int index1 = 0;
            foreach (WxLX bend in edge.Bends)
            {
                thisBends[index1] = new d3Cp(edge, cxou.Ux5E(bend.Location));
                thisBends[index1].Tag = bend.Tag;
                ++index1;
            }
            // When both ends share one port, swapping would change nothing, so x0ln is skipped.
            if (edge.SourcePort != edge.TargetPort)
            {
                graph.x0ln(edge, edge.TargetPort, edge.SourcePort);
            }
            // Zero or one bend reads the same in either direction, so the bends are rebuilt only
            // when there are two or more.
            if (thisBends.Length > 1)
            {
                graph.lxvB(edge);
                // Walking the snapshot backwards while appending at the end reverses the chain:
                // bends A, B, C come back as C, B, A, each with its old Tag.
                for (int index2 = thisBends.Length - 1; index2 >= 0; --index2)
                {
                    WxLX bend = thisBends[index2];
                    graph.Q0o8(edge, cxou.Ux5E(bend.Location), edge.Bends.Count).Tag = bend.Tag;
                }
            }
        }
	

	    /**
	     * Returns the index of this bend on its edge.
	     */
	    public static	int			Jx6X(	[Fxfb]	this WxLX 	bend	) {	// 11 
	        txO9 thisOwner = bend.Owner;
	        if (thisOwner != null && thisOwner.Bends.Count > 0) {
	            if (thisOwner.Bends[thisOwner.Bends.Count - 1] == bend) {
	                return thisOwner.Bends.Count - 1;
	            }
	            int result = 0;
	            foreach (var child in thisOwner.Bends) {
	                if (child == bend)
	                    return result;
	                ++result;
	            }
	        }
	        return -1;
	    }

	    /**
	     * Returns the index of this label on its owner.
	     */
	    public static	int		zx6D(	[Fxfb]	this sxyv 	label	) {	// 13 
	        zxZu thisOwner = label.Owner;
	        if (thisOwner != null && thisOwner.Labels.Count > 0) {
	            if (thisOwner.Labels[thisOwner.Labels.Count - 1] == label) {
	                return thisOwner.Labels.Count - 1;
	            }
	            int result = 0;
	            foreach (var child in thisOwner.Labels) {
	                if (child == label)
	                    return result;
	                ++result;
	            }
	        }
	        return -1;
	    }

	    /**
	     * Adds the bends at the given places to bend chain of the specified edge.
	     * @param graph the graph to operate on
	     * @param edge the edge to add bends to
	     * @param locations the locations for bends
	     * @throws IllegalArgumentException if one of the given places is a NaN value.
	     * @throws IllegalArgumentException if the specified edge is not contained in the graph.
	     */
	    public static	void		ux6m(	[Fxfb]	this ox6I 	graph	,	[Fxfb]	txO9 		edge		,	[Fxfb]	IEnumerable<PointD>		locations	) {	// 16 
	        if (!graph.BSo8(edge))
	            throw new ArgumentException("Edge is not in this graph.", "edge");
	        
	        if (locations == null)
	            throw new ArgumentNullException("locations");

	        foreach (var location in locations) {
	            if (cxou.Ox5w(location)) {
	                throw new ArgumentException("The locations must not contain a NaN value.", "locations");
	            }
	            graph.Q0o8(edge, location, edge.Bends.Count);
	        }
	    }
	  
        /**
         * Returns the locations of the source port, the bends and the target port of this edge,
         * in the order from the source to the target.
         */
        [Fxfb] public static IListEnumerable<jxy3> Wx6s([Fxfb] this txO9 edge) {
            if (edge == null)
                throw new ArgumentNullException("edge");
            List<jxy3> allPoints = new List<jxy3>(edge.Bends.Count + 2);

            allPoints.Add(edge.SourcePort.yxvw());
            
            foreach (var child in edge.Bends) {
                allPoints.Add(cxou.Ux5E(child.Location));
            }
            
            allPoints.Add(edge.TargetPort.yxvw());
            return new zxAp<jxy3>(allPoints);
        }
        
        
        /// <summary>
        /// undoName, redoName and items are required; provider may be null and is passed through
        /// unchanged. Without a PxX7 on the graph, a new EmptyCompoundEdit is returned, so the
        /// result is never null.
        /// </summary>
        [Fxfb] public static	k3gA		lx6n<TItem>(	[Fxfb]	this ox6I graph	,	[Fxfb]	string 				undoName	, 	[Fxfb] string 		redoName	,		[Fxfb]		IEnumerable<TItem> 		items 	,	[CanBeNull]	C3gT<TItem>			provider = null	) {	// 20 
            if (undoName == null)
                throw new ArgumentNullException("undoName");
            if (redoName == null)
                throw new ArgumentNullException("redoName");
            if (items == null)
                throw new ArgumentNullException("items");

            PxX7 ourGraphWithUndoPreparableDeletionSupport = PxaH.TxaJ<PxX7>(graph);
            if (ourGraphWithUndoPreparableDeletionSupport != null) {
                return ourGraphWithUndoPreparableDeletionSupport.j04P(undoName, redoName, items, provider);
            }
            return new EmptyCompoundEdit();
        }
	    
	    /// <summary>
	    /// Uses the same fallback as lx6n, delegating to PxX7.p04c when it is present.
	    /// </summary>
	    [	Fxfb	]	public static	k3gA	Ex6F(	[ Fxfb ] this ox6I graph, [ Fxfb ] string undoName, [ Fxfb ] string redoName){
            if (undoName == null) throw new ArgumentNullException("undoName");
            if (redoName == null) throw new ArgumentNullException("redoName");

            var undoDeletion = PxaH.TxaJ<PxX7>(graph);
            if (undoDeletion != null){
                return undoDeletion.p04c(undoName, redoName);
            }
            return new EmptyCompoundEdit();
	    }	
	
        /// <summary>
        /// Wraps the two actions in a DelegateUndoUnit and passes it to PxX7.W04E; neither action
        /// runs here. With no PxX7 on the graph, the call does nothing after validation.
        /// </summary>
        public static	void	sx6h(	[ Fxfb ] this ox6I graph, [ Fxfb ] string undoName, [ Fxfb ] string redoName, [ Fxfb ] Action undo, [ Fxfb ] Action redo ) { // 22 
            if (undoName == null) throw new ArgumentNullException("undoName");
            if (redoName == null) throw new ArgumentNullException("redoName");
            if (undo == null) throw new ArgumentNullException("undo");
            if (redo == null) throw new ArgumentNullException("redo");
    
            PxX7 graphWithUndo = PxaH.TxaJ<PxX7>(graph);
    
            if (graphWithUndo != null) {
                graphWithUndo.W04E(new DelegateUndoUnit(undoName, redoName, undo, redo));
            }
        }

	    /**
	     * Moves the given node such that its center is on the specified point.
	     * @param graph the graph to modify
	     * @param node the node to move
	     * @param center the new center.
	     * @throws IllegalArgumentException if one of the coordinates is a NaN value.
	     * @throws IllegalArgumentException if the specified node is not contained in the graph.
	     */
	    public static	void		Dx6Y(	[ Fxfb	]	this ox6I 	graph	,	[ Fxfb	]	INode  	node	,	PointD 	center	) {	// 23 
	        if (!graph.BSo8(node))
	            throw new ArgumentException("Node is not in graph.", "node");
	        if (cxou.Ox5w(center))
	            throw new ArgumentException("The location must not contain a NaN value.", "center");
	        
	        var thisNodeSize 	= node.Layout;
	        graph.G0ol(node, new RectD(center.X - thisNodeSize.Width * 0.5, center.Y - thisNodeSize.Height * 0.5, thisNodeSize.Width, thisNodeSize.Height));
	    }

	    /**
	     * Resizes the given label to the preferred size reported by its style.
	     * @param graph the graph to modify
	     * @param label the label to resize
	     * @throws IllegalArgumentException if the specified is not contained in the graph.
	     */
	    public static	void		Ux6t(	[ Fxfb	]	this ox6I 	graph	,	[ Fxfb	]	sxyv 		label	) {	// 24 
	        if (!graph.BSo8(label))
	            throw new ArgumentException("Label is not in this graph.", "label");
            
            WxZ6 thisStyle = label.Style;
            
            var thisLabelSize = thisStyle.Renderer.GetPreferredSize(label, thisStyle);
            var thisPreferredSize = label.PreferredSize;
	        if (thisLabelSize.Width != thisPreferredSize.Width || thisLabelSize.Height != thisPreferredSize.Height) {
	            graph.m0oL(label, thisLabelSize);
	        }
	    }

	    /**
	     * Returns the preferred size of a label that would be created with the given parameters.
	     * @param owner the label owner to create the label for
	     * @param text the label text
	     * @param layoutParameter the model parameter to use or <code>null</code> to use the default
	     *                        model parameter.
	     * @param style the style to use for the label or <code>null</code> to using the default label
	     *                        style
	     * @param tag the tag for the new label
	     * @return the preferred size given its parameters
	     */
	    public static		SizeD			Px6u(	[Fxfb	]	this ox6I 	graph	,	[Fxfb	]	zxZu 			owner	,	[Fxfb	]	string 					text,	[CanBeNull	]	Tx8L 				layoutParameter = null,	[CanBeNull	]	WxZ6  				style = null,	[CanBeNull	]	object tag = null	) {	// 25 
	        if (layoutParameter == null || style == null) {
	            var ourLabelDefaults = graph.dxv5(owner);
	            if (layoutParameter == null) {
	                layoutParameter = ourLabelDefaults.LayoutParameter;
	            }
	            if (style == null) {
	                style = ourLabelDefaults.Style;
	            }
	        }
	        var thisLabel = new YxkF(owner, text, layoutParameter);
	        thisLabel.Tag = tag;
	        thisLabel.Style = style;
	        thisLabel.PreferredSize = new SizeD(10.0, 10.0);
	        
	        return style.Renderer.GetPreferredSize(thisLabel, style);
	    }

	    /**
	     * Returns the neighbors of the specified port owner, excluding the owner itself.
	     */
	    [Fxfb	]	public static	IEnumerable<TOwner>	Px6z<TOwner>(	[Fxfb	]	this ox6I 	graph	,	[Fxfb	]	TOwner 		owner	) where TOwner : class, Lx9w {	// 26 
	        return new NeighborEnumerable<TOwner>(owner, graph.D0lF(owner, Hxv2.All));
	    }
        
	    /**
	     * Returns the owners at the target ends of the outgoing edges of the specified port owner.
	     */
	    [Fxfb	]	public static	IEnumerable<TOwner>	KxvW<TOwner>(	[Fxfb	]	this ox6I 	graph	,	[Fxfb	]	TOwner 			owner) where TOwner : class, Lx9w {	// 28 
	        return new SuccessorEnumerable<TOwner>(owner, wxva(graph, owner));
	    }
	    
	    /**
	     * Returns the owners at the source ends of the incoming edges of the specified port owner.
	     */
	    [Fxfb	]	public static	IEnumerable<TOwner>	pxvP<TOwner>(	[Fxfb	]	this ox6I 	graph	,	[Fxfb	]	TOwner 		owner	) where TOwner : class, Lx9w{	// 34 
	        return new PredecessorEnumerable<TOwner>(owner, Pxv8(graph, owner));
	    }

	    /**
	     * Returns the owner at the other end of the edge.
	     */
	    [Fxfb] public static Lx9w QxvE([Fxfb] this txO9 edge, [Fxfb] Lx9w owner) {
	        if (edge.SourcePort.Owner == owner) {
	            return edge.TargetPort.Owner;
	        }
	        if (edge.TargetPort.Owner == owner) {
	            return edge.SourcePort.Owner;
	        }
	        throw new ArgumentException("The edge is not connected to the port owner.", "owner");
	    }

	    /**
	     * Returns the port at the other end of the edge.
	     */
	    [Fxfb] public static YxZ2 mxvc([Fxfb] this txO9 edge, [Fxfb] YxZ2 port) {
	        if (edge.SourcePort == port) {
	            return edge.TargetPort;
	        }
	        if (edge.TargetPort == port) {
	            return edge.SourcePort;
	        }
	        throw new ArgumentException("The edge is not connected to the port.", "port");
	    }

	    /// <summary>
	    /// The location is computed on each call by passing the port's m0yL parameter to its D0L6
	    /// GetLocation.
	    /// </summary>
	    public static PointD yxvw([Fxfb] this YxZ2 port) {
	        fxZm locationParameter = port.m0yL;
	        return locationParameter.D0L6.GetLocation(port, locationParameter);
	    }

	    /// <summary>
	    /// Returns a new jxF5 wrapping the port on every call.
	    /// </summary>
	    [Fxfb] public static jxy3 wxvx([Fxfb] this YxZ2 port) {
	        return new jxF5(port);
	    }

	    /// <summary>
	    /// Computed on each call by the label parameter's D0L6 through R0LH.
	    /// </summary>
	    [Fxfb] public static qxot Lxv3([Fxfb] this sxyv label) {
	        Tx8L layoutParameter = label.LayoutParameter;
	        return layoutParameter.D0L6.R0LH(label, layoutParameter);
	    }

	    /// <summary>
	    /// Throws for owners that BSo8 does not report. An owner with no entries in S0yk returns 0
	    /// without querying D0lF; otherwise edges in both directions are counted.
	    /// </summary>
	    public static int XxvV([Fxfb] this ox6I graph, [Fxfb] Lx9w owner) {
	        if (!graph.BSo8(owner))
	            throw new ArgumentException("Port owner is not in this graph.", "owner");
	        if (owner.S0yk.Count == 0) {
	            return 0;
	        }
	        return graph.D0lF(owner, Hxv2.All).Count;
	    }

	    /// <summary>
	    /// Uses the same checks as XxvV, counting incoming edges.
	    /// </summary>
	    public static int Yxvg([Fxfb] this ox6I graph, [Fxfb] Lx9w owner) {
	        if (!graph.BSo8(owner))
	            throw new ArgumentException("Port owner is not in this graph.", "owner");
	        if (owner.S0yk.Count == 0) {
	            return 0;
	        }
	        return graph.D0lF(owner, Hxv2.Incoming).Count;
	    }

	    /// <summary>
	    /// Uses the same checks as XxvV, counting outgoing edges.
	    /// </summary>
	    public static int HxvS([Fxfb] this ox6I graph, [Fxfb] Lx9w owner) {
	        if (!graph.BSo8(owner))
	            throw new ArgumentException("Port owner is not in this graph.", "owner");
	        if (owner.S0yk.Count == 0) {
	            return 0;
	        }
	        return graph.D0lF(owner, Hxv2.Outgoing).Count;
	    }

	    /// <summary>
	    /// Unlike the owner variants, these port counts skip the membership check and always query
	    /// D0lF.
	    /// </summary>
	    public static int txv0([Fxfb] this ox6I graph, [Fxfb] YxZ2 port) {
	        return graph.D0lF(port, Hxv2.All).Count;
	    }

	    public static int rxve([Fxfb] this ox6I graph, [Fxfb] YxZ2 port) {
	        return graph.D0lF(port, Hxv2.Incoming).Count;
	    }

	    public static int sxvM([Fxfb] this ox6I graph, [Fxfb] YxZ2 port) {
	        return graph.D0lF(port, Hxv2.Outgoing).Count;
	    }

	    /**
	     * Removes all bends from the specified edge.
	     */
	    public static void lxvB([Fxfb] this ox6I graph, [Fxfb] txO9 edge) {
	        if (edge == null)
	            throw new ArgumentNullException("edge");
	        if (!graph.BSo8(edge))
	            throw new ArgumentException("Edge is not in this graph.", "edge");
	        if (edge.Bends.Count > 0) {
	            var bendList = new List<WxLX>(edge.Bends);
	            for (int index = bendList.Count - 1; index >= 0; --index) {
	                graph.Remove(bendList[index]);
	            }
	        }
	    }

	    /**
	     * Moves the port to the given location.
	     */
	    public static void rxvb([Fxfb] this ox6I graph, [Fxfb] YxZ2 port, PointD location) {
	        if (cxou.Ox5w(location))
	            throw new ArgumentException("The location must not contain a NaN value.", "location");
	        fxZm newParameter = port.m0yL.D0L6.CreateParameter(port.Owner, location);
	        if (newParameter != port.m0yL) {
	            graph.v0oZ(port, newParameter);
	        }
	    }

	    /// <summary>
	    /// Derives the location parameter through Wxvr with the given location and hands it, with
	    /// style and tag, to r0of. Null style and tag are passed on as they are.
	    /// </summary>
	    [Fxfb] public static YxZ2 yxvR([Fxfb] this ox6I graph, [Fxfb] Lx9w owner, PointD location, [CanBeNull] uxZs style = null, [CanBeNull] object tag = null) {
	        if (cxou.Ox5w(location)) {
	            throw new ArgumentException("The location must not contain a NaN value.", "location");
	        }
	        return graph.r0of(owner, Wxvr(graph, owner, location), style, tag);
	    }

	    /**
	     * Returns an edge from the given source owner to the given target owner or <code>null</code>.
	     */
	    [CanBeNull] public static txO9 RxvG([Fxfb] this ox6I graph, [Fxfb] Lx9w from, [Fxfb] Lx9w to) {
	        if (from == null)
	            throw new ArgumentNullException("from");
	        if (to == null)
	            throw new ArgumentNullException("to");
	        if (!graph.BSo8(from))
	            throw new ArgumentException("Source is not in this graph.", "from");
	        if (!graph.BSo8(to))
	            throw new ArgumentException("Target is not in this graph.", "to");

	        var outEdges = wxva(graph, from);
	        if (outEdges.Count == 0) {
	            return null;
	        }
	        // With up to three outgoing edges, those edges are scanned directly and the incoming
	        // list is never fetched.
	        if (outEdges.Count > 3) {
	            var inEdges = Pxv8(graph, to);
	            if (inEdges.Count < outEdges.Count) {
	                // When to has no incoming edges, no edge from from can end there, so null is
	                // returned without scanning the outgoing edges.
	                if (inEdges.Count == 0) {
	                    return null;
	                }
	                foreach (var edge in inEdges) {
	                    if (edge.SourcePort.Owner == from) {
	                        return edge;
	                    }
	                }
	            }
	        }
	        foreach (var edge in outEdges) {
	            if (edge.TargetPort.Owner == to) {
	                return edge;
	            }
	        }
	        return null;
	    }

	    /**
	     * Returns an edge from the given source port to the given target port or <code>null</code>.
	     */
	    [CanBeNull] public static txO9 lxvK([Fxfb] this ox6I graph, [Fxfb] YxZ2 sourcePort, [Fxfb] YxZ2 targetPort) {
	        if (sourcePort == null)
	            throw new ArgumentNullException("sourcePort");
	        if (targetPort == null)
	            throw new ArgumentNullException("targetPort");
	        if (!graph.BSo8(sourcePort))
	            throw new ArgumentException("Source port is not in this graph.", "sourcePort");
	        if (!graph.BSo8(targetPort))
	            throw new ArgumentException("Target port is not in this graph.", "targetPort");

	        var outEdges = Bxvd(graph, sourcePort);
	        if (outEdges.Count == 0) {
	            return null;
	        }
	        if (outEdges.Count > 3) {
	            var inEdges = ixvf(graph, targetPort);
	            if (inEdges.Count < outEdges.Count) {
	                if (inEdges.Count == 0) {
	                    return null;
	                }
	                foreach (var edge in inEdges) {
	                    if (edge.SourcePort == sourcePort) {
	                        return edge;
	                    }
	                }
	            }
	        }
	        foreach (var edge in outEdges) {
	            if (edge.TargetPort == targetPort) {
	                return edge;
	            }
	        }
	        return null;
	    }

	    /**
	     * Moves the port to the given location relative to the center of its owner node.
	     */
	    public static void Bxvj([Fxfb] this ox6I graph, [Fxfb] YxZ2 port, PointD relativeLocation) {
	        if (!graph.BSo8(port))
	            throw new ArgumentException("Port is not in this graph.", "port");
	        if (cxou.Ox5w(relativeLocation))
	            throw new ArgumentException("The location must not contain a NaN value.", "relativeLocation");
	        var ownerNode = port.Owner as INode;
	        if (ownerNode == null)
	            throw new ArgumentException("Port is not owned by a node.", "port");
	        rxvb(graph, port, mxor.qxov(ownerNode.Layout) + relativeLocation);
	    }

	    /// <summary>
	    /// These four are thin wrappers that return the lists exactly as D0lF gives them.
	    /// </summary>
	    [Fxfb] public static IListEnumerable<txO9> Pxv8([Fxfb] this ox6I graph, [Fxfb] Lx9w owner) {
	        return graph.D0lF(owner, Hxv2.Incoming);
	    }

	    [Fxfb] public static IListEnumerable<txO9> wxva([Fxfb] this ox6I graph, [Fxfb] Lx9w owner) {
	        return graph.D0lF(owner, Hxv2.Outgoing);
	    }

	    [Fxfb] public static IListEnumerable<txO9> ixvf([Fxfb] this ox6I graph, [Fxfb] YxZ2 port) {
	        return graph.D0lF(port, Hxv2.Incoming);
	    }

	    [Fxfb] public static IListEnumerable<txO9> Bxvd([Fxfb] this ox6I graph, [Fxfb] YxZ2 port) {
	        return graph.D0lF(port, Hxv2.Outgoing);
	    }

	    [Fxfb] internal static ExDs UxvL([Fxfb] this ox6I graph) {
	        return graph.M0lp.I0y5();
	    }

	    /// <summary>
	    /// Places the port at mxor.qxov(node.Layout) plus relativeLocation, with the style from
	    /// txv9 and a null tag. Unlike Bxvj, it does not check membership.
	    /// </summary>
	    [Fxfb] public static YxZ2 Yxvy([Fxfb] this ox6I graph, [Fxfb] INode node, PointD relativeLocation) {
	        if (cxou.Ox5w(relativeLocation)) {
	            throw new ArgumentException("The location must not contain a NaN value.", "relativeLocation");
	        }
	        return yxvR(graph, node, mxor.qxov(node.Layout) + relativeLocation, txv9(graph, node), null);
	    }

	    /// <summary>
	    /// Centers a node of the w0lk default size on location. For example, location (0, 0) with
	    /// size 30×30 gives RectD(-15, -15, 30, 30).
	    /// </summary>
	    [Fxfb] public static INode TxvZ([Fxfb] this ox6I graph, PointD location, [CanBeNull] Fxkm style = null, [CanBeNull] object tag = null) {
	        if (cxou.Ox5w(location)) {
	            throw new ArgumentException("The location must not contain a NaN value.", "location");
	        }
	        SizeD defaultSize = graph.w0lk.Size;
	        return graph.ASoV(new RectD(location.X - defaultSize.Width * 0.5, location.Y - defaultSize.Height * 0.5, defaultSize.Width, defaultSize.Height), style, tag);
	    }

	    [Fxfb] internal static Fxkm Uxvl([Fxfb] this ox6I graph) {
	        return graph.w0lk.I0y5();
	    }

	    /// <summary>
	    /// Without a location, the port defaults' s0CX(owner) parameter is used and no NaN check
	    /// runs. With a location, the default location parameter's D0L6 creates a parameter for
	    /// owner at that point.
	    /// </summary>
	    [Fxfb] public static fxZm Wxvr([Fxfb] this ox6I graph, [Fxfb] Lx9w owner, PointD? location = null) {
	        if (!location.HasValue) {
	            return exv4(graph, owner).s0CX(owner);
	        }
	        if (cxou.Ox5w(location.Value)) {
	            throw new ArgumentException("The location must not contain a NaN value.", "location");
	        }
	        return exv4(graph, owner).LocationParameter.D0L6.CreateParameter(owner, location.Value);
	    }

	    [Fxfb] public static Tx8L zxvo([Fxfb] this ox6I graph, [Fxfb] zxZu owner) {
	        return dxv5(graph, owner).i0y4(owner);
	    }

	    /**
	     * Returns the label defaults that apply to the given label owner.
	     */
	    [Fxfb] public static kxlL dxv5([Fxfb] this ox6I graph, [Fxfb] zxZu owner) {
	        if (owner is INode) {
	            if (graph.z0jh((INode)owner)) {
	                return graph.B0oo.Labels;
	            }
	            return graph.w0lk.Labels;
	        }
	        if (owner is txO9) {
	            return graph.M0lp.Labels;
	        }
	        if (owner is YxZ2) {
	            if (((YxZ2)owner).Owner is INode) {
	                return graph.w0lk.Ports.Labels;
	            }
	            return graph.M0lp.Ports.Labels;
	        }
	        return new LabelDefaults { LayoutParameter = FreeLabelModel.Instance.V0LJ() };
	    }

	    /**
	     * Returns the port defaults that apply to the given port owner.
	     */
	    [Fxfb] public static e3EU exv4([Fxfb] this ox6I graph, [Fxfb] Lx9w owner) {
	        if (owner is INode) {
	            if (graph.z0jh((INode)owner)) {
	                return graph.B0oo.Ports;
	            }
	            return graph.w0lk.Ports;
	        }
	        if (owner is txO9) {
	            return graph.M0lp.Ports;
	        }
	        return new PortDefaults();
	    }

	    /// <summary>
	    /// These resolve styles from the defaults chosen by exv4 and dxv5 respectively.
	    /// </summary>
	    [Fxfb] internal static uxZs txv9([Fxfb] this ox6I graph, [Fxfb] Lx9w owner) {
	        return exv4(graph, owner).I0y5(owner);
	    }

	    [Fxfb] internal static WxZ6 kxvQ([Fxfb] this ox6I graph, [Fxfb] zxZu owner) {
	        return dxv5(graph, owner).I0y5(owner);
	    }

	    [CanBeNull] public static o3Ps QxvC([Fxfb] this ox6I graph) {
	        return PxaH.TxaJ<o3Ps>(graph);
	    }

	    [CanBeNull] public static B3e4 vxvq([Fxfb] this ox6I graph) {
	        return PxaH.TxaJ<B3e4>(graph);
	    }

	    /// <summary>
	    /// Returns true when vxvq finds a B3e4 on the graph.
	    /// </summary>
	    public static bool CxvO([Fxfb] this ox6I graph) {
	        return vxvq(graph) != null;
	    }

	    /// <summary>
	    /// Sets R09N on the graph's nxtG. Unlike the other undo helpers, a missing service throws
	    /// here instead of being ignored.
	    /// </summary>
	    public static void Txv7([Fxfb] this ox6I graph, bool enabled) {
	        nxtG undoSupport = PxaH.TxaJ<nxtG>(graph);
	        if (undoSupport != null) {
	            undoSupport.R09N = enabled;
	            return;
	        }
	        throw new ArgumentException("Provided graph can't provide undo support", "graph");
	    }
	    
	    /// <summary>
	    /// These projections are deferred: the edge, node or port collection is read each time the
	    /// result is enumerated, not when the method is called.
	    /// </summary>
	    [Fxfb]	public static	IEnumerable<WxLX>	gxvU(	[Fxfb]	this ox6I 	graph	) {	// 39 
	        return graph.VSok.SelectMany(ei => ei.Bends);
        }
	    
	    [Fxfb]	public static	IEnumerable<sxyv>	vxvN(	[Fxfb]	this ox6I 	graph	) {	// 41 
	        return graph.VSok.SelectMany(ei => ei.Labels);
        }
        
	    [Fxfb	]	public static	IEnumerable<sxyv>	fxvI(	[Fxfb	]	this ox6I 	graph	) {	// 43 
	        return graph.bS6c.SelectMany(ei => ei.Labels);
        }
        
	    [Fxfb	]	public static	IEnumerable<sxyv>	uxvi(	[Fxfb	]	this ox6I 	graph	) {	// 45 
	        return graph.S0yk.SelectMany(ei => ei.Labels);
        }

	    /**
	     * Returns all items of simple types in this graph.
	     * @param types one of the simple types
	     * {@link GraphItemTypes#NODE}, {@link GraphItemTypes#EDGE}, {@link GraphItemTypes#BEND},
	     * {@link GraphItemTypes#PORT}, {@link GraphItemTypes#NODE_LABEL}, {@link GraphItemTypes#EDGE_LABEL}, and
	     * {@link GraphItemTypes#PORT_LABEL}
	     * @return all items given the types in a enumerable collection.
	     */	
        internal static	IEnumerable<GxZi>	yxv6(	[Fxfb	]	this ox6I 	graph	,	GraphItemTypes	types	) {	// 79 
	        switch (types) {
	            // Node, edge and port collections are returned directly; the other kinds go
	            // through the deferred projections above.
	            case GraphItemTypes.Node: return graph.bS6c;
	            case GraphItemTypes.Edge: return graph.VSok;
	            case GraphItemTypes.Port: return graph.S0yk;
	            default:
	                switch (types) {
	                    case GraphItemTypes.Bend: {
	                        return graph.gxvU();
	                    } 
	                    case GraphItemTypes.NodeLabel: {
	                        return graph.fxvI();
	                    } 
	                    case GraphItemTypes.EdgeLabel:  {
	                        return graph.vxvN();
	                    } 
	                    case GraphItemTypes.PortLabel: {
	                        return graph.uxvi();
	                    } 
	                    default: {
	                        throw new ArgumentException("The method supports only simple item types", "types");
	                    }
	                }
	        }
	    }
        
        /// <summary>
        /// Combines nodes, edges, ports, graph.Labels and the bends from gxvU into one sequence
        /// through nested TVin wrappers.
        /// </summary>
        internal static IEnumerable<GxZi> zxvv([Fxfb] this ox6I graph) {
            var nodesAndEdges = new TVin<GxZi, GxZi, GxZi>(graph.bS6c, graph.VSok);
            var portsAndLabels = new TVin<GxZi, GxZi, GxZi>(graph.S0yk, graph.Labels);
            return new TVin<GxZi, GxZi, GxZi>(new TVin<GxZi, GxZi, GxZi>(nodesAndEdges, portsAndLabels), graph.gxvU());
        }

	    /// <summary>
	    /// Undo runs only undoAction and Redo only redoAction. Both delegates are stored as given,
	    /// so any state they capture is read when they run.
	    /// </summary>
	    private sealed class DelegateUndoUnit : HxTD {
	        	readonly Action undoAction;
	        	readonly Action redoAction;

	        	public DelegateUndoUnit(string undoName, string redoName, Action undoAction, Action redoAction) : base(undoName, redoName) {
	        		this.undoAction = undoAction;
	        		this.redoAction = redoAction;
	        	}

	            public override	void Undo() { // 1 
	        		undoAction();
            	}

                public override	void Redo() { // 2 
	        		redoAction();
	        	}
	    }

	    /// <summary>
	    /// Every member does nothing. The shared Instance exists, but lx6n and Ex6F create fresh
	    /// objects instead.
	    /// </summary>
	    internal sealed class EmptyCompoundEdit : k3gA, IDisposable {
	        public static readonly EmptyCompoundEdit Instance = new EmptyCompoundEdit();

	        public void Dispose() {
	        }

	        public void NS9s() {
	        }

	        public void q0qE() {
	        }
	    }
	    
	    /// <summary>
	    /// Each GetEnumerator call starts a new NeighborEnumerator over a new enumerator of the
	    /// stored edge list, so the sequence can be walked more than once.
	    /// </summary>
	    private sealed class NeighborEnumerable<T> : IEnumerable<T> where T : Lx9w {
	        	readonly T owner;
	        	readonly IListEnumerable<txO9> edges;

	        	public NeighborEnumerable(T owner, IListEnumerable<txO9> edges) {
	        		this.owner = owner;
	        		this.edges = edges;
	        	}

	        	public	IEnumerator<T>	GetEnumerator() { // 4 
	        		return new NeighborEnumerator(owner, edges.GetEnumerator());
	        	}

	        	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { // 9 
	        		return this.GetEnumerator();
	        	}

	        	private sealed class NeighborEnumerator : IEnumerator<T> {
	        		readonly Lx9w owner;
	        		readonly IEnumerator<txO9> edges;
	        		T current;

	        		public NeighborEnumerator(Lx9w owner, IEnumerator<txO9> edges) {
	        			this.owner = owner;
	        			this.edges = edges;
	        		}

	                /// <summary>
	                /// Clears current, then disposes the underlying edge enumerator.
	                /// </summary>
	                public void Dispose() { // 11 
	        			this.current = default(T);
	        			this.edges.Dispose();
	        		}

	                public bool MoveNext() { // 16 
	        			txO9 edge;
	        			while (this.edges.MoveNext()) {
	        				edge = this.edges.Current;
	        				// The source end is tried first; if it qualifies, the target end of
	        				// the same edge is not looked at.
	        				if (edge.SourcePort.Owner != this.owner && edge.SourcePort.Owner is T) {
	        					this.current = (T) edge.SourcePort.Owner;
	        					return true;
	        				}
	        				if (edge.TargetPort.Owner != this.owner && edge.TargetPort.Owner is T) {
	        					this.current = (T) edge.TargetPort.Owner;
	        					return true;
	        				}
	        			}
	        			return false;
	        		}
	                public void Reset() { // 17 
	        			this.edges.Reset();
	        		}

	        		public T Current {
	        			get {
	                        // Current throws while it holds default(T), which is before the first
	                        // MoveNext and after Dispose. After MoveNext returns false it still
	                        // holds the last item, and Reset does not clear it.
	                        if (!object.Equals(this.current, default(T))) {
	                            return this.current;
	                        }
	                        throw new InvalidOperationException();
	                    }
	        		}

	        		object System.Collections.IEnumerator.Current {
	        			get { return this.Current; }
	        		}
	        	}
	    }
	    
	    /// <summary>
	    /// Has the same shape as NeighborEnumerable, but only the target end of each edge is
	    /// considered.
	    /// </summary>
	    private sealed class SuccessorEnumerable<T> : IEnumerable<T> where T : Lx9w {
	        readonly T owner;
	        readonly IListEnumerable<txO9> edges;

	        public SuccessorEnumerable(T owner, IListEnumerable<txO9> edges) {
	            this.owner = owner;
	            this.edges = edges;
	        }

	        public	IEnumerator<T>	GetEnumerator() { // 7 
	            return new SuccessorEnumerator(owner, edges.GetEnumerator());
	        }

	        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { // 14 
	            return GetEnumerator();
	        }

	        private sealed class SuccessorEnumerator : IEnumerator<T> {
	            	readonly Lx9w owner;
	            	readonly IEnumerator<txO9> edges;
	            	T current;

	            	public SuccessorEnumerator(Lx9w owner, IEnumerator<txO9> edges) {
	            		this.owner = owner;
	            		this.edges = edges;
	            	}

	                public void Dispose() { // 9 
	            		this.current = default(T);
	            		this.edges.Dispose();
	            	}

	                public bool MoveNext() { // 18 
	            		txO9 edge;
	            		while (this.edges.MoveNext()) {
	            			edge = this.edges.Current;
	            			// Skips loops back to owner and targets that are not T.
	            			if (edge.TargetPort.Owner != this.owner) {
	            				if (edge.TargetPort.Owner is T) {
	            					this.current = (T) edge.TargetPort.Owner;
	            					return true;
	            				}
	            			}
	            		}
	            		return false;
	            	}

	                public void Reset() { // 22 
	            		this.edges.Reset();
	            	}

	            	public T Current {
	            		get {
	                        // Follows the same Current rule as NeighborEnumerator.
	                        if (!object.Equals(this.current, default(T))) {
	                            return this.current;
	                        }
	                        throw new InvalidOperationException();
	                    }
	            	}

	            	object System.Collections.IEnumerator.Current {
	            		get { return this.Current; }
	            	}
	            }
	    }

	    /// <summary>
	    /// Has the same shape as NeighborEnumerable, using only the source end of each edge.
	    /// </summary>
	    private sealed class PredecessorEnumerable<T> : IEnumerable<T> where T : Lx9w {
	        	readonly T owner;
	        	readonly IListEnumerable<txO9> edges;

	        	public PredecessorEnumerable(T owner, IListEnumerable<txO9> edges) {
	        		this.owner = owner;
	        		this.edges = edges;
	        	}

	        	public	IEnumerator<T>	GetEnumerator() { // 4 
	        		return new PredecessorEnumerator(owner, edges.GetEnumerator());
	        	}

	        	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { // 9 
	        		return this.GetEnumerator();
	        	}

	        	private sealed class PredecessorEnumerator : IEnumerator<T> {
	        		readonly Lx9w owner;
	        		readonly IEnumerator<txO9> edges;
	        		T current;

	        		public PredecessorEnumerator(Lx9w owner, IEnumerator<txO9> edges) {
	        			this.owner = owner;
	        			this.edges = edges;
	        		}

	                public void Dispose() { // 11 
	        			this.current = default(T);
	        			this.edges.Dispose();
	        		}

	                public bool MoveNext() { // 16 
	        			txO9 edge;
	        			while (this.edges.MoveNext()) {
	        				edge = this.edges.Current;
	        				// Skips loops back to owner and sources that are not T.
	        				if (edge.SourcePort.Owner != this.owner) {
	        					if (edge.SourcePort.Owner is T) {
	        						this.current = (T) edge.SourcePort.Owner;
	        						return true;
	        					}
	        				}
	        			}
	        			return false;
	        		}
	                public void Reset() { // 17 
	        			this.edges.Reset();
	        		}

	        		public T Current {
	        			get {
	                        if (!object.Equals(this.current, default(T))) {
	                            return this.current;
	                        }
	                        throw new InvalidOperationException();
	                    }
	        		}

	        		object System.Collections.IEnumerator.Current {
	        			get { return this.Current; }
	        		}
	        	}
	    }
    }
}
