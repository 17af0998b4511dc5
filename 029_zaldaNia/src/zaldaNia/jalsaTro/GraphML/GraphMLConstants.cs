/*
 * Element, attribute and value names of the GraphML vocabulary, used when reading and writing.
 * Some are internal to this assembly and others are public; public constants are copied into
 * callers at compile time, so changing one needs those callers rebuilt.
 */
namespace zaldaNia.jalsaTro.GraphML
{
    public static class GraphMLConstants
    {
        internal const string GraphMLElementName = "graphml";
        internal const string GraphElementName = "graph";
        internal const string EdgeElementName = "edge";
        internal const string NodeElementName = "node";
        internal const string PortElementName = "port";
        internal const string KeyElementName = "key";
        internal const string DataElementName = "data";
        internal const string KeyMetadataElementName = "KeyMetadata";
        public const string DescriptionElementName = "desc";
        public const string DefaultElementName = "default";
        /// <summary>
        /// Identifier attribute used by graph, node, edge and key elements in GraphML.
        /// </summary>
        internal const string IdAttributeName = "id";
        public const string SourceAttributeName = "source";
        public const string TargetAttributeName = "target";
        public const string SourcePortAttributeName = "sourceport";
        public const string TargetPortAttributeName = "targetport";
        /// <summary>
        /// In GraphML an edge's directed attribute overrides the default that its graph sets.
        /// </summary>
        internal const string DirectedAttributeName = "directed";
        internal const string UndirectedValue = "undirected";
        internal const string DirectedValue = "directed";
        /// <summary>
        /// In GraphML this graph attribute takes DirectedValue or UndirectedValue.
        /// </summary>
        internal const string EdgeDefaultAttributeName = "edgedefault";
        /// <summary>
        /// GraphML identifies a port by its name attribute rather than by an id.
        /// </summary>
        internal const string NameAttributeName = "name";
        /// <summary>
        /// In GraphML, attr.type and attr.name declare a key's data type and its name.
        /// </summary>
        public const string AttrTypeAttributeName = "attr.type";
        public const string AttrNameAttributeName = "attr.name";
        public const string AttrUriAttributeName = "attr.uri";
        /// <summary>
        /// In GraphML the for attribute gives a key's scope, such as node, edge, graph or all.
        /// </summary>
        public const string KeyScopeAttributeName = "for";
    }
}
