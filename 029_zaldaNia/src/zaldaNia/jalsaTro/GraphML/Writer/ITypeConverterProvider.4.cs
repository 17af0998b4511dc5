/*
 * Finds the type converter for a property of a subject, with one overload for writing and one for
 * parsing. Both take the destination type and a type descriptor context, and both may return null.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.GraphML.Parser;

namespace zaldaNia.jalsaTro.GraphML.Writer {

  /// <summary>
  /// Provides type converters for properties.
  /// </summary>
  public interface ITypeConverterProvider {
    [CanBeNull]
    TypeConverter GetTypeConverter([NotNull] IWriteContext context, PropertyInfo descriptor, object subject,
                                   Type destinationType, ITypeDescriptorContext descriptorContext);

    [CanBeNull]
    TypeConverter GetTypeConverter([NotNull] IParseContext context, PropertyInfo descriptor, object subject,
                                   Type destinationType, ITypeDescriptorContext descriptorContext);
  }
}
