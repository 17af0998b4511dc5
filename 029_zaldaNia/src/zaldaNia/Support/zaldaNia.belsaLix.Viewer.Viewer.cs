using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Collections;
using System.Xml.Linq;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Support;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;

namespace zaldaNia.Support
{
    public delegate void StateTransitionHandler(StateMachine machine, Transition transition);


    /// <summary>
    /// This has the same signature as StateChangedCallback, but the two are distinct delegate
    /// types. A method group converts to either one, but an instance of one cannot be assigned to
    /// the other without wrapping it.
    /// </summary>
    public delegate void StateChangedHandler(State newState, State lastState);

    /// <summary>
    /// Tag may be null at any time.
    /// </summary>
    public interface ITaggable
    {
        [CanBeNull]
        object Tag { get; set; }
    }

    public delegate void TransitionHandler(Transition t);

    public delegate void StateEnterHandler(StateMachine machine, State state);


    /// <summary>
    /// The next link must not be null, so a chain cannot be cut by passing null here.
    /// </summary>
    public interface IChainedLookup : ITypeLookup
    {
        void SetNext([NotNull] ITypeLookup next);
    }




    /// <summary>
    /// Both the item and the returned context are non-null, so an implementation must always return
    /// some context.
    /// </summary>
    public interface IContextProvider<T>
    {
        [NotNull]
        ILookupSource GetContext([NotNull] T item);
    }

    /// <summary>
    /// AddUnit and TryAbsorb both report through their bool whether this unit accepted the other
    /// unit. A caller that gets false still holds that unit and has to handle it itself. Units are
    /// IDisposable, so whoever keeps a unit must dispose of it.
    /// </summary>
    public interface IUndoUnit : IDisposable
    {
        void Undo();
        void Redo();
        bool CanUndo();
        bool CanRedo();
        string UndoName { get; }
        string RedoName { get; }
        bool AddUnit(IUndoUnit unit);
        bool TryAbsorb(IUndoUnit unit);
    }

    /// <summary>
    /// Unregistering takes the same lookup instance that was registered, so the caller has to keep
    /// that reference. Registrations are keyed by Type, and HasLookup tests only the type.
    /// </summary>
    public interface ILookupRegistry
    {
        bool HasLookup(Type t);
        void RegisterLookup(Type t, IChainedLookup lookup);
        void UnregisterLookup(Type t, IChainedLookup lookup);
    }

    /// <summary>
    /// Both overloads always return a transaction, never null. The generic overload also takes the
    /// items the transaction concerns.
    /// </summary>
    public interface IUndoManager
    {
        [NotNull]
        ITransaction BeginTransaction<T>(string undoName, string redoName, IEnumerable<T> items);
        void AddUnit(IUndoUnit unit);
        [NotNull]
        ITransaction BeginTransaction(string undoName, string redoName);
    }

    /// <summary>
    /// States are passed as object, so value-type states are boxed. Two boxed states compared with
    /// == are compared by reference, which is why equality is left to StatesEqual.
    /// </summary>
    public interface IStateAccessor
    {
        object GetState(object subject);
        void SetState(object subject, object state);
        bool StatesEqual(object state1, object state2);
    }

}

namespace zaldaNia.Support.Extensions
{
    /// <summary>
    /// TResult is limited to reference types, so baseImplementation and the result can both be
    /// null. An override that returns the base implementation unchanged keeps the default
    /// behaviour.
    /// </summary>
    [CanBeNull]
    public delegate TResult ExtensionOverride<TContext, TResult>(TContext item, [CanBeNull] TResult baseImplementation) where TResult : class;
}

namespace zaldaNia.jalsaTro.GraphML
{




