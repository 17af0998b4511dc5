/*
 * Namespace URIs and preferred prefixes for GraphML output: the core GraphML namespace, two
 * jalsatro namespaces paired with the prefixes y and x, the XAML and presentation options
 * namespaces, the reserved xmlns namespace, and a schema location.
 */
namespace zaldaNia.jalsaTro.GraphML
{
    public static class GraphMLNamespaces
    {
        public const string JalsatroCommonNS = "http://www.zaldania.example/xml/jalsatro-common/2.0";
        public const string JalsatroCommonPrefix = "y";
        public const string JalsatroCommonMarkupNS = "http://www.zaldania.example/xml/jalsatro-common/markup/2.0";
        public const string JalsatroCommonMarkupPrefix = "x";
        public const string MsXamlNS = "http://schemas.microsoft.com/winfx/2006/xaml";
        public const string GraphMLCoreNS = "http://graphml.graphdrawing.org/xmlns";
        public const string PresentationOptionsNS = "http://schemas.microsoft.com/winfx/2006/xaml/presentation/options";
        public const string PresentationOptionsPrefix = "PresentationOptions";
        /// <summary>
        /// Reserved namespace that xmlns declarations belong to under the XML namespaces standard.
        /// </summary>
        internal const string XmlnsNamespace = "http://www.w3.org/2000/xmlns/";
        public const string JalsatroSchemaLocation = "http://www.zaldania.example/xml/schema/graphml.wpf/2.0/ygraphml.xsd";
    }
}
