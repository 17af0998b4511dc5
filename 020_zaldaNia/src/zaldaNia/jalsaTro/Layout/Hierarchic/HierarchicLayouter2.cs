using System;
using System.Collections;

using zaldaNia.jalsaTro.Layout.Hierarchic.Incremental;
using Graph = zaldaNia.jalsaTro.Algorithms.Graph;
using Node = zaldaNia.jalsaTro.Algorithms.Node;

namespace zaldaNia.jalsaTro.Layout.Hierarchic {
  /// <summary>
  /// Assigns nodes to layers based on the vertical extent of their (scaled) bounds.
  /// </summary>
  public class NodeSizeLayerer : ILayerCrossingCounter, IIncrementalLayerer {
    private double minimumNodeSize;
    private double maximumNodeSize = double.MaxValue;
    private double nodeScalingFactor = 1d;
    private double nodeHalo;

    public NodeSizeLayerer() {
    }

    /// <summary>
    /// Returns the node scaling factor. Specifies the factor by which the height of the bounding box of a node is
    /// scaled during layer assignment.
    /// </summary>
    /// <value>The node scaling factor.</value>
    /// <exception cref="ArgumentException">if the specified value is &lt; 0.</exception>
    public virtual double NodeScalingFactor {
      get { return nodeScalingFactor; }
      set {
        if (value < 0d) {
          throw new ArgumentException();
        }
        nodeScalingFactor = value;
      }
    }

    /// <summary>
    /// Returns the maximum node size. The size taken into account by the layered
    /// layouter will not exceed this maximum.
    /// </summary>
    /// <value>The maximum node size.</value>
    /// <exception cref="ArgumentException">if the specified value is &lt; 0.</exception>
    public virtual double MaximumNodeSize {
      get { return maximumNodeSize; }
      set {
        if (value < 0d) {
          throw new ArgumentException();
        }
        maximumNodeSize = value;
      }
    }


    /// <summary>
    /// Returns the minimum node size. The size taken into account by the layered
    /// layouter will not fall below this minimum.
    /// </summary>
    /// <value>The minimum node size.</value>
    /// <exception cref="ArgumentException">if the specified value is &lt; 0.</exception>
    public virtual double MinimumNodeSize {
      get { return minimumNodeSize; }
      set {
        if (value < 0d) {
          throw new ArgumentException();
        }
        minimumNodeSize = value;
      }
    }

    /// <summary>
    /// Return the node halo. The halo is added on both the top and the bottom
    /// of a node before its scaled height is clamped to the size limits.
    /// </summary>
    /// <value>The node halo.</value>
    public virtual double NodeHalo {
      get { return nodeHalo; }
      set { nodeHalo = value; }
    }

    /// <summary>
    /// Determines the layer for the nodes in the graph and the reversed edges.
    /// </summary>
    /// <param name="graph">The graph to which the layering should be applied</param>
    /// <param name="layerMap">A node map to store the assignment of graph nodes to layers</param>
    /// <param name="reversedEdges">Contains the reversed edges after invocation of this
    /// method</param>
    /// <returns>The number of layers in the graph</returns>
    public virtual int ApplyGivenLayers(
        LayoutGraph graph,
        Algorithms.INodeMap layerMap,
        Algorithms.EdgeList reversedEdges) {
      if (graph.Empty) {
        return 0;
      }

      Node[] nodes = graph.GetNodeArray();
      LayoutGraph g = graph;
      // sort list by top y coordinate of node
      Algorithms.Util.SortHelper.Sort(nodes, new NodeTopComparer(this, g));

      int currentLayer = 0;
      // Layers form by sweeping nodes in order of their adjusted top: the current layer stays open
      // while the next top does not exceed the largest bottom seen so far. Example: spans 0-30,
      // 20-50, 60-80 give layers 0, 0, 1.
      double maxY = GetNodeBottom(graph, nodes[0]);
      layerMap.SetInt(nodes[0], currentLayer);
      for (int i = 1; i < nodes.Length; ++i) {
        Node n = nodes[i];
        double minY = GetNodeTop(graph, n);
        double curMaxY = GetNodeBottom(graph, n);
        // A strictly greater top opens a new layer, so a node whose top equals the running bottom
        // still joins the current layer.
        if (minY > maxY) {
          ++currentLayer;
          maxY = curMaxY;
        } else if (curMaxY > maxY) {
          maxY = curMaxY;
        }
        layerMap.SetInt(n, currentLayer);
      }

      // Edge reversal is decided only from the layer numbers just stored, so this must run after
      // every node has a layer.
      reversedEdges.AppendAll(FixedGraphLayerer.FindReversedEdges(graph, layerMap));

      // Layers are numbered from 0 without gaps, so the count is the last index plus one.
      return currentLayer + 1;
    }

    protected virtual double GetNodeTop(LayoutGraph graph, Node node) {
      INodeLayout bounds = graph.GetLayout(node);
      // The adjusted height is the halo on both sides plus the scaled height, clamped to the size
      // limits, and it stays centered on the node. Example: height 40, factor 0.5, halo 5 gives
      // 30, so the top moves down by 5.
      double height = Math.Max(minimumNodeSize, Math.Min(maximumNodeSize, nodeHalo * 2d + bounds.Height * nodeScalingFactor));
      return (bounds.Y + (0.5 * (bounds.Height - height)));
    }

