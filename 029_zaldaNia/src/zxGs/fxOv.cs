/*
 * Gathers movement records for bends, ports and edge ends during an edit session, then inserts
 * extra bends so the affected edges keep axis-aligned segments, and later either finalizes or
 * removes them. A session starts with B0yT, which clears every collection, stores the context and
 * raises the initializing event; callers then add records through IxOu, PxOz, mx7W, cx7P, Gx7E,
 * Rx7c and Mx7w. s0yp collects the affected edges, inserts bends on them and raises the
 * initialized event. k0Zj then passes each touched edge still in the graph to its registry's u04l,
 * while C0Z8 removes the bends created here; both end in Reset, which clears state and raises the
 * cleaned-up event. RxO2 and PxOH form a lighter pair that sets and drops the context without
 * changing the flags.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using zaldaNia.Utils;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using System.Windows;
namespace zxGs
{
    public class fxOv
    {
        /// <summary>
        /// Context stored by B0yT or RxO2 and used for every graph lookup; Reset and PxOH set it
        /// back to null.
        /// </summary>
        private ex9E inputModeContext;
        /// <summary>
        /// Assigned in B0yT only when the lookup yields a Tx9x, and read by S0ZI; Reset clears it.
        /// </summary>
        Tx9x editorInputMode;
        /// <summary>
        /// Backing delegates for the three events, invoked by t0ZQ, h0ZB and w0ZM respectively.
        /// </summary>
        private EventHandler<vx7n> cleanedUpHandler;
        private EventHandler<vx7n> initializingHandler;
        private EventHandler<vx7n> initializedHandler;
        /// <summary>
        /// B0yT sets isInitializing, s0yp swaps it for isInitialized, and Reset clears both; the
        /// guards in B0yT and RxO2 and the checks in k0Zj, C0Z8 and fxOX depend on this pair.
        /// </summary>
        bool isInitializing;
        bool enabled;
        /// <summary>
        /// Exposed as Rx7B; when false, S0ZI refuses every edge end.
        /// </summary>
        bool adjustEndPoints;
        bool isInitialized;
        /// <summary>
        /// Records filled by IxOu and cx7P. The records in registeredBendInfos, filled by PxOz, win
        /// over these in v0yh and make IxOu return null for that bend.
        /// </summary>
        readonly Dictionary<WxLX, CxqI> bendInfos = new Dictionary<WxLX, CxqI>();
        readonly Dictionary<WxLX, CxqI> registeredBendInfos = new Dictionary<WxLX, CxqI>();
        /// <summary>
        /// Port records from mx7W; GetEndInfo reads them, and CollectEdges uses them to reach every
        /// edge at the port.
        /// </summary>
        readonly Dictionary<YxZ2, CxqI> portInfos = new Dictionary<YxZ2, CxqI>();
        /// <summary>
        /// Per-edge end records from Gx7E. They take precedence over portInfos unless the port's
        /// owner is in movedPortOwners.
        /// </summary>
        readonly Dictionary<txO9, CxqI> sourceEndInfos = new Dictionary<txO9, CxqI>();
        readonly Dictionary<txO9, CxqI> targetEndInfos = new Dictionary<txO9, CxqI>();
        /// <summary>
        /// Bends inserted during a session via fxOX; C0Z8 removes them from the graph, and X0ZC
        /// treats their owners as touched edges.
        /// </summary>
        readonly List<WxLX> createdBends = new List<WxLX>();
        /// <summary>
        /// Edges queued by gxO1 that X0ZC processes even when no record mentions them.
        /// </summary>
        readonly HashSet<txO9> pendingEdges = new HashSet<txO9>();
        /// <summary>
        /// Owners added by Rx7C; for their ports GetEndInfo ignores per-edge end records, and S0ZI
        /// refuses ends at these nodes.
        /// </summary>
        readonly HashSet<Lx9w> movedPortOwners = new HashSet<Lx9w>();
        /// <summary>
        /// Edges added by Mx7w, whose ends S0ZI never allows to be adjusted.
        /// </summary>
        readonly J3Mk<txO9> lockedEdges = new J3Mk<txO9>();

        /// <summary>
        /// Sets both switches to true, matching their DefaultValue attributes.
        /// </summary>
        public fxOv ()
        {
            this.Enabled = true;
            this.Rx7B = true;
        }

        /// <summary>
        /// Lock-free subscription: build the combined delegate and publish it with CompareExchange;
        /// if another thread changed the field in between, the loop retries with the value
        /// CompareExchange returned. The remove accessor and the other two events follow the same
        /// pattern.
        /// </summary>
        public event EventHandler<vx7n> hx7Z {
            add {
                EventHandler<vx7n> current = this.cleanedUpHandler;
                while (true) {
                    EventHandler<vx7n> oldValue = current;
                    EventHandler<vx7n> newValue = (EventHandler<vx7n>) System.Delegate.Combine(oldValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.cleanedUpHandler, newValue, oldValue);
                    if (ReferenceEquals(current, oldValue))
                        break;
                }
            }
            remove {
                EventHandler<vx7n> current = this.cleanedUpHandler;
                while (true) {
                    EventHandler<vx7n> oldValue = current;
                    EventHandler<vx7n> newValue = (EventHandler<vx7n>) System.Delegate.Remove(oldValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.cleanedUpHandler, newValue, oldValue);
                    if (ReferenceEquals(current, oldValue))
                        break;
                }
            }
        }

        /// <summary>
        /// Raised from B0yT after the context is stored, while jx73 already returns true.
        /// </summary>
        public event EventHandler<vx7n> bx7o {
            add {
                EventHandler<vx7n> current = this.initializingHandler;
                while (true) {
                    EventHandler<vx7n> oldValue = current;
                    EventHandler<vx7n> newValue = (EventHandler<vx7n>) System.Delegate.Combine(oldValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.initializingHandler, newValue, oldValue);
                    if (ReferenceEquals(current, oldValue))
                        break;
                }
            }
            remove {
                EventHandler<vx7n> current = this.initializingHandler;
                while (true) {
                    EventHandler<vx7n> oldValue = current;
                    EventHandler<vx7n> newValue = (EventHandler<vx7n>) System.Delegate.Remove(oldValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.initializingHandler, newValue, oldValue);
                    if (ReferenceEquals(current, oldValue))
                        break;
                }
            }
        }

        /// <summary>
        /// Raised at the end of s0yp, after the bends are inserted and the flags are switched.
        /// </summary>
        public event EventHandler<vx7n> ux79 {
            add {
                EventHandler<vx7n> current = this.initializedHandler;
                while (true) {
                    EventHandler<vx7n> oldValue = current;
                    EventHandler<vx7n> newValue = (EventHandler<vx7n>) System.Delegate.Combine(oldValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.initializedHandler, newValue, oldValue);
                    if (ReferenceEquals(current, oldValue))
                        break;
                }
            }
            remove {
                EventHandler<vx7n> current = this.initializedHandler;
                while (true) {
                    EventHandler<vx7n> oldValue = current;
                    EventHandler<vx7n> newValue = (EventHandler<vx7n>) System.Delegate.Remove(oldValue, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.initializedHandler, newValue, oldValue);
                    if (ReferenceEquals(current, oldValue))
                        break;
                }
            }
        }

        public bool jx73 ()
        {
            return this.isInitializing;
        }

        void SetInitializing (bool value)
        {
            this.isInitializing = value;
        }

        [DefaultValue(true)]
        public bool Enabled {
            get {
                return this.enabled;
            }
            set {
                this.enabled = value;
            }
        }

        [DefaultValue(true)]
        public bool Rx7B {
            get {
                return this.adjustEndPoints;
            }
            set {
                this.adjustEndPoints = value;
            }
        }

        /// <summary>
        /// Empties all nine collections. B0yT and RxO2 call it before storing a new context, so no
        /// record from an earlier session carries over, and Reset calls it when the session ends.
        /// </summary>
        protected virtual void SSl7 ()
        {
            this.bendInfos.Clear();
            this.registeredBendInfos.Clear();
            this.portInfos.Clear();
            this.createdBends.Clear();
            this.sourceEndInfos.Clear();
            this.targetEndInfos.Clear();
            this.movedPortOwners.Clear();
            this.lockedEdges.Clear();
            this.pendingEdges.Clear();
        }

        /// <summary>
        /// Same guards as B0yT, but it only clears the records and stores the context: no flag
        /// changes, no event, and the editor mode is left as it was. PxOH is its counterpart.
        /// </summary>
        internal void RxO2 (ex9E context)
        {
            if (context == null) throw new ArgumentNullException("context");
            if (this.Gx7G()) throw new InvalidOperationException("This context is already initialized.");
            if (this.jx73()) throw new InvalidOperationException("This context is currently being initialized.");

            this.SSl7();
            this.inputModeContext = context;
        }

        /// <summary>
        /// Runs X0ZC when a graph can be found, then drops the context; the collections and the
        /// flags are left untouched.
        /// </summary>
        internal void PxOH ()
        {
            ox6I graph = Xx6i.hx62(this.inputModeContext);
            if (graph != null) {
                this.X0ZC(graph);
            }
            this.inputModeContext = null;
        }

        /// <summary>
        /// The flags are set before the clearing and before the event, so handlers of the
        /// initializing event already see jx73 return true. If the lookup yields no Tx9x,
        /// editorInputMode keeps its previous value.
        /// </summary>
        public virtual void B0yT (ex9E context)
        {
            if (context == null) throw new ArgumentNullException("context");
            if (this.Gx7G()) throw new InvalidOperationException("This context is already initialized.");
            if (this.jx73()) throw new InvalidOperationException("This context is currently being initialized.");
            this.SetInitializing(true);
            this.SetInitialized(false);

            this.SSl7();

            this.inputModeContext = context;

            this.h0ZB(new vx7n(this.inputModeContext));

            Tx9x mode = PxaH.TxaJ<NxC9>(context) as Tx9x;
            if (mode != null) {
                this.editorInputMode = mode;
            }
        }

        protected ex9E Mx7R
        {
            get {
                return this.inputModeContext;
            }
        }
        /// <summary>
        /// The cleaned-up event fires before the context is nulled, so its arguments still carry
        /// the session's context.
        /// </summary>
        void Reset ()
        {
            this.SSl7();

            this.t0ZQ(new vx7n(this.inputModeContext));

            this.SetInitialized(false);
            this.SetInitializing(false);
            this.inputModeContext = null;
            this.editorInputMode = null;
        }

        protected virtual void t0ZQ (vx7n eventArgs)
        {
            if (this.cleanedUpHandler != null)
                this.cleanedUpHandler(this, eventArgs);
        }

        /// <summary>
        /// Does nothing unless s0yp has completed; a session that is only initializing is not
        /// finalized or reset here.
        /// </summary>
        public virtual void k0Zj ()
        {
            if (this.Gx7G()) {
                ox6I graph = Xx6i.hx62(this.inputModeContext);
                if (graph != null) {
                    this.X0ZC(graph);
                }
                this.Reset();
            }
        }

        /// <summary>
        /// Touched edges come from both bend-record maps, the created bends and the pending edges;
        /// the HashSet removes duplicates, and edges that BSo8 no longer reports in the graph are
        /// skipped. Unlike CollectEdges, there is no k0ZN filter here.
        /// </summary>
        protected virtual void X0ZC (ox6I graph)
        {
            HashSet<txO9> edges = new HashSet<txO9>();
            foreach (KeyValuePair<WxLX, CxqI> entry in this.registeredBendInfos) {
                edges.Add(entry.Key.Owner);
            }
            foreach (KeyValuePair<WxLX, CxqI> entry in this.bendInfos) {
                edges.Add(entry.Key.Owner);
            }
            foreach (WxLX bend in this.zx7a) {
                edges.Add(bend.Owner);
            }
            foreach (txO9 edge in this.pendingEdges) {
                edges.Add(edge);
            }
            foreach (txO9 edge in edges) {
                if (graph.BSo8(edge)) {
                    this.L0Zq(graph, edge);
                }
            }
        }

        internal void gxO1 (txO9 edge)
        {
            this.pendingEdges.Add(edge);
        }
        internal void vxOk (ox6I graph, txO9 edge)
        {
            this.L0Zq(graph, edge);
        }

        /// <summary>
        /// Falls back to the shared Mxm9.XxmN when the edge yields no registry.
        /// </summary>
        protected virtual void L0Zq (ox6I graph, txO9 edge)
        {
            Pxm4 registry = this.b0Zi(edge);
            (registry??Mxm9.XxmN).u04l(this.inputModeContext, graph, edge);
        }

        public bool Gx7G ()
        {
            return this.isInitialized;
        }

        void SetInitialized (bool value)
        {
            this.isInitialized = value;
        }

        /// <summary>
        /// Acts only after s0yp has completed. Created bends that are still in the graph are
        /// removed before Reset clears the rest of the state.
        /// </summary>
        public virtual void C0Z8 ()
        {
            if (this.Gx7G()) {
                ox6I graph = Xx6i.hx62(this.inputModeContext);
                if (graph != null) {
                    this.s0ZO(graph, this.zx7a);
                }
                this.createdBends.Clear();
                this.Reset();
            }
        }

        protected virtual void s0ZO (ox6I graph, IEnumerable<WxLX> addedBends)
        {
            foreach (WxLX bend in addedBends) {
                if (graph.BSo8(bend)) {
                    graph.Remove(bend);
                }
            }
        }

        /// <summary>
        /// Bends are inserted while jx73 still returns true, which is why fxOX records them in
        /// createdBends; the flags switch only afterwards.
        /// </summary>
        public virtual void s0yp ()
        {
            if (!this.jx73()) 
                throw new InvalidOperationException("This instance is not currently being initialized.");

            ox6I graph = Xx6i.hx62(this.inputModeContext);
            if (graph != null) {
                this.j0Z7(graph);
            }

            this.SetInitializing(false);
            this.SetInitialized(true);

            this.w0ZM(new vx7n(this.inputModeContext));
        }

        /// <summary>
        /// Each edge gets one orientation per segment and one record per point, both built from the
        /// current bend list before any bend is inserted.
        /// </summary>
        protected virtual void j0Z7 (ox6I graph)
        {
            foreach (txO9 edge in this.CollectEdges(graph)) {
                this.C0ZU(graph, edge, this.GetOrientations(edge), this.v0yh(edge));
            }
        }

        /// <summary>
        /// One orientation per segment: an edge with 2 bends has 3 segments and so gets 3 entries,
        /// from A0Z6 with index 0..2.
        /// </summary>
        IListEnumerable<dx7Y> GetOrientations (txO9 edge)
        {
            dx7Y[] orientations = new dx7Y[edge.Bends.Count + 1];
            for (int i = 0; i < orientations.Length; i++) {
                orientations[i] = this.A0Z6(edge, i);
            }
            return new zxAp<dx7Y>(orientations);
        }

        protected virtual void C0ZU (ox6I graph, txO9 edge, IListEnumerable<dx7Y> orientations, IListEnumerable<CxqI> infos)
        {
            this.InsertBends(graph, edge, orientations, infos, null);
        }

        /// <summary>
        /// Fills null end slots of the caller's array with fixed SxO4 records, so the array itself
        /// is changed. The array needs one slot per point (bends + 2). Bends go into a local list
        /// rather than createdBends, and the returned action removes those still in the graph.
        /// Returns null when no graph is found or the edge is gone.
        /// </summary>
        internal System.Action XxOT (ex9E context, txO9 edge, CxqI[] infos)
        {
            ox6I graph = Xx6i.hx62(context);
            if (graph != null) {
                if ((!graph.BSo8(edge))) {
                    return null;
                }
                if (infos[0] == null) {
                    infos[0] = new SxO4(edge.SourcePort, Uxq4.Fixed);
                }
                if (infos[infos.Length - 1] == null) {
                    infos[infos.Length - 1] = new SxO4(edge.TargetPort, Uxq4.Fixed);
                }
                List<WxLX> addedBends = new List<WxLX>(2);
                this.InsertBends(graph, edge, this.GetOrientations(edge), new zxAp<CxqI>(infos), addedBends);
                return delegate  {
                    foreach (WxLX bend in addedBends) {
                        if (graph.BSo8(bend)) {
                            graph.Remove(bend);
                        }
                    }
                };
            }
            return null;
        }

        /// <summary>
        /// Builds one location per point (source, each bend, target). A null record falls back to
        /// the bend's current location through edges.Bends[index - 1], so both end slots must hold
        /// records, as v0yh and XxOT ensure.
        /// </summary>
        void InsertBends (ox6I graph, txO9 edge, IListEnumerable<dx7Y> orientations, IListEnumerable<CxqI> infos, List<WxLX> addedBends)
        {
            PointD[] locations = new PointD[edge.Bends.Count + 2];
            int infoCount = infos.Count;
            for (int index = 0; index < infoCount; index ++) {
                CxqI info = infos[index];
                if (info != null) {
                    locations[index] = info.lxqX();
                } else {
                    locations[index] = cxou.Ux5E(edge.Bends[index - 1].Location);
                }
            }
            // count is the number of segments. A value of 1 means there are no bends; that single
            // segment touches both ends, so only the source-side insertion runs.
            int count = orientations.Count;
            if (count == 1) {
                if (NeedsBends(orientations[0], infos[0], infos[1])) {
                    this.InsertSourceBends(graph, edge, locations, 0, orientations[0], addedBends);
                }
                return;
            }
            // j counts the bends inserted ahead of the original ones so that later insert indices
            // shift with them; after the source-side pair, j is 2.
            int j = 0;
            if (NeedsBends(orientations[0], infos[0], infos[1])) {
                j = this.InsertSourceBends(graph, edge, locations, j, orientations[0], addedBends);
            }
            // For the bend between segments i-1 and i: skip it if segment i is Orthogonal, if the
            // two orientations differ, or if the bend has its own record.
            for (int i = 1; i < count; ++i) {
                dx7Y o = orientations[i - 1];
                dx7Y p = orientations[i];
                if (p == dx7Y.Orthogonal) {
                    continue;
                }
                if (o != p) {
                    continue;
                }
                if (infos[i] != null) {
                    continue;
                }
                // The i > 1 test keeps the source end slot out of the previous-neighbour check. A
                // bend is inserted at the same location as the existing one, which adds a
                // zero-length segment between two segments of the same orientation.
                if ((i > 1 && infos[i - 1] != null) || (i < infoCount - 1 && infos[i + 1] != null)) {
                    this.RegisterBend(graph.Q0o8(edge, locations[i], i - 1 + j), addedBends);
                    j++;
                }
            }
            // The target side uses the last segment's orientation and the last two records, just
            // as the source side used the first ones.
            if (!NeedsBends(orientations[count - 1], infos[infoCount - 2], infos[infoCount - 1])) {
                return;
            }
            this.InsertTargetBends(graph, edge, locations, orientations[count - 1], addedBends);
        }

        /// <summary>
        /// Outside a session, neither flag is set and the bend is not recorded.
        /// </summary>
        protected void fxOX (WxLX bend)
        {
            if (this.Gx7G()) {
                this.createdBends.Add(bend);
            } else if (this.jx73()) {
                this.createdBends.Add(bend);
            }
        }

        /// <summary>
        /// A non-null list (from XxOT) captures the bend for its undo action; otherwise the bend
        /// goes to createdBends via fxOX.
        /// </summary>
        void RegisterBend (WxLX bend, List<WxLX> addedBends)
        {
            if (addedBends == null) {
                this.fxOX(bend);
            } else {
                addedBends.Add(bend);
            }
        }

        protected IEnumerable<WxLX> zx7a {
            get {
                return this.createdBends;
            }
        }

        /// <summary>
        /// Slot 0 and the last slot always hold end records from GetEndInfo; a bend slot stays null
        /// when neither map has the bend. Example: an edge with 2 bends yields 4 slots, and slots 1
        /// and 2 check registeredBendInfos first.
        /// </summary>
        protected virtual IListEnumerable<CxqI> v0yh (txO9 edge)
        {
            IListEnumerable<WxLX> bends = edge.Bends;
            CxqI[] infos = new CxqI[(bends.Count + 2)];
            infos[0] = this.GetEndInfo(edge, true);
            infos[infos.Length - 1] = this.GetEndInfo(edge, false);
            for (int i = 1; i < infos.Length - 1; i++) {
                WxLX bend = bends[i - 1];
                CxqI info;
                if (!this.registeredBendInfos.TryGetValue(bend, out info)) {
                    if (!this.bendInfos.TryGetValue(bend, out info)) {
                        infos[i] = null;
                        continue;
                    }
                }
                infos[i] = info;
            }
            return new zxAp<CxqI>(infos);
        }

        /// <summary>
        /// With both records present, the answer is the negated F0ZL (horizontal) or D0Zy result.
        /// With only one, bends are needed when its txqm flags include East or West for Horizontal,
        /// or North or South otherwise. With neither record, or for Orthogonal, no bends are
        /// needed.
        /// </summary>
        static bool NeedsBends (dx7Y orientation, [CanBeNull]CxqI first, [CanBeNull]CxqI second)
        {
            if (orientation == dx7Y.Orthogonal) {
                return false;
            }
            if (first != null && second != null) {
                if (orientation == dx7Y.Horizontal) {
                    return !first.F0ZL(second);
                }
                return !first.D0Zy(second);
            }
            if (first != null) {
                if (orientation == dx7Y.Horizontal) {
                    return (first.txqm() & (Uxq4.East | Uxq4.West)) != 0;
                }
                return (first.txqm() & (Uxq4.North | Uxq4.South)) != 0;
            }
            if (second != null) {
                if (orientation == dx7Y.Horizontal) {
                    return (second.txqm() & (Uxq4.East | Uxq4.West)) != 0;
                }
                return (second.txqm() & (Uxq4.North | Uxq4.South)) != 0;
            }
            return false;
        }

        /// <summary>
        /// Order of precedence: if the port's owner is in movedPortOwners, use the port record;
        /// otherwise use the per-edge end record, then the port record. When none exists, a new
        /// fixed ax7D is built from the port.
        /// </summary>
        CxqI GetEndInfo (txO9 edge, bool atSource)
        {
            YxZ2 port = atSource ? edge.SourcePort : edge.TargetPort;
            if (this.movedPortOwners.Contains(port.Owner)) {
                CxqI info;
                if (this.portInfos.TryGetValue(port, out info)) {
                    return info;
                }
                return new ax7D(edge, atSource, Xx6i.yxvw(port), Uxq4.Fixed, Xx6i.wxvx(port));
            }
            Dictionary<txO9, CxqI> dictionary = atSource ? this.sourceEndInfos : this.targetEndInfos;
            CxqI info2;
            if (dictionary.TryGetValue(edge, out info2)) {
                return info2;
            }
            CxqI info3;
            if (this.portInfos.TryGetValue(port, out info3)) {
                return info3;
            }
            return new ax7D(edge, atSource, Xx6i.yxvw(port), Uxq4.Fixed, Xx6i.wxvx(port));
        }

        /// <summary>
        /// Gathers owners of recorded bends, every edge at each recorded port still in the graph,
        /// and edges with end records; each must pass k0ZN, and the set removes duplicates.
        /// </summary>
        IEnumerable<txO9> CollectEdges (ox6I graph)
        {
            HashSet<txO9> edges = new HashSet<txO9>();
            foreach (KeyValuePair<WxLX, CxqI> entry in this.bendInfos) {
                this.AddIfEnabled(edges, entry.Key.Owner);
            }
            foreach (KeyValuePair<WxLX, CxqI> entry in this.registeredBendInfos) {
                this.AddIfEnabled(edges, entry.Key.Owner);
            }
            foreach (KeyValuePair<YxZ2, CxqI> entry in this.portInfos) {
                if (graph.BSo8(entry.Key)) {
                    foreach (txO9 edge in graph.D0lF(entry.Key, Hxv2.All)) {
                        this.AddIfEnabled(edges, edge);
                    }
                }
            }
            foreach (KeyValuePair<txO9, CxqI> entry in this.sourceEndInfos) {
                this.AddIfEnabled(edges, entry.Key);
            }
            foreach (KeyValuePair<txO9, CxqI> entry in this.targetEndInfos) {
                this.AddIfEnabled(edges, entry.Key);
            }
            return edges;
        }

        void AddIfEnabled (HashSet<txO9> edges, txO9 edge)
        {
            if (this.k0ZN(this.Mx7R, edge)) {
                edges.Add(edge);
            }
        }

        /// <summary>
        /// Example: Horizontal, locations[0] = (0,0), locations[1] = (100,40), coordinate 50 gives
        /// bends (50,0) and (50,40), so the route becomes horizontal, vertical, horizontal. Returns
        /// the count increased by 2.
        /// </summary>
        int InsertSourceBends (ox6I graph, txO9 edge, PointD[] locations, int insertedCount, dx7Y orientation, List<WxLX> addedBends)
        {
            double coordinate = this.GetSegmentCoordinate(0, locations, edge, orientation);
            if (orientation == dx7Y.Horizontal) {
                // The bends are inserted at indices 0 and 1 and share the computed coordinate, so
                // together they turn one slanted segment into three straight ones.
                this.RegisterBend(graph.Q0o8(edge, new PointD(coordinate, locations[0].Y), 0), addedBends);
                this.RegisterBend(graph.Q0o8(edge, new PointD(coordinate, locations[1].Y), 1), addedBends);
            } else {
                this.RegisterBend(graph.Q0o8(edge, new PointD(locations[0].X, coordinate), 0), addedBends);
                this.RegisterBend(graph.Q0o8(edge, new PointD(locations[1].X, coordinate), 1), addedBends);
            }
            insertedCount += 2;
            return insertedCount;
        }

        /// <summary>
        /// Picks the coordinate of the perpendicular run between locations[index] and
        /// locations[index + 1]. The source node's box applies only to segment 0 and the target's
        /// only to the last segment; a lone segment uses both. Boxes left unset stay default.
        /// </summary>
        double GetSegmentCoordinate (int index, PointD[] locations, txO9 edge, dx7Y orientation)
        {
            RectD sourceBox = default(RectD);
            bool isFirst = index == 0;
            if (isFirst) {
                var source = Xx6i.wx61(edge);
                if (source != null) {
                    sourceBox = mxor.cxoI(source.Layout);
                }
            }
            RectD targetBox = default(RectD);
            if (index == locations.Length - 2) {
                var target = Xx6i.wx6k(edge);
                if (target != null) {
                    targetBox = mxor.cxoI(target.Layout);
                }
            }
            PointD from = locations[index];
            PointD to = locations[index + 1];
            bool horizontal = orientation == dx7Y.Horizontal;
            double start = horizontal ? from.X : from.Y;
            double end = horizontal ? to.X : to.Y;
            // When Pxrv holds for the two boxes, the plain midpoint is used and the box and grid
            // logic is skipped.
            if (sourceBox.Pxrv(targetBox)) {
                return (start + end) * .5;
            }
            // If the start point lies in the source box, start moves to the box side facing the
            // other end and sourceLimit to the opposite side. Example: horizontal, box X 0..100,
            // from.X 50, end 300 gives start 100, sourceLimit 0, midpoint 200.
            double sourceLimit = start;
            double targetLimit = end;
            if (sourceBox.ExrU(from, 0)) {
                double min = horizontal ? sourceBox.X : sourceBox.Y;
                double max = horizontal ? sourceBox.QxrF : sourceBox.kxrY;
                if (end > max) {
                    start = max;
                    sourceLimit = min;
                } else if (end < min) {
                    start = min;
                    sourceLimit = max;
                }
            }
            // The same adjustment applies at the target box, measured against the already adjusted
            // start.
            if (targetBox.ExrU(to, 0)) {
                double min = horizontal ? targetBox.X : targetBox.Y;
                double max = horizontal ? targetBox.QxrF : targetBox.kxrY;
                if (start > max) {
                    end = max;
                    targetLimit = min;
                } else if (start < min) {
                    end = min;
                    targetLimit = max;
                }
            }
            // Grid snapping applies only when the editor mode has a uxQo, is Enabled and FxCs is
            // nonzero. The midpoint is snapped on the chosen axis, and the result is read back
            // from location after the call.
            if (this.inputModeContext != null) {
                Tx9x graphEditor = PxaH.TxaJ<Tx9x>(this.inputModeContext);
                if (graphEditor != null && graphEditor.uxQo != null && graphEditor.Enabled && graphEditor.FxCs != 0) {
                    bool increasing = end > start;
                    double middle = (start + end) * .5;
                    PxrR location = horizontal ? new PxrR(middle, from.Y) : new PxrR(from.X, middle);
                    graphEditor.uxQo.SnapToGrid(this.inputModeContext, new d3Cp(edge, location), location,
                        horizontal ? ExOf.Grid : ExOf.None, horizontal ? ExOf.None : ExOf.Grid);
                    double snapped = horizontal ? location.X : location.Y;
                    if (isFirst) {
                        // On the first segment, a snapped value that overshoots end is pulled back
                        // by one grid spacing. It is used only if it still lies beyond sourceLimit
                        // in the run's direction; otherwise the midpoint is returned.
                        if (increasing ? snapped - start > end - start : snapped - start < end - start) {
                            double spacing = horizontal ? graphEditor.uxQo.D0yv() : graphEditor.uxQo.t0yH();
                            snapped = increasing ? snapped - spacing : snapped + spacing;
                        }
                        if (increasing ? snapped > sourceLimit : snapped < sourceLimit) {
                            return snapped;
                        }
                    } else {
                        // On the last segment, a value that falls before start is pushed forward
                        // by one spacing and is used only if it stays short of targetLimit.
                        if (increasing ? end - snapped > end - start : end - snapped < end - start) {
                            double spacing = horizontal ? graphEditor.uxQo.D0yv() : graphEditor.uxQo.t0yH();
                            snapped = increasing ? snapped + spacing : snapped - spacing;
                        }
                        if (increasing ? snapped < targetLimit : snapped > targetLimit) {
                            return snapped;
                        }
                    }
                }
            }
            return (start + end) * .5;
        }

        /// <summary>
        /// Uses the last segment, from posA to posB, and passes -1 as the index for both inserted
        /// bends, whereas the source side uses explicit indices 0 and 1.
        /// </summary>
        void InsertTargetBends (ox6I graph, txO9 edge, PointD[] locations, dx7Y orientation, [CanBeNull]List<WxLX> addedBends)
        {
            double start = this.GetSegmentCoordinate(locations.Length - 2, locations, edge, orientation);
            PointD posA = locations[locations.Length - 2];
            PointD posB = locations[locations.Length - 1];
            if (orientation == dx7Y.Horizontal) {
                this.RegisterBend(graph.Q0o8(edge, new PointD(start, posA.Y), -1), addedBends);
                this.RegisterBend(graph.Q0o8(edge, new PointD(start, posB.Y), -1), addedBends);
            } else {
                this.RegisterBend(graph.Q0o8(edge, new PointD(posA.X, start), -1), addedBends);
                this.RegisterBend(graph.Q0o8(edge, new PointD(posB.X, start), -1), addedBends);
            }
        }

        protected virtual void w0ZM (vx7n eventArgs)
        {
            if (this.initializedHandler != null)
                this.initializedHandler(this, eventArgs);
        }

        protected virtual void h0ZB (vx7n eventArgs)
        {
            if (this.initializingHandler != null)
                this.initializingHandler(this, eventArgs);
        }

        /// <summary>
        /// When Enabled, an edge without a registry passes, and one with a registry passes only if
        /// its n04Z agrees. When disabled, every edge is refused.
        /// </summary>
        public virtual bool k0ZN (ex9E context, txO9 edge)
        {
            if (this.Enabled) {
                Pxm4 registry = this.b0Zi(edge);
                return registry == null || registry.n04Z(context, edge);
            }
            return false;
        }

        /// <summary>
        /// Refuses when Rx7B is off, the edge is locked, the end node is in movedPortOwners, or the
        /// editor mode's gxC1 holds and its record for the node is exactly Fixed. Otherwise the
        /// registry decides if there is one and a context is set; else the end is allowed. a
        /// selects source (true) or target.
        /// </summary>
        public virtual bool S0ZI (txO9 edge, bool a)
        {
            if (!this.Rx7B) {
                return false;
            }
            if (this.lockedEdges.Contains(edge)) {
                return false;
            }
            INode node = a ? Xx6i.wx61(edge) : Xx6i.wx6k(edge);
            if (node != null) {
                if (this.movedPortOwners.Contains(node)) {
                    return false;
                }
                if (this.editorInputMode != null && this.editorInputMode.gxC1() && this.editorInputMode.t0yY(node).txqm() == Uxq4.Fixed) {
                    return false;
                }
            }
            Pxm4 registry = this.b0Zi(edge);
            if (registry != null && this.inputModeContext != null) {
                return registry.S0ZI(this.inputModeContext, edge, a);
            }
            return true;
        }

        /// <summary>
        /// The registry comes from the edge's own lookup; overrides can supply another, and every
        /// registry consumer here goes through this method.
        /// </summary>
        protected virtual Pxm4 b0Zi (txO9 edge)
        {
            return PxaH.TxaJ<Pxm4>(edge);
        }

        /// <summary>
        /// The non-short-circuit &amp; evaluates both tests; without a registry or a context, the
        /// orientation comes from Mxm9.nxmQ.
        /// </summary>
        public virtual dx7Y A0Z6 (txO9 edge, int a)
        {
            Pxm4 registry = this.b0Zi(edge);
            if ((registry != null & this.inputModeContext != null))
            {
                return registry.A0Z6(this.inputModeContext, edge, a);
            }
            return Mxm9.nxmQ(edge, a);
        }

        /// <summary>
        /// Returns null once PxOz has registered the bend. Otherwise it reuses or creates a fixed
        /// Gx7u record and overwrites its adjacent links only with the non-null arguments, so a
        /// null argument keeps an existing link.
        /// </summary>
        public CxqI IxOu (WxLX bend, [CanBeNull]CxqI horizontalAdjacentInfo, [CanBeNull]CxqI verticalAdjacentInfo)
        {
            if (this.registeredBendInfos.ContainsKey(bend)) {
                return null;
            }
            CxqI info;
            if (this.bendInfos.TryGetValue(bend, out info)) {
                if (horizontalAdjacentInfo != null) {
                    info.pxqk = horizontalAdjacentInfo;
                }
                if (verticalAdjacentInfo != null) {
                    info.ixqp = verticalAdjacentInfo;
                }
                return info;
            }
            info = new Gx7u(bend, Uxq4.Fixed);
            if (horizontalAdjacentInfo != null) {
                info.pxqk = horizontalAdjacentInfo;
            }
            if (verticalAdjacentInfo != null) {
                info.ixqp = verticalAdjacentInfo;
            }
            this.bendInfos[bend] = info;
            return info;
        }

        /// <summary>
        /// Overwrites any earlier registered record for the bend; the cast throws
        /// InvalidCastException when SxqH is not a WxLX.
        /// </summary>
        public void PxOz (CxqI movementInfo)
        {
            this.registeredBendInfos[(WxLX) movementInfo.SxqH] = movementInfo;
        }

        public void mx7W (CxqI movementInfo)
        {
            this.portInfos[(YxZ2) movementInfo.SxqH] = movementInfo;
        }

        /// <summary>
        /// Merges into an existing record by OR-ing the flags and returns the stored record instead
        /// of the argument. Example: stored East plus incoming North leaves East | North.
        /// </summary>
        public CxqI cx7P (CxqI movementInfo)
        {
            CxqI oldInfo;
            if (this.bendInfos.TryGetValue((WxLX) movementInfo.SxqH, out oldInfo)) {
                oldInfo.Rxqs(oldInfo.txqm() | movementInfo.txqm());
                return oldInfo;
            } else {
                this.bendInfos[(WxLX) movementInfo.SxqH] = movementInfo;
                return movementInfo;
            }
        }

        /// <summary>
        /// a picks the source-side map (true) or the target-side map; a later call for the same
        /// edge and side replaces the earlier record.
        /// </summary>
        public void Gx7E (CxqI movementInfo, bool a)
        {
            if (a) {
                this.sourceEndInfos[(txO9) movementInfo.SxqH] = movementInfo;
            } else {
                this.targetEndInfos[(txO9) movementInfo.SxqH] = movementInfo;
            }
        }

        protected IEnumerable<Lx9w> nx7d {
            get {
                return this.movedPortOwners;
            }
        }

        protected internal IEnumerable<txO9> zx7y {
            get {
                return this.lockedEdges;
            }
        }

        public void Rx7c (Lx9w owner)
        {
            this.movedPortOwners.Add(owner);
        }

        public void Mx7w (txO9 edge)
        {
            this.lockedEdges.Add(edge);
        }

        /// <summary>
        /// Returns null when hx42.jx4p yields no handle; otherwise the handle is wrapped in a new
        /// QSdH.
        /// </summary>
        public static QSdH Yx7x (ex9E context, Lx9w portOwner, bool a)
        {
            hx42 handle = hx42.jx4p(context, portOwner, a);
            if (handle == null) {
                return null;
            }
            return new QSdH(handle);
        }

        /// <summary>
        /// Wraps an fxOv, which may be null, to expose its locked edges and to lock edges.
        /// </summary>
        internal sealed class qxHw
        {
            private readonly fxOv owner;

            internal qxHw (fxOv owner)
            {
                this.owner = owner;
            }

            /// <summary>
            /// Falls back to F3LL&lt;txO9&gt;.h3Ly when there is no owner or its locked-edge set is
            /// not an ICollection.
            /// </summary>
            internal ICollection<txO9> LockedEdges {
                get {
                    ICollection<txO9> edges = this.owner != null ? this.owner.zx7y as ICollection<txO9> : null;
                    if (edges == null) {
                        edges = F3LL<txO9>.h3Ly;
                    }
                    return edges;
                }
            }

            /// <summary>
            /// Locks the edge only while the owner is initializing or initialized; outside a
            /// session the call is ignored.
            /// </summary>
            internal void mxHx (txO9 edge)
            {
                if (this.owner != null && (this.owner.jx73() || this.owner.Gx7G())) {
                    this.owner.Mx7w(edge);
                }
            }
        }
    }
}
