/*
 * Keeps node, edge and label settings that fall back, property by property, to another settings
 * object, and queues per-key callbacks that wait for a node. Each fallback class stores nullable
 * local values. A getter returns the local value when it is set and otherwise reads the object
 * returned by GetDefaults(), which calls the lookup delegate on every read. RYBv and aYBB pick the
 * style or layout parameter for a new item by choosing between sharing one instance and cloning.
 * NodeReferenceResolver collects callbacks per key and fires them with a node on Resolve, or with
 * null from ResolveUnknown for keys never marked known.
 */
namespace jhp8
{
    using FFx7;
    using hYJg;
    using jYJU;
    using mYNx;
    using mYOS;
    using qVCC;
    using qYwf;
    using wYwQ;
    using zaldaNia.Graph;
    using zaldaNia.Graph.LabelModels;
    using zaldaNia.Graph.PortLocationModels;
    using zaldaNia.Graph.Styles;
    using zaldaNia.Input;
    using zaldaNia.Layout;
    using zaldaNia.Layout.Labeling;
    using zaldaNia.Layout.Organic;
    using yYBD;
    using yYMG;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;

    /// <summary>
    /// Any property left unset here reads through to the current lookup result, so later changes to
    /// that source show up here without copying.
    /// </summary>
    internal class FallbackNodeDefaults : tRVk
    {
        /// <summary>
        /// Called on every read and never cached, so the delegate may return a different object
        /// over time.
        /// </summary>
        [Lh03]
        private readonly Func<tRVk> lookup;

        public FallbackNodeDefaults([Lh03] Func<tRVk> lookup) : base()
        {
            this.lookup = lookup;
        }

        public VhLs Style
        {
            get
            {
                // A null local style means the style is unset, so the source's style is used.
                return (style ?? GetDefaults().Style);
            }
            set
            {
                style = value;
            }
        }

        public VhLs RYBv()
        {
            var defaults = GetDefaults();
            // This branch handles a local share flag that differs from the source's while the
            // style itself is inherited. Delegating to defaults.RYBv() would apply the source's
            // flag instead, so the local flag decides. For example, if the source shares and the
            // local flag is false, the shared instance from the source is cloned, so each item
            // gets its own copy.
            if ((style == null) && shareStyleInstance.HasValue && (shareStyleInstance.Value != defaults.ShareStyleInstance))
            {
                if (ShareStyleInstance)
                {
                    return defaults.Style;
                }
                else
                {
                    // The source's RYBv result is cloned. If the source shares, that result is its
                    // Style instance.
                    return (VhLs)defaults.RYBv().Clone();
                }
            }
            else if (ShareStyleInstance)
            {
                // Sharing is on and the flags agree, or a local style exists. The same instance,
                // local or inherited, is handed to every item.
                return Style;
            }
            else if (style != null)
            {
                // Sharing is off and a local style exists, so each call returns a fresh clone.
                return (VhLs)style.Clone();
            }
            else
            {
                // Nothing is set locally that changes the outcome, so the source decides entirely,
                // including its own share-or-clone rule.
                return defaults.RYBv();
            }
        }

        public bool ShareStyleInstance
        {
            get
            {
                return shareStyleInstance ?? GetDefaults().ShareStyleInstance;
            }
            set
            {
                shareStyleInstance = value;
            }
        }

        public WRVc Ports
        {
            get
            {
                return (ports ?? GetDefaults().Ports);
            }
            set
            {
                ports = value;
            }
        }

        public the0 Labels
        {
            get
            {
                return (labels ?? GetDefaults().Labels);
            }
            set
            {
                labels = value;
            }
        }

        public zaldaNia.Geometry.SizeD Size
        {
            get
            {
                // Size is a nullable struct, so "unset" stays distinct from every real size value.
                return size ?? GetDefaults().Size;
            }
            set
            {
                // A value rejected by gRVd.LRVg throws before the field changes, so the previously
                // stored size is kept.
                if(gRVd.LRVg(value)) {
                    throw new ArgumentException("The size must not contain a NaN value.", "value");
                }
                size = value;
            }
        }

        [Lh03]
        protected virtual tRVk GetDefaults()
        {
            return lookup();
        }

        [CanBeNull]
        private VhLs style;

