using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.Writer
{
    /// <summary>
    /// Defines a delegate method to retrieve a TypeConverter for a given property and/or a given subject.
    /// </summary>
    /// <seealso cref="M:zaldaNia.GraphML.Parser.TransactionalParseContext.AddTypeConverterDelegate(zaldaNia.GraphML.Writer.ITypeConverterDelegate)">AddTypeConverterDelegate</seealso>
    /// <seealso cref="M:zaldaNia.GraphML.Writer.TransactionalWriteContext.AddTypeConverterDelegate(zaldaNia.GraphML.Writer.ITypeConverterDelegate)">AddTypeConverterDelegate</seealso>
    public interface ITypeConverterProvider
    {
        /// <summary>
		/// Tries to get a <see cref="T:System.ComponentModel.TypeConverter">TypeConverter</see> instance for the given property.
		/// </summary>
		/// <param name="context">The context for serializing operations.</param>
		/// <param name="descriptor">The descriptor of the property to serialize.</param>
		/// <param name="subject">The current object to serialize.</param>
		/// <param name="destinationType">The target type that the converter must be able to convert to.</param>
		/// <param name="descriptorContext">Nested context support.</param>
		/// <returns>A <see cref="T:System.ComponentModel.TypeConverter">TypeConverter</see> instance for the given property and subject or <c>null</c>,
		/// if the delegate could not facilitate specific converters.</returns>
		[CanBeNull] TypeConverter GetTypeConverter([NotNull] IWriteContext context, PropertyInfo descriptor, object subject, Type destinationType, ITypeDescriptorContext descriptorContext);

		/// <summary>
		/// Counterpart for parsing of the overload above, with the same null result when no
		/// converter applies.
		/// </summary>
		[CanBeNull] TypeConverter GetTypeConverter([NotNull] zaldaNia.jalsaTro.GraphML.Parser.IParseContext context, PropertyInfo descriptor, object subject, Type destinationType, ITypeDescriptorContext descriptorContext);
    }
}
