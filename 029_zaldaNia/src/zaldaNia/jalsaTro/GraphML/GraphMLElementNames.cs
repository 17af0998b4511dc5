using System.Windows;
using System.Windows.Markup;
using zaldaNia.Support.Annotations;
using zaldaNia.Support;

namespace zaldaNia.jalsaTro.GraphML
{
  /// <summary>
  /// Local names of GraphML elements and attributes. They are compared by exact, case-sensitive
  /// string match against the XML, so spelling and case must stay as they are.
  /// </summary>
  public static class GraphMLElementNames
  {

    /// <summary>
		/// used by the root "graphml" element
		/// </summary>
		internal const string GraphMLElementName = "graphml";
		
		/// <summary>
		/// used by the "graph" element
		/// </summary>
		internal const string GraphElementName = "graph";
		
		/// <summary>
		/// used by the "edge" element
		/// </summary>
		internal const string EdgeElementName = "edge";
		
		/// <summary>
		/// used by the "node" element
		/// </summary>
		internal const string NodeElementName = "node";
		
		/// <summary>
		/// used by the "port" element
		/// </summary>
		internal const string PortElementName = "port";
		
		/// <summary>
		/// used by the "key" element
		/// </summary>
		internal const string KeyElementName = "key";
		
		/// <summary>
		/// used by the "data" element
		/// </summary>
		internal const string DataElementName = "data";

		/// <summary>
		/// datatype for keys as specified in jalsaTro MetaData
		/// </summary>
		internal const string KeyMetadataElementName = "KeyMetadata";

		/// <summary>
		/// Local name of the GraphML description child element, "desc".
		/// </summary>
		public const string DescriptionElementName = "desc";

		/// <summary>
		/// Local name of the element inside a key that holds the key's default value.
		/// </summary>
		public const string DefaultElementName = "default";

		/// <summary>
		/// the graph, node, edge, port and key element's identifier
		/// </summary>
		internal const string IdAttributeName = "id";
		
		/// <summary>
		/// The edge's source attribute's name
		/// </summary>
		public const string SourceAttributeName = "source";
		
		/// <summary>
		/// The edge's target attribute's name
		/// </summary>
		public const string TargetAttributeName = "target";
		
		/// <summary>
		/// The edge's source port attribute's name
		/// </summary>
		public const string SourcePortAttributeName = "sourceport";
		
		/// <summary>
		/// The edge's target port attribute's name
		/// </summary>
		public const string TargetPortAttributeName = "targetport";
		
		/// <summary>
		/// Represents a directed edges default attribute's value
		/// </summary>
		internal const string DirectedValue = "directed";
		
		/// <summary>
		/// Represents an undirected edges default attribute's value
		/// </summary>
		internal const string UndirectedValue = "undirected";

		/// <summary>
		/// used for the graph default edge directed descriptor
		/// </summary>
		internal const string DirectedAttributeValue = "directed";
		
		/// <summary>
		/// used for the graph edge default edge descriptor
		/// </summary>
		internal const string EdgeDefaultAttributeName = "edgedefault";

		/// <summary>
		/// used for the full key declaration
		/// </summary>
		internal const string NameAttributeName = "name";
		
		/// <summary>
		/// The key's type attribute name.
		/// </summary>
		/// <remarks>
		/// Allowed values are boolean, int, long, float, double, or string.
		/// </remarks>
		public const string AttrTypeAttributeName = "attr.type";
		
		/// <summary>
		/// The key's name attribute name.
		/// </summary>
		public const string AttrNameAttributeName = "attr.name";
		
		/// <summary>
		/// The key's uri attribute name.
		/// </summary>
		public const string AttrUriAttributeName = "attr.uri";
		
		/// <summary>
		/// elements the key belongs to
		/// </summary>
		/// <value>default values are graph, node, edge, and all</value>
		public const string KeyScopeAttributeName = "for";

      }
}