	/// <summary>
	/// Contains constants for well-known strings that are used in the GraphML document format.
	/// </summary>
	public static class JalsaTroNamespaces
	{
		/// <summary>
		/// The xml namespace for jalsaTro common data types, the NS string value is "http://www.zaldania.com/xml/jalsatro-common/2.0".
		/// </summary>
		public const string JalsatroCommonNS = "http://www.zaldania.com/xml/jalsatro-common/2.0";
		/// <summary>
		/// The XML prefix for the JalsaTroCommon namespace uri
		/// </summary>
		public const string JalsatroCommonPrefix = "y";
		/// <summary>
		/// The xml namespace for jalsaTro common data types, this namespace is intended to be used in x:KeyData elements
		/// </summary>
		public const string JalsatroCommonMarkupNS = "http://www.zaldania.com/xml/jalsatro-common/markup/2.0";
		/// <summary>
		/// The XML prefix for the JalsaTroCommonMarkup namespace uri
		/// </summary>
		public const string JalsatroCommonMarkupPrefix = "x";
		/// <summary>
		/// The XML namespace for basic MS XAML data types, the NS string value is "http://schemas.microsoft.com/winfx/2006/xaml".
		/// </summary>
		public const string MsXamlNS = "http://schemas.microsoft.com/winfx/2006/xaml";
		/// <summary>
		/// The xml namespace of xmlns declarations.
		/// </summary>
		internal const string XmlnsNamespace = "http://www.w3.org/2000/xmlns/";
		/// <summary>
		/// The xml namespace for GraphML output, the NS string value is "http://graphml.graphdrawing.org/xmlns".
		/// </summary>
		public const string GraphMLCoreNS = "http://graphml.graphdrawing.org/xmlns";
		/// <summary>
		/// The XML namespace for the PresentationOptions string value "http://schemas.microsoft.com/winfx/2006/xaml/presentation/options".
		/// </summary>
		public const string PresentationOptionsNS = "http://schemas.microsoft.com/winfx/2006/xaml/presentation/options";
		/// <summary>
		/// The XML prefix for the PresentationOptions namespace.
		/// </summary>
		public const string PresentationOptionsPrefix = "PresentationOptions";
		/// <summary>
		/// The XML schema location of the jalsatro GraphML format.
		/// </summary>
		public const string JalsatroSchemaLocation = "http://www.zaldania.com/xml/schema/graphml.wpf/2.0/ygraphml.xsd";

	}

	/// <summary>
	/// Contains constants for well-known strings that are used in the GraphML document format.
	/// </summary>
	public static class GraphMLElementNames
	{
		/// <summary>
		/// The xml element name of the GraphML GraphML element.
		/// </summary>
		internal const string GraphMLElement = "graphml";
		/// <summary>
		/// The xml element name of the GraphML Graph element.
		/// </summary>
		internal const string GraphElement = "graph";
		/// <summary>
		/// The xml element name of the GraphML Edge element.
		/// </summary>
		internal const string EdgeElement = "edge";
		/// <summary>
		/// The xml element name of the GraphML Node element.
		/// </summary>
		internal const string NodeElement = "node";
		/// <summary>
		/// The xml element name of the GraphML Port element.
		/// </summary>
		internal const string PortElement = "port";
		/// <summary>
		/// The xml element name of the GraphML Key element.
		/// </summary>
		internal const string KeyElement = "key";
		/// <summary>
		/// The xml element name of the GraphML Data element.
		/// </summary>
		internal const string DataElement = "data";
		/// <summary>
		/// The xml element name used for metadata of a key declaration
		/// </summary>
		internal const string KeyMetadataElement = "KeyMetadata";
		/// <summary>
		/// The xml element name of the GraphML Desc element.
		/// </summary>
		public const string DescriptionElementName = "desc";
		/// <summary>
		/// The xml element name of the GraphML Default element.
		/// </summary>
		public const string DefaultElementName = "default";
		/// <summary>
		/// The xml attribute name of the GraphML id attribute.
		/// </summary>
		internal const string IdAttributeName = "id";
		/// <summary>
		/// The xml attribute name of the GraphML source attribute of an edge element.
		/// </summary>
		public const string SourceAttributeName = "source";
		/// <summary>
		/// The xml attribute name of the GraphML target attribute of an edge element.
		/// </summary>
		public const string TargetAttributeName = "target";
		/// <summary>
		/// The xml attribute name of the GraphML sourceport attribute of an edge element.
		/// </summary>
		public const string SourcePortAttributeName = "sourceport";
		/// <summary>
		/// The xml attribute name of the GraphML targetport attribute of an edge element.
		/// </summary>
		public const string TargetPortAttributeName = "targetport";
		/// <summary>
		/// The name used by GraphML in the edge default section to indicate that edges are directed.
		/// </summary>
		internal const string DirectedValue = "directed";
		/// <summary>
		/// The name used by GraphML in the edge default section to indicate that edges are undirected.
		/// </summary>
		internal const string UndirectedValue = "undirected";
		/// <summary>
		/// The attribute value used by GraphML in the edges of directed graphs.
		/// </summary>
		internal const string DefaultDirectedValue = "directed";
		/// <summary>
		/// The xml attribute name of the GraphML edgedefault attribute.
		/// </summary>
		internal const string EdgeDefaultAttributeName = "edgedefault";
		/// <summary>
		/// The xml attribute name of the GraphML name attribute.
		/// </summary>
		internal const string NameAttributeName = "name";
		/// <summary>
		/// The xml attribute name used to define the type of the data element.
		/// </summary>
		public const string AttrTypeAttributeName = "attr.type";
		/// <summary>
		/// The xml attribute name used to define the name of the data element.
		/// </summary>
		public const string AttrNameAttributeName = "attr.name";
		/// <summary>
		/// The xml attribute name used to define the uri of the data element.
		/// </summary>
		public const string AttrUriAttributeName = "attr.uri";
		/// <summary>
		/// The xml attribute name of the GraphML for attribute.
		/// </summary>
		public const string KeyScopeAttributeName = "for";
	}

