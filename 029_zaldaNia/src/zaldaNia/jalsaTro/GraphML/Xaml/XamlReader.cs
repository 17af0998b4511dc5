/*
 * Builds live objects from XML elements using XAML rules. Deserialize maps the element name to a
 * CLR type through the context's IXamlTypeResolver. A lone text body is converted straight to that
 * type; otherwise an instance is created and filled, attributes first and then child elements.
 * SetChildElements sorts children into property elements, attached properties and content. Content
 * goes to the type's content property, or into ParseContent when the instance is itself a
 * collection; ParseContent picks generic dictionary, generic collection, IDictionary or IList
 * filling. Nested elements are parsed by calling back into the context, and dictionary entries
 * take their keys from Key attributes or Key property elements.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Resources;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.GraphML.Parser;
using zaldaNia.jalsaTro.GraphML.Writer;

namespace zaldaNia.jalsaTro.GraphML.Xaml
{
  /// <summary>
  /// Members marked protected virtual let a subclass change how properties are found, applied and
  /// filled, while Deserialize keeps the overall order of steps.
  /// </summary>
  public class XamlReader
  {
    /// <summary>
    /// Returns null when the context offers no IXamlTypeResolver; otherwise it returns the built
    /// (and maybe frozen) value or throws GraphMLParseException. The cast below requires domNode to
    /// be an XElement.
    /// </summary>
    public object Deserialize(IParseContext context, XObject domNode)
    {
      XElement element = (XElement) domNode;

      string namespaceName = XmlNodeHelper.Namespace(element);
      string xmlName = XmlNodeHelper.LocalName(element);

      // The element's prefix map is registered only on a child context, so nested parsing below
      // (type arguments, property values) resolves prefixes declared on this element.
      INamespacePrefixMap prefixMap = new XElementSource(element);

      ChildParseContext childContext = new ChildParseContext(context);
      childContext.AddService<INamespacePrefixMap>(prefixMap);

      IXamlTypeResolver tr = LookupExtensions.Get<IXamlTypeResolver>(context);
      if (tr != null)
      {
        bool freezeObject = false;
        // Freeze comes from the presentation options namespace and is read with
        // XmlConvert.ToBoolean, which accepts true, false, 1 and 0. This runs outside the try
        // blocks, so a bad value surfaces unwrapped.
        XAttribute freeze = XmlNodeHelper.GetAttribute(element, "Freeze", "http://schemas.microsoft.com/winfx/2006/xaml/presentation/options");
        if (freeze != null)
        {
          freezeObject = XmlConvert.ToBoolean(freeze.Value);
        }

        // TypeArguments adds the CLR arity suffix to the name: element Pair with two type
        // arguments is looked up as "Pair`2Extension", then "Pair`2".
        XAttribute typeArgumentsAttribute = XmlNodeHelper.GetAttribute(element, "TypeArguments", "http://www.zaldania.com/xml/jalsatro-common/markup/2.0");
        List<Type> typeArguments = null;
        if (typeArgumentsAttribute != null)
        {
          string typeArgumentString = typeArgumentsAttribute.Value;
          typeArguments = TypeActivator.ParseTypeArguments(typeArgumentString, childContext);
          xmlName = xmlName + "`" + typeArguments.Count;
        }

        // The Extension-suffixed name is tried first, so element Static resolves to a
        // StaticExtension type when one is mapped, falling back to Static.
        Type type = tr.GetType(namespaceName, xmlName + "Extension");
        if(type == null)
          type = tr.GetType(namespaceName, xmlName);
        Type t = type;
        if (t == null)
          throw new GraphMLParseException("Unable map XML element " + xmlName + " to a type");

        // MakeGenericType needs an open generic definition with matching arity. This sits outside
        // the try, so a mismatch raises the framework's own exception.
        if (typeArguments != null)
        {
          // map the generic type
          t = t.MakeGenericType(typeArguments.ToArray());
        }

        object instance;
        try
        {
          // Only direct text and CDATA children are counted, so elements are ignored here. With
          // exactly one such node and no content property, the text is converted straight to the
          // type; no instance is created and attributes are not applied.
          IEnumerable<XNode> normalContent = ExtractContentNodes(element);
          if (normalContent.Count() == 1 && GetContentProperty(context, t) == null)
          {
            IValueSerializerContext ctx = new ParserServiceProvider(context);
            object o = TypeActivator.ResolveOrParseMarkupValue(context, ctx, t, XmlNodeHelper.Text(XmlNodeHelper.First(normalContent)), false);
            // freeze if required
            return Freeze(o, freezeObject);
          }

          // The true argument allows a non-public parameterless constructor. Any failure here or
          // in the shortcut above is wrapped with the type's full name.
          instance = Activator.CreateInstance(t, true);
        }
        catch (Exception e)
        {
          throw new GraphMLParseException("Unable to instantiate type " + t.FullName, e);
        }

        // GraphMLParseException from nested parsing is rethrown as is, keeping its message; every
        // other exception is wrapped. A null instance falls through to the final return null.
        try
        {
          if (instance != null)
          {
            // BeginInit and EndInit bracket all property assignment so ISupportInitialize types
            // see the whole set at once; if ApplyProperties throws, EndInit is not called.
            ISupportInitialize yii = instance as ISupportInitialize;
            if (yii != null)
              yii.BeginInit();

            ApplyProperties(childContext, element, instance);

            if (yii != null)
              yii.EndInit();

            // For a markup extension, the value from ProvideValue replaces the instance, and that
            // value is what gets frozen.
            var markupExtension = instance as MarkupExtension;
            if(markupExtension != null)
            {
              return Freeze(markupExtension.ProvideValue(new ParserServiceProvider(childContext)), freezeObject);
            }
            return Freeze(instance, freezeObject);
          }
        } 
        catch(GraphMLParseException)
        {
          throw;
        }
        catch (Exception e)
        {
          throw new GraphMLParseException("Error parsing properties: " + e.Message, e);
        }
      }
      return null;
    }


    /// <summary>
    /// Only a Freezable that reports CanFreeze is frozen, which makes it immutable. Other objects,
    /// and all objects when freeze is false, are returned unchanged.
    /// </summary>
    private static object Freeze(object result, bool freeze)
    {
      if (freeze)
      {
        Freezable f = result as Freezable;
        if (f != null && f.CanFreeze)
          f.Freeze();
      }
      return result;
    }

    /// <summary>
    /// Attributes run before child elements, so a property element that sets the same property as
    /// an attribute overwrites it.
    /// </summary>
    protected virtual void ApplyProperties(IParseContext context, XElement node, object instance)
    {
      SetXamlAttributes(context, node, instance);
      SetChildElements(context, node, instance);
    }

    protected virtual void SetChildElements(IParseContext context, XElement node, object instance)
    {
      IList<XNode> unknownChildNodesToContent = new List<XNode>();

      string typeName = XmlNodeHelper.LocalName(node);
      PropertyInfo defaultProperty = GetContentProperty(context, instance);
      foreach (XNode innerNode in XmlNodeHelper.Nodes(node))
      {
        switch(innerNode.NodeType)
        {
          case XmlNodeType.Element:
            XElement child = (XElement) innerNode;

            string name = XmlNodeHelper.LocalName(child);

            // A dotted name is a property element when its prefix equals this element's local
            // name, and an attached property otherwise. LastIndexOf splits "A.B.C" into type "A.B"
            // and property "C". The > 0 test keeps a leading dot from counting.
            int deviditerIndex = name.LastIndexOf('.');
            if(deviditerIndex > 0)
            {
              string clrType = name.Substring(0, deviditerIndex);
              string propertyName = name.Substring(deviditerIndex + 1);

              // Compared with the element's local name, not the resolved type's name.
              if (clrType == typeName)
              {
                // Takes the first public property with that name, as returned by GetProperties.
                PropertyInfo prop = instance.GetType().GetProperties().Where(info => info.Name == propertyName).FirstOrDefault();
                if (prop == null) 
                  throw new GraphMLParseException("No property " + propertyName + " in type " + instance.GetType());

                // String properties take child.Value, the joined text of all descendants, so
                // nested markup inside is not parsed.
                if (prop.PropertyType == typeof(string))
                {
                  prop.SetValue(instance, child.Value, null);
                  continue;
                }

                List<XNode> propertyContent = new List<XNode>();
                foreach (XNode contentNode in XmlNodeHelper.Nodes(child))
                {
                  if (contentNode.NodeType != XmlNodeType.Comment)
                    propertyContent.Add(contentNode);
                }

                // Three fallbacks in order. A single element child that deserializes to an
                // assignable value is set, if writable. Otherwise a Content-visible collection
                // property has items added to its existing collection. Otherwise zero or one node
                // is set as single content, and more nodes throw.
                object propertyValue = ExtractValue(context, propertyContent, prop.PropertyType);
                if (AttributeLookup.IsWritable(prop) && propertyValue != null)
                {
                  prop.SetValue(instance, propertyValue, null);
                  continue;
                }

                if (IsCollectionProperty(context, instance, prop) &&
                    GetDesignerSerializationVisibility(context, instance, prop, prop == defaultProperty) == DesignerSerializationVisibility.Content)
                {
                  SetCollectionContent(context, propertyContent, instance, prop);
                  continue;
                }

                switch (propertyContent.Count)
                {
                  case 0:
                    // An empty property element is treated as empty text, so a text conversion of
                    // an empty string is attempted.
                    SetSingleContent(context, new XText(string.Empty), instance, prop);
                    break;
                  case 1:
                    SetSingleContent(context, XmlNodeHelper.First(propertyContent), instance, prop);
                    break;
                  default:
                    throw new GraphMLParseException("Element " + child.Name + " has collection content for non-collection property " + prop.Name);
                }
              }
              else 
              {
                // The whole child element is passed as the value, and ParseAttachedProperty reads
                // its content.
                ParseAttachedProperty(instance, child, context, clrType, XmlNodeHelper.Namespace(child), propertyName);
              }
              continue;
            }
            
            // Key property elements are skipped here because GetKey reads them when this element
            // becomes a dictionary entry.
            if (IsKeyElement(child))
              continue;

            // Other elements, plus text and CDATA below, become content. Comments and processing
            // instructions match no case and are dropped.
            unknownChildNodesToContent.Add(child);
            break;
          case XmlNodeType.Text:
          case XmlNodeType.CDATA:
            unknownChildNodesToContent.Add(innerNode);
            break;
        }
      }

      // Uses the same three-step order as property elements, with the content property as target;
      // passing true makes it Content-visible unless an attribute says otherwise. Without a
      // content property, content is used only when XamlMarkupSerializer treats the type as a
      // collection, and is ignored otherwise.
      if (unknownChildNodesToContent.Count > 0)
      {
        if (defaultProperty != null)
        {
          object contentValue = ExtractValue(context, unknownChildNodesToContent, defaultProperty.PropertyType);
          if (AttributeLookup.IsWritable(defaultProperty) && contentValue != null)
          {
            defaultProperty.SetValue(instance, contentValue, null);
            return;
          }

          if (IsCollectionProperty(context, instance, defaultProperty) &&
              GetDesignerSerializationVisibility(context, instance, defaultProperty, true) == DesignerSerializationVisibility.Content)
          {
            SetCollectionContent(context, unknownChildNodesToContent, instance, defaultProperty);
            return;
          }

          if (unknownChildNodesToContent.Count == 1)
          {
            SetSingleContent(context, unknownChildNodesToContent[0], instance, defaultProperty);
            return;
          }

          throw new GraphMLParseException("Element " + node.Name.LocalName + " has collection content for non-collection property " + defaultProperty.Name);
        }
        else if (XamlMarkupSerializer.IsCollectionType(instance.GetType()))
        {
          ParseContent(instance, context, unknownChildNodesToContent);
        }
      }
    }

    /// <summary>
    /// An explicit attribute wins; then the content property is Content, a non-collection is
    /// Visible, and a collection is Visible with a public setter or Hidden without one. Callers
    /// require Content, so a non-content collection property element is filled only when its
    /// property carries the attribute with Content.
    /// </summary>
    private DesignerSerializationVisibility GetDesignerSerializationVisibility(IParseContext context, object instance, PropertyInfo info, bool isDefault)
    {
      DesignerSerializationVisibilityAttribute dsv = AttributeLookup.GetDesignerSerializationVisibility(info);
      if (dsv != null)
      {
        return dsv.Visibility;
      }

      if (isDefault)
        // default property is always treated as content
        return DesignerSerializationVisibility.Content;

      if (!IsCollectionProperty(context, instance, info))
        return DesignerSerializationVisibility.Visible;

      return info.GetSetMethod() != null ? DesignerSerializationVisibility.Visible : DesignerSerializationVisibility.Hidden;
    }

    /// <summary>
    /// Yields a value only for exactly one node that is an element and deserializes to something
    /// assignable to expectedType. Text, several nodes or a mismatched type give null, which tells
    /// the caller to try its next fallback; that step parses the same element again.
    /// </summary>
    private static object ExtractValue(IParseContext context, IList<XNode> o, Type expectedType)
    {
      if (o.Count() == 1)
      {
        XElement element = o.First() as XElement;
        if (element != null)
        {
          object result = ParseContextExtensions.Deserialize<object>(context, element);

          if(result != null && expectedType.IsAssignableFrom(result.GetType()))
            return result;
        }
      }
      return null;
    }

    private static IEnumerable<XNode> ExtractContentNodes(XContainer normalContent)
    {
      return normalContent.Nodes().Where(n => IsText(n));
    }

    /// <summary>
    /// IDictionary&lt;,&gt; is checked before ICollection&lt;&gt;. A generic dictionary also
    /// implements ICollection&lt;KeyValuePair&lt;K,V&gt;&gt;, so the reverse order would treat its
    /// entries as key/value pairs. The non-generic IDictionary check precedes IList the same way.
    /// </summary>
    private void ParseContent([NotNull] object collectionInstance, [NotNull] IParseContext context,
        [NotNull] IEnumerable<XNode> collectionContent)
    {
      Type genericCollectionType;
      if ((genericCollectionType = FindGenericInterface(collectionInstance.GetType(), typeof(IDictionary<,>))) != null)
      {
        // The interface's key and value type arguments go to the invoker; ContentFiller's M2 below
        // casts the collection and calls FillDictionary<K,V>.
        GenericMethodInvoker<object, XamlReader> filler = new ContentFiller(context, collectionContent, collectionInstance);
        filler.InvokeM2(genericCollectionType.GetGenericArguments()[0], genericCollectionType.GetGenericArguments()[1], this);
      }
      else if ((genericCollectionType = FindGenericInterface(collectionInstance.GetType(), typeof(ICollection<>))) != null)
      {
        GenericMethodInvoker<object, XamlReader> filler = new ContentFiller(context, collectionContent, collectionInstance);
        filler.InvokeM1(genericCollectionType.GetGenericArguments()[0], this);
      }
      else if (collectionInstance is IDictionary)
      {
        FillDictionary(context, collectionContent, (IDictionary) collectionInstance);
      }
      else if (collectionInstance is IList)
      {
        FillList(context, collectionContent, (IList) collectionInstance);
      }
      else
      {
        throw new GraphMLParseException("Could not parse content for instance of type " + collectionInstance.GetType());
      }
    }

    private static Type GetGenericCollectionType(Type collectionJavaMap)
    {
      return FindGenericInterface(collectionJavaMap, typeof(ICollection<>));
    }

    /// <summary>
    /// First scans implemented interfaces and returns the constructed match: List&lt;int&gt; with
    /// ICollection&lt;&gt; gives ICollection&lt;int&gt;. Then it walks the base class chain, so a
    /// generic class definition such as a base collection class can also match.
    /// </summary>
    internal static Type FindGenericInterface(Type arg, Type genericCollection)
    {
      Type[] types = arg.GetInterfaces();

      for (int i = 0; i < types.Length; i++)
      {
        Type type = types[i];
        if (!type.IsGenericType)
        {
          continue;
        }

        if (type.IsGenericTypeDefinition)
        {
          if (type == genericCollection)
          {
            return type;
          }
        }
        else
        {
          if (type.GetGenericTypeDefinition() == genericCollection)
          {
            return type;
          }
        }
      }

      // IsSubclassOf(object) is false for interfaces and for object itself, so only classes and
      // value types reach the base-class walk.
      if (!arg.IsSubclassOf(typeof(object)))
      {
        return null;
      }

      while (arg != typeof(object) && arg != null)
      {
        Type type = arg;
        if (type.IsGenericType)
        {
          if (type.IsGenericTypeDefinition)
          {
            if (type == genericCollection)
            {
              return type;
            }
          }
          else if (type.GetGenericTypeDefinition() == genericCollection)
          {
            return type;
          }
        }
        arg = type.BaseType;
      }

      return null;
    }

    /// <summary>
    /// Uses the runtime type of the instance, which may be more derived than the type resolved from
    /// the element name.
    /// </summary>
    protected virtual PropertyInfo GetContentProperty(IParseContext context, object instance)
    {
      return GetContentProperty(context, instance.GetType());
    }

    protected virtual PropertyInfo GetContentProperty(IParseContext context, Type type)
    {
      return GraphMLAttribute.GetContentProperty(type);
    }

    /// <summary>
    /// Judges the declared property type, not the value currently held.
    /// </summary>
    protected virtual bool IsCollectionProperty(IParseContext context, object instance, PropertyInfo info)
    {
      Type t = info.PropertyType;
      if(typeof(IList).IsAssignableFrom(t) || typeof(IDictionary).IsAssignableFrom(t))
        return true;
      
      return FindGenericInterface(t, typeof(IDictionary<,>)) != null || FindGenericInterface(t, typeof(ICollection<>)) != null;
    }

    /// <summary>
    /// A text node is converted through ParseConvert using only the property's name. Any other
    /// node, including CDATA, which has its own node type, is deserialized and assigned by
    /// reflection. All failures are wrapped with the property name.
    /// </summary>
    protected virtual void SetSingleContent(IParseContext context, XObject singleContentNode, object instance,
                                              PropertyInfo propertyDescriptor)
    {
      try
      {
        if(singleContentNode.NodeType == XmlNodeType.Text)
        {
          // try textual conversion
          String propertyName = propertyDescriptor.Name;
          String value = ((XText)singleContentNode).Value;
          TypeActivator.ParseConvert(instance, propertyName, value, context, false);
        }
        else
        {
          // try element 
          object value = ParseContextExtensions.Deserialize<object>(context, singleContentNode);
          propertyDescriptor.SetValue(instance, value, null);
        }
      }
      catch (Exception e)
      {
        throw new GraphMLParseException("Error parsing property " + propertyDescriptor.Name + ": " + e.Message, e);
      }
    }

    /// <summary>
    /// Items are added to the collection the getter returns; the property itself is never
    /// reassigned, so a null collection cannot be filled and throws.
    /// </summary>
    protected virtual void SetCollectionContent(IParseContext context, IEnumerable<XNode> collectionContent, object instance, PropertyInfo propertyDescriptor)
    {
      object collection = propertyDescriptor.GetValue(instance, null);
      if (collection == null)
      {
        throw new GraphMLParseException("Cannot assign collection content to collection value for" + propertyDescriptor.Name);
      }

      ParseContent(collection, context, collectionContent);
    }

    /// <summary>
    /// Every node, text included, is deserialized through the context before being added; null
    /// entries are skipped.
    /// </summary>
    protected virtual void FillList(IParseContext context, IEnumerable<XNode> collectionContent, IList list)
    {
      foreach (XNode n in collectionContent)
      {
        if(n == null) continue;
        
        object keyValue = ParseContextExtensions.Deserialize<object>(context, n);
        list.Add(keyValue);
      }
    }

    protected virtual void FillCollection<T>(IParseContext context, IEnumerable<XNode> collectionContent, ICollection<T> collection)
    {
      foreach (XNode n in collectionContent)
      {
        if(n == null) continue;
        
        T keyValue = ParseContextExtensions.Deserialize<T>(context, n);
        collection.Add(keyValue);
      }
    }

    /// <summary>
    /// Only element children count. The value is deserialized before its key, and a missing key
    /// throws. IDictionary Add rejects a duplicate key with ArgumentException, which Deserialize
    /// wraps as a property parsing error.
    /// </summary>
    protected virtual void FillDictionary<K, V>(IParseContext context,
        IEnumerable<XNode> collectionContent, IDictionary<K, V> dictionary)
    {
      foreach (XNode n in collectionContent)
      {
        XElement child = n as XElement;
        if(child == null) continue;
        
        V value = ParseContextExtensions.Deserialize<V>(context, child);

        K k = GetKey<K>(context, child);
        dictionary.Add(k, value);
      }
    }

    protected virtual void FillDictionary(IParseContext context, IEnumerable<XNode> collectionContent, IDictionary dictionary)
    {
      foreach (XNode n in collectionContent)
      {
        XElement child = n as XElement;
        if(child == null) continue;
        
        object value = ParseContextExtensions.Deserialize<object>(context, child);

        object k = GetKey<object>(context, child);
        dictionary.Add(k, value);
      }
    }

    // An x:Key property element, in either the markup or the MS XAML namespace.
    private static bool IsKeyElement(XElement element)
    {
      string ns = XmlNodeHelper.Namespace(element);
      return XmlNodeHelper.LocalName(element) == "Key" &&
             (ns == "http://www.zaldania.com/xml/jalsatro-common/markup/2.0" || ns == "http://schemas.microsoft.com/winfx/2006/xaml");
    }

    /// <summary>
    /// Key lookup order: attribute in the markup namespace, then in the XAML namespace, then a Key
    /// child element whose first child is deserialized as K. An attribute value is converted to K,
    /// and the cast throws if the result is of another type.
    /// </summary>
    private K GetKey<K>(IParseContext context, XElement child)
    {
      XAttribute attr = XmlNodeHelper.GetAttribute(child, "Key", "http://www.zaldania.com/xml/jalsatro-common/markup/2.0");
      if (attr == null)
      {
        attr = XmlNodeHelper.GetAttribute(child, "Key", "http://schemas.microsoft.com/winfx/2006/xaml");
      }

      if(attr == null)
      {
        // try reverse search for keyed element
        foreach(XNode n in XmlNodeHelper.Nodes(child))
        {
          XElement keyElement = n as XElement;
          if (keyElement != null)
          {
            if (IsKeyElement(keyElement))
            {
              return ParseContextExtensions.Deserialize<K>(context, XmlNodeHelper.FirstChild(keyElement));
            }
          }
        }
        
        throw new GraphMLParseException("Did not find x:Key for " + child);
      }
      // resolve converted value
      return (K)TypeActivator.ResolveOrParseMarkupValue(context, new ParserServiceProvider(context), typeof(K), attr.Value, true);
    }

    /// <summary>
    /// Skips Key and Shared in both namespaces, namespace declarations, and all
    /// presentation-options attributes, since Freeze is read in Deserialize. Any failure is wrapped
    /// with the attribute's name.
    /// </summary>
    protected virtual void SetXamlAttributes(IParseContext context, XElement node, object instance)
    {
      foreach (XAttribute attribute in node.Attributes())
      {
        if (attribute.Name == "{http://schemas.microsoft.com/winfx/2006/xaml}Key")
          continue;
        
        if (attribute.Name == "{http://www.zaldania.com/xml/jalsatro-common/markup/2.0}Key")
          continue;

        if (attribute.Name == XName.Get("Shared", "http://schemas.microsoft.com/winfx/2006/xaml"))
          continue;

        if (attribute.IsNamespaceDeclaration)
          continue;

        if (XmlNodeHelper.Namespace(attribute) == "http://schemas.microsoft.com/winfx/2006/xaml/presentation/options")
          continue;
        
        if (attribute.Name == XName.Get("Shared", "http://www.zaldania.com/xml/jalsatro-common/markup/2.0"))
          continue;

        try
        {
          SetAttribute(context, attribute, instance);
        }
        catch (Exception e)
        {
          throw new GraphMLParseException("Error parsing property " + attribute.Name + ": " + e.Message, e);
        }
      }
    }

    /// <summary>
    /// A dotted name becomes an attached property looked up in the attribute's namespace. A plain
    /// name without a namespace is converted onto the instance by ParseConvert. Plain names in any
    /// other namespace are ignored.
    /// </summary>
    protected virtual void SetAttribute(IParseContext context, XAttribute attribute, object instance)
    {
      string name = attribute.Name.LocalName;
      String value = attribute.Value;

      // translate attached properties
      int index = name.IndexOf('.');
      if(index >=0)
      {
        string className = name.Substring(0, index);
        string propertyName = name.Substring(index + 1);

        ParseAttachedProperty(instance, value, context, className, XmlNodeHelper.Namespace(attribute), propertyName);
      }
      else if (String.IsNullOrEmpty(XmlNodeHelper.Namespace(attribute)))
      {
        TypeActivator.ParseConvert(instance, name, value, context, true);
      }
    }

    /// <summary>
    /// Canvas.Left="10" resolves owner type Canvas, finds public static SetLeft with two parameters
    /// (inherited included), and converts "10" to the second parameter's type. If several such
    /// methods exist, the last one seen wins.
    /// </summary>
    private static void ParseAttachedProperty(object instance, object value, IParseContext context, string clrTypeName, string clrNamespace, string propertyName)
    {
      if (string.IsNullOrEmpty(propertyName))
      {
        throw new GraphMLParseException("Attached property name is null or empty: " + clrTypeName + ".");
      }

      Type ownerType = TypeActivator.GetMappedTypeName(clrNamespace, clrTypeName, context);
      if (ownerType == null)
      {
        throw new GraphMLParseException("Unable map attached property type " + clrTypeName + " to a type");
      }

      MethodInfo setter = null;
      foreach (MethodInfo m in ownerType.GetMethods(BindingFlags.FlattenHierarchy | BindingFlags.Public | BindingFlags.Static))
      {
        if (m.Name == "Set" + propertyName && m.GetParameters().Length == 2)
        {
          setter = m;
        }
      }

      if (setter == null)
      {
        throw new GraphMLParseException("No property setter for attached property " + propertyName);
      }

      object proper = null;
      Type valueType = setter.GetParameters()[1].ParameterType;

      if ((value is string))
      {
        IValueSerializerContext ctx = new ParserServiceProvider(context);
        proper = TypeActivator.ResolveOrParseMarkupValue(context, ctx, valueType, (string) value, true);
      }
      else if (value is XContainer)
      {
        var container = (XContainer) value;
        // An element value uses its first non-comment child: text or CDATA is converted to the
        // setter's value type, and anything else is deserialized. An empty element leaves the
        // value null, which is still passed to the setter.
        IEnumerable<XNode> nodes = container.Nodes().Where(node => node.NodeType != XmlNodeType.Comment);
        if (nodes.Count() > 0)
        {
          XNode first = nodes.First();
          if (first.NodeType == XmlNodeType.Text || first.NodeType == XmlNodeType.CDATA)
          {
            IValueSerializerContext ctx = new ParserServiceProvider(context);
            proper = TypeActivator.ResolveOrParseMarkupValue(context, ctx, valueType, XmlNodeHelper.Text(first), false);
          }
          else
          {
            proper = ParseContextExtensions.Deserialize<object>(context, first);
          }
        }
      }
      // The static setter receives the target instance as its first argument.
      setter.Invoke(null, new [] { instance, proper });
    }

    private static bool IsText(XNode node)
    {
      return node.NodeType == XmlNodeType.Text || node.NodeType == XmlNodeType.CDATA;
    }

    /// <summary>
    /// Captures the context, content nodes and target collection, so the generic fill methods can
    /// run with type arguments known only at run time; both overrides return null.
    /// </summary>
    private sealed class ContentFiller : GenericMethodInvoker<object, XamlReader>
    {
      private readonly IParseContext context;
      private readonly IEnumerable<XNode> content;
      private readonly object collection;

      public ContentFiller(IParseContext context, IEnumerable<XNode> content, object collection)
      {
        this.context = context;
        this.content = content;
        this.collection = collection;
      }

      /// <summary>
      /// Casts to the ICollection&lt;T1&gt; that ParseContent found on the collection before
      /// filling it.
      /// </summary>
      public override object M1<T1>(XamlReader param)
      {
        param.FillCollection<T1>(context, content, (ICollection<T1>) collection);
        return null;
      }

      /// <summary>
      /// Casts to the IDictionary&lt;K,V&gt; that ParseContent found on the collection before
      /// filling it.
      /// </summary>
      public override object M2<K, V>(XamlReader param)
      {
        param.FillDictionary<K, V>(context, content, (IDictionary<K, V>) collection);
        return null;
      }
    }
  }
}
