namespace zxGs
{
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using System.Windows.Markup;
    using zaldaNia.GraphML;

    /// <summary>
    /// Helpers for looking up attributes and value serializers of members.
    /// </summary>
    internal static class ValueSerializerExtensions
    {
        [return: System.Diagnostics.CodeAnalysis.MaybeNull]
        internal static TAttribute FindAttribute<TAttribute>(
            [System.Diagnostics.CodeAnalysis.DisallowNull] this MemberInfo member) where TAttribute : Attribute
        {
            // Passing true also searches base members for the attribute. The as-cast yields null
            // when the attribute is absent.
            return System.Attribute.GetCustomAttribute(member, typeof(TAttribute), true) as TAttribute;
        }


        /// <summary>
        /// Returns the ValueSerializer for the given member or null if none was found.
        /// </summary>
        internal static ValueSerializer GetValueSerializer(Property property, IValueSerializerContext context)
        {
            // When ixag() is false, the serializer is chosen from the property's type alone.
            if (!property.ixag())
            {
                return ValueSerializer.GetSerializerFor(property.Type, context);
            }

            // A serializer declared on the property descriptor wins, and the property type is the
            // fallback. Lxae must be a PropertyInfo whenever ixag() is true, or the cast throws.
            return (ValueSerializer.GetSerializerFor(GetPropertyDescriptor((PropertyInfo)property.Lxae), context)) ?? ValueSerializer.GetSerializerFor(property.Type, context);
        }

        /// <summary>
        /// Find the corresponding property descriptor
        /// </summary>
        private static PropertyDescriptor GetPropertyDescriptor(this PropertyInfo propertyInfo)
        {
            // The lookup is by exact, case-sensitive name. It returns null when the declaring type
            // exposes no descriptor with that name.
            return TypeDescriptor.GetProperties(propertyInfo.DeclaringType!).Find(propertyInfo.Name, false);
        }
    }

}