	/// <summary>
	/// Provides common constants for the names of keys that have a known representation.
	/// </summary>
	public static class GraphMLKeyNames
	{
		#region Node key names
		/// <summary>
		/// Contains the pre-defined key name for node layout information.
		/// </summary>
		public const string NodeGeometryKeyName = "NodeGeometry";
		/// <summary>
		/// Contains the pre-defined key name for node style information.
		/// </summary>
		public const string NodeStyleKeyName = "NodeStyle";
		/// <summary>
		/// Contains the pre-defined key name for graph visual settings.
		/// </summary>
		public const string GraphSettingsKeyName = "GraphSettings";
		/// <summary>
		/// Contains the pre-defined key name for item tag information.
		/// </summary>
		public const string ItemTagKeyName = "UserTags";
		/// <summary>
		/// Contains the pre-defined key name for node labels.
		/// </summary>
		public const string NodeLabelsKeyName = "NodeLabels";
		#endregion Node key names
		#region Edge key names
		/// <summary>
		/// Contains the pre-defined key name for edge style information.
		/// </summary>
		public const string EdgeStyleKeyName = "EdgeStyle";
		/// <summary>
		/// Contains the pre-defined key name for port style information.
		/// </summary>
		public const string PortStyleKeyName = "PortStyle";
		/// <summary>
		/// Contains the pre-defined key name for edge labels.
		/// </summary>
		public const string EdgeLabelsKeyName = "EdgeLabels";
		/// <summary>
		/// Contains the pre-defined key name for edge layout information.
		/// </summary>
		public const string EdgeGeometryKeyName = "EdgeGeometry";
		/// <summary>
		/// Contains the pre-defined key name for edge reference information.
		/// </summary>
		public const string EdgeReferenceKeyName = "EdgeReference";

		/// <summary>
		/// Contains the pre-defined key name for the port location parameter.
		/// </summary>
		public const string PortLocationKeyName = "PortLocationParameter";
		#endregion Edge key names
	}
}

namespace zaldaNia.jalsaTro.GraphML.Parser
{
	/// <summary>
	/// Defines callbacks and provides data that is accessible while an input document is parsed.
	/// </summary>
	public interface IParseContext : ILookupSource
	{
		/// <summary>
		/// Gets the current object stack that contains all elements that lead to the current XML subtree
		/// that is currently processed
		/// </summary>
		///<remarks>
		/// The IListEnumerable can be used to browse the stack
		/// as well as to inspect the stack randomly using the index-based operator[].
		/// </remarks>
		[NotNull]
		IListEnumerable<object> ObjectStack { get; }

		/// <summary>
		/// Gets the current object on top of the ObjectStack
		/// </summary>
		[CanBeNull]
		object CurrentObject { get; }

		/// <summary>
		/// Gets the context that provides access to the callbacks to extend the parse process.
		/// </summary>
		[NotNull]
		IStoreAccess ParseEvents { get; }

		/// <summary>
		/// Gets the graph that the document is read into.
		/// </summary>
		[NotNull]
		zaldaNia.jalsaTro.UI.Model.IGraph Graph { get; }

		/// <summary>
		/// Gets the value that this context holds for the given key.
		/// </summary>
		/// <typeparam name="T">the type of the value</typeparam>
		/// <param name="key">the key to query the value for</param>
		T GetContextValue<T>([NotNull] zaldaNia.Support.PropertyKey<T> key);

		/// <summary>
		/// Deserializes the data specified by the <paramref name="targetNode"/> argument with the given context to
		/// a value of type <typeparamref name="T"/>.
		/// </summary>
		/// <typeparam name="T">The type of the object that is the result of the deserialization process.</typeparam>
		/// <param name="context">The context to use for the deserialization</param>
		/// <param name="targetNode">The xml node that should be deserialized.</param>
		T Deserialize<T>([NotNull] IParseContext context, [NotNull] XObject targetNode);
	}


	/// <summary>
	/// Creates the graph elements while a GraphML document is parsed.
	/// </summary>
	public interface IElementFactory
	{
		/// <summary>
		/// Creates a new node instance.
		/// </summary>
		/// <param name="context">the parse context that needs a new node instance</param>
		/// <returns>the new node instance</returns>
		[NotNull]
		zaldaNia.jalsaTro.UI.Model.INode CreateNode([NotNull] IParseContext context);

