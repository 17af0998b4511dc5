using System;
using System.Reflection;
using System.Windows.Markup;

using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.GraphML.Parser;

namespace zaldaNia.jalsaTro.GraphML.Writer {
  /// <summary>
  /// Provides value serializers for properties.
  /// </summary>
  public interface IValueSerializerProvider {
    /// <summary>Gets the value serializer for writing.</summary>
    [CanBeNull]
    ValueSerializer GetValueSerializer([NotNull] IWriteContext context, PropertyInfo descriptor, object subject, IValueSerializerContext serializerContext);
    /// <summary>Gets the value serializer for parsing.</summary>
    [CanBeNull]
    ValueSerializer GetValueSerializer([NotNull] IParseContext context, PropertyInfo descriptor, object subject, Type destinationType, IValueSerializerContext serializerContext);
  }
}
