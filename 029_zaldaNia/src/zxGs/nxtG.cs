/*
 * Maintains a graph of nodes, edges, bends, ports and labels whose element storage lives in the
 * ox5h held in Kxul. Most mutators follow one sequence: check that the items pass Kxul's
 * membership test and hold no NaN, call a protected pre-change hook, write through Kxul, raise the
 * matching change event, add an undo unit when Lookup yields a PxX7, and call M0rw to raise the
 * invalidate-displays event. Removals cascade: a node takes its edges, labels and ports with it,
 * and a removed port deletes or reroutes the edges that end at it. The nested undo units replay
 * changes through private Core and Restore methods, which skip the membership checks and record no
 * undo units of their own. Grouping state sits in an H3Mb that EnsureHierarchy builds lazily, and
 * Lookup answers through lookupImplementation when it is set, otherwise through lookupChain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.PortLocationModels;
using zaldaNia.Graph.Styles;
using zaldaNia.Utils;

namespace zxGs
{
    /// <summary>
    /// The empty protected virtual methods run just before the step that links, changes or unlinks
    /// an item in Kxul, so an override that throws stops the operation at that point. The non-empty
    /// virtual methods run after the write and raise the events; an override that skips the base
    /// call silences that event for all subscribers.
    /// </summary>
    public class nxtG : ox6I, VxaX, Mxyi {
        /// <summary>
        /// Backing fields for the five static px8l properties below; the static constructor fills
        /// each of them once.
        /// </summary>
        private static px8l lookupLink1;
        private static px8l lookupLink2;
        private static px8l lookupLink3;
        private static px8l lookupLink4;
        private static px8l lookupLink5;
        
        /// <summary>
        /// The single element store. The constructor registers this graph with it through a(this)
        /// before it takes the node and edge lists from it, and nearly every method here reads or
        /// writes elements only through it.
        /// </summary>
        [Fxfb]
        internal readonly ox5h Kxul;
        /// <summary>
        /// Null until EnsureHierarchy runs. While it is null, X0jD reports no parent, z0jh reports
        /// false for every member node, and creation ignores the parent and group flag when
        /// building the structure.
        /// </summary>
        private H3Mb hierarchy;
        private readonly IListEnumerable<INode> nodes;
        private readonly IListEnumerable<txO9> edges;
        /// <summary>
        /// Built over the edge list; Q0o8 and RestoreBend call b3y6 after a bend is linked in, and
        /// RemoveBend and RemoveBendCore call C3yv after one is unlinked.
        /// </summary>
        private readonly B3yU bends;
        private readonly g3yT<zxZu> labels;
        /// <summary>
        /// Port views over node owners and edge owners. r0of and RestorePort call b3y6 on the view
        /// that matches the owner kind, and the removal paths call C3yv on it.
        /// </summary>
        private readonly O3yp<INode> nodePorts;
        private readonly O3yp<txO9> edgePorts;
        private readonly TViY<YxZ2, YxZ2, YxZ2> ports;
        /// <summary>
        /// When non-null, Lookup hands every request to it and lookupChain is not consulted at all;
        /// set through f09v.
        /// </summary>
        private VxaX lookupImplementation;
        /// <summary>
        /// Created lazily by E0ls as an a3BG and replaced only through Ixua, which rejects null.
        /// </summary>
        private b3S5 lookupStrategy;
        /// <summary>
        /// Non-null exactly while R09N is true; j0Cc returns it for B3e4 requests, so it is null in
        /// lookups while undo is off.
        /// </summary>
        private B3e4 undoEngine;
        /// <summary>
        /// Created together with undoEngine by d(). GetUndoSupport finds it through Lookup and
        /// GraphLookupLink; while it is null and no other lookup supplies a PxX7, the mutators
        /// build no undo units.
        /// </summary>
        private PxX7 undoSupport;
        /// <summary>
        /// Created on the first R0lA call and reset by s0lT; a null passed to s0lT makes the next
        /// R0lA call build a fresh NodeDefaults.
        /// </summary>
        private n3E7 nodeDefaults;
        private r3EJ edgeDefaults;
        /// <summary>
        /// Both decorators are created in RegisterLookupDecorators during construction but receive
        /// the hierarchy only in EnsureHierarchy.
        /// </summary>
        private H3Mb.L3G8 portLookupDecorator;
        private H3Mb.s3Gf nodeLookupDecorator;
        /// <summary>
        /// Built on the first y0o5 call by copying the current node label and port default
        /// settings; I0o4 replaces it and rejects null.
        /// </summary>
        private n3E7 groupNodeDefaults;


        /// <summary>
        /// Five static px8l instances exposed read-only to other code; the private setters are used
        /// only by the static constructor.
        /// </summary>
        [Fxfb]
        public static px8l GxuV
        {
            get { return lookupLink1; }
            private set { lookupLink1 = value; }
        }

        [Fxfb]
        public static px8l bxu0
        {
            get { return lookupLink2; }
            private set { lookupLink2 = value; }
        }

        [Fxfb]
        public static px8l UxuB
        {
            get { return lookupLink3; }
            private set { lookupLink3 = value; }
        }


        [Fxfb]
        public static px8l qxuG
        {
            get { return lookupLink4; }
            private set { lookupLink4 = value; }
        }

        [Fxfb]
        public static px8l jxu8
        {
            get { return lookupLink5; }
            private set { lookupLink5 = value; }
        }
                
        
        /// <summary>
        /// Runs once before the first use of nxtG, so all graphs share one instance of each of the
        /// five link types.
        /// </summary>
        static nxtG()
        {
            GxuV = new dxsL();
            bxu0 = new OxDm();
            UxuB = new Uxsw();
            qxuG = new QxF9();
            jxu8 = new exDZ();
        }

        /// <summary>
        /// Ordered chain that Lookup consults when lookupImplementation is null. The constructor
        /// adds the graph link and the decorator link; a0yq and C0yO add or remove further links at
        /// run time.
        /// </summary>
        private readonly oxTN lookupChain = new oxTN();
        /// <summary>
        /// Backing value of Tag; changes go through the Tag setter so the undo unit and the
        /// graph-tag event are produced.
        /// </summary>
        private object graphTag;


        /// <summary>
        /// Reference marker put on the helper node and port that ReroutePath creates;
        /// RemoveEdgeAndReroute recognises them by comparing an owner's Tag with this object.
        /// </summary>
        private static readonly object dummyTag = new object();

        public nxtG() {
            // The store is created and registered with this graph before any view is taken from
            // it, because every collection field below is built from what Kxul returns.
            ox5h graph = new ox5h();
            graph.a(this);
            Kxul = graph;
            nodes = Kxul.b();
            edges = Kxul.c();
            // The bend, port and label views are built from the node and edge lists taken from
            // Kxul rather than created independently.
            bends = new B3yU(edges);
            nodePorts = new O3yp<INode>(nodes);
            edgePorts = new O3yp<txO9>(edges);
            // ports joins the node-port and edge-port views; labelOwners then joins nodes, edges
            // and that port view, so the label view is built over all three owner kinds.
            ports = new TViY<YxZ2, YxZ2, YxZ2>(nodePorts, edgePorts);
            var labelOwners = new TViY<zxZu, zxZu, YxZ2>(new TViY<zxZu, INode, txO9>(nodes, edges), ports);
            labels = new g3yT<zxZu>(labelOwners);

            
            // GraphLookupLink is added before DecoratorLookupLink, and RegisterLookupDecorators
            // has to run after both, because it asks Lookup for a cxTC and only
            // DecoratorLookupLink answers that request with itself.
            lookupChain.Add(new GraphLookupLink(this));
            lookupChain.Add(new DecoratorLookupLink(this));
            RegisterLookupDecorators();
        }

        /// <summary>
        /// Creates the a3BG on the first call and keeps it; j0Cc calls this for b3S5 requests, so
        /// both paths return the same instance.
        /// </summary>
        public b3S5 E0ls() {
            return lookupStrategy ?? (lookupStrategy = new a3BG());
        }

        /// <summary>
        /// Replaces the strategy; null is rejected so the field only ever holds a value given here
        /// or the one E0ls created.
        /// </summary>
        public void Ixua(b3S5 strategy) {
            if (strategy == null)
            {
                throw new ArgumentNullException();
            }
            lookupStrategy = strategy;
        }

        /// <summary>
        /// Turning undo on builds the engine through the virtual h096 and a new support object
        /// through d(); turning it off calls OSoj on the engine and drops both. Setting the value
        /// it already has changes nothing, so repeated true does not replace a live engine.
        /// </summary>
        [DefaultValue(false)]
        public virtual bool R09N {
            get {
                return (undoEngine != null);
            }
            set {
                if ((undoEngine != null) != value)
                { 
                    if (value) {
                        undoEngine = h096();
                        undoSupport = d();
                    }
                    else {
                        undoEngine.OSoj();
                        undoEngine = null;
                        undoSupport = null;
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the current undoEngine in a d3bp bound to this graph; R09N calls it right after
        /// assigning undoEngine, so the engine must be set first.
        /// </summary>
        internal PxX7 d()
        {
            return new d3bp(undoEngine, this);
        }

        /// <summary>
        /// Factory for the undo engine that subclasses can replace; the default GraphUndoEngine
        /// calls M0rw after each undo and each redo.
        /// </summary>
        [Fxfb]
        protected virtual B3e4 h096() {
            return new GraphUndoEngine(this);
        }


        /// <summary>
        /// Adds a link to lookupChain; DecoratorLookupLink routes decoration requests for ox6I
        /// here.
        /// </summary>
        public virtual void a0yq(
            [Fxfb]
            SxTo lookup) {
            lookupChain.Add(lookup);
        }

        /// <summary>
        /// Removes a link from lookupChain; DecoratorLookupLink routes removals for ox6I here.
        /// </summary>
        public virtual void C0yO(
            [Fxfb]
            SxTo lookup) {
            lookupChain.Remove(lookup);
        }

        /// <summary>
        /// Creates both decorators even for a graph that never uses grouping, and registers them
        /// for INode and YxZ2 only where the cxTC found through Lookup reports through Y0yC that it
        /// accepts that type. When Lookup yields no cxTC, nothing is registered and the decorators
        /// stay unused.
        /// </summary>
        private void RegisterLookupDecorators() {
            portLookupDecorator = new H3Mb.L3G8();
            nodeLookupDecorator = new H3Mb.s3Gf();
            cxTC decorator = Lookup(typeof (cxTC)) as cxTC;
            if (decorator != null) {
                if (decorator.Y0yC(typeof (INode))) {
                    decorator.a0yq(typeof (INode), nodeLookupDecorator);
                }
                if (decorator.Y0yC(typeof (YxZ2))) {
                    decorator.a0yq(typeof (YxZ2), portLookupDecorator);
                }
            }
        }

        /// <summary>
        /// Creates the H3Mb once, gives it to both decorators and subscribes OnParentChanged and
        /// OnGroupNodeChanged, so the hierarchy's events are raised again as this graph's events. A
        /// second call returns at once.
        /// </summary>
        private void EnsureHierarchy() {
            if (hierarchy != null)
                return;
            hierarchy = new H3Mb(this);
            portLookupDecorator.a(hierarchy);
            nodeLookupDecorator.a(hierarchy);
            hierarchy.a(new EventHandler<Q3SW>(OnParentChanged));
            hierarchy.c(new EventHandler<Q3SW>(OnGroupNodeChanged));
        }
        
        /// <summary>
        /// Creates EdgeDefaults on the first call; GetPortDefaults and GetLabelDefaults read their
        /// Ports and Labels from here for edge-owned items.
        /// </summary>
        public r3EJ j0lX()
        {
            if (edgeDefaults == null)
            {
                edgeDefaults = new EdgeDefaults();
            }
            return edgeDefaults;
        }
        /// <summary>
        /// Accepts null; the next j0lX call then creates a fresh EdgeDefaults.
        /// </summary>
        public void J0lD(r3EJ a)
        {
            edgeDefaults = a;
        }

        /// <summary>
        /// Creates NodeDefaults on the first call; non-group nodes take their port and label
        /// defaults from here, and y0o5 copies from it once.
        /// </summary>
        public n3E7 R0lA()
        {
            if (nodeDefaults == null)
            {
                nodeDefaults = new NodeDefaults();
            }
            return nodeDefaults;
        }
        /// <summary>
        /// Accepts null; the next R0lA call then creates a fresh NodeDefaults.
        /// </summary>
        public void s0lT(n3E7 a)
        {
            nodeDefaults = a;
        }

        /// <summary>
        /// A non-null VxaX makes Lookup bypass lookupChain entirely, including GraphLookupLink's
        /// answers for the undo support and the hierarchy; passing null goes back to chain lookup.
        /// </summary>
        protected virtual void f09v(
            [CanBeNull]
            VxaX lookup) {
            lookupImplementation = lookup;
        }

        [CanBeNull]
        public virtual VxaX u092() {
            return lookupImplementation;
        }

        /// <summary>
        /// Rejects a layout for which mxor.UxoY is true, fills a null style from Xx6i.Uxvl and
        /// creates a top-level, non-group node through mxt8.
        /// </summary>
        public virtual INode ASoV(RectD layout, Fxkm style = null, object tag = null)
        {
            if (mxor.UxoY(layout))
            { 
                throw new ArgumentException("The layout must not contain a NaN value.", "layout");
            }

            if (style == null)
            {
                style = Xx6i.Uxvl(this);
            }
            return mxt8(layout, style, tag, null, false);
        }

        /// <summary>
        /// Shared creation path. The node is made, tagged, styled and sized in Kxul before r09H
        /// runs and before Kxul.Cx5Y is called with no insert-before node. With a hierarchy, E3Mr
        /// or T3Ml places it under parent as a group or plain node; without one, parent and
        /// isGroupNode only go into the undo unit. The undo unit is recorded before the
        /// node-created event.
        /// </summary>
        internal INode mxt8(RectD layout, Fxkm style, object tag, INode parent, bool isGroupNode) {
            INode node = Kxul.d();
            node.Tag = tag;
            Kxul.Nx4E(node, style);
            SetNodeLayout(node, layout);
            r09H(node);

            Kxul.Cx5Y(node, null);
            if (hierarchy != null)
            {
                if (isGroupNode)
                    hierarchy.E3Mr(parent, node, null);
                else
                    hierarchy.T3Ml(parent, node, null);
            }
            // The undo unit is submitted before P0CP raises the created event, so a handler that
            // changes the node records its own units after this one.
            PxX7 undo = GetUndoSupport();
            if (undo != null)
            {
                undo.W04E(f0QQ(node, parent, isGroupNode));
            }

            P0CP(node);
            // Applies the layout again through the public G0ol, which repeats the membership and
            // NaN checks and calls M0rw, before the final M0rw here.
            G0ol(node, layout);
            M0rw();
            return node;
        }


        /// <summary>
        /// Re-inserts a node that an undo unit removed. Unlike mxt8 it leaves layout and tag as the
        /// node holds them, passes insertBefore to Cx5Y to restore the old position, and hands
        /// hierarchyState to the hierarchy; it records no undo unit.
        /// </summary>
        private void RestoreNode(
            [Fxfb]
            INode node,
            [Fxfb]
            Fxkm style,
            INode parent,
            bool isGroupNode,
            INode insertBefore,
            ox5h.i3G3 hierarchyState) {

            Kxul.Nx4E(node, style);
            r09H(node);
            Kxul.Cx5Y(node, insertBefore);
            if (hierarchy != null) {
                if (isGroupNode) {
                    hierarchy.E3Mr(parent, node, hierarchyState);
                }
                else {
                    hierarchy.T3Ml(parent, node, hierarchyState);
                }
            }
            P0CP(node);
            M0rw();
        }

        /// <summary>
        /// Empty hook called during creation and restoration, after the style is set and before
        /// Kxul.Cx5Y.
        /// </summary>
        protected virtual void r09H(
            [Fxfb]
            INode node) {
        }

        /// <summary>
        /// Both nodes must pass Kxul.Ex40, source checked first. A new port is then created on each
        /// node through the virtual S091 and y09J, and the port overload creates the edge, so an
        /// edge made from nodes gets two fresh ports, even when source and target are the same
        /// node.
        /// </summary>
        public virtual txO9 lSog(INode source, INode target, ExDs style = null, object tag = null) {
            if (Kxul.Ex40(source))
            {
                if (Kxul.Ex40(target))
                {
                    if (style == null)
                    {
                        style = Xx6i.UxvL(this);
                    }
                    return lSog(S091(source), y09J(target), style, tag);
                }
                throw new ArgumentException("Cannot create edge to a node that doesn't belong to this graph.", "target");
            }
            throw new ArgumentException("Cannot create edge from a node that doesn't belong to this graph.", "source");
        }

        /// <summary>
        /// Dispatches on the runtime type in a fixed order, so an item implementing several of
        /// these types is handled by the first match; an item of none of them is ignored without an
        /// exception.
        /// </summary>
        public virtual void Remove(GxZi item) {
            if (item is INode) {
                RemoveNode((INode) item);
            }
            else if (item is txO9) {
                RemoveEdge((txO9) item);
            }
            else if (item is WxLX) {
                RemoveBend((WxLX) item);
            }
            else if (item is YxZ2) {
                RemovePort((YxZ2) item);
            }
            else if (item is sxyv) {
                RemoveLabel((sxyv) item);
            }
        }

        /// <summary>
        /// Creates the target port through r0of with Xx6i.Wxvr as location parameter and Xx6i.txv9
        /// as style, so the port gets its own undo unit and port-added event before the edge
        /// exists.
        /// </summary>
        [Fxfb]
        protected virtual YxZ2 y09J(
            [Fxfb]
            Lx9w targetOwner) {
            return r0of(targetOwner, Xx6i.Wxvr(this, targetOwner, null), Xx6i.txv9(this, targetOwner), null);
        }

        /// <summary>
        /// Source counterpart of y09J with the same defaults and the same undo and event behaviour.
        /// </summary>
        [Fxfb]
        protected virtual YxZ2 S091(
            [Fxfb]
            Lx9w source) {
            return r0of(source, Xx6i.Wxvr(this, source, null), Xx6i.txv9(this, source), null);
        }

        /// <summary>
        /// Checks edge, then sourcePort, then targetPort. When both ports already match, nothing
        /// happens; otherwise SetEdgePortsCore swaps them in, the undo unit keeps the old pair, and
        /// old ports left behind go through CleanUpPort.
        /// </summary>
        public virtual void x0ln(txO9 edge, YxZ2 sourcePort, YxZ2 targetPort) {
            if (Kxul.Qx4e(edge))
            {
                if (Kxul.kx4M(sourcePort))
                {
                    if (Kxul.kx4M(targetPort))
                    {
                        YxZ2 oldSource = edge.SourcePort;
                        YxZ2 oldTarget = edge.TargetPort;
                        if (oldSource != sourcePort || oldTarget != targetPort)
                        {
                            SetEdgePortsCore(edge, sourcePort, targetPort);
                            PxX7 pxX7 = GetUndoSupport();
                            if (pxX7 != null)
                            {
                                pxX7.W04E(z0Qv(edge, oldSource, oldTarget));
                            }
                            if (oldSource != sourcePort)
                            {
                                CleanUpPort(oldSource);
                            }
                            // The second test prevents a second CleanUpPort on the shared port of
                            // a former self-loop: for old ports P,P and new ports Q,R, P is passed
                            // to CleanUpPort once by the source branch.
                            if (oldTarget != targetPort && oldTarget != oldSource)
                            {
                                CleanUpPort(oldTarget);
                            }
                        }
                        return;
                    }
                    throw new ArgumentException("Not in Graph", "targetPort");
                }
                throw new ArgumentException("Not in Graph", "sourcePort");
            }
            throw new ArgumentException("Not in Graph", "edge");
        }

        /// <summary>
        /// Same as x0ln without membership checks and with optional cleanup; ReroutePath uses it to
        /// attach an edge with both ends at one port, asking for cleanup only when no preferredPort
        /// was given.
        /// </summary>
        private void ReconnectEdge(txO9 edge, YxZ2 newSource, YxZ2 newTarget, bool cleanUpOldPorts) {
            YxZ2 sourcePort = edge.SourcePort;
            YxZ2 targetPort = edge.TargetPort;
            SetEdgePortsCore(edge, newSource, newTarget);
            PxX7 pxX7 = GetUndoSupport();
            if (pxX7 != null) {
                pxX7.W04E(z0Qv(edge, sourcePort, targetPort));
            }
            if (cleanUpOldPorts) {
                if (sourcePort != newSource) {
                    CleanUpPort(sourcePort);
                }
                if (targetPort != newTarget && targetPort != sourcePort) {
                    CleanUpPort(targetPort);
                }
            }
        }

        /// <summary>
        /// Ports on group nodes take defaults from y0o5, ports on other nodes from R0lA, ports on
        /// edges from j0lX. Any other owner gets a new PortDefaults on each call, so settings made
        /// on that object are not kept.
        /// </summary>
        private e3EU GetPortDefaults(
            YxZ2 port) {
            Lx9w owner = port.Owner;
            if (owner is INode) {
                if (z0jh((INode) owner)) {
                    return y0o5().Ports;
                }
                return R0lA().Ports;
            }
            if (owner is txO9) {
                return j0lX().Ports;
            }
            return new PortDefaults();
        }

        /// <summary>
        /// Labels on ports use the label defaults of the port's own defaults, which depend on the
        /// port's owner; an owner of any other kind throws NotSupportedException.
        /// </summary>
        private kxlL GetLabelDefaults(
            sxyv label) {
            zxZu owner = label.Owner;
            if (owner is INode) {
                if (z0jh((INode) owner)) {
                    return y0o5().Labels;
                }
                return R0lA().Labels;
            }
            if (owner is txO9) {
                return j0lX().Labels;
            }
            if (owner is YxZ2) {
                return GetPortDefaults((YxZ2) owner).Labels;
            }
            throw new NotSupportedException("Tried to get defaults for label with unsupported owner.");
        }

        /// <summary>
        /// Looked up on every change instead of being cached, so turning undo on or installing
        /// another lookupImplementation takes effect for the next operation.
        /// </summary>
        private PxX7 GetUndoSupport() {
            return Lookup(typeof (PxX7)) as PxX7;
        }

        /// <summary>
        /// Runs j0QP, reads the current ports, writes the new pair through Kxul.Mx4l and passes the
        /// earlier pair to j0Qw. It does no membership checks and no cleanup; x0ln, ReconnectEdge
        /// and SetEdgePortsUndoUnit rely on this.
        /// </summary>
        private void SetEdgePortsCore(txO9 edge, YxZ2 newSource, YxZ2 newTarget) {
            j0QP(edge, newSource, newTarget);
            YxZ2 sourcePort = edge.SourcePort;
            YxZ2 targetPort = edge.TargetPort;

            Kxul.Mx4l(edge, newSource, newTarget);

            j0Qw(edge, sourcePort, targetPort);
            M0rw();
        }

        /// <summary>
        /// Returns the edges at one port, filtered by policy, through Kxul.Dx4W; null throws
        /// ArgumentNullException and a port that fails Kxul.kx4M throws ArgumentException.
        /// </summary>
        public virtual IListEnumerable<txO9> D0lF(YxZ2 port, Hxv2 policy = Hxv2.All)
        {
            if (port == null)
            {
                throw new ArgumentNullException("port");
            }

            if (!Kxul.kx4M(port))
            {
                throw new ArgumentException("The port is not part of this graph", "port");
            }

            return Kxul.Dx4W(port, policy);
        }
        /// <summary>
        /// Returns the edges at all ports of one owner through Kxul.yx4P, with the same null and
        /// membership checks using Kxul.Tx4S.
        /// </summary>
        public virtual IListEnumerable<txO9> D0lF(Lx9w owner, Hxv2 policy = Hxv2.All)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            if (!Kxul.Tx4S(owner))
            {
                throw new ArgumentException("The port owner is not part of this graph.", "owner");
            }

            return Kxul.yx4P(owner, policy);
        }
        /// <summary>
        /// The edge is created, tagged and styled in Kxul before A09k runs, then px5t links it to
        /// both ports with null neighbour edges, which is where RestoreEdge passes remembered
        /// positions. The undo unit is recorded before the edge-created event.
        /// </summary>
        public virtual txO9 lSog(YxZ2 source, YxZ2 target, ExDs style = null, object tag = null) {
            if (Kxul.kx4M(source)) {
                if (Kxul.kx4M(target)) {
                    if (style == null) {
                        style = Xx6i.UxvL(this);
                    }
                    txO9 edge = Kxul.e();
                    edge.Tag = tag;
                    Kxul.Ox4w(edge, style);
                    A09k(edge, source, target);
                    Kxul.px5t(edge, null, source, null, target, null);
                    var undo = GetUndoSupport();
                    if (undo != null) {
                        undo.W04E(b0QC(edge));
                    }
                    P0CE(edge);
                    M0rw();
                    return edge;
                }
                throw new ArgumentException("Cannot create edge to a port that doesn't belong to this graph.", "targetPort");
            }
            throw new ArgumentException("Cannot create edge from a port that doesn't belong to this graph.", "sourcePort");
        }
        
        /// <summary>
        /// Undo counterpart of the port overload of lSog: insertBefore, sourceNextEdge and
        /// targetNextEdge are the positions RemoveEdgeUndoUnit remembered, handed to px5t so the
        /// edge returns to them. No tag is set and no undo unit is recorded.
        /// </summary>
        private void RestoreEdge(
            [Fxfb]
            txO9 edge,
            txO9 insertBefore,
            [Fxfb]
            YxZ2 sourcePort,
            txO9 sourceNextEdge,
            [Fxfb]
            YxZ2 targetPort,
            txO9 targetNextEdge,
            [Fxfb]
            ExDs style) {
            Kxul.Ox4w(edge, style);
            A09k(edge, sourcePort, targetPort);
            Kxul.px5t(edge, sourceNextEdge, sourcePort, targetNextEdge, targetPort, insertBefore);
            P0CE(edge);
            M0rw();
        }

        /// <summary>
        /// Empty hook that runs after the edge is styled and before px5t links it to its ports,
        /// both on creation and on restoration.
        /// </summary>
        protected virtual void A09k(
            [Fxfb]
            txO9 edge,
            [Fxfb]
            YxZ2 sourcePort,
            [Fxfb]
            YxZ2 targetPort) {
        }


        /// <summary>
        /// Membership test for any item through Kxul.Tx4S; G0ol and m0oL use it instead of the
        /// type-specific tests the other setters call.
        /// </summary>
        public virtual bool BSo8(GxZi item) {
            return Kxul.Tx4S(item);
        }


        /// <summary>
        /// A style equal to the current one returns before the membership and null checks, so that
        /// case is silent even for a node outside this graph. Here the event and M0rw come before
        /// the undo unit, the reverse of the creation order.
        /// </summary>
        public virtual void o0oj(INode node, Fxkm style) {
            if (node.Style == style)
            {
                return;
            }

            if (Kxul.Ex40(node))
            {
                if (style == null)
                {
                    throw new ArgumentNullException("style");
                }

                x09D(node, style);

                // oldStyle is read after the x09D hook and before the write, so u09m and the undo
                // unit both receive the style being replaced.
                Fxkm oldStyle = node.Style;
                Kxul.Nx4E(node, style);
                u09m(node, oldStyle);
                M0rw();

                var pxX7 = GetUndoSupport();
                if (pxX7 != null)
                {
                    pxX7.W04E(R0QJ(node, oldStyle));
                }
                return;
            }

            throw new ArgumentException("Cannot set the style to an item that is not in this graph.", "node");
        }
        /// <summary>
        /// Follows the node overload, then calls AdjustPreferredSize, so the label's preferred size
        /// can follow the new style when auto-adjust is enabled in the defaults for its owner kind.
        /// </summary>
        public virtual void o0oj(sxyv label, WxZ6 style) {
            if (label.Style == style) {
                return;
            }
            if (Kxul.lx4b(label)) {
                if (style == null) {
                    throw new ArgumentNullException("style");
                }
                y09T(label, style);

                WxZ6 oldStyle = label.Style;
                Kxul.tx4x(label, style);
                x09Y(label, oldStyle);
                M0rw();

                PxX7 pxX7 = GetUndoSupport();
                if (pxX7 != null) {
                    pxX7.W04E(E0Q1(label, oldStyle));
                }
                AdjustPreferredSize(label);
            }
            else {
                throw new ArgumentException("Cannot set the style to an item that is not in this graph.", "label");
            }
        }

        /// <summary>
        /// Empty hook run by SetLabelLayoutParameterCore before the new parameter is stored, so it
        /// runs on d0oy and on undo and redo of that change.
        /// </summary>
        protected virtual void A09A(
            [Fxfb]
            sxyv label,
            [Fxfb]
            Tx8L newLayoutParameter) {
        }

        /// <summary>
        /// Empty hook run by o0oj for labels before the new style is written.
        /// </summary>
        protected virtual void y09T(
            [Fxfb]
            sxyv label,
            [Fxfb]
            WxZ6 newStyle) {
        }

        /// <summary>
        /// Empty hook run by m0oL before the new preferred size is stored, only when the size
        /// actually changes.
        /// </summary>
        protected virtual void F09p(
            [Fxfb]
            sxyv label,
            SizeD newSize) {
        }

        /// <summary>
        /// Empty hook run by SetLabelTextCore before the text is written, so it also runs on undo
        /// and redo of text changes.
        /// </summary>
        protected virtual void U09X(
            [Fxfb]
            sxyv label,
            [Fxfb]
            string newText) {
        }

        /// <summary>
        /// Empty hook run by o0oj for nodes before the new style is written.
        /// </summary>
        protected virtual void x09D(
            [Fxfb]
            INode node,
            [Fxfb]
            Fxkm newStyle) {
        }

        /// <summary>
        /// Raises the node-style event with the replaced style. The handler field is copied into a
        /// local first, so an unsubscribe on another thread cannot turn it null between the test
        /// and the call; the other raisers use the same pattern.
        /// </summary>
        protected virtual void u09m(
            [Fxfb]
            INode node,
            [Fxfb]
            Fxkm oldStyle) {
            var styleSetHandler = nodeStyleChangedHandler;
            if (styleSetHandler != null) {
                styleSetHandler(this, new GxXf<INode, Fxkm>(node, oldStyle));
            }
        }

        /// <summary>
        /// Builds the old layout rectangle from the four values only when the layout event has
        /// subscribers, then passes it to A09s; without subscribers no RectD is made.
        /// </summary>
        internal void dxtZ(
            INode node,
            double x,
            double y,
            double width,
            double height) {
            var boundsChangedHandler = nodeLayoutChangedHandler;
            if (boundsChangedHandler != null) {
                A09s(node, new RectD(x, y, width, height));
            }
        }

        /// <summary>
        /// nodeLayoutChangedHandler is an R3S3 and is invoked with the graph, the node and the old
        /// layout directly rather than with an event-args object.
        /// </summary>
        protected virtual void A09s(
            [Fxfb]
            INode node,
            RectD oldLayout) {
            var boundsChangedHandler = nodeLayoutChangedHandler;
            if (boundsChangedHandler != null) {
                boundsChangedHandler(this, node, oldLayout);
            }
        }
        

        /// <summary>
        /// Records a TagChangeUndoUnit with the node's previous tag before raising the node-tag
        /// event; that unit undoes through the node's Tag property.
        /// </summary>
        internal void gxtl(
            INode node,
            object oldTag) {
            PxX7 pxX7 = GetUndoSupport();
            if (pxX7 != null) {
                pxX7.W04E(r0QT(node, oldTag));
            }
            s09n(node, oldTag);
        }

        /// <summary>
        /// Raises the node-tag event with the previous tag, which may be null.
        /// </summary>
        protected virtual void s09n(
            [Fxfb]
            INode node,
            [CanBeNull]
            object oldTag) {
            var handler = nodeTagChangedHandler;
            if (handler != null) {
                handler(this, new GxXf<INode, object>(node, oldTag));
            }
        }

        /// <summary>
        /// Builds the old location only when the bend-location event has subscribers, then passes
        /// it to k09F.
        /// </summary>
        internal void bxtr(
            WxLX bend,
            double x,
            double y) {
            var locationChangedHandler = bendLocationChangedHandler;
            if (locationChangedHandler != null) {
                k09F(bend, new PointD(x, y));
            }
        }

        /// <summary>
        /// bendLocationChangedHandler is a C3SZ, invoked with the graph, the bend and the old
        /// location.
        /// </summary>
        protected virtual void k09F(
            [Fxfb]
            WxLX bend,
            PointD oldLocation) {
            var handler = bendLocationChangedHandler;
            if (handler != null) {
                handler(this, bend, oldLocation);
            }
        }

        /// <summary>
        /// Records a TagChangeUndoUnit with the bend's previous tag, then raises the bend-tag
        /// event.
        /// </summary>
        internal void axto(
            WxLX bend,
            object oldTag) {
            PxX7 pxX7 = GetUndoSupport();
            if (pxX7 != null) {
                pxX7.W04E(e0Qp(bend, oldTag));
            }
            R09h(bend, oldTag);
        }

        /// <summary>
        /// Raises the bend-tag event with the previous tag, which may be null.
        /// </summary>
        protected virtual void R09h(
            [Fxfb]
            WxLX bend,
            [CanBeNull]
            object oldTag) {
            var handler = bendTagChangedHandler;
            if (handler != null) {
                handler(this, new GxXf<WxLX, object>(bend, oldTag));
            }
        }

        /// <summary>
        /// Raises the label-style event with the replaced style; o0oj for labels calls it right
        /// after the write.
        /// </summary>
        protected virtual void x09Y(
            [Fxfb]
            sxyv label,
            [Fxfb]
            WxZ6 oldStyle) {
            var styleSetHandler = labelStyleChangedHandler;
            if (styleSetHandler != null) {
                styleSetHandler(this, new GxXf<sxyv, WxZ6>(label, oldStyle));
            }
        }

        /// <summary>
        /// Raises the label preferred-size event with the size the label had before the change.
        /// </summary>
        protected internal virtual void K09t(
            [Fxfb]
            sxyv label,
            SizeD oldPreferredSize) {
            var previewSizeSetHandler = labelPreferredSizeChangedHandler;
            if (previewSizeSetHandler != null) {
                previewSizeSetHandler(this,
                    new GxXf<sxyv, SizeD>(label, oldPreferredSize));
            }
        }

        /// <summary>
        /// Raises the label-text event with the text the label had before the change.
        /// </summary>
        protected internal virtual void E09u(
            [Fxfb]
            sxyv label,
            [Fxfb]
            string oldText) {
            var textSetHandler = labelTextChangedHandler;
            if (textSetHandler != null) {
                textSetHandler(this, new GxXf<sxyv, string>(label, oldText));
            }
        }

        /// <summary>
        /// Raises the label layout-parameter event; SetLabelLayoutParameterCore calls it after the
        /// write with the previous parameter.
        /// </summary>
        protected virtual void u09z(
            [Fxfb]
            sxyv label,
            [Fxfb]
            Tx8L oldLayoutParamater) {
            var changedHandler = labelLayoutParameterChangedHandler;
            if (changedHandler != null) {
                changedHandler(this, new GxXf<sxyv, Tx8L>(label, oldLayoutParamater));
            }
        }

        /// <summary>
        /// Records a TagChangeUndoUnit with the label's previous tag, then raises the label-tag
        /// event.
        /// </summary>
        internal void Xxt5(
            sxyv label,
            object oldTag) {
            PxX7 pxX7 = GetUndoSupport();
            if (pxX7 != null) {
                pxX7.W04E(Y0QX(label, oldTag));
            }
            I0QW(label, oldTag);
        }

        /// <summary>
        /// Raises the label-tag event with the previous tag, which may be null.
        /// </summary>
        protected internal virtual void I0QW(
            [Fxfb]
            sxyv label,
            [CanBeNull]
            object oldTag) {
            var delayedTagChangeHandler = labelTagChangedHandler;
            if (delayedTagChangeHandler != null) {
                delayedTagChangeHandler(this, new GxXf<sxyv, object>(label, oldTag));
            }
        }


        /// <summary>
        /// The equality test encloses everything here, so a same-style call returns silently even
        /// for an edge outside this graph. H0QE runs after oldStyle is read and before the write.
        /// </summary>
        public virtual void o0oj(txO9 edge, ExDs style) {
            if (edge.Style != style) {
                if (Kxul.Qx4e(edge)) {
                    if (style == null) {
                        throw new ArgumentNullException("style");
                    }
                    ExDs oldStyle = edge.Style;
                    H0QE(edge, style);

                    Kxul.Ox4w(edge, style);
                    S0Qc(edge, oldStyle);
                    M0rw();

                    PxX7 pxX7 = GetUndoSupport();
                    if (pxX7 != null) {
                        pxX7.W04E(j0Qk(edge, oldStyle));
                    }
                    return;
                }
                throw new ArgumentException("Cannot set the style to an item that is not in this graph.", "edge");
            }
        }

        /// <summary>
        /// Here the membership test comes first, so a port outside this graph throws even when the
        /// style matches. The write, event and M0rw are in SetPortStyleCore, shared with undo, and
        /// the undo unit is recorded last.
        /// </summary>
        public virtual void o0oj(YxZ2 port, uxZs style) {
            if (Kxul.kx4M(port)) {
                if (port.Style != style) {
                    if (style == null) {
                        throw new ArgumentNullException("style");
                    }
                    uxZs oldStyle = port.Style;
                    SetPortStyleCore(port, style);

                    PxX7 pxX7 = GetUndoSupport();
                    if (pxX7 != null) {
                        pxX7.W04E(m0QA(port, oldStyle));
                    }
                }
                return;
            }
            throw new ArgumentException("Cannot set the style to an item that is not in this graph.", "port");
        }

        /// <summary>
        /// Runs Q0QV, reads the old style, writes the new one, raises a0QS and calls M0rw.
        /// SetPortStyleUndoUnit calls it directly, so undo and redo raise the same event without
        /// recording a new unit.
        /// </summary>
        private void SetPortStyleCore(
            YxZ2 port,
            uxZs newStyle) {
            Q0QV(port, newStyle);

            uxZs style = port.Style;

            Kxul.yx4c(port, newStyle);

            a0QS(port, style);
            M0rw();
        }

        /// <summary>
        /// Empty hook run by SetEdgePortsCore before the new ports are written, so it runs on x0ln,
        /// on rerouting and on undo and redo of port changes.
        /// </summary>
        protected virtual void j0QP(
            [Fxfb]
            txO9 edge,
            [Fxfb]
            YxZ2 newSource,
            [Fxfb]
            YxZ2 newTarget) {
        }

        /// <summary>
        /// Empty hook run by o0oj for edges before the new style is written.
        /// </summary>
        protected virtual void H0QE(
            [Fxfb]
            txO9 edge,
            [Fxfb]
            ExDs newStyle) {
        }

        /// <summary>
        /// Raises the edge-style event with the replaced style.
        /// </summary>
        protected virtual void S0Qc(
            [Fxfb]
            txO9 edge,
            [Fxfb]
            ExDs oldStyle) {
            var styleSetHandler = edgeStyleChangedHandler;
            if (styleSetHandler != null) {
                styleSetHandler(this, new GxXf<txO9, ExDs>(edge, oldStyle));
            }
        }

        /// <summary>
        /// Raises the edge-ports event with the ports the edge had before; the two trailing
        /// arguments of c3SV are null here and in g0CW.
        /// </summary>
        protected virtual void j0Qw(
            [Fxfb]
            txO9 edge,
            [Fxfb]
            YxZ2 oldSource,
            [Fxfb]
            YxZ2 oldTarget) {
            var endpointChangedHandler = edgePortsChangedHandler;
            if (endpointChangedHandler != null) {
                endpointChangedHandler(this,
                    new c3SV(edge, oldSource, oldTarget, null, null));
            }
        }

        /// <summary>
        /// Records a TagChangeUndoUnit with the edge's previous tag, then raises the edge-tag
        /// event.
        /// </summary>
        internal void Uxt9(
            txO9 edge,
            object oldTag) {
            PxX7 pxX7 = GetUndoSupport();
            if (pxX7 != null) {
                pxX7.W04E(A0QD(edge, oldTag));
            }
            d0Qx(edge, oldTag);
        }

        /// <summary>
        /// Raises the edge-tag event with the previous tag, which may be null.
        /// </summary>
        protected virtual void d0Qx(
            [Fxfb]
            txO9 edge,
            [CanBeNull]
            object oldTag) {
            var handler = edgeTagChangedHandler;
            if (handler != null) {
                handler(this, new GxXf<txO9, object>(edge, oldTag));
            }
        }


        /// <summary>
        /// Empty hook run by SetPortLocationParameterCore before the new parameter is stored, on
        /// v0oZ and on undo and redo.
        /// </summary>
        protected virtual void q0Q3(
            [Fxfb]
            YxZ2 port,
            [Fxfb]
            fxZm newLocationParameter) {
        }

        /// <summary>
        /// Empty hook run by SetPortStyleCore before the new style is written.
        /// </summary>
        protected virtual void Q0QV(
            [Fxfb]
            YxZ2 port,
            [Fxfb]
            uxZs newStyle) {
        }

        /// <summary>
        /// Raises the port location-parameter event with the previous parameter.
        /// </summary>
        protected internal virtual void s0Qg(
            [Fxfb]
            YxZ2 port,
            [Fxfb]
            fxZm oldLocationParameter) {
            var parameterSetHandler = portLocationParameterChangedHandler;
            if (parameterSetHandler != null) {
                parameterSetHandler(this,
                    new GxXf<YxZ2, fxZm>(port, oldLocationParameter));
            }
        }

        /// <summary>
        /// Raises the port-style event with the replaced style; SetPortStyleCore calls it after the
        /// write.
        /// </summary>
        protected virtual void a0QS(
            [Fxfb]
            YxZ2 port,
            [Fxfb]
            uxZs oldStyle) {
            var styleSetHandler = portStyleChangedHandler;
            if (styleSetHandler != null) {
                styleSetHandler(this, new GxXf<YxZ2, uxZs>(port, oldStyle));
            }
        }

        /// <summary>
        /// Records a TagChangeUndoUnit with the port's previous tag, then raises the port-tag
        /// event.
        /// </summary>
        internal void hxtQ(
            YxZ2 port,
            object oldTag) {
            PxX7 pxX7 = GetUndoSupport();
            if (pxX7 != null) {
                pxX7.W04E(X0Qm(port, oldTag));
            }
            h0Q0(port, oldTag);
        }

        /// <summary>
        /// Raises the port-tag event with the previous tag, which may be null.
        /// </summary>
        protected virtual void h0Q0(
            [Fxfb]
            YxZ2 port,
            [CanBeNull]
            object oldTag) {
            var handler = portTagChangedHandler;
            if (handler != null) {
                handler(this, new GxXf<YxZ2, object>(port, oldTag));
            }
        }


        /// <summary>
        /// A negative index means append: with three bends, -1 becomes 3. The location is written
        /// before H0Qe, so the hook sees it, and again after Cx4G links the bend in. Cx4G gets the
        /// bend now at index as the one to insert before, or null to append when index is at least
        /// Count; the index is otherwise passed unchanged to H0Qe and the undo unit.
        /// </summary>
        public virtual WxLX Q0o8(txO9 edge, PointD location, int index = -1) {
            if (Kxul.Qx4e(edge)) {
                if (!cxou.Ox5w(location)) {
                    if (index < 0) {
                        index = edge.Bends.Count;
                    }

                    var bend = Kxul.vx4R(edge);
                    SetBendLocation(bend, location);

                    H0Qe(edge, bend, index);
                    // Example: bends [b0,b1,b2] and index 1 insert before b1, giving
                    // [b0,new,b1,b2]; index 3 or more passes null and appends.
                    Kxul.Cx4G(edge, index >= edge.Bends.Count ? null : edge.Bends[index], bend);
                    bends.b3y6();

                    SetBendLocation(bend, location);
                    PxX7 pxX7 = GetUndoSupport();
                    if (pxX7 != null) {
                        pxX7.W04E(z0Q7(bend, index));
                    }
                    X0QM(bend);
                    M0rw();

                    return bend;
                }
                throw new ArgumentException("The location must not contain a NaN value.", "location");
            }
            throw new ArgumentException("Edge does not belong to this graph.", "edge");
        }

        /// <summary>
        /// Undo counterpart of Q0o8 without checks or undo recording; insertBefore is the bend that
        /// followed this one when its undo unit was built.
        /// </summary>
        private void RestoreBend(
            [Fxfb]
            WxLX bend,
            txO9 edge,
            int index,
            [CanBeNull]
            WxLX insertBefore,
            PointD location) {

            SetBendLocation(bend, location);

            H0Qe(edge, bend, index);

            Kxul.Cx4G(edge, insertBefore, bend);
            
            bends.b3y6();

            SetBendLocation(bend, location);
            X0QM(bend);
        }

        /// <summary>
        /// Writes both coordinates through Kxul.Xx4Z; the public callers reject NaN before calling
        /// it.
        /// </summary>
        private void SetBendLocation(
            WxLX bend,
            PointD location) {
            Kxul.Xx4Z(bend, location.X, location.Y);
        }

        /// <summary>
        /// Empty hook run before Cx4G links a new or restored bend in, with the intended index.
        /// </summary>
        protected virtual void H0Qe(
            [Fxfb]
            txO9 edge,
            [Fxfb]
            WxLX bend,
            int newIndex) {
        }

        /// <summary>
        /// Raises the bend-added event; Q0o8 and RestoreBend call it after the bend is linked and
        /// located.
        /// </summary>
        protected virtual void X0QM(
            [Fxfb]
            WxLX bend) {
            if (bendAddedHandler != null) {
                bendAddedHandler(this, new vxXj<WxLX>(bend));
            }
        }

        /// <summary>
        /// Moves an existing bend after the membership and NaN checks; this method itself runs no
        /// hook and records no undo unit.
        /// </summary>
        public virtual void U0oa(WxLX bend, PointD location) {
            if (Kxul.nx4B(bend))
            {
                if (!cxou.Ox5w(location))
                {
                    SetBendLocation(bend, location);
                    M0rw();
                    return;
                }
                throw new ArgumentException("The location must not contain a NaN value.", "location");
            }
            throw new ArgumentException("Bend does not belong to this graph.", "bend");
        }
        
        /// <summary>
        /// The undo unit is built before anything changes, because RemoveBendUndoUnit reads the
        /// next bend, the index and the location in its constructor, and it is submitted only after
        /// the bend is unlinked. The index from Xx6i.Jx6X is also read before Px4K, so i0Qb reports
        /// the old position.
        /// </summary>
        private void RemoveBend(WxLX bend) {
            if (Kxul.Qx4e(bend.Owner)) {
                PxX7 pxX7 = GetUndoSupport();
                ExXi ex = null;
                if (pxX7 != null) {
                    ex = L0QI(bend);
                }
                txO9 owner = bend.Owner;
                B0QB(bend);
                int index = Xx6i.Jx6X(bend);
                Kxul.Px4K(bend);
                bends.C3yv();
                if (ex != null) {
                    pxX7.W04E(ex);
                }
                i0Qb(owner, bend, index);
                M0rw();
                return;
            }
            throw new ArgumentException("Bend not in this graph!", "bend");
        }

        /// <summary>
        /// Same removal without the membership check or undo recording; AddBendUndoUnit.Undo and
        /// RemoveBendUndoUnit.Redo use it.
        /// </summary>
        private void RemoveBendCore(WxLX bend) {
            txO9 owner = bend.Owner;
            B0QB(bend);
            int num = Xx6i.Jx6X(bend);
            Kxul.Px4K(bend);
            bends.C3yv();
            i0Qb(owner, bend, num);
            M0rw();
        }

        /// <summary>
        /// Empty hook run before a bend is unlinked, both on removal and on undo of a bend
        /// addition.
        /// </summary>
        protected virtual void B0QB(
            [Fxfb]
            WxLX bend) {
        }

        /// <summary>
        /// Raises the bend-removed event with the edge that owned the bend and its former index.
        /// </summary>
        protected virtual void i0Qb(
            [Fxfb]
            txO9 owner,
            [Fxfb]
            WxLX bend,
            int oldIndex) {
            var handler = bendRemovedHandler;
            if (handler != null) {
                handler(this, new m3Sa(bend, owner, oldIndex));
            }
        }

        /// <summary>
        /// The owner is checked with Kxul.Tx4S before null arguments get defaults from Xx6i. The
        /// port is created with its location parameter, tagged, styled and passed to P0QR before
        /// Vx4V attaches it with no insert-before port. Any owner that is not an INode is counted
        /// in the edge-port view.
        /// </summary>
        public virtual YxZ2 r0of(
            Lx9w owner,
            fxZm locationParameter = null,
            uxZs style = null,
            object tag = null)
        {
            if (Kxul.Tx4S(owner)) {
                if (locationParameter == null) {
                    locationParameter = Xx6i.Wxvr(this, owner, null);
                }
                if (style == null) {
                    style = Xx6i.txv9(this, owner);
                }
                YxZ2 port = Kxul.mx43(owner, locationParameter);
                port.Tag = tag;
                Kxul.yx4c(port, style);
                P0QR(owner, port);
                Kxul.Vx4V(owner, port, null);
                if (owner is INode) {
                    nodePorts.b3y6();
                }
                else {
                    edgePorts.b3y6();
                }

                PxX7 pxX7 = GetUndoSupport();
                if (pxX7 != null) {
                    pxX7.W04E(Y0Qq(port));
                }
                u0QG(port);
                M0rw();

                return port;
            }
            throw new ArgumentException("Port owner does not belong to this graph.", "owner");
        }
        
        /// <summary>
        /// An unchanged parameter returns before any checks. Otherwise the port must belong, the
        /// parameter must be non-null and S0L2 must accept the port's owner; a rejected parameter
        /// leaves the port unchanged.
        /// </summary>
        public virtual void v0oZ(YxZ2 port, fxZm locationParameter) {
            if (port.m0yL != locationParameter) {
                if (Kxul.kx4M(port)) {
                    if (locationParameter != null) {
                        if (locationParameter.S0L2(port.Owner)) {
                            fxZm oldParameter = port.m0yL;
                            SetPortLocationParameterCore(port, locationParameter);

                            PxX7 pxX7 = GetUndoSupport();
                            if (pxX7 != null) {
                                pxX7.W04E(z0Qn(port, oldParameter));
                            }
                            M0rw();
                            return;
                        }
                        throw new ArgumentException("The parameter does not support this port", "locationParameter");
                    }
                    throw new ArgumentNullException("locationParameter");
                }
                throw new ArgumentException("Port does not belong to this graph.", "port");
            }
        }

        /// <summary>
        /// Runs q0Q3 and writes the parameter through Kxul.tx4y; v0oZ and
        /// SetPortLocationParameterUndoUnit share it.
        /// </summary>
        private void SetPortLocationParameterCore(
            YxZ2 port,
            fxZm locationParameter) {
            q0Q3(port, locationParameter);

            Kxul.tx4y(port, locationParameter);
        }

        /// <summary>
        /// Re-attaches a detached port: restyles it, runs P0QR, inserts it before insertBefore so a
        /// removed port returns ahead of its former successor, refreshes the matching port view and
        /// raises port-added.
        /// </summary>
        private void RestorePort(
            YxZ2 port,
            Lx9w owner,
            fxZm locationParameter,
            uxZs style,
            YxZ2 insertBefore) {

            Kxul.yx4c(port, style);

            P0QR(owner, port);

            Kxul.Vx4V(owner, port, insertBefore);

            if (!(owner is INode)) {
                edgePorts.b3y6();
            }
            else {
                nodePorts.b3y6();
            }

            u0QG(port);
            M0rw();
        }

        /// <summary>
        /// Empty hook run after the port is styled and before Vx4V attaches it to its owner.
        /// </summary>
        protected virtual void P0QR(
            [Fxfb]
            Lx9w owner,
            [Fxfb]
            YxZ2 port) {
        }

        /// <summary>
        /// Raises the port-added event; r0of and RestorePort call it after the port is attached.
        /// </summary>
        protected virtual void u0QG(
            [Fxfb]
            YxZ2 port) {
            var portAddedHandler = this.portAddedHandler;
            if (portAddedHandler != null) {
                portAddedHandler(this, new vxXj<YxZ2>(port));
            }
        }

        /// <summary>
        /// Removes a port with everything hanging on it. Edges at the port come first: one for
        /// which Xx6i.XxvV returns zero or less is deleted, any other goes through
        /// RemoveEdgeAndReroute with this port preferred. Labels follow, then the port itself.
        /// Afterwards an owning edge whose ends changed is deleted, and a dummy node left by
        /// rerouting is removed.
        /// </summary>
        private void RemovePort(YxZ2 port) {
            if (Kxul.kx4M(port)) {
                PxX7 pxX7 = GetUndoSupport();
                ExXi ex = null;
                if (pxX7 != null) {
                    ex = p0Qi(port);
                }

                v0Qj(port);
                // The owning edge's ends are saved so the check after removal can tell whether
                // rerouting changed that edge.
                YxZ2 oldSource = null;
                YxZ2 oldTarget = null;
                txO9 ownerEdge = port.Owner as txO9;
                if (ownerEdge != null) {
                    oldSource = ownerEdge.SourcePort;
                    oldTarget = ownerEdge.TargetPort;
                }

                YxZ2 remainingPort = null;
                IListEnumerable<txO9> list = Kxul.Dx4W(port, Hxv2.All);
                if (list.Count > 0) {
                    // Iterates over a set copy, because deleting edges changes the list being
                    // read, and a set lists an edge at most once even when both of its ends are at
                    // this port. Edges that an earlier iteration already removed fail Kxul.Qx4e
                    // and are skipped.
                    foreach (var current in new HashSet<txO9>(list)) {
                        if (!Kxul.Qx4e(current)) {
                            continue;
                        }
                        if (Xx6i.XxvV(this, current) <= 0) {
                            DeleteEdge(current);
                        }
                        else {
                            remainingPort = RemoveEdgeAndReroute(current, port);
                        }
                    }
                }
                // A copy of the label list is iterated, because each RemoveLabel call changes the
                // port's own list.
                foreach (var label in new List<sxyv>(port.Labels)) {
                    RemoveLabel(label);
                }

                Lx9w owner = port.Owner;
                Kxul.Ix4g(port);
                if (owner is INode) {
                    nodePorts.C3yv();
                }
                else {
                    edgePorts.C3yv();
                }
                // The unit built at the start is submitted after the port is unlinked, so it comes
                // after the units of the edges and labels removed above, and undo restores the
                // port before them.
                if (ex != null) {
                    pxX7.W04E(ex);
                }
                C0QK(owner, port);
                M0rw();
                // When rerouting changed an end of the edge that owned this port, that edge is
                // deleted too, through DeleteEdge with its own undo unit.
                if (ownerEdge != null && (ownerEdge.SourcePort != oldSource || ownerEdge.TargetPort != oldTarget)) {
                    DeleteEdge(ownerEdge);
                }
                // A port returned by rerouting sits on a dummy node that still has edges; that
                // node is removed last through Remove, which cascades into its edges.
                if (remainingPort != null && remainingPort.Owner is INode) {
                    Remove(remainingPort.Owner);
                }
                return;
            }
            throw new ArgumentException("Not in Graph", "port");
        }

        /// <summary>
        /// Removal without checks, cascade or undo recording, used by AddPortUndoUnit.Undo and
        /// RemovePortUndoUnit.Redo; the hook still runs and the removed event is still raised.
        /// </summary>
        private void RemovePortCore(YxZ2 port) {
            Lx9w owner = port.Owner;
            v0Qj(port);
            Kxul.Ix4g(port);

            if (!(owner is INode)) {
                edgePorts.C3yv();
            }
            else {
                nodePorts.C3yv();
            }

            C0QK(owner, port);
            M0rw();
        }

        /// <summary>
        /// Raises the port-removed event with the port and the owner it had before removal.
        /// </summary>
        protected virtual void C0QK(
            [Fxfb]
            Lx9w oldOwner,
            [Fxfb]
            YxZ2 port) {
            var handler = portRemovedHandler;
            if (handler != null) {
                handler(this, new T3Sl(port, oldOwner));
            }
        }

        /// <summary>
        /// Empty hook run before a port is unlinked, both on removal and on undo of a port
        /// addition.
        /// </summary>
        protected virtual void v0Qj(
            [Fxfb]
            YxZ2 port) {
        }

        /// <summary>
        /// Null layout parameter and style take defaults from Xx6i before the text is checked, and
        /// without preferredSize the size is estimated through Xx6i.Px6u. The owner kind then picks
        /// the hook pair handed to CreateLabel: G0Q8 and M0Qd for nodes, q0Qa and b0QL for edges,
        /// m0Qf and y0Qy for ports; any other owner throws.
        /// </summary>
        public virtual sxyv AddLabel(
            zxZu owner,
            string text,
            Tx8L layoutParameter = null,
            WxZ6 style = null,
            SizeD? preferredSize = default(SizeD?),
            object tag = null)
        {
            if (layoutParameter == null) {
                layoutParameter = Xx6i.zxvo(this, owner);
            }
            if (style == null) {
                style = Xx6i.kxvQ(this, owner);
            }
            // flag records whether the caller fixed the size. Only then is the size checked for
            // NaN, and only without it is the size measured again from the style's renderer after
            // the label exists.
            bool flag = preferredSize != null;
            if (flag && D3EN.I3Ei(preferredSize.Value)) {
                throw new ArgumentException("The size must not contain a NaN value.", "preferredSize");
            }
            sxyv createdLabel;
            SizeD size = flag ? preferredSize.Value : Xx6i.Px6u(this, owner, text, layoutParameter, style, null);
            if (text == null) {
                throw new ArgumentNullException("text");
            }
            INode iNode = owner as INode;
            if (iNode != null) {
                if (!Kxul.Ex40(iNode)) {
                    throw new ArgumentException("Cannot add a label to a node that is not in this graph.", "owner");
                }
                createdLabel = CreateLabel(owner, layoutParameter, style, text, size, tag,
                    l => G0Q8(owner as INode, l),
                    l => M0Qd(l));
            } else {
                txO9 txO = owner as txO9;
                if (txO != null) {
                    if (!Kxul.Qx4e(txO)) {
                        throw new ArgumentException("Cannot add a label to an edge that is not in this graph.", "owner");
                    }
                    createdLabel = CreateLabel(owner, layoutParameter, style, text, size, tag,
                        l => q0Qa(owner as txO9, l),
                        l => b0QL(l));
                } else {
                    YxZ2 yxZ2 = owner as YxZ2;
                    if (yxZ2 != null) {
                        if (!Kxul.kx4M(yxZ2)) {
                            throw new ArgumentException("Cannot add a label to a port that is not in this graph.", "owner");
                        }
                        createdLabel = CreateLabel(owner, layoutParameter, style, text, size, tag,
                            l => m0Qf(owner as YxZ2, l),
                            l => y0Qy(l));
                    }
                    else {
                        throw new ArgumentException("Item needs to be either node, edge, or port.", "owner");
                    }
                }
            }
            // The renderer's size can differ from the estimate made before the label existed, for
            // example 42×12 against an estimate of 40×12. m0oL then stores the new size and
            // records its own undo unit after the add.
            if (!flag) {
                SizeD preferredSize2 = createdLabel.Style.Renderer.GetPreferredSize(createdLabel, createdLabel.Style);
                if (preferredSize2 != size) {
                    m0oL(createdLabel, preferredSize2);
                }
            }
            return createdLabel;
        }

        /// <summary>
        /// The preferred size is written before beforeAdd and again after Tx48 attaches the label.
        /// S0L2 is asked only once the label is attached; when it rejects, Dx4a removes the label
        /// again and ArgumentException is thrown, after beforeAdd ran but before any undo unit or
        /// added event.
        /// </summary>
        private sxyv CreateLabel(
            [Fxfb]
            zxZu owner,
            [Fxfb]
            Tx8L layoutParameter,
            [Fxfb]
            WxZ6 style,
            [Fxfb]
            string text,
            SizeD preferredSize,
            object tag,
            Action<sxyv> beforeAdd,
            Action<sxyv> afterAdd) {
            sxyv label = Kxul.ax4j(owner, layoutParameter);
            label.Tag = tag;
            Kxul.Cx4f(label, text);
            Kxul.tx4x(label, style);
            SetLabelPreferredSizeCore(label, preferredSize);
            beforeAdd(label);
            Kxul.Tx48(owner, label, null);
            if (layoutParameter.S0L2(label)) {
                // The label view is notified only on success, so a rejected label never reaches
                // it.
                labels.b3y6();
                SetLabelPreferredSizeCore(label, preferredSize);
                PxX7 pxX7 = GetUndoSupport();
                if (pxX7 != null) {
                    pxX7.W04E(o0QO(label));
                }
            }
            else {
                Kxul.Dx4a(label);
                throw new ArgumentException("The parameter does not support this kind of label.",
                    "layoutParameter");
            }
            afterAdd(label);
            M0rw();
            return label;
        }

        /// <summary>
        /// Re-attaches a label with its old style and parameter before insertBefore. Text and
        /// preferred size stay as the label holds them, and no undo unit or size adjustment happens
        /// here.
        /// </summary>
        private void RestoreLabel(
            [Fxfb]
            sxyv label,
            [Fxfb]
            zxZu owner,
            [Fxfb]
            WxZ6 style,
            [Fxfb]
            Tx8L layoutParameter,
            sxyv insertBefore,
            Action<sxyv> beforeAdd,
            Action<sxyv> afterAdd) {

            Kxul.Lx4d(label, layoutParameter);
            Kxul.tx4x(label, style);
            beforeAdd(label);
            Kxul.Tx48(owner, label, insertBefore);
            labels.b3y6();
            afterAdd(label);
            M0rw();
        }

        /// <summary>
        /// Binds the node hooks G0Q8 and M0Qd, so a restored node label runs the same hook and
        /// raises the same event as a new one.
        /// </summary>
        private void RestoreNodeLabel(
            [Fxfb]
            sxyv label,
            [Fxfb]
            INode node,
            [Fxfb]
            WxZ6 style,
            [Fxfb]
            Tx8L layoutParameter,
            sxyv insertBefore) {

            RestoreLabel(label, node, style, layoutParameter, insertBefore, l => G0Q8(node, l), l => M0Qd(l));
        }

        /// <summary>
        /// Binds the edge hooks q0Qa and b0QL for restored edge labels.
        /// </summary>
        private void RestoreEdgeLabel(
            [Fxfb]
            sxyv label,
            [Fxfb]
            txO9 edge,
            [Fxfb]
            WxZ6 style,
            [Fxfb]
            Tx8L layoutParameter,
            sxyv insertBefore) {

            RestoreLabel(label, edge, style, layoutParameter, insertBefore, l => q0Qa(edge, l), l => b0QL(l));
        }

        /// <summary>
        /// Binds the port hooks m0Qf and y0Qy for restored port labels.
        /// </summary>
        private void RestorePortLabel(
            [Fxfb]
            sxyv label,
            [Fxfb]
            YxZ2 port,
            [Fxfb]
            WxZ6 style,
            [Fxfb]
            Tx8L layoutParameter,
            sxyv insertBefore) {
            RestoreLabel(label, port, style, layoutParameter, insertBefore, l => m0Qf(port, l), l => y0Qy(l));
        }

        /// <summary>
        /// Identical text returns before any check, even for a label outside this graph; otherwise
        /// null text and a foreign label throw. After the undo unit, AdjustPreferredSize may resize
        /// the label.
        /// </summary>
        public virtual void P0od(sxyv label, string text)
        {
            string oldText = label.Text;
            if (oldText != text) {
                if (text != null) {
                    if (Kxul.lx4b(label)) {
                        SetLabelTextCore(label, text);

                        PxX7 pxX7 = GetUndoSupport();
                        if (pxX7 != null) {
                            pxX7.W04E(j0QF(label, oldText));
                        }
                        AdjustPreferredSize(label);
                        M0rw();
                        return;
                    }
                    throw new ArgumentException("Label does not belong to this graph.", "label");
                }
                throw new ArgumentNullException("text");
            }
        }

        /// <summary>
        /// Calls Xx6i.Ux6t only when AutoAdjustPreferredSize is on in the defaults for the label's
        /// owner; through GetLabelDefaults an unsupported owner throws NotSupportedException here.
        /// </summary>
        private void AdjustPreferredSize(
            sxyv label) {
            if (GetLabelDefaults(label).AutoAdjustPreferredSize) {
                Xx6i.Ux6t(this, label);
            }
        }

        /// <summary>
        /// Runs U09X and writes the text through Kxul.Cx4f; P0od and SetLabelTextUndoUnit share it.
        /// </summary>
        private void SetLabelTextCore(
            sxyv label,
            string text) {
            U09X(label, text);

            Kxul.Cx4f(label, text);
        }

        /// <summary>
        /// Empty hook handed to CreateLabel and RestoreLabel as beforeAdd for node labels, so it
        /// runs before Tx48 attaches the label.
        /// </summary>
        protected virtual void G0Q8(
            [Fxfb]
            INode node,
            [Fxfb]
            sxyv label) {
        }

        /// <summary>
        /// Empty beforeAdd hook for edge labels, run before Tx48 on add and restore.
        /// </summary>
        protected virtual void q0Qa(
            [Fxfb]
            txO9 edge,
            [Fxfb]
            sxyv label) {
        }

        /// <summary>
        /// Empty beforeAdd hook for port labels, run before Tx48 on add and restore.
        /// </summary>
        protected virtual void m0Qf(
            [Fxfb]
            YxZ2 port,
            [Fxfb]
            sxyv label) {
        }

        /// <summary>
        /// The three branches differ only in the hook and event methods. The undo unit is built
        /// before the owner kind is checked, so for an unsupported owner it is built but not
        /// submitted before the exception.
        /// </summary>
        private void RemoveLabel(sxyv label) {
            if (Kxul.lx4b(label)) {
                PxX7 pxX7 = GetUndoSupport();
                ExXi ex = null;
                if (pxX7 != null) {
                    ex = p0Q6(label);
                }

                zxZu owner = label.Owner;
                if (owner is INode) {
                    T0QZ(label);
                    Kxul.Dx4a(label);
                    labels.C3yv();
                    if (ex != null) {
                        pxX7.W04E(ex);
                    }
                    T0Ql(owner, label);
                    M0rw();
                    return;
                }
                if (owner is txO9) {
                    R0Qr(label);
                    Kxul.Dx4a(label);
                    labels.C3yv();
                    if (ex != null) {
                        pxX7.W04E(ex);
                    }
                    w0Qo(owner, label);
                    M0rw();
                    return;
                }
                if (owner is YxZ2) {
                    D0Q5(label);
                    Kxul.Dx4a(label);
                    labels.C3yv();
                    if (ex != null) {
                        pxX7.W04E(ex);
                    }
                    r0Q4(owner, label);
                    M0rw();
                    return;
                }
                throw new ArgumentException("Label owner type is not supported.", "label");
            }
            throw new ArgumentException("Label not in this graph!", "label");
        }

        /// <summary>
        /// Picks the hook and event pair by owner kind as method-group delegates; any other owner,
        /// including null, throws ArgumentException. No undo unit is recorded.
        /// </summary>
        private void RemoveLabelCore(sxyv label) {
            zxZu owner = label.Owner;
            Action<sxyv> action = null;
            Action<zxZu, sxyv> action2 = null;
            if (owner is INode) {
                action = T0QZ;
                action2 = T0Ql;
            }
            else if (owner is txO9) {
                action = R0Qr;
                action2 = w0Qo;
            }
            else if (owner is YxZ2) {
                action = D0Q5;
                action2 = r0Q4;
            }
            if (action == null || action2 == null) {
                throw new ArgumentException("Label or its owner has already been removed.", "label");
            }
            action(label);
            Kxul.Dx4a(label);
            labels.C3yv();
            action2(owner, label);
            M0rw();
        }

        /// <summary>
        /// Uses BSo8 for membership, rejects NaN sizes and does nothing when the size is unchanged.
        /// The undo unit stores the old size, for example 40×12 before a change to 42×12.
        /// </summary>
        public virtual void m0oL(sxyv label, SizeD size) {
            if (BSo8(label)) {
                if (!D3EN.I3Ei(size)) {
                    SizeD preferredSize = label.PreferredSize;
                    if (preferredSize != size) {
                        F09p(label, size);

                        SetLabelPreferredSizeCore(label, size);

                        PxX7 pxX7 = GetUndoSupport();
                        if (pxX7 != null) {
                            pxX7.W04E(R0Qh(label, preferredSize));
                        }
                    }
                    return;
                }
                throw new ArgumentException("The size must not contain a NaN value.", "size");
            }
            throw new ArgumentException("Label is not in graph.", "label");
        }

        /// <summary>
        /// Writes the size through Kxul.xx4L and calls M0rw; creation, m0oL and
        /// SetLabelPreferredSizeUndoUnit use it.
        /// </summary>
        private void SetLabelPreferredSizeCore(
            sxyv label,
            SizeD size) {
            Kxul.xx4L(label, size);
            M0rw();
        }

        /// <summary>
        /// An unchanged parameter returns before any check. Otherwise the label must belong, the
        /// parameter must be non-null and S0L2 must accept the label, or the label keeps its old
        /// parameter.
        /// </summary>
        public virtual void d0oy(
            sxyv label, Tx8L layoutParameter) {
            if (label.LayoutParameter != layoutParameter) {
                if (Kxul.lx4b(label)) {
                    if (layoutParameter != null) {
                        if (layoutParameter.S0L2(label)) {
                            Tx8L previousParameter = label.LayoutParameter;

                            SetLabelLayoutParameterCore(label, layoutParameter);

                            PxX7 pxX7 = GetUndoSupport();
                            if (pxX7 != null) {
                                pxX7.W04E(d0QY(label, previousParameter));
                            }
                            return;
                        }
                        throw new ArgumentException("The parameter does not support the label.",
                            "layoutParameter");
                    }
                    throw new ArgumentNullException("layoutParameter");
                }
                throw new ArgumentException("Label does not belong to this graph.", "label");
            }
        }

        /// <summary>
        /// Runs A09A, reads the old parameter, writes the new one, raises u09z and calls M0rw; d0oy
        /// and the undo unit share it.
        /// </summary>
        private void SetLabelLayoutParameterCore(
            [Fxfb]
            sxyv label,
            [Fxfb]
            Tx8L newLayoutParameter) {

            A09A(label, newLayoutParameter);

            Tx8L previousParameter = label.LayoutParameter;
            Kxul.Lx4d(label, newLayoutParameter);
            u09z(label, previousParameter);
            M0rw();
        }

        /// <summary>
        /// Raises label-added for node labels. The edge and port variants below raise the same
        /// event, so subscribers see one stream while subclasses can override per owner kind.
        /// </summary>
        protected virtual void M0Qd(
            [Fxfb]
            sxyv label) {
            var addHandler = labelAddedHandler;
            if (addHandler != null) {
                addHandler(this, new vxXj<sxyv>(label));
            }
        }

        /// <summary>
        /// Raises label-added for edge labels.
        /// </summary>
        protected virtual void b0QL(
            [Fxfb]
            sxyv label) {
            var addHandler = labelAddedHandler;
            if (addHandler != null) {
                addHandler(this, new vxXj<sxyv>(label));
            }
        }

        /// <summary>
        /// Raises label-added for port labels.
        /// </summary>
        protected virtual void y0Qy(
            [Fxfb]
            sxyv label) {
            var addHandler = labelAddedHandler;
            if (addHandler != null) {
                addHandler(this, new vxXj<sxyv>(label));
            }
        }

        /// <summary>
        /// Empty hook run before a node label is unlinked.
        /// </summary>
        protected virtual void T0QZ(
            [Fxfb]
            sxyv label) {
        }

        /// <summary>
        /// Raises label-removed for a node label with its former owner.
        /// </summary>
        protected virtual void T0Ql(
            [Fxfb]
            zxZu owner,
            [Fxfb]
            sxyv label) {
            var removedHandler = labelRemovedHandler;
            if (removedHandler != null) {
                removedHandler(this, new ExXQ(label, owner));
            }
        }

        /// <summary>
        /// Empty hook run before an edge label is unlinked.
        /// </summary>
        protected virtual void R0Qr(
            [Fxfb]
            sxyv label) {
        }

        /// <summary>
        /// Raises label-removed for an edge label with its former owner.
        /// </summary>
        protected virtual void w0Qo(
            [Fxfb]
            zxZu owner,
            [Fxfb]
            sxyv label) {
            var removedHandler = labelRemovedHandler;
            if (removedHandler != null) {
                removedHandler(this, new ExXQ(label, owner));
            }
        }

        /// <summary>
        /// Empty hook run before a port label is unlinked.
        /// </summary>
        protected virtual void D0Q5(
            [Fxfb]
            sxyv label) {
        }

        /// <summary>
        /// Raises label-removed for a port label with its former owner.
        /// </summary>
        protected virtual void r0Q4(
            [Fxfb]
            zxZu owner,
            [Fxfb]
            sxyv label) {
            var removedHandler = labelRemovedHandler;
            if (removedHandler != null) {
                removedHandler(this, new ExXQ(label, owner));
            }
        }

        /// <summary>
        /// Moves or resizes a member node after the NaN check; this method itself records no undo
        /// unit and raises no layout event.
        /// </summary>
        public virtual void G0ol(INode node, RectD layout) {
            if (BSo8(node)) {
                if (!mxor.UxoY(layout)) {
                    SetNodeLayout(node, layout);
                    M0rw();
                    return;
                }
                throw new ArgumentException("The layout must not contain a NaN value.", "layout");
            }
            throw new ArgumentException("Node is not in this graph.", "node");
        }

        /// <summary>
        /// Casts to ox5h.lx4U, so a node object of any other type throws InvalidCastException here.
        /// </summary>
        private static void SetNodeLayout(
            INode node,
            RectD layout) {
            ((ox5h.lx4U) node).gx4N(layout.X, layout.Y, layout.Width, layout.Height);
        }

        public IListEnumerable<INode> j0l1() {
            return nodes;
        }


        public IListEnumerable<sxyv> Labels {
            get { return labels; }
        }

        public IListEnumerable<YxZ2> H0yA()
        {
            return ports;
        }

        public IListEnumerable<txO9> USoA()
        {
            return edges;
        }

        /// <summary>
        /// Called at the end of the mutators and core methods, often several times in one
        /// operation; each call raises the invalidate event once with EventArgs.Empty through J0Q9.
        /// </summary>
        public virtual void M0rw() {
            J0Q9(EventArgs.Empty);
        }

        protected virtual void J0Q9([Fxfb] EventArgs args) {
            var handler = invalidateDisplaysHandler;
            if (handler != null) {
                handler(this, args);
            }
        }

        /// <summary>
        /// Cascade order: Q0Qt hook, incident edges through RemoveEdge so their far ports may be
        /// cleaned up, labels, ports, then the hierarchy entry and the node. Parent and group flag
        /// are read before T3Mo detaches the node, so e0Qz can report them.
        /// </summary>
        private void RemoveNode(INode node) {
            if (Kxul.Ex40(node)) {
                PxX7 pxX7 = GetUndoSupport();
                ExXi ex = null;
                if (pxX7 != null) {
                    // Built before the cascade, because RemoveNodeUndoUnit reads the parent
                    // through X0jD, which throws once the node is gone.
                    ex = H0QU(node);
                }

                Q0Qt(node);

                // Each cascade iterates over a copy, because removals change the collections being
                // read; Kxul.Qx4e skips edges that an earlier removal in this loop already took
                // away.
                foreach (var edge in new List<txO9>(Kxul.yx4P(node, Hxv2.All))) {
                    if (Kxul.Qx4e(edge)) {
                        RemoveEdge(edge);
                    }
                }

                foreach (var label in new List<sxyv>(node.Labels)) {
                    RemoveLabel(label);
                }

                foreach (var port in new List<YxZ2>(node.S0yk)) {
                    RemovePort(port);
                }

                INode parent = X0jD(node);
                bool isGroupNode = z0jh(node);
                if (hierarchy != null) {
                    hierarchy.T3Mo(node);
                }
                Kxul.Ux5u(node);
                if (ex != null) {
                    pxX7.W04E(ex);
                }

                e0Qz(node, parent, isGroupNode);
                M0rw();
                return;
            }
            throw new ArgumentException("Node does not belong to this graph.", "node");
        }

        /// <summary>
        /// Removes only the node itself, without touching edges, labels or ports, and records no
        /// undo unit.
        /// </summary>
        private void RemoveNodeCore(
            INode node) {
            Q0Qt(node);

            INode parent = X0jD(node);
            bool isGroupNode = z0jh(node);

            if (hierarchy != null) {
                hierarchy.T3Mo(node);
            }
            Kxul.Ux5u(node);

            e0Qz(node, parent, isGroupNode);
            M0rw();
        }

        /// <summary>
        /// A positive value from Xx6i.XxvV selects rerouting over deletion. Then both old ends go
        /// through CleanUpPort, or only one when the edge was a self-loop on a single port; for an
        /// edge P to Q both P and Q are checked.
        /// </summary>
        private void RemoveEdge(txO9 edge)
        {
            if (Kxul.Qx4e(edge))
            {
                YxZ2 sourcePort = edge.SourcePort;
                YxZ2 targetPort = edge.TargetPort;
                if (Xx6i.XxvV(this, edge) > 0) {
                    RemoveEdgeAndReroute(edge, null);
                }
                else {
                    DeleteEdge(edge);
                }
                if (sourcePort != targetPort) 
                {
                    CleanUpPort(sourcePort);
                    CleanUpPort(targetPort);
                    return;
                }
                CleanUpPort(sourcePort);
                return;
            }
            throw new ArgumentException("Edge not in this graph!", "edge");
        }

        /// <summary>
        /// keptPort is the first of preferredPort, source port and target port whose owner is an
        /// INode, and ReroutePath may replace it. A port on a dummy node that still has edges by
        /// Xx6i.txv0 is returned for the caller to remove; a dummy with none is removed now.
        /// Without preferredPort, the kept node port goes through CleanUpPort.
        /// </summary>
        private YxZ2 RemoveEdgeAndReroute(txO9 edge, [CanBeNull]
            YxZ2 preferredPort) {
            YxZ2 sourcePort = edge.SourcePort;
            YxZ2 targetPort = edge.TargetPort;
            YxZ2 keptPort = null;
            if (preferredPort != null && preferredPort.Owner is INode) {
                keptPort = preferredPort;
            }
            else if (sourcePort.Owner is INode) {
                keptPort = sourcePort;
            }
            else if (targetPort.Owner is INode) {
                keptPort = targetPort;
            }
            keptPort = ReroutePath(edge, keptPort, preferredPort);
            if (keptPort != null && keptPort.Owner.Tag == dummyTag) {
                if (Xx6i.txv0(this, keptPort) != 0) {
                    return keptPort;
                }
                INode dummyNode = (INode) keptPort.Owner;
                RemovePort(keptPort);
                RemoveNode(dummyNode);
                return null;
            }
            if (keptPort == null || preferredPort != null) {
                return null;
            }
            CleanUpPort(keptPort);
            return null;
        }

        /// <summary>
        /// Removes a port only if it still belongs, its defaults have AutoCleanUp set and no edge
        /// remains at it; the removal goes through RemovePort with its own undo unit.
        /// </summary>
        private void CleanUpPort(YxZ2 port) {
            if (Kxul.kx4M(port)) {
                if (GetPortDefaults(port).AutoCleanUp) {
                    if (Kxul.Dx4W(port, Hxv2.All).Count == 0) {
                        RemovePort(port);
                    }
                }
            }
        }

        /// <summary>
        /// An edge that owns preferredPort is left in place; RemovePort, which passes its own port
        /// as preferredPort, deals with that owning edge afterwards. Other edges are deleted, and
        /// only when no preferredPort was given are their ends cleaned up, skipping keptPort and a
        /// self-loop's second end.
        /// </summary>
        private void DiscardEdge(
            txO9 edge,
            YxZ2 keptPort,
            [CanBeNull]
            YxZ2 preferredPort) {
            if (preferredPort != null && preferredPort.Owner == edge) {
                return;
            }
            YxZ2 sourcePort = edge.SourcePort;
            YxZ2 targetPort = edge.TargetPort;
            DeleteEdge(edge);
            if (preferredPort == null) {
                if (sourcePort != keptPort) {
                    CleanUpPort(sourcePort);
                }
                if (sourcePort != targetPort && targetPort != keptPort) {
                    CleanUpPort(targetPort);
                }
            }
        }

        /// <summary>
        /// Depth-first walk with an explicit stack over edge and the edges ending at ports it or
        /// its descendants own; j3Mk holds the edges on the stack so none is pushed twice on one
        /// path. Edges with no own ports, or no edges at them, are discarded. An edge whose
        /// neighbours are all already on the stack is reconnected with both ends at keptPort and
        /// walked again from itself.
        /// </summary>
        private YxZ2 ReroutePath(txO9 edge, YxZ2 keptPort, [CanBeNull]
            YxZ2 preferredPort) {
            List<txO9> list = new List<txO9>();
            list.Add(edge);
            J3Mk<txO9> j3Mk = new J3Mk<txO9>();
            j3Mk.Add(edge);
            while (list.Count != 0) {
                txO9 current = list[list.Count - 1];
                if (!Kxul.Qx4e(current)) {
                    list.RemoveAt(list.Count - 1);
                    j3Mk.Remove(current);
                    continue;
                }
                // Example: edge A owns a port where edge B from node N ends, and B owns no ports.
                // B is pushed and keptPort becomes B's end at N if none was set; B is then
                // discarded on its visit, and A is discarded when revisited with no edges left.
                if (current.S0yk.Count == 0) {
                    DiscardEdge(current, keptPort, preferredPort);
                    list.RemoveAt(list.Count - 1);
                    j3Mk.Remove(current);
                    continue;
                }
                IListEnumerable<txO9> listEnumerable = Kxul.yx4P(current, Hxv2.All);
                if (listEnumerable.Count == 0) {
                    DiscardEdge(current, keptPort, preferredPort);
                    list.RemoveAt(list.Count - 1);
                    j3Mk.Remove(current);
                    continue;
                }
                bool flag = false;
                // Iterates over a copy, because the discards and reconnections below change the
                // adjacency of the current edge.
                foreach (var adjacent in new List<txO9>(listEnumerable)) {
                    if (!Kxul.Qx4e(adjacent)) {
                        continue;
                    }
                    if (j3Mk.Contains(adjacent)) {
                        continue;
                    }
                    j3Mk.Add(adjacent);
                    list.Add(adjacent);
                    flag = true;
                    // keptPort is set only once, from the first pushed neighbour with a node-owned
                    // end, source end preferred.
                    if (keptPort != null) {
                        continue;
                    }
                    if (adjacent.SourcePort.Owner is INode) {
                        keptPort = adjacent.SourcePort;
                    }
                    else if (adjacent.TargetPort.Owner is INode) {
                        keptPort = adjacent.TargetPort;
                    }
                }
                if (flag) {
                    continue;
                }
                if (listEnumerable.Count > 0) {
                    if (keptPort == null) {
                        // When a reconnection is needed and no node port was found, a 1×1 node at
                        // the origin with void style and a centre-anchored port, both tagged
                        // dummyTag, is created to hold the edges.
                        keptPort = r0of(ASoV(new RectD(0.0, 0.0, 1.0, 1.0), (Fxkm) VoidNodeStyle.Instance, dummyTag),
                            FreeNodePortLocationModel.NodeCenterAnchored, VoidPortStyle.Instance, dummyTag);
                    }
                    // Both ends go to the same port, turning the edge into a self-loop on
                    // keptPort, and the recursive call then handles the edges that end at this
                    // edge's own ports.
                    ReconnectEdge(current, keptPort, keptPort, preferredPort == null);
                    keptPort = ReroutePath(current, keptPort, preferredPort);
                }
                else {
                    DiscardEdge(current, keptPort, preferredPort);
                }
                list.RemoveAt(list.Count - 1);
                j3Mk.Remove(current);
            }
            return keptPort;
        }

        /// <summary>
        /// Deletes an edge with its labels, bends and own ports, in that order, each through a
        /// method that records its own unit. This edge's unit is built first and submitted after
        /// them, and g0CW reports the ends read just before ex5z unlinks the edge.
        /// </summary>
        private void DeleteEdge(
            [Fxfb]
            txO9 edge) {
            PxX7 pxX7 = GetUndoSupport();
            ExXi ex = null;
            if (pxX7 != null) {
                ex = N0QN(edge);
            }
            W0Qu(edge);
            foreach (var current in new List<sxyv>(edge.Labels)) {
                RemoveLabel(current);
            }
            foreach (var current2 in new List<WxLX>(edge.Bends)) {
                RemoveBend(current2);
            }
            foreach (var current3 in new List<YxZ2>(edge.S0yk)) {
                RemovePort(current3);
            }
            YxZ2 sourcePort = edge.SourcePort;
            YxZ2 targetPort = edge.TargetPort;
            Kxul.ex5z(edge);
            if (ex != null) {
                pxX7.W04E(ex);
            }
            g0CW(edge, sourcePort, targetPort);
            M0rw();
        }

        /// <summary>
        /// Unlinks the edge without cascade or undo recording, used by CreateEdgeUndoUnit.Undo and
        /// RemoveEdgeUndoUnit.Redo.
        /// </summary>
        private void DeleteEdgeCore(
            [Fxfb]
            txO9 edge) {
            W0Qu(edge);

            YxZ2 sourcePort = edge.SourcePort;
            YxZ2 targetPort = edge.TargetPort;

            Kxul.ex5z(edge);
            g0CW(edge, sourcePort, targetPort);
            M0rw();
        }

        /// <summary>
        /// Lock-free subscribe: Delegate.Combine builds a new delegate from the snapshot y, and
        /// CompareExchange stores it only if the field still holds y. If another thread changed it
        /// meanwhile, d2 receives that newer value and the loop retries. a0Cx raises this event
        /// from the Tag setter.
        /// </summary>
        public void H0lY(EventHandler<GxXf<ox6I, object>> value) {
            EventHandler<GxXf<ox6I, object>> y;
            var d2 = graphTagChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref graphTagChangedHandler, (EventHandler<GxXf<ox6I, object>>) Delegate.Combine(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Same retry loop with Delegate.Remove; removing a handler that was never added leaves the
        /// field as it was, and removing the last one leaves it null.
        /// </summary>
        public void M0lt(EventHandler<GxXf<ox6I, object>> value) {
            EventHandler<GxXf<ox6I, object>> y;
            var d2 = graphTagChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref graphTagChangedHandler, (EventHandler<GxXf<ox6I, object>>) Delegate.Remove(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Subscribes to node creation, raised by P0CP from mxt8 and RestoreNode.
        /// </summary>
        public void k0lz(EventHandler<vxXj<INode>> value) {
            EventHandler<vxXj<INode>> y;
            var d2 = nodeCreatedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref nodeCreatedHandler, (EventHandler<vxXj<INode>>) Delegate.Combine(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Unsubscribes from node creation with the same compare-and-swap retry.
        /// </summary>
        public void f0rW(EventHandler<vxXj<INode>> value) {
            EventHandler<vxXj<INode>> y;
            var d2 = nodeCreatedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref nodeCreatedHandler, (EventHandler<vxXj<INode>>) Delegate.Remove(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Subscribes to node removal, raised by e0Qz from RemoveNode and RemoveNodeCore with the
        /// former parent and group flag.
        /// </summary>
        public void r0r3(EventHandler<Q3SW> value) {
            EventHandler<Q3SW> y;
            var d2 = nodeRemovedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref nodeRemovedHandler, (EventHandler<Q3SW>) Delegate.Combine(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Unsubscribes from node removal.
        /// </summary>
        public void d0rV(EventHandler<Q3SW> value) {
            EventHandler<Q3SW> y;
            var d2 = nodeRemovedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref nodeRemovedHandler, (EventHandler<Q3SW>) Delegate.Remove(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Subscribes to node style changes, raised by u09m from o0oj for nodes.
        /// </summary>
        public void J0rS(EventHandler<GxXf<INode, Fxkm>> value) {
            EventHandler<GxXf<INode, Fxkm>> y;
            var d2 = nodeStyleChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref nodeStyleChangedHandler, (EventHandler<GxXf<INode, Fxkm>>) Delegate.Combine(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Unsubscribes from node style changes.
        /// </summary>
        public void H0r0(EventHandler<GxXf<INode, Fxkm>> value) {
            EventHandler<GxXf<INode, Fxkm>> y;
            var d2 = nodeStyleChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref nodeStyleChangedHandler, (EventHandler<GxXf<INode, Fxkm>>) Delegate.Remove(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Subscribes an R3S3 to node layout changes, raised by A09s; dxtZ builds the old rectangle
        /// only while this field is non-null.
        /// </summary>
        public void H0rM(R3S3 value) {
            R3S3 y;
            var d2 = nodeLayoutChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref nodeLayoutChangedHandler, (R3S3) Delegate.Combine(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Unsubscribes from node layout changes; once the field is null, dxtZ skips building the
        /// old rectangle.
        /// </summary>
        public void r0rB(R3S3 value) {
            R3S3 y;
            var d2 = nodeLayoutChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref nodeLayoutChangedHandler, (R3S3) Delegate.Remove(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Subscribes to node tag changes, raised by s09n through gxtl after the undo unit.
        /// </summary>
        public void U0rR(EventHandler<GxXf<INode, object>> value) {
            EventHandler<GxXf<INode, object>> y;
            var d2 = nodeTagChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref nodeTagChangedHandler, (EventHandler<GxXf<INode, object>>) Delegate.Combine(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Unsubscribes from node tag changes.
        /// </summary>
        public void A0rG(EventHandler<GxXf<INode, object>> value) {
            EventHandler<GxXf<INode, object>> y;
            var d2 = nodeTagChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref nodeTagChangedHandler, (EventHandler<GxXf<INode, object>>) Delegate.Remove(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Subscribes to edge creation, raised by P0CE from the port overload of lSog and from
        /// RestoreEdge.
        /// </summary>
        public void W0rj(EventHandler<vxXj<txO9>> value) {
            EventHandler<vxXj<txO9>> y;
            var d2 = edgeCreatedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref edgeCreatedHandler, (EventHandler<vxXj<txO9>>) Delegate.Combine(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Unsubscribes from edge creation.
        /// </summary>
        public void A0r8(EventHandler<vxXj<txO9>> value) {
            EventHandler<vxXj<txO9>> y;
            var d2 = edgeCreatedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref edgeCreatedHandler, (EventHandler<vxXj<txO9>>) Delegate.Remove(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Subscribes to edge removal, raised by g0CW from DeleteEdge and DeleteEdgeCore with the
        /// former ends.
        /// </summary>
        public void x0rf(EventHandler<c3SV> value) {
            EventHandler<c3SV> y;
            var d2 = edgeRemovedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref edgeRemovedHandler, (EventHandler<c3SV>) Delegate.Combine(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Unsubscribes from edge removal.
        /// </summary>
        public void y0rd(EventHandler<c3SV> value) {
            EventHandler<c3SV> y;
            var d2 = edgeRemovedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref edgeRemovedHandler, (EventHandler<c3SV>) Delegate.Remove(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Subscribes to edge style changes, raised by S0Qc from o0oj for edges.
        /// </summary>
        public void R0ry(EventHandler<GxXf<txO9, ExDs>> value) {
            EventHandler<GxXf<txO9, ExDs>> y;
            var d2 = edgeStyleChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref edgeStyleChangedHandler, (EventHandler<GxXf<txO9, ExDs>>) Delegate.Combine(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Unsubscribes from edge style changes.
        /// </summary>
        public void d0rZ(EventHandler<GxXf<txO9, ExDs>> value) {
            EventHandler<GxXf<txO9, ExDs>> y;
            var d2 = edgeStyleChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref edgeStyleChangedHandler, (EventHandler<GxXf<txO9, ExDs>>) Delegate.Remove(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Subscribes to edge port changes, raised by j0Qw from SetEdgePortsCore, which also runs
        /// during rerouting and undo.
        /// </summary>
        public void z0rr(EventHandler<c3SV> value) {
            EventHandler<c3SV> y;
            var d2 = edgePortsChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref edgePortsChangedHandler, (EventHandler<c3SV>) Delegate.Combine(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Unsubscribes from edge port changes.
        /// </summary>
        public void K0ro(EventHandler<c3SV> value) {
            EventHandler<c3SV> y;
            var d2 = edgePortsChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref edgePortsChangedHandler, (EventHandler<c3SV>) Delegate.Remove(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Subscribes to edge tag changes, raised by d0Qx through Uxt9.
        /// </summary>
        public void h0r4(EventHandler<GxXf<txO9, object>> value) {
            EventHandler<GxXf<txO9, object>> y;
            var d2 = edgeTagChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref edgeTagChangedHandler, (EventHandler<GxXf<txO9, object>>) Delegate.Combine(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Unsubscribes from edge tag changes.
        /// </summary>
        public void R0r9(EventHandler<GxXf<txO9, object>> value) {
            EventHandler<GxXf<txO9, object>> y;
            var d2 = edgeTagChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref edgeTagChangedHandler, (EventHandler<GxXf<txO9, object>>) Delegate.Remove(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Subscribes to bend additions, raised by X0QM from Q0o8 and RestoreBend.
        /// </summary>
        public void a0rC(EventHandler<vxXj<WxLX>> value) {
            EventHandler<vxXj<WxLX>> y;
            var d2 = bendAddedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref bendAddedHandler, (EventHandler<vxXj<WxLX>>) Delegate.Combine(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Unsubscribes from bend additions.
        /// </summary>
        public void C0rq(EventHandler<vxXj<WxLX>> value) {
            EventHandler<vxXj<WxLX>> y;
            var d2 = bendAddedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref bendAddedHandler, (EventHandler<vxXj<WxLX>>) Delegate.Remove(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Subscribes to bend removals, raised by i0Qb with the owner and former index.
        /// </summary>
        public void I0r7(EventHandler<m3Sa> value) {
            EventHandler<m3Sa> y;
            var d2 = bendRemovedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref bendRemovedHandler, (EventHandler<m3Sa>) Delegate.Combine(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Unsubscribes from bend removals.
        /// </summary>
        public void z0rU(EventHandler<m3Sa> value) {
            EventHandler<m3Sa> y;
            var d2 = bendRemovedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref bendRemovedHandler, (EventHandler<m3Sa>) Delegate.Remove(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Subscribes a C3SZ to bend moves; bxtr builds the old location only while this field is
        /// non-null.
        /// </summary>
        public void R0rI(C3SZ value) {
            C3SZ y;
            var d2 = bendLocationChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref bendLocationChangedHandler, (C3SZ) Delegate.Combine(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Unsubscribes from bend moves.
        /// </summary>
        public void H0ri(C3SZ value) {
            C3SZ y;
            var d2 = bendLocationChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref bendLocationChangedHandler, (C3SZ) Delegate.Remove(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Subscribes to bend tag changes, raised by R09h through axto.
        /// </summary>
        public void f0rv(EventHandler<GxXf<WxLX, object>> value) {
            EventHandler<GxXf<WxLX, object>> y;
            var d2 = bendTagChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref bendTagChangedHandler, (EventHandler<GxXf<WxLX, object>>) Delegate.Combine(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Unsubscribes from bend tag changes.
        /// </summary>
        public void o0r2(EventHandler<GxXf<WxLX, object>> value) {
            EventHandler<GxXf<WxLX, object>> y;
            var d2 = bendTagChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref bendTagChangedHandler, (EventHandler<GxXf<WxLX, object>>) Delegate.Remove(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Subscribes to label additions, raised by M0Qd, b0QL or y0Qy depending on the owner kind.
        /// </summary>
        public void K0rJ(EventHandler<vxXj<sxyv>> value) {
            EventHandler<vxXj<sxyv>> y;
            var d2 = labelAddedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref labelAddedHandler, (EventHandler<vxXj<sxyv>>) Delegate.Combine(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Unsubscribes from label additions.
        /// </summary>
        public void r0r1(EventHandler<vxXj<sxyv>> value) {
            EventHandler<vxXj<sxyv>> y;
            var d2 = labelAddedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref labelAddedHandler, (EventHandler<vxXj<sxyv>>) Delegate.Remove(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Subscribes to label removals, raised by T0Ql, w0Qo or r0Q4 with the former owner.
        /// </summary>
        public void H0rA(EventHandler<ExXQ> value) {
            EventHandler<ExXQ> y;
            var d2 = labelRemovedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref labelRemovedHandler, (EventHandler<ExXQ>) Delegate.Combine(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Unsubscribes from label removals.
        /// </summary>
        public void D0rT(EventHandler<ExXQ> value) {
            EventHandler<ExXQ> y;
            var d2 = labelRemovedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref labelRemovedHandler, (EventHandler<ExXQ>) Delegate.Remove(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Subscribes to label style changes, raised by x09Y from o0oj for labels.
        /// </summary>
        public void P0rX(EventHandler<GxXf<sxyv, WxZ6>> value) {
            EventHandler<GxXf<sxyv, WxZ6>> y;
            var d2 = labelStyleChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref labelStyleChangedHandler, (EventHandler<GxXf<sxyv, WxZ6>>) Delegate.Combine(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Unsubscribes from label style changes.
        /// </summary>
        public void G0rD(EventHandler<GxXf<sxyv, WxZ6>> value) {
            EventHandler<GxXf<sxyv, WxZ6>> y;
            var d2 = labelStyleChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref labelStyleChangedHandler, (EventHandler<GxXf<sxyv, WxZ6>>) Delegate.Remove(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Subscribes to label preferred-size changes, raised by K09t.
        /// </summary>
        public void I0rs(EventHandler<GxXf<sxyv, SizeD>> value) {
            EventHandler<GxXf<sxyv, SizeD>> y;
            var d2 = labelPreferredSizeChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref labelPreferredSizeChangedHandler, (EventHandler<GxXf<sxyv, SizeD>>) Delegate.Combine(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Unsubscribes from label preferred-size changes.
        /// </summary>
        public void j0rn(EventHandler<GxXf<sxyv, SizeD>> value) {
            EventHandler<GxXf<sxyv, SizeD>> y;
            var d2 = labelPreferredSizeChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref labelPreferredSizeChangedHandler, (EventHandler<GxXf<sxyv, SizeD>>) Delegate.Remove(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Subscribes to label text changes, raised by E09u.
        /// </summary>
        public void v0rh(EventHandler<GxXf<sxyv, string>> value) {
            EventHandler<GxXf<sxyv, string>> y;
            var d2 = labelTextChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref labelTextChangedHandler, (EventHandler<GxXf<sxyv, string>>) Delegate.Combine(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Unsubscribes from label text changes.
        /// </summary>
        public void B0rY(EventHandler<GxXf<sxyv, string>> value) {
            EventHandler<GxXf<sxyv, string>> y;
            var d2 = labelTextChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref labelTextChangedHandler, (EventHandler<GxXf<sxyv, string>>) Delegate.Remove(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Subscribes to label layout-parameter changes, raised by u09z from
        /// SetLabelLayoutParameterCore.
        /// </summary>
        public void p0ru(EventHandler<GxXf<sxyv, Tx8L>> value) {
            EventHandler<GxXf<sxyv, Tx8L>> y;
            var d2 = labelLayoutParameterChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref labelLayoutParameterChangedHandler, (EventHandler<GxXf<sxyv, Tx8L>>) Delegate.Combine(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Unsubscribes from label layout-parameter changes.
        /// </summary>
        public void D0rz(EventHandler<GxXf<sxyv, Tx8L>> value) {
            EventHandler<GxXf<sxyv, Tx8L>> y;
            var d2 = labelLayoutParameterChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref labelLayoutParameterChangedHandler, (EventHandler<GxXf<sxyv, Tx8L>>) Delegate.Remove(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Subscribes to label tag changes, raised by I0QW through Xxt5.
        /// </summary>
        public void z0oP(EventHandler<GxXf<sxyv, object>> value) {
            EventHandler<GxXf<sxyv, object>> y;
            var d2 = labelTagChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref labelTagChangedHandler, (EventHandler<GxXf<sxyv, object>>) Delegate.Combine(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Unsubscribes from label tag changes.
        /// </summary>
        public void F0oE(EventHandler<GxXf<sxyv, object>> value) {
            EventHandler<GxXf<sxyv, object>> y;
            var d2 = labelTagChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref labelTagChangedHandler, (EventHandler<GxXf<sxyv, object>>) Delegate.Remove(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Subscribes to port additions, raised by u0QG from r0of and RestorePort.
        /// </summary>
        public void P0ow(EventHandler<vxXj<YxZ2>> value) {
            EventHandler<vxXj<YxZ2>> y;
            var d2 = portAddedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref portAddedHandler, (EventHandler<vxXj<YxZ2>>) Delegate.Combine(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Unsubscribes from port additions.
        /// </summary>
        public void u0ox(EventHandler<vxXj<YxZ2>> value) {
            EventHandler<vxXj<YxZ2>> y;
            var d2 = portAddedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref portAddedHandler, (EventHandler<vxXj<YxZ2>>) Delegate.Remove(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Subscribes to port removals, raised by C0QK with the former owner.
        /// </summary>
        public void z0oV(EventHandler<T3Sl> value) {
            EventHandler<T3Sl> y;
            var d2 = portRemovedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref portRemovedHandler, (EventHandler<T3Sl>) Delegate.Combine(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Unsubscribes from port removals.
        /// </summary>
        public void D0og(EventHandler<T3Sl> value) {
            EventHandler<T3Sl> y;
            var d2 = portRemovedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref portRemovedHandler, (EventHandler<T3Sl>) Delegate.Remove(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Subscribes to port style changes, raised by a0QS from SetPortStyleCore.
        /// </summary>
        public void b0o0(EventHandler<GxXf<YxZ2, uxZs>> value) {
            EventHandler<GxXf<YxZ2, uxZs>> y;
            var d2 = portStyleChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref portStyleChangedHandler, (EventHandler<GxXf<YxZ2, uxZs>>) Delegate.Combine(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Unsubscribes from port style changes.
        /// </summary>
        public void p0oe(EventHandler<GxXf<YxZ2, uxZs>> value) {
            EventHandler<GxXf<YxZ2, uxZs>> y;
            var d2 = portStyleChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref portStyleChangedHandler, (EventHandler<GxXf<YxZ2, uxZs>>) Delegate.Remove(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Subscribes to port location-parameter changes, raised by s0Qg.
        /// </summary>
        public void m0oB(EventHandler<GxXf<YxZ2, fxZm>> value) {
            EventHandler<GxXf<YxZ2, fxZm>> y;
            var d2 = portLocationParameterChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref portLocationParameterChangedHandler, (EventHandler<GxXf<YxZ2, fxZm>>) Delegate.Combine(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Unsubscribes from port location-parameter changes.
        /// </summary>
        public void p0ob(EventHandler<GxXf<YxZ2, fxZm>> value) {
            EventHandler<GxXf<YxZ2, fxZm>> y;
            var d2 = portLocationParameterChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref portLocationParameterChangedHandler, (EventHandler<GxXf<YxZ2, fxZm>>) Delegate.Remove(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Subscribes to port tag changes, raised by h0Q0 through hxtQ.
        /// </summary>
        public void A0oG(EventHandler<GxXf<YxZ2, object>> value) {
            EventHandler<GxXf<YxZ2, object>> y;
            var d2 = portTagChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref portTagChangedHandler, (EventHandler<GxXf<YxZ2, object>>) Delegate.Combine(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Unsubscribes from port tag changes.
        /// </summary>
        public void b0oK(EventHandler<GxXf<YxZ2, object>> value) {
            EventHandler<GxXf<YxZ2, object>> y;
            var d2 = portTagChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref portTagChangedHandler, (EventHandler<GxXf<YxZ2, object>>) Delegate.Remove(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Subscribes to the invalidate event that M0rw raises through J0Q9 after most changes and
        /// after every undo and redo of GraphUndoEngine.
        /// </summary>
        public void i0rE(EventHandler<EventArgs> value) {
            EventHandler<EventArgs> y;
            var d2 = invalidateDisplaysHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref invalidateDisplaysHandler, (EventHandler<EventArgs>) Delegate.Combine(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Unsubscribes from the invalidate event.
        /// </summary>
        public void y0rc(EventHandler<EventArgs> value) {
            EventHandler<EventArgs> y;
            var d2 = invalidateDisplaysHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref invalidateDisplaysHandler, (EventHandler<EventArgs>) Delegate.Remove(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Backing delegates for the events; each stays null until a handler is added, and every
        /// raiser copies its field into a local and tests it for null before invoking.
        /// </summary>
        private EventHandler<GxXf<ox6I, object>> graphTagChangedHandler;

        private EventHandler<vxXj<INode>> nodeCreatedHandler;

        private EventHandler<Q3SW> nodeRemovedHandler;

        private EventHandler<GxXf<INode, Fxkm>> nodeStyleChangedHandler;

        private R3S3 nodeLayoutChangedHandler;

        private EventHandler<GxXf<INode, object>> nodeTagChangedHandler;

        private EventHandler<vxXj<txO9>> edgeCreatedHandler;

        private EventHandler<c3SV> edgeRemovedHandler;

        private EventHandler<GxXf<txO9, ExDs>> edgeStyleChangedHandler;

        private EventHandler<c3SV> edgePortsChangedHandler;

        private EventHandler<GxXf<txO9, object>> edgeTagChangedHandler;

        private EventHandler<vxXj<WxLX>> bendAddedHandler;

        private EventHandler<m3Sa> bendRemovedHandler;

        private C3SZ bendLocationChangedHandler;

        private EventHandler<GxXf<WxLX, object>> bendTagChangedHandler;

        private EventHandler<vxXj<sxyv>> labelAddedHandler;

        private EventHandler<ExXQ> labelRemovedHandler;

        private EventHandler<GxXf<sxyv, WxZ6>> labelStyleChangedHandler;

        private EventHandler<GxXf<sxyv, SizeD>> labelPreferredSizeChangedHandler;

        private EventHandler<GxXf<sxyv, string>> labelTextChangedHandler;

        private EventHandler<GxXf<sxyv, Tx8L>> labelLayoutParameterChangedHandler;

        private EventHandler<GxXf<sxyv, object>> labelTagChangedHandler;

        private EventHandler<vxXj<YxZ2>> portAddedHandler;

        private EventHandler<T3Sl> portRemovedHandler;

        private EventHandler<GxXf<YxZ2, uxZs>> portStyleChangedHandler;

        private EventHandler<GxXf<YxZ2, fxZm>> portLocationParameterChangedHandler;

        private EventHandler<GxXf<YxZ2, object>> portTagChangedHandler;

        private EventHandler<EventArgs> invalidateDisplaysHandler;

        /// <summary>
        /// Empty hook run first in RemoveNode, before any edge, label or port is removed, and also
        /// in RemoveNodeCore.
        /// </summary>
        protected virtual void Q0Qt(
            [Fxfb]
            INode node) {
        }

        /// <summary>
        /// Empty hook run first in DeleteEdge, before labels, bends and own ports are removed, and
        /// also in DeleteEdgeCore.
        /// </summary>
        protected virtual void W0Qu(
            [Fxfb]
            txO9 edge) {
        }

        /// <summary>
        /// Raises node removal with the parent and group flag the node had before its hierarchy
        /// entry was removed.
        /// </summary>
        protected virtual void e0Qz(
            [Fxfb]
            INode node,
            [CanBeNull]
            INode oldParent,
            bool wasGroupNode) {
            Q3SW args = new Q3SW(node, oldParent, wasGroupNode);
            var handler = nodeRemovedHandler;
            if (handler != null) {
                handler(this, args);
            }
        }

        /// <summary>
        /// Raises edge removal with the ports the edge had when it was unlinked.
        /// </summary>
        protected virtual void g0CW(
            [Fxfb]
            txO9 edge,
            [Fxfb]
            YxZ2 oldSource,
            [Fxfb]
            YxZ2 oldTarget) {
            c3SV args = new c3SV(edge, oldSource, oldTarget, null, null);
            var handler = edgeRemovedHandler;
            if (handler != null) {
                handler(this, args);
            }
        }

        /// <summary>
        /// Raises node creation after the node is linked and, for a new node, after its undo unit.
        /// </summary>
        protected virtual void P0CP(
            [Fxfb]
            INode node) {
            var handler = nodeCreatedHandler;
            if (handler != null) {
                handler(this, new vxXj<INode>(node));
            }
        }

        /// <summary>
        /// Raises edge creation after the edge is linked to its ports.
        /// </summary>
        protected virtual void P0CE(
            [Fxfb]
            txO9 edge) {
            var handler = edgeCreatedHandler;
            if (handler != null) {
                handler(this, new vxXj<txO9>(edge));
            }
        }

        /// <summary>
        /// A non-null lookupImplementation answers alone; otherwise lookupChain is asked with this
        /// graph as context. The field is read once into a local, so a concurrent f09v cannot null
        /// it between test and use.
        /// </summary>
        public virtual object Lookup(Type type) {
            VxaX lookup = lookupImplementation;
            if (lookup != null) {
                return lookup.Lookup(type);
            }
            return lookupChain.Lookup(this, type);
        }

        /// <summary>
        /// Answers GraphLookupLink: first the graph itself for any type it is an instance of, then
        /// Kxul likewise, then the listed services by exact type. Since the graph implements ox6I,
        /// VxaX and Mxyi, those types return the graph. undoEngine, undoSupport and hierarchy can
        /// be null, so their lookups yield null while undo is off or before grouping.
        /// </summary>
        [CanBeNull]
        protected virtual object j0Cc(
            [Fxfb]
            Type type) {
            if (type.IsInstanceOfType(this))
            {
                return this;
            }
            if (type.IsInstanceOfType(Kxul))
            {
                return Kxul;
            }
            if (type == typeof (oxTN))
            {
                return lookupChain;
            }
            if (type == typeof (B3e4))
            {
                return undoEngine;
            }
            if (type == typeof (b3S5))
            {
                return E0ls();
            }
            if (type == typeof (PxX7))
            {
                return undoSupport;
            }
            if (type == typeof (H3Mb))
            {
                return hierarchy;
            }
            return null;
        }

        /// <summary>
        /// Uses reference comparison of object, so an equal but distinct value still counts as a
        /// change. G0Cw runs first, then the store, the undo unit and the a0Cx event; this setter
        /// does not call M0rw.
        /// </summary>
        public object Tag {
            get {
                return graphTag;
            }
            set {
                if (graphTag != value) {
                    G0Cw(value);

                    object oldTag = graphTag;
                    graphTag = value;
                    PxX7 pxX7 = GetUndoSupport();
                    if (pxX7 != null) {
                        pxX7.W04E(g0Qs(this, oldTag));
                    }
                    a0Cx(oldTag);
                }
            }
        }

        /// <summary>
        /// Empty hook run before the graph's tag is stored.
        /// </summary>
        protected virtual void G0Cw(
            [CanBeNull]
            object newTag) {
        }

        /// <summary>
        /// Raises the graph-tag event with the graph and the previous tag.
        /// </summary>
        protected virtual void a0Cx(
            [CanBeNull]
            object oldTag) {
            var handler = graphTagChangedHandler;
            if (handler != null) {
                handler(this, new GxXf<ox6I, object>(this, oldTag));
            }
        }
        
        /// <summary>
        /// Returns the hierarchy, creating it only when createIfMissing is true; false yields null
        /// for a graph that has never used grouping.
        /// </summary>
        internal H3Mb ExuE(bool createIfMissing)
        {
            if (hierarchy == null && createIfMissing)
            {
                EnsureHierarchy();
            }
            return hierarchy;
        }

        /// <summary>
        /// Creates a group node: the hierarchy is forced into existence, a missing layout and style
        /// come from zxzq rather than the node defaults, and hierarchy.a receives parent, which may
        /// be null.
        /// </summary>
        public INode N0or(INode parent = null, RectD? layout = null, Fxkm style = null, object tag = null) {
            if (layout != null && mxor.UxoY(layout.Value)) {
                throw new ArgumentException("The layout must not contain a NaN value.", "layout");
            }
            if (hierarchy == null) {
                EnsureHierarchy();
            }
            if (layout == null) {
                layout = zxzq.kxz6(this);
            }
            if (style == null) {
                style = zxzq.yxzU(this);
            }
            return hierarchy.a(parent, layout.Value, style, tag);
        }

        /// <summary>
        /// Built on the first call from a light-grey rectangle style with a black pen and copies of
        /// the current node label and port default settings. Changes made later to R0lA's settings
        /// do not reach it once it exists.
        /// </summary>
        public n3E7 y0o5() {
            if (groupNodeDefaults == null) {
                e3EU portDefaults = R0lA().Ports;
                kxlL labelDefaults = R0lA().Labels;
                groupNodeDefaults = new NodeDefaults {
                    Style = new ShapeNodeStyle {
                        Shape = ShapeNodeShape.Rectangle,
                        Pen = zaldaNia.Controls.Pens.Black,
                        Brush = System.Windows.Media.Brushes.LightGray
                    },
                    Labels = new LabelDefaults {
                        Style = labelDefaults.Style,
                        LayoutParameter = labelDefaults.LayoutParameter,
                        AutoAdjustPreferredSize = labelDefaults.AutoAdjustPreferredSize,
                        ShareLayoutParameterInstance = labelDefaults.ShareLayoutParameterInstance,
                        ShareStyleInstance = labelDefaults.ShareStyleInstance
                    },
                    Ports = new PortDefaults {
                        Style = portDefaults.Style,
                        LocationParameter = portDefaults.LocationParameter,
                        ShareStyleInstance = portDefaults.ShareStyleInstance,
                        AutoCleanUp = portDefaults.AutoCleanUp,
                        ShareLocationParameterInstance = portDefaults.ShareLocationParameterInstance
                    }
                };
            }
            return groupNodeDefaults;
        }

        /// <summary>
        /// Replaces the group-node defaults; null is rejected so y0o5 never has to rebuild a
        /// replaced value.
        /// </summary>
        public void I0o4(n3E7 defaults) {
            if (defaults == null) {
                throw new ArgumentNullException();
            }
            groupNodeDefaults = defaults;
        }


        /// <summary>
        /// Without a hierarchy, moving a member node to the root is a no-op after the membership
        /// check, while any real parent first creates the hierarchy. With a hierarchy, hierarchy.a
        /// does the move.
        /// </summary>
        public void f0o9(INode node, INode parent)
        {
            if (node != null)
            {
                if (hierarchy == null)
                {
                    if (!BSo8(node))
                    {
                        throw new ArgumentException("Node not in this graph.", "node");
                    }
                    if (parent == null)
                    {
                        return;
                    }
                    EnsureHierarchy();
                }
                hierarchy.a(node, parent);
                return;
            }
            throw new ArgumentNullException("node");
        }

        /// <summary>
        /// A null layout becomes a rectangle at the origin with R0lA().Size; a size of 30×30 gives
        /// (0,0,30,30). A non-null parent goes through hierarchy.b, creating the hierarchy if
        /// needed; otherwise the RectD overload makes a top-level node.
        /// </summary>
        public INode ASoV(INode parent = null, RectD? layout = null, Fxkm style = null, object tag = null) {
            if (layout != null && mxor.UxoY(layout.Value)) {
                throw new ArgumentException("The layout must not contain a NaN value.", "layout");
            }
            if (layout == null) {
                layout = new RectD(PointD.Origin, R0lA().Size);
            }
            if (style == null) {
                style = Xx6i.Uxvl(this);
            }
            if (parent != null) {
                if (hierarchy == null) {
                    EnsureHierarchy();
                }
                return hierarchy.b(parent, layout.Value, style, tag);
            }
            return ASoV(layout.Value, style, tag);
        }

        /// <summary>
        /// null means the root. The result is a ChildNodeList that decides on every access whether
        /// a hierarchy exists, so it stays correct if grouping starts later.
        /// </summary>
        public IListEnumerable<INode> j0jn(
            [CanBeNull]
            INode node) {
            if (node != null && !Kxul.Ex40(node))
            {
                throw new ArgumentException("Node not in this graph", "node");
            }
            return new ChildNodeList(node, this);
        }

        /// <summary>
        /// null throws; without a hierarchy every member node has parent null.
        /// </summary>
        public INode X0jD(
            [Fxfb]
            INode node) {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            if (Kxul.Ex40(node)) {
                if (hierarchy != null) {
                    return hierarchy.e(node);
                }
                return null;
            }
            throw new ArgumentException("Node not in this graph", "node");
        }

        /// <summary>
        /// null stands for the root and returns true; without a hierarchy every member node returns
        /// false.
        /// </summary>
        public bool z0jh(
            [CanBeNull]
            INode node) {
            if (node != null) {
                if (Kxul.Ex40(node)) {
                    if (hierarchy != null) {
                        return hierarchy.f(node);
                    }
                    return false;
                }
                throw new ArgumentException("Node not in this graph", "node");
            }
            return true;
        }

        /// <summary>
        /// The root cannot be made a non-group node. Without a hierarchy, clearing the flag is a
        /// no-op because every node already counts as non-group, and setting it creates the
        /// hierarchy.
        /// </summary>
        public void B0oQ(INode node, bool isGroupNode)
        {
            if (node == null && !isGroupNode)
            {
                throw new InvalidOperationException("Cannot make the root a non-group node.");
            }
            if (node != null && !BSo8(node))
            {
                throw new ArgumentException("Node not in this graph.", "node");
            }
            if (hierarchy == null)
            {
                if (!isGroupNode)
                {
                    return;
                }
                EnsureHierarchy();
            }
            hierarchy.a(node, isGroupNode);
        }

        /// <summary>
        /// Subscribes to parent changes, which OnParentChanged raises again from the hierarchy's
        /// event.
        /// </summary>
        public void G0oq(EventHandler<Q3SW> value) {
            EventHandler<Q3SW> y;
            var d2 = parentChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref parentChangedHandler, (EventHandler<Q3SW>) Delegate.Combine(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Unsubscribes from parent changes.
        /// </summary>
        public void m0oO(EventHandler<Q3SW> value) {
            EventHandler<Q3SW> y;
            var d2 = parentChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref parentChangedHandler, (EventHandler<Q3SW>) Delegate.Remove(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Subscribes to group-flag changes, which OnGroupNodeChanged raises again from the
        /// hierarchy's event.
        /// </summary>
        public void b0oU(EventHandler<Q3SW> value) {
            EventHandler<Q3SW> y;
            var d2 = isGroupNodeChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref isGroupNodeChangedHandler, (EventHandler<Q3SW>) Delegate.Combine(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Unsubscribes from group-flag changes.
        /// </summary>
        public void g0oN(EventHandler<Q3SW> value) {
            EventHandler<Q3SW> y;
            var d2 = isGroupNodeChangedHandler;
            do {
                y = d2;
                d2 = System.Threading.Interlocked.CompareExchange(ref isGroupNodeChangedHandler, (EventHandler<Q3SW>) Delegate.Remove(y, value), y);
            } while ((object) d2 != (object) y);
        }

        /// <summary>
        /// Raises the hierarchy's group-flag event again with this graph as sender instead of the
        /// hierarchy.
        /// </summary>
        private void OnGroupNodeChanged(object sender, Q3SW args) {
            var handler = isGroupNodeChangedHandler;
            if (handler != null) {
                handler(this, args);
            }
        }
        
        /// <summary>
        /// Raises the hierarchy's parent event again with this graph as sender instead of the
        /// hierarchy.
        /// </summary>
        private void OnParentChanged(object sender, Q3SW args) {
            var handler = parentChangedHandler;
            if (handler != null) {
                handler(this, args);
            }
        }

        private EventHandler<Q3SW> parentChangedHandler;

        private EventHandler<Q3SW> isGroupNodeChangedHandler;

        /// <summary>
        /// Lists at most 30 nodes and 30 edges, each followed by ", ". The capacity estimate is 20
        /// characters per listed item: 50 nodes and 5 edges give 30*20+5*20=700. The 31st item
        /// appends "..." instead of itself, so exactly 30 items print no ellipsis.
        /// </summary>
        public override string ToString() {
            int maxNodes = Math.Min(30, j0l1().Count);
            int maxEdges = Math.Min(30, USoA().Count);
            StringBuilder builder = new StringBuilder("DefaultGraph[", maxNodes * 20 + maxEdges * 20);
            builder.Append("N: ");
            builder.Append(j0l1().Count);
            builder.Append(", E: ");
            builder.Append(USoA().Count);
            builder.Append(", Nodes: [");
            int count = 0;
            foreach (INode node in j0l1()) {
                count++;
                if (count > maxNodes) {
                    builder.Append("...");
                    break;
                }
                builder.Append(node);
                builder.Append(", ");
            }
            builder.Append("], Edges: [");
            count = 0;
            foreach (txO9 edge in USoA()) {
                count++;
                if (count > maxEdges) {
                    builder.Append("...");
                    break;
                }
                builder.Append(edge);
                builder.Append(", ");
            }
            builder.Append("] ]");
            return builder.ToString();
        }

        /// <summary>
        /// Undo-unit factories are protected virtual so subclasses can supply other units; each
        /// mutator calls its factory only after GetUndoSupport returned non-null.
        /// </summary>
        [Fxfb]
        protected virtual ExXi f0QQ([Fxfb]INode node, [CanBeNull]INode parent, bool isGroupNode) {
            return new CreateNodeUndoUnit(this, node, parent, isGroupNode);
        }

        [Fxfb]
        protected virtual ExXi b0QC([Fxfb]txO9 edge) {
            return new CreateEdgeUndoUnit(this, edge);
        }

        [Fxfb]
        protected virtual ExXi Y0Qq([Fxfb]YxZ2 port) {
            return new AddPortUndoUnit(this, port);
        }

        [Fxfb]
        protected virtual ExXi o0QO([Fxfb]sxyv label) {
            return new AddLabelUndoUnit(this, label);
        }

        [Fxfb]
        protected virtual ExXi z0Q7([Fxfb]WxLX bend, int newIndex) {
            return new AddBendUndoUnit(this, bend, newIndex);
        }

        /// <summary>
        /// Must be called while the node is still in the graph, because the unit's constructor
        /// reads its parent, successor and hierarchy state.
        /// </summary>
        [Fxfb]
        protected virtual ExXi H0QU([Fxfb]INode node) {
            return new RemoveNodeUndoUnit(this, node);
        }

        [Fxfb]
        protected virtual ExXi N0QN([Fxfb]txO9 edge) {
            return new RemoveEdgeUndoUnit(this, edge);
        }

        [Fxfb]
        protected virtual ExXi L0QI([Fxfb]WxLX bend) {
            return new RemoveBendUndoUnit(this, bend);
        }

        [Fxfb]
        protected virtual ExXi p0Qi([Fxfb]YxZ2 port) {
            return new RemovePortUndoUnit(this, port);
        }

        [Fxfb]
        protected virtual ExXi p0Q6([Fxfb]sxyv label) {
            return new RemoveLabelUndoUnit(this, label);
        }

        [Fxfb]
        protected virtual ExXi z0Qv([Fxfb]txO9 edge, [Fxfb]YxZ2 oldSource, [Fxfb]YxZ2 oldTarget) {
            return new SetEdgePortsUndoUnit(this, edge, oldSource, oldTarget);
        }

        /// <summary>
        /// Delegates to hierarchy.D3My and dereferences hierarchy without a null test, so it
        /// expects grouping to be in use.
        /// </summary>
        [Fxfb]
        protected virtual ExXi G0Q2([Fxfb]INode node, bool isGroupNode) {
            return hierarchy.D3My(node, isGroupNode);
        }

        /// <summary>
        /// Internal route to the protected G0Q2, so code outside the class and its subclasses
        /// reaches the overridable factory.
        /// </summary>
        internal ExXi Uxts(INode node, bool isGroupNode) {
            return G0Q2(node, isGroupNode);
        }

        [Fxfb]
        protected virtual ExXi q0QH([Fxfb]INode node, [CanBeNull]INode oldParent, [CanBeNull]INode newParent) {
            return hierarchy.z3M5(node, oldParent, newParent);
        }

        /// <summary>
        /// Internal route to the protected q0QH with the same purpose.
        /// </summary>
        internal ExXi dxtn(INode node, INode oldParent, INode newParent) {
            return q0QH(node, oldParent, newParent);
        }

        [Fxfb]
        protected virtual ExXi R0QJ([Fxfb]INode node, [Fxfb]Fxkm oldStyle) {
            return new SetNodeStyleUndoUnit(this, node, oldStyle);
        }

        [Fxfb]
        protected virtual ExXi E0Q1([Fxfb]sxyv label, [Fxfb]WxZ6 oldStyle) {
            return new SetLabelStyleUndoUnit(this, label, oldStyle);
        }

        [Fxfb]
        protected virtual ExXi j0Qk([Fxfb]txO9 edge, [Fxfb]ExDs oldStyle) {
            return new SetEdgeStyleUndoUnit(this, edge, oldStyle);
        }

        [Fxfb]
        protected virtual ExXi m0QA([Fxfb]YxZ2 port, [Fxfb]uxZs oldStyle) {
            return new SetPortStyleUndoUnit(this, port, oldStyle);
        }

        /// <summary>
        /// Tag units hold no graph reference; they undo and redo through the owner's Tag property.
        /// </summary>
        [Fxfb]
        protected virtual ExXi r0QT([Fxfb]INode node, [CanBeNull]object oldTag) {
            return new TagChangeUndoUnit(node, oldTag);
        }

        [Fxfb]
        protected virtual ExXi e0Qp([Fxfb]WxLX bend, [CanBeNull]object oldTag) {
            return new TagChangeUndoUnit(bend, oldTag);
        }

        [Fxfb]
        protected virtual ExXi Y0QX([Fxfb]sxyv label, [CanBeNull]object oldTag) {
            return new TagChangeUndoUnit(label, oldTag);
        }

        [Fxfb]
        protected virtual ExXi A0QD([Fxfb]txO9 edge, [CanBeNull]object oldTag) {
            return new TagChangeUndoUnit(edge, oldTag);
        }

        [Fxfb]
        protected virtual ExXi X0Qm([Fxfb]YxZ2 port, [CanBeNull]object oldTag) {
            return new TagChangeUndoUnit(port, oldTag);
        }

        [Fxfb]
        protected virtual ExXi g0Qs([Fxfb]Mxyi tagOwner, [CanBeNull]object oldTag) {
            return new TagChangeUndoUnit(tagOwner, oldTag);
        }

        [Fxfb]
        protected virtual ExXi z0Qn([Fxfb]YxZ2 port, [Fxfb]fxZm oldParameter) {
            return new SetPortLocationParameterUndoUnit(this, port, oldParameter);
        }

        [Fxfb]
        protected virtual ExXi j0QF([Fxfb]sxyv label, [Fxfb]string oldText) {
            return new SetLabelTextUndoUnit(this, label, oldText);
        }

        [Fxfb]
        protected virtual ExXi R0Qh([Fxfb]sxyv label, SizeD oldPreferredSize) {
            return new SetLabelPreferredSizeUndoUnit(this, label, oldPreferredSize);
        }

        [Fxfb]
        protected virtual ExXi d0QY([Fxfb]sxyv label, [Fxfb]Tx8L oldParam) {
            return new SetLabelLayoutParameterUndoUnit(this, label, oldParam);
        }

        #region Nested Types

        /// <summary>
        /// View of the children of node, where null is the root, that asks on every call whether
        /// the hierarchy exists and answers from it or from the flat node list.
        /// </summary>
        private sealed class ChildNodeList : IListEnumerable<INode>, IEnumerable<INode>, IEnumerable {
            private readonly INode node;

            private readonly nxtG graph;

            internal ChildNodeList(
                INode node,
                nxtG graph) {
                this.node = node;
                this.graph = graph;
            }

            /// <summary>
            /// Throws when node has left the graph. Without a hierarchy a non-root node returns
            /// f30r&lt;INode&gt;.t30o, matching Count 0, and the root enumerates all nodes through
            /// GuardedEnumerator.
            /// </summary>
            public IEnumerator<INode> GetEnumerator() {
                if (node != null && !graph.Kxul.Ex40(node)) {
                    throw new NotSupportedException("The node is not part of the graph anymore.");
                }
                if (graph.hierarchy != null) {
                    return graph.hierarchy.d(node);
                }
                if (node != null) {
                    return f30r<INode>.t30o;
                }
                return new GuardedEnumerator(graph.nodes.GetEnumerator(), graph);
            }

            IEnumerator IEnumerable.GetEnumerator() {
                return GetEnumerator();
            }

            /// <summary>
            /// Without a hierarchy the root counts all nodes and any other node counts 0.
            /// </summary>
            public int Count {
                get {
                    if (graph.hierarchy != null) {
                        return graph.hierarchy.N3Md(node);
                    }
                    if (node == null) {
                        return graph.nodes.Count;
                    }
                    return 0;
                }
            }

            /// <summary>
            /// Without a hierarchy a non-root node throws IndexOutOfRangeException for every index,
            /// in line with its Count of 0.
            /// </summary>
            public INode this[int index] {
                get {
                    if (graph.hierarchy != null) {
                        return graph.hierarchy.W3ML(node, index);
                    }
                    if (node != null) {
                        throw new IndexOutOfRangeException();
                    }
                    return graph.nodes[index];
                }
            }

            /// <summary>
            /// Wraps the flat node enumerator and throws InvalidOperationException from MoveNext or
            /// Reset once a hierarchy exists, because root enumeration then comes from the
            /// hierarchy instead.
            /// </summary>
            private class GuardedEnumerator : IEnumerator<INode>, IEnumerator, IDisposable {
                private readonly IEnumerator<INode> inner;
                private readonly nxtG graph;

                public GuardedEnumerator(
                    IEnumerator<INode> inner,
                    nxtG graph) {
                    this.inner = inner;
                    this.graph = graph;
                }

                public void Dispose() {
                    inner.Dispose();
                }

                public bool MoveNext() {
                    if (graph.hierarchy != null) {
                        throw new InvalidOperationException();
                    }
                    return inner.MoveNext();
                }

                public void Reset() {
                    if (graph.hierarchy != null) {
                        throw new InvalidOperationException();
                    }
                    inner.Reset();
                }

                public INode Current {
                    get {
                        return inner.Current;
                    }
                }

                object IEnumerator.Current {
                    get {
                        return inner.Current;
                    }
                }
            }
        }

        /// <summary>
        /// Calls M0rw once after each undo and each redo, in addition to the calls made by the core
        /// methods the units use.
        /// </summary>
        private sealed class GraphUndoEngine : B3e4 {
            private readonly nxtG graph;

            public GraphUndoEngine(
                [Fxfb]
                nxtG graph) {
                this.graph = graph;
            }

            public override void Undo() {
                base.Undo();
                graph.M0rw();
            }

            public override void Redo() {
                base.Redo();
                graph.M0rw();
            }
        }
        
        
        /// <summary>
        /// Undo reads the style and hierarchy state at undo time, so redo restores the node as it
        /// was just before undo. Redo passes no insertBefore, so the node returns where Cx5Y puts a
        /// node given null.
        /// </summary>
        private class CreateNodeUndoUnit : HxTD {
            private readonly nxtG graph;
            private readonly INode node;

            private Fxkm style;

            private INode parent;

            private bool isGroupNode;

            /// <summary>
            /// Taken from lx4U.fx4I during Undo when the node is an ox5h.lx4U; otherwise it stays
            /// at its default value.
            /// </summary>
            private ox5h.i3G3 hierarchyState;

            public CreateNodeUndoUnit(
                [Fxfb]
                nxtG graph,
                [Fxfb]
                INode node,
                [CanBeNull]
                INode parent,
                bool isGroupNode)
                : base(nxTn.d("CreateNode.UndoName"), nxTn.d("CreateNode.RedoName")) {
                this.graph = graph;
                this.node = node;
                this.parent = parent;
                this.isGroupNode = isGroupNode;
            }

            public override void Undo() {
                style = node.Style;
                ox5h.lx4U lx4U = node as ox5h.lx4U;
                if (lx4U != null) {
                    hierarchyState = lx4U.fx4I;
                }
                graph.RemoveNodeCore(node);
            }

            public override void Redo() {
                graph.RestoreNode(node, style, parent, isGroupNode, null, hierarchyState);
            }
        }


        /// <summary>
        /// The old ports are fixed at construction and the new ports are read at undo time; both
        /// directions use SetEdgePortsCore, so no cleanup and no membership checks happen.
        /// </summary>
        private class SetEdgePortsUndoUnit : HxTD {
            private readonly nxtG graph;
            private readonly txO9 edge;
            private readonly YxZ2 oldSource;
            private readonly YxZ2 oldTarget;

            private YxZ2 newSource;

            private YxZ2 newTarget;

            public SetEdgePortsUndoUnit(
                [Fxfb]
                nxtG graph,
                [Fxfb]
                txO9 edge,
                [Fxfb]
                YxZ2 oldSource,
                [Fxfb]
                YxZ2 oldTarget)
                : base(nxTn.d("SetEdgePorts.UndoName"), nxTn.d("SetEdgePorts.RedoName")) {
                this.graph = graph;
                this.edge = edge;
                this.oldSource = oldSource;
                this.oldTarget = oldTarget;
            }

            public override void Undo() {
                newSource = edge.SourcePort;
                newTarget = edge.TargetPort;
                graph.SetEdgePortsCore(edge, oldSource, oldTarget);
            }

            public override void Redo() {
                graph.SetEdgePortsCore(edge, newSource, newTarget);
            }
        }


        /// <summary>
        /// Style and both ports are read at undo time, just before DeleteEdgeCore, and redo puts
        /// the edge back with null neighbour positions.
        /// </summary>
        private class CreateEdgeUndoUnit : HxTD {
            private readonly nxtG graph;
            private readonly txO9 edge;

            private ExDs style;

            private YxZ2 sourcePort;

            private YxZ2 targetPort;

            public CreateEdgeUndoUnit(
                [Fxfb]
                nxtG graph,
                [Fxfb]
                txO9 edge)
                : base(nxTn.d("CreateEdge.UndoName"), nxTn.d("CreateEdge.RedoName")) {
                this.graph = graph;
                this.edge = edge;
            }

            public override void Undo() {
                style = edge.Style;
                sourcePort = edge.SourcePort;
                targetPort = edge.TargetPort;
                graph.DeleteEdgeCore(edge);
            }

            public override void Redo() {
                graph.RestoreEdge(edge, null, sourcePort, null, targetPort, null, style);
            }
        }


        /// <summary>
        /// Replays through the public o0oj, which repeats the checks and, while undo support is
        /// present, passes another SetNodeStyleUndoUnit to W04E during undo and redo.
        /// </summary>
        private class SetNodeStyleUndoUnit : HxTD {
            private readonly nxtG graph;
            private readonly INode node;
            private readonly Fxkm oldStyle;

            private Fxkm newStyle;

            public SetNodeStyleUndoUnit(
                [Fxfb]
                nxtG graph,
                [Fxfb]
                INode node,
                [Fxfb]
                Fxkm oldStyle)
                : base(nxTn.d("SetNodeStyle.UndoName"), nxTn.d("SetNodeStyle.RedoName")) {
                this.graph = graph;
                this.node = node;
                this.oldStyle = oldStyle;
            }

            public override void Undo() {
                newStyle = node.Style;
                graph.o0oj(node, oldStyle);
            }

            public override void Redo() {
                graph.o0oj(node, newStyle);
            }
        }


        /// <summary>
        /// Replays through the public o0oj for labels, which also runs AdjustPreferredSize and
        /// passes a new unit to W04E when undo support is present.
        /// </summary>
        private class SetLabelStyleUndoUnit : HxTD {
            private readonly nxtG graph;
            private readonly sxyv label;
            private readonly WxZ6 oldStyle;

            private WxZ6 newStyle;

            public SetLabelStyleUndoUnit(
                [Fxfb]
                nxtG graph,
                [Fxfb]
                sxyv label,
                [Fxfb]
                WxZ6 oldStyle)
                : base(nxTn.d("SetLabelStyle.UndoName"), nxTn.d("SetLabelStyle.RedoName")) {
                this.graph = graph;
                this.label = label;
                this.oldStyle = oldStyle;
            }

            public override void Undo() {
                newStyle = label.Style;
                graph.o0oj(label, oldStyle);
            }

            public override void Redo() {
                graph.o0oj(label, newStyle);
            }
        }


        /// <summary>
        /// Replays through the public o0oj for edges, with the same checks and new-unit behaviour
        /// as the node unit.
        /// </summary>
        private class SetEdgeStyleUndoUnit : HxTD {
            private readonly nxtG graph;
            private readonly txO9 edge;
            private readonly ExDs oldStyle;

            private ExDs newStyle;

            public SetEdgeStyleUndoUnit(
                [Fxfb]
                nxtG graph,
                [Fxfb]
                txO9 edge,
                [Fxfb]
                ExDs oldStyle)
                : base(nxTn.d("SetEdgeStyle.UndoName"), nxTn.d("SetEdgeStyle.RedoName")) {
                this.graph = graph;
                this.edge = edge;
                this.oldStyle = oldStyle;
            }

            public override void Undo() {
                newStyle = edge.Style;
                graph.o0oj(edge, oldStyle);
            }

            public override void Redo() {
                graph.o0oj(edge, newStyle);
            }
        }


        /// <summary>
        /// Uses SetPortStyleCore directly, so undo and redo raise the port-style event but record
        /// no new unit.
        /// </summary>
        private class SetPortStyleUndoUnit : HxTD {
            private readonly nxtG graph;
            private readonly YxZ2 port;
            private readonly uxZs oldStyle;

            private uxZs newStyle;

            public SetPortStyleUndoUnit(
                [Fxfb]
                nxtG graph,
                [Fxfb]
                YxZ2 port,
                [Fxfb]
                uxZs oldStyle)
                : base(nxTn.d("SetPortStyle.UndoName"), nxTn.d("SetPortStyle.RedoName")) {
                this.graph = graph;
                this.port = port;
                this.oldStyle = oldStyle;
            }

            public override void Undo() {
                newStyle = port.Style;
                graph.SetPortStyleCore(port, oldStyle);
            }

            public override void Redo() {
                graph.SetPortStyleCore(port, newStyle);
            }
        }


        /// <summary>
        /// nextBend is read at construction, right after the bend was inserted, so it is the bend
        /// that followed it; redo reinserts before it at the original index, using the location
        /// read through cxou.Ux5E at undo time.
        /// </summary>
        private class AddBendUndoUnit : HxTD {
            private readonly nxtG graph;
            private readonly WxLX bend;
            private readonly WxLX nextBend;

            private txO9 edge;

            private PointD location;

            private readonly int index;

            public AddBendUndoUnit(
                [Fxfb]
                nxtG graph,
                [Fxfb]
                WxLX bend,
                int index)
                : base(nxTn.d("AddBend.UndoName"), nxTn.d("AddBend.RedoName")) {
                this.graph = graph;
                this.bend = bend;
                ox5h.r3lU r3lU = bend as ox5h.r3lU;
                if (r3lU != null) {
                    nextBend = r3lU.s5() as WxLX;
                }
                this.index = index;
            }

            public override void Undo() {
                edge = bend.Owner;
                location = cxou.Ux5E(bend.Location);
                graph.RemoveBendCore(bend);
            }

            public override void Redo() {
                graph.RestoreBend(bend, edge, index, nextBend, location);
            }
        }


        /// <summary>
        /// The index is counted by scanning the owner's bends: for bends [b0,b1,b2] and bend b2 it
        /// is 2. Successor, owner and location are read at construction, before RemoveBend unlinks
        /// the bend.
        /// </summary>
        private class RemoveBendUndoUnit : HxTD {
            private readonly nxtG graph;
            private readonly WxLX bend;
            private readonly WxLX nextBend;
            private readonly txO9 edge;

            private PointD location;

            private readonly int index;

            public RemoveBendUndoUnit(
                [Fxfb]
                nxtG graph,
                [Fxfb]
                WxLX bend)
                : base(nxTn.d("RemoveBend.UndoName"), nxTn.d("RemoveBend.RedoName")) {
                this.graph = graph;
                this.bend = bend;
                ox5h.r3lU r3lU = bend as ox5h.r3lU;
                if (r3lU != null) {
                    nextBend = r3lU.s5() as WxLX;
                }
                edge = bend.Owner;
                index = 0;
                foreach (WxLX wxLX in edge.Bends) {
                    if (wxLX == bend) {
                        break;
                    }
                    index++;
                }
                location = cxou.Ux5E(bend.Location);
            }

            public override void Undo() {
                graph.RestoreBend(bend, edge, index, nextBend, location);
            }

            public override void Redo() {
                location = cxou.Ux5E(bend.Location);
                graph.RemoveBendCore(bend);
            }
        }


        /// <summary>
        /// One field swaps both ways: undo and redo each exchange the stored parameter with the
        /// port's current one, so the same code serves both. u05z accepts another unit for the same
        /// port, and H04W takes over that unit's stored parameter.
        /// </summary>
        private sealed class SetPortLocationParameterUndoUnit : HxTD {
            private readonly nxtG graph;
            private readonly YxZ2 port;

            private fxZm parameter;

            internal SetPortLocationParameterUndoUnit(
                [Fxfb]
                nxtG graph,
                [Fxfb]
                YxZ2 port,
                [Fxfb]
                fxZm parameter)
                : base(nxTn.d("SetPortLocationParameter.UndoName"), nxTn.d("SetPortLocationParameter.RedoName")) {
                this.graph = graph;
                this.port = port;
                this.parameter = parameter;
            }

            public override void Undo() {
                fxZm previous = parameter;
                parameter = port.m0yL;
                graph.SetPortLocationParameterCore(port, previous);
            }

            public override void Redo() {
                fxZm previous = parameter;
                parameter = port.m0yL;
                graph.SetPortLocationParameterCore(port, previous);
            }

            public override bool u05z(
                [Fxfb]
                ExXi unit) {
                SetPortLocationParameterUndoUnit other = unit as SetPortLocationParameterUndoUnit;
                if (other != null) {
                    if (other.port == port) {
                        return true;
                    }
                }
                return false;
            }

            public override bool H04W(ExXi unit) {
                SetPortLocationParameterUndoUnit other = unit as SetPortLocationParameterUndoUnit;
                if (other != null) {
                    if (other.port == port) {
                        parameter = other.parameter;
                        return true;
                    }
                }
                return false;
            }
        }


        /// <summary>
        /// Style, owner and location parameter are read at undo time, just before RemovePortCore,
        /// and redo re-attaches with no insert-before port.
        /// </summary>
        private class AddPortUndoUnit : HxTD {
            private readonly nxtG graph;
            private readonly YxZ2 port;

            private uxZs style;

            private Lx9w owner;

            private fxZm locationParameter;

            public AddPortUndoUnit(
                [Fxfb]
                nxtG graph,
                [Fxfb]
                YxZ2 port)
                : base(nxTn.d("AddPort.UndoName"), nxTn.d("AddPort.RedoName")) {
                this.graph = graph;
                this.port = port;
            }

            public override void Undo() {
                style = port.Style;
                owner = port.Owner;
                locationParameter = port.m0yL;
                graph.RemovePortCore(port);
            }

            public override void Redo() {
                graph.RestorePort(port, owner, locationParameter, style, null);
            }
        }


        /// <summary>
        /// Owner, parameter and successor are read at construction, before RemovePort unlinks the
        /// port, and owner and parameter are read again on every redo; undo uses the port's style
        /// at undo time.
        /// </summary>
        private class RemovePortUndoUnit : HxTD {
            private readonly nxtG graph;

            private Lx9w owner;
            private readonly YxZ2 port;
            private readonly YxZ2 nextPort;

            private fxZm locationParameter;

            public RemovePortUndoUnit(
                [Fxfb]
                nxtG graph,
                [Fxfb]
                YxZ2 port)
                : base(nxTn.d("RemovePort.UndoName"), nxTn.d("RemovePort.RedoName")) {
                this.graph = graph;
                this.port = port;
                ox5h.J3Zb j3Zb = port as ox5h.J3Zb;
                if (j3Zb != null) {
                    nextPort = j3Zb.s5() as ox5h.J3Zb;
                }
                owner = port.Owner;
                locationParameter = port.m0yL;
            }

            public override void Undo() {
                graph.RestorePort(port, owner, locationParameter, port.Style, nextPort);
            }

            public override void Redo() {
                owner = port.Owner;
                locationParameter = port.m0yL;
                graph.RemovePortCore(port);
            }
        }


        /// <summary>
        /// Owner, style and parameter are read at undo time; redo dispatches on that owner's kind,
        /// and an owner of any other kind makes redo do nothing.
        /// </summary>
        private class AddLabelUndoUnit : HxTD {
            private readonly nxtG graph;
            [Fxfb]
            private readonly sxyv label;

            [CanBeNull]
            private zxZu owner;

            [Fxfb]
            private WxZ6 style;

            [Fxfb]
            private Tx8L layoutParameter;

            public AddLabelUndoUnit(
                [Fxfb]
                nxtG graph,
                [Fxfb]
                sxyv label)
                : base(nxTn.d("AddLabel.UndoName"), nxTn.d("AddLabel.RedoName")) {
                this.graph = graph;
                this.label = label;
            }

            public override void Undo() {
                owner = label.Owner;
                style = label.Style;
                layoutParameter = label.LayoutParameter;
                graph.RemoveLabelCore(label);
            }

            public override void Redo() {
                if (owner is INode) {
                    graph.RestoreNodeLabel(label, owner as INode, style, layoutParameter, null);
                    return;
                }
                if (owner is txO9) {
                    graph.RestoreEdgeLabel(label, owner as txO9, style, layoutParameter, null);
                    return;
                }
                if (owner is YxZ2) {
                    graph.RestorePortLabel(label, owner as YxZ2, style, layoutParameter, null);
                }
            }
        }


        /// <summary>
        /// oldText is fixed at construction and newText is read at undo time. u05z takes another
        /// unit's newText for the same label and H04W takes its oldText; for other units both
        /// return base.u05z.
        /// </summary>
        private class SetLabelTextUndoUnit : HxTD {
            private readonly nxtG graph;
            private readonly sxyv label;
            private string oldText;

            private string newText;

            public SetLabelTextUndoUnit(
                [Fxfb]
                nxtG graph,
                [Fxfb]
                sxyv label,
                [Fxfb]
                string oldText)
                : base(nxTn.d("SetLabelText.UndoName"), nxTn.d("SetLabelText.RedoName")) {
                this.graph = graph;
                this.label = label;
                this.oldText = oldText;
            }

            public override void Undo() {
                newText = label.Text;
                graph.SetLabelTextCore(label, oldText);
            }

            public override void Redo() {
                graph.SetLabelTextCore(label, newText);
            }

            public override bool u05z(ExXi unit) {
                SetLabelTextUndoUnit other = unit as SetLabelTextUndoUnit;
                if (other != null) {
                    if (other.label == label) {
                        newText = other.newText;
                        return true;
                    }
                }
                return base.u05z(unit);
            }

            public override bool H04W(ExXi unit) {
                SetLabelTextUndoUnit other = unit as SetLabelTextUndoUnit;
                if (other != null) {
                    if (other.label == label) {
                        oldText = other.oldText;
                        return true;
                    }
                }
                return base.u05z(unit);
            }
        }


        /// <summary>
        /// Successor, style, parameter and owner are read at construction, before the label is
        /// unlinked. Undo restores node and edge labels before nextLabel and port labels with null
        /// insertBefore.
        /// </summary>
        private class RemoveLabelUndoUnit : HxTD {
            private readonly nxtG graph;
            private readonly sxyv label;
            private readonly sxyv nextLabel;

            private readonly zxZu owner;

            private readonly WxZ6 style;
            private readonly Tx8L layoutParameter;

            public RemoveLabelUndoUnit(
                [Fxfb]
                nxtG graph,
                [Fxfb]
                sxyv label)
                : base(nxTn.d("RemoveLabel.UndoName"), nxTn.d("RemoveLabel.RedoName")) {
                this.graph = graph;
                this.label = label;
                ox5h.p3lf p3lf = label as ox5h.p3lf;
                if (p3lf != null) {
                    nextLabel = p3lf.s5() as ox5h.p3lf;
                }
                style = label.Style;
                layoutParameter = label.LayoutParameter;
                owner = label.Owner;
            }

            public override void Undo() {
                if (owner is INode) {
                    graph.RestoreNodeLabel(label, owner as INode, style, layoutParameter, nextLabel);
                    return;
                }
                if (owner is txO9) {
                    graph.RestoreEdgeLabel(label, owner as txO9, style, layoutParameter, nextLabel);
                    return;
                }
                if (owner is YxZ2) {
                    graph.RestorePortLabel(label, owner as YxZ2, style, layoutParameter, null);
                }
            }

            public override void Redo() {
                graph.RemoveLabelCore(label);
            }
        }


        /// <summary>
        /// Undo exchanges the stored size with the label's current size and applies the stored one;
        /// Redo calls Undo, which swaps back. Stored 40×12 with current 42×12: undo sets 40×12 and
        /// keeps 42×12, then redo sets 42×12.
        /// </summary>
        private class SetLabelPreferredSizeUndoUnit : HxTD {
            private readonly nxtG graph;
            private readonly sxyv label;

            private SizeD size;

            public SetLabelPreferredSizeUndoUnit(
                [Fxfb]
                nxtG graph,
                [Fxfb]
                sxyv label,
                SizeD size)
                : base(nxTn.d("SetPreferredLabelSize.UndoName"), nxTn.d("SetPreferredLabelSize.RedoName")) {
                this.graph = graph;
                this.label = label;
                this.size = size;
            }

            public override void Undo() {
                SizeD preferredSize = size;
                size = label.PreferredSize;
                graph.SetLabelPreferredSizeCore(label, preferredSize);
            }

            public override void Redo() {
                Undo();
            }

            public override bool u05z(ExXi unit) {
                SetLabelPreferredSizeUndoUnit other = unit as SetLabelPreferredSizeUndoUnit;
                if (other != null) {
                    if (other.label == label) {
                        return true;
                    }
                }
                return base.u05z(unit);
            }

            public override bool H04W(ExXi unit) {
                SetLabelPreferredSizeUndoUnit other = unit as SetLabelPreferredSizeUndoUnit;
                if (other != null) {
                    if (other.label == label) {
                        size = other.size;
                        return true;
                    }
                }
                return base.u05z(unit);
            }
        }


        /// <summary>
        /// oldParameter is fixed at construction and newParameter is read at undo time; merging for
        /// the same label takes the other unit's newParameter in u05z and its oldParameter in H04W.
        /// </summary>
        private class SetLabelLayoutParameterUndoUnit : HxTD {
            private readonly nxtG graph;
            private readonly sxyv label;

            private Tx8L oldParameter;

            private Tx8L newParameter;

            public SetLabelLayoutParameterUndoUnit(
                [Fxfb]
                nxtG graph,
                [Fxfb]
                sxyv label,
                [Fxfb]
                Tx8L oldParameter)
                : base(nxTn.d("SetLabelLayoutParameter.UndoName"), nxTn.d("SetLabelLayoutParameter.RedoName")) {
                this.graph = graph;
                this.label = label;
                this.oldParameter = oldParameter;
            }

            public override void Undo() {
                newParameter = label.LayoutParameter;
                graph.SetLabelLayoutParameterCore(label, oldParameter);
            }

            public override void Redo() {
                graph.SetLabelLayoutParameterCore(label, newParameter);
            }

            public override bool u05z(ExXi unit) {
                SetLabelLayoutParameterUndoUnit other = unit as SetLabelLayoutParameterUndoUnit;
                if (other != null) {
                    if (other.label == label) {
                        newParameter = other.newParameter;
                        return true;
                    }
                }
                return base.u05z(unit);
            }

            public override bool H04W(ExXi unit) {
                SetLabelLayoutParameterUndoUnit other = unit as SetLabelLayoutParameterUndoUnit;
                if (other != null) {
                    if (other.label == label) {
                        oldParameter = other.oldParameter;
                        return true;
                    }
                }
                return base.u05z(unit);
            }
        }


        /// <summary>
        /// Built before RemoveNode's cascade, so successor, hierarchy state, style, parent and
        /// group flag describe the node in place; X0jD would throw after removal. Redo reads the
        /// style again before RemoveNodeCore.
        /// </summary>
        private class RemoveNodeUndoUnit : HxTD {
            private readonly nxtG graph;
            private readonly INode node;
            private readonly INode nextNode;

            private Fxkm style;
            private readonly INode parent;
            private readonly bool isGroupNode;

            private ox5h.i3G3 hierarchyState;

            public RemoveNodeUndoUnit(
                [Fxfb]
                nxtG graph,
                [Fxfb]
                INode node)
                : base(nxTn.d("RemoveNode.UndoName"), nxTn.d("RemoveNode.RedoName")) {
                this.graph = graph;
                this.node = node;
                ox5h.lx4U lx4U = node as ox5h.lx4U;
                if (lx4U != null) {
                    nextNode = lx4U.s5() as ox5h.lx4U;
                    hierarchyState = lx4U.fx4I;
                }
                style = node.Style;
                parent = graph.X0jD(node);
                isGroupNode = graph.z0jh(node);
            }

            public override void Undo() {
                graph.RestoreNode(node, style, parent, isGroupNode, nextNode, hierarchyState);
            }

            public override void Redo() {
                style = node.Style;
                graph.RemoveNodeCore(node);
            }
        }


        /// <summary>
        /// Keeps the edge's list successor and the per-port successors Q3Zq and O3ZQ from
        /// ox5h.h3Z4, so RestoreEdge can reinsert at the same places; redo reads them again because
        /// the lists may have changed since.
        /// </summary>
        private class RemoveEdgeUndoUnit : HxTD {
            private readonly nxtG graph;
            private readonly txO9 edge;
            private readonly txO9 nextEdge;

            private ExDs style;

            private YxZ2 sourcePort;

            private txO9 sourceNextEdge;

            private YxZ2 targetPort;

            private txO9 targetNextEdge;

            public RemoveEdgeUndoUnit(
                [Fxfb]
                nxtG graph,
                [Fxfb]
                txO9 edge)
                : base(nxTn.d("RemoveEdge.UndoName"), nxTn.d("RemoveEdge.RedoName")) {
                this.graph = graph;
                this.edge = edge;
                sourcePort = edge.SourcePort;
                targetPort = edge.TargetPort;
                style = edge.Style;
                ox5h.h3Z4 h3Z = edge as ox5h.h3Z4;
                if (h3Z != null) {
                    nextEdge = h3Z.s5() as ox5h.h3Z4;
                }
                StoreAdjacency();
            }

            public override void Undo() {
                graph.RestoreEdge(edge, nextEdge, sourcePort, sourceNextEdge, targetPort, targetNextEdge, style);
            }

            public override void Redo() {
                sourcePort = edge.SourcePort;
                targetPort = edge.TargetPort;
                StoreAdjacency();
                style = edge.Style;
                graph.DeleteEdgeCore(edge);
            }

            private void StoreAdjacency() {
                ox5h.h3Z4 h3Z = edge as ox5h.h3Z4;
                if (h3Z != null) {
                    sourceNextEdge = h3Z.Q3Zq;
                    targetNextEdge = h3Z.O3ZQ;
                }
            }
        }


        /// <summary>
        /// Works through owner.Tag, so any Mxyi can be restored; for the graph itself that goes
        /// through the Tag setter, which raises the event and, with undo support present, passes a
        /// further unit to W04E.
        /// </summary>
        private sealed class TagChangeUndoUnit : HxTD {
            private readonly Mxyi owner;
            private readonly object oldTag;

            private object newTag;

            public TagChangeUndoUnit(Mxyi owner, object oldTag) : base(nxTn.d("TagChange.UndoName"), nxTn.d("TagChange.RedoName")) {
                this.owner = owner;
                this.oldTag = oldTag;
            }

            public override void Undo() {
                newTag = owner.Tag;
                owner.Tag = oldTag;
            }

            public override void Redo() {
                owner.Tag = newTag;
            }
        }


        /// <summary>
        /// Never consults a next link, because t05m ignores it; every request is answered from
        /// j0Cc, which returns null for types it does not list.
        /// </summary>
        private class GraphLookupLink : SxTo, px8l {
            private readonly nxtG graph;

            internal GraphLookupLink(
                [Fxfb]
                nxtG graph) {
                this.graph = graph;
            }

            public void t05m(
                px8l next) {
            }

            public object Lookup(
                [Fxfb]
                object context,
                [Fxfb]
                Type type) {
                return graph.j0Cc(type);
            }
        }
        
        
        /// <summary>
        /// Asks the next link first. For a cxTC request it keeps the next link's answer as the
        /// wrapped decorator and returns itself, so decorations of ox6I go into the graph's own
        /// lookupChain and all other types go to the wrapped decorator.
        /// </summary>
        private sealed class DecoratorLookupLink : SxTo, px8l, cxTC {
            private readonly nxtG graph;
            private px8l next;
            private cxTC decorator;

            internal DecoratorLookupLink(
                [Fxfb]
                nxtG graph) {
                this.graph = graph;
            }

            public void t05m(
                px8l next) {
                this.next = next;
            }

            public object Lookup(
                [Fxfb]
                object context,
                [Fxfb]
                Type type) {
                object obj = next.Lookup(context, type);
                if (type == typeof (cxTC)) {
                    decorator = obj as cxTC;
                    return this;
                }
                return obj;
            }

            /// <summary>
            /// ox6I is accepted without asking anyone; other types depend on the wrapped decorator,
            /// and false is returned when none has been found yet.
            /// </summary>
            public bool Y0yC(
                [Fxfb]
                Type type) {
                if (type != typeof (ox6I)) {
                    if (decorator != null) {
                        return decorator.Y0yC(type);
                    }
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Throws for a type other than ox6I when no wrapped decorator is known, whereas C0yO
            /// below ignores that case.
            /// </summary>
            public void a0yq(
                [Fxfb]
                Type type,
                [Fxfb]
                SxTo lookup) {
                if (type == typeof (ox6I)) {
                    graph.a0yq(lookup);
                    return;
                }
                if (decorator != null) {
                    decorator.a0yq(type, lookup);
                    return;
                }
                throw new ArgumentException("Cannot decorate type " + type);
            }

            public void C0yO(
                [Fxfb]
                Type type,
                [Fxfb]
                SxTo lookup) {
                if (type == typeof (ox6I)) {
                    graph.C0yO(lookup);
                    return;
                }
                if (decorator != null) {
                    decorator.C0yO(type, lookup);
                }
            }
        }
        #endregion
    }
}
