using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.GraphML.Parser;

namespace zaldaNia.jalsaTro.GraphML
{
  /// <summary>
  /// Holds the namespace URIs and prefixes used when reading and writing GraphML. The URIs are
  /// matched as exact strings, so editing one stops documents that use the old value from being
  /// recognised.
  /// </summary>
  public static class GraphMLNamespaces
  {
		
		/// <summary>
		/// This is the namespace for all standard jalsaTro style and settings XAML elements.
		/// </summary>
		public const string JalsatroCommonNS = "http://www.zaldania.com/xml/jalsatro-common/2.0";
		
		/// <summary>
		/// This is the namespace prefix for all standard jalsaTro style and settings XAML elements.
		/// </summary>
		public const string JalsatroCommonPrefix = "y";
		
		/// <summary>
		/// This is the namespace for XAML markup extensions provided in zaldaNia.Common.
		/// </summary>
		/// <remarks>
		/// The namespace prefix must be bound to this namespace in order to use the markup extensions
		/// </remarks>
		public const string JalsatroCommonMarkupNS = "http://www.zaldania.com/xml/jalsatro-common/markup/2.0";
		
		/// <summary>
		/// This is the namespace prefix for all standard jalsaTro XAML markup extensions.
		/// </summary>
		public const string JalsatroCommonMarkupPrefix = "x";
		
		/// <summary>
		/// This is the main XAML namespace, e.g. part of <see cref="N:System.Xml.XamlXmlWriter">XamlXmlWriter</see> and <see cref="N:System.Windows.Markup.XamlReader">XamlReader</see> functionality.
		/// </summary>
		/// <remarks>
		/// This defines XAML namespace prefix 'x'.
		/// </remarks>
		public const string MsXamlNS = "http://schemas.microsoft.com/winfx/2006/xaml";
		
		/// <summary>
		/// This is the default namespace for all standard GraphML elements.
		/// </summary>
		/// <remarks>
		/// do not change. it is the default namespace for all standard GraphML elements.
		/// </remarks>
		public const string GraphMLCoreNS = "http://graphml.graphdrawing.org/xmlns";
		
		/// <summary>
		/// This the namespace for GraphML design time settings (WPF only).
		/// </summary>
		public const string PresentationOptionsNS = "http://schemas.microsoft.com/winfx/2006/xaml/presentation/options";
		
		/// <summary>
		/// This the namespace prefix for GraphML design time settings (WPF only).
		/// </summary>
		public const string PresentationOptionsPrefix = "PresentationOptions";
		
		/// <summary>
		/// http://www.w3.org/2000/xmlns/, required as namespace name when writing namespace declaration
		/// </summary>
		internal const string XmlnsNamespace = "http://www.w3.org/2000/xmlns/";
		/// <summary>
		/// Location of the schema for documents in the jalsaTro common namespace. It is a plain
		/// string constant, so nothing in this class fetches or checks it.
		/// </summary>
		public const string JalsatroSchemaLocation = "http://www.zaldania.com/xml/schema/graphml.wpf/2.0/ygraphml.xsd";
		
	}
}
