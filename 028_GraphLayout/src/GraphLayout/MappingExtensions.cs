/*
 * Bridges graph-side item maps and filters to the data-provider interfaces that the layout
 * algorithms read and write. The static helpers turn filters into boolean selection maps or lists,
 * and copy a map's values for a given key set. They also wrap maps in NodeDataProvider or
 * EdgeDataProvider, which map algorithm-side keys back to original items through a SubgraphView.
 * Reads try the original item's map, then an optional local dictionary, then a default value;
 * writes go to the first of these that applies. EndpointNodes walks a chain of edges and yields
 * the node reached after each one, starting from a given node.
 */
using AlgorithmCore;
using GraphCore;

namespace GraphLayout
{
/// <summary> Connects item maps and item filters with the data providers used by the layout algorithms. </summary>
internal static class MappingExtensions
{
    /// <summary>
    /// Returns null for a null map. A map with a constant, or one whose CreateMapping is already a
    /// NodeDictionary, is returned as is. Any other mapping is read once per key into a new
    /// NodeDictionary, so later changes to the source are not seen, and keys outside the set get no
    /// entry in the copy.
    /// </summary>
    [Nullable]
    public static EdgeBoundMap<TKey, TValue> CopyMapperValues<TKey, TValue>([Nullable] DataMap<TKey, TValue> dataMap, [NotNull] System.Collections.Generic.IEnumerable<TKey> keys)
    {
        if (dataMap != null)
        {
            EdgeBoundMap<TKey, TValue> mapping = dataMap.CreateMapping();
            if (dataMap.HasConstant() || mapping is NodeDictionary<TKey, TValue>)
            {
                return mapping;
            }

            NodeDictionary<TKey, TValue> copy = new NodeDictionary<TKey, TValue>();
            foreach (TKey key in keys)
            {
                copy[key] = mapping[key];
            }

            return copy;
        }

        return null;
    }

    /// <summary>
    /// Returns null without a filter. Otherwise, after p3YL(false), each item left by the filter's
    /// ApplyExcludes is set to true; a null result leaves no item set to true.
    /// </summary>
    [Nullable]
    public static EdgeBoundMap<T, bool> CreateSetMapper<T>([Nullable] ItemFilter<T> filter, [NotNull] System.Collections.Generic.IEnumerable<T> items) where T :class
    {
        if (filter != null)
        {
            NodeDictionary<T, bool> map = new NodeDictionary<T, bool>();
            map.p3YL(false);
            NodeDictionary<T, bool> selection = map;
            System.Collections.Generic.IEnumerable<T> enumerable = filter.ApplyExcludes(items);
            if (enumerable != null)
            {
                foreach (T item in enumerable)
                {
                    selection[item] = true;
                }
            }

            return selection;
        }

        return null;
    }

    /// <summary>
    /// A null map gives a null provider rather than an empty one; ToNodeProvider behaves the same
    /// way.
    /// </summary>
    public static Capacity ToEdgeProvider<TValue>([NotNull] SubgraphView view, [Nullable] EdgeBoundMap<IEdge, TValue> map)
    {
        if (map == null)
        {
            return null;
        }

        return view.AsEdgeDataMap(map);
    }

    public static Cost ToNodeProvider<TValue>([NotNull] SubgraphView view, [Nullable] EdgeBoundMap<zaldaNia.Graph.INode, TValue> map)
    {
        if (map == null)
        {
            return null;
        }

        return view.AsNodeDataMap(map);
    }

    /// <summary>
    /// storeLocally decides whether values for keys with no original node get their own dictionary;
    /// Set shows what happens without one.
    /// </summary>
    [NotNull]
    public static Cost CreateNodeDataProvider<TValue>([NotNull] SubgraphView view, [NotNull] EdgeBoundMap<zaldaNia.Graph.INode, TValue> map, TValue defaultValue, bool storeLocally)
    {
        return new NodeDataProvider<TValue>(view, map, defaultValue, storeLocally);
    }

    [NotNull]
    public static Capacity CreateEdgeDataProvider<TValue>([NotNull] SubgraphView view, [NotNull] EdgeBoundMap<IEdge, TValue> map, TValue defaultValue, bool storeLocally)
    {
        return new EdgeDataProvider<TValue>(view, map, defaultValue, storeLocally);
    }

    /// <summary> Creates a list of the items that pass the given filter or an empty list if there is no filter or no result.
    /// </summary>
    [NotNull]
    public static System.Collections.Generic.List<T> ToMappedList<T>([Nullable] ItemFilter<T> filter, [NotNull] System.Collections.Generic.IEnumerable<T> items) where T :class
    {
        // The result is a new list even when a filter exists: no filter or a null ApplyExcludes
        // result gives an empty list, never the input items.
        if (filter != null)
        {
            System.Collections.Generic.IEnumerable<T> enumerable = filter.ApplyExcludes(items);
            if (enumerable != null)
            {
                return System.Linq.Enumerable.ToList(enumerable);
            }
        }

        return new System.Collections.Generic.List<T>();
    }

