namespace zaldaNia.jalsaTro.GraphML {
  /// <summary>
  /// The XML namespaces used in GraphML files.
  /// </summary>
  public static class XmlNamespaces {
    /// <summary>The common namespace.</summary>
    public const string JalsatroCommonNS = "http://www.vendor.example/xml/jalsatro-common/2.0";
    /// <summary>The prefix of the common namespace.</summary>
    public const string JalsatroCommonPrefix = "y";
    /// <summary>The common markup namespace.</summary>
    public const string JalsatroCommonMarkupNS = "http://www.vendor.example/xml/jalsatro-common/markup/2.0";
    /// <summary>The prefix of the common markup namespace.</summary>
    public const string JalsatroCommonMarkupPrefix = "x";
    /// <summary>The XAML namespace.</summary>
    public const string MsXamlNS = "http://schemas.microsoft.com/winfx/2006/xaml";
    /// <summary>The GraphML core namespace.</summary>
    public const string GraphMLCoreNS = "http://graphml.graphdrawing.org/xmlns";
    /// <summary>The presentation options namespace.</summary>
    public const string PresentationOptionsNS = "http://schemas.microsoft.com/winfx/2006/xaml/presentation/options";
    /// <summary>The prefix of the presentation options namespace.</summary>
    public const string PresentationOptionsPrefix = "PresentationOptions";
    /// <summary>
    /// This is the reserved namespace for xmlns declarations; namespace prefixes are declared under
    /// it and never registered as an ordinary namespace.
    /// </summary>
    internal const string XmlnsNS = "http://www.w3.org/2000/xmlns/";
    /// <summary>The location of the schema.</summary>
    public const string JalsatroSchemaLocation = "http://www.vendor.example/xml/schema/graphml.wpf/2.0/ygraphml.xsd";
  }
}
