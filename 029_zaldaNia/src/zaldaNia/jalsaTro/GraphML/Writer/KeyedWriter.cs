/*
 * Serializes a whole graph in one pass over the writer held by the context. Write emits the
 * optional header comment, the graphml root, the key definitions and the graphml-scope data. It
 * then writes one graph element with its data, its top-level nodes in turn, and finally every
 * edge. WriteKeys must run before any WriteData, because it fills keyIds, the map from each key
 * writer to the d-numbered id that data elements refer to. Each element gets a child context, so
 * key writers see the item they describe.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.GraphML.Writer
{
  /// <summary>
  /// Writes one GraphML document: the <c>key</c> definitions of the key writers, then the graph
  /// with its nodes (a group node holds its children in a nested <c>graph</c>), their ports and
  /// the edges; each element gets a <c>data</c> element from every key writer of its scope that
  /// has a value to write.
  /// </summary>
  public class KeyedWriter
  {
    internal const string GraphMLNamespace = "http://graphml.graphdrawing.org/xmlns";
    private readonly GraphMLWriter owner;
    private readonly IDictionary<KeyScope, IList<IKeyDefinitionWriter>> handlers;
    /// <summary>
    /// Filled by WriteKeys and only read afterwards. A key writer that is missing here makes the
    /// lookup in WriteData throw.
    /// </summary>
    private readonly Dictionary<IKeyDefinitionWriter, string> keyIds = new Dictionary<IKeyDefinitionWriter, string>();

    public KeyedWriter([NotNull] GraphMLWriter owner, [NotNull] IDictionary<KeyScope, IList<IKeyDefinitionWriter>> handlers)
    {
      this.owner = owner;
      this.handlers = handlers;
    }

    public void Write([NotNull] IWriteContext context)
    {
      IGraphMLWriter writer = context.Writer;
      IGraph graph = context.Graph;
      writer.WriteStartDocument();
      string header = context.GetContextValue(SerializationProperties.HeaderComment);
      if (!string.IsNullOrEmpty(header))
      {
        writer.WriteComment(header);
      }
      writer.WriteStartElement("graphml", GraphMLNamespace);
      context.WriteEvents.OnGraphMLWriting(new GraphMLWritingEventArgs(context, graph));
      WriteKeys(context);

      var graphmlContext = new ChildWriteContext(context, graph);
      WriteData(graphmlContext, KeyScope.Graphml);

      // Without a registered IIdGenerator, a new DefaultItemIdProvider is used, so ids restart at
      // n0 and e0 on each Write call.
      var ids = LookupExtensions.Get<IIdGenerator>(context) ?? new DefaultItemIdProvider();
      var graphContext = new ChildWriteContext(graphmlContext, graph);
      IHierarchy<INode> hierarchy = GetHierarchy(graph);
      writer.WriteStartElement("graph", GraphMLNamespace);
      WriterExtensions.WriteAttribute(writer, "id", ids.GetGraphId(graph, graphContext));
      WriterExtensions.WriteAttribute(writer, "edgedefault", "directed");
      WriteData(graphContext, KeyScope.Graph);
      // With grouping, only the root's children are top-level; without it, every node of the graph
      // is written at this level.
      IEnumerable<INode> topLevel = hierarchy != null ? hierarchy.GetChildren(hierarchy.Root) : graph.Nodes;
      foreach (INode node in topLevel.ToList())
      {
        WriteNode(graphContext, ids, hierarchy, node);
      }
      // All edges, including those between nested nodes, are written here after every node, inside
      // the outermost graph element.
      foreach (IEdge edge in graph.Edges.ToList())
      {
        WriteEdge(graphContext, ids, edge);
      }
      writer.WriteEndElement();

      writer.WriteEndElement();
      writer.WriteEndDocument();
      writer.Flush();
    }

    private static IHierarchy<INode> GetHierarchy(IGraph graph)
    {
      var grouping = LookupExtensions.Get<IGroupingSupport>(graph);
      return grouping != null ? grouping.Hierarchy : null;
    }

    private void WriteKeys(IWriteContext context)
    {
      IGraphMLWriter writer = context.Writer;
      foreach (KeyValuePair<KeyScope, IList<IKeyDefinitionWriter>> entry in handlers)
      {
        foreach (IKeyDefinitionWriter handler in entry.Value)
        {
          // Ids follow the enumeration order of the handler dictionary across all scopes: the
          // first writer gets d0, the next d1, and so on.
          string id = "d" + keyIds.Count.ToString(CultureInfo.InvariantCulture);
          keyIds[handler] = id;
          var keyContext = new ChildWriteContext(context);
          keyContext.SetKeyed(SerializationProperties.CurrentKeyScope, entry.Key);
          writer.WriteStartElement("key", GraphMLNamespace);
          WriterExtensions.WriteAttribute(writer, "id", id);
          // the key writer's own attributes hold its scope ("for"), name, uri and type
          foreach (XmlAttributeInfo attribute in handler.KeyDefinitionAttributes)
          {
            WriterExtensions.WriteAttribute(writer, attribute);
          }
          handler.WriteKeyDefinitionContent(keyContext);
          writer.WriteEndElement();
        }
      }
    }

    /// <summary>Writes the data elements of the current object of <paramref name="context"/> for the key writers of <paramref name="scope"/>.</summary>
    private void WriteData(ChildWriteContext context, KeyScope scope)
    {
      context.SetKeyed(SerializationProperties.CurrentKeyScope, scope);
      IGraphMLWriter writer = context.Writer;
      // handlers must hold a list for every scope used, including All, or the indexer throws.
      // Writers registered for All are added to the data of each specific scope.
      var scoped = new List<IKeyDefinitionWriter>(handlers[scope]);
      if (scope != KeyScope.All)
      {
        scoped.AddRange(handlers[KeyScope.All]);
      }
      // Ascending precedence decides the order of data elements. OrderBy is stable, so among equal
      // precedences the scope's own writers stay ahead of the All writers.
      foreach (IKeyDefinitionWriter handler in scoped.OrderBy(h => (int) h.Precedence))
      {
        // A writer whose RequiresKeyDefinition returns true gets no data element for this item.
        if (handler.RequiresKeyDefinition(context))
        {
          continue;
        }
        writer.WriteStartElement("data", GraphMLNamespace);
        WriterExtensions.WriteAttribute(writer, "key", keyIds[handler]);
        foreach (XmlAttributeInfo attribute in handler.DataTagAttributes)
        {
          WriterExtensions.WriteAttribute(writer, attribute);
        }
        handler.WriteDataTag(context);
        writer.WriteEndElement();
      }
    }

    private void WriteNode(IWriteContext graphContext, IIdGenerator ids, IHierarchy<INode> hierarchy, INode node)
    {
      IGraphMLWriter writer = graphContext.Writer;
      var nodeContext = new ChildWriteContext(graphContext, node);
      string id = ids.GetNodeId(node, nodeContext);
      writer.WriteStartElement("node", GraphMLNamespace);
      WriterExtensions.WriteAttribute(writer, "id", id);
      WriteData(nodeContext, KeyScope.Node);
      foreach (IPort port in node.Ports.ToList())
      {
        var portContext = new ChildWriteContext(nodeContext, port);
        writer.WriteStartElement("port", GraphMLNamespace);
        // Ports are identified by name rather than id. The default generator numbers them within
        // their owner, so p0 recurs across nodes.
        WriterExtensions.WriteAttribute(writer, "name", ids.GetPortId(port, portContext));
        WriteData(portContext, KeyScope.Port);
        writer.WriteEndElement();
      }
      // Only non-leaf nodes get a nested graph. Its id is the node's id with a colon appended, so
      // node n3 holds graph n3:, and it carries no data elements.
      if (hierarchy != null && !hierarchy.IsLeaf(node))
      {
        var innerContext = new ChildWriteContext(nodeContext, node);
        writer.WriteStartElement("graph", GraphMLNamespace);
        WriterExtensions.WriteAttribute(writer, "id", id + ":");
        WriterExtensions.WriteAttribute(writer, "edgedefault", "directed");
        foreach (INode child in hierarchy.GetChildren(node).ToList())
        {
          WriteNode(innerContext, ids, hierarchy, child);
        }
        writer.WriteEndElement();
      }
      writer.WriteEndElement();
    }

    private void WriteEdge(IWriteContext graphContext, IIdGenerator ids, IEdge edge)
    {
      IGraphMLWriter writer = graphContext.Writer;
      var edgeContext = new ChildWriteContext(graphContext, edge);
      writer.WriteStartElement("edge", GraphMLNamespace);
      WriterExtensions.WriteAttribute(writer, "id", ids.GetEdgeId(edge, edgeContext));
      // The source and target attributes are written before the data elements because attributes
      // must follow the start tag.
      WriteEnd(writer, ids, edgeContext, edge.SourcePort, "source");
      WriteEnd(writer, ids, edgeContext, edge.TargetPort, "target");
      WriteData(edgeContext, KeyScope.Edge);
      writer.WriteEndElement();
    }

    private static void WriteEnd(IGraphMLWriter writer, IIdGenerator ids, IWriteContext context, IPort port, string end)
    {
      var node = port.Owner as INode;
      if (node != null)
      {
        WriterExtensions.WriteAttribute(writer, end, ids.GetNodeId(node, context));
      }
      WriterExtensions.WriteAttribute(writer, end + "port", ids.GetPortId(port, context));
    }
  }
}
