using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.GraphML.Parser;
using zaldaNia.jalsaTro.GraphML.Xaml;

namespace zaldaNia.jalsaTro.GraphML.Writer
{
  /// <summary>
  /// Keeps the type converter that another provider gives, once per property, type of the value,
  /// target type and direction (and, when writing, whether the value is written as a primitive
  /// element, which the converter depends on); a request without a property is passed on every time.
  /// </summary>
  public class CachingTypeConverterProvider : ITypeConverterProvider
  {
    private readonly ITypeConverterProvider inner;
    private readonly Dictionary<Tuple<PropertyInfo, Type, Type, int>, TypeConverter> cache = new Dictionary<Tuple<PropertyInfo, Type, Type, int>, TypeConverter>();

    public CachingTypeConverterProvider([NotNull] ITypeConverterProvider inner)
    {
      this.inner = inner;
    }

    public TypeConverter GetTypeConverter(IWriteContext context, PropertyInfo descriptor, object subject, Type destinationType, ITypeDescriptorContext descriptorContext)
    {
      if (descriptor == null)
      {
        return inner.GetTypeConverter(context, null, subject, destinationType, descriptorContext);
      }
      int mode = context.GetContextValue(XamlMarkupSerializer.InPrimitivesElementSyntaxKey) ? 2 : 1;
      var key = Tuple.Create(descriptor, subject == null ? null : subject.GetType(), destinationType, mode);
      TypeConverter converter;
      if (!cache.TryGetValue(key, out converter))
      {
        cache[key] = converter = inner.GetTypeConverter(context, descriptor, subject, destinationType, descriptorContext);
      }
      return converter;
    }

    public TypeConverter GetTypeConverter(IParseContext context, PropertyInfo descriptor, object subject, Type destinationType, ITypeDescriptorContext descriptorContext)
    {
      if (descriptor == null)
      {
        return inner.GetTypeConverter(context, null, subject, destinationType, descriptorContext);
      }
      var key = Tuple.Create(descriptor, subject == null ? null : subject.GetType(), destinationType, 0);
      TypeConverter converter;
      if (!cache.TryGetValue(key, out converter))
      {
        cache[key] = converter = inner.GetTypeConverter(context, descriptor, subject, destinationType, descriptorContext);
      }
      return converter;
    }
  }
}
