using System;
using Property = zaldaNia.jalsaTro.GraphML.Writer.Property;
using System.Windows;
using System.Windows.Controls;

using zaldaNia.jalsaTro.GraphML.Xaml;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.Writer
{
    /// <summary>
    /// Provides extension methods to more easily write attributes.
    /// </summary>
    public static class WriterExtensions
    {
        /// <summary>
        /// Writes an attribute without namespace.
        /// </summary>
        /// <param name="writer">Writer instance</param>
        /// <param name="localName">Attribute name</param>
        /// <param name="value">Value for this attribute</param>
        public static IGraphMLWriter WriteAttribute(this IGraphMLWriter writer, [NotNull]string localName, [NotNull]string value)
        { return writer.WriteAttribute(null, localName, null, value); }

        /// <summary>
        /// Writes the given attribute.
        /// </summary>
        /// <param name="writer">Writer instance</param>
        /// <param name="attribute">Attribute to write</param>
        public static IGraphMLWriter WriteAttribute(this IGraphMLWriter writer, XmlAttributeInfo attribute)
        { return writer.WriteAttribute(null, attribute.LocalName, attribute.Namespace, attribute.Value); }
    }
}
