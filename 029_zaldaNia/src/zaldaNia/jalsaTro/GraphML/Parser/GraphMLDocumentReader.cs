/*
 * Turns one GraphML document into graph elements while keeping the state of that run in its
 * fields: the handlers per key id, the nodes by id, the ports of each node by name, and the edges
 * waiting to be read. Process first collects the key handlers, then walks the graphs and nodes
 * depth first, and reads the edges only after every graph is done. The lookup tables are filled
 * during that walk and never cleared.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.GraphML.Writer;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.GraphML.Parser
{
  /// <summary>
  /// Reads one GraphML document into a graph: it asks the parser for the handlers of each
  /// <c>key</c>, then creates the nodes (a node with a nested <c>graph</c> is a group node holding
  /// its children), their ports and the edges through the element factory. The data handlers of
  /// an element run in the order of their precedence: up to <see cref="ProcessingPrecedence.BeforeOwner"/>
  /// they fill the creation properties before the element is created, the others run on the
  /// created element, before or after its children.
  /// </summary>
  internal sealed class GraphMLDocumentReader
  {
    private const string GroupNodeProperty = "CreationPropertyKeys.IsGroupNode";
    private readonly GraphMLParser parser;
    private readonly IElementFactory factory;
    /// <summary>
    /// Key id to its scope and handlers; a second key with the same id replaces the first.
    /// </summary>
    private readonly Dictionary<string, KeyValuePair<KeyScope, IList<IElementHandler>>> keys =
      new Dictionary<string, KeyValuePair<KeyScope, IList<IElementHandler>>>();
    /// <summary>
    /// Covers nodes of nested graphs too, so edges can refer to any node in the document; a
    /// repeated id overwrites the earlier entry.
    /// </summary>
    private readonly Dictionary<string, INode> nodes = new Dictionary<string, INode>();
    private readonly Dictionary<INode, Dictionary<string, IPort>> ports = new Dictionary<INode, Dictionary<string, IPort>>();
    /// <summary>
    /// Each edge is kept with the context of the graph it was declared in, so it is created in that
    /// context later.
    /// </summary>
    private readonly List<KeyValuePair<XElement, IParseContext>> edges = new List<KeyValuePair<XElement, IParseContext>>();
    /// <summary>
    /// Taken from the root, so key, graph, node, port, edge and data elements are only found in the
    /// root's namespace.
    /// </summary>
    private XNamespace ns;

    public GraphMLDocumentReader([NotNull] GraphMLParser parser, [NotNull] IElementFactory factory)
    {
      this.parser = parser;
      this.factory = factory;
    }

    public void Process([NotNull] IParseContext context, [NotNull] XDocument document, [NotNull] IGraph graph)
    {
      XElement root = document.Root;
      // Only the local name is checked; any namespace is accepted.
      if (root == null || root.Name.LocalName != "graphml")
      {
        throw new GraphMLParseException("The document has no graphml element");
      }
      ns = root.Name.Namespace;
      parser.RaiseParsing(new ParsingEventArgs(context, root));
      foreach (XElement key in root.Elements(ns + "key"))
      {
        keys[(string) key.Attribute("id")] = new KeyValuePair<KeyScope, IList<IElementHandler>>(
          GraphMLIOHandler.GetKeyScope(key), parser.CollectInputHandlers(context, key));
      }
      var graphmlContext = new ChildParseContext(context, graph);
      Apply(graphmlContext, root, KeyScope.Graphml, int.MinValue, int.MaxValue);
      foreach (XElement graphElement in root.Elements(ns + "graph"))
      {
        context.ParseEvents.OnGraphParsing(new ParsingEventArgs(graphmlContext, graphElement));
        var graphContext = new ChildParseContext(graphmlContext, graph);
        // Anything other than "undirected", including a missing attribute, gives Directed.
        graphContext.SetPropertyValue(SerializationProperties.Directedness,
          (string) graphElement.Attribute("edgedefault") == "undirected" ? Directedness.Undirected : Directedness.Directed);
        Apply(graphContext, graphElement, KeyScope.Graph, int.MinValue, int.MaxValue);
        ReadGraphContent(graphContext, graphElement);
      }
      // Reading edges only after all graphs means an edge may name a node declared after it or
      // inside another group node.
      foreach (KeyValuePair<XElement, IParseContext> edge in edges)
      {
        ReadEdge(edge.Value, edge.Key);
      }
      context.ParseEvents.OnDocumentParsed(new ParsingEventArgs(context, root));
    }

    private void ReadGraphContent(IParseContext graphContext, XElement graphElement)
    {
      foreach (XElement node in graphElement.Elements(ns + "node"))
      {
        ReadNode(graphContext, node);
      }
      foreach (XElement edge in graphElement.Elements(ns + "edge"))
      {
        edges.Add(new KeyValuePair<XElement, IParseContext>(edge, graphContext));
      }
    }

    private void ReadNode(IParseContext graphContext, XElement element)
    {
      // Only the first nested graph element is read as the group's content.
      XElement nested = element.Element(ns + "graph");
      var properties = new GenericObjectParser();
      if (nested != null)
      {
        // Set before CreationContext runs, so the factory and the handlers that run before the
        // node exists both see that it is a group.
        properties[GroupNodeProperty] = true;
      }
      INode node = factory.CreateNode(CreationContext(graphContext, element, KeyScope.Node, properties));
      nodes[(string) element.Attribute("id")] = node;
      ports[node] = new Dictionary<string, IPort>();
      var nodeContext = new ChildParseContext(graphContext, node);
      // BeforeOwner is -20 and BeforeChildren is -10, so this runs handlers with precedence -19
      // through -10, on the created node, before its ports and children.
      Apply(nodeContext, element, KeyScope.Node, (int) ProcessingPrecedence.BeforeOwner + 1, (int) ProcessingPrecedence.BeforeChildren);
      foreach (XElement port in element.Elements(ns + "port"))
      {
        ReadPort(nodeContext, port, node);
      }
      if (nested != null)
      {
        // The children go into the same graph object; only the parent context is the node's.
        ReadGraphContent(new ChildParseContext(nodeContext, graphContext.Graph), nested);
      }
      // The rest, from -9 upward (Default 0, AfterChildren 10, AfterOwner 20), runs after ports
      // and children exist.
      Apply(nodeContext, element, KeyScope.Node, (int) ProcessingPrecedence.BeforeChildren + 1, int.MaxValue);
    }

    private void ReadPort(IParseContext nodeContext, XElement element, INode owner)
    {
      IPort port = factory.CreatePort(CreationContext(nodeContext, element, KeyScope.Port, new GenericObjectParser()), owner);
      // Ports are found by their name attribute; a repeated name overwrites the earlier port.
      ports[owner][(string) element.Attribute("name")] = port;
      // A port has no children, so everything after creation runs in one pass.
      Apply(new ChildParseContext(nodeContext, port), element, KeyScope.Port, (int) ProcessingPrecedence.BeforeOwner + 1, int.MaxValue);
    }

    private void ReadEdge(IParseContext graphContext, XElement element)
    {
      INode source = FindNode(element, "source");
      INode target = FindNode(element, "target");
      IPort sourcePort = FindPort(element, "sourceport", source);
      IPort targetPort = FindPort(element, "targetport", target);
      IEdge edge = factory.CreateEdge(CreationContext(graphContext, element, KeyScope.Edge, new GenericObjectParser()), source, sourcePort, target, targetPort);
      Apply(new ChildParseContext(graphContext, edge), element, KeyScope.Edge, (int) ProcessingPrecedence.BeforeOwner + 1, int.MaxValue);
    }

    private INode FindNode(XElement edge, string end)
    {
      INode node;
      string id = (string) edge.Attribute(end);
      if (id == null || !nodes.TryGetValue(id, out node))
      {
        throw new GraphMLParseException("Unknown " + end + " node " + id + " of edge " + (string) edge.Attribute("id"));
      }
      return node;
    }

    private IPort FindPort(XElement edge, string attribute, INode owner)
    {
      string name = (string) edge.Attribute(attribute);
      // With no port attribute the end has no port, and the factory is passed null.
      if (name == null)
      {
        return null;
      }
      IPort port;
      // Every node read has an entry here, because ReadNode adds it right after creating the node.
      if (!ports[owner].TryGetValue(name, out port))
      {
        throw new GraphMLParseException("Unknown port " + name + " of edge " + (string) edge.Attribute("id"));
      }
      return port;
    }

    /// <summary>The context the element is created in: its creation properties, filled by the handlers that run before the element exists.</summary>
    private IParseContext CreationContext(IParseContext parent, XElement element, KeyScope scope, GenericObjectParser properties)
    {
      var context = new ChildParseContext(parent, element);
      context.AddService(properties);
      // Only handlers up to BeforeOwner (-20) run here; they can fill the creation properties but
      // have no element yet.
      Apply(context, element, scope, int.MinValue, (int) ProcessingPrecedence.BeforeOwner);
      return context;
    }

    /// <summary>
    /// Runs the handlers of the keys of <paramref name="scope"/> whose precedence lies in the range:
    /// a handler parses its data element of <paramref name="element"/>, or applies its default.
    /// </summary>
    private void Apply(ChildParseContext context, XElement element, KeyScope scope, int minPrecedence, int maxPrecedence)
    {
      // Stored so the handlers can tell which kind of element they run for.
      context.SetPropertyValue(SerializationProperties.CurrentKeyScope, scope);
      var data = new Dictionary<string, XElement>();
      foreach (XElement dataElement in element.Elements(ns + "data"))
      {
        data[(string) dataElement.Attribute("key")] = dataElement;
      }
      var work = new List<KeyValuePair<IElementHandler, XElement>>();
      foreach (KeyValuePair<string, KeyValuePair<KeyScope, IList<IElementHandler>>> key in keys)
      {
        // Keys declared for all elements apply to every scope as well.
        if (key.Value.Key != scope && key.Value.Key != KeyScope.All)
        {
          continue;
        }
        XElement dataElement;
        // Left null when the element has no data for this key, which makes the handler apply its
        // default below.
        data.TryGetValue(key.Key, out dataElement);
        foreach (IElementHandler handler in key.Value.Value)
        {
          int precedence = (int) handler.Precedence;
          if (precedence >= minPrecedence && precedence <= maxPrecedence)
          {
            work.Add(new KeyValuePair<IElementHandler, XElement>(handler, dataElement));
          }
        }
      }
      // OrderBy is stable, so handlers with equal precedence keep the order in which the keys and
      // their handler lists were enumerated.
      foreach (KeyValuePair<IElementHandler, XElement> item in work.OrderBy(item => (int) item.Key.Precedence))
      {
        if (item.Value != null)
        {
          item.Key.HandleData(context, item.Value);
        }
        else
        {
          item.Key.ApplyDefault(context);
        }
      }
    }
  }
}