    protected virtual double GetNodeBottom(LayoutGraph graph, Node node) {
      INodeLayout bounds = graph.GetLayout(node);
      // This must use the same height formula as the top computation, or the sweep would compare
      // spans that are not centered alike.
      double height = Math.Max(minimumNodeSize, Math.Min(maximumNodeSize, nodeHalo * 2d + bounds.Height * nodeScalingFactor));
      return bounds.Y + (0.5 * (bounds.Height + height));
    }

    /// <summary>
    /// Assigns the nodes to layers by means of a layerer adapter wrapping this instance.
    /// </summary>
    /// <param name="graph">The graph for which levels should be computed</param>
    /// <param name="layers">The layers data structure</param>
    /// <param name="dataProvider">A data provider that provides item dependent information for the algorithm.</param>
    public virtual void AssignLayers(
      LayoutGraph graph,
      ILayerList layers,
      IItemDataProvider dataProvider
    ) {
      new LayererAdapter(this).AssignLayers(graph, layers, dataProvider);
    }

    private sealed class NodeTopComparer : IComparer {
      private readonly LayoutGraph graph;
      private readonly NodeSizeLayerer layerer;

      public NodeTopComparer(NodeSizeLayerer layerer, LayoutGraph graph) {
        this.layerer = layerer;
        this.graph = graph;
      }

      /// <summary>
      /// The sweep relies on this order being by adjusted top, not by the raw Y coordinate.
      /// </summary>
      public int Compare(object a, object b) {
        return Algorithms.Util.SortHelper.Compare(layerer.GetNodeTop(graph, (Node)a), layerer.GetNodeTop(graph, (Node)b));
      }
    }
  }

  /// <summary>
  /// Assigns layers by a breadth first search starting at the core nodes.
  /// </summary>
  public class CoreNodeLayerer : ILayerCrossingCounter, IIncrementalLayerer {
    public static readonly object CoreNodesDpKey = new object();

    public CoreNodeLayerer() {
    }

    /// <summary>
    /// Assigns layers for a graph. The breadth first search starts at the nodes marked
    /// as core nodes; if there are none, at the sources of each connected component
    /// or, lacking sources, at the first node of the component.
    /// Edges pointing from a higher to a lower layer are reversed.
    /// </summary>
    /// <param name="graph">The graph for which levels should be computed</param>
    /// <param name="layer">A node map to store the assignment of graph nodes to layers</param>
    /// <param name="reversedEdges">Contains the reversed edges after invocation of this method</param>
    /// <returns>The number of computed levels</returns>
    public virtual int ApplyGivenLayers(LayoutGraph graph, Algorithms.INodeMap layer, Algorithms.EdgeList reversedEdges) {
      if (graph.Empty) {
        return 0;
      }
      // A node counts as core only when the provider returns true for it; with no provider
      // registered, the fallback below picks the start nodes.
      Algorithms.NodeList[] bfsLayers = null;
      Algorithms.IDataAccessor coreNodesDP = graph.GetDataProvider(CoreNodesDpKey);
      Algorithms.NodeList coreNodes = new Algorithms.NodeList();
      if (coreNodesDP != null) {
        Algorithms.INodeCursor nodeCursor = graph.CreateNodeCursor();
        while (nodeCursor.Ok) {
          if (coreNodesDP.GetBool(nodeCursor.Node)) {
            coreNodes.Add(nodeCursor.Node);
          }
          nodeCursor.Next();
        }
      }

      // Without core nodes, every connected component needs at least one start node, or its nodes
      // would get no layer from the breadth-first search.
      if (coreNodes.Empty) {
        Algorithms.NodeList[] components = Algorithms.ConnectivityAlgorithms.ConnectedComponents(graph);
        for (int compIndex = 0; compIndex < components.Length; compIndex++) {
          Algorithms.NodeList component = components[compIndex];
          bool hasSource = false;
          Algorithms.INodeCursor componentNodeCursor = component.Nodes();
          while (componentNodeCursor.Ok) {
            if (componentNodeCursor.Node.InDegree == 0) {
              coreNodes.Add(componentNodeCursor.Node);
              hasSource = true;
            }
            componentNodeCursor.Next();
          }
          // A component in which every node has an incoming edge lies on or behind a cycle, so its
          // first node serves as the start.
          if (!hasSource) {
            coreNodes.Add(component.FirstNode());
          }
        }
      }

      // The breadth-first search fills the layer map as it runs, and the edge check below reads
      // from that map.
      bfsLayers = Algorithms.Bfs.ComputeLayers(graph, coreNodes, layer);
      // The list is cleared so that it holds only the edges reversed during this call.
      reversedEdges.Clear();
      Algorithms.IEdgeCursor cec = graph.CreateEdgeCursor();
      while (cec.Ok) {
        Algorithms.Edge e = cec.Edge;
        // Only edges that point to a lower layer are reversed; edges between nodes of the same
        // layer keep their direction.
        if (layer.GetInt(e.Source) > layer.GetInt(e.Target)) {
          reversedEdges.Push(e);
          // The graph itself is changed here, so callers see reversed edges both in the list and
          // in the graph.
          graph.ReverseEdge(e);
        }
        cec.Next();
      }
      return bfsLayers.Length;
    }

    /// <summary>
    /// Assigns the nodes to layers by means of a layerer adapter wrapping this instance.
    /// </summary>
    /// <param name="graph">The graph for which levels should be computed</param>
    /// <param name="layers">The layers data structure</param>
    /// <param name="dataProvider">A data provider that provides item dependent information for the algorithm.</param>
    public virtual void AssignLayers(
      LayoutGraph graph,
      ILayerList layers,
      IItemDataProvider dataProvider
    ) {
      new LayererAdapter(this).AssignLayers(graph, layers, dataProvider);
    }
  }
}
