/*
 * Holds the strings that make up GraphML markup: namespace URIs with their prefixes, element and
 * attribute names of the GraphML format, and the data key names under which graph, node, edge and
 * port properties are stored. Some of these are public and some internal to the assembly. Because
 * the strings are written into the XML, changing a value changes the markup that is produced and
 * the markup that is recognised.
 */
namespace zaldaNia.jalsaTro.GraphML{
 /// <summary>
 /// Most namespace URIs have a matching prefix constant, but the XAML and GraphML core namespaces
 /// have none in this class.
 /// </summary>
 public static class GraphMLNamespaces{public const string JalsatroCommonNS="http://www.zaldania.com/xml/jalsatro-common/2.0";public const string JalsatroCommonPrefix="y";public const string JalsatroCommonMarkupNS="http://www.zaldania.com/xml/jalsatro-common/markup/2.0";public const string JalsatroCommonMarkupPrefix="x";public const string MsXamlNS="http://schemas.microsoft.com/winfx/2006/xaml";public const string GraphMLCoreNS="http://graphml.graphdrawing.org/xmlns";
/// <summary>
/// XmlnsNS is the reserved namespace that the XML Namespaces standard sets aside for xmlns
/// declarations. DirectedValue and DirectedKeyword hold the same text. The source, target,
/// sourceport and targetport attributes name an edge's ends, and "for" gives a key's scope.
/// </summary>
internal const string XmlnsNS="http://www.w3.org/2000/xmlns/";public const string PresentationOptionsNS="http://schemas.microsoft.com/winfx/2006/xaml/presentation/options";public const string PresentationOptionsPrefix="PresentationOptions";public const string JalsatroSchemaLocation="http://www.zaldania.com/xml/schema/graphml.wpf/2.0/ygraphml.xsd";}public static class GraphMLElementNames{internal const string GraphMLElement="graphml";internal const string GraphElement="graph";internal const string EdgeElement="edge";internal const string NodeElement="node";internal const string PortElement="port";internal const string KeyElement="key";internal const string DataElement="data";internal const string KeyMetadataElement="KeyMetadata";public const string DescriptionElementName="desc";public const string DefaultElementName="default";internal const string IdAttribute="id";public const string SourceAttributeName="source";public const string TargetAttributeName="target";public const string SourcePortAttributeName="sourceport";public const string TargetPortAttributeName="targetport";internal const string DirectedValue="directed";internal const string UndirectedValue="undirected";internal const string DirectedKeyword="directed";internal const string EdgeDefaultAttribute="edgedefault";internal const string NameAttribute="name";public const string AttrTypeAttributeName="attr.type";public const string AttrNameAttributeName="attr.name";public const string AttrUriAttributeName="attr.uri";public const string KeyScopeAttributeName="for";}

 /// <summary>
 /// Two values differ from their constant names: ItemTagKeyName is UserTags, and
 /// PortLocationKeyName is PortLocationParameter.
 /// </summary>
 public static class GraphMLKeyNames{public const string NodeGeometryKeyName="NodeGeometry";public const string NodeStyleKeyName="NodeStyle";public const string GraphSettingsKeyName="GraphSettings";public const string ItemTagKeyName="UserTags";public const string NodeLabelsKeyName="NodeLabels";public const string EdgeStyleKeyName="EdgeStyle";public const string PortStyleKeyName="PortStyle";public const string EdgeLabelsKeyName="EdgeLabels";public const string EdgeGeometryKeyName="EdgeGeometry";public const string EdgeReferenceKeyName="EdgeReference";public const string PortLocationKeyName="PortLocationParameter";}
}
