#pragma warning disable

using zaldaNia.Graph;
using zaldaNia.Layout;

namespace GraphLayout
{
    /// <summary>
    /// Contains extension methods which register mappers in a feature source and retrieve them from it.
    /// </summary>
    public static class GraphRegistryExtensions
    {
        /// <summary>
        /// Retrieves the mapper registered for the given node key.
        /// </summary>
        /// <param name="registry">The target registry.</param>
        /// <param name="tag">The key which specifies the node information to map.</param>
        /// <returns>The registered mapper or <see langword="null"/>.</returns>
        [return: GraphCore.NullableAttribute]
        public static GraphCore.EdgeBoundMap<zaldaNia.Graph.INode, TValue> GetNodeMap<TValue>([GraphCore.NotNullAttribute] this GraphCore.IFeatureSource registry, [GraphCore.NotNullAttribute] AlgorithmCore.TypedKey<TValue> tag)
        {
            // Returns whatever the registry holds under this key. The method itself does not check
            // for a missing entry.
            return registry.GetMapper<zaldaNia.Graph.INode, TValue>(tag);
        }

        /// <summary>
        /// Registers a new <see cref="T:zaldaNia.Graph.WeakDictionaryMapper`2"/> for the given node key and returns it.
        /// </summary>
        /// <param name="registry">The target registry.</param>
        /// <param name="tag">The key which specifies the node information to map.</param>
        /// <returns><see cref="T:zaldaNia.Graph.WeakDictionaryMapper`2"/></returns>
        [return: GraphCore.NotNullAttribute]
        public static zaldaNia.Graph.WeakDictionaryMapper<zaldaNia.Graph.INode, TValue> CreateNodeWeakMapper<TValue>([GraphCore.NotNullAttribute] this GraphCore.IFeatureSource registry, [GraphCore.NotNullAttribute] AlgorithmCore.TypedKey<TValue> tag)
        {
            // This mapper is created empty. Values must be set on the returned instance, which is
            // the same object that gets registered.
            zaldaNia.Graph.WeakDictionaryMapper<zaldaNia.Graph.INode, TValue> weakDictionaryMapper = new zaldaNia.Graph.WeakDictionaryMapper<zaldaNia.Graph.INode, TValue>();
            registry.AddMapper(tag, weakDictionaryMapper);
            return weakDictionaryMapper;
        }

        /// <summary>
        /// Registers a new <see cref="T:zaldaNia.Graph.WeakDictionaryMapper`2"/> for the given label key and returns it.
        /// </summary>
        /// <param name="registry">The target registry.</param>
        /// <param name="tag">The key which specifies the label information to map.</param>
        /// <returns><see cref="T:zaldaNia.Graph.WeakDictionaryMapper`2"/></returns>
        [return: GraphCore.NotNullAttribute]
        public static zaldaNia.Graph.WeakDictionaryMapper<GraphCore.ILabel, TValue> CreatePathWeakMapper<TValue>([GraphCore.NotNullAttribute] this GraphCore.IFeatureSource registry, [GraphCore.NotNullAttribute] AlgorithmCore.ItemDpKey<TValue> tag)
        {
            // The key type is ItemDpKey, unlike the TypedKey used for nodes; the label methods all
            // share this key type.
            zaldaNia.Graph.WeakDictionaryMapper<GraphCore.ILabel, TValue> weakDictionaryMapper = new zaldaNia.Graph.WeakDictionaryMapper<GraphCore.ILabel, TValue>();
            registry.AddMapper(tag, weakDictionaryMapper);
            return weakDictionaryMapper;
        }

        /// <summary>
        /// Registers a new dictionary mapper for the given node key and returns it.
        /// </summary>
        /// <param name="registry">The target registry.</param>
        /// <param name="tag">The key which specifies the node information to map.</param>
        /// <returns>The registered mapper.</returns>
        [return: GraphCore.NotNullAttribute]
        public static GraphCore.NodeDictionary<zaldaNia.Graph.INode, TValue> CreateNodeMap<TValue>([GraphCore.NotNullAttribute] this GraphCore.IFeatureSource registry, [GraphCore.NotNullAttribute] AlgorithmCore.TypedKey<TValue> tag)
        {
            // The returned dictionary is the registered instance, so values written to it later
            // are visible through the registry.
            GraphCore.NodeDictionary<zaldaNia.Graph.INode, TValue> map = new GraphCore.NodeDictionary<zaldaNia.Graph.INode, TValue>();
            registry.AddMapper<zaldaNia.Graph.INode, TValue>(tag, map);
            return map;
        }

