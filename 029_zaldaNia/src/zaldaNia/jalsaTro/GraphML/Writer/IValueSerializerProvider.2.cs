/*
 * Picks a ValueSerializer for a subject's property, with one overload for writing and one for
 * parsing; only the parsing overload takes a destination type, and either may return null.
 */
namespace zaldaNia.jalsaTro.GraphML.Writer
{
    using System;
    using System.Reflection;
    using System.Windows.Markup;
    using zaldaNia.Support.Annotations;

    public interface IValueSerializerProvider
    {
        [CanBeNull]
        ValueSerializer GetValueSerializer([NotNull] IWriteContext context, PropertyInfo descriptor, object subject, IValueSerializerContext serializerContext);

        [CanBeNull]
        ValueSerializer GetValueSerializer([NotNull] zaldaNia.jalsaTro.GraphML.Parser.IParseContext context, PropertyInfo descriptor, object subject, Type destinationType, IValueSerializerContext serializerContext);
    }
}