		/// <summary>
		/// Creates a new edge instance.
		/// </summary>
		/// <param name="context">the parse context that needs the new edge instance</param>
		/// <param name="sourceNode">the source node that should be used</param>
		/// <param name="sourcePort">the source port that should be used or <c>null</c></param>
		/// <param name="targetNode">the target node that should be used</param>
		/// <param name="targetPort">the target port that should be used or <c>null</c></param>
		/// <returns>the created edge</returns>
		[NotNull]
		zaldaNia.jalsaTro.UI.Model.IEdge CreateEdge([NotNull] IParseContext context, [NotNull] zaldaNia.jalsaTro.UI.Model.INode sourceNode, [CanBeNull] zaldaNia.jalsaTro.UI.Model.IPort sourcePort, [NotNull] zaldaNia.jalsaTro.UI.Model.INode targetNode, [CanBeNull] zaldaNia.jalsaTro.UI.Model.IPort targetPort);

		/// <summary>
		/// Creates a new port instance.
		/// </summary>
		/// <param name="context">the parse context that needs a new port instance</param>
		/// <param name="portOwner">the port owner for the new port</param>
		/// <returns>the new port instance</returns>
		[NotNull]
		zaldaNia.jalsaTro.UI.Model.IPort CreatePort([NotNull] IParseContext context, [NotNull] zaldaNia.jalsaTro.UI.Model.IPortOwner portOwner);
	}

	/// <summary>
	/// Defines an API for converters that deserialize GraphML entities to objects.
	/// </summary>
	public interface IDeserializer
	{
		/// <summary>
		/// Deserializes a single xml node into a .NET object.
		/// </summary>
		/// <param name="context">The context that can be used to access already deserialized data, 
		/// and to retrieve the current subject of serialization.</param>
		/// <param name="node">The node model that should be deserialized.</param>
		/// <returns>A new deserialized object.</returns>
		object Deserialize(IParseContext context, XObject node);
	}

	/// <summary>
	/// Handles an element that is read from a GraphML document and applies its data
	/// after the deserialization has finished.
	/// </summary>
	public interface IElementHandler
	{
		/// <summary>
		/// Returns the precedence of this handler.
		/// </summary>
		ProcessingPrecedence Precedence { get; }

		/// <summary>
		/// Handles the <paramref name="node"/> that was read from the document.
		/// </summary>
		/// <param name="context">
		/// The callback that can be used to access deserialized objects so far, and to access
		/// the GraphML file.
		/// </param>
		/// <param name="node">the source node that was read from the element section of a GraphML document</param>
		void HandleElement(IParseContext context, System.Xml.Linq.XObject node);

		/// <summary>
		/// Gets called after the whole deserialization has finished.
		/// Implementations of this interface are able to apply default
		/// values to the data accessed through the provided context.
		/// </summary>
		/// <param name="context">
		/// the deserialization context API
		/// </param>
		void ApplyDefault(IParseContext context);
	}

	/// <summary>
	/// Defines operations for quering model entities based on their id
	/// </summary>
	public interface IGraphItemLookup
	{
		/// <summary>
		/// Queries a INode based on its node id.
		/// </summary>
		/// <param name="context">the serialization context</param>
		/// <param name="id">the node id of the desired node</param>
		/// <returns>null, or the node with the corresponding node id</returns>
		[CanBeNull]
		zaldaNia.jalsaTro.UI.Model.INode FindNode([NotNull] IParseContext context, [NotNull] string id);

		/// <summary>
		/// Queries a <see cref="zaldaNia.jalsaTro.UI.Model.IGraph"/> based on its graph id.
		/// </summary>
		/// <param name="context">the serialization context</param>
		/// <param name="id">the graph id of the desired graph</param>
		/// <returns>null, or the graph with the corresponding id</returns>
		[CanBeNull]
		zaldaNia.jalsaTro.UI.Model.IGraph FindGraph([NotNull] IParseContext context, [NotNull] string id);

		/// <summary>
		/// Queries a port based on the node id of the owning node and the local port id.
		/// </summary>
		/// <param name="context">the serialization context</param>
		/// <param name="ownerId">the node id of the owning node</param>
		/// <param name="id">the port id of the desired desired port</param>
		/// <returns>null, or the corresponding port</returns>
		[CanBeNull]
		zaldaNia.jalsaTro.UI.Model.IPort FindPort([NotNull] IParseContext context, [NotNull] string ownerId, [NotNull] string id);

		/// <summary>
		/// Queries an edge based on the edge id.
		/// </summary>
		/// <param name="context">the serialization context</param>
		/// <param name="id">the id of the desired edge</param>
		/// <returns>null, or the corresponding edge</returns>
		[CanBeNull]
		zaldaNia.jalsaTro.UI.Model.IEdge FindEdge([NotNull] IParseContext context, [NotNull] string id);
	}

