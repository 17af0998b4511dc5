/*
 * Internal factory delegate that builds a System.Windows.Markup value serializer context for an
 * instance, a container and a property.
 */
namespace zxGs
{
    internal delegate System.Windows.Markup.IValueSerializerContext ValueSerializerContextFactory(object instance, System.ComponentModel.IContainer container, System.ComponentModel.PropertyDescriptor property);
}
