/*
 * Records the ids of graphs, nodes, edges and ports in both directions. The item-to-id maps serve
 * writing through the fallback provider, and the id-to-item maps serve the Find methods during
 * parsing. Ports are stored per owner, so a port id only has to be unique within its owner. None
 * of these methods reads the parse context argument.
 */
using System.Collections.Generic;
using zaldaNia.jalsaTro.GraphML.Writer;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.GraphML.Parser
{
  /// <summary>
  /// Registry that maps GraphML ids to graph items and back.
  /// </summary>
  public class GraphMLIdRegistry : IIdentifiedItemRegistrar, IGraphItemLookup
  {
    /// <summary>
    /// Assignment goes through the indexer, so assigning an id again for the same item overwrites
    /// it instead of throwing.
    /// </summary>
    private readonly Dictionary<IGraph, string> graphIds = new Dictionary<IGraph, string>();
    private readonly Dictionary<INode, string> nodeIds = new Dictionary<INode, string>();
    private readonly Dictionary<IEdge, string> edgeIds = new Dictionary<IEdge, string>();
    private readonly Dictionary<IPort, string> portIds = new Dictionary<IPort, string>();

    private readonly Dictionary<string, IGraph> graphs = new Dictionary<string, IGraph>();
    private readonly Dictionary<string, INode> nodes = new Dictionary<string, INode>();
    private readonly Dictionary<string, IEdge> edges = new Dictionary<string, IEdge>();
    /// <summary>
    /// Outer key is the port's owner, inner key is the port id within that owner.
    /// </summary>
    private readonly Dictionary<IPortOwner, Dictionary<string, IPort>> ports = new Dictionary<IPortOwner, Dictionary<string, IPort>>();

    /// <summary>
    /// These properties return the live dictionaries, so entries a caller adds or removes are seen
    /// by the fallback provider's lookups.
    /// </summary>
    public IDictionary<IGraph, string> GraphIds {
      get { return graphIds; }
    }

    public IDictionary<INode, string> NodeIds {
      get { return nodeIds; }
    }

    public IDictionary<IEdge, string> EdgeIds {
      get { return edgeIds; }
    }

    public IDictionary<IPort, string> PortIds {
      get { return portIds; }
    }

    public void AssignId(IGraph graph, string id, IParserContext context)
    {
      graphIds[graph] = id;
      graphs[id] = graph;
    }

    public void AssignId(INode node, string id, IParserContext context)
    {
      nodeIds[node] = id;
      nodes[id] = node;
    }

    public void AssignId(IEdge edge, string id, IParserContext context)
    {
      edgeIds[edge] = id;
      edges[id] = edge;
    }

    public void AssignId(IPort port, string id, IParserContext context)
    {
      portIds[port] = id;
      Dictionary<string, IPort> idMap;
      // The first port registered for an owner creates that owner's inner map.
      if(!ports.TryGetValue(port.Owner, out idMap))
      {
        idMap = new Dictionary<string, IPort>();
        ports[port.Owner] = idMap;
      }
      idMap[id] = port;
    }

    public IItemIdProvider WithFallback(IItemIdProvider fallback)
    {
      return new FallbackIdProvider(this, fallback);
    }

    public INode FindNode(IParserContext context, string id)
    {
      // An unknown id makes the dictionary indexer throw KeyNotFoundException rather than return
      // null; the other Find methods behave the same.
      return nodes[id];
    }

    public IGraph FindGraph(IParserContext context, string id)
    {
      return graphs[id];
    }

    public IPort FindPort(IParserContext context, string ownerId, string id)
    {
      // The owner is resolved only through the node map. For owner "n0" and port "p1", this reads
      // nodes["n0"] and then that node's entry "p1"; either missing id throws
      // KeyNotFoundException.
      return ports[FindNode(context, ownerId)][id];
    }

    public IEdge FindEdge(IParserContext context, string id)
    {
      return edges[id];
    }

    #region Nested type: FallbackIdProvider

    /// <summary>
    /// Ids recorded in the registry take precedence; the wrapped provider is asked only for items
    /// that have no recorded id.
    /// </summary>
    private class FallbackIdProvider : IItemIdProvider
    {
      /// <summary>
      /// Despite its name, this holds the registry whose item-to-id maps are consulted first.
      /// </summary>
      private readonly GraphMLIdRegistry context;
      private readonly IItemIdProvider fallback;

      internal FallbackIdProvider(GraphMLIdRegistry registry, IItemIdProvider fallback)
      {
        context = registry;
        this.fallback = fallback;
      }

      /// <inheritdoc/>
      public string GetGraphId(IGraph graph, IWriteContext context2)
      {
        string value;
        if(!context.graphIds.TryGetValue(graph, out value))
        {
          value = fallback.GetGraphId(graph, context2);
        }
        return value;
      }

      /// <inheritdoc/>
      public string GetNodeId(INode node, IWriteContext context2)
      {
        string value;
        if(!context.nodeIds.TryGetValue(node, out value))
        {
          value = fallback.GetNodeId(node, context2);
        }
        return value;
      }

      /// <inheritdoc/>
      public string GetEdgeId(IEdge edge, IWriteContext context2)
      {
        string value;
        if(!context.edgeIds.TryGetValue(edge, out value))
        {
          value = fallback.GetEdgeId(edge, context2);
        }
        return value;
      }

      /// <inheritdoc/>
      public string GetPortId(IPort port, IWriteContext context2)
      {
        string value;
        if(!context.portIds.TryGetValue(port, out value))
        {
          value = fallback.GetPortId(port, context2);
        }
        return value;
      }
    }

    #endregion

  }
}
