using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace zaldaNia.jalsaTro.GraphML
{
  /// <summary>
  /// The reading of XML nodes that GraphML's reader, writer and XAML handlers share: names, prefixes,
  /// attributes, children and text of the nodes of an XML tree.
  /// </summary>
  internal static class XmlNodeHelper
  {
    /// <summary>The attribute of an element without a namespace, or null.</summary>
    public static XAttribute GetAttribute(XNode element, string localName)
    {
      return ((XElement) element).Attribute(localName);
    }

    /// <summary>The attribute of an element in the given namespace, or null.</summary>
    public static XAttribute GetAttribute(XNode element, string localName, string namespaceName)
    {
      return ((XElement) element).Attribute(XName.Get(localName, namespaceName));
    }

    /// <summary>The text of a text or CDATA node.</summary>
    public static string GetContent(XNode node)
    {
      return ((XText) node).Value;
    }

    /// <summary>The text of a node: a text node's text, an element's content.</summary>
    public static string GetText(XObject node)
    {
      var text = node as XText;
      return text != null ? text.Value : ((XElement) node).Value;
    }

    /// <summary>The text of a node, as <see cref="GetText"/>.</summary>
    public static string Text(XObject node)
    {
      return GetText(node);
    }

    /// <summary>The values of an enum type.</summary>
    public static IEnumerable<T> GetEnumValues<T>()
    {
      return (T[]) Enum.GetValues(typeof(T));
    }

    /// <summary>The nodes of a document, outside of its root element included.</summary>
    public static IEnumerable<XNode> GetTopLevelNodes(XDocument document)
    {
      return document.Nodes();
    }

    public static string GetNamespaceName(XElement element)
    {
      return element.Name.NamespaceName;
    }

    public static string GetNamespaceName(XAttribute attribute)
    {
      return attribute.Name.NamespaceName;
    }

    public static string Namespace(XElement element)
    {
      return element.Name.NamespaceName;
    }

    public static string Namespace(XAttribute attribute)
    {
      return attribute.Name.NamespaceName;
    }

    public static string GetLocalName(XElement element)
    {
      return element.Name.LocalName;
    }

    public static string GetLocalName(XAttribute attribute)
    {
      return attribute.Name.LocalName;
    }

    public static string LocalName(XElement element)
    {
      return element.Name.LocalName;
    }

    /// <summary>The prefix an element's namespace is declared with, empty for the default namespace.</summary>
    public static string GetPrefix(XElement element)
    {
      return element.GetPrefixOfNamespace(element.Name.Namespace) ?? string.Empty;
    }

    /// <summary>
    /// The prefix of an attribute's name: empty without a namespace, <c>xmlns</c> for a declaration
    /// of a prefix.
    /// </summary>
    public static string GetPrefix(XAttribute attribute)
    {
      if (attribute.Name.Namespace == XNamespace.None || attribute.Parent == null)
      {
        return string.Empty;
      }
      return attribute.Parent.GetPrefixOfNamespace(attribute.Name.Namespace) ?? string.Empty;
    }

    public static IEnumerable<XNode> GetChildNodes(XElement element)
    {
      return element.Nodes();
    }

    public static IEnumerable<XNode> Nodes(XElement element)
    {
      return element.Nodes();
    }

    public static XNode FirstChild(XElement element)
    {
      return element.FirstNode;
    }

    public static XNode First(IEnumerable<XNode> nodes)
    {
      return nodes.First();
    }
  }
}
