/*
 * Picks a TypeConverter for a subject's property and a destination type, with one overload for
 * writing and one for parsing; either overload may return null.
 */
namespace zaldaNia.jalsaTro.GraphML.Writer
{
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using zaldaNia.Support.Annotations;

    public interface ITypeConverterProvider
    {
        [CanBeNull]
        TypeConverter GetTypeConverter([NotNull] IWriteContext context, PropertyInfo descriptor, object subject, Type destinationType, ITypeDescriptorContext descriptorContext);

        [CanBeNull]
        TypeConverter GetTypeConverter([NotNull] zaldaNia.jalsaTro.GraphML.Parser.IParseContext context, PropertyInfo descriptor, object subject, Type destinationType, ITypeDescriptorContext descriptorContext);
    }
}
