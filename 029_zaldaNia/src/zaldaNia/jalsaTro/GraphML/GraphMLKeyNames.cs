/*
 * String constants that name the GraphML keys for node, edge and port data, graph settings and
 * tags.
 */
namespace zaldaNia.jalsaTro.GraphML
{
    /// <summary>
    /// The names of the GraphML keys.
    /// </summary>
    public static class GraphMLKeyNames
    {
        public const string NodeGeometryKeyName = "NodeGeometry";
        public const string NodeStyleKeyName = "NodeStyle";
        public const string GraphSettingsKeyName = "GraphSettings";
        /// <summary>
        /// The constant's name and its string value differ: ItemTagKeyName holds "UserTags".
        /// </summary>
        public const string ItemTagKeyName = "UserTags";
        public const string NodeLabelsKeyName = "NodeLabels";
        public const string EdgeStyleKeyName = "EdgeStyle";
        public const string PortStyleKeyName = "PortStyle";
        public const string EdgeLabelsKeyName = "EdgeLabels";
        public const string EdgeGeometryKeyName = "EdgeGeometry";
        public const string EdgeReferenceKeyName = "EdgeReference";
        /// <summary>
        /// The string value ends in "Parameter", which the constant's name does not.
        /// </summary>
        public const string PortLocationKeyName = "PortLocationParameter";
    }
}
