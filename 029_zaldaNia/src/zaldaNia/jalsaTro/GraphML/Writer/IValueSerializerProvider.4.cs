/*
 * Finds the WPF value serializer for a property of a subject, with one overload for writing and
 * one for parsing. Only the parsing overload takes a destination type, and both may return null.
 */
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
    [CanBeNull]
    ValueSerializer GetValueSerializer([NotNull] IWriteContext context, PropertyInfo descriptor, object subject,
                                       IValueSerializerContext serializerContext);

    [CanBeNull]
    ValueSerializer GetValueSerializer([NotNull] IParseContext context, PropertyInfo descriptor, object subject,
                                       Type destinationType, IValueSerializerContext serializerContext);
  }
}
