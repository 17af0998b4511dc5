using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.GraphML.Folding;
using zaldaNia.jalsaTro.GraphML.Markup;
using zaldaNia.jalsaTro.GraphML.Parser;
using zaldaNia.jalsaTro.GraphML.References;
using zaldaNia.jalsaTro.GraphML.Writer;
using zaldaNia.jalsaTro.GraphML.Xaml;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Markup;
using zaldaNia.jalsaTro.UI.Markup.Common;
using zaldaNia.jalsaTro.UI.Model;
using MarkupExtension = System.Windows.Markup.MarkupExtension;
using ValueSerializer = System.Windows.Markup.ValueSerializer;
using IValueSerializerContext = System.Windows.Markup.IValueSerializerContext;
using TypeExtension = System.Windows.Markup.TypeExtension;
using NullExtension = System.Windows.Markup.NullExtension;
using ArrayExtension = System.Windows.Markup.ArrayExtension;
namespace zaldaNia.jalsaTro.GraphML
{

	/// <summary>
	/// Provides the central API to serialize or deserialize graphs to GraphML.
	/// </summary>
	/// <remarks>
	/// <para>
	/// An instance of this class can be used to serialize a graph to GraphML via the
	/// <c>Write</c> family of methods. Similarly, GraphML can be deserialized into
	/// another graph via the <c>Read</c> methods.
	/// </para>
	/// <para>
	/// This class can be subclassed to further customize the serialization and
	/// deserialization process to match the data structures used in a specific application.
	/// </para>
	/// <para>
	/// Note that an instance of this class cannot be used concurrently by multiple threads.
	/// </para>
	/// </remarks>
	public class GraphMLIOHandler
	{
		private readonly IDictionary<string, string> knownNamespaces;
		private readonly IDictionary<string, string> knownSchemaLocations;

		/// <summary>
		/// Gets or sets whether an XML schema should be written when writing GraphML.
		/// </summary>
		/// <remarks>
		/// If set to <see langword="true" /> the GraphML markup will contain a reference to the corresponding XSD schemas
		/// so that the markup can be validated against a XML schema file.
		/// </remarks>
		/// <seealso cref="AddSchemaLocation(string, string)"/>
		public virtual bool WriteXMLSchema
		{
			get { return writeXMLSchema; }
			set { writeXMLSchema = value; }
		}

		/// <summary>
		/// Gets or sets whether element references should be written, too.
		/// </summary>
		/// <remarks>
		/// The default is true.
		/// </remarks>
		public bool WriteSharedReferences
		{
			get { return writeSharedReferences; }
			set { writeSharedReferences = value; }
		}

		/// <summary>
		/// Gets or sets whether the <see cref="IGraph"/> given to the <c>Read</c> methods
		/// is cleared before the GraphML data are added.
		/// </summary>
		/// <remarks>
		/// The default is true.
		/// If set to <see langword="false"/> additionally to the current graph content the data read from the stream will be added.
		/// </remarks>
		public bool ClearGraphBeforeRead
		{
			get { return clearGraphBeforeRead; }
			set { clearGraphBeforeRead = value; }
		}

		private bool writeXMLSchema = true;
		private bool writeSharedReferences = true;
		private bool clearGraphBeforeRead = true;

		private readonly PropertyBag serializationOverrides = new PropertyBag();
		private readonly PropertyBag deserializationOverrides = new PropertyBag();

		private EventHandler<SerializingEventArgs> handleSerialization;
		private EventHandler<OutputHandlerEventArgs> queryOutputHandlers;
		private EventHandler<ParseEventArgs> deserializing;

		internal static readonly Regex WhitespacePattern = new Regex("\\s");

		/// <summary>
		/// Initializes a new instance of the <see cref="GraphMLIOHandler"/> class.
		/// </summary>
		public GraphMLIOHandler()
		{
			knownNamespaces = new Dictionary<String, String>();
			knownSchemaLocations = new Dictionary<String, String>();
		}

		/// <summary>
		/// Fired during parsing when a reference to an object is encountered that may be resolved
		/// before the default resolution takes place.
		/// </summary>
		public event EventHandler<ResolveReferenceEventArgs> OverrideResolveReference;

		/// <summary>
		/// Fired during parsing when a reference to an object is encountered.
		/// </summary>
		public event EventHandler<ResolveReferenceEventArgs> ResolveReference;

		/// <summary>
		/// Fired during serialization when an object requests a string identifier for a reference.
		/// </summary>
		public event EventHandler<ReferenceEventArgs> QueryReferenceId;

		/// <summary>
		/// Raises the reference resolution event for the first resolution pass.
		/// </summary>
		protected virtual void OnOverrideResolveReference( [NotNull] ResolveReferenceEventArgs args )
		{
			if (OverrideResolveReference != null)
			{
				var invos = OverrideResolveReference.GetInvocationList();
				foreach (EventHandler<ResolveReferenceEventArgs> handler in invos)
				{
					handler(this, args);
					if (args.Handled)
					{
						return;
					}
				}
			}
		}

		/// <summary>
		/// Raises the reference resolution event for the second resolution pass.
		/// </summary>
		protected virtual void OnResolveReference( [NotNull] ResolveReferenceEventArgs args )
		{
			if (ResolveReference != null)
			{
				var invos = ResolveReference.GetInvocationList();
				foreach (EventHandler<ResolveReferenceEventArgs> handler in invos)
				{
					handler(this, args);
					if (args.Handled)
					{
						return;
					}
				}
			}
		}

		/// <summary>
		/// Raises the <see cref="QueryReferenceId"/> event.
		/// </summary>
		/// <param name="args">The event arguments.</param>
		protected virtual void OnQueryReferenceId( [NotNull] ReferenceEventArgs args )
		{
			if (args == null)
			{
				throw new ArgumentNullException("args");
			}

			if (QueryReferenceId != null)
			{
				var invos = QueryReferenceId.GetInvocationList();
				foreach (EventHandler<ReferenceEventArgs> handler in invos)
				{
					handler(this, args);
					if (args.Handled)
					{
						return;
					}
				}
			}
		}

		internal bool TryResolveOverride( IParseContext context, string id, out object value )
		{
			var args = new ResolveReferenceEventArgs(context, id);
			OnOverrideResolveReference(args);
			if (args.Handled)
			{
				value = args.Value;
				return true;
			}
			value = null;
			return false;
		}

		internal bool TryResolveReference( IParseContext context, string id, out object value )
		{
			var args = new ResolveReferenceEventArgs(context, id);
			OnResolveReference(args);
			if (args.Handled)
			{
				value = args.Value;
				return true;
			}
			value = null;
			return false;
		}

		internal void HandleQueryReferenceId( object sender, ReferenceEventArgs args )
		{
			OnQueryReferenceId(args);
		}

		/// <summary>
		/// Adds a known namespace.
		/// </summary>
		/// <param name="namespaceURI">The namespace's URI.</param>
		/// <param name="shortName">The namespace's short name.</param>
		public virtual void AddNamespace( string namespaceURI, string shortName )
		{
			knownNamespaces[namespaceURI] = shortName;
		}

		/// <summary>
		/// Adds a namespace's schema location.
		/// </summary>
		/// <param name="schemaNamespace">The schema's namespace URI.</param>
		/// <param name="schemaLocation">Path to the schema.</param>
		public virtual void AddSchemaLocation( string schemaNamespace, string schemaLocation )
		{
			knownSchemaLocations[schemaNamespace] = schemaLocation;
		}

		/// <summary>
		/// Writes the graph in GraphML format to the specified stream.
		/// </summary>
		/// <remarks>
		/// This convenience method uses UTF-8 encoding without Byte Order Mark.
		/// </remarks>
		/// <param name="graph">The graph to write.</param>
		/// <param name="os">The stream to which to write the GraphML.</param>
		public virtual void Write( [NotNull] IGraph graph, [NotNull] Stream os )
		{
			Write( graph, os, new UTF8Encoding( false ) );
		}

		/// <summary>
		/// Writes the graph in GraphML format to the specified stream with the specified 
		/// encoding.
		/// </summary>
		/// <param name="graph">The graph to write.</param>
		/// <param name="os">The stream to which to write the GraphML.</param>
		/// <param name="encoding">Encoding to use.</param>
		public virtual void Write( [NotNull] IGraph graph, [NotNull] Stream os, Encoding encoding )
		{
			if ( graph == null )
			{
				throw new ArgumentNullException( "graph" );
			}
			if( os == null )
			{
				throw new ArgumentNullException( "os" );
			}
			IGraphMLWriter writer = CreateWriter( os, encoding );
			WriteCore( graph, null, writer );
		}

		/// <summary>
		/// Writes the graph in GraphML format to the specified writer.
		/// </summary>
		/// <param name="graph">The graph to write.</param>
		/// <param name="os">The writer to which to write the GraphML.</param>
		public virtual void Write( [NotNull] IGraph graph, [NotNull] TextWriter os )
		{
			if ( graph == null )
			{
				throw new ArgumentNullException( "graph" );
			}
			if( os == null )
			{
				throw new ArgumentNullException( "os" );
			}
			IGraphMLWriter writer = CreateWriter( os );
			WriteCore( graph, null, writer );
		}

		/// <summary>
		/// Writes the graph in GraphML format to the specified file.
		/// </summary>
		/// <param name="graph">The graph to write.</param>
		/// <param name="filename">The path to which to write the GraphML.</param>
		public virtual void Write( [NotNull] IGraph graph, [NotNull] String filename )
		{
			if( graph == null )
			{
				throw new ArgumentNullException( "graph" );
			}
			if( string.IsNullOrEmpty( filename ) )
			{
				throw new ArgumentException( "Need a non-empty filename", "filename" );
			}

			using (var os = new FileStream(filename, FileMode.Create, FileAccess.Write))
			{
				IGraphMLWriter writer = CreateWriter(os, new UTF8Encoding(false));
				WriteCore(graph, filename, writer);
			}
		}

		private void WriteCore( IGraph graph, String uri, IGraphMLWriter writer )
		{
			IFoldingView view = LookupExtensions.Get<IFoldingView>( graph );
			if( view != null )
			{
				graph = view.Manager.MasterGraph;
			}

			GraphMLWriter context = CreateGraphMLWriterContext( graph );
			context.Writing += HandleWriting;
			if( uri != null )
			{
				context.SetValue( SerializationProperties.BaseUri, Path.GetFullPath( uri ) );
			}
			if( view != null )
			{
				context.SetValue( FoldingSupport.FoldingViewKey, view );
				context.SetValue( SerializationProperties.FoldingManagerKey, view.Manager );
			}
			context.Write( graph, writer );
			writer.Flush();
		}

		/// <summary>
		/// Registers a mapper whose values are written as simple data.
		/// </summary>
		/// <param name="name">The name of the key to write.</param>
		/// <param name="mapper">The mapper instance to write with.</param>
		public void RegisterOutputMapper<TModelItem, TValue>( [CanBeNull] string name, [NotNull] IRemovableMap<TModelItem, TValue> mapper ) where TModelItem : class
		{
			RegisterOutputMapper( name, string.Empty, mapper );
		}

		/// <summary>
		/// Registers a mapper whose values are written as simple data.
		/// </summary>
		/// <param name="name">The name of the key to write.</param>
		/// <param name="uri">The URI defining the key, used to differentiate keys with equal name in different namespaces.</param>
		/// <param name="mapper">The mapper instance to write with.</param>
		public void RegisterOutputMapper<TModelItem, TValue>( [CanBeNull] string name, [CanBeNull] string uri, [NotNull] IRemovableMap<TModelItem, TValue> mapper ) where TModelItem : class
		{
			RegisterOutputMapperCore<TModelItem, TValue>(
				e => true,
				e => mapper,
				e => CreateKeyDefinition<TModelItem, TValue>( name, uri ),
				GetKeyScopeFor( typeof(TModelItem) ) );
		}

		/// <summary>
		/// Registers a mapper whose values are serialized by the given callback.
		/// </summary>
		/// <param name="name">The name of the key to write.</param>
		/// <param name="mapper">The mapper instance to write with.</param>
		/// <param name="serializationCallback">Callback to provide the user with the possibility to change the serialization of single objects.</param>
		/// <param name="declaredKeyType">The key type. It must agree with the given mapper type.</param>
		public void RegisterOutputMapper<TModelItem, TValue>( [CanBeNull] string name, [NotNull] IRemovableMap<TModelItem, TValue> mapper,
			[NotNull] EventHandler<SerializingEventArgs> serializationCallback, KeyType declaredKeyType ) where TModelItem : class
		{
			RegisterOutputMapper( name, string.Empty, mapper, serializationCallback, declaredKeyType );
		}