        /// <summary>
        /// Registers a new dictionary mapper for the given label key and returns it.
        /// </summary>
        /// <param name="registry">The target registry.</param>
        /// <param name="tag">The key which specifies the label information to map.</param>
        /// <returns>The registered mapper.</returns>
        [return: GraphCore.NotNullAttribute]
        public static GraphCore.NodeDictionary<GraphCore.ILabel, TValue> CreatePathMap<TValue>([GraphCore.NotNullAttribute] this GraphCore.IFeatureSource registry, [GraphCore.NotNullAttribute] AlgorithmCore.ItemDpKey<TValue> tag)
        {
            // Same pattern as CreateNodeMap, but the registered map is keyed by labels.
            GraphCore.NodeDictionary<GraphCore.ILabel, TValue> map = new GraphCore.NodeDictionary<GraphCore.ILabel, TValue>();
            registry.AddMapper<GraphCore.ILabel, TValue>(tag, map);
            return map;
        }

        /// <summary>
        /// Registers a new mapper for the node key which returns the value the given <paramref name="getter"/> yields for a node.
        /// </summary>
        /// <param name="registry">The target registry.</param>
        /// <param name="tag">The key which specifies the node information to map.</param>
        /// <param name="getter">The function which yields the <see cref="T:zaldaNia.Graph.INode"/>'s value.</param>
        /// <returns>The registered mapper.</returns>
        [return: GraphCore.NotNullAttribute]
        public static GraphCore.EdgeBoundMap<zaldaNia.Graph.INode, TValue> CreateNodeMapFromGetter<TValue>([GraphCore.NotNullAttribute] this GraphCore.IFeatureSource registry, [GraphCore.NotNullAttribute] AlgorithmCore.TypedKey<TValue> tag, [GraphCore.NotNullAttribute] GraphCore.MapperGetter<zaldaNia.Graph.INode, TValue> getter)
        {
            // Values are not stored. The getter is called each time the mapper is read through the
            // factory-built map.
            GraphCore.EdgeBoundMap<zaldaNia.Graph.INode, TValue> map = GraphCore.MapperFactory.FromGetter(getter);
            registry.AddMapper(tag, map);
            return map;
        }

        /// <summary>
        /// Registers a new mapper for the label key which returns the value the given <paramref name="getter"/> yields for a label.
        /// </summary>
        /// <param name="registry">The target registry.</param>
        /// <param name="tag">The key which specifies the label information to map.</param>
        /// <param name="getter">The function which yields the label's value.</param>
        /// <returns>The registered mapper.</returns>
        [return: GraphCore.NotNullAttribute]
        public static GraphCore.EdgeBoundMap<GraphCore.ILabel, TValue> CreatePathMapFromGetter<TValue>([GraphCore.NotNullAttribute] this GraphCore.IFeatureSource registry, [GraphCore.NotNullAttribute] AlgorithmCore.ItemDpKey<TValue> tag, [GraphCore.NotNullAttribute] GraphCore.MapperGetter<GraphCore.ILabel, TValue> getter)
        {
            // As with the node variant, the getter supplies each label's value when it is read.
            GraphCore.EdgeBoundMap<GraphCore.ILabel, TValue> map = GraphCore.MapperFactory.FromGetter(getter);
            registry.AddMapper(tag, map);
            return map;
        }

        /// <summary>
        /// Registers a new mapper for the node key which returns the <paramref name="constant"/> for each <see cref="T:zaldaNia.Graph.INode"/> of the graph.
        /// </summary>
        /// <param name="registry">The target registry.</param>
        /// <param name="tag">The key which specifies the node information to map.</param>
        /// <param name="constant">The <see cref="T:zaldaNia.Graph.INode"/>'s constant value.</param>
        /// <returns>The registered mapper.</returns>
        [return: GraphCore.NotNullAttribute]
        public static GraphCore.EdgeBoundMap<zaldaNia.Graph.INode, TValue> CreateNodeConstantMap<TValue>([GraphCore.NotNullAttribute] this GraphCore.IFeatureSource registry, [GraphCore.NotNullAttribute] AlgorithmCore.TypedKey<TValue> tag, [GraphCore.NullableAttribute] TValue constant)
        {
            // The constant may be null for reference types, and every node then maps to null.
            GraphCore.EdgeBoundMap<zaldaNia.Graph.INode, TValue> map = GraphCore.MapperFactory.FromConstant<zaldaNia.Graph.INode, TValue>(constant);
            registry.AddMapper(tag, map);
            return map;
        }

