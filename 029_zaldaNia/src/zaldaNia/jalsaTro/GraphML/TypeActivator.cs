/*
 * Turns markup text into typed values and picks the serializers and converters that the reader and
 * writer use. Each choice first asks the context's lookup for a provider and uses the framework
 * default only when no provider is registered. ResolveOrParseMarkupValue and ParseConvert both end
 * in Convert. Convert tries, in order: a markup extension, the raw text for string or object, a
 * value serializer, a type converter, enum parsing and Convert.ChangeType. ParseConvert also finds
 * the target property by name and sets it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.GraphML.Parser;
using zaldaNia.jalsaTro.GraphML.Writer;
using zaldaNia.jalsaTro.GraphML.Xaml;
using IXamlTypeResolver = zaldaNia.jalsaTro.GraphML.Xaml.IXamlTypeResolver;

namespace zaldaNia.jalsaTro.GraphML
{
  /// <summary>
  /// Creates instances and converts markup text for the XAML reader and writer: the value
  /// serializers and type converters come from the providers that the context's lookup holds.
  /// </summary>
  internal static class TypeActivator
  {
    /// <summary>Creates an instance of <paramref name="type"/>, or <c>null</c> for a <c>null</c> type.</summary>
    public static T CreateInstance<T>([CanBeNull] Type type) where T : class
    {
      // Passing true lets a non-public parameterless constructor be used. A type with no
      // parameterless constructor makes Activator throw.
      return type == null ? null : (T) Activator.CreateInstance(type, true);
    }

    /// <summary>
    /// A registered IValueSerializerProvider decides alone, even when it returns null. Only when
    /// none is registered does the serializer come from the property's attributes.
    /// </summary>
    [CanBeNull]
    public static ValueSerializer GetValueSerializer([NotNull] IWriteContext context, [NotNull] Property property, IValueSerializerContext valueContext)
    {
      var provider = context.Lookup(typeof(IValueSerializerProvider)) as IValueSerializerProvider;
      if (provider != null)
      {
        return provider.GetValueSerializer(context, property.PropertyInfo, property.OwnerInstance, valueContext);
      }
      return AttributeLookup.GetValueSerializer(property.PropertyInfo, valueContext);
    }

    /// <summary>
    /// Follows the same pattern as GetValueSerializer: a registered ITypeConverterProvider answers
    /// for the property and its owner, and otherwise the property supplies its own converter.
    /// </summary>
    [CanBeNull]
    public static TypeConverter GetTypeConverter([NotNull] IWriteContext context, [NotNull] Property property, ITypeDescriptorContext descriptorContext, Type destinationType)
    {
      var provider = context.Lookup(typeof(ITypeConverterProvider)) as ITypeConverterProvider;
      if (provider != null)
      {
        return provider.GetTypeConverter(context, property.PropertyInfo, property.OwnerInstance, destinationType, descriptorContext);
      }
      return property.GetTypeConverter();
    }

    /// <summary>Maps an XML namespace and a type name to the type, through the context's type resolver.</summary>
    [CanBeNull]
    public static Type GetMappedTypeName(string xmlNamespace, string typeName, [NotNull] IParseContext context)
    {
      var resolver = context.Lookup(typeof(IXamlTypeResolver)) as IXamlTypeResolver;
      return resolver == null ? null : resolver.GetType(xmlNamespace, typeName);
    }

    /// <summary>Parses the comma separated, prefixed type names that <c>TypeArguments</c> holds.</summary>
    [NotNull]
    public static List<Type> ParseTypeArguments([NotNull] string typeArguments, [NotNull] IParseContext context)
    {
      // Types keep the order of the list. The first name that resolves to no type aborts with a
      // GraphMLParseException, so a partial list is never returned.
      var result = new List<Type>();
      foreach (string name in TypeNameResolver.SplitTypeList(typeArguments))
      {
        Type type = TypeNameResolver.ResolveType(name, context);
        if (type == null)
        {
          throw new GraphMLParseException("Unable to map type argument " + name + " to a type");
        }
        result.Add(type);
      }
      return result;
    }

    /// <summary>
    /// Converts markup text to <paramref name="type"/>: an attribute value in braces is a markup
    /// extension (<c>{}</c> escapes the braces), any other text goes through the value serializer
    /// or type converter of the type.
    /// </summary>
    public static object ResolveOrParseMarkupValue([NotNull] IParseContext context, IValueSerializerContext valueContext, [NotNull] Type type, string value, bool isAttribute)
    {
      return Convert(context, valueContext, null, type, value, isAttribute);
    }

    /// <summary>Sets the property <paramref name="propertyName"/> of <paramref name="instance"/> from markup text.</summary>
    public static void ParseConvert([NotNull] object instance, [NotNull] string propertyName, string value, [NotNull] IParseContext context, bool isAttribute)
    {
      // Only public instance properties are found. A missing or read-only property throws before
      // any conversion is attempted.
      PropertyInfo property = instance.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
      if (property == null || !property.CanWrite)
      {
        throw new GraphMLParseException("No writable property " + propertyName + " in " + instance.GetType().FullName);
      }
      var valueContext = new ParserServiceProvider(context) { Instance = instance };
      property.SetValue(instance, Convert(context, valueContext, property, property.PropertyType, value, isAttribute), null);
    }

    private static object Convert(IParseContext context, IValueSerializerContext valueContext, PropertyInfo property, Type type, string value, bool isAttribute)
    {
      if (value == null)
      {
        return null;
      }
      // Braces are special only in attribute values, so element text such as {X} is converted
      // literally.
      if (isAttribute && value.StartsWith("{"))
      {
        if (value.StartsWith("{}"))
        {
          // The {} escape is stripped and the rest is converted as ordinary text, so {}{A} becomes
          // the string {A}.
          value = value.Substring(2);
        }
        else
        {
          var parser = context.Lookup(typeof(IMarkupExtensionParser)) as IMarkupExtensionParser;
          // When there is no parser, or the parser refuses the text, the braced value falls
          // through and is converted like plain text, braces included.
          if (parser != null && parser.CanParse(value, context))
          {
            MarkupExtension extension = parser.Parse(value, context);
            // The caller's context serves as the service provider when it is one. Otherwise a
            // fresh ParserServiceProvider over the parse context is created.
            return extension.ProvideValue(valueContext as IServiceProvider ?? new ParserServiceProvider(context));
          }
        }
      }
      if (type == typeof(string) || type == typeof(object))
      {
        return value;
      }
      var serializers = context.Lookup(typeof(IValueSerializerProvider)) as IValueSerializerProvider;
      // A registered provider's answer replaces the framework lookup. A null serializer, or one
      // that cannot read this text, moves on to the type converters.
      ValueSerializer serializer = serializers != null
        ? serializers.GetValueSerializer(context, property, null, type, valueContext)
        : ValueSerializer.GetSerializerFor(type, valueContext);
      if (serializer != null && serializer.CanConvertFromString(value, valueContext))
      {
        return serializer.ConvertFromString(value, valueContext);
      }
      var converters = context.Lookup(typeof(ITypeConverterProvider)) as ITypeConverterProvider;
      TypeConverter converter = converters != null ? converters.GetTypeConverter(context, property, null, type, valueContext) : null;
      if (converter == null)
      {
        converter = TypeDescriptor.GetConverter(type);
      }
      // The invariant culture is used, so 1.5 parses as one and a half regardless of the current
      // locale.
      if (converter != null && converter.CanConvertFrom(valueContext, typeof(string)))
      {
        return converter.ConvertFrom(valueContext, CultureInfo.InvariantCulture, value);
      }
      // Nullable targets are handled through their underlying type, so for int? the text 42 is
      // converted as an int.
      Type underlying = Nullable.GetUnderlyingType(type) ?? type;
      if (underlying.IsEnum)
      {
        return Enum.Parse(underlying, value);
      }
      return System.Convert.ChangeType(value, underlying, CultureInfo.InvariantCulture);
    }
  }
}