		/// <summary>
		/// Registers a mapper whose values are serialized by the given callback.
		/// </summary>
		/// <param name="name">The name of the key to write.</param>
		/// <param name="uri">The URI defining the key, used to differentiate keys with equal name in different namespaces.</param>
		/// <param name="mapper">The mapper instance to write with.</param>
		/// <param name="serializationCallback">Callback to provide the user with the possibility to change the serialization of single objects.</param>
		/// <param name="declaredKeyType">The key type. It must agree with the given mapper type.</param>
		public void RegisterOutputMapper<TModelItem, TValue>( [CanBeNull] string name, [CanBeNull] string uri, [NotNull] IRemovableMap<TModelItem, TValue> mapper,
			[NotNull] EventHandler<SerializingEventArgs> serializationCallback, KeyType declaredKeyType ) where TModelItem : class
		{
			RegisterOutputMapperCore<TModelItem, TValue>(
				e => true,
				e => mapper,
				e =>
				{
					var keyDefinition = new SerializedKeyDefinition<TModelItem, TValue>( GetKeyScopeFor( typeof(TModelItem) ), name, declaredKeyType );
					keyDefinition.Serializer = serializationCallback;
					keyDefinition.AddUriToKeyDefinition( uri );
					keyDefinition.WriteKeyDefault = false;
					return keyDefinition;
				},
				GetKeyScopeFor( typeof(TModelItem) ) );
		}

		/// <summary>
		/// Registers a mapper from the graph's tag registry that uses the key name as registry tag.
		/// </summary>
		/// <param name="name">The name of the key to write.</param>
		public void RegisterRegistryOutputMapper<TModelItem, TValue>( [NotNull] string name ) where TModelItem : class
		{
			RegisterRegistryOutputMapper<TModelItem, TValue>( name, ( object )name );
		}

		/// <summary>
		/// Registers a mapper from the graph's tag registry whose types are taken from the registry metadata.
		/// </summary>
		/// <param name="name">The name of the key to write.</param>
		/// <param name="tag">The tag to look up the mapper in the registry.</param>
		public void RegisterRegistryOutputMapper( [CanBeNull] String name, [NotNull] Object tag )
		{
			QueryOutputHandlers += (sender, e) =>
			{
				ITagRegistry registry = e.Context.Graph.Tags;
				IKeyValueTypes metadata = registry.GetMetadata( tag );
				if (metadata == null)
				{
					return;
				}
				new MapperSerializationCallback( registry, name, tag ).InvokeM2( metadata.KeyType, metadata.ValueType, e );
			};
		}

		/// <summary>
		/// Registers a mapper from the graph's tag registry.
		/// </summary>
		/// <param name="name">The name of the key to write.</param>
		/// <param name="registryTag">The tag to look up the mapper in the registry.</param>
		public void RegisterRegistryOutputMapper<TModelItem, TValue>( [CanBeNull] String name, [NotNull] Object registryTag ) where TModelItem : class
		{
			RegisterRegistryOutputMapper<TModelItem, TValue>( name, string.Empty, registryTag );
		}

		/// <summary>
		/// Registers a mapper from the graph's tag registry.
		/// </summary>
		/// <param name="name">The name of the key to write.</param>
		/// <param name="uri">The URI defining the key, used to differentiate keys with equal name in different namespaces.</param>
		/// <param name="registryTag">The tag to look up the mapper in the registry.</param>
		public void RegisterRegistryOutputMapper<TModelItem, TValue>( [CanBeNull] String name, [CanBeNull] string uri, [NotNull] Object registryTag ) where TModelItem : class
		{
			RegisterOutputMapperCore<TModelItem, TValue>(
				e => true,
				e => e.Context.Graph.Tags.GetMapper<TModelItem, TValue>( registryTag ),
				e => CreateKeyDefinition<TModelItem, TValue>( name, uri ),
				GetKeyScopeFor( typeof(TModelItem) ) );
		}

		/// <summary>
		/// Registers a mapper from the graph's tag registry whose values are serialized by the given callback.
		/// </summary>
		/// <param name="name">The name of the key to write.</param>
		/// <param name="uri">The URI defining the key, used to differentiate keys with equal name in different namespaces.</param>
		/// <param name="registryTag">The tag to look up the mapper in the registry.</param>
		/// <param name="serializationCallback">Callback to provide the user with the possibility to change the serialization of single objects.</param>
		/// <param name="declaredKeyType">The key type. It must agree with the given mapper type.</param>
		public void RegisterRegistryOutputMapper<TModelItem, TValue>( [CanBeNull] String name, [CanBeNull] string uri, [NotNull] Object registryTag, [NotNull] EventHandler<SerializingEventArgs> serializationCallback, KeyType declaredKeyType ) where TModelItem : class
		{
			RegisterOutputMapperCore<TModelItem, TValue>(
				e => true,
				e => e.Context.Graph.Tags.GetMapper<TModelItem, TValue>( registryTag ),
				e =>
				{
					var keyDefinition = new SerializedKeyDefinition<TModelItem, TValue>( GetKeyScopeFor( typeof(TModelItem) ), name, declaredKeyType )
					{
						Serializer = serializationCallback,
						WriteKeyDefault = false
					};
					keyDefinition.AddUriToKeyDefinition( uri );
					return keyDefinition;
				},
				GetKeyScopeFor( typeof(TModelItem) ) );
		}

		internal static MappedKeyDefinition<TKey, TValue> CreateKeyDefinition<TKey, TValue>( string name, string uri )
		{
			MappedKeyDefinition<TKey, TValue> result;
			if (typeof( string ) == typeof( TValue ))
			{
				result = (MappedKeyDefinition<TKey, TValue>)(object)new GraphMLStringKey<TKey>( name ) { WriteKeyDefault = false };
			}
			else if (typeof( int ) == typeof( TValue ))
			{
				result = (MappedKeyDefinition<TKey, TValue>)(object)new GraphMLIntegerKey<TKey>( name );
			}
			else if (typeof( double ) == typeof( TValue ))
			{
				result = (MappedKeyDefinition<TKey, TValue>)(object)new GraphMLDoubleKey<TKey>( name );
			}
			else if (typeof( float ) == typeof( TValue ))
			{
				result = (MappedKeyDefinition<TKey, TValue>)(object)new GraphMLFloatKey<TKey>( name );
			}
			else if (typeof( bool ) == typeof( TValue ))
			{
				result = (MappedKeyDefinition<TKey, TValue>)(object)new GraphMLBooleanKey<TKey>( name );
			}
			else if (typeof( long ) == typeof( TValue ))
			{
				result = (MappedKeyDefinition<TKey, TValue>)(object)new GraphMLLongKey<TKey>( name );
			}
			else
			{
				result = new SerializedKeyDefinition<TKey, TValue>( name );
			}

			if (!string.IsNullOrEmpty( uri ))
			{
				result.AddUriToKeyDefinition( uri );
			}
			return result;
		}

		private void RegisterOutputMapperCore<TModelItem, TValue>( Predicate<OutputHandlerEventArgs> selector, ContextResolver<IRemovableMap<TModelItem, TValue>, OutputHandlerEventArgs> mapperProvider, ContextResolver<MappedKeyDefinition<TModelItem, TValue>, OutputHandlerEventArgs> keyDefinitionProvider, KeyScope scope ) where TModelItem : class
		{
			QueryOutputHandlers += (sender, e) =>
			{
				if ( selector( e ) )
				{
					MappedKeyDefinition<TModelItem, TValue> keyDefinition = keyDefinitionProvider( e );
					IRemovableMap<TModelItem, TValue> mapper = mapperProvider( e );
					if ( mapper != null )
					{
						keyDefinition.Mapper = mapper;
						e.AddHandler( keyDefinition, scope );
					}
				}
			};
		}

		/// <summary>
		/// Creates and configures the writer context that writes the graph.
		/// </summary>
		[NotNull]
		protected virtual GraphMLWriter CreateGraphMLWriterContext( [NotNull] IGraph graph )
		{
			GraphMLWriter writer = new GraphMLWriter();
			ConfigureWriterSettings( graph, writer );
			ConfigureLookup( graph, writer );
			WriteYNamespaces( writer );
			WriteXmlNamespaces( writer );
			writer.QueryReferenceId += HandleQueryReferenceId;
			RegisterWriteKeyHandlers( graph, writer );
			writer.QueryOutputHandlers += OnQueryOutputHandlers;
			RegisterSerializationHandlers( graph, writer );
			writer.HandleSerialization += OnHandleSerialization;
			return writer;
		}

		private void HandleWriting( object sender, GraphMLWritingEventArgs args )
		{
			OnWriting( args );
		}

		/// <summary>
		/// Raises the <see cref="Writing"/> event.
		/// </summary>
		/// <param name="args">The event arguments.</param>
		protected virtual void OnWriting( [NotNull] GraphMLWritingEventArgs args )
		{
			if (Writing != null)
			{
				Writing( this, args );
			}
		}

		/// <summary>
		/// Raised when a GraphML document is written.
		/// </summary>
		public event EventHandler<GraphMLWritingEventArgs> Writing;

		/// <summary>
		/// Properties that are transferred to the writer before each serialization.
		/// </summary>
		[NotNull]
		public PropertyBag SerializationPropertyOverrides
		{
			get
			{
				return serializationOverrides;
			}
		}

		/// <summary>
		/// Properties that are transferred to the parser before each deserialization.
		/// </summary>
		[NotNull]
		public PropertyBag DeserializationPropertyOverrides
		{
			get
			{
				return deserializationOverrides;
			}
		}

		/// <summary>
		/// Creates the provider for value serializers of properties.
		/// </summary>
		[NotNull]
		protected virtual IValueSerializerProvider CreatePropertySerializerProvider()
		{
			return new PropertySerializerProvider();
		}

		/// <summary>
		/// Creates the provider for type converters of properties.
		/// </summary>
		[NotNull]
		protected virtual ITypeConverterProvider CreateTypeConverterProvider()
		{
			return new DefaultTypeConverterProvider();
		}

		/// <summary>
		/// Registers the services the writer needs in its lookup.
		/// </summary>
		protected virtual void ConfigureLookup( [NotNull] IGraph graph, [NotNull] GraphMLWriter writer )
		{
			writer.Register<IXmlNamespaceMapper>( CreateXamlTypeMapper( graph, writer ) );
			writer.Register<ITypeConverterProvider>( new TypeConverterProviderAdapter( CreateTypeConverterProvider() ) );
			IValueSerializerProvider serializerProvider = new CachingValueSerializerProvider( CreatePropertySerializerProvider() );
			writer.Register<IValueSerializerProvider>( serializerProvider );
			writer.Register<IMarkupExtensionSerializer>( new DefaultMarkupExtensionSerializer() );
			writer.Register<IIdGenerator>( new DefaultItemIdProvider() );
			writer.Register<GraphMLIOHandler>( this );
		}

		/// <summary>
		/// Transfers the settings of this instance to the writer.
		/// </summary>
		protected virtual void ConfigureWriterSettings( [NotNull] IGraph graph, [NotNull] GraphMLWriter writer )
		{
			writer.SetValue( SerializationProperties.WriteSharedReferences, WriteSharedReferences );
			writer.SetValue( SerializationProperties.RewriteRelativeResourceUris, true );
			writer.SetValue( SerializationProperties.SharedCurrentObject, WriteSharedReferences ? GraphMLSharingMode.Auto : GraphMLSharingMode.Never );
			writer.SetValue( SerializationProperties.WritePortStyleDefault, true );
			writer.SetValue( SerializationProperties.CacheExternalReferences, true );
			writer.SetValue( SerializationProperties.HeaderComment, "Created by jalsaTro WPF 2.2" );
			ConfigureSerializationOverrides( writer );
		}

		/// <summary>
		/// Transfers the <see cref="SerializationPropertyOverrides"/> to the writer.
		/// </summary>
		protected virtual void ConfigureSerializationOverrides( [NotNull] GraphMLWriter writer )
		{
			serializationOverrides.AcceptVisitor( new SerializationOverrideAdapter( writer ), new object[0] );
		}

		/// <summary>
		/// Transfers the <see cref="DeserializationPropertyOverrides"/> to the parser.
		/// </summary>
		protected virtual void ConfigureDeserializationOverrides( [NotNull] GraphMLParser parser )
		{
			deserializationOverrides.AcceptVisitor( new DeserializationOverrideAdapter( parser ), new object[0] );
		}

		/// <summary>
		/// Creates the mapper that maps CLR types to XML namespaces while writing.
		/// </summary>
		protected virtual IXmlNamespaceMapper CreateXamlTypeMapper( [NotNull] IGraph graph, [NotNull] GraphMLWriter writer )
		{
			XmlNamespaceMapper mapper = new XmlNamespaceMapper();

			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				mapper.AddAssembly(assembly);
			}
			mapper.AddAssembly(GetType().Assembly);
			// put these after registration of the framework, since they should be found after the framework assemblies
			mapper.MapNamespace(@"http://www.zaldania.com/xml/jalsatro-common/markup/primitives/2.0", @"System", typeof(int).Assembly);
			mapper.MapNamespace(@"http://www.zaldania.com/xml/jalsatro-common/markup/primitives/2.0", typeof(ArrayList));
			mapper.MapNamespace(@"http://www.zaldania.com/xml/jalsatro-common/markup/primitives/2.0", typeof(Hashtable));
			mapper.MapNamespace(@"http://www.zaldania.com/xml/jalsatro-common/markup/primitives/2.0", typeof(List<>));
			mapper.MapNamespace(@"http://www.zaldania.com/xml/jalsatro-common/markup/primitives/2.0", typeof(Dictionary<,>));