	/// <summary>
	/// Defines a set of common property keys used in object creation.
	/// </summary>
	public static class CreationPropertyKeys
	{
		/// <summary>
		/// A general group node flag.
		/// </summary>
		public const string IsGroupNode = "CreationPropertyKeys.IsGroupNode";
		/// <summary>
		/// An owner based label collection.
		/// </summary>
		public const string Labels = "CreationPropertyKeys.Labels";
		/// <summary>
		/// Layout information that is roughly based on their type.
		/// </summary>
		public const string Layout = "CreationPropertyKeys.Layout";
		/// <summary>
		/// An owner based style.
		/// </summary>
		public const string Style = "CreationPropertyKeys.Style";
		/// <summary>
		/// A general tag to associate data to an owning object.
		/// </summary>
		public const string Tag = "CreationPropertyKeys.Tag";
		/// <summary>
		/// Edge related property that allows to specify bend locations for edges.
		/// </summary>
		public const string Bends = "CreationPropertyKeys.Bends";
		/// <summary>
		/// Port related property that allows to specify a particular IModelParameter for a port.
		/// </summary>
		public const string PortLocationModelParameter = "CreationPropertyKeys.PortLocationModelParameter";
	}

	/// <summary>
	/// Specifies an api for assigning element ids to graphs, nodes, edges and ports
	/// while a document is parsed.
	/// </summary>
	public interface IIdentifiedItemRegistrar
	{
		/// <summary>
		/// Assigns the id to the specified graph.
		/// </summary>
		/// <param name="graph">the graph the id belongs to</param>
		/// <param name="id">the element id</param>
		/// <param name="context">the current parse context</param>
		void AssignId([NotNull] zaldaNia.jalsaTro.UI.Model.IGraph graph, [NotNull] string id, [NotNull] IParseContext context);

		/// <summary>
		/// Assigns the id to the specified node.
		/// </summary>
		/// <param name="node">the node the id belongs to</param>
		/// <param name="id">the element id</param>
		/// <param name="context">the current parse context</param>
		void AssignId([NotNull] zaldaNia.jalsaTro.UI.Model.INode node, [NotNull] string id, [NotNull] IParseContext context);

		/// <summary>
		/// Assigns the id to the specified edge.
		/// </summary>
		/// <param name="edge">the edge the id belongs to</param>
		/// <param name="id">the element id</param>
		/// <param name="context">the current parse context</param>
		void AssignId([NotNull] zaldaNia.jalsaTro.UI.Model.IEdge edge, [NotNull] string id, [NotNull] IParseContext context);

		/// <summary>
		/// Assigns the id to the specified port.
		/// </summary>
		/// <param name="port">the port the id belongs to</param>
		/// <param name="id">the element id</param>
		/// <param name="context">the current parse context</param>
		void AssignId([NotNull] zaldaNia.jalsaTro.UI.Model.IPort port, [NotNull] string id, [NotNull] IParseContext context);
	}
}

namespace zaldaNia.jalsaTro.GraphML.References
{
	/// <summary>
	/// Contains constants for the names that are used by GraphML references.
	/// </summary>
	public static class ReferenceNames
	{
		/// <summary>
		/// The xml attribute name of the refid attribute of the GraphMLReference elements.
		/// </summary>
		internal const string RefIdAttributeName = "refid";

		/// <summary>
		/// The xml element name of the GraphMLReference Key element.
		/// </summary>
		internal const string KeyTagName = "Key";

		/// <summary>
		/// The xml element name of the GraphMLReference Shared element.
		/// </summary>
		internal const string SharedTagName = "Shared";

		/// <summary>
		/// The GraphML key that can be used to tag shared data content
		/// via PresentationOptions:Freeze="true" or PresentationOptions:Shared="true"
		/// </summary>
		public const string SharedDataKeyName = "SharedData";

		/// <summary>
		/// The content tag of the GraphML key element for tagging the content
		/// of a shared content element.
		/// </summary>
		public const string SharedDataTagName = "SharedData";

		/// <summary>
		/// The element name that specifies the keydef which can be uses to deserialize
		/// clone references
		/// </summary>
		public const string GraphMLReferenceTagName = "GraphMLReference";

		/// <summary>
		/// The context key for accessing the parse context in a thread local context.
		/// </summary>
		internal const string ThreadLocalParseContextKey = "zaldaNia.GraphML.GraphMLConstants.GraphMLThreadLocalParseContextKey";
	}

