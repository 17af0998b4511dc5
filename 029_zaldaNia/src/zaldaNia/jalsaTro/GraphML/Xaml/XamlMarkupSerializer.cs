using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Markup;
using System.Xaml;
using Annotations = zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.Xaml
{
  /// <summary>
  /// Provides serialization logic for XAML markup.
  /// </summary>
  public class XamlMarkupSerializer : Writer.IItemSerializer
  {
    internal static readonly zaldaNia.Support.PropertyKey<bool> InPrimitivesElementSyntaxKey = new zaldaNia.Support.PropertyKey<bool>("zaldaNia.jalsaTro.GraphML.Writer.XamlSerializer.InPrimitivesElementSyntax");

    #region Class of the object that should be serialized

    /// <summary>
    /// Handles the polymorphic invocation on the parameter object.
    /// </summary>
    private sealed class DictionaryInvoker : zaldaNia.Support.GenericMethodInvoker<object, XamlMarkupSerializer>
    {
      private object toSerialize;
      private readonly Writer.ChildWriteContext context;

      // capture the context for later usage by the typed instance

      /// <summary>
      /// Initializes a new instance of the <see cref="DictionaryInvoker"/> class.
      /// </summary>
      /// <param name="object">The object to serialize.</param>
      /// <param name="context">The context.</param>
      public DictionaryInvoker(object @object, Writer.ChildWriteContext context)
      {
        this.toSerialize = @object;
        this.context = context;
      }

      /// <summary>
      /// Invokes the serialization of the parameter object.
      /// </summary>
      /// <typeparam name="TKey">The key type of the dictionary.</typeparam>
      /// <typeparam name="TValue">The value type of the dictionary.</typeparam>
      /// <param name="param">The serializer instance.</param>
      public override object M2<TKey, TValue>(XamlMarkupSerializer param)
      {
        IDictionary<TKey, TValue> dict = (IDictionary<TKey, TValue>) toSerialize; // it has to be, otherwise we would not be here
        param.SerializeListKeyValuePair(dict, context);
        return null;
      }
    }

    #endregion

    #region Serializing elements

    /// <summary>
    /// Serializes the given subject.
    /// </summary>
    /// <param name="context">The current serialization context.</param>
    /// <param name="subject">The object to serialize.</param>
    public virtual void Serialize(Writer.IWriteContext context, object subject)
    {
      object contextSubject = subject;
      if (subject == null)
      {
        return;
      }
      Writer.IGraphMLWriter writer = context.Writer;
      String xmlNamespace = GetObjectNamespaceForGeneratingXamlMarkup(context, subject);
      String prefix = null;
      if (xmlNamespace != null)
      {
        prefix = ResolvePrefix(context, xmlNamespace);
      }
      writer.WriteStartElement(prefix, GetElementName(context, subject), xmlNamespace);
      WriteTypeArguments(context, writer, subject.GetType());
      SerializeProperties(context, contextSubject, writer);
      writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the type arguments of a generic type as attribute.
    /// </summary>
    /// <param name="context">The current serialization context.</param>
    /// <param name="writer">The writer to write the attribute to.</param>
    /// <param name="type">The type whose type arguments are written.</param>
    internal static void WriteTypeArguments(Writer.IWriteContext context, Writer.IGraphMLWriter writer, Type type)
    {
      Type[] typeArguments = type.GetGenericArguments();
      if (typeArguments.Length > 0)
      {
        Writer.WriterExtensions.WriteAttribute(writer,
            new Writer.XmlAttributeInfo("TypeArguments", "http://www.zaldania.com/xml/jalsatro-common/markup/2.0",
                FormatTypeArguments(context, typeArguments)));
      }
    }

    private static string FormatTypeArguments(Writer.IWriteContext context, Type[] typeArguments)
    {
      StringBuilder builder = new StringBuilder(64);
      for (int i = 0; i < typeArguments.Length; i++)
      {
        builder.Append(TypeNameResolver.GetTypeName(typeArguments[i], context));
        if (i < typeArguments.Length - 1)
        {
          builder.Append(',');
        }
      }
      return builder.ToString();
    }

    /// <summary>
    /// Serializes the properties of the given subject.
    /// </summary>
    /// <param name="context">The current serialization context.</param>
    /// <param name="subject">The object whose properties are serialized.</param>
    /// <param name="writer">Used to actually write the elements and attributes.</param>
    protected virtual void SerializeProperties([Annotations.NotNull] Writer.IWriteContext context, [Annotations.NotNull] object subject, [Annotations.NotNull] Writer.IGraphMLWriter writer)
    {
      IList<Writer.Property> serializeWithAttributes = new List<Writer.Property>();
      IList<Writer.Property> serializeWithElements = new List<Writer.Property>();
      IList<Writer.Property> properties = GetProperties(context, subject);
      foreach (Writer.Property info in properties)
      {
        if (IsSerializableAsValue(context, info))
        {
          serializeWithAttributes.Add(info);
        }
        else
        {
          serializeWithElements.Add(info);
        }
      }

      foreach (Writer.Property info in serializeWithAttributes)
      {
        info.Name = GetPropertyAttributeName(context, info);
        SerializePropertyValue(context, info, writer);
      }

      Freezable freezable = subject as Freezable;
      if (freezable != null && freezable.IsFrozen)
      {
        Writer.INamespaceManager scopes = writer.NamespaceManager;
        string fe = scopes.GetPrefixOfNamespace("http://schemas.microsoft.com/winfx/2006/xaml/presentation/options");
        writer.WriteAttribute(fe, "Freeze", "http://schemas.microsoft.com/winfx/2006/xaml/presentation/options", "true");
      }

      foreach (Writer.Property info in serializeWithElements)
      {
        info.Name = GetQualifiedPropertyName(context, info);
        SerializePropertyElement(context, info, writer);
      }

      if (IsCollectionType(subject.GetType()))
      {
        ContentPropertyAttribute contentPropertyAttr = AttributeLookup.GetAttribute<ContentPropertyAttribute>(subject.GetType());
        if (contentPropertyAttr == null || contentPropertyAttr.Name == null)
        {
          SerializeCollectionContent(context, subject);
        }
      }
    }

    /// <summary>
    /// Serializes the items of a collection or dictionary.
    /// </summary>
    /// <param name="context">The current serialization context.</param>
    /// <param name="subject">The collection to serialize.</param>
    private void SerializeCollectionContent(Writer.IWriteContext context, object subject)
    {
      Writer.ChildWriteContext childContext = new Writer.ChildWriteContext(context);
      childContext.SetKeyed<bool>(Writer.SerializationProperties.ForceEnclosingTag, true);

      // serialize dictionaries, using the dictionary interface if available
      Type gd = XamlReader.FindGenericInterface(subject.GetType(), typeof(IDictionary<,>));
      if (gd != null)
      {
        DictionaryInvoker helper = new DictionaryInvoker(subject, childContext);
        helper.InvokeM2(gd.GetGenericArguments()[0], gd.GetGenericArguments()[1], this);
        return;
      }

      if (subject is IDictionary)
      {
        for (IDictionaryEnumerator e = ((IDictionary) subject).GetEnumerator(); e.MoveNext();)
        {
          object key = e.Key;
          object value = e.Value;
          childContext.SetKeyed<object>(Writer.SerializationProperties.CurrentSerializedItem, value);
          Writer.GraphMLWriterExtensions.Serialize<ReferenceEntryData>(childContext, new ReferenceEntryData(key, typeof (object), value, typeof (object)));
        }
      }
      else
      {
        foreach (object o in (IEnumerable) subject)
        {
          Writer.GraphMLWriterExtensions.Serialize<object>(childContext, o);
        }
      }
    }

    private void SerializeListKeyValuePair<TK, TV>(IDictionary<TK, TV> dict, Writer.IWriteContext context)
    {
      foreach (KeyValuePair<TK, TV> p in dict)
      {
        Writer.GraphMLWriterExtensions.Serialize<ReferenceEntryData>(context, new ReferenceEntryData(p.Key, typeof(TK), p.Value, typeof(TV)));
      }
    }

    /// <summary>
    /// Returns the namespace for the <paramref name="subject"/>.
    /// </summary>
    /// <param name="context">The serialization context.</param>
    /// <param name="subject">The subject to serialize.</param>
    /// <returns><see cref="Writer.GraphMLAttribute.XmlNamespace"/> if there is an
    /// attribute there or, otherwise, the namespace for the type of <paramref name="subject"/>.</returns>
    [Annotations.CanBeNull]
    protected virtual string GetObjectNamespaceForGeneratingXamlMarkup([Annotations.NotNull] Writer.IWriteContext context, [Annotations.NotNull] object subject)
    {
      return ResolveXmlNamespace(subject, context);
    }

    internal static string ResolveXmlNamespace(object subject, Writer.IWriteContext context)
    {
      Writer.GraphMLAttribute attr = GetAttribute(subject);
      if (attr != null)
      {
        return attr.XmlNamespace;
      }

      IXmlNamespaceMapper ns = context.Lookup(typeof(IXmlNamespaceMapper)) as IXmlNamespaceMapper;
      if (ns != null)
      {
        return ns.GetXmlNamespace(context, subject.GetType());
      }
      return null;
    }

    internal static string ResolvePrefix([Annotations.NotNull] Writer.IWriteContext context, [Annotations.NotNull] string name)
    {
      IXmlNamespaceMapper ns = context.Lookup(typeof(IXmlNamespaceMapper)) as IXmlNamespaceMapper;
      if (ns != null)
      {
        return ns.GetClrNamespace(context, name);
      }
      return null;
    }

    /// <summary>
    /// Gets the element name for the <paramref name="subject"/>.
    /// </summary>
    /// <param name="context">The current context.</param>
    /// <param name="subject">The subject.</param>
    /// <returns>The element name for <paramref name="subject"/>.</returns>
    [Annotations.NotNull]
    protected virtual String GetElementName([Annotations.NotNull] Writer.IWriteContext context, [Annotations.NotNull] object subject)
    {
      return GetTypeElementName(subject);
    }

    /// <summary>
    /// Determines the element name for <paramref name="subject"/>.
    /// </summary>
    /// <param name="subject">The subject.</param>
    /// <returns>An element name to use for <paramref name="subject"/>.</returns>
    internal static String GetTypeElementName(object subject)
    {
      Writer.GraphMLAttribute attribute = GetAttribute(subject);

      if (attribute != null)
      {
        String localName = attribute.Name;
        if (!String.IsNullOrEmpty(localName))
        {
          return localName;
        }
      }

      Type type = subject.GetType();
      String n = type.Name;

      if (type.IsGenericType)
      {
        int index = n.IndexOf('`');
        if (index > 0)
        {
          return n.Substring(0, index);
        }
      }
      if (subject is MarkupExtension)
      {
        if (n.EndsWith("Extension"))
        {
          return n.Substring(0, n.Length - "Extension".Length);
        }
      }
      return n;
    }

    /// <summary>
    /// Gets the <see cref="Writer.GraphMLAttribute"/> from the <paramref name="subject"/>'s type.
    /// </summary>
    /// <param name="subject">The subject.</param>
    /// <returns>Gets the XAML attribute from the <paramref name="subject"/>'s type or <c>null</c>.</returns>
    [Annotations.CanBeNull]
    private static Writer.GraphMLAttribute GetAttribute([Annotations.NotNull] object subject)
    {
      return Writer.GraphMLAttribute.GetAttribute(subject.GetType());
    }

    #endregion

    #region Serializing properties

    /// <summary>
    /// Returns the <see cref="Writer.Property" /> objects to be serialized for the given <paramref name="subject"/>.
    /// </summary>
    /// <param name="context">The current serialization context.</param>
    /// <param name="subject">The object to serialize.</param>
    /// <returns>A possibly empty but never <c>null</c> collection of all properties to serialize.</returns>
    [Annotations.NotNull]
    protected virtual IList<Writer.Property> GetProperties([Annotations.NotNull] Writer.IWriteContext context, [Annotations.NotNull] object subject)
    {
      Type type = subject.GetType();
      PropertyInfo[] properties = type.GetProperties();
      List<Writer.Property> results = new List<Writer.Property>();

      // Use a local hash to filter duplicates 
      // The base type may declare a property that is overridden later. 
      // When we call GetProperties on the derived type, we get two PropertyInfos for the 
      // same property.
      // http://support.microsoft.com/default.aspx?scid=kb;en-us;311396 
      HashSet<string> localHash = new HashSet<string>();

      foreach (PropertyInfo property in properties)
      {
        if (localHash.Contains(property.Name))
        {
          // see the above comment on this question.
          continue;
        }
        localHash.Add(property.Name);

        MethodInfo shouldSerializeMethod = type.GetMethod("ShouldSerialize" + property.Name, Type.EmptyTypes);

        if (shouldSerializeMethod != null)
        {
          if (shouldSerializeMethod.ReturnType == typeof(Boolean))
          {
            if (!shouldSerializeMethod.IsStatic)
            {
              try
              {
                if (!(Boolean) shouldSerializeMethod.Invoke(subject, new Object[0]))
                {
                  continue;
                }
              }
              catch
              {
                continue;
              }
            }
          }
        }
        Writer.Property item = null;
        if (subject is DependencyObject)
        {
          DependencyObject dependencyObject = (DependencyObject) subject;
          FieldInfo fieldInfo = type.GetField(property.Name + "Property", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy);
          if (fieldInfo != null && fieldInfo.FieldType == typeof(DependencyProperty))
          {
            DependencyProperty dependencyProperty = fieldInfo.GetValue(null) as DependencyProperty;
            if (dependencyProperty != null)
            {
              if (dependencyObject.ReadLocalValue(dependencyProperty) == DependencyProperty.UnsetValue)
              {
                continue;
              }
            }
          }
        }
        if (property.GetIndexParameters().Length > 0)
        {
          continue;
        }
        try
        {
          item = new Writer.Property(property, subject);
        }
        catch
        {
        }
        if (item != null && ShouldSerializeProperty(context, item))
        {
          results.Add(item);
        }
      }
      return results;
    }

    /// <summary>
    /// Returns whether the given <see cref="Writer.Property" /> holds its default value.
    /// </summary>
    /// <param name="context">The current serialization context.</param>
    /// <param name="info">The information instance for a property value.</param>
    /// <returns>Whether the property has a default value that equals its current value.</returns>
    protected virtual bool IsDefaultValue([Annotations.NotNull] Writer.IWriteContext context, [Annotations.NotNull] Writer.Property info)
    {
      return info.HasDefaultValue && object.Equals(info.DefaultValue, info.Value);
    }

    /// <summary>
    /// Returns whether we should serialize a given <see cref="Writer.Property" />.
    /// </summary>
    /// <param name="context">The current serialization context.</param>
    /// <param name="property">The <see cref="Writer.Property" /> instance to check.</param>
    /// <returns>
    ///   <c>true</c> if the property should be serialized, and <c>false</c> otherwise.
    /// </returns>
    protected virtual bool ShouldSerializeProperty([Annotations.NotNull] Writer.IWriteContext context, [Annotations.NotNull] Writer.Property property)
    {
      if (!property.CanRead)
      {
        return false;
      }
      Writer.GraphMLAttribute attribute = property.GraphMLAttribute;
      if (attribute != null)
      {
        return attribute.Serializable;
      }
      if (property.SerializationVisibility == DesignerSerializationVisibility.Hidden)
      {
        return false;
      }
      if (IsDefaultValue(context, property))
      {
        return false;
      }
      if (IsCollectionProperty(context, property) && property.SerializationVisibility == DesignerSerializationVisibility.Content)
      {
        return CollectionIsNonEmpty(property.Value as IEnumerable);
      }
      return property.CanWrite;
    }

    private static bool CollectionIsNonEmpty(IEnumerable enumerable)
    {
      if (enumerable == null) return false;
      return enumerable.GetEnumerator().MoveNext();
    }

    /// <summary>
    /// Returns whether the type of the given <paramref name="property"/> is a collection or dictionary type.
    /// </summary>
    /// <param name="context">The current serialization context.</param>
    /// <param name="property">The <see cref="Writer.Property" /> instance to check.</param>
    /// <returns>Whether the property type is a collection or dictionary type.</returns>
    protected virtual bool IsCollectionProperty([Annotations.NotNull] Writer.IWriteContext context, [Annotations.NotNull] Writer.Property property)
    {
      return IsCollectionType(property.PropertyType);
    }

    internal static bool IsCollectionType(Type type)
    {
      Type runtimeType = type;
      return
        typeof(IList).IsAssignableFrom(runtimeType)
        || XamlReader.FindGenericInterface(runtimeType, typeof (ICollection<>)) != null
        || XamlReader.FindGenericInterface(runtimeType, typeof (IList<>)) != null
        || typeof(IDictionary).IsAssignableFrom(runtimeType)
        || XamlReader.FindGenericInterface(runtimeType, typeof(IDictionary<,>)) != null;
    }

    /// <summary>
    /// Returns the property name qualified with the name of the property owner's type for XAML.
    /// </summary>
    /// <param name="context">The current serialization context.</param>
    /// <param name="property">The property instance to query the owner's type name from.</param>
    /// <returns>The XML element name of the <paramref name="property"/>.</returns>
    [Annotations.NotNull]
    protected virtual string GetQualifiedPropertyName([Annotations.NotNull] Writer.IWriteContext context, [Annotations.NotNull] Writer.Property property)
    {
      string t = GetElementName(context, property.OwnerInstance);
      var attr = property.GraphMLAttribute;
      string n = attr == null ? null : attr.Name;
      if (string.IsNullOrEmpty(n)) n = property.Name;
      return t + "." + n;
    }

    [Annotations.NotNull]
    protected virtual string GetPropertyAttributeName([Annotations.NotNull] Writer.IWriteContext context, [Annotations.NotNull] Writer.Property property)
    {
      var attr = property.GraphMLAttribute;
      string n = attr == null ? null : attr.Name;
      if (string.IsNullOrEmpty(n)) n = property.Name;
      return n;
    }

    /// <summary>
    /// Serializes the given <paramref name="property"/> as element.
    /// </summary>
    /// <param name="context">The current serialization context.</param>
    /// <param name="property">The property instance to serialize.</param>
    /// <param name="writer">Used to actually write the element and attributes.</param>
    protected virtual void SerializePropertyElement([Annotations.NotNull] Writer.IWriteContext context, [Annotations.NotNull] Writer.Property property, [Annotations.NotNull] Writer.IGraphMLWriter writer)
    {
      Writer.IWriteContext detail = CreateEnclosingContext(context);

      Writer.GraphMLAttribute attribute = property.GraphMLAttribute;
      bool writeEnclosingTag = ShouldWriteEnclosingTag(context, property);

      if (writeEnclosingTag)
      {
        string prefix;
        if (attribute != null && attribute.XmlNamespace != null)
        {
          prefix = attribute.XmlNamespace;
        }
        else
        {
          prefix = GetObjectNamespaceForGeneratingXamlMarkup(context, property.OwnerInstance);
        }
        writer.WriteStartElement(property.Name, prefix);
      }

      SerializePropertyWithSharing(detail, property);

      if (writeEnclosingTag)
      {
        writer.WriteEndElement();
      }
    }

    [Annotations.NotNull]
    protected virtual Writer.IWriteContext CreateEnclosingContext([Annotations.NotNull] Writer.IWriteContext context)
    {
      if (context.GetContextValue<bool>(Writer.SerializationProperties.ForceEnclosingTag))
      {
        Writer.ChildWriteContext childWriteContext = new Writer.ChildWriteContext(context);
        childWriteContext.SetKeyed<bool>(Writer.SerializationProperties.ForceEnclosingTag, false);
        return childWriteContext;
      }
      return context;
    }

    protected virtual bool ShouldWriteEnclosingTag([Annotations.NotNull] Writer.IWriteContext context, [Annotations.NotNull] Writer.Property property)
    {
      if (property.IsContentProperty)
      {
        return false;
      }
      Writer.GraphMLAttribute attribute = property.GraphMLAttribute;
      if (attribute != null)
      {
        return attribute.WriteEnclosingTag;
      }
      return true;
    }

    /// <summary>
    /// Returns whether the given <paramref name="property"/> can be written as attribute value.
    /// </summary>
    /// <param name="context">The current serialization context.</param>
    /// <param name="property">The <see cref="Writer.Property" /> instance to check.</param>
    /// <returns><c>true</c> if the property can be written as attribute, and <c>false</c> otherwise.</returns>
    protected virtual bool IsSerializableAsValue([Annotations.NotNull] Writer.IWriteContext context, [Annotations.NotNull] Writer.Property property)
    {
      if (!property.CanRead)
      {
        return false;
      }
      if (!property.CanWrite)
      {
        return false;
      }
      Object value = property.Value;
      if (value == null)
      {
        return true;
      }
      Writer.GraphMLAttribute attribute = property.GraphMLAttribute;
      if (attribute != null)
      {
        if (attribute.WriteAsAttribute == XamlAttributeWriteMode.Never)
        {
          return false;
        }
        if (attribute.WriteAsAttribute == XamlAttributeWriteMode.Always)
        {
          return true;
        }
      }

      IValueSerializerContext valueContext =
        new Writer.GraphMLWriteContextServiceProvider(context) { Instance = property.OwnerInstance };

      ValueSerializer serializer = TypeActivator.GetValueSerializer(context, property, valueContext);
      if (serializer != null)
      {
        return serializer.CanConvertToString(value, valueContext);
      }
      TypeConverter converter = TypeActivator.GetTypeConverter(context, property, valueContext, typeof(MarkupExtension));
      if (converter != null && converter.CanConvertTo(valueContext, typeof(MarkupExtension)))
      {
        // always inspect the actual value
        MarkupExtension markupExtension = converter.ConvertTo(valueContext, CultureInfo.InvariantCulture, value, typeof(MarkupExtension)) as MarkupExtension;
        if (markupExtension != null)
        {
          IMarkupExtensionSerializer extensionSerializer = context.Lookup(typeof(IMarkupExtensionSerializer)) as IMarkupExtensionSerializer;
          return extensionSerializer != null && extensionSerializer.CanSerialize(context, markupExtension);
        }
      }
      converter = TypeActivator.GetTypeConverter(context, property, valueContext, typeof(String));
      if (converter != null)
      {
        if (converter.CanConvertTo(valueContext, typeof(String)))
        {
          if (converter.CanConvertFrom(typeof(String)))
          {
            return true;
          }
        }
      }
      return false;
    }

    private static bool IsSerializableAsText([Annotations.NotNull] Writer.IWriteContext context, [Annotations.NotNull] Writer.Property property, bool typeDiffers)
    {
      Object value = property.Value;
      if (value == null)
      {
        return true;
      }
      if (typeDiffers)
      {
        return value is IConvertible;
      }

      Writer.ChildWriteContext primitivesContext = new Writer.ChildWriteContext(context);
      primitivesContext.SetKeyed<bool>(InPrimitivesElementSyntaxKey, true);
      IValueSerializerContext valueContext =
          new Writer.GraphMLWriteContextServiceProvider(primitivesContext) { Instance = property.OwnerInstance };

      ValueSerializer serializer = TypeActivator.GetValueSerializer(primitivesContext, property, valueContext);
      if (serializer != null)
      {
        return serializer.CanConvertToString(value, valueContext);
      }
      TypeConverter converter = TypeActivator.GetTypeConverter(primitivesContext, property, valueContext, typeof(String));
      if (converter != null)
      {
        if (converter.CanConvertTo(valueContext, typeof(String)))
        {
          if (converter.CanConvertFrom(typeof(String)))
          {
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Writes the value as attribute to the given
    /// <see cref="Writer.IGraphMLWriter"/>.
    /// </summary>
    /// <param name="context">The current serialization context.</param>
    /// <param name="property">The <see cref="Writer.Property"/> to write the value for.</param>
    /// <param name="writer">The <see cref="Writer.IGraphMLWriter"/> instance to write to.</param>
    protected virtual void SerializePropertyValue([Annotations.NotNull] Writer.IWriteContext context, [Annotations.NotNull] Writer.Property property, [Annotations.NotNull] Writer.IGraphMLWriter writer)
    {
      Object value = property.Value;
      if (value == null)
      {
        WriteNullMarkup(context, writer, property.Name);
        return;
      }

      IValueSerializerContext valueContext = new Writer.GraphMLWriteContextServiceProvider(context) { Instance = property.OwnerInstance };

      ValueSerializer serializer = TypeActivator.GetValueSerializer(context, property, valueContext);
      if (serializer != null)
      {
        if (serializer.CanConvertToString(value, valueContext))
        {
          Writer.WriterExtensions.WriteAttribute(writer, property.Name, serializer.ConvertToString(value, valueContext));
          return;
        }
      }
      TypeConverter converter = TypeActivator.GetTypeConverter(context, property, valueContext, typeof(MarkupExtension));
      if (converter != null)
      {
        if (converter.CanConvertTo(valueContext, typeof(MarkupExtension)))
        {
          MarkupExtension markupExtension = converter.ConvertTo(valueContext, CultureInfo.InvariantCulture, value, typeof(MarkupExtension)) as MarkupExtension;
          if (markupExtension != null)
          {
            IMarkupExtensionSerializer extensionSerializer = context.Lookup(typeof(IMarkupExtensionSerializer)) as IMarkupExtensionSerializer;
            if (extensionSerializer != null)
            {
              Writer.WriterExtensions.WriteAttribute(writer, property.Name, extensionSerializer.Serialize(context, markupExtension));
              return;
            }
          }
        }
      }

      string propertyValueRepresentation = ConvertPropertyValue(context, property, valueContext);
      if (propertyValueRepresentation == null)
      {
        propertyValueRepresentation = value.ToString();
      }

      string string2 = MarkupExtensionStringEscape(propertyValueRepresentation);
      Writer.WriterExtensions.WriteAttribute(writer, property.Name, string2);
    }

    private string GetValueRepresentation([Annotations.NotNull] Writer.IWriteContext context, [Annotations.NotNull] Writer.Property property)
    {
      Object value = property.Value;
      IValueSerializerContext valueContext = new Writer.GraphMLWriteContextServiceProvider(context) { Instance = property.OwnerInstance };

      ValueSerializer serializer = TypeActivator.GetValueSerializer(context, property, valueContext);
      if (serializer != null)
      {
        if (serializer.CanConvertToString(value, valueContext))
        {
          return serializer.ConvertToString(value, valueContext);
        }
      }
      String stringRepresentation = ConvertPropertyValue(context, property, valueContext);
      if (stringRepresentation == null)
      {
        stringRepresentation = value.ToString();
      }
      return MarkupExtensionStringEscape(stringRepresentation);
    }

    private String MarkupExtensionStringEscape(String stringRepresentation)
    {
      if (stringRepresentation.StartsWith("{"))
      {
        stringRepresentation = "{}" + stringRepresentation;
      }
      return stringRepresentation;
    }

    internal static string ConvertPropertyValue(
        [Annotations.NotNull] Writer.IWriteContext context, [Annotations.NotNull] Writer.Property property, IValueSerializerContext valueContext)
    {
      TypeConverter converter = TypeActivator.GetTypeConverter(context, property, valueContext, typeof(String));
      if (converter != null)
      {
        if (converter.CanConvertTo(valueContext, typeof(String)))
        {
          if (converter.CanConvertFrom(typeof(String)))
          {
            try
            {
              return converter.ConvertToInvariantString(valueContext, property.Value);
            }
            catch (Exception e)
            {
              throw new Writer.GraphMLWriteException(
                  "Error converting property " + property.OwnerType
                                                     + "." + property.Name, e);
            }
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Writes a representation for a <code>null</code> value.
    /// </summary>
    /// <param name="context">The current serialization context.</param>
    /// <param name="writer">The writer to write the null value.</param>
    /// <param name="name">The name of an attribute to write.</param>
    protected virtual void WriteNullMarkup([Annotations.NotNull] Writer.IWriteContext context, [Annotations.NotNull] Writer.IGraphMLWriter writer, [Annotations.NotNull] string name)
    {
      Writer.INamespaceManager prefix = writer.NamespaceManager;
      string prefix2 = prefix.GetPrefixOfNamespace("http://www.zaldania.com/xml/jalsatro-common/markup/2.0");
      if (String.IsNullOrEmpty(prefix2))
      {
        prefix2 = prefix.GetOrCreatePrefix("http://www.zaldania.com/xml/jalsatro-common/markup/2.0");
        prefix.RegisterNamespace("http://www.zaldania.com/xml/jalsatro-common/markup/2.0", prefix2);
      }
      Writer.WriterExtensions.WriteAttribute(writer, name, "{" + prefix2 + ":Null}");
    }

    protected virtual void SerializeNull([Annotations.NotNull] Writer.IWriteContext context)
    {
      Writer.GraphMLWriterExtensions.Serialize<object>(context, null);
    }

    [Annotations.CanBeNull]
    protected virtual TypeConverter GetTypeConverter([Annotations.NotNull] Writer.IWriteContext context, [Annotations.NotNull] Writer.Property descriptor)
    {
      return descriptor.GetTypeConverter();
    }

    protected virtual void SerializePropertyWithSharing([Annotations.NotNull] Writer.IWriteContext context, [Annotations.NotNull] Writer.Property property)
    {
      Object value = property.Value;
      if (value == null)
      {
        SerializeNull(context);
        return;
      }
      GraphMLSharingMode sharingMode = GetShareableFlag(property.GraphMLAttribute);
      Writer.ChildWriteContext cx = new Writer.ChildWriteContext(context);
      cx.SetKeyed<GraphMLSharingMode>(Writer.SerializationProperties.SharedCurrentObject, sharingMode);
      cx.SetKeyed<object>(Writer.SerializationProperties.CurrentSerializedItem, value);
      IValueSerializerContext valueContext =
          new Writer.GraphMLWriteContextServiceProvider(context) { Instance = property.OwnerInstance };
      TypeConverter converter = GetTypeConverter(context, property);
      if (converter != null && converter.CanConvertTo(valueContext, typeof(MarkupExtension)))
      {
        MarkupExtension markup = converter.ConvertTo(valueContext,
                                                     CultureInfo.InvariantCulture, value,
                                                     typeof(MarkupExtension))
                                 as MarkupExtension;

        cx.SetKeyed<KeyValuePair<object, object>>(Writer.SerializationProperties.WrappedObject, new KeyValuePair<object, object>(property.Value, markup));

        property.Value = markup;
        if (markup != null)
        {
          SerializePropertyFallback(cx, property);
        }
        return;
      }
      SerializePropertyFallback(cx, property);
    }

    private static GraphMLSharingMode GetShareableFlag(Writer.GraphMLAttribute att)
    {
      if (att == null) return GraphMLSharingMode.Auto;
      return att.Shareable;
    }

    protected virtual void SerializePropertyFallback([Annotations.NotNull] Writer.IWriteContext context, [Annotations.NotNull] Writer.Property property)
    {
      var attribute = property.GraphMLSerializerAttribute;
      object subject = property.Value;

      if (attribute != null)
      {
        // specified serializer type

        Writer.IItemSerializer serializer = TypeActivator.CreateInstance<Writer.IItemSerializer>(attribute.SerializerType);
        if (serializer == null)
          throw new Writer.GraphMLWriteException("Unable to create explicit Serializer instance");

        serializer.Serialize(context, subject);
        return;
      }
      if (property.SerializationVisibility == DesignerSerializationVisibility.Content && IsCollectionProperty(context, property))
      {
        SerializeCollectionContent(context, subject);
        return;
      }
      if (subject != null)
      {
        bool typeDiffers = property.PropertyType != subject.GetType();
        if (IsSerializableAsText(context, property, typeDiffers))
        {
          if (typeDiffers)
          {
            string xmlNamespace = ResolveXmlNamespace(subject, context);
            string prefix = null;
            if (xmlNamespace != null)
            {
              prefix = ResolvePrefix(context, xmlNamespace);
            }
            context.Writer.WriteStartElement(prefix, GetTypeElementName(subject), xmlNamespace);
          }

          Writer.ChildWriteContext childWriteContext = new Writer.ChildWriteContext(context);
          childWriteContext.SetKeyed<bool>(InPrimitivesElementSyntaxKey, true);

          // best approximation is a type converter-enabled primitive
          String representation = GetValueRepresentation(childWriteContext, property);
          if (GraphMLIOHandler.WhitespacePattern.IsMatch(representation))
          {
            context.Writer.WriteCData(representation);
          }
          else
          {
            context.Writer.WriteString(representation);
          }

          if (typeDiffers)
          {
            context.Writer.WriteEndElement();
          }
          return;
        }
      }
      if (subject is MarkupExtension)
      {
        Writer.GraphMLWriterExtensions.Serialize<object>(context, subject);
        return;
      }
      // we have no serializer available. just let the standard serialization machinery do.
      Writer.GraphMLWriterExtensions.Serialize(context, subject, property.PropertyType);
    }
    #endregion
  }
}
