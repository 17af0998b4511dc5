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
    /// <summary>Gets the type converter for writing.</summary>
    [CanBeNull]
    TypeConverter GetTypeConverter([NotNull] IWriteContext context, PropertyInfo descriptor, object subject, Type destinationType, ITypeDescriptorContext descriptorContext);
    /// <summary>Gets the type converter for parsing.</summary>
    [CanBeNull]
    TypeConverter GetTypeConverter([NotNull] IParseContext context, PropertyInfo descriptor, object subject, Type destinationType, ITypeDescriptorContext descriptorContext);
  }
}