	/// <summary>
	/// Specifies a reference to this instance.
	/// </summary>
	public interface IReference
	{
		/// <summary>
		/// Gets the actual type of this reference entry.
		/// </summary>
		ReferenceKind ReferenceType { get; }

		/// <summary>
		/// Gets the referenced instance.
		/// </summary>
		[NotNull]
		object Subject { get; }

		/// <summary>
		/// Gets the id this reference must have (or is prefixed with). Always use a different id for different sources to avoid conflicts.
		/// </summary>
		[NotNull]
		string Id { get; }
	}

	/// <summary>
	/// Specifies the type of a reference.
	/// </summary>
	public enum ReferenceKind
	{
		/// <summary>
		/// This reference specifies a reference that exists within a reference provider instance.
		/// </summary>
		Internal,

		/// <summary>
		/// This reference is an external reference that exists beyond the 
		/// instance that provides this reference.
		/// </summary>
		External
	}

	/// <summary>
	/// Defines an API for writing and resolving references to subjects while a document is written.
	/// </summary>
	public interface IReferenceHandler
	{
		/// <summary>
		/// Returns a value indicating whether the subject can be potentially referenced.
		/// </summary>
		/// <param name="context">the context that is used for the serialization</param>
		/// <param name="subject">the subject/context that might be referenced</param>
		/// <returns>true, if the subject could potentially be referenced</returns>
		bool IsReferenceable([NotNull] zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context, [NotNull] object subject);

		/// <summary>
		/// Writes a reference to the target subject.
		/// </summary>
		/// <param name="subject">the subject that should be referenced</param>
		/// <param name="context">the context that is used for creating the target xml model</param>
		void WriteReference([NotNull] zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context, [NotNull] object subject);

		/// <summary>
		/// Returns a value indicating whether the subject is referenced externally.
		/// </summary>
		/// <param name="subject">the subject to check</param>
		/// <param name="context">the context that is used for the serialization</param>
		bool IsExternalReference([NotNull] zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context, [NotNull] object subject);

		/// <summary>
		/// Gets the <see cref="IReference"/> references this subject.
		/// </summary>
		/// <returns>the internal references</returns>
		[NotNull]
		IEnumerable<IReference> InternalHandles { get; }

		/// <summary>
		/// Gets the reference that corresponds to the passed subject.
		/// </summary>
		/// <param name="context">the context that is used for the serialization</param>
		/// <param name="subject">the subject that is to handle</param>
		/// <returns>the handle that can be used to restore the given subject or <code>null</code> if there is no such handle.</returns>
		[CanBeNull]
		IReference GetHandle([NotNull] zaldaNia.jalsaTro.GraphML.Writer.IWriteContext context, [NotNull] object subject);
	}
}

namespace zaldaNia.jalsaTro.GraphML.Writer
{
	/// <summary>
	/// An enumeration that specifies the precedence with which output keys of a certain scope are written.
	/// </summary>
	public enum WritePrecedence
	{
		/// <summary>
		/// This precedence setting specifies that a key definition writer is scheduled to be invoked before its children.
		/// </summary>
		BeforeChildren = -10,
		/// <summary>
		/// This is the normal direct invocation precedence of a key definition writer.
		/// </summary>
		Default = 0,
		/// <summary>
		/// This precedence setting specifies that a key definition writer is scheduled to be invoked after its children.
		/// </summary>
		AfterChildren = 10
	}

	/// <summary>
	/// Provides the ids of graphs, nodes, edges and ports while a document is written.
	/// </summary>
	public interface IItemIdProvider
	{
		/// <summary>
		/// Gets the id of the graph.
		/// </summary>
		string GetGraphId(zaldaNia.jalsaTro.UI.Model.IGraph graph, IWriteContext context);

		/// <summary>
		/// Gets the id of the node.
		/// </summary>
		string GetNodeId(zaldaNia.jalsaTro.UI.Model.INode node, IWriteContext context);

		/// <summary>
		/// Gets the id of the edge.
		/// </summary>
		string GetEdgeId(zaldaNia.jalsaTro.UI.Model.IEdge edge, IWriteContext context);

		/// <summary>
		/// Gets the id of the port.
		/// </summary>
		string GetPortId(zaldaNia.jalsaTro.UI.Model.IPort port, IWriteContext context);
	}

	/// <summary>
	/// Serializes objects while a GraphML document is written.
	/// </summary>
	public interface IItemSerializer
	{
		/// <summary>
		/// Serializes an object into an xml data model.
		/// </summary>
		/// <param name="context">The context that is used by the serializer instance, that provides access
		/// to available data of the serialization.</param>
		/// <param name="subject">The current subject that should be serialized within the currently set context.</param>
		void Serialize([NotNull] IWriteContext context, [CanBeNull] object subject);
	}

