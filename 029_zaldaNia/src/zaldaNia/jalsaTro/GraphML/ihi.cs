/*
 * Holds the shared names and contracts for reading and writing GraphML. Static classes define the
 * XML namespaces, prefixes, key names, element and attribute names, and creation property keys, so
 * the reader and the writer use the same strings. For parsing, an IParseContext carries the object
 * stack, the graph and the events, while IParseHandler objects, each with a ParsePrecedence,
 * handle elements. Factories, id registrars and resolvers create, record and look up graph items
 * by id. For writing, an IWriteContext wraps an IGraphMLWriter and its namespace manager, and id
 * providers, reference handlers, serializers and converter providers supply what gets written.
 */
namespace zaldaNia.jalsaTro.GraphML
{
    /// <summary>
    /// Each namespace constant that has a prefix is placed next to that prefix constant, so the two
    /// can be kept in step when either one changes.
    /// </summary>
    public static class GraphMLNamespaces
    {
        public const string JalsatroCommonNS = "http://www.vendor.example/xml/jalsatro-common/2.0";
        /// <summary>
        /// Prefixes are only labels, and a reader resolves them through the namespace they are
        /// bound to, so y and x matter only through that binding.
        /// </summary>
        public const string JalsatroCommonPrefix = "y";
        public const string JalsatroCommonMarkupNS = "http://www.vendor.example/xml/jalsatro-common/markup/2.0";
        public const string JalsatroCommonMarkupPrefix = "x";
        public const string MsXamlNS = "http://schemas.microsoft.com/winfx/2006/xaml";
        /// <summary>
        /// The GraphML standard defines the graphml, graph, node, edge, port, key and data elements
        /// in this namespace.
        /// </summary>
        public const string GraphMLCoreNS = "http://graphml.graphdrawing.org/xmlns";
        public const string PresentationOptionsNS = "http://schemas.microsoft.com/winfx/2006/xaml/presentation/options";
        public const string PresentationOptionsPrefix = "PresentationOptions";
        /// <summary>
        /// This is the namespace the XML Namespaces standard reserves for xmlns attributes; unlike
        /// the constants around it, it is internal and so is not part of the public set.
        /// </summary>
        internal const string XmlnsNamespace = "http://www.w3.org/2000/xmlns/";
        /// <summary>
        /// The schema location for documents that use these extensions, kept next to the namespaces
        /// the schema describes.
        /// </summary>
        public const string JalsatroSchemaLocation = "http://www.vendor.example/xml/schema/graphml.wpf/2.0/ygraphml.xsd";
    }

    public interface IParserHandlerProvider
    {
        /// <summary>
        /// The method is generic in the key and value types, so the choice of handler can depend on
        /// the types of the data being read as well as on the args; a null result is allowed.
        /// </summary>
        [zaldaNia.Support.Annotations.CanBeNull]
        zaldaNia.jalsaTro.GraphML.Parser.IParseHandler GetHandler<TKey, TValue>([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Parser.ParseHandlerArgs args);
    }

    /// <summary>
    /// A constant's name and its value can differ: ItemTagKeyName holds UserTags and
    /// PortLocationKeyName holds PortLocationParameter, so always match on the value.
    /// </summary>
    public static class GraphMLKeyNames
    {
        public const string NodeGeometryKeyName = "NodeGeometry";
        public const string NodeStyleKeyName = "NodeStyle";
        public const string GraphSettingsKeyName = "GraphSettings";
        public const string ItemTagKeyName = "UserTags";
        public const string NodeLabelsKeyName = "NodeLabels";
        public const string EdgeStyleKeyName = "EdgeStyle";
        public const string PortStyleKeyName = "PortStyle";
        public const string EdgeLabelsKeyName = "EdgeLabels";
        public const string EdgeGeometryKeyName = "EdgeGeometry";
        public const string EdgeReferenceKeyName = "EdgeReference";
        public const string PortLocationKeyName = "PortLocationParameter";
    }

