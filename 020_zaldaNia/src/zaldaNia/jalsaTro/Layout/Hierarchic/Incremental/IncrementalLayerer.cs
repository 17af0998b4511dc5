using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
  /// <summary>
  /// Inserts incremental nodes into an existing layering. Incremental nodes that are
  /// connected to the already layered component are ranked together with it; all other
  /// components are layered independently and merged afterwards into the global layering.
  /// </summary>
  public class IncrementalLayerer : IIncrementalLayerer
  {
    private IIncrementalLayerer separateComponentsLayerer;
    private ILayerConnector layeredComponentsMerger;

    /// <summary>
    /// Creates an instance that layers separate components with a
    /// <see cref="LayererAdapter"/> around a <see cref="DefaultLayerer"/>
    /// and merges them with a <see cref="LayerNodeTransfer"/>.
    /// </summary>
    public IncrementalLayerer()
    {
      separateComponentsLayerer = new LayererAdapter(new AcyclicLayerer());
      layeredComponentsMerger = new LayerNodeTransfer();
    }

    internal virtual void ApplyProperties(DataMap properties)
    {
      object sl = properties.Get("IncrementalLayerer.separateComponentsLayerer");
      if (sl is IIncrementalLayerer)
      {
        SeparateComponentsLayerer = (IIncrementalLayerer) sl;
      }

      object cm = properties.Get("IncrementalLayerer.layeredComponentsMerger");
      if (cm is ILayerConnector)
      {
        LayeredComponentsMerger = (ILayerConnector) cm;
      }
    }

    /// <summary></summary>
    public virtual void AssignLayers(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp)
    {
      // Without the incremental-node provider no node counts as new, so the existing layering is
      // left untouched.
      IDataAccessor inc = graph.GetDataProvider(GroupedIncrementalLayerer.IncrementalNodesDpKey);
      if (inc == null)
      {
        return;
      }

      //collect the incremental nodes
      ObjectList newNodes = new ObjectList(64);
      for (INodeCursor nodes = graph.GetNodeCursor(); nodes.Ok; nodes.Next())
      {
        Node candidate = nodes.Node;
        if (inc.GetBool(candidate))
        {
          newNodes.Add(candidate);
        }
      }

      Graph subGraph = new Graph();
      INodeMap componentMap = graph.CreateNodeMap();
      int componentCount = ConnectivityAlgorithms.LabelComponents(graph, componentMap);
      int[] componentMapping = new int[componentCount];
      for (int i = 0; i < componentMapping.Length; i++)
      {
        componentMapping[i] = i;
      }

      Node[] temp = new Node[graph.N];
      IEdgeMap weights = subGraph.CreateEdgeMap();
      IEdgeMap minLengths = subGraph.CreateEdgeMap();
      INodeMap ranks = subGraph.CreateNodeMap();
      INodeMap helperNodes = subGraph.CreateNodeMap();
      Node[] layerNodes = new Node[layers.Size()];
      // Exceeds the number of layers plus new nodes, e.g. 5 layers and 3 new nodes give 10, so
      // scaled edges outweigh any stretch of the layer chain.
      int bigWeight = layers.Size() + newNodes.Count + 2;
      // Stays -1 when there are no layers, so no component is treated as the main one.
      int mainComponent = layers.Size() > 0
        ? componentMap.GetInt(layers.GetRow(0).List.FirstNode())
        : -1;
      int maxWeight = bigWeight;

      //represent each existing layer by a single node of a chain
      for (int i = 0; i < layerNodes.Length; i++)
      {
        Node layerNode = subGraph.CreateNode();
        layerNodes[i] = layerNode;
        int inDegreeSum = 0;
        // Starts at FirstCell and follows Previous.
        for (LinkedNode cell = layers.GetRow(i).List.FirstCell; cell != null; cell = cell.Previous())
        {
          Node layered = (Node) cell.Info;
          inDegreeSum += layered.InDegree;
          // Maps each layered node to its layer's chain node, so edges from new nodes attach to
          // the layer rather than the node.
          temp[layered.Index] = layerNode;
          // Every component that holds an already layered node is redirected to the main
          // component.
          componentMapping[componentMap.GetInt(layered)] = mainComponent;
        }
        if (i > 0)
        {
          Edge chainEdge = subGraph.CreateEdge(layerNodes[i - 1], layerNode);
          // A minimum length of 1 keeps the existing layers in order and distinct.
          minLengths.SetInt(chainEdge, 1);
          // Weighting by the lower layer's in-degree sum makes it costly to stretch apart layers
          // joined by many edges.
          weights.SetInt(chainEdge, inDegreeSum);
          maxWeight = Math.Max(maxWeight, inDegreeSum);
        }
      }

      //all components touching the existing layering form the main component
      for (INodeCursor nodes = graph.GetNodeCursor(); nodes.Ok; nodes.Next())
      {
        Node current = nodes.Node;
        // Relabels the nodes so that later checks compare against one component id.
        if (componentMapping[componentMap.GetInt(current)] == mainComponent)
        {
          componentMap.SetInt(current, mainComponent);
        }
      }

      //map the incremental nodes of the main component onto the sub graph
      IList newEdges = new ObjectList(newNodes.Count + 32);
      for (IIterator it = newNodes.GetIterator(); it.HasNext;)
      {
        Node n1 = (Node) it.Next();
        if (componentMap.GetInt(n1) != mainComponent)
        {
          continue;
        }

        // temp is filled in iteration order, so an edge to a new node not yet mapped is skipped
        // here and added when that node is processed.
        Node n2 = subGraph.CreateNode();
        temp[n1.Index] = n2;

        for (Edge inEdge = n1.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
        {
          if (inEdge.SelfLoop)
          {
            continue;
          }
          Node source = temp[inEdge.Source.Index];
          if (source == null)
          {
            continue;
          }
          // Parallel edges are merged into one, and its weight counts how many there are.
          Edge dup_edge = source.FindEdgeTo(n2);
          if (dup_edge != null)
          {
            weights.SetInt(dup_edge, weights.GetInt(dup_edge) + 1);
          }
          else
          {
            Edge new_edge = subGraph.CreateEdge(source, n2);
            newEdges.Add(new_edge);
            weights.SetInt(new_edge, 1);
          }
        }

        for (Edge outEdge = n1.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge)
        {
          if (outEdge.SelfLoop)
          {
            continue;
          }
          Node target = temp[outEdge.Target.Index];
          if (target == null)
          {
            continue;
          }
          Edge dup_edge = n2.FindEdgeTo(target);
          if (dup_edge != null)
          {
            weights.SetInt(dup_edge, weights.GetInt(dup_edge) + 1);
          }
          else
          {
            Edge new_edge = subGraph.CreateEdge(n2, target);
            newEdges.Add(new_edge);
            weights.SetInt(new_edge, 1);
          }
        }
      }

      //insert a helper node for each new edge to compensate differences
      for (int i = 0; i < newEdges.Count; i++)
      {
        Edge edge = (Edge) newEdges.Get(i);
        // E.g. weight 2 with maxWeight 10 gives 20 for the helper edge and bigWeight times 20 for
        // the redirected edge.
        int weight = weights.GetInt(edge) * maxWeight;
        Node helper = subGraph.CreateNode();
        helperNodes.SetBool(helper, true);
        Edge helperEdge = subGraph.CreateEdge(helper, edge.Target);
        minLengths.SetInt(helperEdge, 1);
        weights.SetInt(helperEdge, weight);
        weights.SetInt(edge, bigWeight * weight);
        // The edge is turned into helper to source, and the helper gets an edge to the target with
        // minimum length 1.
        subGraph.ChangeEdge(edge, helper, edge.Source);
      }

      //apply the simplex algorithm
      NetworkSimplexRanking.Simplex(subGraph, ranks, weights, minLengths);

      // Helper nodes are ignored, so they cannot shift which rank maps to layer 0.
      int minRank = int.MaxValue;
      for (INodeCursor nodes = subGraph.GetNodeCursor(); nodes.Ok; nodes.Next())
      {
        if (!helperNodes.GetBool(nodes.Node))
        {
          minRank = Math.Min(minRank, ranks.GetInt(nodes.Node));
        }
      }

      //insert the layers needed between the existing ones
      int layerIndex = 0;
      for (int i = 0; i < layerNodes.Length; i++)
      {
        // Inserts empty layers before existing layer i until its position matches its normalized
        // rank; layerIndex counts the inserted layers too.
        int rank = ranks.GetInt(layerNodes[i]) - minRank;
        while (rank > layerIndex)
        {
          layers.Insert(LayerItemType.Normal, layerIndex);
          layerIndex++;
        }
        layerIndex++;
      }

      //place the incremental nodes of the main component
      for (IIterator it = newNodes.GetIterator(); it.HasNext;)
      {
        Node n1 = (Node) it.Next();
        if (componentMap.GetInt(n1) != mainComponent)
        {
          continue;
        }

        Node n2 = temp[n1.Index];
        if (n2 == null)
        {
          if (layers.Size() == 0)
          {
            layers.Insert(LayerItemType.Normal, 0);
          }
          layers.GetRow(0).Add(n1);
        }
        else
        {
          int rank = ranks.GetInt(n2) - minRank;
          // Ranks below the last layer get new layers appended at the bottom.
          while (rank >= layers.Size())
          {
            layers.Insert(LayerItemType.Normal, layers.Size());
          }
          layers.GetRow(rank).Add(n1);
        }
      }

      //layer the remaining components separately and merge the results
      PartitionedGraphRemover remover = new PartitionedGraphRemover(graph, componentMap);
      for (int i = 0; i < componentMapping.Length; i++)
      {
        // Entries redirected to the main component are skipped; each other entry is its own index,
        // so each separate component is layered once.
        int component = componentMapping[i];
        if (component == mainComponent)
        {
          continue;
        }
        // Restricts the graph to this component before it is layered and merged.
        remover.RemoveNodesOutsidePartition(component);
        ILayerList componentLayers = layers.CreateInstance();
        separateComponentsLayerer.AssignLayers(graph, componentLayers, ldp);
        layeredComponentsMerger.MergeLayers(graph, ldp, componentLayers, layers);
      }

      //Layering finished
      remover.FlushPendingCells();
      graph.DisposeNodeMap(componentMap);
    }

    /// <summary>
    /// Returns the layerer that is currently used to layer the separate components.
    /// </summary>
    /// <value>The layerer that is currently used to layer the separate components.</value>
    virtual public IIncrementalLayerer SeparateComponentsLayerer
    {
      get { return separateComponentsLayerer; }
      set
      {
        if (value == null) throw new ArgumentNullException();
        separateComponentsLayerer = value;
      }
    }

    /// <summary>
    /// Returns the merger that is used to combine the layering of single components.
    /// </summary>
    /// <value>The strategy used to merge the independent layerings.</value>
    virtual public ILayerConnector LayeredComponentsMerger
    {
      get { return layeredComponentsMerger; }
      set
      {
        if (value == null) throw new ArgumentNullException();
        layeredComponentsMerger = value;
      }
    }
  }
}