        [CanBeNull]
        private bool? shareStyleInstance;

        [CanBeNull]
        private WRVc ports;

        [CanBeNull]
        private the0 labels;

        [CanBeNull]
        private zaldaNia.Geometry.SizeD? size;
    }
    /// <summary>
    /// Follows the same fallback pattern as FallbackNodeDefaults, without a size.
    /// </summary>
    internal class FallbackEdgeDefaults : lRVJ
    {
        [Lh03]
        private readonly Func<lRVJ> lookup;

        public FallbackEdgeDefaults([Lh03] Func<lRVJ> lookup) : base()
        {
            this.lookup = lookup;
        }

        public Kh8a Style
        {
            get
            {
                return (style ?? GetDefaults().Style);
            }
            set
            {
                style = value;
            }
        }

        public Kh8a RYBv()
        {
            var defaults = GetDefaults();
            // Uses the same rule as the node version. An inherited style with a local share flag
            // that differs from the source's is shared or cloned by the local flag, not the
            // source's.
            if ((style == null) && shareStyleInstance.HasValue && (shareStyleInstance.Value != defaults.ShareStyleInstance))
            {
                if (ShareStyleInstance)
                {
                    return defaults.Style;
                }
                else
                {
                    return (Kh8a)defaults.RYBv().Clone();
                }
            }
            else if (ShareStyleInstance)
            {
                return Style;
            }
            else if (style != null)
            {
                return (Kh8a)style.Clone();
            }
            else
            {
                return defaults.RYBv();
            }
        }

        public bool ShareStyleInstance
        {
            get
            {
                return shareStyleInstance ?? GetDefaults().ShareStyleInstance;
            }
            set
            {
                shareStyleInstance = value;
            }
        }

        public WRVc Ports
        {
            get
            {
                return (ports ?? GetDefaults().Ports);
            }
            set
            {
                ports = value;
            }
        }

        public the0 Labels
        {
            get
            {
                return (labels ?? GetDefaults().Labels);
            }
            set
            {
                labels = value;
            }
        }

        [Lh03]
        protected virtual lRVJ GetDefaults()
        {
            return lookup();
        }

        [CanBeNull]
        private Kh8a style;

        [CanBeNull]
        private bool? shareStyleInstance;

        [CanBeNull]
        private WRVc ports;

        [CanBeNull]
        private the0 labels;
    }
    /// <summary>
    /// Adds a layout parameter and an auto-adjust flag to the fallback pattern. RYBv and aYBB take
    /// the label item and pass it on unchanged to the source.
    /// </summary>
    internal class FallbackLabelDefaults : the0
    {
        [Lh03]
        private readonly Func<the0> lookup;

        public FallbackLabelDefaults([Lh03] Func<the0> lookup) : base()
        {
            this.lookup = lookup;
        }

        public xhEo Style
        {
            get
            {
                return (style ?? GetDefaults().Style);
            }
            set
            {
                style = value;
            }
        }

        public xhEo RYBv(hhES item)
        {
            var defaults = GetDefaults();
            // When the style is inherited but the local share flag differs from the source's, the
            // local flag chooses between the source's Style and a clone of the source's result.
            if ((style == null) && shareStyleInstance.HasValue && (shareStyleInstance.Value != defaults.ShareStyleInstance))
            {
                if (ShareStyleInstance)
                {
                    return defaults.Style;
                }
                else
                {
                    return (xhEo)defaults.RYBv(item).Clone();
                }
            }
            else if (ShareStyleInstance)
            {
                return Style;
            }
            else if (style != null)
            {
                return (xhEo)style.Clone();
            }
            else
            {
                return defaults.RYBv(item);
            }
        }

        public JhF0 aYBB(hhES item)
        {
            var defaults = GetDefaults();
            // Applies the same share-or-clone rule as RYBv, using the separate layout-parameter
            // share flag. The style and layout parameter can therefore be shared independently.
            if ((layoutParameter == null) && shareLayoutParameterInstance.HasValue && (shareLayoutParameterInstance.Value != defaults.ShareLayoutParameterInstance))
            {
                if (ShareLayoutParameterInstance)
                {
                    return defaults.LayoutParameter;
                }
                else
                {
                    return (JhF0)defaults.aYBB(item).Clone();
                }
            }
            else if (ShareLayoutParameterInstance)
            {
                return LayoutParameter;
            }
            else if (layoutParameter != null)
            {
                return (JhF0)layoutParameter.Clone();
            }
            else
            {
                // With no local override, the source chooses the layout parameter for this item.
                return defaults.aYBB(item);
            }
        }

