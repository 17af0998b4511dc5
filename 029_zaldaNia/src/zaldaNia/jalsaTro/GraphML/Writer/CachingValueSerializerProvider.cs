/*
 * Wraps another value serializer provider and memoizes its answers in one dictionary keyed by
 * property and type. Write requests are stored under a null type and parse requests under their
 * destination type, so one property can hold an entry per target type. Requests without a property
 * bypass the cache.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.GraphML.Parser;

namespace zaldaNia.jalsaTro.GraphML.Writer
{
  /// <summary>
  /// Keeps the value serializer that another provider gives for a property, so that it is looked
  /// up once per property and direction; a request without a property is passed on every time.
  /// </summary>
  public class CachingValueSerializerProvider : IValueSerializerProvider
  {
    private readonly IValueSerializerProvider inner;
    /// <summary>
    /// Neither the subject nor the context is part of the key. The first serializer returned for a
    /// property is reused for every later owner instance.
    /// </summary>
    private readonly Dictionary<KeyValuePair<PropertyInfo, Type>, ValueSerializer> cache = new Dictionary<KeyValuePair<PropertyInfo, Type>, ValueSerializer>();

    public CachingValueSerializerProvider([NotNull] IValueSerializerProvider inner)
    {
      this.inner = inner;
    }

    public ValueSerializer GetValueSerializer(IWriteContext context, PropertyInfo descriptor, object subject, IValueSerializerContext serializerContext)
    {
      if (descriptor == null)
      {
        return inner.GetValueSerializer(context, null, subject, serializerContext);
      }
      var key = new KeyValuePair<PropertyInfo, Type>(descriptor, null);
      ValueSerializer serializer;
      if (!cache.TryGetValue(key, out serializer))
      {
        // A null answer is cached as well, so the inner provider is asked at most once per key.
        cache[key] = serializer = inner.GetValueSerializer(context, descriptor, subject, serializerContext);
      }
      return serializer;
    }

    public ValueSerializer GetValueSerializer(IParseContext context, PropertyInfo descriptor, object subject, Type destinationType, IValueSerializerContext serializerContext)
    {
      if (descriptor == null)
      {
        return inner.GetValueSerializer(context, null, subject, destinationType, serializerContext);
      }
      var key = new KeyValuePair<PropertyInfo, Type>(descriptor, destinationType);
      ValueSerializer serializer;
      if (!cache.TryGetValue(key, out serializer))
      {
        cache[key] = serializer = inner.GetValueSerializer(context, descriptor, subject, destinationType, serializerContext);
      }
      return serializer;
    }
  }
}
