/*
 * Produces a node order for a graph by repeatedly placing a node of smallest remaining degree,
 * where degree counts only edges to nodes not yet placed. SetGraph must run first: it sizes the
 * per-node arrays and lists and creates the random source, which ComputeOrder then reuses. After
 * each placement PlaceNext lowers its unplaced neighbours' degrees and collects them. The next
 * pick prefers the minimum-degree nodes among those neighbours, and falls back to all remaining
 * nodes when there are none.
 */
using System;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Util;
namespace sPgj {
internal class MinimumDegreeOrdering {
  protected zaldaNia.Algorithms.Graph graph;
  protected bool randomized;
  /// <summary>
  /// Indexed by MPG2; counts edge ends to unplaced nodes, so a self-loop adds two.
  /// </summary>
  protected int[] degree;
  protected bool[] placed;
  /// <summary>
  /// The generator is re-created from this seed on each SetGraph call.
  /// </summary>
  protected long seed = 1306737L;
  protected QcsB remaining;
  protected QcsB neighbours;
  protected QcsB candidates;
  protected BcXb random;
  
  [System.Runtime.CompilerServices.SpecialName]
  public virtual void SetGraph(zaldaNia.Algorithms.Graph newGraph) {
    graph = newGraph;
    degree = new int[newGraph.NPRn()];
    placed = new bool[newGraph.NPRn()];
    remaining = new QcsB(newGraph.NPRn());
    neighbours = new QcsB(newGraph.NPRn());
    candidates = new QcsB(newGraph.NPRn());
    random = new BcXb(seed);
  }
  
  [System.Runtime.CompilerServices.SpecialName]
  public virtual void SetRandomized(bool value) {
    randomized = value;
  }
  
  /// <summary>
  /// Example with path a-b-c: degrees 1,2,1 give candidates {a,c}; unrandomized, a is placed and b
  /// drops to 1; b is then the only neighbour candidate, c drops to 0 and is placed last, giving
  /// a,b,c.
  /// </summary>
  public virtual void ComputeOrder(YcTn order) {
    InitializeDegrees();
    order.Clear();
    remaining.Clear();
    mcv3 nodes = graph.CSof();
    while (nodes.HSNU()) {
      remaining.Add(nodes.gSAA);
      nodes.mSNN();
    }
    
    SelectMinimumDegree(remaining, candidates);
    // Candidates are empty only when there are no nodes, since every listed node has some degree
    // below int.MaxValue; an empty graph gets an empty order.
    if (candidates.rr()) {
      return;
    }
    PlaceNext(remaining, candidates, neighbours, order);
    // Neighbours of the node just placed are tried first, keeping the order local; only when it
    // has no unplaced neighbours is the whole remaining set searched.
    while (! remaining.rr()) {
      SelectMinimumDegree(neighbours, candidates);
      if (candidates.rr()) {
        SelectMinimumDegree(remaining, candidates);
      }
      
      if (candidates.rr()) {
        throw new           Exception("Graph contains a directed circle");
      }
      
      PlaceNext(remaining, candidates, neighbours, order);
    }
    
  }
  
  /// <summary>
  /// Resets state for a fresh run, then counts both ends of every edge.
  /// </summary>
  protected virtual void InitializeDegrees() {
    int i = 0;
    while (i < graph.uPRm()) {
      degree[i] = 0;
      placed[i] = false;
      i++;
    }
    
    TcvV edges = graph.wSod();
    while (edges.HSNU()) {
      zaldaNia.Algorithms.Edge edge = edges.MSAT;
      degree[edge.Target.MPG2()]++;
      degree[edge.Source.MPG2()]++;
      edges.mSNN();
    }
    
  }
  
  /// <summary>
  /// Single pass: a smaller degree clears the result, and equal degrees are appended in list order.
  /// For degrees 3,1,2,1 the result holds the second and fourth nodes.
  /// </summary>
  protected virtual void SelectMinimumDegree(QcsB nodes, QcsB result) {
    result.Clear();
    int minimum = int.MaxValue;
    for (int i = 0; i < nodes.Count; i++) {
      OPGL node =       (OPGL) nodes[i];
      int nodeDegree = degree[node.MPG2()];
      if (nodeDegree < minimum) {
        minimum = nodeDegree;
        result.Clear();
      }
      
      if (nodeDegree == minimum) {
        result.Add(node);
      }
      
    }
    
  }
  
  public virtual void PlaceNext(QcsB pending, QcsB choices, QcsB adjacent, YcTn order) {
    // Unrandomized, the first tied candidate is taken, so the order follows list order.
    OPGL node = (! randomized)       ? (OPGL) choices[0] : PickRandom(choices);
    int position = pending.IndexOf(node);
    if (position >= 0) {
      pending.rm(position);
    }
    
    order.Add(node);
    adjacent.Clear();
    placed[node.MPG2()] = true;
    // Unplaced neighbours lose one degree per connecting edge and are gathered into adjacent; with
    // parallel edges a neighbour is added more than once.
    for (TcvV edges = node.LPGy(); edges.HSNU(); edges.mSNN()) {
      OPGL neighbour = edges.MSAT.BPhr(node);
      int index = neighbour.MPG2();
      if (! placed[index]) {
        degree[index]--;
        adjacent.Add(neighbour);
      }
      
    }
    
  }
  
  protected virtual OPGL PickRandom(QcsB nodes) {
    if (nodes.Count == 0) {
      throw new Exception("Given an empty list!");
    }
    
    int index = random.CSTe(nodes.Count);
    return (OPGL) nodes[index];
  }
  
}
}