        public bool ShareStyleInstance
        {
            get
            {
                return shareStyleInstance ?? GetDefaults().ShareStyleInstance;
            }
            set
            {
                shareStyleInstance = value;
            }
        }

        public bool ShareLayoutParameterInstance
        {
            get
            {
                return shareLayoutParameterInstance ?? GetDefaults().ShareLayoutParameterInstance;
            }
            set
            {
                shareLayoutParameterInstance = value;
            }
        }

        public bool AutoAdjustPreferredSize
        {
            get
            {
                // An unset flag inherits the source's value on each read.
                return autoAdjustPreferredSize ?? GetDefaults().AutoAdjustPreferredSize;
            }
            set
            {
                autoAdjustPreferredSize = value;
            }
        }

        public JhF0 LayoutParameter
        {
            get
            {
                return (layoutParameter ?? GetDefaults().LayoutParameter);
            }
            set
            {
                layoutParameter = value;
            }
        }

        [Lh03]
        protected virtual the0 GetDefaults()
        {
            return lookup();
        }

        [CanBeNull]
        private xhEo style;

        [CanBeNull]
        private JhF0 layoutParameter;

        [CanBeNull]
        private bool? shareStyleInstance;

        [CanBeNull]
        private bool? shareLayoutParameterInstance;

        [CanBeNull]
        private bool? autoAdjustPreferredSize;
    }

    /// <summary>
    /// Matches callbacks registered under a key with the node that key later resolves to. Keys can
    /// be marked known so that ResolveUnknown spares them.
    /// </summary>
    internal class NodeReferenceResolver
    {
        public void Reset()
        {
            // Reset drops both known keys and waiting callbacks. ClearKnownKeys below keeps the
            // callbacks pending.
            knownKeys.Clear();
            pendingCallbacks.Clear();
        }

        public void ClearKnownKeys()
        {
            knownKeys.Clear();
        }

        /// <summary>
        /// knownKey and key are separate arguments, so a key can be marked known without
        /// registering under it. A null knownKey marks nothing.
        /// </summary>
        public void Register([CanBeNull] object knownKey, [Lh03] object key, [Lh03] Action<INode> callback)
        {
            List<Action<zaldaNia.Graph.INode>> q;
            if (knownKey != null)
            {
                knownKeys.Add(knownKey);
            }
            // Repeated registrations under one key are appended and later run in registration
            // order.
            if (!pendingCallbacks.TryGetValue(key, out q)) {
                q = new List<Action<zaldaNia.Graph.INode>>();
                pendingCallbacks[key] = q;
            }
            q.Add(callback);
        }

        public void ResolveUnknown()
        {
            // ToList takes a snapshot first, because removing entries from the dictionary while
            // enumerating it would throw. For example, with A and B pending and only A known, B is
            // removed and its callbacks get null, while A stays pending.
            foreach(var kvp in pendingCallbacks.Where(kvp => !knownKeys.Contains(kvp.Key)).ToList()) {
                pendingCallbacks.Remove(kvp.Key);
                foreach(var a in kvp.Value) {
                    a(null);
                }
            }
        }

        public void Resolve(object key, INode node)
        {
            List<Action<zaldaNia.Graph.INode>> value;
            if (pendingCallbacks.TryGetValue(key, out value)) {
                // The entry is removed before the callbacks run, so each runs at most once. A
                // second Resolve with the same key then finds nothing.
                pendingCallbacks.Remove(key);
                foreach(var a2 in value) {
                    a2(node);
                }
            }
        }

        /// <summary>
        /// Keys are matched by the object's equality, and each key's list holds every callback
        /// still waiting for that key.
        /// </summary>
        private readonly Dictionary<object, List<Action<zaldaNia.Graph.INode>>> pendingCallbacks = new Dictionary<object, List<Action<zaldaNia.Graph.INode>>>();
        private readonly eR3C<object> knownKeys = new eR3C<object>();
    }
}
