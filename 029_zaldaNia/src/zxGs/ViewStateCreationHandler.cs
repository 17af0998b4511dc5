/*
 * Wraps another z3F7 and restores folded view state while it delegates node, edge and port
 * creation to that handler. The extra work is done only when the context holds a W3xJ folding
 * state under c3pq.E3pp and the stored properties contain a NodeViewState, a non-empty
 * EdgeViewState list or a PortViewState; otherwise the call goes straight to the inner handler.
 * For the length of one inner call it installs its own predicate (v3gy), a tracking M3MF (k3gK) or
 * a replacing M3PD (v3gb) on the folding state. These record through flags whether the folding
 * state called back into them during creation, and the caller then applies the state or runs J0Cz
 * or x0Cu itself when no callback happened. A finally block always puts back the previous hooks,
 * even when creation throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using zaldaNia.Graph;
using zaldaNia.Graph.PortLocationModels;
using zaldaNia.GraphML;

namespace zxGs
{
    /// <summary>
    /// Creation handler that is able to deal with view states when reading the document.
    /// </summary>
    internal class ViewStateCreationHandler : z3F7
    {
        /// <summary>
        /// Does the actual element creation; every public method calls it exactly once, whichever
        /// branch runs.
        /// </summary>
        private readonly z3F7 innerHandler;

        /// <summary>
        /// Creates a new instance that delegates to the provided handler.
        /// </summary>
        /// <param name="ioHandler">The handler to delegate to.</param>
        public ViewStateCreationHandler([Fxfb] z3F7 ioHandler)
        {
            this.innerHandler = ioHandler;
        }

        /// <summary>
        /// Creates a new node.
        /// </summary>
        public INode ASoV(YxaD context)
        {
            // if there's a serialized NodeViewState we'll use this for initialization.
            M3Xo properties = PxaH.TxaJ<M3Xo>(context);
            if (properties != null)
            {
                INode viewState = properties["NodeViewState"] as INode;
                W3xJ state = GetFoldingState(context);
                if (state != null)
                {
                    // The node counts as expanded unless "Expanded" holds a boxed false, so a
                    // missing value means expanded.
                    bool expanded = !object.Equals(false, properties["Expanded"]);
                    Predicate<INode> previousPredicate = state.v3gy;
                    if (viewState == null)
                    {
                        // Without a stored view state, only the expansion predicate is replaced;
                        // every node asked about during this one inner call gets the same answer.
                        state.v3gy = (_) => expanded;
                        try
                        {
                            return innerHandler.ASoV(context);
                        }
                        finally
                        {
                            state.v3gy = previousPredicate;
                        }
                    }

                    // The tracker wraps the current k3gK handler, so callbacks made during
                    // creation reach it first and are still forwarded where it passes them on.
                    M3MF removalData = state.k3gK;
                    NodeStateTracker tracker = new NodeStateTracker(removalData, viewState);
                    state.k3gK = tracker;
                    state.v3gy = (_) => expanded;
                    try
                    {
                        INode newNode = innerHandler.ASoV(context);

                        // If the folding state never called s0qj on the tracker, the stored
                        // layout, style and other state are applied here, and then U0qW is called
                        // with the expansion flag.
                        if (!tracker.stateApplied)
                        {
                            NodeStateTracker.ApplyState(state, viewState, state.Q3g8, newNode);
                            state.U0qW(newNode, expanded);
                        }

                        // When W0qK never reached the tracker, J0Cz is called on the new node
                        // here.
                        if (!tracker.forwarded)
                        {
                            state.J0Cz(newNode);
                        }
                        return newNode;
                    }
                    finally
                    {
                        // Both hooks are restored in the reverse of their installation, so nested
                        // handlers see their own earlier values again.
                        state.k3gK = removalData;
                        state.v3gy = previousPredicate;
                    }
                }
            }
            return innerHandler.ASoV(context);
        }

        /// <summary>
        /// Retrieves the folding state from the parse context.
        /// </summary>
        private W3xJ GetFoldingState(YxaD context)
        {
            return context.C0y8<W3xJ>(c3pq.E3pp);
        }

        /// <summary>
        /// Creates a new edge.
        /// </summary>
        public txO9 lSog(YxaD context, INode source, YxZ2 sourcePort, INode target, YxZ2 targetPort)
        {
            // if there's a serialized EdgeViewState we'll use it.
            M3Xo properties = PxaH.TxaJ<M3Xo>(context);
            if (properties != null)
            {
                IList<KeyValuePair<GxYm, FoldingEdgeStateExtension>> endStateExtensions = properties["EdgeViewState"] as IList<KeyValuePair<GxYm, FoldingEdgeStateExtension>>;
                W3xJ state = GetFoldingState(context);
                // An empty list is treated like a missing one and goes straight to the inner
                // handler.
                if (endStateExtensions != null && state != null && endStateExtensions.Count > 0)
                {
                    M3PD originalPortSelection = state.v3gb;
                    EdgeStateReplacer replacer = new EdgeStateReplacer(originalPortSelection, endStateExtensions);
                    state.v3gb = replacer;
                    try
                    {
                        txO9 edge = innerHandler.lSog(context, source, sourcePort, target, targetPort);

                        // X0Ca removes the entries it matches during the inner call, so this loop
                        // only handles the entries left afterwards; the list is not changed while
                        // it is enumerated here.
                        foreach (KeyValuePair<GxYm, FoldingEdgeStateExtension> endState in endStateExtensions)
                        {
                            GxYm key = endState.Key;
                            // The stored key is copied with the new edge in place of its edge, and
                            // the four scope and expansion values keep their stored values.
                            GxYm cloned = new GxYm(edge, key.cxYh, key.qxYu(), key.PxYt, key.MxtW());
                            EdgeStateReplacer.ApplyEdgeState(state.c0Ct(cloned), endState.Value, cloned, state);
                        }

                        // If U0C8 was never called during creation, x0Cu is run on the new edge
                        // here.
                        if (!replacer.delegated)
                        {
                            state.x0Cu(edge);
                        }
                        return edge;
                    }
                    finally
                    {
                        state.v3gb = originalPortSelection;
                    }
                }
            }
            return innerHandler.lSog(context, source, sourcePort, target, targetPort);
        }

        /// <summary>
        /// Creates a new port.
        /// </summary>
        public YxZ2 r0of(YxaD context, Lx9w owner)
        {
            // if there's a serialized PortViewState we'll use this for initialization
            M3Xo properties = PxaH.TxaJ<M3Xo>(context);
            if (properties != null)
            {
                YxZ2 viewState = properties["PortViewState"] as YxZ2;
                W3xJ state = GetFoldingState(context);
                // A stored port state is used only together with a folding state; in every other
                // case the port is created plainly.
                if (viewState != null && state != null)
                {
                    M3MF removalData = state.k3gK;
                    // The owner must be an INode here, or the cast throws before any hook is
                    // changed.
                    INode node = (INode)owner;
                    // The ports the owner already has are copied into a J3Mk before creation, so
                    // the tracker can tell the newly created port apart from them.
                    state.k3gK = new PortStateTracker(removalData, node, new J3Mk<YxZ2>(owner.S0yk), viewState);
                    try
                    {
                        YxZ2 port = innerHandler.r0of(context, owner);
                        // The stored port state is applied here as well, even if the tracker has
                        // already applied it; ApplyPortState only adds labels to a port that has
                        // none, so labels are not added twice.
                        PortStateTracker.ApplyPortState(state.j0CF(node).k3Sv(port), node, viewState);
                        return port;
                    }
                    finally
                    {
                        state.k3gK = removalData;
                    }
                }
            }
            return innerHandler.r0of(context, owner);
        }

        /// <summary>
        /// A handler that tracks the creation of a node and applies its serialized state.
        /// </summary>
        private class NodeStateTracker : M3MF
        {
            private readonly M3MF next;

            private readonly INode trackedNode;

            /// <summary>
            /// Set when s0qj runs, so the creator knows the stored state has already been applied.
            /// </summary>
            internal bool stateApplied;

            /// <summary>
            /// Set when W0qK runs, so the creator does not call J0Cz a second time.
            /// </summary>
            internal bool forwarded;

            /// <summary>
            /// Creates a new instance using the given delegate and records the given node for later retrieval.
            /// </summary>
            public NodeStateTracker(M3MF d, INode enlarged)
            {
                this.next = d;
                this.trackedNode = enlarged;
            }

            /// <inheritdoc/>
            public void W0qK(N3SU pModifier, o3Ps pNodeOperationFactory, INode pEdge, INode pReplacement)
            {
                // W0qK only records that it ran and then forwards to the wrapped handler
                // unchanged.
                this.forwarded = true;
                this.next.W0qK(pModifier, pNodeOperationFactory, pEdge, pReplacement);
            }

            /// <inheritdoc/>
            public void s0qj(N3SU pModifier, o3Ps pNodeOperationFactory, INode pEdge, INode pReplacement)
            {
                // s0qj applies the stored state to pReplacement and, unlike W0qK, does not forward
                // to the wrapped handler.
                this.stateApplied = true;
                ApplyState(pNodeOperationFactory.b0C9, this.trackedNode, pNodeOperationFactory.b0C9.Q3g8, pReplacement);
            }

            /// <summary>
            /// Applies the serialized state to the target node.
            /// </summary>
            /// <param name="d">The folding state.</param>
            /// <param name="replacement">The serialized state of the node.</param>
            /// <param name="targetNode">The graph containing the node.</param>
            /// <param name="targetScope">The node that receives the state.</param>
            internal static void ApplyState(W3xJ d, INode replacement, ox6I targetNode, INode targetScope)
            {
                // The N3SU for targetScope receives the values from replacement; A0qM is called on
                // it before anything is copied.
                N3SU target = d.j0CF(targetScope);
                target.A0qM();
                // The layout is copied through mxor.cxoI only when mxor.RxoH returns false for the
                // stored layout.
                if (!mxor.RxoH(replacement.Layout))
                {
                    target.Layout = (GxoV)mxor.cxoI(replacement.Layout);
                }
                // A stored style equal to J3pm.D3FM.K3FB is not copied, so the target keeps the
                // style it already has.
                if (replacement.Style != J3pm.D3FM.K3FB)
                {
                    target.O3Sp = replacement.Style;
                }
                J3pm.g3pn(target, replacement, targetNode, targetScope);
            }
        }

        // applies the serialized edge states to the matching edges
        private class EdgeStateReplacer : M3PD
        {
            private readonly M3PD inner;
            private readonly IList<KeyValuePair<GxYm, FoldingEdgeStateExtension>> edgeStates;
            internal bool delegated;

            public EdgeStateReplacer(M3PD originalPortSelection, IList<KeyValuePair<GxYm, FoldingEdgeStateExtension>> endStateExtensions)
            {
                this.inner = originalPortSelection;
                this.edgeStates = endStateExtensions;
            }

            /// <inheritdoc/>
            public txO9 D0Cj(i3Pm factory, o3Ps operationFactory, txO9 edge, INode source, bool sourceExpanded, INode target, bool targetExpanded)
            {
                // Passes the call on unchanged; only U0C8 and X0Ca are changed by this class.
                return this.inner.D0Cj(factory, operationFactory, edge, source, sourceExpanded, target, targetExpanded);
            }

            /// <inheritdoc/>
            public void U0C8(M3Pn enumerable, o3Ps operationFactory, txO9 edge, IList<txO9> list)
            {
                // Records that the wrapped U0C8 was reached, which tells lSog to skip its own call
                // to x0Cu.
                this.delegated = true;
                this.inner.U0C8(enumerable, operationFactory, edge, list);
            }

            /// <inheritdoc/>
            public void X0Ca(M3Pn enumerable, o3Ps operationFactory, txO9 edge, IList<txO9> list)
            {
                // Entries are matched only when both nodes returned by Xx6i.wx61 and Xx6i.wx6k are
                // non-null; otherwise the call goes to the wrapped X0Ca.
                INode baseNode = Xx6i.wx61(edge);
                INode targetNode = Xx6i.wx6k(edge);
                if (baseNode != null && targetNode != null)
                {
                    INode sourceScope = operationFactory.s0C1<INode>(baseNode);
                    INode targetScope = operationFactory.s0C1<INode>(targetNode);
                    // qxYu and MxtW are compared with the negation of IsExpanded for the two
                    // nodes, while cxYh and PxYt must be the same objects as the scopes returned
                    // by s0C1.
                    bool sourceExpanded = !operationFactory.IsExpanded(baseNode);
                    bool targetExpanded = !operationFactory.IsExpanded(targetNode);
                    foreach (KeyValuePair<GxYm, FoldingEdgeStateExtension> entry in this.edgeStates)
                    {
                        GxYm extensionMapping = entry.Key;
                        if (extensionMapping.qxYu() == sourceExpanded)
                        {
                            if (extensionMapping.cxYh == sourceScope)
                            {
                                if (extensionMapping.MxtW() == targetExpanded)
                                {
                                    if (extensionMapping.PxYt == targetScope)
                                    {
                                        FoldingEdgeStateExtension endState = entry.Value;
                                        // When the key has no KxYn, a copy is made that uses the
                                        // first edge in list, or null if list is empty, and keeps
                                        // the key's scopes and flags.
                                        ApplyEdgeState(
                                            enumerable,
                                            endState,
                                            extensionMapping.KxYn != null
                                                ? extensionMapping
                                                : new GxYm(list.FirstOrDefault(), extensionMapping.cxYh, extensionMapping.qxYu(), extensionMapping.PxYt, extensionMapping.MxtW()),
                                            operationFactory.b0C9);
                                        // The matched entry is removed so it is applied only once,
                                        // and the method returns right away, so the enumeration
                                        // does not continue after the removal and the wrapped X0Ca
                                        // is not called.
                                        this.edgeStates.Remove(entry);
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
                inner.X0Ca(enumerable, operationFactory, edge, list);
            }

            internal static void ApplyEdgeState(M3Pn target, FoldingEdgeStateExtension endState, GxYm mapping, W3xJ d)
            {
                // A0qM and S3EW run first, before any stored value is copied to the target.
                target.A0qM();
                target.S3EW();

                if (endState.Tag != AxyV.Exyg)
                {
                    target.Tag = endState.Tag;
                }
                // A null style and the sentinel J3pm.O3pF.U3ph both leave the target's style
                // unchanged.
                if (endState.Style != null && endState.Style != J3pm.O3pF.U3ph)
                {
                    target.S3EL = endState.Style;
                }

                if (endState.SourcePort != null)
                {
                    SxZH container = target.D3Ej;
                    if (endState.SourcePort.Style != GxZY.OxZt)
                    {
                        container.wSUZ = endState.SourcePort.Style;
                    }
                    if (endState.SourcePort.Tag != AxyV.Exyg)
                    {
                        container.Tag = endState.SourcePort.Tag;
                    }
                    // Source port labels are always added here, whether or not the port already
                    // has labels.
                    foreach (sxyv elc in endState.SourcePort.Labels)
                    {
                        container.AddLabel(elc.Text, elc.LayoutParameter, elc.Style, elc.PreferredSize, elc.Tag);
                    }
                    fxZm t = endState.SourcePort.m0yL;
                    CxFo model = t.D0L6;
                    // The location parameter is copied unless it is KxZn.NxZh or its model is
                    // KxZn.YxZF.
                    if (t != KxZn.NxZh && model != KxZn.YxZF)
                    {
                        // A b3F4 parameter of the r3F5 model is turned into a
                        // FreeNodePortLocationModel parameter on the source node; when qxYu is
                        // true that node is found with d.j0CF(cxYh).k3S2(), and otherwise cxYh is
                        // used as it is.
                        if (model == B3FS.o3Fo.r3F5 && t is B3FS.o3Fo.b3F4)
                        {
                            INode ressult = mapping.qxYu() ? d.j0CF(mapping.cxYh).k3S2() : mapping.cxYh;
                            t = FreeNodePortLocationModel.Instance.CreateParameter(ressult, ((B3FS.o3Fo.b3F4)t).K3F9);
                        }
                        container.m0yL = t;
                    }
                }

                if (endState.TargetPort != null)
                {
                    SxZH container = target.c3Ea;
                    if (endState.TargetPort.Style != GxZY.OxZt)
                    {
                        container.wSUZ = endState.TargetPort.Style;
                    }
                    if (endState.TargetPort.Tag != AxyV.Exyg)
                    {
                        container.Tag = endState.TargetPort.Tag;
                    }
                    foreach (sxyv elc in endState.TargetPort.Labels)
                    {
                        container.AddLabel(elc.Text, elc.LayoutParameter, elc.Style, elc.PreferredSize, elc.Tag);
                    }
                    fxZm t = endState.TargetPort.m0yL;
                    CxFo model = t.D0L6;
                    if (t != KxZn.NxZh && model != KxZn.YxZF)
                    {
                        if (model == B3FS.o3Fo.r3F5 && t is B3FS.o3Fo.b3F4)
                        {
                            // Same conversion as for the source port, using MxtW and PxYt for the
                            // target node.
                            INode ressult = mapping.MxtW() ? d.j0CF(mapping.PxYt).k3S2() : mapping.PxYt;
                            t = FreeNodePortLocationModel.Instance.CreateParameter(ressult, ((B3FS.o3Fo.b3F4)t).K3F9);
                        }
                        container.m0yL = t;
                    }
                }

                // Bends are inserted with rising indexes, so stored bends A, B and C go to
                // positions 0, 1 and 2 and keep their order.
                int i = 0;
                foreach (WxLX location in endState.Bends)
                {
                    target.a3Pu(cxou.Ux5E(location.Location), i++);
                }

                // The remaining stored edge state is passed on to G3Tu.Y3Tz together with the
                // graph from Q3g8 and the key's KxYn.
                G3Tu.Y3Tz(target, endState, d.Q3g8, mapping.KxYn);
            }
        }

        /// <summary>
        /// A handler that replaces the first new port of the tracked node with the serialized port.
        /// </summary>
        private sealed class PortStateTracker : M3MF
        {
            private readonly M3MF next;

            private readonly INode trackedNode; // tracked node

            /// <summary>
            /// The ports the tracked node had before creation; the first port not in this copy is
            /// the new one.
            /// </summary>
            private readonly J3Mk<YxZ2> defaultPorts;

            private YxZ2 serializedPort;

            /// <summary>
            /// Creates a new instance using the given delegate and records the current ports of the node.
            /// </summary>
            /// <param name="d">Delegate.</param>
            /// <param name="enlarged">The node to check for new ports.</param>
            /// <param name="defaultPorts">The ports the node already has.</param>
            /// <param name="port">The serialized port state.</param>
            public PortStateTracker(M3MF d, INode enlarged, J3Mk<YxZ2> defaultPorts, YxZ2 port)
            {
                this.next = d;
                this.trackedNode = enlarged;
                this.defaultPorts = defaultPorts;
                this.serializedPort = port;
            }

            /// <inheritdoc/>
            public void W0qK(N3SU pModifier, o3Ps pNodeOperationFactory, INode pEdge, INode pReplacement)
            {
                // The stored port is cleared once the tracked node has been handled, so later
                // calls only forward.
                if (this.serializedPort != null)
                {
                    if (this.trackedNode == pReplacement)
                    {
                        foreach (YxZ2 port in pReplacement.S0yk)
                        {
                            // Only the first port missing from the earlier copy is considered; the
                            // loop stops there whether or not the state was applied.
                            if (!this.defaultPorts.Contains(port))
                            {
                                // The stored state is applied only when q0CT returns a non-null
                                // result for the stored port.
                                if (pNodeOperationFactory.q0CT<YxZ2>(this.serializedPort) != null)
                                {
                                    ApplyPortState(pModifier.k3Sv(port), pModifier.k3S2(), this.serializedPort);
                                }
                                break;
                            }
                        }

                        this.serializedPort = null;
                    }
                }
                // Every call is forwarded, whether or not a port state was applied.
                this.next.W0qK(pModifier, pNodeOperationFactory, pEdge, pReplacement);
            }

            internal static void ApplyPortState(SxZH container, INode owner, YxZ2 port)
            {
                if (port.Style != GxZY.OxZt)
                {
                    container.wSUZ = port.Style;
                }

                fxZm parameter = port.m0yL;
                CxFo model = parameter.D0L6;
                // The parameter is left unchanged when it is KxZn.NxZh or its model is KxZn.YxZF;
                // a b3F4 parameter of the r3F5 model is anchored to owner as a
                // FreeNodePortLocationModel parameter.
                if (parameter != KxZn.NxZh && model != KxZn.YxZF)
                {
                    if (model == B3FS.o3Fo.r3F5 && parameter is B3FS.o3Fo.b3F4)
                    {
                        container.m0yL = FreeNodePortLocationModel.Instance.CreateParameter(owner, ((B3FS.o3Fo.b3F4)parameter).K3F9);
                    }
                    else
                    {
                        container.m0yL = parameter;
                    }
                }

                // Stored labels are added only when the port has none yet, so applying the state a
                // second time does not add them again.
                if (container.r0q0.Count == 0)
                {
                    foreach (sxyv label in port.Labels)
                    {
                        container.AddLabel(label.Text, label.LayoutParameter, label.Style, label.PreferredSize, label.Tag);
                    }
                }
            }

            /// <inheritdoc/>
            public void s0qj(N3SU pModifier, o3Ps pNodeOperationFactory, INode pEdge, INode pReplacement)
            {
                // s0qj is only forwarded, because port state is applied in W0qK.
                this.next.s0qj(pModifier, pNodeOperationFactory, pEdge, pReplacement);
            }
        }
    }
}