	/// <summary>
	/// Defines the state and callbacks that are accessible while a GraphML document is written.
	/// </summary>
	public interface IWriteContext : ILookupSource
	{
		/// <summary>
		/// Gets the object stack that represents subject graph structure.
		/// </summary>
		[NotNull]
		zaldaNia.Canvas.Model.IListEnumerable<object> ObjectStack { get; }

		/// <summary>
		/// Gets the current object on top of the <see cref="ObjectStack"/>
		/// </summary>
		[CanBeNull]
		object CurrentObject { get; }

		/// <summary>
		/// Gets the context that provides access to the callbacks to extend the write process.
		/// </summary>
		[NotNull]
		WriteEventRegistry WriteEvents { get; }

		/// <summary>
		/// Gets the writer that the document is written to.
		/// </summary>
		[NotNull]
		IGraphMLWriter Writer { get; }

		/// <summary>
		/// Provides access to the graph that should be serialized.
		/// </summary>
		/// <seealso cref="Writer" />
		[NotNull]
		zaldaNia.jalsaTro.UI.Model.IGraph Graph { get; }

		/// <summary>
		/// Gets the value that this context holds for the given key.
		/// <typeparamref name="T">the type of the corresponding value type</typeparamref>
		/// </summary>
		/// <param name="key">a reference to the key that should be queried</param>
		T GetContextValue<T>([NotNull] zaldaNia.Support.PropertyKey<T> key);

		/// <summary>
		/// Serializes an object instance to an xml model using the specified context.
		/// </summary>
		/// <param name="context">The context that should be used to serialize passed <paramref name="item"/>.</param>
		/// <param name="item">An instance that should be serialized or null.</param>
		void Serialize<T>([NotNull] IWriteContext context, T item);
	}

	/// <summary>
	/// Defines the required API for ensuring that GraphML keys assignments succeed.
	/// It is expected that instances of this interface produce key declaration output for the context that they are serviced in.
	/// </summary>
	public interface IKeyDefinitionWriter
	{
		/// <summary>
		/// Gets the default precedence among all registered key definition writers of the same scope.
		/// </summary>
		WritePrecedence Precedence { get; }

		/// <summary>
		/// Gets a non-empty collection of <see cref="XmlAttributeInfo"/> instances that specify 
		/// the key definition attributes.
		/// </summary>
		[NotNull]
		IEnumerable<XmlAttributeInfo> KeyDefinitionAttributes { get; }

		/// <summary>
		/// Gets a collection of <see cref="XmlAttributeInfo"/> instances that specify the data tag attributes.
		/// </summary>
		[NotNull]
		IEnumerable<XmlAttributeInfo> DataTagAttributes { get; }

		/// <summary>
		/// Determines whether the key definition is required or not.
		/// </summary>
		/// <param name="ctx">the current graphml writer context</param>
		/// <returns>True if the key definition is to be written, False otherwise.</returns>
		bool RequiresKeyDefinition([NotNull] IWriteContext ctx);

		/// <summary>
		/// Writes the contents of the data tag of the key.
		/// </summary>
		/// <param name="ctx">the current graphml writer context</param>
		void WriteDataTag([NotNull] IWriteContext ctx);

		/// <summary>
		/// Writes the content of the key definition.
		/// </summary>
		/// <param name="ctx">the current graphml writer context</param>
		void WriteKeyDefinitionContent([NotNull] IWriteContext ctx);
	}

	/// <summary>
	/// Defines an API for determining the <see cref="System.ComponentModel.TypeConverter"/>
	/// that converts a property value of a subject.
	/// </summary>
	public interface ITypeConverterProvider
	{
		/// <summary>
		/// Returns a TypeConverter for the given subject property.
		/// </summary>
		/// <param name="context">the current context object</param>
		/// <param name="descriptor">the descriptor that defines the property to convert from</param>
		/// <param name="subject">the subject which property is to be converted</param>
		/// <param name="destinationType">the type of the value to which the value is to be converted</param>
		/// <param name="descriptorContext">the ITypeDescriptorContext of the containing object that owns the property</param>
		/// <returns>null or the TypeConverter that can convert property from its source type to the destination type.</returns>
		[CanBeNull]
		TypeConverter GetTypeConverter([NotNull] IWriteContext context, PropertyInfo descriptor, object subject,
		                               Type destinationType,
		                               ITypeDescriptorContext descriptorContext);

