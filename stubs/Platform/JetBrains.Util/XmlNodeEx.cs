// Stand-in for the platform's helpers of XML nodes.
using System.Xml;

namespace JetBrains.Util
{
  public static class XmlNodeEx
  {
    /// <summary>The first element that the XPath selects from the node; null when it selects none.</summary>
    public static XmlElement SelectSingleElement(this XmlNode node, string xpath) => node.SelectSingleNode(xpath) as XmlElement;
  }
}
