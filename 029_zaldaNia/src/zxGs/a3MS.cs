using System.Collections.Generic;

namespace zxGs
{
    /// <summary>
    /// A property storage that keeps its own properties and falls back to the storage
    /// of the owner's model. Properties from the model's storage are wrapped so that
    /// keys are resolved to the items that are managed by the owner.
    /// </summary>
    class a3MS : b3S5
    {
        private readonly e3E1 owner;
        private readonly a3BG localStorage;

        /// <summary>
        /// Creates a new instance of this class for <paramref name="storage"/>.
        /// </summary>
        /// <param name="storage">the model of the storage</param>
        public a3MS(e3E1 storage)
        {
            owner = storage;
            localStorage = new a3BG();
        }

        /// <summary>
        /// Gets the property from this storage that corresponds to
        /// <paramref name="key"/>.
        /// </summary>
        /// <typeparam name="TKey">the type of the property's keys.</typeparam>
        /// <typeparam name="TValue">the type of the values the property contains.</typeparam>
        /// <param name="key">The property for this key is returned.</param>
        /// <returns>null if no property is available for <paramref name="key"/></returns>
        public V3BR<TKey, TValue> e0qc<TKey, TValue>(object key)
        {
            // Locally set properties take precedence over the model's storage and are returned
            // unwrapped.
            var result = localStorage.e0qc<TKey, TValue>(key);
            if (result != null) return result;

            var modelStorage = GetModelStorage();
            if (modelStorage != null)
            {
                result = modelStorage.e0qc<TKey, TValue>(key);
                if (result != null)
                {
                    // Only maps from the model storage are wrapped, so their keys resolve to the
                    // items managed by owner.
                    return WrapMap(result);
                }
            }
            return null;
        }

        private V3BR<TKey, TValue> WrapMap<TKey, TValue>(V3BR<TKey, TValue> map)
        {
            var keyType = typeof (TKey);
            // ManagedMap requires a reference-type key, so each supported key type is matched by
            // name and cast through object. Any other key type is returned unwrapped.
            if (keyType == typeof (GxZi))
            {
                return (V3BR<TKey, TValue>) (object) new ManagedMap<GxZi, TValue>(owner, (V3BR<GxZi, TValue>) (object) map);
            }
            if (keyType == typeof (VxaX))
            {
                return (V3BR<TKey, TValue>) (object) new ManagedMap<VxaX, TValue>(owner, (V3BR<VxaX, TValue>) (object) map);
            }
            if (keyType == typeof (object))
            {
                return (V3BR<TKey, TValue>) (object) new ManagedMap<object, TValue>(owner, (V3BR<object, TValue>) (object) map);
            }
            if (keyType == typeof (zaldaNia.Graph.INode))
            {
                return (V3BR<TKey, TValue>) (object) new ManagedMap<zaldaNia.Graph.INode, TValue>(owner, (V3BR<zaldaNia.Graph.INode, TValue>) (object) map);
            }
            if (keyType == typeof (txO9))
            {
                return (V3BR<TKey, TValue>) (object) new ManagedMap<txO9, TValue>(owner, (V3BR<txO9, TValue>) (object) map);
            }
            if (keyType == typeof (YxZ2))
            {
                return (V3BR<TKey, TValue>) (object) new ManagedMap<YxZ2, TValue>(owner, (V3BR<YxZ2, TValue>) (object) map);
            }
            if (keyType == typeof (sxyv))
            {
                return (V3BR<TKey, TValue>) (object) new ManagedMap<sxyv, TValue>(owner, (V3BR<sxyv, TValue>) (object) map);
            }
            if (keyType == typeof (WxLX))
            {
                return (V3BR<TKey, TValue>) (object) new ManagedMap<WxLX, TValue>(owner, (V3BR<WxLX, TValue>) (object) map);
            }
            if (keyType == typeof (zxZu))
            {
                return (V3BR<TKey, TValue>) (object) new ManagedMap<zxZu, TValue>(owner, (V3BR<zxZu, TValue>) (object) map);
            }
            if (keyType == typeof (Lx9w))
            {
                return (V3BR<TKey, TValue>) (object) new ManagedMap<Lx9w, TValue>(owner, (V3BR<Lx9w, TValue>) (object) map);
            }
            return map;
        }

