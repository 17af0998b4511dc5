/*
 * Holds the XML namespace URIs, their preferred prefixes and the schema location used in graph
 * files. Each prefix constant sits next to the namespace it belongs to.
 */
namespace zaldaNia.jalsaTro.GraphML {

  /// <summary>
  /// XML namespaces used in graph files.
  /// </summary>
  public static class GraphMLNamespaces {
    public const string JalsatroCommonNS = "http://www.vendor.example/xml/jalsatro-common/2.0";
    public const string JalsatroCommonPrefix = "y";
    public const string JalsatroCommonMarkupNS = "http://www.vendor.example/xml/jalsatro-common/markup/2.0";
    public const string JalsatroCommonMarkupPrefix = "x";
    public const string MsXamlNS = "http://schemas.microsoft.com/winfx/2006/xaml";
    /// <summary>
    /// The GraphML core namespace has no prefix constant here.
    /// </summary>
    public const string GraphMLCoreNS = "http://graphml.graphdrawing.org/xmlns";
    public const string PresentationOptionsNS = "http://schemas.microsoft.com/winfx/2006/xaml/presentation/options";
    public const string PresentationOptionsPrefix = "PresentationOptions";
    /// <summary>
    /// The reserved W3C namespace for xmlns declarations, internal to this assembly.
    /// </summary>
    internal const string XmlnsNamespace = "http://www.w3.org/2000/xmlns/";
    public const string JalsatroSchemaLocation = "http://www.vendor.example/xml/schema/graphml.wpf/2.0/ygraphml.xsd";
  }
}
