using System;
using System.Windows;
using System.Windows.Markup;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Extensions;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.GraphML.Writer;
using zaldaNia.Support.Collections;


namespace zaldaNia.jalsaTro.GraphML.References
{
    /// <summary>
    /// Names used for shared and referenced objects in written documents. The element names start
    /// with a capital letter, so "Key" here is a different name from the GraphML "key" element.
    /// </summary>
    public static class ReferenceNames
    {
		   /// <summary>
        /// Attribute name for the referenceId attribute
        /// </summary>
        internal const string RefIdAttributeName = "refid";
        /// <summary>
        /// Capitalised "Key", distinct from the lowercase GraphML "key" element name, because XML
        /// names are case-sensitive.
        /// </summary>
        internal const string KeyElementName = "Key";
        /// <summary>
        /// Name of the element that holds shared data.
        /// </summary>
        internal const string SharedElementName = "Shared";

        /// <summary>
        /// This is used by the <see cref="N:zaldaNia.GraphML.Writer.GraphMLTagAttributes">GraphMLTagAttributes</see> to refer to the shared data.
        /// </summary>
        public const string SharedDataKeyName = "SharedData";

        /// <summary>
        /// This is used by the <see cref="N:zaldaNia.GraphML.Writer.GraphMLTagAttributes">GraphMLTagAttributes</see> to refer to the shared data.
        /// </summary>
        public const string SharedDataTagName = "SharedData";

        /// <summary>
        /// The name of the GraphML "data" element storing a Reference to a <see cref="N:zaldaNia.GraphML.Reference">Reference</see>.
        /// </summary>
        public const string GraphMLReferenceTagName = "GraphMLReference";

        /// <summary>
        /// String key for a thread-local parse context. Its value has to stay unique among
        /// thread-local keys, or another entry could overwrite the context.
        /// </summary>
        internal const string GraphMLThreadLocalParseContextKey = "zaldaNia.GraphML.GraphMLConstants.GraphMLThreadLocalParseContextKey";
    }
}