        /// <summary>
        /// Sets a new property for <paramref name="key"/>. This overrides any <see cref="V3BR{TKey, TValue}"/>
        /// provided by the model of the storage.
        /// </summary>
        /// <typeparam name="TKey">the type of the property's keys.</typeparam>
        /// <typeparam name="TValue">the type of the values the property contains.</typeparam>
        /// <param name="key">The property is registered for this key.</param>
        /// <param name="map">The property. If this is set to <code>null</code> the property for <paramref name="key"/> is removed.</param>
        public void P0qw<TKey, TValue>(object key, V3BR<TKey, TValue> map)
        {
            localStorage.P0qw(key, map);
        }

        /// <summary>
        /// Removes any property that is registered for <paramref name="key"/>.
        /// </summary>
        /// <param name="key">The property that needs to be removed.</param>
        public void q0qx(object key)
        {
            localStorage.q0qx(key);
        }

        /// <summary>
        /// Gets an enumerable containing distinct keys for all registered properties, including those
        /// that are provided by the model of this storage.
        /// </summary>
        public IEnumerable<object> p0qV()
        {
            var modelStorage = GetModelStorage();
            if (modelStorage != null)
            {
                // Model keys come first, and local keys are added to the same collection, which
                // the summary promises holds distinct keys.
                var result = new J3Mk<object>(modelStorage.d0q3);
                result.a(localStorage.p0qV());
                return result;
            }
            return localStorage.p0qV();
        }

        private b3S5 GetModelStorage()
        {
            // This is evaluated on every call, so the storage follows whatever the owner's model
            // currently provides, and may be null.
            return PxaH.TxaJ<b3S5>(owner.v3x0.g3gZ);
        }

        /// <summary>
        /// Gets the universal identifier for <paramref name="key"/>. If no identifier is registered then
        /// the identifier of the model's storage is used.
        /// </summary>
        /// <returns>the identifier or <code>null</code> if no explicit identifier is set.</returns>
        public y3Bj M0qg(object key)
        {
            y3Bj result = localStorage.M0qg(key);
            if (result != null)
            {
                return result;
            }
            // GetModelStorage can be null, in which case no identifier is available.
            var modelStorage = GetModelStorage();
            return modelStorage != null ? modelStorage.M0qg(key) : null;
        }

        /// <summary>
        /// Explicitly sets the identifier for <paramref name="key"/>.
        /// </summary>
        /// <param name="key">The key to register the identifier for.</param>
        /// <param name="id">The identifier for the key or <code>null</code> to remove the identifier.</param>
        public void d0qS(object key, y3Bj id)
        {
            // An identifier is written locally only when the key already has a local identifier.
            // Otherwise it goes to the model's storage, or locally when the model provides none.
            var modelStorage = GetModelStorage();
            if (localStorage.M0qg(key) != null || modelStorage == null)
            {
                localStorage.d0qS(key, id);
            }
            else
            {
                modelStorage.d0qS(key, id);
            }
        }

        // Helper class that wraps a map and resolves keys to the items that are
        // managed by the owner before accessing the wrapped map.
        private class ManagedMap<TKey, TValue> : V3BR<TKey, TValue>
            where TKey : class
        {
            private readonly e3E1 owner;
            private readonly V3BR<TKey, TValue> map;

            public ManagedMap(e3E1 owner, V3BR<TKey, TValue> map)
            {
                this.owner = owner;
                this.map = map;
            }

            public TValue this[TKey key]
            {
                get
                {
                    if (key != null)
                    {
                        if (key is GxZi)
                        {
                            // A GxZi key is mapped to its managed item when one exists and has the
                            // key type. If not, the original key is used unchanged below.
                            var result = owner.o3cr((GxZi) (object)key) as TKey;
                            if (result != null)
                            {
                                return map[result];
                            }
                        }
                    }
                    return map[key];
                }
                set
                {
                    if (key != null)
                    {
                        if (key is GxZi)
                        {
                            var result = owner.o3cr((GxZi)(object)key) as TKey;
                            if (result != null)
                            {
                                map[result] = value;
                                return;
                            }
                        }
                    }
                    map[key] = value;
                }
            }
        }
    }
}