    public static class GraphMLTagNames
    {
        /// <summary>
        /// The internal names for core elements cannot be used outside the assembly, while the
        /// public names include the edge endpoint attributes and the key attributes.
        /// </summary>
        internal const string GraphMLElement = "graphml";
        internal const string GraphElement = "graph";
        internal const string EdgeElement = "edge";
        internal const string NodeElement = "node";
        internal const string PortElement = "port";
        internal const string KeyElement = "key";
        internal const string DataElement = "data";
        /// <summary>
        /// KeyMetadata is the only element name here in mixed case, and XML names are case
        /// sensitive, so it must be matched exactly.
        /// </summary>
        internal const string KeyMetadataElement = "KeyMetadata";
        public const string DescriptionElementName = "desc";
        public const string DefaultElementName = "default";
        internal const string IdAttributeName = "id";
        public const string SourceAttributeName = "source";
        public const string TargetAttributeName = "target";
        /// <summary>
        /// In GraphML, sourceport and targetport name the ports at the two ends of an edge, next to
        /// source and target, which name the nodes.
        /// </summary>
        public const string SourcePortAttributeName = "sourceport";
        public const string TargetPortAttributeName = "targetport";
        /// <summary>
        /// DirectedValue and DirectedAttributeName hold the same text, directed, but play different
        /// roles in GraphML: one is a value of edgedefault, the other is an attribute name on an
        /// edge.
        /// </summary>
        internal const string DirectedValue = "directed";
        internal const string UndirectedValue = "undirected";
        internal const string DirectedAttributeName = "directed";
        internal const string EdgeDefaultAttributeName = "edgedefault";
        internal const string NameAttributeName = "name";
        /// <summary>
        /// attr.name and attr.type are GraphML key attributes; the dot is part of the attribute
        /// name, not a path.
        /// </summary>
        public const string AttrTypeAttributeName = "attr.type";
        public const string AttrNameAttributeName = "attr.name";
        public const string AttrUriAttributeName = "attr.uri";
        /// <summary>
        /// The key scope attribute is spelled for; in GraphML it names the kind of element a key
        /// applies to.
        /// </summary>
        public const string KeyScopeAttributeName = "for";
    }
}

namespace zaldaNia.jalsaTro.GraphML.Parser
{
    /// <summary>
    /// Every method receives the parse context. CreateEdge also receives both end nodes along with
    /// ports that may be null, so an edge can be created without a port at either end.
    /// </summary>
    public interface IGraphElementFactory
    {
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.jalsaTro.UI.Model.INode CreateNode([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Parser.IParseContext context);
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.jalsaTro.UI.Model.IEdge CreateEdge([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Parser.IParseContext context, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Model.INode sourceNode, [zaldaNia.Support.Annotations.CanBeNull] zaldaNia.jalsaTro.UI.Model.IPort sourcePort, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Model.INode targetNode, [zaldaNia.Support.Annotations.CanBeNull] zaldaNia.jalsaTro.UI.Model.IPort targetPort);
        /// <summary>
        /// CreatePort takes an IPortOwner rather than an INode, so ports can be created for any
        /// type that implements IPortOwner.
        /// </summary>
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.jalsaTro.UI.Model.IPort CreatePort([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Parser.IParseContext context, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Model.IPortOwner portOwner);
    }

    public interface IIdRegistrar
    {
        /// <summary>
        /// There is one overload per item kind (graph, node, edge, port), and the compiler picks
        /// the overload from the static type of the item argument.
        /// </summary>
        void RegisterId([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Model.IGraph graph, [zaldaNia.Support.Annotations.NotNull] string id, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Parser.IParseContext context);
        void RegisterId([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Model.INode node, [zaldaNia.Support.Annotations.NotNull] string id, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Parser.IParseContext context);
        void RegisterId([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Model.IEdge edge, [zaldaNia.Support.Annotations.NotNull] string id, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Parser.IParseContext context);
        void RegisterId([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Model.IPort port, [zaldaNia.Support.Annotations.NotNull] string id, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Parser.IParseContext context);
    }

    /// <summary>
    /// Each value is prefixed with the class name, so Style is the string
    /// CreationPropertyKeys.Style and cannot clash with a bare Style key.
    /// </summary>
    public static class CreationPropertyKeys
    {
        public const string IsGroupNode = "CreationPropertyKeys.IsGroupNode";
        public const string Labels = "CreationPropertyKeys.Labels";
        public const string Layout = "CreationPropertyKeys.Layout";
        public const string Style = "CreationPropertyKeys.Style";
        public const string Tag = "CreationPropertyKeys.Tag";
        public const string Bends = "CreationPropertyKeys.Bends";
        public const string PortLocationModelParameter = "CreationPropertyKeys.PortLocationModelParameter";
    }

    public enum ParsePrecedence
    {
        /// <summary>
        /// First and Last are Int32.MinValue and Int32.MaxValue, so no precedence value can lie
        /// outside them. The named steps are 10 apart, which leaves room for custom values such as
        /// -15 between BeforeOwner and BeforeChildren.
        /// </summary>
        First = -2147483648,
        BeforeOwner = -20,
        BeforeChildren = -10,
        Default = 0,
        /// <summary>
        /// The values are symmetric around Default: BeforeChildren at -10 mirrors AfterChildren at
        /// 10, and BeforeOwner at -20 mirrors AfterOwner at 20.
        /// </summary>
        AfterChildren = 10,
        AfterOwner = 20,
        Last = 2147483647,
    }

    public interface IParseContext : zaldaNia.Support.ITypeLookup
    {
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.Canvas.Model.IListEnumerable<object> ObjectStack { get; }
        [zaldaNia.Support.Annotations.CanBeNull]
        object CurrentObject { get; }
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.jalsaTro.GraphML.Parser.ParseEventSource ParseEvents { get; }
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.jalsaTro.UI.Model.IGraph Graph { get; }
        /// <summary>
        /// The ContextKey&lt;T&gt; fixes the result type, so the value comes back typed and no cast
        /// is needed.
        /// </summary>
        T GetValue<T>([zaldaNia.Support.Annotations.NotNull] zaldaNia.Support.ContextKey<T> key);
        /// <summary>
        /// Deserialize takes a context argument of its own besides being called on one, so a caller
        /// can pass a different context for a nested read.
        /// </summary>
        T Deserialize<T>([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Parser.IParseContext context, [zaldaNia.Support.Annotations.NotNull] System.Xml.Linq.XObject targetNode);
    }

    public interface IObjectDeserializer
    {
        /// <summary>
        /// The method returns object rather than a generic type, so callers cast the result to the
        /// type they expect.
        /// </summary>
        object Deserialize(zaldaNia.jalsaTro.GraphML.Parser.IParseContext context, System.Xml.Linq.XObject node);
    }

    public interface IParseHandler
    {
        /// <summary>
        /// A C# enum field can hold casts of any int, so Precedence is not limited to the named
        /// members.
        /// </summary>
        ParsePrecedence Precedence { get; }
        void HandleElement(zaldaNia.jalsaTro.GraphML.Parser.IParseContext context, System.Xml.Linq.XObject node);
        /// <summary>
        /// ApplyDefault receives only a context and no XML node, so it has to work without an
        /// element.
        /// </summary>
        void ApplyDefault(IParseContext context);
    }

    public interface IElementResolver
    {
        /// <summary>
        /// Each Find method may return null. FindPort needs the owner id as well as the port id, so
        /// a port id is looked up within its owner.
        /// </summary>
        [zaldaNia.Support.Annotations.CanBeNull]
        zaldaNia.jalsaTro.UI.Model.INode FindNode([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Parser.IParseContext context, [zaldaNia.Support.Annotations.NotNull] string id);
        [zaldaNia.Support.Annotations.CanBeNull]
        zaldaNia.jalsaTro.UI.Model.IGraph FindGraph([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Parser.IParseContext context, [zaldaNia.Support.Annotations.NotNull] string id);
        [zaldaNia.Support.Annotations.CanBeNull]
        zaldaNia.jalsaTro.UI.Model.IPort FindPort([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Parser.IParseContext context, [zaldaNia.Support.Annotations.NotNull] string ownerId, [zaldaNia.Support.Annotations.NotNull] string id);
        [zaldaNia.Support.Annotations.CanBeNull]
        zaldaNia.jalsaTro.UI.Model.IEdge FindEdge([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Parser.IParseContext context, [zaldaNia.Support.Annotations.NotNull] string id);
    }
}

namespace zaldaNia.jalsaTro.GraphML.References
{
    public interface IReference
    {
        /// <summary>
        /// A reference is either Internal (0) or External (1), and both Subject and Id are declared
        /// not null.
        /// </summary>
        zaldaNia.jalsaTro.GraphML.References.ReferenceType ReferenceType { get; }
        [zaldaNia.Support.Annotations.NotNull]
        object Subject { get; }
        [zaldaNia.Support.Annotations.NotNull]
        string Id { get; }
    }

    public interface IReferenceHandler
    {
        /// <summary>
        /// The three reference methods take the same context and subject, so a writer can test a
        /// subject and then write its reference one call after another.
        /// </summary>
        bool CanWriteReference([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context, [zaldaNia.Support.Annotations.NotNull] object subject);
        void WriteReference([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context, [zaldaNia.Support.Annotations.NotNull] object subject);
        bool ShouldWriteReference([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context, [zaldaNia.Support.Annotations.NotNull] object subject);
        /// <summary>
        /// InternalHandles is declared not null, while GetHandle may return null for a given
        /// subject.
        /// </summary>
        [zaldaNia.Support.Annotations.NotNull]
        System.Collections.Generic.IEnumerable<zaldaNia.jalsaTro.GraphML.References.IReference> InternalHandles { get; }
        [zaldaNia.Support.Annotations.CanBeNull]
        zaldaNia.jalsaTro.GraphML.References.IReference GetHandle([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context, [zaldaNia.Support.Annotations.NotNull] object subject);
    }

    public enum ReferenceType
    {
        Internal = 0,
        External = 1,
    }

    public static class ReferenceConstants
    {
        /// <summary>
        /// refid, Key and Shared are internal attribute names, and their case has to match exactly
        /// in XML.
        /// </summary>
        internal const string RefIdAttributeName = "refid";
        internal const string KeyAttributeName = "Key";
        internal const string SharedAttributeName = "Shared";
        /// <summary>
        /// SharedDataKeyName and SharedDataTagName hold the same text but name different things:
        /// one a key, the other an element.
        /// </summary>
        public const string SharedDataKeyName = "SharedData";
        public const string SharedDataTagName = "SharedData";
        public const string GraphMLReferenceTagName = "GraphMLReference";
        /// <summary>
        /// This key is a long dotted string with a namespace-style prefix, which keeps it distinct
        /// from short names such as SharedData.
        /// </summary>
        internal const string ParseContextKeyName = "zaldaNia.GraphML.GraphMLConstants.GraphMLThreadLocalParseContextKey";
    }
}

namespace zaldaNia.jalsaTro.GraphML.Writer
{
    /// <summary>
    /// Most methods return an IGraphMLWriter, so calls can be chained, for example
    /// WriteStartElement(...).WriteAttribute(...).WriteEndElement(); WriteEndDocument and Flush
    /// return nothing and end a chain.
    /// </summary>
    public interface IGraphMLWriter
    {
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.jalsaTro.GraphML.Writer.IGraphMLWriter WriteComment([zaldaNia.Support.Annotations.NotNull] string comment);
        void WriteEndDocument();
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.jalsaTro.GraphML.Writer.IGraphMLWriter WriteStartElement([zaldaNia.Support.Annotations.CanBeNull] string prefix, [zaldaNia.Support.Annotations.NotNull] string localName, [zaldaNia.Support.Annotations.CanBeNull] string ns);
        /// <summary>
        /// This overload leaves out the prefix; in both overloads the namespace may be null.
        /// </summary>
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.jalsaTro.GraphML.Writer.IGraphMLWriter WriteStartElement([zaldaNia.Support.Annotations.NotNull] string localName, [zaldaNia.Support.Annotations.CanBeNull] string ns);
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.jalsaTro.GraphML.Writer.IGraphMLWriter WriteAttribute([zaldaNia.Support.Annotations.CanBeNull] string prefix, [zaldaNia.Support.Annotations.NotNull] string localName, [zaldaNia.Support.Annotations.CanBeNull] string ns, [zaldaNia.Support.Annotations.NotNull] string value);
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.jalsaTro.GraphML.Writer.IGraphMLWriter WriteFragment([zaldaNia.Support.Annotations.NotNull] System.Xml.Linq.XDocument fragment);
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.jalsaTro.GraphML.Writer.IGraphMLWriter WriteProcessingInstruction([zaldaNia.Support.Annotations.NotNull] string target, [zaldaNia.Support.Annotations.NotNull] string data);
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.jalsaTro.GraphML.Writer.IGraphMLWriter WriteCData([zaldaNia.Support.Annotations.NotNull] string content);
        /// <summary>
        /// Each WriteStartElement needs a matching WriteEndElement for the output to be well-formed
        /// XML.
        /// </summary>
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.jalsaTro.GraphML.Writer.IGraphMLWriter WriteEndElement();
        zaldaNia.jalsaTro.GraphML.Writer.IGraphMLWriter WriteStartDocument();
        void Flush();
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.jalsaTro.GraphML.Writer.INamespaceManager NamespaceManager { get; }
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.jalsaTro.GraphML.Writer.IGraphMLWriter WriteString([zaldaNia.Support.Annotations.NotNull] string s);
    }

    public enum WritePrecedence
    {
        /// <summary>
        /// These three values match the ParsePrecedence members of the same names: -10, 0 and 10.
        /// </summary>
        BeforeChildren = -10,
        Default = 0,
        AfterChildren = 10,
    }

    public interface INamespaceManager
    {
        [zaldaNia.Support.Annotations.CanBeNull]
        string GetPrefixOfNamespace([zaldaNia.Support.Annotations.NotNull] string ns);
        [zaldaNia.Support.Annotations.CanBeNull]
        string GetNamespaceOfPrefix([zaldaNia.Support.Annotations.NotNull] string prefix);
        /// <summary>
        /// GetOrCreatePrefix is declared not null, while GetPrefixOfNamespace may return null, so
        /// only the former is certain to yield a usable prefix.
        /// </summary>
        [zaldaNia.Support.Annotations.NotNull]
        string GetOrCreatePrefix([zaldaNia.Support.Annotations.NotNull] string ns);
        void DeclareNamespace([zaldaNia.Support.Annotations.NotNull] string nsUri, [zaldaNia.Support.Annotations.NotNull] string prefix);
        /// <summary>
        /// PushScope and PopScope take no arguments, so scopes nest in call order and each pop
        /// needs a matching earlier push.
        /// </summary>
        void PushScope();
        void PopScope();
        void AddNamespace([zaldaNia.Support.Annotations.NotNull] string nsUri, [zaldaNia.Support.Annotations.NotNull] string prefix);
        System.Collections.Generic.IDictionary<string, string> GlobalNamespaces { get; }
    }

    public interface IWriteContext : zaldaNia.Support.ITypeLookup
    {
        /// <summary>
        /// Mirrors IParseContext with its object stack, current object, events, graph and typed
        /// GetValue, and adds the Writer that output goes to.
        /// </summary>
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.Canvas.Model.IListEnumerable<object> ObjectStack { get; }
        [zaldaNia.Support.Annotations.CanBeNull]
        object CurrentObject { get; }
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.jalsaTro.GraphML.Writer.WriteEventSource WriteEvents { get; }
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.jalsaTro.GraphML.Writer.IGraphMLWriter Writer { get; }
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.jalsaTro.UI.Model.IGraph Graph { get; }
        T GetValue<T>([zaldaNia.Support.Annotations.NotNull] zaldaNia.Support.ContextKey<T> key);
        /// <summary>
        /// Like Deserialize on the parse side, Serialize takes its own context argument, so nested
        /// writes can run with a different context.
        /// </summary>
        void Serialize<T>([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context, T item);
    }

    public interface IValueSerializerProvider
    {
        /// <summary>
        /// Both overloads may return null; the parse overload also takes the destination type.
        /// </summary>
        [zaldaNia.Support.Annotations.CanBeNull]
        System.Windows.Markup.ValueSerializer GetValueSerializer([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context, System.Reflection.PropertyInfo descriptor, object subject, System.Windows.Markup.IValueSerializerContext serializerContext);
        [zaldaNia.Support.Annotations.CanBeNull]
        System.Windows.Markup.ValueSerializer GetValueSerializer([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Parser.IParseContext context, System.Reflection.PropertyInfo descriptor, object subject, System.Type destinationType, System.Windows.Markup.IValueSerializerContext serializerContext);
    }

    public interface IObjectSerializer
    {
        /// <summary>
        /// The subject may be null, so every implementation has to handle a null subject.
        /// </summary>
        void Serialize([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context, [zaldaNia.Support.Annotations.CanBeNull] object subject);
    }

    public interface ITypeConverterProvider
    {
        /// <summary>
        /// Mirrors IValueSerializerProvider but returns a TypeConverter, and here both overloads
        /// take a destination type; either may return null.
        /// </summary>
        [zaldaNia.Support.Annotations.CanBeNull]
        System.ComponentModel.TypeConverter GetTypeConverter([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context, System.Reflection.PropertyInfo descriptor, object subject, System.Type destinationType, System.ComponentModel.ITypeDescriptorContext descriptorContext);
        [zaldaNia.Support.Annotations.CanBeNull]
        System.ComponentModel.TypeConverter GetTypeConverter([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Parser.IParseContext context, System.Reflection.PropertyInfo descriptor, object subject, System.Type destinationType, System.ComponentModel.ITypeDescriptorContext descriptorContext);
    }

    public interface IKeyDefinitionWriter
    {
        zaldaNia.jalsaTro.GraphML.Writer.WritePrecedence Precedence { get; }
        [zaldaNia.Support.Annotations.NotNull]
        System.Collections.Generic.IEnumerable<KeyAttributeDefinition> KeyDefinitionAttributes { get; }
        [zaldaNia.Support.Annotations.NotNull]
        System.Collections.Generic.IEnumerable<KeyAttributeDefinition> DataTagAttributes { get; }
        /// <summary>
        /// Attributes and content are written by separate methods, which fits XML writing, where an
        /// element's attributes come before its child content.
        /// </summary>
        bool CanWriteKeyDefinition([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Writer.IWriteContext ctx);
        void WriteKeyDefinitionAttributes([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Writer.IWriteContext ctx);
        void WriteKeyDefinitionContent([zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.GraphML.Writer.IWriteContext ctx);
    }

    public interface IIdProvider
    {
        /// <summary>
        /// There is one id method per item kind, and each takes the write context, so an id can
        /// depend on the document being written.
        /// </summary>
        string GetGraphId(zaldaNia.jalsaTro.UI.Model.IGraph graph, zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context);
        string GetNodeId(zaldaNia.jalsaTro.UI.Model.INode node, zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context);
        string GetEdgeId(zaldaNia.jalsaTro.UI.Model.IEdge edge, zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context);
        string GetPortId(zaldaNia.jalsaTro.UI.Model.IPort port, zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context);
    }
}

namespace zaldaNia.jalsaTro.GraphML.Xaml
{
    public interface ITypeResolver
    {
        /// <summary>
        /// GetType may return null. MapXmlNamespace maps an XML namespace to a CLR namespace within
        /// a given assembly, while MapTagType maps a single tag directly to a type.
        /// </summary>
        [zaldaNia.Support.Annotations.CanBeNull]
        System.Type GetType(string xmlNamespace, string tagName);
        void MapXmlNamespace(string xmlNamespace, string clrNamespace, System.Reflection.Assembly assembly);
        void MapTagType(string xamlNamespace, string xamlTagName, System.Type t);
    }
}