    /// <summary>
    /// Serves a node map to the algorithms, keyed by NodeRef; any other key type throws
    /// InvalidCastException in GetValue and Set.
    /// </summary>
    private sealed class NodeDataProvider<TValue> : Cost, IDataProvider, IDataMutator, IDataWriter
    {
        private readonly SubgraphView view;
        private readonly EdgeBoundMap<zaldaNia.Graph.INode, TValue> map;
        private TValue defaultValue;
        /// <summary>
        /// Null unless storeLocally was true; holds values for NodeRef keys that the view maps to
        /// no original node.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<NodeRef, TValue> localValues;
        public NodeDataProvider(SubgraphView view, EdgeBoundMap<zaldaNia.Graph.INode, TValue> map, TValue defaultValue, bool storeLocally)
        {
            this.view = view;
            this.map = map;
            this.defaultValue = defaultValue;
            if (storeLocally)
            {
                localValues = new System.Collections.Generic.Dictionary<NodeRef, TValue>();
            }
        }

        /// <summary>
        /// Lookup order: the original node's map entry, then a locally stored value, then
        /// defaultValue.
        /// </summary>
        public object GetValue(object key)
        {
            zaldaNia.Graph.INode node = view.ToOriginalNode((NodeRef) key);
            if (node != null)
            {
                return map[node];
            }
            if (localValues != null && localValues.TryGetValue((NodeRef)key, out TValue value))
            {
                return value;
            }

            return defaultValue;
        }

        /// <summary>
        /// Values that are not IConvertible, including null, read as 0. A convertible value that
        /// cannot be parsed, such as the string "abc", throws FormatException from Convert.ToInt32.
        /// </summary>
        public int GetInt(object key)
        {
            object obj = GetValue(key);
            if (!(obj is System.IConvertible convertible))
            {
                return 0;
            }

            return System.Convert.ToInt32(obj);
        }

        public double GetDouble(object key)
        {
            object obj = GetValue(key);
            if (!(obj is System.IConvertible convertible))
            {
                return 0.0;
            }

            return System.Convert.ToDouble(obj);
        }

        /// <summary>
        /// Null reads as false; as in GetInt, a convertible value that cannot become a bool throws.
        /// </summary>
        public bool GetBool(object key)
        {
            object obj = GetValue(key);
            return obj is System.IConvertible convertible && System.Convert.ToBoolean(obj);
        }

        /// <summary>
        /// Writes follow the same order as GetValue. Without local storage, a write for a key with
        /// no original node replaces defaultValue, which then answers for every such key.
        /// </summary>
        public void Set(object key, object value)
        {
            zaldaNia.Graph.INode node = view.ToOriginalNode((NodeRef) key);
            if (node != null)
            {
                // (TValue)value unboxes, so the boxed type must match TValue exactly: SetInt on a
                // provider of double throws InvalidCastException, because a boxed int does not
                // unbox to double.
                map[node] = (TValue)value;
            }
            else if (localValues != null)
            {
                localValues[(NodeRef)key] = (TValue)value;
            }
            else
            {
                defaultValue = (TValue)value;
            }
        }

        /// <summary>
        /// Boxes the value and goes through Set, so the TValue rule there applies here and in
        /// SetDouble and SetBool.
        /// </summary>
        public void SetInt(object key, int value)
        {
            Set(key, (object) value);
        }

        public void SetDouble(object key, double value)
        {
            Set(key, (object) value);
        }

        public void SetBool(object key, bool value)
        {
            Set(key, (object) value);
        }
    }

    /// <summary>
    /// Edge counterpart of NodeDataProvider with the same read and write order, keyed by
    /// zaldaNia.Algorithms.Edge and mapped back through ToOriginalEdge.
    /// </summary>
    private sealed class EdgeDataProvider<TValue> : Capacity, IDataProvider, IDataMutator, IDataWriter
    {
        private readonly SubgraphView view;
        private readonly EdgeBoundMap<IEdge, TValue> map;
        private TValue defaultValue;
        private readonly System.Collections.Generic.Dictionary<zaldaNia.Algorithms.Edge, TValue> localValues;
        public EdgeDataProvider(SubgraphView view, EdgeBoundMap<IEdge, TValue> map, TValue defaultValue, bool storeLocally)
        {
            this.view = view;
            this.map = map;
            this.defaultValue = defaultValue;
            if (storeLocally)
            {
                localValues = new System.Collections.Generic.Dictionary<zaldaNia.Algorithms.Edge, TValue>();
            }
        }