			return mapper;
		}

		/// <summary>
		/// Creates the XML output for the given writer.
		/// </summary>
		/// <param name="os">The writer to which to write the GraphML.</param>
		[NotNull]
		protected virtual IGraphMLWriter CreateWriter( [NotNull] TextWriter os )
		{
			IGraphMLWriter writer = new XmlWriterAdapter( os );
			ConfigureWriter( writer );
			return writer;
		}

		/// <summary>
		/// Creates the XML output for the given stream.
		/// </summary>
		/// <param name="os">The stream to which to write the GraphML.</param>
		/// <param name="encoding">Encoding to use.</param>
		[NotNull]
		protected virtual IGraphMLWriter CreateWriter( [NotNull] Stream os, [NotNull] Encoding encoding )
		{
			IGraphMLWriter writer = new XmlWriterAdapter( os, encoding );
			ConfigureWriter( writer );
			return writer;
		}

		/// <summary>
		/// Configures a newly created XML output.
		/// </summary>
		/// <param name="writer">The output to configure.</param>
		protected virtual void ConfigureWriter( [NotNull] IGraphMLWriter writer )
		{
		}

		/// <summary>
		/// Sets the schema locations to write.
		/// </summary>
		protected virtual void WriteXmlNamespaces( [NotNull] GraphMLWriter writer )
		{
			var locations = new Dictionary<string, string>();
			foreach (var entry in knownSchemaLocations)
			{
				locations.Add( entry.Key, entry.Value );
			}
			if (!locations.ContainsKey("http://graphml.graphdrawing.org/xmlns"))
			{
				locations["http://graphml.graphdrawing.org/xmlns"] = "http://www.zaldania.com/xml/schema/graphml.wpf/2.0/ygraphml.xsd";
			}
			writer.SetValue<IDictionary<string, string>>( SerializationProperties.SchemaLocations, locations );
			writer.SetValue( SerializationProperties.WriteSchemaLocations, WriteXMLSchema );
		}

		/// <summary>
		/// Sets the namespaces that are declared at the document root.
		/// </summary>
		protected virtual void WriteYNamespaces( [NotNull] GraphMLWriter writer )
		{
			var namespaces = new Dictionary<string, string>();
			foreach (var entry in knownNamespaces)
			{
				namespaces.Add(entry.Key, entry.Value);
			}
			if (!namespaces.ContainsKey("http://www.zaldania.com/xml/jalsatro-common/2.0"))
			{
				namespaces["http://www.zaldania.com/xml/jalsatro-common/2.0"] = "y";
			}
			writer.SetValue<IDictionary<string, string>>( SerializationProperties.ToplevelNamespaces, namespaces );
		}

		/// <summary>
		/// Registers the handlers that write the default keys.
		/// </summary>
		protected virtual void RegisterWriteKeyHandlers( [NotNull] IGraph graph, [NotNull] GraphMLWriter writer )
		{
			writer.QueryOutputHandlers += FoldingSupport.OnQueryFoldingHandlers;
			writer.QueryOutputHandlers += WriteGraphSettingsKey;
			writer.QueryOutputHandlers += WriteGraphSettingsKeyDefinition;
			writer.QueryOutputHandlers += WriteUserTagsKey;
			writer.QueryOutputHandlers += WriteNodeGeometryKey;
			writer.QueryOutputHandlers += WriteEdgeStyleKey;
			writer.QueryOutputHandlers += WriteEdgeGeometryKey;
			writer.QueryOutputHandlers += WritePortStyleKey;
			writer.QueryOutputHandlers += WritePortLocationKey;
			writer.QueryOutputHandlers += WriteNodeLabelsKey;
			writer.QueryOutputHandlers += WriteEdgeLabelsKey;
		}

		/// <summary>
		/// Registers the key that writes the node styles.
		/// </summary>
		protected virtual void WriteGraphSettingsKeyDefinition( [NotNull] object sender, [NotNull] OutputHandlerEventArgs e )
		{
			var nodeStyle = new SerializedKeyDefinition<INode, INodeStyle>("NodeStyle");
			e.Context.WriteEvents.GraphMLWriting += (source, args) =>
			{
				INodeDefaults defaults = e.Context.Graph.NodeDefaults;
				if (e.Context.GetContextValue<bool>(SerializationProperties.WriteNodeStyleDefault))
				{
					nodeStyle.DefaultValue = defaults.Style;
					nodeStyle.WriteKeyDefault = true;
				}
			};
			nodeStyle.Mapper = MapperFactory.CreateDelegateMapper<INode, INodeStyle>( node => node.Style );
			nodeStyle.WriteKeyDefault = false;
			nodeStyle.AddUriToKeyDefinition("http://www.zaldania.com/xml/jalsatro-common/2.0/NodeStyle");
			e.AddHandler(nodeStyle, KeyScope.Node);
		}

		/// <summary>
		/// Registers the key that writes the graph settings.
		/// </summary>
		protected virtual void WriteGraphSettingsKey( object sender, OutputHandlerEventArgs e )
		{
			if ( e.Context.GetContextValue<bool>( SerializationProperties.WriteGraphSettings ) )
			{
				e.AddHandler(new GraphSettingsKeyWriter(), KeyScope.Graph);
			}
		}

		/// <summary>
		/// Registers the key that writes the user tags.
		/// </summary>
		protected virtual void WriteUserTagsKey( object sender, OutputHandlerEventArgs e )
		{
			var userTags = new SerializedKeyDefinition<IModelItem, object>("UserTags");
			IList<KeyScope> scopes = new List<KeyScope>(new KeyScope[]{KeyScope.Node, KeyScope.Edge, KeyScope.Port});
			userTags.ValidScopes = scopes;
			userTags.Mapper = new TagMapper<IModelItem, object>();
			userTags.WriteKeyDefault = false;
			userTags.AddUriToKeyDefinition("http://www.zaldania.com/xml/jalsatro-common/2.0/UserTags");
			e.AddHandler(userTags, KeyScope.All);
		}

		/// <summary>
		/// Registers the key that writes the node layouts.
		/// </summary>
		protected virtual void WriteNodeGeometryKey( object sender, OutputHandlerEventArgs e )
		{
			var geometry = new SerializedKeyDefinition<INode, RectD>("NodeGeometry");
			geometry.Mapper = MapperFactory.CreateDelegateMapper<INode, RectD>( node => RectangleExtensions.ToRectD( node.Layout ) );
			geometry.WriteKeyDefault = false;
			geometry.AddUriToKeyDefinition("http://www.zaldania.com/xml/jalsatro-common/2.0/NodeGeometry");
			e.AddHandler( geometry, KeyScope.Node );
		}

		/// <summary>
		/// Registers the key that writes the node labels.
		/// </summary>
		protected virtual void WriteNodeLabelsKey( object sender, OutputHandlerEventArgs e )
		{
			var nodeLabels = new LabelsKeyWriter<INode>("NodeLabels");
			nodeLabels.AddUriToKeyDefinition("http://www.zaldania.com/xml/jalsatro-common/2.0/NodeLabels");
			e.AddHandler( nodeLabels, KeyScope.Node );
		}

		/// <summary>
		/// Registers the key that writes the edge labels.
		/// </summary>
		protected virtual void WriteEdgeLabelsKey( object sender, OutputHandlerEventArgs e )
		{
			var edgeLabels = new LabelsKeyWriter<IEdge>("EdgeLabels");
			edgeLabels.AddUriToKeyDefinition("http://www.zaldania.com/xml/jalsatro-common/2.0/EdgeLabels");
			e.AddHandler( edgeLabels, KeyScope.Edge );
		}

		/// <summary>
		/// Registers the key that writes the edge styles.
		/// </summary>
		protected virtual void WriteEdgeStyleKey( object sender, OutputHandlerEventArgs e )
		{
			var edgeStyle = new SerializedKeyDefinition<IEdge, IEdgeStyle>("EdgeStyle");
			e.Context.WriteEvents.GraphMLWriting += (source, args) =>
			{
				IEdgeDefaults defaults = e.Context.Graph.EdgeDefaults;
				if (e.Context.GetContextValue<bool>(SerializationProperties.WriteEdgeStyleDefault))
				{
					edgeStyle.DefaultValue = defaults.Style;
					edgeStyle.WriteKeyDefault = true;
				}
			};
			edgeStyle.Mapper = MapperFactory.CreateDelegateMapper<IEdge, IEdgeStyle>( edge => edge.Style );
			edgeStyle.WriteKeyDefault = false;
			edgeStyle.AddUriToKeyDefinition("http://www.zaldania.com/xml/jalsatro-common/2.0/EdgeStyle");
			e.AddHandler( edgeStyle, KeyScope.Edge );
		}

		/// <summary>
		/// Registers the key that writes the edge bends.
		/// </summary>
		protected virtual void WriteEdgeGeometryKey( object sender, OutputHandlerEventArgs e )
		{
			var bends = new BendsKeyWriter("EdgeGeometry");
			bends.AddUriToKeyDefinition("http://www.zaldania.com/xml/jalsatro-common/2.0/EdgeGeometry");
			e.AddHandler( bends, KeyScope.Edge );
		}

		/// <summary>
		/// Registers the key that writes the port styles.
		/// </summary>
		protected virtual void WritePortStyleKey( object sender, OutputHandlerEventArgs e )
		{
			var portStyle = new SerializedKeyDefinition<IPort, IPortStyle>("PortStyle");
			e.Context.WriteEvents.GraphMLWriting += (source, args) =>
			{
				IPortDefaults defaults = e.Context.Graph.NodeDefaults.Ports;
				if (e.Context.GetContextValue<bool>(SerializationProperties.WritePortStyleDefault))
				{
					portStyle.DefaultValue = defaults.Style;
					portStyle.WriteKeyDefault = true;
				}
			};
			portStyle.Mapper = MapperFactory.CreateDelegateMapper<IPort, IPortStyle>( port => port.Style );
			portStyle.WriteKeyDefault = false;
			portStyle.AddUriToKeyDefinition("http://www.zaldania.com/xml/jalsatro-common/2.0/PortStyle");
			e.AddHandler( portStyle, KeyScope.Port );
		}

		/// <summary>
		/// Registers the key that writes the port location model parameters.
		/// </summary>
		protected virtual void WritePortLocationKey( object sender, OutputHandlerEventArgs e )
		{
			var location = new SerializedKeyDefinition<IPort, IPortLocationModelParameter>("PortLocationParameter");
			location.Mapper = MapperFactory.CreateDelegateMapper<IPort, IPortLocationModelParameter>( port => port.LocationModelParameter );
			location.DefaultValue = e.Context.Graph.NodeDefaults.Ports.LocationModelParameter;
			location.WriteKeyDefault = true;
			location.AddUriToKeyDefinition("http://www.zaldania.com/xml/jalsatro-common/2.0/PortLocationParameter");
			e.AddHandler( location, KeyScope.Port );
		}

		/// <summary>
		/// Prepares the writer with handlers that serialize objects.
		/// </summary>
		protected virtual void RegisterSerializationHandlers( IGraph graph, GraphMLWriter writer )
		{
			writer.HandleSerialization += SerializeXamlObject;
			writer.HandleSerialization += SerializeTypeConvertible;
			writer.HandleSerialization += SerializeFrameworkObject;
			writer.HandleSerialization += SerializeReferenceEntry;
			writer.HandleSerialization += SerializeReference;
			writer.HandleSerialization += SerializeEnumerable;
			writer.HandleSerialization += SerializeArray;
			writer.HandleSerialization += SerializePrimitive;
			writer.HandleSerialization += SerializeImageSource;
			writer.HandleSerialization += SerializeTypeface;
			writer.HandleSerialization += SerializeType;
			writer.HandleSerialization += SerializeTypeExtension;

			MaterialSerializer materialSerializer = new MaterialSerializer();
			materialSerializer.RegisterImplementationTypes(typeof(System.Windows.Media.Pen), new Type[] { typeof(zaldaNia.Canvas.Drawing.Pens) });
			materialSerializer.RegisterImplementationTypes(typeof(System.Windows.Media.SolidColorBrush), new Type[] { typeof(System.Windows.Media.Brushes) });
			writer.Register<MaterialSerializer>(materialSerializer);
			writer.HandleSerialization += materialSerializer.OnSerializing;

			writer.HandleSerialization += SerializeNull;
		}

