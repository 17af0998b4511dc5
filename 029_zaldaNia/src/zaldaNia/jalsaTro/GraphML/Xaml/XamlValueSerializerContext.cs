using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Converters;
using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.jalsaTro.GraphML.Xaml {
  /// <summary>
  /// A <see cref="T:System.Windows.Markup.IValueSerializerContext"/> that does not have any services available
  /// </summary>
  /// <remarks>
  /// This context can be used in clients where serializers are used out-side of any parsing context
  /// </remarks>
  /// <seealso cref="T:System.Windows.Markup.IValueSerializerContext">value serialization context</seealso>
  /// <seealso cref="T:System.Windows.Markup.ValueSerializer">value serializers in XAML</seealso>
  public class XamlValueSerializerContext : IValueSerializerContext
  {
    /// <summary>
    /// Maps exact types to serializers and is shared by all instances; it is filled once in the
    /// static constructor.
    /// </summary>
    private static readonly Dictionary<Type, ValueSerializer> cache;

    static XamlValueSerializerContext()
    {
      cache = new Dictionary<Type, ValueSerializer>();
      cache[typeof(Brush)] = new BrushValueSerializer();
      cache[typeof(PointD)] = new PointValueSerializer();
      cache[typeof(RectD)] = new RectValueSerializer();
      cache[typeof(SizeD)] = new SizeValueSerializer();
      cache[typeof(Pen)] = new PenValueSerializer();
      cache[typeof(Color)] = new ColorValueSerializer();
      cache[typeof(Matrix)] = new MatrixValueSerializer();
      cache[typeof(MemberInfo)] = new MemberInfoValueSerializer();
      cache[typeof(Type)] = new TypeValueSerializer();
      cache[typeof(List<double>)] = new DoubleCollectionValueSerializer();
      // Color[] gets its own entry, so it is found by the exact lookup before the generic array
      // fallback is reached.
      cache[typeof(Color[])] = new ArrayValueSerializer<Color>();
      cache[typeof(ImageSource)] = new ImageSourceValueSerializer();
    }

    /// <summary>
    /// Protected, so instances come only from subclasses.
    /// </summary>
    protected XamlValueSerializerContext()
    {
    }

    /// <summary>
    /// Called before a component is changed.
    /// </summary>
    /// <returns>
    /// Always <see langword="true"/>
    /// </returns>
    public bool CanSerialize()
    {
      return true;
    }

    /// <summary>
    /// Called after a component has changed. Does nothing.
    /// </summary>
    public void ResetState()
    {
    }

    bool ITypeDescriptorContext.OnComponentChanging()
    {
      // Forwards to CanSerialize, which always returns true, so a change is never vetoed.
      return CanSerialize();
    }

    void ITypeDescriptorContext.OnComponentChanged()
    {
      ResetState();
    }

    /// <summary>
    /// Gets the container for the corresponding serialization designer.
    /// </summary>
    /// <returns>
    /// A <see cref="T:System.ComponentModel.IContainer"/> which gives services access to the container.
    /// </returns>
    public IContainer Container { get; internal set; }

    /// <summary>
    /// Gets the instance (such as a <see langword="class"/>) on which the serialization method should be invoked.
    /// </summary>
    /// <returns>
    /// The instance on which the serialization method should be invoked.
    /// </returns>
    public object Instance { get; internal set; }

    /// <summary>
    /// Gets the <see cref="T:System.ComponentModel.PropertyDescriptor"/> describing the property responsible for the serialization call.
    /// </summary>
    /// <returns>
    /// The <see cref="T:System.ComponentModel.PropertyDescriptor"/> that describes the property currently being serialized.
    /// </returns>
    public PropertyDescriptor PropertyDescriptor { get; internal set; }

    /// <summary>
    /// Gets the serializer for the specified type.
    /// </summary>
    /// <param name="type">The type to return a serializer for</param>
    /// <returns>
    /// A value serializer for <code>type</code> or <see langword="null"/> if
    /// no serializer is available.
    /// </returns>
    public virtual ValueSerializer GetValueSerializerFor(Type type)
    {
      ValueSerializer vs;
      // An exact type match wins first; a type derived from a registered one, such as a
      // SolidColorBrush for Brush, is only found by the loop that follows.
      if (cache.TryGetValue(type, out vs)) return vs;
      // The most specific assignable key wins, so a type that fits two registered bases, such
      // as a runtime type object for MemberInfo and Type, gets the more derived one.
      Type bestKey = null;
      foreach(KeyValuePair<Type, ValueSerializer> pair in cache)
      {
        Type key = pair.Key;
        if(key.IsAssignableFrom(type) && (bestKey == null || bestKey.IsAssignableFrom(key)))
        {
          bestKey = key;
        }
      }
      if (bestKey != null) return cache[bestKey];

      // Fallback for arrays not in the cache: only primitive or enum element types are supported,
      // such as int[] or an enum array; string[] is neither, so it gets null.
      if (type.IsArray)
      {
        Type elementType = type.GetElementType();
        if (elementType.IsPrimitive || elementType.IsEnum)
        {
          Type vsType = typeof(ArrayValueSerializer<>).MakeGenericType(elementType);
          // A new serializer instance is built on every call, because this result is not stored in
          // the cache.
          return (ValueSerializer) Activator.CreateInstance(vsType);
        }
      }
      // Null tells the caller that no text converter is available for this type.
      return null;
    }


    /// <summary>
    /// Gets the serializer for the specified member.
    /// </summary>
    /// <param name="descriptor">The member to return a serializer for</param>
    /// <returns>
    /// A value serializer for <code>descriptor.PropertyType</code> or <see langword="null"/> if
    /// no serializer is available.
    /// </returns>
    public virtual ValueSerializer GetValueSerializerFor(PropertyInfo descriptor)
    {
      return GetValueSerializerFor(descriptor.PropertyType);
    }

    /// <summary>
    /// Gets the serializer for the specified member.
    /// </summary>
    /// <param name="descriptor">The member to return a serializer for</param>
    /// <returns>
    /// A value serializer for <c>descriptor.PropertyType</c> or <see langword="null"/> if
    /// no serializer is available.
    /// </returns>
    public ValueSerializer GetValueSerializerFor(PropertyDescriptor descriptor)
    {
      return GetValueSerializerFor(descriptor.PropertyType);
    }

    /// <summary>
    /// Gets a service that is meaningful to a value serializer.
    /// </summary>
    /// <param name="serviceType">A type that identifies the requested service</param>
    /// <returns>
    /// An object that provides the requested service or null if there is no service
    /// </returns>
    public virtual object GetService(Type serviceType)
    {
      // This context offers no services, so every request returns null.
      return null;
    }
  }
}
