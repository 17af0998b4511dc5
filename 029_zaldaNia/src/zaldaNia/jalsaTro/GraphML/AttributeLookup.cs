using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;

namespace zaldaNia.jalsaTro.GraphML
{
  /// <summary>
  /// The attributes and serialization helpers of types and properties that GraphML's writer and XAML
  /// reader and serializer look up: a property's converter, value serializer and visibility, whether
  /// it can be written, and a type's attributes.
  /// </summary>
  internal static class AttributeLookup
  {
    /// <summary>The converter that the property names in its <see cref="TypeConverterAttribute"/>, or null.</summary>
    public static TypeConverter GetConverter(PropertyInfo property)
    {
      var attribute = (TypeConverterAttribute) Attribute.GetCustomAttribute(property, typeof(TypeConverterAttribute));
      if (attribute == null || string.IsNullOrEmpty(attribute.ConverterTypeName))
      {
        return null;
      }
      Type converterType = Type.GetType(attribute.ConverterTypeName);
      return converterType == null ? null : (TypeConverter) Activator.CreateInstance(converterType);
    }

    /// <summary>
    /// What a property's converter is looked up for: the property's value on <paramref name="subject"/>
    /// (its converter is that of the value's own type, and a value that is a type is written as one),
    /// or the property's type where it has no value.
    /// </summary>
    public static object GetEffectiveType(PropertyInfo property, object subject)
    {
      object value = subject == null ? null : property.GetValue(subject, null);
      return value ?? property.PropertyType;
    }

    /// <summary>The value serializer of the property, as the framework finds it for its descriptor.</summary>
    public static ValueSerializer GetValueSerializer(PropertyInfo property, IValueSerializerContext context)
    {
      return ValueSerializer.GetSerializerFor(AttributeReader.GetPropertyDescriptor(property), context);
    }

    /// <summary>Whether the property has a public setter.</summary>
    public static bool IsWritable(PropertyInfo property)
    {
      return AttributeReader.CanWrite(property);
    }

    public static DesignerSerializationVisibilityAttribute GetDesignerSerializationVisibility(PropertyInfo property)
    {
      return AttributeReader.GetVisibility(property);
    }

    /// <summary>The attribute of type <typeparamref name="T"/> on <paramref name="type"/> or its bases, or null.</summary>
    public static T GetAttribute<T>(Type type) where T : Attribute
    {
      return (T) Attribute.GetCustomAttribute(type, typeof(T), true);
    }

    /// <summary>The attribute of type <typeparamref name="T"/> on <paramref name="type"/>, as <see cref="GetAttribute{T}"/>.</summary>
    public static T a<T>(Type type) where T : Attribute
    {
      return GetAttribute<T>(type);
    }
  }
}