		/// <summary>
		/// Writes convertible values as text, optionally enclosed in an element that names their type.
		/// </summary>
		protected virtual void SerializePrimitive( object sender, SerializingEventArgs e )
		{
			if (e.Item == null)
			{
				return;
			}

			bool enclose = e.Context.GetContextValue<bool>(SerializationProperties.ForceEnclosingTag) || e.SourceType != e.Item.GetType();
			if (!IsConvertible(e.Context, e.Item))
			{
				return;
			}

			if (enclose)
			{
				string ns = XamlMarkupSerializer.ResolveXmlNamespace(e.Item, e.Context);
				string prefix = null;
				if (ns != null)
				{
					prefix = XamlMarkupSerializer.ResolvePrefix(e.Context, ns);
				}
				e.Writer.WriteStartElement(prefix, XamlMarkupSerializer.GetTypeElementName(e.Item), ns);
				XamlMarkupSerializer.WriteTypeArguments(e.Context, e.Writer, e.Item.GetType());
			}

			string asText = ((IConvertible) e.Item).ToString(CultureInfo.InvariantCulture);
			if (asText != null)
			{
				if (WhitespacePattern.IsMatch(asText))
				{
					e.Writer.WriteCData(asText);
				}
				else
				{
					e.Writer.WriteString( asText );
				}
			}

			if (enclose)
			{
				e.Writer.WriteEndElement();
			}
			e.Handled = true;
		}

		private static bool IsConvertible([NotNull] IWriteContext context, [NotNull] Object item)
		{
			return item is IConvertible;
		}

		/// <summary>
		/// Serializes a <see cref="ReferenceEntryData"/> in a child context with a dedicated writer.
		/// </summary>
		private static void SerializeReferenceEntry(object sender, SerializingEventArgs e)
		{
			ReferenceEntryData entry = e.Item as ReferenceEntryData;
			if (entry != null)
			{
				object value = entry.GetValue();
				ChildWriteContext context = new ChildWriteContext(e.Context);
				Type valueType = entry.GetValueType();
				if (valueType == typeof(string))
				{
					context.Writer = new DataValueWriter(e.Writer, (string) entry.GetKey());
				}
				else if (valueType.IsPrimitive || valueType.IsEnum || typeof(IConvertible).IsAssignableFrom(valueType))
				{
					string key = ((IConvertible) entry.GetKey()).ToString(CultureInfo.InvariantCulture);
					context.Writer = new DataValueWriter(e.Writer, key);
				}
				else
				{
					context.Writer = new DataValueWriter(e.Writer, valueType, entry.GetKey(), e.Context);
				}
				GraphMLWriterExtensions.Serialize(context, value, entry.GetSourceType());
				e.Handled = true;
			}
		}

		/// <summary>
		/// Handles <see cref="IReference"/> instances as references.
		/// </summary>
		protected virtual void SerializeReference(object sender, SerializingEventArgs e)
		{
			IReference reference = e.Item as IReference;
			if (reference != null)
			{
				new XamlMarkupSerializer().Serialize(e.Context, new GraphMLReferenceExtension(reference.Id));
				e.Handled = true;
			}
		}

		/// <summary>
		/// Serializes an enumerable that cannot be created from markup as a <see cref="GenericListExtension"/>.
		/// </summary>
		protected virtual void SerializeEnumerable(object sender, SerializingEventArgs e)
		{
			if (e.Item is IEnumerable && !(e.Item is string))
			{
				ConstructorInfo constructor = e.Item.GetType().GetConstructor(new Type[0]);
				// A collection that markup cannot fill (no list, as a graph's label and bend collections) is written as a list too.
				if (constructor == null || !constructor.IsPublic || !IsPubliclyVisible(constructor.DeclaringType) || !XamlMarkupSerializer.IsCollectionType(e.Item.GetType()))
				{
					GenericListExtension ext = new GenericListExtension( (IEnumerable) e.Item, typeof( object ) );
					GraphMLWriterExtensions.Serialize( e.Context, ext );
					e.Handled = true;
				}
			}
		}

