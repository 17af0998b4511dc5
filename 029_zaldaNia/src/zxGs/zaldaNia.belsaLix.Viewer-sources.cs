namespace zxGs
{
    /// <summary>
    /// Wraps another PxX7 so that edits on items of the folded view become edits on view state,
    /// while items that belong to the real graph are passed on to the wrapped instance.
    /// </summary>
    internal class z3gH : PxX7
    {
        internal PxX7 R3g1;

        private readonly A3Wc foldingSupport;

        public z3gH(PxX7 inner, A3Wc support)
        {
            this.R3g1 = inner;
            this.foldingSupport = support;
        }

        /// <summary>
        /// Splits the items into edits of view state made here and items handed to the wrapped
        /// instance. When some items are handed on, both edits are joined in one k3bs, so one undo
        /// step covers the real graph and the view state.
        /// </summary>
        public k3gA j04P<TItem>(string undoName, string redoName, System.Collections.Generic.IEnumerable<TItem> items, C3gT<TItem> factory = null)
        {
            if (factory == null)
            {
                // The default factory is built once for each TItem and cached in a static generic
                // field, so calls with the same type reuse one delegate.
                factory = z3gH.DefaultFactory<TItem>.Instance ?? (z3gH.DefaultFactory<TItem>.Instance = new C3gT<TItem>(d3bp.y3bX<TItem>));
            }
            System.Collections.Generic.List<TItem> unhandled = new System.Collections.Generic.List<TItem>();
            // CreateItemEdits fills "unhandled" with the real-graph items that the wrapped
            // instance must edit.
            System.Collections.Generic.List<B3b6> list = this.CreateItemEdits<TItem>(items, unhandled, factory);
            // When nothing is handed on, no inner edit is opened, and the result holds only the
            // local edit.
            if (unhandled.Count > 0)
            {
                k3gA innerEdit = this.R3g1.j04P<TItem>(undoName, redoName, unhandled, factory);
                H3bJ localEdit = new H3bJ(this, list, undoName, redoName);
                return new k3bs(innerEdit, localEdit);
            }
            return new H3bJ(this, list, undoName, redoName);
        }

        /// <summary>
        /// Maps each view item to its view-state edit, or adds its real-graph item to "unhandled".
        /// Items that are not GxZi go straight to the factory. A factory that returns null makes
        /// the item get skipped with no edit.
        /// </summary>
        private System.Collections.Generic.List<B3b6> CreateItemEdits<TItem>(System.Collections.Generic.IEnumerable<TItem> items, System.Collections.Generic.List<TItem> unhandled, C3gT<TItem> factory)
        {
            // The view and its state are read once, so every item in one call is resolved against
            // the same state.
            e3E1 view = this.foldingSupport.z3W4;
            W3xJ state = view.N0CQ();
            System.Collections.Generic.List<B3b6> list = new System.Collections.Generic.List<B3b6>();
            using (System.Collections.Generic.IEnumerator<TItem> enumerator = items.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    TItem current = enumerator.Current;
                    // Items that are not graph items have no view state, so the factory alone
                    // decides how they are edited.
                    if (!(current is GxZi))
                    {
                        DxD7 support = factory.Invoke(current);
                        if (support != null)
                        {
                            list.Add(new B3b6(support, current, support.L04x(current)));
                        }
                        continue;
                    }
                    GxZi item = (GxZi)(object)current;
                    DxD7 edit = null;
                    // By default, data is the view item itself. Each branch below swaps in the
                    // object that the state edit is keyed on.
                    object data = item;
                    if (item is zaldaNia.Graph.INode)
                    {
                        e3E1.S3gp nodeLocator = view.p((zaldaNia.Graph.INode)item);
                        // Only a node whose locator reports a() has view state to edit. Any other
                        // node is edited as its real node.
                        if (nodeLocator.a())
                        {
                            edit = state.e(nodeLocator.s3gX);
                            data = nodeLocator.s3gX;
                        }
                        else
                        {
                            unhandled.Add((TItem)(object)nodeLocator.s3gX);
                        }
                    }
                    else if (item is txO9)
                    {
                        txO9 edge = (txO9)item;
                        e3E1.o3gm edgeLocator = view.e(edge);
                        // Only edges whose locator reports V3gh get a view-side proxy. The rest
                        // are edited through the real edge that the locator resolves.
                        if (edgeLocator.V3gh)
                        {
                            GxYm edgeProxy = new GxYm((o3Ps)view, edge);
                            data = edgeProxy;
                            edit = state.A3xk(edgeProxy);
                        }
                        else
                        {
                            unhandled.Add((TItem)(object)edgeLocator.d());
                        }
                    }
                    else if (item is YxZ2)
                    {
                        YxZ2 port = (YxZ2)item;
                        YxZ2 masterPort = view.s0C1<YxZ2>(port);
                        // A port with no real port behind it is kept only in view state, so its
                        // data comes from the folding support rather than the graph.
                        if (masterPort == null)
                        {
                            MxtV portData = this.foldingSupport.d(port);
                            data = portData;
                            edit = state.A3xA(portData);
                        }
                        else
                        {
                            zaldaNia.Graph.INode portOwner = (zaldaNia.Graph.INode)port.Owner;
                            // A real port whose owner fails F0Ck is edited on the real graph.
                            // Otherwise its view state, keyed by the real port, is edited.
                            if (!view.F0Ck(portOwner))
                            {
                                unhandled.Add((TItem)(object)masterPort);
                            }
                            else
                            {
                                data = masterPort;
                                edit = state.E3xT(masterPort);
                            }
                        }
                    }
                    else if (item is WxLX)
                    {
                        WxLX bend = (WxLX)item;
                        // A bend is edited in view state only when its owning edge is held there.
                        // The bend data joins the bend's value from S3Wo with a proxy for that
                        // edge.
                        if (view.e(bend.Owner).V3gh)
                        {
                            ext0 bendData = new ext0(A3Wc.S3Wo(bend), new GxYm((o3Ps)view, bend.Owner));
                            data = bendData;
                            edit = state.v3xm(bendData);
                        }
                        else
                        {
                            unhandled.Add((TItem)(object)view.s0C1<WxLX>(bend));
                        }
                    }
                    else if (item is sxyv)
                    {
                        sxyv label = (sxyv)item;
                        sxyv masterLabel = view.s0C1<sxyv>(label);
                        // A label with a real counterpart is always edited on the real graph. Only
                        // labels with no counterpart fall through to the cases by owner below.
                        if (masterLabel != null)
                        {
                            unhandled.Add((TItem)(object)masterLabel);
                        }
                        else if (label.Owner is zaldaNia.Graph.INode)
                        {
                            wxYk nodeLabelData = this.foldingSupport.e(label);
                            data = nodeLabelData;
                            edit = state.b3xp(nodeLabelData);
                        }
                        else if (label.Owner is txO9)
                        {
                            rxYp edgeLabelData = this.foldingSupport.j3Wd(label);
                            data = edgeLabelData;
                            edit = state.Y3xX(edgeLabelData);
                        }
                        else
                        {
                            // Any remaining owner is treated as a port, and the cast fails if the
                            // owner is not a YxZ2.
                            data = label;
                            edit = state.k3xD(label, (YxZ2)label.Owner);
                        }
                    }
                    else
                    {
                        // Other item kinds must have a real counterpart. If they do not, the call
                        // throws, and no edit from this call is returned.
                        GxZi masterItem = view.s0C1<GxZi>(item);
                        if (masterItem == null)
                        {
                            throw new System.ArgumentException("Cannot edit " + item, "items");
                        }
                        unhandled.Add((TItem)(object)masterItem);
                    }
                    // Edit stays null for items that were handed on, so no local entry is made for
                    // them.
                    if (edit != null)
                    {
                        // L04x is called on the data now, before the change, and each B3b6 stores
                        // its result next to the edit and the data.
                        list.Add(new B3b6(edit, data, edit.L04x(data)));
                    }
                }
            }
            return list;
        }

        public void W04E(ExXi edit)
        {
            this.R3g1.W04E(edit);
        }

        /// <summary>
        /// Opens an edit on the wrapped instance first, then adds the view state of every item in
        /// l3WU, so both parts undo and redo together.
        /// </summary>
        public k3gA p04c(string undoName, string redoName)
        {
            k3gA innerEdit = this.R3g1.p04c(undoName, redoName);
            // Items that resolve to the real graph go into a throwaway list, because the inner
            // edit above already covers them.
            System.Collections.Generic.List<B3b6> list = this.CreateItemEdits<GxZi>(Xx6i.zxvv(this.foldingSupport.l3WU), new System.Collections.Generic.List<GxZi>(), z3gH.DefaultItemFactory.Instance ?? (z3gH.DefaultItemFactory.Instance = new C3gT<GxZi>(d3bp.y3bX<GxZi>)));
            H3bJ localEdit = new H3bJ(this, list, undoName, redoName);
            return new k3bs(innerEdit, localEdit);
        }

        private static class DefaultItemFactory
        {
            public static C3gT<GxZi> Instance;
        }

        private static class DefaultFactory<T>
        {
            public static C3gT<T> Instance;
        }
    }

    /// <summary>
    /// View state of a port on a node that is shown collapsed. It holds the real port weakly, so
    /// this state alone does not keep a removed port alive.
    /// </summary>
    [zaldaNia.GraphML.MarkupExtensionConverter(typeof(yxZv))]
    internal sealed class r3gY : SxZH
    {
        private readonly N3SU nodeState;

        private readonly System.WeakReference masterPortReference;

        private r3gY.ViewPort viewPort;

        public override object Tag
        {
            get
            {
                // Tag is read from and written to the real port. Once that port has been
                // collected, the getter returns null and the setter does nothing.
                YxZ2 masterPort = b();
                if (masterPort == null)
                {
                    return null;
                }
                return masterPort.Tag;
            }
            set
            {
                YxZ2 masterPort = b();
                if (masterPort != null)
                {
                    masterPort.Tag = value;
                }
            }
        }

        /// <summary>
        /// Style and location start as copies of the real port's values, and later changes go
        /// through the folding state.
        /// </summary>
        internal r3gY([Fxfb] YxZ2 masterPort, [Fxfb] N3SU state) : base(masterPort.Style, masterPort.m0yL)
        {
            this.nodeState = state;
            this.masterPortReference = new System.WeakReference(masterPort);
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal N3SU a()
        {
            return this.nodeState;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal YxZ2 b()
        {
            return this.masterPortReference.Target as YxZ2;
        }

        /// <summary>
        /// Changes go through the folding state with true as the last argument, rather than being
        /// set directly. Changes after the real port is gone throw.
        /// </summary>
        internal override void S0yZ(uxZs style)
        {
            if (this.b() != null)
            {
                this.nodeState.V3SH().i3V2(this.b(), style, true);
                return;
            }
            throw new System.InvalidOperationException("Port state is invalid.");
        }

        internal override void o0yr(fxZm locationParameter)
        {
            if (this.b() != null)
            {
                this.nodeState.V3SH().Q3Vn(this.b(), locationParameter, true);
                return;
            }
            throw new System.InvalidOperationException("Port state is invalid.");
        }

        public override jxy2 AddLabel(string text, Tx8L layoutParameter, WxZ6 style, zaldaNia.Geometry.SizeD preferredSize, object tag)
        {
            if (this.b() != null)
            {
                // The folding state returns the index of the new label, and that index is used to
                // read it back from this state's label list.
                int index = this.nodeState.V3SH().v33i(this, style, text, layoutParameter, preferredSize, tag, true);
                return base.r0q0[index];
            }
            throw new System.InvalidOperationException("Port state is invalid.");
        }

        public override void Remove(jxy2 label)
        {
            if (this.b() != null)
            {
                this.nodeState.V3SH().C33T(this, label.Vxym(), true);
                return;
            }
            throw new System.InvalidOperationException("Port state is invalid.");
        }

        /// <summary>
        /// Created lazily and then cached, so repeated calls give the same view port instance.
        /// </summary>
        public override YxZ2 H0yo()
        {
            if (this.viewPort == null)
            {
                this.viewPort = new r3gY.ViewPort(this);
            }
            return this.viewPort;
        }

        /// <summary>
        /// A port object shown in the collapsed view. Reads and direct setters go to the owning
        /// r3gY, and Lookup exposes the real port and the state.
        /// </summary>
        [zaldaNia.GraphML.MarkupExtensionConverter(typeof(yxZv))]
        private sealed class ViewPort : YxZ2, zxZu, GxZi, VxaX, Mxyi
        {
            private r3gY state;

            public Lx9w Owner
            {
                get
                {
                    // The owner is the view node of the node state, not the real node, so the port
                    // sits on the collapsed node in the view.
                    return state.nodeState.k3S2();
                }
            }

            public uxZs Style
            {
                get
                {
                    return state.wSUZ;
                }
            }

            public object Tag
            {
                get
                {
                    return state.Tag;
                }
                set
                {
                    state.Tag = value;
                }
            }

            public zaldaNia.Utils.IListEnumerable<sxyv> Labels
            {
                get
                {
                    // The label converter delegate is cached in a static field on first use, so it
                    // is only allocated once.
                    return new z3SC<jxy2, sxyv>(state.r0q0, LabelConverters.LabelConverter ?? (LabelConverters.LabelConverter = new z3SC<jxy2, sxyv>.b3S7(LabelConverters.Instance.ToLabel)));
                }
            }

            [System.Runtime.CompilerServices.SpecialName]
            public void a(uxZs style)
            {
                // These setters write the state fields directly and do not go through the folding
                // state, so they make no undoable change.
                this.state.wSUZ = style;
            }

            [System.Runtime.CompilerServices.SpecialName]
            public fxZm h0yy()
            {
                return this.state.m0yL;
            }

            [System.Runtime.CompilerServices.SpecialName]
            public void a(fxZm locationParameter)
            {
                this.state.m0yL = locationParameter;
            }

            public ViewPort(r3gY state)
            {
                this.state = state;
            }

            public object Lookup(System.Type type)
            {
                if (type == typeof(Mxyi))
                {
                    // Asking for Mxyi returns the real port, or null once it has been collected.
                    return this.state.b();
                }
                if (type == typeof(SxZH))
                {
                    return this.state;
                }
                if (type == typeof(r3gY))
                {
                    return this.state;
                }
                return null;
            }

            [System.Serializable]
            private sealed class LabelConverters
            {
                public static z3SC<jxy2, sxyv>.b3S7 LabelConverter;

                public static readonly LabelConverters Instance = new LabelConverters();

                internal sxyv ToLabel(jxy2 labelState)
                {
                    return labelState.Yxys();
                }
            }
        }
    }

    /// <summary>
    /// Carries a reparented node and its old parent. The flag is handed through unchanged, and u3SE
    /// returns it.
    /// </summary>
    public sealed class Q3SW : vxXj<zaldaNia.Graph.INode>
    {
        private readonly zaldaNia.Graph.INode oldParent;

        private readonly bool flag;

        [CanBeNull]
        public zaldaNia.Graph.INode Parent
        {
            get
            {
                return this.oldParent;
            }
        }

        public Q3SW([Fxfb] zaldaNia.Graph.INode item, [CanBeNull] zaldaNia.Graph.INode oldParent, bool flag) : base(item)
        {
            this.oldParent = oldParent;
            this.flag = flag;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool u3SE()
        {
            return this.flag;
        }
    }

    /// <summary>
    /// Carries an edge and its ports and port owners. Any argument left null is filled from the
    /// edge's current ports and their owners.
    /// </summary>
    public sealed class c3SV : vxXj<txO9>
    {
        private readonly YxZ2 source;

        private readonly YxZ2 target;

        private readonly Lx9w sourceOwner;

        private readonly Lx9w targetOwner;

        [Fxfb]
        public YxZ2 x3SS
        {
            get
            {
                return this.source;
            }
        }

        [Fxfb]
        public YxZ2 j3Se
        {
            get
            {
                return this.target;
            }
        }

        [Fxfb]
        public Lx9w J3SB
        {
            get
            {
                return this.sourceOwner;
            }
        }

        [Fxfb]
        public Lx9w x3SR
        {
            get
            {
                return this.targetOwner;
            }
        }

        public c3SV([Fxfb] txO9 edge, [CanBeNull] YxZ2 source = null, [CanBeNull] YxZ2 target = null, [CanBeNull] Lx9w sourceOwner = null, [CanBeNull] Lx9w targetOwner = null) : base(edge)
        {
            this.source = (source ?? edge.SourcePort);
            this.target = (target ?? edge.TargetPort);
            // The owner falls back to the port that was just resolved, so leaving out both port
            // and owner takes both from the edge.
            this.sourceOwner = (sourceOwner ?? this.source.Owner);
            this.targetOwner = (targetOwner ?? this.target.Owner);
        }
    }

    /// <summary>
    /// Carries a removed bend, its edge and its index. The index is stored as given and is not
    /// checked.
    /// </summary>
    public sealed class m3Sa : vxXj<WxLX>
    {
        private readonly txO9 owner;

        private readonly int index;

        [Fxfb]
        public txO9 Owner
        {
            get
            {
                return this.owner;
            }
        }

        public int Index
        {
            get
            {
                return this.index;
            }
        }

        public m3Sa([Fxfb] WxLX bend, [Fxfb] txO9 owner, int index) : base(bend)
        {
            this.owner = owner;
            this.index = index;
        }
    }

    /// <summary>
    /// Carries a removed port together with the owner it had.
    /// </summary>
    public sealed class T3Sl : vxXj<YxZ2>
    {
        private readonly Lx9w owner;

        [Fxfb]
        public Lx9w Owner
        {
            get
            {
                return this.owner;
            }
        }

        public T3Sl([Fxfb] YxZ2 port, [Fxfb] Lx9w owner) : base(port)
        {
            this.owner = owner;
        }
    }
}

namespace zxGs
{
    /// <summary>
    /// A read-only view that converts each source item on every access. Nothing is cached, so
    /// changes in the source show up at once.
    /// </summary>
    internal class z3SC<TSource, TResult> : zaldaNia.Utils.IListEnumerable<TResult>, System.Collections.Generic.IEnumerable<TResult>, System.Collections.IEnumerable
    {
        internal delegate TResult b3S7(TSource item);

        private sealed class Enumerator : System.Collections.Generic.IEnumerator<TResult>, System.Collections.IEnumerator, System.IDisposable
        {
            private readonly z3SC<TSource, TResult>.b3S7 converter;

            private readonly System.Collections.Generic.IEnumerator<TSource> source;

            public TResult Current
            {
                get
                {
                    // The converter runs on each read of Current, so the same element may be
                    // converted more than once.
                    return this.converter.Invoke(this.source.Current);
                }
            }

            object System.Collections.IEnumerator.Current => Current;

            public Enumerator([Fxfb] System.Collections.Generic.IEnumerator<TSource> source, [Fxfb] z3SC<TSource, TResult>.b3S7 converter)
            {
                this.converter = converter;
                this.source = source;
            }

            public void Dispose()
            {
                this.source.Dispose();
            }

            public bool MoveNext()
            {
                return this.source.MoveNext();
            }

            public void Reset()
            {
                this.source.Reset();
            }
        }

        private z3SC<TSource, TResult>.b3S7 converter;

        private zaldaNia.Utils.IListEnumerable<TSource> source;

        public int Count
        {
            get
            {
                return this.source.Count;
            }
        }

        public TResult this[int index]
        {
            get
            {
                return this.converter.Invoke(this.source[index]);
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public System.Collections.Generic.IEnumerator<TResult> GetEnumerator()
        {
            return new z3SC<TSource, TResult>.Enumerator(this.source.GetEnumerator(), this.converter);
        }

        public z3SC(zaldaNia.Utils.IListEnumerable<TSource> source, z3SC<TSource, TResult>.b3S7 converter)
        {
            this.converter = converter;
            this.source = source;
        }
    }
}

namespace zxGs
{
    /// <summary>
    /// View state of a node shown collapsed: its layout, style, labels and the states of its ports.
    /// The real node is held weakly, and setters that go through the folding state throw once that
    /// node has been collected.
    /// </summary>
    public sealed class N3SU : Y30P
    {
        private readonly W3xJ foldingState;

        private readonly System.WeakReference masterNodeReference;

        private zaldaNia.Geometry.RectD layout;

        private zaldaNia.Graph.WeakDictionaryMapper<YxZ2, r3gY> portStates;

        private Fxkm style;

        private N3SU.ViewNode viewNode;

        [CanBeNull]
        internal zaldaNia.Graph.INode Y3SD
        {
            get
            {
                return this.masterNodeReference.Target as zaldaNia.Graph.INode;
            }
        }

        [CanBeNull]
        public object Tag
        {
            get
            {
                zaldaNia.Graph.INode masterNode = this.Y3SD;
                if (masterNode == null)
                {
                    return null;
                }
                return masterNode.Tag;
            }
            set
            {
                zaldaNia.Graph.INode masterNode = this.Y3SD;
                if (masterNode != null)
                {
                    masterNode.Tag = value;
                }
            }
        }

        [Fxfb]
        public zaldaNia.Utils.IListEnumerable<SxZH> D3SF
        {
            get
            {
                return new N3SU.PortStateList(this);
            }
        }

        internal N3SU(zaldaNia.Graph.INode masterNode, W3xJ state)
        {
            this.foldingState = state;
            this.masterNodeReference = new System.WeakReference(masterNode);
            // The style is copied when the state is created. Later it changes only through J3SI.
            this.style = masterNode.Style;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal W3xJ V3SH()
        {
            return this.foldingState;
        }

        [Fxfb]
        public GxoV Layout
        {
            get
            {
                return this.layout;
            }
            // Rejects null and NaN values before anything is changed. The new layout reaches the
            // field only through the folding state, which presumably calls e3SN.
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentNullException("value");
                }
                if (mxor.UxoY(mxor.cxoI(value)))
                {
                    throw new System.ArgumentException("The layout must not contain a NaN value.", "value");
                }
                if (this.Y3SD == null)
                {
                    throw new System.InvalidOperationException("This view state is not bound to a master node anymore.");
                }
                this.foldingState.n33F(this.Y3SD, mxor.cxoI(value), false);
            }
        }

        /// <summary>
        /// Sets the layout field directly, with no check and no undo entry.
        /// </summary>
        internal void e3SN(zaldaNia.Geometry.RectD newLayout)
        {
            this.layout = newLayout;
        }

        [Fxfb]
        public Fxkm O3Sp
        {
            get
            {
                return this.style;
            }
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentNullException("value");
                }
                if (this.Y3SD == null)
                {
                    throw new System.InvalidOperationException("This view state is not bound to a master node anymore.");
                }
                // True is passed here, while the layout setter passes false.
                this.foldingState.B3VJ(this.Y3SD, value, true);
            }
        }

        internal void J3SI(Fxkm newStyle)
        {
            this.style = newStyle;
        }

        /// <summary>
        /// Returns the cached state for a real port. When there is no cache or no entry, for
        /// example after it was collected, a new state is made and stored.
        /// </summary>
        internal r3gY D3Si(YxZ2 masterPort)
        {
            if (this.portStates == null)
            {
                return this.a3S6(masterPort);
            }
            // The map uses weak keys, so entries for collected ports drop out and are made again
            // on demand.
            return this.portStates[masterPort] ?? this.a3S6(masterPort);
        }

        internal r3gY a3S6([Fxfb] YxZ2 masterPort)
        {
            if (this.portStates == null)
            {
                this.portStates = new zaldaNia.Graph.WeakDictionaryMapper<YxZ2, r3gY>();
            }
            r3gY portState = new r3gY(masterPort, this);
            this.portStates[masterPort] = portState;
            return portState;
        }

        public override jxy2 AddLabel(string text, Tx8L layoutParameter, WxZ6 style, zaldaNia.Geometry.SizeD preferredSize, object tag)
        {
            if (this.Y3SD == null)
            {
                throw new System.InvalidOperationException("This folder node state is not bound to a master node anymore.");
            }
            int index = this.foldingState.r33N(this.Y3SD, style, text, layoutParameter, preferredSize, tag, true);
            return base.r0q0[index];
        }

        public override void Remove([Fxfb] jxy2 label)
        {
            if (label == null)
            {
                throw new System.ArgumentNullException("label");
            }
            // Only labels owned by this state may be removed here, because the index from Vxym is
            // only meaningful in this state's own list.
            if (!this.Equals(label.Owner))
            {
                throw new System.InvalidOperationException("FoldingLabelState is not owned by this FolderNodeState");
            }
            if (this.Y3SD == null)
            {
                throw new System.InvalidOperationException("This state is not bound to a master node anymore.");
            }
            int labelIndex = label.Vxym();
            this.foldingState.k33k(new wxYk(labelIndex, this.Y3SD), true);
        }

        [Fxfb]
        public zaldaNia.Graph.INode k3S2()
        {
            if (this.viewNode == null)
            {
                this.viewNode = new N3SU.ViewNode(this);
            }
            return this.viewNode;
        }

        [Fxfb]
        public SxZH k3Sv([Fxfb] YxZ2 masterPort)
        {
            if (this.Y3SD == null)
            {
                throw new System.InvalidOperationException("This state is not bound to a master node anymore.");
            }
            // The port must belong to the real node. Otherwise the state would be created under
            // the wrong node.
            if (masterPort.Owner != this.Y3SD)
            {
                throw new System.ArgumentException("Port does not belong to the master node of this state", "masterPort");
            }
            return this.D3Si(masterPort);
        }

        /// <summary>
        /// The port states follow the real node's ports one for one. The count and the indexes come
        /// from the real node's list, and a state is made on demand for each port.
        /// </summary>
        private class PortStateList : zaldaNia.Utils.IListEnumerable<SxZH>, System.Collections.Generic.IEnumerable<SxZH>, System.Collections.IEnumerable
        {
            private readonly N3SU owner;

            public int Count
            {
                get
                {
                    if (this.owner.portStates != null)
                    {
                        _ = this.owner.portStates.Empty;
                    }
                    zaldaNia.Graph.INode masterNode = this.owner.Y3SD;
                    if (masterNode == null)
                    {
                        // An unbound state reports no ports, while the indexer throws.
                        return 0;
                    }
                    return masterNode.S0yk.Count;
                }
            }

            public SxZH this[int index]
            {
                get
                {
                    zaldaNia.Graph.INode masterNode = this.owner.Y3SD;
                    if (masterNode == null)
                    {
                        throw new System.InvalidOperationException("This folder node state is not bound to a master node anymore.");
                    }
                    return this.owner.D3Si(masterNode.S0yk[index]);
                }
            }

            public PortStateList(N3SU owner)
            {
                this.owner = owner;
            }

            public System.Collections.Generic.IEnumerator<SxZH> GetEnumerator()
            {
                zaldaNia.Graph.INode masterNode = this.owner.Y3SD;
                if (masterNode == null)
                {
                    return f30r<r3gY>.t30o;
                }
                if (masterNode.S0yk.Count == 0)
                {
                    return f30r<r3gY>.t30o;
                }
                return new N3SU.PortStateEnumerator(this.owner, masterNode);
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return this.GetEnumerator();
            }
        }

        private sealed class PortStateEnumerator : System.Collections.Generic.IEnumerator<r3gY>, System.Collections.IEnumerator, System.IDisposable
        {
            private readonly System.Collections.Generic.IEnumerator<YxZ2> masterPorts;

            private readonly N3SU owner;

            public r3gY Current
            {
                get
                {
                    return this.owner.D3Si(this.masterPorts.Current);
                }
            }

            object System.Collections.IEnumerator.Current => Current;

            public PortStateEnumerator(N3SU owner, zaldaNia.Graph.INode masterNode)
            {
                this.owner = owner;
                this.masterPorts = masterNode.S0yk.GetEnumerator();
            }

            public void Dispose()
            {
                this.masterPorts.Dispose();
            }

            public bool MoveNext()
            {
                return this.masterPorts.MoveNext();
            }

            public void Reset()
            {
                this.masterPorts.Reset();
            }
        }

        /// <summary>
        /// The node shown in place of the collapsed real node. Reading and setting layout and style
        /// go through the N3SU, so they are checked and changed through the folding state.
        /// </summary>
        private sealed class ViewNode : zaldaNia.Graph.INode, Lx9w, GxZi, VxaX, Mxyi, zxZu
        {
            private readonly N3SU state;

            public zaldaNia.Utils.IListEnumerable<sxyv> Labels
            {
                get
                {
                    return new z3SC<jxy2, sxyv>(state.r0q0, Converters.LabelConverter ?? (Converters.LabelConverter = new z3SC<jxy2, sxyv>.b3S7(Converters.Instance.ToLabel)));
                }
            }

            public GxoV Layout
            {
                get
                {
                    return state.Layout;
                }
            }

            [System.Runtime.CompilerServices.SpecialName]
            public void a(GxoV layout)
            {
                state.Layout = layout;
            }

            public Fxkm Style
            {
                get
                {
                    return state.O3Sp;
                }
            }

            [System.Runtime.CompilerServices.SpecialName]
            public void a(Fxkm style)
            {
                state.O3Sp = style;
            }

            public object Tag
            {
                get
                {
                    return state.Tag;
                }
                set
                {
                    state.Tag = value;
                }
            }

            [System.Runtime.CompilerServices.SpecialName]
            public zaldaNia.Utils.IListEnumerable<YxZ2> H0yA()
            {
                return new z3SC<SxZH, YxZ2>(state.D3SF, Converters.PortConverter ?? (Converters.PortConverter = new z3SC<SxZH, YxZ2>.b3S7(Converters.Instance.ToPort)));
            }

            public object Lookup(System.Type type)
            {
                if (type == typeof(Mxyi))
                {
                    return this;
                }
                if (type == typeof(N3SU))
                {
                    return state;
                }
                return null;
            }

            public ViewNode(N3SU state)
            {
                this.state = state;
            }

            [System.Serializable]
            private sealed class Converters
            {
                public static z3SC<jxy2, sxyv>.b3S7 LabelConverter;

                public static z3SC<SxZH, YxZ2>.b3S7 PortConverter;

                public static readonly Converters Instance = new Converters();

                internal sxyv ToLabel(jxy2 labelState)
                {
                    return labelState.Yxys();
                }

                internal YxZ2 ToPort(SxZH portState)
                {
                    return portState.H0yo();
                }
            }
        }
    }

    public abstract class Y30P
    {
        private System.Collections.Generic.List<jxy2> labels = new System.Collections.Generic.List<jxy2>();

        [Fxfb]
        public virtual zaldaNia.Utils.IListEnumerable<jxy2> r0q0
        {
            get
            {
                return new Y30P.LabelList(this);
            }
        }

        protected Y30P()
        {
        }

        [Fxfb]
        public abstract jxy2 AddLabel([Fxfb] string text, [Fxfb] Tx8L layoutParameter, [Fxfb] WxZ6 style, zaldaNia.Geometry.SizeD preferredSize, [CanBeNull] object tag);

        public abstract void Remove([Fxfb] jxy2 label);

        internal void D30E(string text, [Fxfb] Tx8L layoutParameter, [Fxfb] WxZ6 style, zaldaNia.Geometry.SizeD preferredSize, object tag)
        {
            this.v30c(new jxy2(this, text, layoutParameter, style, preferredSize, tag));
        }

        /// <summary>
        /// Sets the label's Owner before adding it, so the label's owner always matches the list it
        /// is in.
        /// </summary>
        internal void v30c(jxy2 label)
        {
            label.Owner = this;
            if (this.labels == null)
            {
                this.labels = new System.Collections.Generic.List<jxy2>();
            }
            this.labels.Add(label);
        }

        /// <summary>
        /// Removes only the label at the index and does not reset the label's Owner.
        /// </summary>
        internal jxy2 X30w(int index)
        {
            jxy2 result = this.labels[index];
            this.labels.RemoveAt(index);
            return result;
        }

        /// <summary>
        /// Goes backwards because each Remove can shrink the list. Going forwards would skip
        /// labels.
        /// </summary>
        public virtual void A0qM()
        {
            if (this.labels != null)
            {
                for (int i = this.labels.Count - 1; i >= 0; i--)
                {
                    this.Remove(this.labels[i]);
                }
            }
        }

        private sealed class LabelList : zaldaNia.Utils.IListEnumerable<jxy2>, System.Collections.Generic.IEnumerable<jxy2>, System.Collections.IEnumerable
        {
            private Y30P owner;

            public System.Collections.Generic.IEnumerator<jxy2> GetEnumerator()
            {
                if (this.owner.labels == null)
                {
                    return f30r<jxy2>.t30o;
                }
                if (this.owner.labels.Count == 0)
                {
                    return f30r<jxy2>.t30o;
                }
                return this.owner.labels.GetEnumerator();
            }

            public int Count
            {
                get
                {
                    if (this.owner.labels == null)
                    {
                        return 0;
                    }
                    return this.owner.labels.Count;
                }
            }

            public jxy2 this[int index]
            {
                get
                {
                    if (this.owner.labels == null)
                    {
                        // An unbound label list has no labels, so any index is out of range.
                        throw new System.IndexOutOfRangeException();
                    }
                    return this.owner.labels[index];
                }
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return this.GetEnumerator();
            }

            public LabelList(Y30P owner)
            {
                this.owner = owner;
            }
        }
    }
}

namespace zaldaNia.GraphML
{
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Property | System.AttributeTargets.Interface)]
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    public class MarkupExtensionConverterAttribute : System.Attribute
    {
        private System.Type type;

        [zxGs.Fxfb]
        [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public System.Type Type
        {
            get
            {
                return type;
            }
            private set
            {
                type = value;
            }
        }

        public MarkupExtensionConverterAttribute([zxGs.Fxfb] System.Type type)
        {
            Type = type;
        }
    }
}
