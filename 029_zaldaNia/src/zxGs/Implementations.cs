/*
 * Adapts per-port and per-label state for an edge, for a view graph bound to a master graph, and
 * for value accessors keyed by graph items. EdgePortState sends label, tag, style and parameter
 * changes through its edge state's M3Ew() object, keyed by an MxtV built from whether it is that
 * edge's D3Ej port, and StateView exposes the same state as a YxZ2 with a type Lookup.
 * ViewPortState holds its master port weakly, reads from it, writes through manager.Q3g8, and
 * keeps one view label per master label in a WeakDictionaryMapper. That mapper keys entries by
 * weak references and prunes collected keys on an adaptive schedule. The accessors read and write
 * node layouts, bend locations and port parameters through a W3xJ manager, returning null or doing
 * nothing when g3gZ.BSo8 rejects the item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.GraphML;
using zaldaNia.Utils;

namespace zxGs
{
    /// <summary>
    /// Port state of an edge.
    /// </summary>
    [MarkupExtensionConverter(typeof(yxZv))]
    internal sealed class EdgePortState : SxZH
    {
        /// <summary>
        /// Set after construction through SetEdgeState; while it is null, AddLabel and Remove throw
        /// InvalidOperationException.
        /// </summary>
        private M3Pn edgeState;
        private object tag;
        private INode node;
        /// <summary>
        /// Created on the first H0yo call and returned by every later call.
        /// </summary>
        private StateView lookupView;

        /// <summary>
        /// Takes style and parameter from the source through the base constructor and copies its
        /// tag; the edge state is not carried over.
        /// </summary>
        internal EdgePortState([Fxfb] SxZH source, INode node) : base(source.wSUZ, source.m0yL)
        {
            this.node = node;
            tag = source.Tag;
        }

        internal EdgePortState([Fxfb] YxZ2 source, INode node) : base(source.Style, source.m0yL)
        {
            this.node = node;
            tag = source.Tag;
        }

        /// <summary>
        /// The copy gets this state's style, parameter, tag and node but no edge state, so
        /// SetEdgeState must be called before labels are added or removed.
        /// </summary>
        internal EdgePortState Copy()
        {
            return new EdgePortState((SxZH)this, node);
        }

        internal void SetEdgeState(M3Pn value)
        {
            edgeState = value;
        }

        internal M3Pn EdgeState => edgeState;

        internal INode Node => node;

        public override jxy2 AddLabel(string text, Tx8L layoutParameter, WxZ6 style, SizeD preferredSize, object tag)
        {
            if (edgeState != null)
            {
                // Creation is delegated to M3Ew() under this port's key, and the returned index
                // into r0q0 locates the label state that was just added.
                int index = edgeState.M3Ew().z336(new MxtV(IsSourcePort(), edgeState.b3EE()), style, text,
                    layoutParameter, preferredSize, tag, true);
                return r0q0[index];
            }
            throw new InvalidOperationException("Port state is invalid.");
        }

        public override void Remove(jxy2 label)
        {
            if (edgeState != null)
            {
                // Removes by the label's Vxym() value under the same port key that AddLabel
                // builds.
                edgeState.M3Ew().m33p(new MxtV(IsSourcePort(), edgeState.b3EE()), label.Vxym(), true);
                return;
            }
            throw new InvalidOperationException("Port state is invalid.");
        }

        public override object Tag
        {
            get => tag;
            set
            {
                // Only a different reference leads to an update, and the new value is passed to
                // M3Ew().r3Vm under this port's key.
                if (tag != value)
                {
                    if (edgeState.y3EM() != null)
                    {
                        edgeState.M3Ew().r3Vm(new MxtV(IsSourcePort(), edgeState.b3EE()), value, true);
                    }
                }
            }
        }

        /// <summary>
        /// Besides the constructors, this is the only place that writes the tag field.
        /// </summary>
        internal void SetTagDirectly(object value)
        {
            tag = value;
        }

        internal override void S0yZ(uxZs style)
        {
            // Forwards the style to M3Ew() under this port's key.
            edgeState.M3Ew().s3V6(new MxtV(IsSourcePort(), edgeState.b3EE()), style, true);
        }

        internal override void o0yr(fxZm parameter)
        {
            // Forwards the parameter to M3Ew() under this port's key.
            edgeState.M3Ew().y3VX(new MxtV(IsSourcePort(), edgeState.b3EE()), parameter, true);
        }

        private bool IsSourcePort()
        {
            // Reference comparison with edgeState.D3Ej; the result is the boolean in every MxtV
            // key this class builds, and EdgePortLocationAccessor uses the same flag to choose
            // D3Ej over c3Ea.
            return this == edgeState.D3Ej;
        }

        /// <summary>
        /// Hands out one cached StateView, so repeated calls return the same instance.
        /// </summary>
        public override YxZ2 H0yo()
        {
            if (lookupView == null)
            {
                lookupView = new StateView(this);
            }
            return lookupView;
        }

        /// <summary>
        /// Read and lookup view of the outer port state.
        /// </summary>
        [MarkupExtensionConverter(typeof(yxZv))]
        private class StateView : YxZ2, zxZu, GxZi, VxaX, Mxyi
        {
            /// <summary>
            /// The outer class instance.
            /// </summary>
            private readonly EdgePortState outer;

            public StateView(EdgePortState outer)
            {
                // Keeps only the outer state; every member reads or writes its fields on demand.
                this.outer = outer;
            }

            public uxZs Style
            {
                get => outer.wSUZ;
            }

            public void a(uxZs style)
            {
                outer.wSUZ = style;
            }

            public fxZm h0yy()
            {
                return outer.m0yL;
            }

            public void a(fxZm parameter)
            {
                outer.m0yL = parameter;
            }

            public Lx9w Owner
            {
                get => outer.node;
            }

            public object Tag
            {
                get => outer.Tag;
                set => outer.Tag = value;
            }

            public IListEnumerable<sxyv> Labels
            {
                get
                {
                    // Builds a new projection over outer.r0q0 on each read, mapping each label
                    // through Yxys().
                    return new z3SC<jxy2, sxyv>(outer.r0q0, label => label.Yxys());
                }
            }

            /// <summary>
            /// Answers Mxyi with the view itself and both SxZH and EdgePortState with the outer
            /// state, so a caller holding only the YxZ2 can reach the port state; any other type
            /// yields null.
            /// </summary>
            public object Lookup(Type type)
            {
                if (type == typeof(Mxyi))
                {
                    return this;
                }
                if (type == typeof(SxZH))
                {
                    return outer;
                }
                if (type == typeof(EdgePortState))
                {
                    return outer;
                }
                return null;
            }
        }
    }

    /// <summary>
    /// Port state of the view graph that is bound to a port state of the master graph.
    /// </summary>
    internal sealed class ViewPortState : SxZH
    {
        /// <summary>
        /// The associated port state of the master graph.
        /// </summary>
        private readonly WeakReference masterReference;
        /// <summary>
        /// Supplies Q3g8, through which writes to the master and label additions and removals go.
        /// </summary>
        private W3xJ manager;
        /// <summary>
        /// Maps label state of the master graph to label state of the view graph.
        /// </summary>
        private WeakDictionaryMapper<sxyv, jxy2> labelMap;

        /// <summary>
        /// Initial style and parameter come from the master; afterwards the overridden getters read
        /// the master directly.
        /// </summary>
        internal ViewPortState(YxZ2 master, W3xJ manager) : base(master.Style, master.m0yL)
        {
            masterReference = new WeakReference(master);
            this.manager = manager;
        }

        /// <summary>
        /// Null once the master has been collected; most members check this first and throw
        /// InvalidOperationException.
        /// </summary>
        internal YxZ2 Master => masterReference.Target as YxZ2;

        public override fxZm h0yy()
        {
            if (Master == null)
            {
                throw new InvalidOperationException("This view state is not bound to a master port anymore.");
            }
            return Master.m0yL;
        }

        public override void a0yl(fxZm parameter)
        {
            if (Master == null)
            {
                throw new InvalidOperationException("This view state is not bound to a master port anymore.");
            }
            // The master is changed through Q3g8 rather than by setting its field here.
            manager.Q3g8.v0oZ(Master, parameter);
        }

        /// <summary>
        /// Does nothing; h0yy reads the parameter from the master and a0yl writes it through Q3g8.
        /// </summary>
        internal override void o0yr(fxZm parameter)
        {
        }

        public override uxZs SSUl()
        {
            if (Master == null)
            {
                throw new InvalidOperationException("This view state is not bound to a master port anymore.");
            }
            return Master.Style;
        }

        public override void TSUr(uxZs style)
        {
            if (Master == null)
            {
                throw new InvalidOperationException("This view state is not bound to a master port anymore.");
            }
            manager.Q3g8.o0oj(Master, style);
        }

        /// <summary>
        /// Does nothing; SSUl reads the style from the master and TSUr writes it through Q3g8.
        /// </summary>
        internal override void S0yZ(uxZs style)
        {
        }

        public override object Tag
        {
            get
            {
                if (Master == null)
                {
                    throw new InvalidOperationException(
                        "This view state is not bound to a master port anymore.");
                }
                return Master.Tag;
            }
            set
            {
                if (Master == null)
                {
                    throw new InvalidOperationException(
                        "This view state is not bound to a master port anymore.");
                }
                Master.Tag = value;
            }
        }

        public override jxy2 AddLabel(string text, Tx8L layoutParameter, WxZ6 style, SizeD preferredSize, object tag)
        {
            if (Master == null)
            {
                throw new
                    InvalidOperationException("This view state is not bound to a master port anymore.");
            }
            // Adds the label to the master through Q3g8, then returns the view label mapped to the
            // new master label.
            return GetViewLabel(manager.Q3g8.AddLabel(Master, text, layoutParameter, style, preferredSize, tag));
        }

        public override void Remove(jxy2 label)
        {
            if (labelMap != null)
            {
                // Searches the master's labels for the one whose mapped view label is this exact
                // instance; the mapper returns its default for unknown keys, which matches no
                // existing label.
                foreach (sxyv masterLabel in Master.Labels)
                {
                    if (labelMap[masterLabel] == label)
                    {
                        // The mapping is dropped before the master label is removed, so
                        // GetViewLabel will not return this view label again.
                        labelMap.RemoveValue(masterLabel);
                        manager.Q3g8.Remove(masterLabel);
                        return;
                    }
                }
            }
            // Reached when no label map exists yet or no master label maps to the given view
            // label.
            throw new ArgumentException("The label state is not contained in this port state.",
                "label");
        }

        public override IListEnumerable<jxy2> n0qe()
        {
            // Returns a live wrapper, so its Count and contents follow the master's labels on each
            // access.
            return new LabelList(this);
        }

        public override void A0qM()
        {
            // Copies the labels into a list first, so the loop runs over a snapshot instead of
            // Master.Labels itself.
            var labels = Master.Labels.ToList();

            foreach (var label in labels)
            {
                manager.Q3g8.Remove(label);
            }
        }

        /// <summary>
        /// Returns the mapped view label for a master label, creating the map and the label on
        /// first need, so repeated reads of one master label yield the same jxy2 instance. Example:
        /// the first read of a label misses, builds a jxy2 and stores it; the second read finds it.
        /// Because keys are held weakly, an entry can vanish once its master label is collected.
        /// </summary>
        private jxy2 GetViewLabel(sxyv masterLabel)
        {
            jxy2 viewLabel;
            if (labelMap != null)
            {
                viewLabel = labelMap[masterLabel];
            }
            else
            {
                labelMap = new WeakDictionaryMapper<sxyv, jxy2>();
                viewLabel = null;
            }
            if (viewLabel == null)
            {
                viewLabel = new jxy2(this, manager, masterLabel);
                labelMap[masterLabel] = viewLabel;
            }
            return viewLabel;
        }

        public override YxZ2 H0yo()
        {
            return Master;
        }

        private class LabelList : IListEnumerable<jxy2>
        {
            private readonly ViewPortState owner;

            public LabelList(ViewPortState owner)
            {
                this.owner = owner;
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            public IEnumerator<jxy2> GetEnumerator()
            {
                YxZ2 master = owner.Master;
                // An empty enumerator is used when the master is gone or has no labels, so
                // LabelEnumerator is only built with a live master.
                if (master != null && master.Labels.Count != 0)
                {
                    return new LabelEnumerator(owner);
                }
                return EmptyEnumerator<jxy2>.Instance;
            }

            public int Count
            {
                get
                {
                    if (owner.labelMap != null)
                    {
                        // Reading Empty counts as a mapper access and may run its cleanup of
                        // collected keys; the result is discarded.
                        _ = owner.labelMap.Empty;
                    }
                    YxZ2 master = owner.Master;
                    if (master != null)
                    {
                        return master.Labels.Count;
                    }
                    return 0;
                }
            }

            public jxy2 this[int index]
            {
                get
                {
                    YxZ2 master = owner.Master;
                    if (master == null)
                    {
                        throw new InvalidOperationException(
                            "This folder node state is not bound to a master node anymore.");
                    }
                    // Indexes the master's labels and maps the result, creating the view label on
                    // first access.
                    return owner.GetViewLabel(master.Labels[index]);
                }
            }
        }

        private sealed class LabelEnumerator : IEnumerator<jxy2>
        {
            private readonly IEnumerator<sxyv> masterEnumerator;
            private readonly ViewPortState owner;

            public LabelEnumerator(ViewPortState owner)
            {
                this.owner = owner;
                // Takes the master's enumerator at once; LabelList only constructs this after
                // checking that Master is not null.
                masterEnumerator = owner.Master.Labels.GetEnumerator();
            }

            public void Dispose()
            {
                masterEnumerator.Dispose();
            }

            public bool MoveNext()
            {
                return masterEnumerator.MoveNext();
            }

            public void Reset()
            {
                masterEnumerator.Reset();
            }

            object IEnumerator.Current => Current;

            /// <summary>
            /// Maps on every read of Current, so each read goes through the label map.
            /// </summary>
            public jxy2 Current => owner.GetViewLabel(masterEnumerator.Current);
        }
    }

    /// <summary>
    /// Enumerator over no elements.
    /// </summary>
    internal sealed class EmptyEnumerator<T> : IEnumerator<T>
    {
        /// <summary>
        /// Private so that Instance is the only object; it holds no state, so one per T is shared.
        /// </summary>
        private EmptyEnumerator()
        {
        }

        public T Current
        {
            // Throws because there is never a current element; MoveNext always returns false.
            get { throw new InvalidOperationException(); }
        }

        public void Dispose()
        {
        }

        public bool MoveNext()
        {
            return false;
        }

        public void Reset()
        {
        }

        object IEnumerator.Current
        {
            get { throw new InvalidOperationException(); }
        }

        /// <summary>
        /// Singleton instance.
        /// </summary>
        [Fxfb]
        public static readonly IEnumerator<T> Instance = new EmptyEnumerator<T>();
    }
}

namespace zaldaNia.Graph
{
    /// <summary>
    /// Maps keys to values while holding keys only through weak references, so an entry does not
    /// keep its key alive; missing keys read as C30q. A null key is kept in separate fields because
    /// WeakKey calls the key's GetHashCode.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
    public class WeakDictionaryMapper<K, V> : zxGs.V3BR<K, V> where K : class
    {
        [zxGs.Fxfb]
        private readonly IDictionary<WeakKey<K>, V> dictionary;
        /// <summary>
        /// Value for the null key, meaningful only while hasNullKey is true.
        /// </summary>
        [zxGs.CanBeNull]
        private V nullKeyValue;
        [zxGs.CanBeNull]
        private V defaultValue;
        private bool hasNullKey;
        /// <summary>
        /// Counts hits, writes and removals since the last cleanup; Cleanup scans once it exceeds
        /// cleanupThreshold.
        /// </summary>
        private int accessCount;

        /// <summary>
        /// Returned for missing keys and for the null key when none is set; OSoj and removal of the
        /// null key copy it into nullKeyValue.
        /// </summary>
        [zxGs.CanBeNull]
        public V C30q
        {
            get => defaultValue;
            set => defaultValue = value;
        }

        /// <summary>
        /// Starts at 32, doubles when a cleanup removes little and halves, never below 32, when it
        /// removes much.
        /// </summary>
        private int cleanupThreshold = 32;

        public WeakDictionaryMapper()
        {
            dictionary = new Dictionary<WeakKey<K>, V>();
        }

        /// <summary>
        /// Counts as an access and may run Cleanup first; below the threshold, entries whose keys
        /// were collected still count as present.
        /// </summary>
        public bool Empty
        {
            get
            {
                accessCount++;
                Cleanup();
                return dictionary.Count == 0 && !hasNullKey;
            }
        }

        /// <summary>
        /// Clears entries and the null key and restarts the access count, but keeps
        /// cleanupThreshold and C30q.
        /// </summary>
        public virtual void OSoj()
        {
            nullKeyValue = defaultValue;
            hasNullKey = false;
            dictionary.Clear();
            accessCount = 0;
        }

        /// <summary>
        /// A null key does not count as an access; other writes count but do not run Cleanup, which
        /// waits for the next hit, removal or Empty check.
        /// </summary>
        private void SetValue([zxGs.CanBeNull] K key, [zxGs.CanBeNull] V value)
        {
            if (Equals(key, null))
            {
                nullKeyValue = value;
                hasNullKey = true;
                return;
            }
            dictionary[new WeakKey<K>(key)] = value;
            accessCount++;
        }

        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public void RemoveValue([zxGs.CanBeNull] K key)
        {
            // Resetting to the default leaves the null key as after OSoj, so a later read returns
            // C30q.
            if (Equals(key, null))
            {
                nullKeyValue = defaultValue;
                hasNullKey = false;
                return;
            }
            // A temporary WeakKey finds the stored entry because it carries the same hash code and
            // compares equal by target.
            dictionary.Remove(new WeakKey<K>(key));
            accessCount++;
            Cleanup();
        }

        private void Cleanup()
        {
            // Scans only when more than 16 entries exist, collecting dead keys first and removing
            // them afterwards, because a Dictionary must not change while it is being enumerated.
            if (accessCount > cleanupThreshold)
            {
                int removed = 0;
                if (dictionary.Count > 16)
                {
                    var deadEntries = new List<KeyValuePair<WeakKey<K>, V>>();
                    foreach (KeyValuePair<WeakKey<K>, V> entry in dictionary)
                    {
                        if (!entry.Key.IsAlive)
                        {
                            deadEntries.Add(entry);
                        }
                    }
                    removed = deadEntries.Count;
                    foreach (KeyValuePair<WeakKey<K>, V> entry in deadEntries)
                    {
                        dictionary.Remove(entry);
                    }
                }
                // Tunes the schedule using the count left after removal. Example: 100 entries with
                // 2 dead leave 98, and 2 < 4.9 doubles the threshold from 32 to 64; 100 with 60
                // dead leave 40, and 60 > 20 halves it, floored at 32. With 16 or fewer entries
                // removed stays 0, so the threshold doubles unless the dictionary is empty.
                if (removed < dictionary.Count * 0.05)
                {
                    // The doubling is capped at a fixed limit before the cast back to int.
                    cleanupThreshold = (int)Math.Min(cleanupThreshold * 2, 858993458.8000001);
                }
                else if (removed > dictionary.Count * 0.5)
                {
                    cleanupThreshold = Math.Max(cleanupThreshold / 2, 32);
                }
                // Resets the counter so the next scan waits for another threshold's worth of
                // accesses.
                accessCount = 0;
            }
        }

        [zxGs.CanBeNull]
        private V GetValue([zxGs.CanBeNull] K key)
        {
            // A miss returns C30q without counting as an access; only hits advance the cleanup
            // schedule.
            if (Equals(key, null))
            {
                if (!hasNullKey)
                {
                    return defaultValue;
                }
                return nullKeyValue;
            }
            V value;
            if (!dictionary.TryGetValue(new WeakKey<K>(key), out value))
            {
                return defaultValue;
            }
            accessCount++;
            Cleanup();
            return value;
        }

        [zxGs.CanBeNull]
        public V this[[zxGs.CanBeNull] K key]
        {
            get => GetValue(key);
            set => SetValue(key, value);
        }

        /// <summary>
        /// The hash code is captured at construction so it stays the same after the target is
        /// collected, keeping the entry in the bucket it was stored in.
        /// </summary>
        internal struct WeakKey<TKey> where TKey : class
        {
            private readonly WeakReference reference;
            private readonly int hashCode;

            public WeakKey(TKey key)
            {
                reference = new WeakReference(key);
                hashCode = key.GetHashCode();
            }

            public TKey Target => (TKey)reference.Target;

            public bool IsAlive => reference.IsAlive;

            public bool Equals(WeakKey<TKey> other)
            {
                // Compares the current targets with object.Equals, so a new key for the same
                // object matches a stored one.
                return object.Equals(other.Target, Target);
            }

            public override bool Equals(object obj)
            {
                if (obj == null)
                {
                    return false;
                }
                // Only exact WeakKey<TKey> values can compare equal; any other type returns false.
                if (obj.GetType() != typeof(WeakKey<TKey>))
                {
                    return false;
                }
                return Equals((WeakKey<TKey>)obj);
            }

            public override int GetHashCode()
            {
                return hashCode;
            }
        }
    }
}

namespace zxGs
{
    /// <summary>
    /// Accessor for the layout of a node.
    /// </summary>
    internal sealed class NodeLayoutAccessor : DxD7
    {
        private readonly W3xJ manager;

        public NodeLayoutAccessor(W3xJ manager)
        {
            this.manager = manager;
        }

        /// <summary>
        /// Returns null when g3gZ.BSo8 rejects the node; otherwise builds a new RectD from the
        /// layout's X, Y, Width and Height.
        /// </summary>
        public object L04x(object key)
        {
            INode node = (INode)key;
            if (!manager.g3gZ.BSo8(node))
            {
                return null;
            }
            GxoV layout = manager.j0CF(node).Layout;
            return new RectD(layout.X, layout.Y, layout.Width, layout.Height);
        }

        /// <summary>
        /// Nodes rejected by g3gZ.BSo8 are ignored; the key must be an INode and the value a RectD,
        /// or the casts throw.
        /// </summary>
        public void y043(object key, object value)
        {
            INode node = (INode)key;
            if (manager.g3gZ.BSo8(node))
            {
                RectD layout = (RectD)value;
                manager.n33F(node, layout, false);
            }
        }

        /// <summary>
        /// Equality is object.Equals, so boxed values compare through their own Equals.
        /// </summary>
        public bool M04V(object a, object value)
        {
            return object.Equals(a, value);
        }
    }

    /// <summary>
    /// Accessor for the location of a bend.
    /// </summary>
    internal sealed class BendLocationAccessor : DxD7
    {
        private readonly W3xJ manager;

        public BendLocationAccessor(W3xJ manager)
        {
            this.manager = manager;
        }

        public object L04x(object key)
        {
            ext0 bend = (ext0)key;
            // Validity is checked on the bend's QxtM.KxYn rather than on the bend itself.
            if (!manager.g3gZ.BSo8(bend.QxtM.KxYn))
            {
                return null;
            }
            M3Pn edgeState = manager.c0Ct(bend.QxtM);
            // A bend index at or past the W3EG count yields a NaN point instead of throwing.
            // Example: with 2 entries in W3EG, sxte 2 gives (NaN, NaN).
            if (edgeState.W3EG.Count <= bend.sxte)
            {
                return new PointD(double.NaN, double.NaN);
            }
            var location = edgeState.W3EG[bend.sxte].Location;
            return new PointD(location.X, location.Y);
        }

        public void y043(object key, object value)
        {
            ext0 bend = (ext0)key;
            if (!manager.g3gZ.BSo8(bend.QxtM.KxYn))
            {
                return;
            }
            PointD location = (PointD)value;
            // A NaN coordinate, as L04x returns for a missing bend, makes the write a no-op, so
            // writing such a value back changes nothing.
            if (double.IsNaN(location.X))
            {
                return;
            }
            if (double.IsNaN(location.Y))
            {
                return;
            }
            // The index is checked again because the edge may have lost bends since the value was
            // read.
            if (manager.c0Ct(bend.QxtM).W3EG.Count <= bend.sxte)
            {
                return;
            }
            manager.V33Y(bend, location, false);
        }

        public bool M04V(object a, object value)
        {
            return object.Equals(a, value);
        }
    }

    /// <summary>
    /// Accessor for the location parameter of an edge port.
    /// </summary>
    internal sealed class EdgePortLocationAccessor : DxD7
    {
        private readonly W3xJ manager;

        public EdgePortLocationAccessor(W3xJ manager)
        {
            this.manager = manager;
        }

        public object L04x(object key)
        {
            MxtV portKey = (MxtV)key;
            if (!manager.g3gZ.BSo8(portKey.b().KxYn))
            {
                return null;
            }
            M3Pn edgeState = manager.c0Ct(portKey.b());
            // The key's a() result selects D3Ej when true and c3Ea otherwise; EdgePortState builds
            // its keys with true for its D3Ej port.
            SxZH portState = portKey.a() ? edgeState.D3Ej : edgeState.c3Ea;
            return portState.m0yL;
        }

        public void y043(object key, object value)
        {
            MxtV portKey = (MxtV)key;
            if (manager.g3gZ.BSo8(portKey.b().KxYn))
            {
                fxZm parameter = (fxZm)value;
                // The write goes through the manager under the same MxtV key rather than to the
                // port state directly.
                manager.y3VX(portKey, parameter, false);
            }
        }

        public bool M04V(object a, object value)
        {
            return object.Equals(a, value);
        }
    }

    /// <summary>
    /// Accessor for the location parameter of a node port.
    /// </summary>
    internal sealed class NodePortLocationAccessor : DxD7
    {
        private readonly W3xJ manager;

        public NodePortLocationAccessor(W3xJ manager)
        {
            this.manager = manager;
        }

        public object L04x(object key)
        {
            YxZ2 port = (YxZ2)key;
            if (!manager.g3gZ.BSo8(port))
            {
                return null;
            }
            // Passes the port to k3Sv on its owner's j0CF state and returns the m0yL of the
            // result.
            return manager.j0CF((INode)port.Owner).k3Sv(port).m0yL;
        }

        public void y043(object key, object value)
        {
            YxZ2 port = (YxZ2)key;
            if (!manager.g3gZ.BSo8(port))
            {
                return;
            }
            fxZm parameter = (fxZm)value;
            // Ports rejected by g3gZ.BSo8 are ignored; the value must be an fxZm or the cast
            // throws.
            manager.Q3Vn(port, parameter, false);
        }

        public bool M04V(object a, object value)
        {
            return object.Equals(a, value);
        }
    }

    /// <summary>
    /// Read-only list with exactly one element.
    /// </summary>
    internal sealed class SingletonList<T> : IList<T> where T : class
    {
        internal readonly T element;

        public SingletonList(T element)
        {
            this.element = element;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return new SingleItemEnumerator<T>(element);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new SingleItemEnumerator<T>(element);
        }

        public int Count => 1;

        public void Add(T item)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        public bool Contains(T item)
        {
            // Uses reference comparison, since T is constrained to class; an equal but distinct
            // object is not contained.
            return element == item;
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            // Writes the single element at arrayIndex, relying on the array's own bounds check.
            array[arrayIndex] = element;
        }

        public bool Remove(T item)
        {
            throw new NotSupportedException();
        }

        public bool IsReadOnly => true;

        public int IndexOf(T item)
        {
            // Reference comparison as in Contains, so only the stored instance has index 0.
            if (item != element)
            {
                return -1;
            }
            return 0;
        }

        public void Insert(int index, T item)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        public T this[int index]
        {
            get
            {
                if (index == 0)
                {
                    return element;
                }
                // Any index other than 0 throws, matching Count of 1.
                throw new IndexOutOfRangeException("Index must be '0'.");
            }
            set
            {
                throw new NotSupportedException();
            }
        }
    }

    /// <summary>
    /// Read-only list without elements.
    /// </summary>
    internal sealed class EmptyList<T> : IList<T>
    {
        private EmptyList()
        {
        }

        public void Add(T item)
        {
            throw new NotSupportedException("This is an empty collection.");
        }

        /// <summary>
        /// Clear, Remove and CopyTo succeed as no-ops, while Add, Insert and RemoveAt throw.
        /// </summary>
        public void Clear()
        {
        }

        public bool Contains(T item)
        {
            return false;
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
        }

        public bool Remove(T item)
        {
            return false;
        }

        public int Count => 0;

        public bool IsReadOnly => true;

        public IEnumerator<T> GetEnumerator()
        {
            // Shares the singleton empty enumerator instead of allocating one per call.
            return EmptyEnumerator<T>.Instance;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int IndexOf(T item)
        {
            return -1;
        }

        public void Insert(int index, T item)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        public T this[int index]
        {
            get
            {
                // Every index is out of range, so reads always throw.
                throw new ArgumentOutOfRangeException(nameof(index), index, "This list is always empty.");
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Singleton instance.
        /// </summary>
        public static readonly IList<T> Instance = new EmptyList<T>();
    }
}