        /// <summary>
        /// Registers a new mapper for the label key which returns the <paramref name="constant"/> for each label of the graph.
        /// </summary>
        /// <param name="registry">The target registry.</param>
        /// <param name="tag">The key which specifies the label information to map.</param>
        /// <param name="constant">The label's constant value.</param>
        /// <returns>The registered mapper.</returns>
        [return: GraphCore.NotNullAttribute]
        public static GraphCore.EdgeBoundMap<GraphCore.ILabel, TValue> CreatePathConstantMap<TValue>([GraphCore.NotNullAttribute] this GraphCore.IFeatureSource registry, [GraphCore.NotNullAttribute] AlgorithmCore.ItemDpKey<TValue> tag, [GraphCore.NullableAttribute] TValue constant)
        {
            // Every label maps to the same constant, which may be null.
            GraphCore.EdgeBoundMap<GraphCore.ILabel, TValue> map = GraphCore.MapperFactory.FromConstant<GraphCore.ILabel, TValue>(constant);
            registry.AddMapper(tag, map);
            return map;
        }

        /// <summary>
        /// Retrieves the mapper registered for the given edge key.
        /// </summary>
        /// <param name="registry">The target registry.</param>
        /// <param name="tag">The key which specifies the edge information to extract from.</param>
        /// <returns>The registered mapper or <see langword="null"/>.</returns>
        [return: GraphCore.NullableAttribute]
        public static GraphCore.EdgeBoundMap<GraphCore.IEdge, TValue> GetEdgeMap<TValue>([GraphCore.NotNullAttribute] this GraphCore.IFeatureSource registry, [GraphCore.NotNullAttribute] AlgorithmCore.TypedKey2<TValue> tag)
        {
            // Edge keys use TypedKey2, which is separate from the TypedKey used for nodes.
            return registry.GetMapper<GraphCore.IEdge, TValue>(tag);
        }

        /// <summary>
        /// Retrieves the mapper registered for the given label key.
        /// </summary>
        /// <param name="registry">The target registry.</param>
        /// <param name="tag">The key which specifies the label information to extract from.</param>
        /// <returns>The registered mapper or <see langword="null"/>.</returns>
        [return: GraphCore.NullableAttribute]
        public static GraphCore.EdgeBoundMap<GraphCore.ILabel, TValue> GetPathMap<TValue>([GraphCore.NotNullAttribute] this GraphCore.IFeatureSource registry, [GraphCore.NotNullAttribute] AlgorithmCore.ItemDpKey<TValue> tag)
        {
            // The label lookup uses the same ItemDpKey type as the label registration methods.
            return registry.GetMapper<GraphCore.ILabel, TValue>(tag);
        }

        /// <summary>
        /// Registers the given mapper for the label key.
        /// </summary>
        /// <param name="registry">The target registry.</param>
        /// <param name="tag">The key which specifies the label information to map.</param>
        /// <param name="mapper">The mapper to register.</param>
        public static void SetPathMap<TValue>([GraphCore.NotNullAttribute] this GraphCore.IFeatureSource registry, [GraphCore.NotNullAttribute] AlgorithmCore.ItemDpKey<TValue> tag, [GraphCore.NotNullAttribute] GraphCore.EdgeBoundMap<GraphCore.ILabel, TValue> mapper)
        {
            // The caller's mapper is registered unchanged, with no copy made.
            registry.AddMapper(tag, mapper);
        }

        /// <summary>
        /// Registers the given mapper for the node key.
        /// </summary>
        /// <param name="registry">The target registry.</param>
        /// <param name="tag">The key which specifies the node information to map.</param>
        /// <param name="mapper">The mapper to register.</param>
        public static void SetNodeMap<TValue>([GraphCore.NotNullAttribute] this GraphCore.IFeatureSource registry, [GraphCore.NotNullAttribute] AlgorithmCore.TypedKey<TValue> tag, [GraphCore.NotNullAttribute] GraphCore.EdgeBoundMap<zaldaNia.Graph.INode, TValue> mapper)
        {
            // This registers the given instance for the node key.
            registry.AddMapper(tag, mapper);
        }

        /// <summary>
        /// Registers the given mapper for the edge key.
        /// </summary>
        /// <param name="registry">The target registry.</param>
        /// <param name="tag">The key which specifies the edge information to map.</param>
        /// <param name="mapper">The mapper to register.</param>
        public static void SetEdgeMap<TValue>([GraphCore.NotNullAttribute] this GraphCore.IFeatureSource registry, [GraphCore.NotNullAttribute] AlgorithmCore.TypedKey2<TValue> tag, [GraphCore.NotNullAttribute] GraphCore.EdgeBoundMap<GraphCore.IEdge, TValue> mapper)
        {
            // This registers the given instance for the edge key.
            registry.AddMapper(tag, mapper);
        }