		private static bool IsPubliclyVisible( Type type )
		{
			if ( !type.IsPublic )
			{
				if ( type.IsNestedPublic )
				{
					return IsPubliclyVisible( type.DeclaringType );
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Serializes arrays as <see cref="ArrayExtension"/>.
		/// </summary>
		protected virtual void SerializeArray(object sender, SerializingEventArgs e)
		{
			if (e.Item != null && e.Item.GetType().IsArray)
			{
				ArrayExtension ext = new ArrayExtension((Array)e.Item);
				GraphMLWriterExtensions.Serialize( e.Context, ext );
				e.Handled = true;
			}
		}

		/// <summary>
		/// Serializes <see cref="Type"/> instances as <see cref="TypeExtension"/>.
		/// </summary>
		protected virtual void SerializeType(object sender, SerializingEventArgs e)
		{
			if (e.Item != null && e.Item is Type)
			{
				TypeExtension ext = new TypeExtension();
				ext.Type = (Type) e.Item;
				GraphMLWriterExtensions.Serialize( e.Context, ext );
				e.Handled = true;
			}
		}

		/// <summary>
		/// Writes a <see cref="TypeExtension"/> as element with a type name attribute.
		/// </summary>
		protected virtual void SerializeTypeExtension(object sender, SerializingEventArgs e)
		{
			TypeExtension ext = e.Item as TypeExtension;
			if (ext != null)
			{
				IWriteContext context = e.Context;
				IGraphMLWriter writer = e.Writer;
				string ns = "http://www.zaldania.com/xml/jalsatro-common/markup/2.0";
				IXmlNamespaceMapper mapper = context.Lookup(typeof(IXmlNamespaceMapper)) as IXmlNamespaceMapper;
				if (mapper != null)
				{
					ns = mapper.GetXmlNamespace(context, typeof(TypeExtension));
				}

				writer.WriteStartElement("Type", ns);
				ValueSerializer serializer = new TypeNameResolver();
				string typeName = ext.TypeName;
				if (typeName == null)
				{
					typeName = serializer.ConvertToString(ext.Type, new GraphMLWriteContextServiceProvider(context) { Instance = e.Item });
				}
				WriterExtensions.WriteAttribute( writer, "TypeName", typeName );
				writer.WriteEndElement();
				e.Handled = true;
			}
		}

		/// <summary>
		/// Serializes objects whose type converter can convert them to a markup extension.
		/// </summary>
		protected virtual void SerializeTypeConvertible(object sender, SerializingEventArgs e)
		{
			object item = e.Item;
			if (item != null)
			{
				TypeConverter converter = TypeDescriptor.GetConverter(item, true);
				ChildWriteContext childContext = new ChildWriteContext(e.Context);
				var descriptorContext = new GraphMLWriteContextServiceProvider(childContext) { Instance = item };
				if (converter != null && converter.CanConvertTo(descriptorContext, typeof(MarkupExtension)))
				{
					object extension = converter.ConvertTo(descriptorContext, CultureInfo.InvariantCulture, item, typeof(MarkupExtension));
					GraphMLWriterExtensions.Serialize<object>(e.Context, extension);
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// Serializes instances of public types as XAML markup.
		/// </summary>
		protected virtual void SerializeXamlObject(object sender, SerializingEventArgs e)
		{
			if (e.Item != null && e.Item.GetType().IsPublic)
			{
				XamlMarkupSerializer serializer = new XamlMarkupSerializer();
				serializer.Serialize( e.Context, e.Item );
				e.Handled = true;
			}
		}

		/// <summary>
		/// Serializes framework templates, framework elements and other framework objects as XAML.
		/// </summary>
		protected virtual void SerializeFrameworkObject(object sender, SerializingEventArgs e)
		{
			if (e.Item != null)
			{
				XamlItemSerializer serializer = new XamlItemSerializer();
				string ns = e.Item.GetType().Namespace;
				if (e.Item is System.Windows.FrameworkTemplate || e.Item is System.Windows.FrameworkElement
					|| (ns != null && ns.StartsWith("System.Windows.")))
				{
					serializer.Serialize(e.Context, e.Item);
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// Serializes image sources as <see cref="ImageSourceExtension"/>.
		/// </summary>
		protected virtual void SerializeImageSource(object sender, SerializingEventArgs e)
		{
			System.Windows.Media.ImageSource image = e.Item as System.Windows.Media.ImageSource;
			if (image != null)
			{
				var context = new GraphMLWriteContextServiceProvider(e.Context);
				if (ImageSourceExtension.ImageSourceValueSerializer.CanConvertToString(image, context))
				{
					string source = ImageSourceExtension.ImageSourceValueSerializer.ConvertToString(image, context);
					ImageSourceExtension ext = new ImageSourceExtension();
					ext.Source = source;
					GraphMLWriterExtensions.Serialize(e.Context, ext);
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// Serializes typefaces as <see cref="TypefaceExtension"/>.
		/// </summary>
		protected virtual void SerializeTypeface( object sender, SerializingEventArgs e )
		{
			if (e.Item is System.Windows.Media.Typeface)
			{
				var ext = new TypefaceExtension();
				ext.ConvertFrom((System.Windows.Media.Typeface)e.Item);
				GraphMLWriterExtensions.Serialize( e.Context, ext );
				e.Handled = true;
			}
		}

		/// <summary>
		/// Replaces <see langword="null"/> with a <see cref="NullExtension"/>.
		/// </summary>
		protected virtual void SerializeNull( object sender, SerializingEventArgs e )
		{
			if ( e.Item == null )
			{
				e.SetItem(new NullExtension(), typeof(MarkupExtension));
			}
		}

		private static TypeConverter GetTypeConverterForType(object value, Type destinationType)
		{
			if (value is Type && destinationType == typeof(MarkupExtension))
			{
				return new TypeExtensionConverter();
			}
			return null;
		}

		private static bool CanConvertToAndFrom( TypeConverter converter, ITypeDescriptorContext descriptorContext, Type destinationType )
		{
			return converter != null && destinationType == typeof(string)
				&& converter.CanConvertFrom( descriptorContext, destinationType )
				&& converter.CanConvertTo( descriptorContext, destinationType );
		}

		private static TypeConverter GetTypeConverter( IWriteContext context, PropertyInfo descriptor, Type destinationType, ITypeDescriptorContext descriptorContext, object subject, object value )
		{
			if ( descriptor == null )
			{
				if ( value == null )
				{
					return null;
				}
				TypeConverter valueConverter = TypeDescriptor.GetConverter(value.GetType());
				if ( valueConverter != null && valueConverter.CanConvertFrom( descriptorContext, destinationType ) )
				{
					return valueConverter;
				}
				return GetTypeConverterForType(value, destinationType);
			}

			TypeConverter converter = AttributeLookup.GetConverter(descriptor);
			if ( !CanConvertToAndFrom( converter, descriptorContext, destinationType ) )
			{
				if ( destinationType == typeof(MarkupExtension) )
				{
					converter = TypeDescriptor.GetConverter(AttributeLookup.GetEffectiveType(descriptor, subject));
				}
				else
				{
					converter = TypeDescriptor.GetConverter(descriptor.PropertyType);
				}
			}
			if ( !CanConvertToAndFrom( converter, descriptorContext, destinationType ) )
			{
				if ( context.GetContextValue<bool>( XamlMarkupSerializer.InPrimitivesElementSyntaxKey ) )
				{
					converter = TypeDescriptor.GetConverter(AttributeLookup.GetEffectiveType(descriptor, subject));
				}
			}
			if ( CanConvertToAndFrom( converter, descriptorContext, destinationType ) )
			{
				return converter;
			}
			return GetTypeConverterForType( AttributeLookup.GetEffectiveType(descriptor, subject), destinationType );
		}

		private static TypeConverter GetTypeConverter( IParseContext context, ITypeDescriptorContext descriptorContext, PropertyInfo descriptor, Type destinationType )
		{
			if ( descriptor == null )
			{
				TypeConverter typeConverter = TypeDescriptor.GetConverter(destinationType);
				if ( typeConverter != null && typeConverter.CanConvertFrom( typeof( String ) ) )
				{
					return typeConverter;
				}
				return null;
			}

			TypeConverter converter = AttributeLookup.GetConverter(descriptor) ?? TypeDescriptor.GetConverter(descriptor.PropertyType);
			if ( converter != null && converter.CanConvertFrom( typeof( String ) ) )
			{
				return converter;
			}

			converter = TypeDescriptor.GetConverter(destinationType);
			if ( converter != null && converter.CanConvertFrom( typeof( String ) ) )
			{
				return converter;
			}
			return null;
		}

		private static ValueSerializer GetValueSerializer( PropertyInfo descriptor, IValueSerializerContext serializerContext, Type destinationType )
		{
			if ( descriptor == null )
			{
				return ValueSerializer.GetSerializerFor( destinationType, serializerContext );
			}
			return AttributeLookup.GetValueSerializer( descriptor, serializerContext );
		}

		/// <summary>
		/// Dispatches received serialization requests.
		/// </summary>
		protected virtual void OnHandleSerialization(object sender, SerializingEventArgs e)
		{
			InvokeSerializationHandlers(e);
		}

		/// <summary>
		/// Dispatches received output handler queries.
		/// </summary>
		protected virtual void OnQueryOutputHandlers(object sender, OutputHandlerEventArgs e)
		{
			OnQueryOutput(e);
		}

		/// <summary>
		/// Raised when an object has to be serialized.
		/// </summary>
		/// <remarks>
		/// Handlers added later are invoked first. Invocation stops as soon as a handler marks the event as handled.
		/// </remarks>
		public event EventHandler<SerializingEventArgs> HandleSerialization
		{
			add
			{
				handleSerialization = (EventHandler<SerializingEventArgs>) Delegate.Combine(value, handleSerialization);
			}
			remove
			{
				handleSerialization -= value;
			}
		}

		/// <summary>
		/// Raised to collect the handlers that write GraphML keys.
		/// </summary>
		/// <remarks>
		/// Handlers added later are invoked first.
		/// </remarks>
		public event EventHandler<OutputHandlerEventArgs> QueryOutputHandlers
		{
			add
			{
				queryOutputHandlers = (EventHandler<OutputHandlerEventArgs>) Delegate.Combine(value, queryOutputHandlers);
			}
			remove
			{
				queryOutputHandlers -= value;
			}
		}

		/// <summary>
		/// Forwards to the <see cref="HandleSerialization"/> subscribers until one handles the event.
		/// </summary>
		/// <param name="args">The event arguments.</param>
		protected virtual void InvokeSerializationHandlers(SerializingEventArgs args)
		{
			if (handleSerialization != null)
			{
				var invos = handleSerialization.GetInvocationList();
				foreach (EventHandler<SerializingEventArgs> handler in invos)
				{
					handler(this, args);
					if (args.Handled)
					{
						return;
					}
				}
			}
		}

		/// <summary>
		/// Raises the <see cref="QueryOutputHandlers"/> event.
		/// </summary>
		/// <param name="args">The event arguments.</param>
		protected virtual void OnQueryOutput(OutputHandlerEventArgs args)
		{
			if (queryOutputHandlers != null)
			{
				queryOutputHandlers(this, args);
			}
		}

		/// <summary>
		/// Deserializes GraphML from the specified <see cref="Stream"/> and adds it to the graph.
		/// </summary>
		/// <param name="graph">The graph to read into.</param>
		/// <param name="stream">The stream from which to read the GraphML.</param>
		/// <remarks>If <see cref="ClearGraphBeforeRead"/> is set to <c>true</c>, the graph will be cleared before the GraphML is read.</remarks>
		public virtual void Read([NotNull] IGraph graph, [NotNull] Stream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
			if ( graph == null )
			{
				throw new ArgumentNullException( "graph" );
			}
			ReadCore(graph, (target, parser, factory) => parser.Parse(stream, target, factory));
		}

		/// <summary>
		/// Deserializes GraphML from the given <see cref="XDocument"/> and adds it to the graph.
		/// </summary>
		/// <param name="graph">The graph to read into.</param>
		/// <param name="doc">The document that provides the GraphML.</param>
		/// <remarks>If <see cref="ClearGraphBeforeRead"/> is set to <c>true</c>, the graph will be cleared before the GraphML is read.</remarks>
		public virtual void Read([NotNull] IGraph graph, [NotNull] XDocument doc)
		{
			if ( doc == null )
			{
				throw new ArgumentNullException( "doc" );
			}
			if ( graph == null )
			{
				throw new ArgumentNullException( "graph" );
			}
			ReadCore(graph, (target, parser, factory) => parser.Parse(doc, target, factory));
		}

		/// <summary>
		/// Deserializes GraphML from the given <see cref="TextReader"/> and adds it to the graph.
		/// </summary>
		/// <param name="graph">The graph to read into.</param>
		/// <param name="reader">The text input stream for reading.</param>
		/// <remarks>If <see cref="ClearGraphBeforeRead"/> is set to <c>true</c>, the graph will be cleared before the GraphML is read.</remarks>
		public virtual void Read([NotNull] IGraph graph, [NotNull] TextReader reader)
		{
			if ( reader == null )
			{
				throw new ArgumentNullException( "reader" );
			}
			if ( graph == null )
			{
				throw new ArgumentNullException( "graph" );
			}
			ReadCore(graph, (target, parser, factory) => parser.Parse(reader, target, factory));
		}

		/// <summary>
		/// Deserializes GraphML from the given file and adds it to the graph.
		/// </summary>
		/// <param name="graph">The graph to read into.</param>
		/// <param name="filename">The name of the file that provides the GraphML.</param>
		/// <remarks>If <see cref="ClearGraphBeforeRead"/> is set to <c>true</c>, the graph will be cleared before the GraphML is read.</remarks>
		public virtual void Read([NotNull] IGraph graph, [NotNull] String filename)
		{
			if ( filename == null )
			{
				throw new ArgumentNullException( "filename" );
			}
			if ( graph == null )
			{
				throw new ArgumentNullException( "graph" );
			}
			ReadCore(graph, (target, parser, factory) => parser.Parse(filename, target, factory));
		}

		private void ReadCore( IGraph graph, ReadDelegate read )
		{
			IFoldingView view = LookupExtensions.Get<IFoldingView>( graph );
			if ( view != null )
			{
				graph = view.Manager.MasterGraph;
			}

			GraphMLParser parser = CreateParser( graph );
			parser.Parsing += HandleParsing;
			if ( ClearGraphBeforeRead )
			{
				GraphExtensions.Clear( graph );
			}
			if ( view != null )
			{
				parser.SetValue( FoldingSupport.FoldingViewKey, view );
				parser.SetValue( SerializationProperties.FoldingManagerKey, view.Manager );
			}

			using ( GroupNodeExtensions.SuspendAutoAdjust( GraphExtensions.GetGraphHierarchy( graph ) ) )
			{
				read( graph, parser, CreateParseFactory( parser, graph ) );
			}
		}

		private static MappedDataParser<TKey, TData> CreateDefaultDataParser<TKey, TData>( QueryInputEventArgs args ) where TKey : class
		{
			return CreateDataParser<TKey, TData>( args, null );
		}

		private static MappedDataParser<TKey, TData> CreateDataParser<TKey, TData>( [NotNull] QueryInputEventArgs args, [CanBeNull] EventHandler<ParseEventArgs> deserializationCallback ) where TKey : class
		{
			if ( deserializationCallback != null )
			{
				return new DelegatingDataParser<TKey, TData>( deserializationCallback );
			}
			if ( typeof( string ) == typeof( TData ) )
			{
				return (MappedDataParser<TKey, TData>)(object)new StringDataParser<TKey>();
			}
			if ( typeof( int ) == typeof( TData ) )
			{
				return (MappedDataParser<TKey, TData>)(object)new IntDataParser<TKey>();
			}
			if ( typeof( double ) == typeof( TData ) )
			{
				return (MappedDataParser<TKey, TData>)(object)new DoubleDataParser<TKey>();
			}
			if ( typeof( float ) == typeof( TData ) )
			{
				return (MappedDataParser<TKey, TData>)(object)new FloatDataParser<TKey>();
			}
			if ( typeof( bool ) == typeof( TData ) )
			{
				return (MappedDataParser<TKey, TData>)(object)new BooleanDataParser<TKey>();
			}
			if ( typeof( long ) == typeof( TData ) )
			{
				return (MappedDataParser<TKey, TData>)(object)new LongDataParser<TKey>();
			}
			return new DelegatingDataParser<TKey, TData>();
		}

		/// <summary>
		/// Registers a mapper that is filled with simple data read for keys with the given name.
		/// </summary>
		/// <param name="name">The name of the key to read.</param>
		/// <param name="mapper">The mapper to read into.</param>
		public void RegisterInputMapper<TKey, TData>( String name, IRemovableMap<TKey, TData> mapper ) where TKey : class
		{
			RegisterInputMapperCore<TKey, TData>(
				e => IsNameMatch( e.KeyDefinition, name ),
				e => mapper,
				CreateDefaultDataParser<TKey, TData>,
				false,
				false );
		}

		/// <summary>
		/// Registers a mapper that is filled with simple data read for matching keys.
		/// </summary>
		/// <param name="keyDefinitionPredicate">Predicate that determines when the key should be active.</param>
		/// <param name="mapper">The mapper to read into.</param>
		public void RegisterInputMapper<TKey, TData>( Predicate<XElement> keyDefinitionPredicate, IRemovableMap<TKey, TData> mapper ) where TKey : class
		{
			RegisterInputMapperCore<TKey, TData>(
				e => keyDefinitionPredicate( e.KeyDefinition ),
				e => mapper,
				CreateDefaultDataParser<TKey, TData>,
				false,
				false );
		}

		/// <summary>
		/// Registers a mapper that is filled with data deserialized by the given callback.
		/// </summary>
		/// <param name="name">The name of the key to read.</param>
		/// <param name="type">The expected type of the key.</param>
		/// <param name="mapper">The mapper to read into.</param>
		/// <param name="deserializationCallback">A method that should be invoked when a value is read.</param>
		public void RegisterInputMapper<TKey, TData>( String name, KeyType type, IRemovableMap<TKey, TData> mapper, EventHandler<ParseEventArgs> deserializationCallback ) where TKey : class
		{
			RegisterInputMapperCore<TKey, TData>(
				e => IsNameMatch( e.KeyDefinition, name ) && IsKeyTypeMatch( e.KeyDefinition, type )
					&& IsKeyScopeMatch( e.KeyDefinition, GetKeyScopeFor( typeof(TKey) ) ),
				e => mapper,
				e => CreateDataParser<TKey, TData>( e, deserializationCallback ),
				false,
				false );
		}

		/// <summary>
		/// Registers a mapper that is filled with data deserialized by the given callback.
		/// </summary>
		/// <param name="keyDefinitionPredicate">Predicate that determines when the key should be active.</param>
		/// <param name="mapper">The mapper to read into.</param>
		/// <param name="deserializationCallback">A method that should be invoked when a value is read.</param>
		public void RegisterInputMapper<TKey, TData>( Predicate<XElement> keyDefinitionPredicate, IRemovableMap<TKey, TData> mapper, EventHandler<ParseEventArgs> deserializationCallback ) where TKey : class
		{
			RegisterInputMapperCore<TKey, TData>(
				e => keyDefinitionPredicate( e.KeyDefinition ),
				e => mapper,
				e => CreateDataParser<TKey, TData>( e, deserializationCallback ),
				false,
				false );
		}

		/// <summary>
		/// Registers a new mapper that is filled with the data read for keys with the given name.
		/// </summary>
		/// <param name="name">The name of the key to read.</param>
		/// <returns>A handle that receives the mapper once the document has been parsed.</returns>
		public ResultHandle<IRemovableMap<TKey, TData>> RegisterMapperInitializer<TKey, TData>( String name ) where TKey : class
		{
			return RegisterMapperInitializer<TKey, TData>( keyDefinition => IsNameMatch( keyDefinition, name ) );
		}

		/// <summary>
		/// Registers a new mapper that is filled with the data read for keys with the given name and type.
		/// </summary>
		/// <param name="name">The name of the key to read.</param>
		/// <param name="type">The expected type of the key.</param>
		/// <returns>A handle that receives the mapper once the document has been parsed.</returns>
		public ResultHandle<IRemovableMap<TKey, TData>> RegisterMapperInitializer<TKey, TData>( String name, KeyType type ) where TKey : class
		{
			return RegisterMapperInitializer<TKey, TData>( keyDefinition => IsNameMatch( keyDefinition, name ) && IsKeyTypeMatch( keyDefinition, type ) );
		}

		/// <summary>
		/// Registers a new mapper that is filled with the data read for matching keys.
		/// </summary>
		/// <param name="keyDefinitionPredicate">Predicate that determines when the key should be active.</param>
		/// <returns>A handle that receives the mapper once the document has been parsed.</returns>
		public ResultHandle<IRemovableMap<TKey, TData>> RegisterMapperInitializer<TKey, TData>( Predicate<XElement> keyDefinitionPredicate ) where TKey : class
		{
			return RegisterInputMapperCore<TKey, TData>(
				e => keyDefinitionPredicate( e.KeyDefinition ),
				e => new WeakKeyMap<TKey, TData>(),
				CreateDefaultDataParser<TKey, TData>,
				false,
				false );
		}

		/// <summary>
		/// Registers a new mapper that is filled with data deserialized by the given callback.
		/// </summary>
		/// <param name="keyDefinitionPredicate">Predicate that determines when the key should be active.</param>
		/// <param name="deserializationCallback">A method that should be invoked when a value is read.</param>
		/// <returns>A handle that receives the mapper once the document has been parsed.</returns>
		public ResultHandle<IRemovableMap<TKey, TData>> RegisterMapperInitializer<TKey, TData>( Predicate<XElement> keyDefinitionPredicate, [NotNull] EventHandler<ParseEventArgs> deserializationCallback ) where TKey : class
		{
			return RegisterInputMapperCore<TKey, TData>(
				e => keyDefinitionPredicate( e.KeyDefinition ),
				e => new WeakKeyMap<TKey, TData>(),
				e => CreateDataParser<TKey, TData>( e, deserializationCallback ),
				false,
				false );
		}

		private ResultHandle<IRemovableMap<TKey, TData>> RegisterInputMapperCore<TKey, TData>( Predicate<QueryInputEventArgs> selector, ContextResolver<IRemovableMap<TKey, TData>, QueryInputEventArgs> mapperProvider, ContextResolver<MappedDataParser<TKey, TData>, QueryInputEventArgs> parserProvider, bool preserveHandled, bool skipIfHandled ) where TKey : class
		{
			ResultHandle<IRemovableMap<TKey, TData>> result = new ResultHandle<IRemovableMap<TKey, TData>>();
			QueryInputHandlers += (sender, e) =>
			{
				if ( skipIfHandled && e.Handled )
				{
					return;
				}
				if ( !selector( e ) )
				{
					return;
				}

				MappedDataParser<TKey, TData> parser = parserProvider( e );
				InitializeParser<TKey, TData>( e, parser, true );
				IRemovableMap<TKey, TData> mapper = mapperProvider( e );
				if ( mapper == null )
				{
					return;
				}

				parser.Mapper = mapper;
				bool handled = e.Handled;
				e.AddHandler( parser );
				if ( preserveHandled )
				{
					e.Handled = handled;
				}
				e.Context.ParseEvents.DocumentParsed += (source, args) => result.OnValueDetermined( mapper );
			};
			return result;
		}

		/// <summary>
		/// Registers a factory that creates the handlers for matching keys.
		/// </summary>
		/// <param name="keyDefinitionPredicate">Predicate that determines when the key should be active.</param>
		/// <param name="factory">The factory that creates the handler.</param>
		/// <returns>A handle that receives the created handler.</returns>
		public ResultHandle<IElementHandler> RegisterHandlerFactory( Predicate<XElement> keyDefinitionPredicate, IHandlerFactory factory )
		{
			return RegisterHandlerFactoryCore( keyDefinitionPredicate, factory, true, false );
		}

		/// <summary>
		/// Registers a factory that creates the handlers for keys with the given name.
		/// </summary>
		/// <param name="name">The name of the key to read.</param>
		/// <param name="factory">The factory that creates the handler.</param>
		/// <returns>A handle that receives the created handler.</returns>
		public ResultHandle<IElementHandler> RegisterHandlerFactory( string name, IHandlerFactory factory )
		{
			return RegisterHandlerFactoryCore( keyDefinition => IsNameMatch( keyDefinition, name ), factory, true, false );
		}

		/// <summary>
		/// Registers a factory that creates the handlers for keys with the given name and scope.
		/// </summary>
		/// <param name="name">The name of the key to read.</param>
		/// <param name="scope">The expected scope of the key.</param>
		/// <param name="factory">The factory that creates the handler.</param>
		/// <returns>A handle that receives the created handler.</returns>
		public ResultHandle<IElementHandler> RegisterHandlerFactory( string name, KeyScope scope, IHandlerFactory factory )
		{
			return RegisterHandlerFactoryCore( keyDefinition => IsNameMatch( keyDefinition, name ) && IsKeyScopeMatch( keyDefinition, scope ), factory, true, false );
		}

		private ResultHandle<IElementHandler> RegisterHandlerFactoryCore( Predicate<XElement> keyDefinitionPredicate, IHandlerFactory factory, bool skipIfHandled, bool preserveHandled )
		{
			ResultHandle<IElementHandler> result = new ResultHandle<IElementHandler>();
			QueryInputHandlers += (sender, e) =>
			{
				if ( skipIfHandled && e.Handled )
				{
					return;
				}
				if ( !keyDefinitionPredicate( e.KeyDefinition ) )
				{
					return;
				}

				KeyScope scope = GetKeyScope( e.KeyDefinition );
				KeyType type = GetKeyType( e.KeyDefinition );

				Type keyType;
				switch ( scope )
				{
					case KeyScope.All:
						keyType = typeof( object );
						break;
					case KeyScope.Node:
						keyType = typeof( INode );
						break;
					case KeyScope.Edge:
						keyType = typeof( IEdge );
						break;
					case KeyScope.Graph:
						keyType = typeof( IGraph );
						break;
					case KeyScope.Port:
						keyType = typeof( IPort );
						break;
					case KeyScope.Graphml:
						keyType = typeof( object );
						break;
					default:
						return;
				}

				Type valueType;
				switch ( type )
				{
					case KeyType.Float:
						valueType = typeof( float );
						break;
					case KeyType.Int:
						valueType = typeof( int );
						break;
					case KeyType.Boolean:
						valueType = typeof( bool );
						break;
					case KeyType.Complex:
						valueType = typeof( object );
						break;
					case KeyType.Long:
						valueType = typeof( long );
						break;
					case KeyType.Double:
						valueType = typeof( double );
						break;
					case KeyType.String:
						valueType = typeof( string );
						break;
					default:
						valueType = typeof( object );
						break;
				}

				IElementHandler handler = new HandlerFactoryInvoker( factory ).InvokeM2( keyType, valueType, e );
				if ( handler != null )
				{
					bool handled = e.Handled;
					e.AddHandler( handler );
					e.Handled = preserveHandled ? handled : true;
				}
				result.OnValueDetermined( handler );
			};
			return result;
		}

		/// <summary>
		/// Registers a mapper of the graph's tag registry that is filled with simple data read for keys with the given name.
		/// </summary>
		/// <param name="name">The name of the key to read, also used as registry tag.</param>
		/// <returns>A handle that receives the mapper once the document has been parsed.</returns>
		public ResultHandle<IRemovableMap<TKey, TData>> RegisterRegistryInputMapper<TKey, TData>( [NotNull] String name ) where TKey : class
		{
			return RegisterInputMapperCore<TKey, TData>(
				e => IsNameMatch( e.KeyDefinition, name ) && IsKeyTypeMatch( e.KeyDefinition, GetKeyTypeFor( typeof( TData ) ) ),
				e => CreateKeyMapper<TKey, TData>( name, e.Context ),
				CreateDefaultDataParser<TKey, TData>,
				false,
				true );
		}

		/// <summary>
		/// Registers a mapper of the graph's tag registry that is filled with data deserialized by the given callback.
		/// </summary>
		/// <param name="name">The name of the key to read, also used as registry tag.</param>
		/// <param name="type">The expected type of the key.</param>
		/// <param name="deserializationCallback">A method that should be invoked when a value is read.</param>
		/// <returns>A handle that receives the mapper once the document has been parsed.</returns>
		public ResultHandle<IRemovableMap<TKey, TData>> RegisterRegistryInputMapper<TKey, TData>( [NotNull] String name, KeyType type, [CanBeNull] EventHandler<ParseEventArgs> deserializationCallback ) where TKey : class
		{
			return RegisterRegistryInputMapper<TKey, TData>( (object) name,
				keyDefinition => IsNameMatch( keyDefinition, name ) && IsKeyTypeMatch( keyDefinition, type ),
				deserializationCallback );
		}

		/// <summary>
		/// Registers a mapper of the graph's tag registry that is filled with data deserialized by the given callback.
		/// </summary>
		/// <param name="name">The registry tag of the mapper.</param>
		/// <param name="keyDefinitionPredicate">Predicate that determines when the key should be active.</param>
		/// <param name="deserializationCallback">A method that should be invoked when a value is read.</param>
		/// <returns>A handle that receives the mapper once the document has been parsed.</returns>
		public ResultHandle<IRemovableMap<TKey, TData>> RegisterRegistryInputMapper<TKey, TData>( [NotNull] object name, Predicate<XElement> keyDefinitionPredicate, [CanBeNull] EventHandler<ParseEventArgs> deserializationCallback ) where TKey : class
		{
			return RegisterInputMapperCore<TKey, TData>(
				e => keyDefinitionPredicate( e.KeyDefinition ),
				e => CreateKeyMapper<TKey, TData>( name, e.Context ),
				e => CreateDataParser<TKey, TData>( e, deserializationCallback ),
				false,
				true );
		}

		/// <summary>
		/// Gets the mapper for <paramref name="registryTag"/> from the graph's tag registry, replacing a registered mapper
		/// of different types by a new one.
		/// </summary>
		/// <param name="registryTag">The tag of the mapper in the registry.</param>
		/// <param name="parseContext">The current parse context.</param>
		/// <returns>The mapper to read into.</returns>
		[NotNull]
		protected virtual IRemovableMap<TKey, TData> CreateKeyMapper<TKey, TData>( [NotNull] object registryTag, [NotNull] IParseContext parseContext )
		{
			ITagRegistry registry = parseContext.Graph.Tags;
			IKeyValueTypes metadata = registry.GetMetadata( registryTag );
			if ( metadata != null )
			{
				if ( metadata.KeyType == typeof(TKey) && metadata.ValueType == typeof(TData) )
				{
					return registry.GetMapper<TKey, TData>( registryTag );
				}
				registry.RemoveMapper( registryTag );
			}
			return TagRegistryExtensions.CreateMapper<TKey, TData>( registry, registryTag );
		}

		private static KeyType GetKeyTypeFor(Type elementType)
		{
			if (typeof( int ) == elementType) return KeyType.Int;
			if (typeof( long ) == elementType) return KeyType.Long;
			if (typeof( double ) == elementType) return KeyType.Double;
			if (typeof( float ) == elementType) return KeyType.Float;
			if (typeof( string ) == elementType) return KeyType.String;
			if (typeof( bool ) == elementType) return KeyType.Boolean;

			return KeyType.Complex;
		}

		private static KeyScope GetKeyScopeFor( Type elementType )
		{
			if ( elementType == typeof(INode) )
			{
				return KeyScope.Node;
			}

			if ( elementType == typeof(IPort) )
			{
				return KeyScope.Port;
			}

			if ( elementType == typeof(IEdge) )
			{
				return KeyScope.Edge;
			}

			if ( elementType == typeof(IGraph) )
			{
				return KeyScope.Graph;
			}

			return KeyScope.All;
		}

		internal static bool IsNameMatch( XElement keyDefinition, string expectedName )
		{
			if (expectedName == null)
			{
				return string.IsNullOrEmpty(GetKeyName(keyDefinition));
			}
			return expectedName == GetKeyName( keyDefinition );
		}

		internal static bool IsUriMatch( XElement keyDefinition, string expectedUri )
		{
			string actualUri = GetKeyUri( keyDefinition );
			if (actualUri == null)
			{
				return true;
			}
			return expectedUri == actualUri;
		}

		internal static bool IsKeyTypeMatch( XElement keyDefinition, KeyType expectedType )
		{
			return expectedType == GetKeyType( keyDefinition );
		}

		internal static bool IsKeyScopeMatch( XElement keyDefinition, KeyScope expectedScope )
		{
			if (expectedScope == KeyScope.All)
			{
				return true;
			}

			if (expectedScope == KeyScope.Graphml)
			{
				KeyScope scope = GetKeyScope( keyDefinition );
				if (scope == KeyScope.All)
				{
					return true;
				}
				return scope == KeyScope.Graphml;
			}

			return expectedScope == GetKeyScope( keyDefinition );
		}

		/// <summary>
		/// Gets the GraphML scope for the specified key.
		/// </summary>
		/// <param name="keyDefinition">The key element.</param>
		/// <returns>The scope attribute value of <paramref name="keyDefinition"/> as a <see cref="KeyScope"/> value.</returns>
		public static KeyScope GetKeyScope( XElement keyDefinition )
		{
			XAttribute forAttribute = XmlNodeHelper.GetAttribute( keyDefinition, "for" );
			if (forAttribute == null)
			{
				return KeyScope.All;
			}
			return (KeyScope) Enum.Parse( typeof( KeyScope ), forAttribute.Value.ToLowerInvariant(), true );  
		}

		/// <summary>
		/// Gets the GraphML type for the specified key.
		/// </summary>
		/// <param name="keyDefinition">The key element.</param>
		/// <returns>The attr.type attribute value of <paramref name="keyDefinition"/> as a <see cref="KeyType"/> value.</returns>
		public static KeyType GetKeyType( XElement keyDefinition )
		{
			XAttribute typeAttribute = keyDefinition.Attribute("attr.type");
			if ( typeAttribute == null )
			{
				return KeyType.Complex;
			}
			return (KeyType) Enum.Parse( typeof( KeyType ), typeAttribute.Value.ToLowerInvariant(), true );  
		}

		/// <summary>
		/// Gets the GraphML name for the specified key.
		/// </summary>
		/// <param name="keyDefinition">The key element.</param>
		/// <returns>The attr.name attribute value of <paramref name="keyDefinition"/>.</returns>
		public static string GetKeyName( XElement keyDefinition )
		{
			XAttribute nameAttribute = keyDefinition.Attribute( "attr.name" );
			if ( nameAttribute == null )
			{
				return string.Empty;
			}
			return nameAttribute.Value;
		}

		/// <summary>
		/// Gets the GraphML URI for the specified key.
		/// </summary>
		/// <param name="keyDefinition">The key element.</param>
		/// <returns>The attr.uri attribute value of <paramref name="keyDefinition"/>.</returns>
		public static string GetKeyUri( XElement keyDefinition )
		{
			XAttribute uriAttribute = XmlNodeHelper.GetAttribute( keyDefinition, "attr.uri", "http://www.zaldania.com/xml/jalsatro-common/2.0" );
			if (uriAttribute == null)
			{
				return null;
			}
			return uriAttribute.Value;
		}

		/// <summary>
		/// Creates the factory that creates the graph elements while parsing.
		/// </summary>
		/// <remarks>
		/// If a folding manager is registered with the parser, the factory understands folding.
		/// </remarks>
		/// <param name="parser">The parser.</param>
		/// <param name="graph">The graph to read into.</param>
		protected virtual IElementFactory CreateParseFactory( GraphMLParser parser, IGraph graph )
		{
			if ( parser.GetValue<FoldingManager>( SerializationProperties.FoldingManagerKey ) != null )
			{
				return new FoldingElementFactory( new GraphElementCreator() );
			}
			return new GraphElementCreator();
		}

		/// <summary>
		/// Creates and configures the parser.
		/// </summary>
		[NotNull]
		protected virtual GraphMLParser CreateParser([NotNull] IGraph graph)
		{
			GraphMLParser parser = new GraphMLParser();
			ConfigureDeserializationOverrides( parser );
			RegisterDeserializationCallbacks( graph, parser );
			ConfigureLookup( parser );
			RegisterReadKeyHandlers( parser );
			parser.Deserializing += OnValueDeserializedHandlers;
			parser.QueryInputHandlers += OnQueryInputHandlers;
			return parser;
		}

		private void HandleParsing( object sender, ParsingEventArgs args )
		{
			OnParsing( args );
		}

		/// <summary>
		/// Raises the <see cref="Parsing"/> event.
		/// </summary>
		/// <param name="args">The event arguments.</param>
		protected virtual void OnParsing([NotNull] ParsingEventArgs args)
		{
			if (Parsing != null)
			{
				Parsing( this, args );
			}
		}

		/// <summary>
		/// Fired during deserialization when a GraphML document is parsed.
		/// </summary>
		public event EventHandler<ParsingEventArgs> Parsing;

		/// <summary>
		/// Registers the services the parser needs in its lookup.
		/// </summary>
		protected virtual void ConfigureLookup( [NotNull] GraphMLParser parser )
		{
			SharedReferenceRegistry registry = new SharedReferenceRegistry( this );
			parser.AddService<SharedReferenceRegistry>( registry );
			IXamlTypeResolver typeResolver = CreateParserTypeMapper( parser );
			parser.AddService<IXamlTypeResolver>( typeResolver );
			parser.AddService<IMarkupExtensionParser>( new DefaultMarkupExtensionParser() );
			parser.AddService<ITypeConverterProvider>( new TypeConverterProviderAdapter( CreateTypeConverterProvider() ) );
			IValueSerializerProvider serializerProvider = new CachingValueSerializerProvider( CreatePropertySerializerProvider() );
			parser.AddService<IValueSerializerProvider>( serializerProvider );
			parser.AddService<GraphMLIOHandler>( this );
			RegisterSharedDataHandler( parser, registry );
		}

		/// <summary>
		/// Creates the resolver that converts prefixed element names into actual <see cref="Type"/> representations.
		/// </summary>
		protected virtual IXamlTypeResolver CreateParserTypeMapper( GraphMLParser parser )
		{
			DefaultXamlTypeResolver resolver = new DefaultXamlTypeResolver();

			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				resolver.AddAssembly(assembly);
			}
			resolver.AddAssembly(GetType().Assembly);
			// put these after registration of the framework, since they should be found after the framework assemblies
			resolver.RegisterMapping(@"http://www.zaldania.com/xml/jalsatro-common/markup/primitives/2.0", @"System", typeof(int).Assembly);
			resolver.RegisterMapping(@"http://www.zaldania.com/xml/jalsatro-common/markup/primitives/2.0", typeof(ArrayList).Name, typeof(ArrayList));
			resolver.RegisterMapping(@"http://www.zaldania.com/xml/jalsatro-common/markup/primitives/2.0", typeof(Hashtable).Name, typeof(Hashtable));
			resolver.RegisterMapping(@"http://www.zaldania.com/xml/jalsatro-common/markup/primitives/2.0", typeof(List<>).Name, typeof(List<>));
			resolver.RegisterMapping(@"http://www.zaldania.com/xml/jalsatro-common/markup/primitives/2.0", typeof(Dictionary<,>).Name, typeof(Dictionary<,>));

			return resolver;
		}

		private static void RegisterSharedDataHandler( GraphMLParser parser, SharedReferenceRegistry registry )
		{
			SharedDataKeyHandler handler = new SharedDataKeyHandler( registry );
			parser.QueryInputHandlers += (sender, e) =>
			{
				if ( handler.CanHandle( e.Context, e.KeyDefinition ) )
				{
					XElement defaultElement = KeyDefinitionHelper.FindDefaultElement( e.KeyDefinition, e.Context );
					if ( defaultElement != null )
					{
						handler.Initialize( e.Context, defaultElement );
					}
					e.AddHandler( handler );
					e.Handled = true;
				}
			};
		}

		/// <summary>
		/// Registers the handlers that read the default keys.
		/// </summary>
		protected virtual void RegisterReadKeyHandlers( GraphMLParser parser )
		{
			parser.QueryInputHandlers += ReadLayoutKey;
			parser.QueryInputHandlers += ReadNodeStyleKey;
			parser.QueryInputHandlers += ReadUserTagsKey;
			parser.QueryInputHandlers += ReadNodeLabelsKey;
			parser.QueryInputHandlers += ReadGraphSettingsKey;
			parser.QueryInputHandlers += ReadEdgeGeometryKey;
			parser.QueryInputHandlers += ReadEdgeStyleKey;
			parser.QueryInputHandlers += ReadEdgeLabelsKey;
			parser.QueryInputHandlers += ReadPortStyleKey;
			parser.QueryInputHandlers += ReadPortLocationKey;
			parser.QueryInputHandlers += FoldingSupport.OnQueryFoldingHandlers;
		}

		/// <summary>
		/// Reads the node layouts.
		/// </summary>
		protected virtual void ReadLayoutKey( object sender, QueryInputEventArgs e )
		{
			if ( !e.Handled && IsKeyMatch( e.KeyDefinition, KeyScope.Node, "NodeGeometry", "http://www.zaldania.com/xml/jalsatro-common/2.0" ) )
			{
				RegisterCreationPropertyParser<INode, RectD>( e, "CreationPropertyKeys.Layout" );
			}
		}

		private static void RegisterCreationPropertyParser<TKey, TData>( QueryInputEventArgs args, string creationPropertyKey ) where TKey : class
		{
			CreationPropertyParser<TKey, TData> parser = new CreationPropertyParser<TKey, TData>( ProcessingPrecedence.BeforeOwner, creationPropertyKey );
			InitializeParser<TKey, TData>( args, parser, true );
			args.AddHandler( parser );
			args.Handled = true;
		}

		internal static void InitializeParser<TKey, TData>( QueryInputEventArgs args, KeyedDataParser<TKey, TData> parser, bool deferred ) where TKey : class
		{
			IParseContext context = args.Context;
			XElement keyDefinition = args.KeyDefinition;
			if ( deferred )
			{
				EventHandler<ParsingEventArgs> handler = null;
				handler = (sender, e) =>
				{
					parser.InitializeFromKeyDefinition( context, keyDefinition );
					context.ParseEvents.GraphParsing -= handler;
				};
				context.ParseEvents.GraphParsing += handler;
				return;
			}
			parser.InitializeFromKeyDefinition( context, keyDefinition );
		}

		/// <summary>
		/// Reads the node labels.
		/// </summary>
		protected virtual void ReadNodeLabelsKey( object sender, QueryInputEventArgs e )
		{
			if ( !e.Handled && IsKeyMatch( e.KeyDefinition, KeyScope.Node, "NodeLabels", "http://www.zaldania.com/xml/jalsatro-common/2.0" ) )
			{
				RegisterCreationPropertyParser<INode, IEnumerable>( e, "CreationPropertyKeys.Labels" );
			}
		}

		/// <summary>
		/// Reads the graph settings unless they are disabled.
		/// </summary>
		protected virtual void ReadGraphSettingsKey( object sender, QueryInputEventArgs e )
		{
			if ( !e.Handled && IsKeyMatch( e.KeyDefinition, KeyScope.Graph, "GraphSettings", "http://www.zaldania.com/xml/jalsatro-common/2.0" ) )
			{
				if ( e.Context.GetContextValue<bool>( SerializationProperties.DisableGraphSettings ) )
				{
					return;
				}
				GraphSettingsDeserializer deserializer = new GraphSettingsDeserializer();
				InitializeParser<IGraph, GraphSettings>( e, deserializer, true );
				e.AddHandler( deserializer );
				e.Handled = true;
			}
		}

		/// <summary>
		/// Reads the edge bends.
		/// </summary>
		protected virtual void ReadEdgeGeometryKey( object sender, QueryInputEventArgs e )
		{
			if ( !e.Handled && IsKeyMatch( e.KeyDefinition, KeyScope.Edge, "EdgeGeometry", "http://www.zaldania.com/xml/jalsatro-common/2.0" ) )
			{
				RegisterCreationPropertyParser<IEdge, IEnumerable>( e, "CreationPropertyKeys.Bends" );
			}
		}

		/// <summary>
		/// Reads the user tags.
		/// </summary>
		protected virtual void ReadUserTagsKey( object sender, QueryInputEventArgs e )
		{
			if ( !e.Handled && IsKeyMatch( e.KeyDefinition, KeyScope.All, "UserTags", "http://www.zaldania.com/xml/jalsatro-common/2.0" ) )
			{
				RegisterCreationPropertyParser<IModelItem, object>( e, "CreationPropertyKeys.Tag" );
			}
		}

		/// <summary>
		/// Reads the node styles.
		/// </summary>
		protected virtual void ReadNodeStyleKey( object sender, QueryInputEventArgs e )
		{
			if ( !e.Handled && IsKeyMatch( e.KeyDefinition, KeyScope.Node, "NodeStyle", "http://www.zaldania.com/xml/jalsatro-common/2.0" ) )
			{
				RegisterCreationPropertyParser<INode, INodeStyle>( e, "CreationPropertyKeys.Style" );
			}
		}

		/// <summary>
		/// Reads the edge styles.
		/// </summary>
		protected virtual void ReadEdgeStyleKey( object sender, QueryInputEventArgs e )
		{
			if ( !e.Handled && IsKeyMatch( e.KeyDefinition, KeyScope.Edge, "EdgeStyle", "http://www.zaldania.com/xml/jalsatro-common/2.0" ) )
			{
				RegisterCreationPropertyParser<IEdge, IEdgeStyle>( e, "CreationPropertyKeys.Style" );
			}
		}

		/// <summary>
		/// Reads the port styles.
		/// </summary>
		protected virtual void ReadPortStyleKey( object sender, QueryInputEventArgs e )
		{
			if ( !e.Handled && IsKeyMatch( e.KeyDefinition, KeyScope.Port, "PortStyle", "http://www.zaldania.com/xml/jalsatro-common/2.0" ) )
			{
				RegisterCreationPropertyParser<IPort, IPortStyle>( e, "CreationPropertyKeys.Style" );
			}
		}

		/// <summary>
		/// Reads the port location model parameters.
		/// </summary>
		protected virtual void ReadPortLocationKey( object sender, QueryInputEventArgs e )
		{
			if ( !e.Handled && IsKeyMatch( e.KeyDefinition, KeyScope.Port, "PortLocationParameter", "http://www.zaldania.com/xml/jalsatro-common/2.0" ) )
			{
				RegisterCreationPropertyParser<IEdge, IPortLocationModelParameter>( e, "CreationPropertyKeys.PortLocationModelParameter" );
			}
		}

		/// <summary>
		/// Reads the edge labels.
		/// </summary>
		protected virtual void ReadEdgeLabelsKey( object sender, QueryInputEventArgs e )
		{
			if ( !e.Handled && IsKeyMatch( e.KeyDefinition, KeyScope.Edge, "EdgeLabels", "http://www.zaldania.com/xml/jalsatro-common/2.0" ) )
			{
				RegisterCreationPropertyParser<IEdge, IEnumerable>( e, "CreationPropertyKeys.Labels" );
			}
		}

		internal static bool IsKeyMatch( XElement keyDefinition, KeyScope scope, string name, string ns )
		{
			if ( IsKeyScopeMatch( keyDefinition, scope ) )
			{
				XAttribute uriAttribute = XmlNodeHelper.GetAttribute( keyDefinition, "attr.uri", "http://www.zaldania.com/xml/jalsatro-common/2.0" );
				if ( uriAttribute != null )
				{
					return ( ns + "/" + name ).Equals( uriAttribute.Value );
				}
				XAttribute nameAttribute = XmlNodeHelper.GetAttribute( keyDefinition, "attr.name" );
				if ( nameAttribute != null )
				{
					return name.Equals( nameAttribute.Value );
				}
			}
			return false;
		}

		/// <summary>
		/// Registers the handlers that deserialize values.
		/// </summary>
		protected virtual void RegisterDeserializationCallbacks( IGraph graph, GraphMLParser parser )
		{
			parser.Deserializing += XamlElementHandler.OnParseElement;
			parser.Deserializing += XamlTextHandler.OnParseText;
			parser.Deserializing += ReadXamlValue;
			parser.Deserializing += ReadFrameworkTemplate;
		}

		/// <summary>
		/// Dispatches received input handler queries.
		/// </summary>
		protected virtual void OnQueryInputHandlers( object sender, QueryInputEventArgs e )
		{
			OnQueryInput( e );
		}

		/// <summary>
		/// Dispatches received deserialization requests.
		/// </summary>
		protected virtual void OnValueDeserializedHandlers( object sender, ParseEventArgs e )
		{
			OnValueDeserialized( e );
		}

		/// <summary>
		/// Raised to collect the handlers that read GraphML keys.
		/// </summary>
		public event EventHandler<QueryInputEventArgs> QueryInputHandlers;

		/// <summary>
		/// Raised when a value has to be deserialized.
		/// </summary>
		/// <remarks>
		/// Handlers added later are invoked first. Invocation stops as soon as a handler marks the event as handled.
		/// </remarks>
		public event EventHandler<ParseEventArgs> Deserializing
		{
			add
			{
				deserializing = (EventHandler<ParseEventArgs>) Delegate.Combine(value, deserializing);
			}
			remove
			{
				deserializing = (EventHandler<ParseEventArgs>) Delegate.Remove(deserializing, value);
			}
		}

		/// <summary>
		/// Raises the <see cref="QueryInputHandlers"/> event.
		/// </summary>
		/// <param name="args">The event arguments.</param>
		protected virtual void OnQueryInput( QueryInputEventArgs args )
		{
			if ( QueryInputHandlers != null )
			{
				QueryInputHandlers( this, args );
			}
		}

		/// <summary>
		/// Forwards to the <see cref="Deserializing"/> subscribers until one handles the event.
		/// </summary>
		/// <param name="args">The event arguments.</param>
		protected virtual void OnValueDeserialized( ParseEventArgs args )
		{
			if ( deserializing != null )
			{
				var invos = deserializing.GetInvocationList();
				foreach (EventHandler<ParseEventArgs> handler in invos)
				{
					handler(this, args);
					if (args.Handled)
					{
						return;
					}
				}
			}
		}

		/// <summary>
		/// Reads primitive, enum and string values from their text content.
		/// </summary>
		protected virtual void ReadXamlValue( object sender, ParseEventArgs e )
		{
			if ( e.Handled || e.XmlNode.NodeType != XmlNodeType.Element )
			{
				return;
			}
			XElement element = (XElement) e.XmlNode;
			IXamlTypeResolver resolver = LookupExtensions.Get<IXamlTypeResolver>( e.Context );
			string localName = element.Name.LocalName;
			string namespaceName = element.Name.NamespaceName;
			if ( resolver == null )
			{
				return;
			}
			Type type = resolver.GetType( namespaceName, localName );
			if ( type == null )
			{
				return;
			}
			if ( !type.IsPrimitive && !type.IsEnum && type != typeof( string ) )
			{
				return;
			}

			if ( element.FirstNode == element.LastNode )
			{
				e.Result = TypeDescriptor.GetConverter( type ).ConvertFromInvariantString( element.Value );
				return;
			}

			XNode node = element.FirstNode;
			StringBuilder text = new StringBuilder();
			while ( node != null )
			{
				if ( node.NodeType == XmlNodeType.Text || node.NodeType == XmlNodeType.CDATA
					|| node.NodeType == XmlNodeType.Whitespace || node.NodeType == XmlNodeType.SignificantWhitespace )
				{
					text.Append( XmlNodeHelper.GetContent( node ) );
				}
				node = node.NextNode;
			}
			e.Result = TypeDescriptor.GetConverter( type ).ConvertFromInvariantString( text.ToString() );
		}

		/// <summary>
		/// Reads framework templates and other framework objects from XAML.
		/// </summary>
		protected void ReadFrameworkTemplate( object sender, ParseEventArgs e )
		{
			if ( e.Handled || e.XmlNode.NodeType != XmlNodeType.Element )
			{
				return;
			}
			XElement element = (XElement) e.XmlNode;
			IXamlTypeResolver resolver = LookupExtensions.Get<IXamlTypeResolver>( e.Context );
			string localName = element.Name.LocalName;
			string namespaceName = element.Name.NamespaceName;
			if ( resolver == null )
			{
				return;
			}
			Type type = resolver.GetType( namespaceName, localName );
			if ( type == null )
			{
				return;
			}
			if ( typeof( System.Windows.FrameworkTemplate ).IsAssignableFrom( type )
				|| ( type.Namespace != null && type.Namespace.StartsWith( "System.Windows." ) ) )
			{
				WrappedXamlHandler.OnParseElement( sender, e );
			}
		}

		private sealed class MapperSerializationCallback : GenericMethodInvoker<object, OutputHandlerEventArgs>
		{
			private readonly ITagRegistry registry;
			private readonly string name;
			private readonly object tag;

			internal MapperSerializationCallback( ITagRegistry registry, string name, object tag )
			{
				this.registry = registry;
				this.name = name;
				this.tag = tag;
			}

			public override object M2<K, V>( OutputHandlerEventArgs args )
			{
				IRemovableMap<K, V> mapper = registry.GetMapper<K, V>( tag );
				if ( mapper != null )
				{
					IKeyValueTypes metadata = registry.GetMetadata( tag );
					MappedKeyDefinition<K, V> keyDefinition = GraphMLIOHandler.CreateKeyDefinition<K, V>( name, string.Empty );
					keyDefinition.Mapper = mapper;
					if ( metadata != null && metadata.GetType() != typeof( MapperMetadata ) )
					{
						keyDefinition.MapperMetadata = metadata;
					}
					args.AddHandler( keyDefinition, GetKeyScopeFor( typeof( K ) ) );
				}
				return tag;
			}
		}

		private sealed class SerializationOverrideAdapter : PropertyBag.IPropertyVisitor
		{
			private readonly GraphMLWriter writer;

			public SerializationOverrideAdapter( GraphMLWriter writer )
			{
				this.writer = writer;
			}

			public void Visit<T>( PropertyKey<T> key, T value, object[] args )
			{
				writer.SetValue<T>( key, value );
			}
		}

		private sealed class DeserializationOverrideAdapter : PropertyBag.IPropertyVisitor
		{
			private readonly GraphMLParser parser;

			public DeserializationOverrideAdapter( GraphMLParser parser )
			{
				this.parser = parser;
			}

			public void Visit<T>( PropertyKey<T> key, T value, object[] args )
			{
				parser.SetValue<T>( key, value );
			}
		}

		private sealed class GraphSettingsKeyWriter : KeyDefinition2<IGraph, GraphSettings>
		{
			public GraphSettingsKeyWriter()
			{
				WriteKeyDefault = false;
				DefaultValue = null;
				AddNameToKeyDefinition( "GraphSettings" );
				AddScopeToKeyDefinition( KeyScope.Graph );
				AddUriToKeyDefinition( "http://www.zaldania.com/xml/jalsatro-common/2.0/GraphSettings" );
			}

			protected override void WriteValueCore( IWriteContext context, GraphSettings data )
			{
				GraphMLWriterExtensions.Serialize<GraphSettings>( context, data );
			}

			protected override GraphSettings GetValue( IWriteContext context, IGraph key )
			{
				if ( context.ObjectStack.Count > 2 )
				{
					return null;
				}
				GraphSettings settings = new GraphSettings();
				settings.ReadFrom( key );
				return settings;
			}
		}

		private sealed class LabelsKeyWriter<TOwner> : SerializedKeyDefinition<TOwner, IEnumerable<ILabel>> where TOwner : ILabelOwner
		{
			public LabelsKeyWriter( string name ) : base( name )
			{
				Mapper = MapperFactory.CreateDelegateMapper<TOwner, IEnumerable<ILabel>>( owner => owner.Labels );
				WriteKeyDefault = false;
			}

			public override bool RequiresKeyDefinition( IWriteContext ctx )
			{
				if ( ctx.CurrentObject is TOwner )
				{
					return ( (TOwner) ctx.CurrentObject ).Labels.Count == 0;
				}
				return false;
			}
		}

		private sealed class BendsKeyWriter : SerializedKeyDefinition<IEdge, IEnumerable<IBend>>
		{
			public BendsKeyWriter( string name ) : base( name )
			{
				Mapper = MapperFactory.CreateDelegateMapper<IEdge, IEnumerable<IBend>>( edge => edge.Bends );
				WriteKeyDefault = false;
			}

			public override bool RequiresKeyDefinition( IWriteContext ctx )
			{
				return ctx.CurrentObject is IEdge && ( (IEdge) ctx.CurrentObject ).Bends.Count == 0;
			}
		}

		private sealed class PropertySerializerProvider : IValueSerializerProvider
		{
			public ValueSerializer GetValueSerializer( IWriteContext context, PropertyInfo descriptor, object subject, IValueSerializerContext serializerContext )
			{
				return GraphMLIOHandler.GetValueSerializer( descriptor, serializerContext, descriptor.PropertyType );
			}

			public ValueSerializer GetValueSerializer( IParseContext context, PropertyInfo descriptor, object subject, Type destinationType, IValueSerializerContext serializerContext )
			{
				return GraphMLIOHandler.GetValueSerializer( descriptor, serializerContext, destinationType );
			}
		}

		private class TypeConverterProviderAdapter : ITypeConverterProvider
		{
			private readonly ITypeConverterProvider provider;

			public TypeConverterProviderAdapter( ITypeConverterProvider provider )
			{
				this.provider = new CachingTypeConverterProvider( provider );
			}

			public TypeConverter GetTypeConverter( IWriteContext context, PropertyInfo descriptor, object subject, Type destinationType, ITypeDescriptorContext descriptorContext )
			{
				return provider.GetTypeConverter( context, descriptor, subject, destinationType, descriptorContext );
			}

			public TypeConverter GetTypeConverter( IParseContext context, PropertyInfo descriptor, object subject, Type destinationType, ITypeDescriptorContext descriptorContext )
			{
				return provider.GetTypeConverter( context, descriptor, subject, destinationType, descriptorContext );
			}
		}

		private sealed class DefaultTypeConverterProvider : ITypeConverterProvider
		{
			public TypeConverter GetTypeConverter( IWriteContext context, PropertyInfo descriptor, object subject, Type destinationType, ITypeDescriptorContext descriptorContext )
			{
				return GraphMLIOHandler.GetTypeConverter( context, descriptor, destinationType, descriptorContext, subject, null );
			}

			public TypeConverter GetTypeConverter( IParseContext context, PropertyInfo descriptor, object subject, Type destinationType, ITypeDescriptorContext descriptorContext )
			{
				return GraphMLIOHandler.GetTypeConverter( context, descriptorContext, descriptor, destinationType );
			}
		}

		private class TypeExtensionConverter : TypeConverter
		{
			public override bool CanConvertTo( ITypeDescriptorContext context, Type destinationType )
			{
				return destinationType == typeof( MarkupExtension );
			}

			public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType )
			{
				return new TypeExtension { Type = (Type) value };
			}
		}

		internal class MarkupTypeConverter : TypeConverter
		{
			public override bool CanConvertTo( ITypeDescriptorContext context, Type destinationType )
			{
				if ( destinationType == typeof( MarkupExtension ) && context != null )
				{
					return context.GetService( typeof( IWriteContext ) ) is IWriteContext;
				}
				return false;
			}

			public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType )
			{
				IWriteContext writeContext = context.GetService( typeof( IWriteContext ) ) as IWriteContext;
				if ( writeContext != null )
				{
					MemberInfo member = LookupExtensions.GetRequired<MaterialSerializer>( writeContext ).GetMember( value );
					return StaticExtensionFactory.Create( member );
				}
				return base.ConvertTo( context, culture, value, destinationType );
			}
		}

		private class HandlerFactoryInvoker : GenericMethodInvoker<IElementHandler, QueryInputEventArgs>
		{
			private readonly IHandlerFactory factory;

			public HandlerFactoryInvoker( IHandlerFactory factory )
			{
				this.factory = factory;
			}

			public override IElementHandler M2<T1, T2>( QueryInputEventArgs param )
			{
				return factory.CreateHandler<T1, T2>( param );
			}
		}

		private sealed class GraphSettingsDeserializer : DelegatingDataParser<IGraph, GraphSettings>
		{
			public GraphSettingsDeserializer()
			{
				Precedence = ProcessingPrecedence.BeforeChildren;
			}

			protected override void SetValue( IParseContext context, IGraph key, GraphSettings data )
			{
				if ( data != null )
				{
					data.ApplyTo( key );
				}
			}
		}

		private delegate void ReadDelegate( IGraph graph, GraphMLParser parser, IElementFactory factory );
	}
}