        public object GetValue(object key)
        {
            IEdge edge = view.ToOriginalEdge((zaldaNia.Algorithms.Edge) key);
            if (edge != null)
            {
                return map[edge];
            }
            if (localValues != null && localValues.TryGetValue((zaldaNia.Algorithms.Edge)key, out TValue value))
            {
                return value;
            }

            return defaultValue;
        }

        public int GetInt(object key)
        {
            object obj = GetValue(key);
            // Non-IConvertible values, including null, read as 0 here and as 0.0 in GetDouble.
            if (!(obj is System.IConvertible convertible))
            {
                return 0;
            }

            return System.Convert.ToInt32(obj);
        }

        public double GetDouble(object key)
        {
            object obj = GetValue(key);
            if (!(obj is System.IConvertible convertible))
            {
                return 0.0;
            }

            return System.Convert.ToDouble(obj);
        }

        public bool GetBool(object key)
        {
            object obj = GetValue(key);
            return obj is System.IConvertible convertible && System.Convert.ToBoolean(obj);
        }

        /// <summary>
        /// As in NodeDataProvider, without local storage a write for an unmapped key overwrites
        /// defaultValue for all unmapped keys.
        /// </summary>
        public void Set(object key, object value)
        {
            IEdge edge = view.ToOriginalEdge((zaldaNia.Algorithms.Edge) key);
            if (edge != null)
            {
                map[edge] = (TValue)value;
            }
            else if (localValues != null)
            {
                localValues[(zaldaNia.Algorithms.Edge)key] = (TValue)value;
            }
            else
            {
                defaultValue = (TValue)value;
            }
        }

        public void SetInt(object key, int value)
        {
            Set(key, (object) value);
        }

        public void SetDouble(object key, double value)
        {
            Set(key, (object) value);
        }

        public void SetBool(object key, bool value)
        {
            Set(key, (object) value);
        }
    }
}

/// <summary>
/// Enumerates the nodes along a chain of edges. It yields startNode first; then, for each edge, it
/// yields the target if the source is the node yielded last, otherwise the source. With start A and
/// edges A to B and C to B, it yields A, B, C. An edge that does not touch the previous node still
/// yields its source.
/// </summary>
internal class EndpointNodes : System.Collections.Generic.IEnumerable<zaldaNia.Graph.INode>
{
    private readonly System.Collections.Generic.IEnumerable<IEdge> edges;
    private readonly zaldaNia.Graph.INode startNode;
    public EndpointNodes(System.Collections.Generic.IEnumerable<IEdge> edges, zaldaNia.Graph.INode startNode)
    {
        this.edges = edges;
        this.startNode = startNode;
    }

    public System.Collections.Generic.IEnumerator<zaldaNia.Graph.INode> GetEnumerator()
    {
        return new EndpointEnumerator(edges.GetEnumerator(), startNode);
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    private sealed class EndpointEnumerator : System.Collections.Generic.IEnumerator<zaldaNia.Graph.INode>
    {
        private readonly System.Collections.Generic.IEnumerator<IEdge> edgeEnumerator;
        private readonly zaldaNia.Graph.INode startNode;
        private zaldaNia.Graph.INode current;
        /// <summary>
        /// Makes the first MoveNext yield startNode without advancing the edge enumerator, so the
        /// sequence has one more node than there are edges.
        /// </summary>
        private bool atStart = true;
        public EndpointEnumerator(System.Collections.Generic.IEnumerator<IEdge> edgeEnumerator, zaldaNia.Graph.INode startNode)
        {
            this.edgeEnumerator = edgeEnumerator;
            this.startNode = startNode;
        }

        /// <summary>
        /// Disposing also disposes the wrapped edge enumerator.
        /// </summary>
        public void Dispose()
        {
            edgeEnumerator.Dispose();
        }

        public bool MoveNext()
        {
            if (atStart)
            {
                current = startNode;
                atStart = false;
                return true;
            }
            else
            {
                bool flag = edgeEnumerator.MoveNext();
                if (flag)
                {
                    zaldaNia.Graph.INode node = EdgeEndpoints.GetSourceIndex(edgeEnumerator.Current);
                    // The comparison is against the node yielded before, so a self-loop at that
                    // node yields the same node again.
                    current = node == current ? EdgeEndpoints.GetTargetIndex(edgeEnumerator.Current) : node;
                }

                return flag;
            }
        }

        /// <summary>
        /// Resets the edge enumerator too; current keeps its old value until the next MoveNext
        /// yields startNode again.
        /// </summary>
        public void Reset()
        {
            edgeEnumerator.Reset();
            atStart = true;
        }

        public zaldaNia.Graph.INode Current
        {
            get
            {
                return current;
            }
        }

        object System.Collections.IEnumerator.Current
        {
            get
            {
                return Current;
            }
        }
    }
}
}
