// Stand-in for the platform's helpers of XML nodes: the elements among a node's children, an element's text indented.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace JetBrains.Util
{
  public static class XmlNodeEx
  {
    /// <summary>The first element that the XPath selects from the node; null when it selects none.</summary>
    public static XmlElement SelectSingleElement(this XmlNode node, string xpath) => node.SelectSingleNode(xpath) as XmlElement;

    public static IEnumerable<XmlElement> ChildElements(this XmlNode node) => node.ChildNodes.OfType<XmlElement>().ToList();

    /// <summary>The element and what it holds as XML text, each element on a line of its own, indented by its depth.</summary>
    public static string OuterXmlIndented(this XmlElement element)
    {
      var text = new StringWriter();
      using (var writer = XmlWriter.Create(text, new XmlWriterSettings {Indent = true, OmitXmlDeclaration = true}))
        element.WriteTo(writer);
      return text.ToString();
    }
  }
}
