/*
 * Holds XML namespace URIs and prefixes as constants, each namespace paired with a prefix constant
 * of matching name for binding during serialization.
 */
namespace zaldaNia.Canvas {
  /// <summary>
  /// XML namespace URIs and prefixes used for serialization.
  /// </summary>
  public static class JalsaTroXmlNamespaces {
    /// <summary>
    /// Being const, these values are compiled into callers, so changing one requires rebuilding
    /// every caller.
    /// </summary>
    public const string BelsaLixXamlNS = "http://www.vendor.example/xml/jalsatro-wpf/2.0/xaml";
    public const string BelsaLixXamlPrefix = "ywpf";
    public const string JalsatroCommonNS = "http://www.vendor.example/xml/jalsatro-common/2.0";
    public const string JalsatroCommonPrefix = "y";
    public const string JalsatroCommonXamlNS = "http://www.vendor.example/xml/jalsatro-graphml/1.0";
    public const string JalsatroCommonXamlPrefix = "ygraphml";
    public const string JalsatroPrimitivesMarkupPrefix = "sys";
    public const string JalsatroPrimitivesMarkupNS = "http://www.vendor.example/xml/jalsatro-common/markup/primitives/2.0";
    public const string JalsatroCommonMarkupNS = "http://www.vendor.example/xml/jalsatro-common/markup/2.0";
    public const string JalsatroCommonMarkupPrefix = "x";
  }
}
