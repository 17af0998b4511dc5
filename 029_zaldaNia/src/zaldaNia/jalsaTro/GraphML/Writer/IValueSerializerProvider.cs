using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.GraphML.Parser;

namespace zaldaNia.jalsaTro.GraphML.Writer
{
    /// <summary>
    /// Provides <see cref="T:System.Windows.Markup.ValueSerializer">ValueSerializer</see> instances for XAML serialization process
    /// </summary>
    public interface IValueSerializerProvider
    {
        /// <summary>
		/// Gets a <see cref="T:System.Windows.Markup.ValueSerializer">ValueSerializer</see> for the given <see cref="T:System.ComponentModel.PropertyDescriptor">PropertyDescriptor</see> and/or <paramref name="subject">subject</paramref>.
		/// </summary>
		/// <param name="context">The context for serializing operations.</param>
		/// <param name="descriptor">The descriptor of the property to serialize.</param>
		/// <param name="subject">The current object to serialize.</param>
		/// <param name="serializerContext">SerializeContext which is used by the XAML serialization engine.</param>
		/// <returns>A JalsatroValueSerializer for the given property and/or subject or <c>null</c>,
		/// if the delegate could not facilitate specific serializers.</returns>
		[CanBeNull] ValueSerializer GetValueSerializer([NotNull] IWriteContext context, PropertyInfo descriptor, object subject, IValueSerializerContext serializerContext);

        /// <summary>
        /// Counterpart for parsing. Unlike the write overload it also takes the destination type,
        /// and it returns null when no serializer applies.
        /// </summary>
        [CanBeNull]
        ValueSerializer GetValueSerializer([NotNull] zaldaNia.jalsaTro.GraphML.Parser.IParseContext context, System.Reflection.PropertyInfo descriptor, object subject, System.Type destinationType, System.Windows.Markup.IValueSerializerContext serializerContext);
    }
}