        /// <summary>
        /// Registers a new <see cref="T:zaldaNia.Graph.WeakDictionaryMapper`2"/> for the given edge key and returns it.
        /// </summary>
        /// <param name="registry">The target registry.</param>
        /// <param name="tag">The key which specifies the edge information to map.</param>
        /// <returns><see cref="T:zaldaNia.Graph.WeakDictionaryMapper`2"/></returns>
        [return: GraphCore.NotNullAttribute]
        public static zaldaNia.Graph.WeakDictionaryMapper<GraphCore.IEdge, TValue> CreateEdgeWeakMapper<TValue>([GraphCore.NotNullAttribute] this GraphCore.IFeatureSource registry, [GraphCore.NotNullAttribute] AlgorithmCore.TypedKey2<TValue> tag)
        {
            // Same pattern as CreateNodeWeakMapper, keyed by edges with a TypedKey2.
            zaldaNia.Graph.WeakDictionaryMapper<GraphCore.IEdge, TValue> weakDictionaryMapper = new zaldaNia.Graph.WeakDictionaryMapper<GraphCore.IEdge, TValue>();
            registry.AddMapper(tag, weakDictionaryMapper);
            return weakDictionaryMapper;
        }

        /// <summary>
        /// Registers a new dictionary mapper for the given edge key and returns it.
        /// </summary>
        /// <param name="registry">The target registry.</param>
        /// <param name="tag">The key which specifies the edge information to map.</param>
        /// <returns>The registered mapper.</returns>
        [return: GraphCore.NotNullAttribute]
        public static GraphCore.NodeDictionary<GraphCore.IEdge, TValue> CreateEdgeMap<TValue>([GraphCore.NotNullAttribute] this GraphCore.IFeatureSource registry, [GraphCore.NotNullAttribute] AlgorithmCore.TypedKey2<TValue> tag)
        {
            // The returned dictionary is the registered one, so later writes to it are visible
            // through the registry.
            GraphCore.NodeDictionary<GraphCore.IEdge, TValue> map = new GraphCore.NodeDictionary<GraphCore.IEdge, TValue>();
            registry.AddMapper<GraphCore.IEdge, TValue>(tag, map);
            return map;
        }

        /// <summary>
        /// Registers a new mapper for the edge key which returns the value the given <paramref name="getter"/> yields for an edge.
        /// </summary>
        /// <param name="registry">The target registry.</param>
        /// <param name="tag">The key which specifies the edge information to map.</param>
        /// <param name="getter">The function which yields the <see cref="T:zaldaNia.Graph.IEdge"/>'s value.</param>
        /// <returns>The registered mapper.</returns>
        [return: GraphCore.NotNullAttribute]
        public static GraphCore.EdgeBoundMap<GraphCore.IEdge, TValue> CreateEdgeMapFromGetter<TValue>([GraphCore.NotNullAttribute] this GraphCore.IFeatureSource registry, [GraphCore.NotNullAttribute] AlgorithmCore.TypedKey2<TValue> tag, [GraphCore.NotNullAttribute] GraphCore.MapperGetter<GraphCore.IEdge, TValue> getter)
        {
            // The getter is called each time a value is read, so its result reflects the edge's
            // state at that moment.
            GraphCore.EdgeBoundMap<GraphCore.IEdge, TValue> map = GraphCore.MapperFactory.FromGetter(getter);
            registry.AddMapper(tag, map);
            return map;
        }

        /// <summary>
        /// Registers a new mapper for the edge key which returns the <paramref name="constant"/> for each <see cref="T:zaldaNia.Graph.IEdge"/> of the graph.
        /// </summary>
        /// <param name="registry">The target registry.</param>
        /// <param name="tag">The key which specifies the edge information to map.</param>
        /// <param name="constant">The <see cref="T:zaldaNia.Graph.IEdge"/>'s constant value.</param>
        /// <returns>The registered mapper.</returns>
        [return: GraphCore.NotNullAttribute]
        public static GraphCore.EdgeBoundMap<GraphCore.IEdge, TValue> CreateEdgeConstantMap<TValue>([GraphCore.NotNullAttribute] this GraphCore.IFeatureSource registry, [GraphCore.NotNullAttribute] AlgorithmCore.TypedKey2<TValue> tag, [GraphCore.NullableAttribute] TValue constant)
        {
            // Every edge, including edges added later, reads the same constant.
            GraphCore.EdgeBoundMap<GraphCore.IEdge, TValue> map = GraphCore.MapperFactory.FromConstant<GraphCore.IEdge, TValue>(constant);
            registry.AddMapper(tag, map);
            return map;
        }
    }
}
