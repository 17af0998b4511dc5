using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.GraphML.Writer;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.Parser
{
  /// <summary>
  /// A class that provides several methods for deserialization of GraphML content.
  /// </summary>
  public class GraphMLParser
  {
    /// <summary>
    /// Keys are the PropertyKey instances themselves, so two distinct key objects never share a
    /// value even if they look alike.
    /// </summary>
    private readonly Dictionary<object, object> properties = new Dictionary<object, object>();
    /// <summary>
    /// Services are stored by the exact type passed to AddService, not by the runtime type of the
    /// instance.
    /// </summary>
    private readonly TypeObjectMap lookup = new TypeObjectMap();

    private EventHandler<QueryInputEventArgs> queryInputHandlers;

    /// <summary>
    /// Event that is fired while querying for handlers for graph deserialization.
    /// </summary>
    public event EventHandler<QueryInputEventArgs> QueryInputHandlers
    {
      add
      {
        // The hook runs once, on the first subscription only, and before that handler is attached;
        // removing all handlers does not reset the flag.
        if (!hasQueryInputHandlersEventHandler)
        {
          hasQueryInputHandlersEventHandler = true;
          OnQueryInputHandlersSubscribed();
        }
        queryInputHandlers += value;
      }
      remove { queryInputHandlers -= value; }
    }

    private EventHandler<ParseEventArgs> deserializing;
    private bool hasDeserializingEventHandler;
    private bool hasQueryInputHandlersEventHandler;

    /// <summary>
    /// Event that is fired while querying for information which instance can handle
    /// the deserialization of the given xml node.
    /// </summary>
    /// <remarks>
    /// The event is fired when <see cref="Deserialize{T}"/> is invoked and before trying to parse
    /// the target type. Handlers that subscribe later are invoked first.
    /// </remarks>
    /// <seealso cref="Deserialize{T}"/>
    public event EventHandler<ParseEventArgs> Deserializing
    {
      add
      {
        // Same once-only rule as QueryInputHandlers: the hook fires on the first add and never
        // again, even after every handler is removed.
        if(!hasDeserializingEventHandler)
        {
          hasDeserializingEventHandler = true;
          OnDeserializingSubscribed();
        }
        // The new handler is placed in front of the existing list, so the newest subscriber is
        // invoked first and can claim a node before older ones see it.
        deserializing = (EventHandler<ParseEventArgs>) Delegate.Combine(value, deserializing);
      }
      remove { deserializing -= value; }
    }

    /// <summary>
    /// Called before the first subscriber subscribes to the
    /// <see cref="Deserializing"/> event.
    /// </summary>
    protected virtual void OnDeserializingSubscribed()
    {
    }

    /// <summary>
    /// Called before the first subscriber subscribes to the
    /// <see cref="QueryInputHandlers"/> event.
    /// </summary>
    protected virtual void OnQueryInputHandlersSubscribed()
    {
    }

    /// <summary>
    /// Raises the <see cref="QueryInputHandlers"/> event.
    /// </summary>
    /// <param name="args">The <see cref="QueryInputEventArgs"/> instance carrying the query.</param>
    protected virtual void OnQueryInputHandlers([NotNull]QueryInputEventArgs args)
    {
      if(queryInputHandlers != null)
      {
        queryInputHandlers(this, args);
      }
    }

    /// <summary>
    /// Raises the <see cref="Deserializing"/> event.
    /// </summary>
    /// <param name="args">The <see cref="ParseEventArgs"/> instance containing the event</param>
    protected virtual void OnDeserializing([NotNull] ParseEventArgs args)
    {
      if(deserializing != null)
      {
        // Handlers are invoked one by one so the loop can stop at the first one that sets Handled;
        // later handlers are never called for that node.
        foreach (var eventHandler in deserializing.GetInvocationList())
        {
          var handler = (EventHandler<ParseEventArgs>) eventHandler;
          handler(this, args);
          if(args.Handled)
          {
            break;
          }
        }
      }
    }

    /// <summary>
    /// Tries to deserialize the given XML node into an instance of type <typeparamref name="T"/>
    /// </summary>
    /// <typeparam name="T">Target type</typeparam>
    /// <param name="context">The context for this deserialization run</param>
    /// <param name="element">Xml element containing the serialized information.</param>
    /// <returns>An instance of type <typeparamref name="T"/> or null.</returns>
    /// <seealso cref="Deserializing"/>
    public virtual T Deserialize<T>([NotNull] IParseContext context, [NotNull] XObject element)
    {
      var eventargs = new ParseEventArgs(context, element, typeof(T));
      OnDeserializing(eventargs);
      // Without a handling subscriber the result is default(T): null for reference types, zero or
      // false for value types.
      if(eventargs.Handled)
      {
        // The cast throws if a handler set Handled but stored a Result that is not a T.
        return (T) eventargs.Result;
      }
      return default(T);
    }

    /// <summary>
    /// Queries the <see cref="QueryInputHandlers"/> event for handlers
    /// of the given key definition.
    /// </summary>
    /// <param name="context">The context for this deserialization run</param>
    /// <param name="keyDefinition">An xml node specifying a key definition</param>
    /// <returns>A list of handlers for the given key definition.</returns>
    [NotNull]
    public virtual IList<IElementHandler> CollectInputHandlers([NotNull] IParseContext context, [NotNull] XElement keyDefinition)
    {
      // Every subscriber is raised and may add to this shared list; an empty list means no handler
      // answered for the key definition.
      List<IElementHandler> handlers = new List<IElementHandler>();
      var args = new QueryInputEventArgs(context, keyDefinition, handlers);
      OnQueryInputHandlers(args);
      return handlers;
    }

    /// <summary>
    /// Executes the parsing and deserialization process for the given <paramref name="document"/>.
    /// </summary>
    /// <param name="document">The GraphML structure to read</param>
    /// <param name="graph">The target graph to deserialize into.</param>
    /// <param name="elementFactory">The element factory to create the instances with.</param>
    public virtual void Parse([NotNull] XDocument document, [NotNull] IGraph graph, [NotNull] IElementFactory elementFactory)
    {
      // A base URI set earlier by the caller is kept; only when none is set does the document's
      // own base URI fill it, which may still be empty for documents loaded without SetBaseUri.
      bool baseUriFromDocument = false;
      if (string.IsNullOrEmpty(GetValue(SerializationProperties.BaseUri)))
      {
        SetValue(SerializationProperties.BaseUri, document.BaseUri);
        baseUriFromDocument = true;
      }

      // A fresh context is made for each Parse call, so its store does not carry over between
      // runs.
      IParseContext context = CreateContext(graph);

      var ctx = new GraphMLDocumentReader(this, elementFactory);
      try
      {
        ctx.Process(context, document, graph);
      }
      finally
      {
        if (baseUriFromDocument)
        {
          RemoveValue(SerializationProperties.BaseUri);
        }
      }
    }

    /// <summary>
    /// Executes the parsing and deserialization process for the given <paramref name="stream"/>.
    /// </summary>
    /// <param name="stream">A binary stream that contains the GraphML structure to read</param>
    /// <param name="graph">The target graph to deserialize into.</param>
    /// <param name="elementFactory">The element factory to create the instances with.</param>
    public virtual void Parse([NotNull] Stream stream, [NotNull] IGraph graph, [NotNull] IElementFactory elementFactory)
    {
      // The reader is not disposed here, so the caller's stream stays open after parsing.
      StreamReader reader = new StreamReader(stream);
      try
      {
        XDocument xDocument = XDocument.Load(reader);
        Parse(xDocument, graph, elementFactory);
      }
      catch (XmlException ex)
      {
        // Malformed XML surfaces as IOException with the XmlException as inner exception; errors
        // from Parse itself pass through unchanged.
        throw new IOException("Error reading Xml", ex);
      }
    }

    /// <summary>
    /// Executes the parsing and deserialization process for the given <paramref name="reader"/>.
    /// </summary>
    /// <param name="reader">A text reader that contains the GraphML structure to read</param>
    /// <param name="graph">The target graph to deserialize into.</param>
    /// <param name="elementFactory">The element factory to create the instances with.</param>
    public virtual void Parse([NotNull] TextReader reader, [NotNull] IGraph graph, [NotNull] IElementFactory elementFactory)
    {
      try
      {
        XDocument xDocument = XDocument.Load(reader);
        Parse(xDocument, graph, elementFactory);
      }
      catch (XmlException ex)
      {
        throw new IOException("Error reading Xml", ex);
      }
    }

    /// <summary>
    /// Executes the parsing and deserialization process for the GraphML content at the given uri.
    /// </summary>
    /// <param name="uri">The uri to the GraphML structure to read</param>
    /// <param name="graph">The target graph to deserialize into.</param>
    /// <param name="elementFactory">The element factory to create the instances with.</param>
    public virtual void Parse([NotNull] string uri, [NotNull] IGraph graph, [NotNull] IElementFactory elementFactory)
    {
      try
      {
        // SetBaseUri is what gives the document a base URI for the BaseUri property when the
        // caller has not set one.
        XDocument xDocument = XDocument.Load(uri, LoadOptions.SetBaseUri);
        Parse(xDocument, graph, elementFactory);
      }
      catch (XmlException ex)
      {
        throw new IOException("Error reading Xml", ex);
      }
    }

    /// <summary>
    /// Create an instance of <see cref="IParseContext"/> that is used for the
    /// deserialization process.
    /// </summary>
    /// <remarks>
    /// This method is invoked once per parsing process, before the document is processed.
    /// </remarks>
    /// <param name="graph">
    /// The graph that is imported. This is the graph that was passed to
    /// the <see cref="Parse(XDocument,IGraph,IElementFactory)"/> method.
    /// </param>
    /// <returns>An instance of <see cref="IParseContext"/>.</returns>
    [NotNull]
    protected virtual IParseContext CreateContext([NotNull] IGraph graph)
    {
      var context = new ParserContext2(this);
      context.SetGraph(graph);
      return context;
    }

    /// <summary>
    /// Sets the context property for the given key to the given value.
    /// </summary>
    /// <remarks>Context property values can be retrieved later on during the
    /// parsing process at various context.</remarks>
    /// <typeparam name="T">The value type.</typeparam>
    /// <param name="key">The key</param>
    /// <param name="value">The value</param>
    public virtual void SetValue<T>([NotNull] PropertyKey<T> key, [CanBeNull] T value)
    {
      properties[key] = value;
    }

    /// <summary>
    /// Removes the context property for the given key.
    /// </summary>
    /// <typeparam name="T">The value type.</typeparam>
    /// <param name="key">The key</param>
    public virtual void RemoveValue<T>([NotNull] PropertyKey<T> key)
    {
      properties.Remove(key);
    }

    /// <summary>
    /// Gets and returns the context property for the given key.
    /// </summary>
    /// <typeparam name="T">The value type.</typeparam>
    /// <param name="key">The key.</param>
    /// <returns>The value for the given key. Returns <code>null</code> if not set.</returns>
    public virtual T GetValue<T>([NotNull] PropertyKey<T> key)
    {
      object value;
      if(properties.TryGetValue(key, out value))
      {
        // A stored value of another type, or a stored null, yields default(T) just as a missing
        // key does.
        if(value is T)
        {
          return (T) value;
        }
      }
      return default(T);
    }

    /// <summary>
    /// Sets the service for the given type.
    /// </summary>
    /// <remarks>Services can be retrieved later on during the
    /// parsing process at any context via it's <see cref="IParseContext.Lookup"/> method.</remarks>
    /// <typeparam name="T">The type of the service</typeparam>
    /// <param name="instance">The instance of the service.</param>
    public virtual void AddService<T>(T instance)
    {
      lookup.Put(typeof(T), instance);
    }

    /// <summary>
    /// Removes a service for which the type matches the given type if registered.
    /// </summary>
    /// <typeparam name="T">The type of the service</typeparam>
    public virtual void RemoveService<T>()
    {
      lookup.Remove(typeof(T));
    }

    /// <summary>
    /// Gets and returns the service for the given <paramref name="type"/>.
    /// </summary>
    /// <remarks>Services can be added via the <see cref="AddService{T}"/> method.</remarks>
    /// <param name="type">A reference to the type of the service to be queried.</param>
    /// <returns>An instance of the given query type. May be <code>null</code>.</returns>
    [CanBeNull]
    public virtual object Lookup([NotNull] Type type)
    {
      // The parser itself is always answered for its own type and cannot be replaced by a
      // registered service.
      if (type == typeof(GraphMLParser)) return this;
      return lookup.Lookup(type);
    }

    /// <summary>
    /// Event raised before the parsing process is initialized
    /// </summary>
    public event EventHandler<ParsingEventArgs> Parsing
    {
      add { parsing += value; }
      remove { parsing -= value; }
    }

    internal void RaiseParsing(ParsingEventArgs args)
    {
      OnParsing(args);
    }

    /// <summary>
    /// Overridable method for firing the <see cref="Parsing"/> event
    /// </summary>
    /// <param name="args">The event arguments</param>
    protected virtual void OnParsing([NotNull]ParsingEventArgs args)
    {
      if (parsing != null)
      {
        parsing(this, args);
      }
    }

    private EventHandler<ParsingEventArgs> parsing;

    private sealed class ParserContext2 : IParseContext
    {
      /// <summary>
      /// Shared by all contexts, since the root context never has children.
      /// </summary>
      private static readonly WrappedListEnumerable<object> emptyChildren = new WrappedListEnumerable<object>();
      private readonly GraphMLParser parser;
      private IGraph graph;
      private readonly ParseEventRegistry store = new ParseEventRegistry();

      public ParserContext2([NotNull] GraphMLParser parser)
      {
        this.parser = parser;
      }

      public object Lookup(Type type)
      {
        // Each context hands out its own store; every other type falls through to the parser's
        // services.
        if (type == typeof(ParseEventRegistry)) return store;
        return parser.Lookup(type);
      }

      public IListEnumerable<object> ObjectStack
      {
        get { return emptyChildren; }
      }

      public object CurrentObject
      {
        // This is the root context, so it has no parent.
        get { return null; }
      }

      public ParseEventRegistry ParseEvents
      {
        get { return store; }
      }

      internal void SetGraph(IGraph graph)
      {
        this.graph = graph;
      }

      public IGraph Graph
      {
        get { return graph; }
      }

      public T GetContextValue<T>(PropertyKey<T> key)
      {
        return parser.GetValue(key);
      }

      public T Deserialize<T>(IParseContext context, [NotNull] XObject targetNode)
      {
        return parser.Deserialize<T>(context, targetNode);
      }
    }
  }
}
