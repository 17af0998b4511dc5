using System;
using System.ComponentModel;
using System.Reflection;

namespace zaldaNia.jalsaTro.GraphML
{
  /// <summary>
  /// What GraphML's writer reads of a property: whether it can be read and written, its attributes,
  /// its serialization visibility, its descriptor and its value.
  /// </summary>
  internal static class AttributeReader
  {
    /// <summary>Whether the property has a public getter.</summary>
    public static bool CanRead(PropertyInfo property)
    {
      return property.GetGetMethod() != null;
    }

    /// <summary>Whether the property has a public setter.</summary>
    public static bool CanWrite(PropertyInfo property)
    {
      return property.GetSetMethod() != null;
    }

    /// <summary>The attribute of type <typeparamref name="T"/> on the property, or null.</summary>
    public static T GetAttribute<T>(PropertyInfo property) where T : Attribute
    {
      return (T) Attribute.GetCustomAttribute(property, typeof(T));
    }

    /// <summary>The property's <see cref="DesignerSerializationVisibilityAttribute"/>, or null.</summary>
    public static DesignerSerializationVisibilityAttribute GetVisibility(PropertyInfo property)
    {
      return GetAttribute<DesignerSerializationVisibilityAttribute>(property);
    }

    /// <summary>The descriptor of the property, as the type descriptor gives it for its declaring type.</summary>
    public static PropertyDescriptor GetPropertyDescriptor(PropertyInfo property)
    {
      return TypeDescriptor.GetProperties(property.DeclaringType)[property.Name];
    }

    /// <summary>The property's value on <paramref name="owner"/>.</summary>
    public static object Get(PropertyInfo property, object owner)
    {
      return property.GetValue(owner, null);
    }
  }
}
