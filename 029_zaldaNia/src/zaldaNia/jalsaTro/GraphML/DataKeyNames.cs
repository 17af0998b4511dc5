/*
 * Fixed names for GraphML data keys that carry node, edge, port and graph-wide data. They are
 * public constants, so their values are copied into referencing assemblies at compile time, and
 * any change needs those assemblies rebuilt.
 */
namespace zaldaNia.jalsaTro.GraphML
{
    using zaldaNia.Canvas.Geometry.Structs;
    using zaldaNia.Canvas.Drawing;
    using zaldaNia.jalsaTro.UI.Model;
    using zaldaNia.Canvas.Model;
    
    public static class DataKeyNames
    {
        public const string NodeGeometryKeyName = "NodeGeometry";
        public const string NodeStyleKeyName = "NodeStyle";
        public const string GraphSettingsKeyName = "GraphSettings";
        /// <summary>
        /// The constant is named ItemTag, but its value is UserTags.
        /// </summary>
        public const string ItemTagKeyName = "UserTags";
        public const string NodeLabelsKeyName = "NodeLabels";
        public const string EdgeStyleKeyName = "EdgeStyle";
        public const string PortStyleKeyName = "PortStyle";
        public const string EdgeLabelsKeyName = "EdgeLabels";
        public const string EdgeGeometryKeyName = "EdgeGeometry";
        public const string EdgeReferenceKeyName = "EdgeReference";
        /// <summary>
        /// The value has a Parameter suffix that the constant name lacks.
        /// </summary>
        public const string PortLocationKeyName = "PortLocationParameter";
    }
}