		/// <summary>
		/// Returns a TypeConverter for the given subject property.
		/// </summary>
		/// <param name="context">the current context object</param>
		/// <param name="descriptor">the descriptor that defines the property to convert from</param>
		/// <param name="subject">the subject which property is to be converted</param>
		/// <param name="destinationType">the type of the value to which the value is to be converted</param>
		/// <param name="descriptorContext">the ITypeDescriptorContext of the containing object that owns the property</param>
		/// <returns>null or the TypeConverter that can convert property from its source type to the destination type.</returns>
		[CanBeNull]
		TypeConverter GetTypeConverter([NotNull] zaldaNia.jalsaTro.GraphML.Parser.IParseContext context, PropertyInfo descriptor, object subject,
		                               Type destinationType,
		                               ITypeDescriptorContext descriptorContext);
	}

    /// <summary>
    /// Defines an API for determining the <see cref="ValueSerializer"/> that serializes a property value of a subject.
    /// </summary>
	public interface IValueSerializerProvider
	{
		/// <summary>
		/// Returns a <see cref="ValueSerializer"/> for the given subject property.
		/// </summary>
		/// <param name="context">the current context object</param>
		/// <param name="descriptor">the descriptor that defines the property to convert from</param>
		/// <param name="subject">the subject which property is to be converted</param>
		/// <param name="serializerContext">the <see cref="IValueSerializerContext"/> of the containing object that owns the property</param>
		/// <returns>null or the value serializer that can serialize the property.</returns>
		[CanBeNull]
		ValueSerializer GetValueSerializer([NotNull] IWriteContext context, PropertyInfo descriptor, object subject,
		                                   IValueSerializerContext serializerContext);

        /// <summary>
        /// Returns a <see cref="ValueSerializer"/> for the given subject property.
        /// </summary>
        /// <param name="context">the current context object</param>
        /// <param name="descriptor">the descriptor that defines the property to convert from</param>
        /// <param name="subject">the subject which property is to be converted</param>
        /// <param name="destinationType">the type of the value to which the value is to be converted</param>
        /// <param name="serializerContext">the <see cref="IValueSerializerContext"/> of the containing object that owns the property</param>
        /// <returns>null or the value serializer that can serialize the property.</returns>
		[CanBeNull]
        ValueSerializer GetValueSerializer([NotNull] zaldaNia.jalsaTro.GraphML.Parser.IParseContext context, PropertyInfo descriptor, object subject, Type destinationType, IValueSerializerContext serializerContext);
    }

	/// <summary>
	/// Provides access to a mapping of namespaces to prefixes, and vice versa.
	/// </summary>
	public interface INamespaceManager
	{
		/// <summary>
		/// Returns the prefix that is associated with the passed namespace.
		/// </summary>
		/// <param name="ns">namespace to get prefix for</param>
		/// <returns>prefix for the passed namespace or null</returns>
		[CanBeNull]
		string GetPrefixOfNamespace([NotNull] string ns);

		/// <summary>
		/// Returns the namespace that is associated with the passed prefix.
		/// </summary>
		/// <param name="prefix">prefix to get namespace for</param>
		/// <returns>namespace for the passed prefix or null</returns>
		[CanBeNull]
		string GetNamespaceOfPrefix([NotNull] string prefix);

		/// <summary>
		/// Gets a unique prefix for the specified namespace and registers it with this namespace prefix mapper.
		/// The result of the operation is that there will be a mapping for the specified namespace and the resulting prefix.
		/// </summary>
		/// <param name="ns">the new namespace to register a prefix for</param>
		/// <returns>prefix for the specified namespace</returns>
		[NotNull]
		string GetOrCreatePrefix([NotNull] string ns);

		/// <summary>
		/// Registers the specified prefix for the specified namespace.
		/// The result of the operation is that there will be a mapping for the specified namespace and the specified prefix.
		/// </summary>
		/// <param name="nsUri">the namespace to register the prefix for</param>
		/// <param name="prefix">the prefix to register the namespace for</param>
		void RegisterNamespace([NotNull] string nsUri, [NotNull] string prefix);

		/// <summary>
		/// Pushes a namespace context onto the namespace prefix mapping context stack.
		/// <para>The context must be popped by a corresponding call to the <see cref="PopScope"/> method.</para>
		/// </summary>
		void PushScope();

		/// <summary>
		/// Pops the last pushed context and as such erases all prefixes and namespaces of the corresponding context
		/// from this mapping context.
		/// </summary>
		void PopScope();

		/// <summary>
		/// Declares the given prefix for the namespace.
		/// </summary>
		/// <param name="nsUri">the namespace to declare the prefix for</param>
		/// <param name="prefix">the prefix to declare</param>
		void DeclareNamespace([NotNull] string nsUri, [NotNull] string prefix);

		/// <summary>
		/// Gets a <see cref="IDictionary{TKey,TValue}"/> of global namespaces.
		/// </summary>
		IDictionary<string, string> GlobalNamespaces { get; }
	}
}
