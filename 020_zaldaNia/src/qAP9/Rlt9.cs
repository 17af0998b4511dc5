using System;
using System.Collections.Generic;

namespace qAP9 {
  /// <summary>
  /// Assigns nodes to layers according to their vertical extent, taking into account
  /// a scaling factor for node heights, a minimum and maximum node height and a
  /// minimum distance between nodes and edges.
  /// </summary>
  public class Rlt9: MqA5, UqAo {
    
    double minimumNodeSize;
    
    double minimumNodeEdgeDistance;
    
    double scalingFactor = 1.0;
    
    double maximumNodeHeight = System.Double.MaxValue;
    
    public Rlt9() {
    }
    
    /// <summary>
    /// Get the scaling factor for the height of a node.
    /// </summary>
    /// <returns>
    /// the scaling factor for the height of a node.
    /// </returns>
    /// <seealso cref="cYuz(double)" />
    public virtual double mYuQ() {
      return scalingFactor;
    }
    
    /// <summary>
    /// Sets the scaling factor for a node.
    /// </summary>
    /// <remarks>
    /// If set to the value 2, the nodes will have twice the default height.
    /// The default is the value 1.0.
    /// </remarks>
    /// <param name="value">the scaling factor.</param>
    /// <seealso cref="mYuQ" />
    /// <exception cref="ArgumentException">if the given value is negative, i.e., smaller than 0.0.</exception>
    public virtual void cYuz(double value) {
      if(value < 0.0) {
        throw new System.ArgumentException("Scaling factor should be non-negative: " + value);
      }
      scalingFactor = value;
    }
    
    /// <summary>
    /// Gets the maximum size for the nodes.
    /// </summary>
    /// <returns>
    /// the maximum size for the nodes.
    /// </returns>
    /// <seealso cref="jY3V(double)" />
    public virtual double EY3A() {
      return maximumNodeHeight;
    }
    
    /// <summary>
    /// Sets the maximum size for the nodes.
    /// </summary>
    /// <remarks>
    /// The default is the value Double.MaxValue, which corresponds to positive infinity.
    /// </remarks>
    /// <param name="value">the maximum size.</param>
    /// <seealso cref="EY3A" />
    /// <exception cref="ArgumentException">if the given value is negative, i.e., smaller than 0.0.</exception>
    public virtual void jY3V(double value) {
      if(value < 0.0) {
        throw new System.ArgumentException("Maximum node size must be non-negative: " + value);
      }
      maximumNodeHeight = value;
    }
    
    /// <summary>
    /// Get the minimum size for a node.
    /// </summary>
    /// <returns>
    /// the minimum size for a node.
    /// </returns>
    /// <seealso cref="DjQu(double)" />
    public virtual double HjQY() {
      return minimumNodeSize;
    }
    
    /// <summary>
    /// Sets the minimum size for a node.
    /// </summary>
    /// <remarks>
    /// The default is the value 0.0.
    /// </remarks>
    /// <param name="value">the minimum size.</param>
    /// <seealso cref="HjQY" />
    /// <exception cref="ArgumentException">if the given size is negative, i.e., smaller than 0.0.</exception>
    public virtual void DjQu(double value) {
      if(value < 0.0) {
        throw new System.ArgumentException("Minimum node size must be non-negative: " + value);
      }
      minimumNodeSize = value;
    }
    
    /// <summary>
    /// Specifies the minimum distance between nodes and incoming/outgoing edges.
    /// </summary>
    /// <remarks>
    /// The default is the value 0.0.
    /// </remarks>
    public virtual double tY3q {
      get {
        return minimumNodeEdgeDistance;
      }
      set {
        minimumNodeEdgeDistance = value;
      }
    }
    
    int MqA5.njrP(LqyC a, NqCc b, Phhn c) {
      return njrP(a, b, c);
    }
    
    internal virtual int njrP(LqyC graph, NqCc layerMap, Phhn result) {
      if(graph.fAm4()) {
        return 0;
      }
      rAp6[] nodes = graph.DAmL();
      LqyC sortGraph = graph;
      Mqfm.a(nodes, new UpperBoundComparer(this, sortGraph));
      int layer = 0;
      double lowestBound = this.DY3P(graph, nodes[0]);
      layerMap.SetInt(nodes[0], layer);
      for(int index = 1; index < nodes.Length; index++) {
        rAp6 node = nodes[index];
        double upper = this.QY3G(graph, node);
        double lower = this.DY3P(graph, node);
        if(upper > lowestBound) {
          layer++;
          lowestBound = lower;
        } else if(lower > lowestBound) {
          lowestBound = lower;
        }
        layerMap.SetInt(node, layer);
      }
      result.sqOo(mqP3.a(graph, layerMap));
      return (layer + 1);
    }
    
    /// <summary>
    /// Calculates the upper bound of the node in the layout.
    /// </summary>
    /// <remarks>
    /// The upper bound includes the scaling factor, the maximum and minimum size and the
    /// minimum node edge distance. It is used for sorting the nodes and mapping them to their layers.
    /// </remarks>
    /// <param name="graph">the layout graph</param>
    /// <param name="node">the node</param>
    /// <returns>
    /// the upper bound of the node which accounts for the size scaling factor, the minimum and maximum
    /// node height and the minimum node edge distance.
    /// </returns>
    /// <seealso cref="DY3P(LqyC, rAp6)" />
    protected virtual double QY3G([NotNull] LqyC graph, [NotNull] rAp6 node) {
      vAxE bounds = graph.QjaU(node);
      double height = Math.Max(minimumNodeSize, Math.Min(maximumNodeHeight, ((minimumNodeEdgeDistance * 2) + (bounds.Height * scalingFactor))));
      return bounds.Y + (0.5 * (bounds.Height - height));
    }
    
    /// <summary>
    /// Calculates the lower bound of the node in the layout.
    /// </summary>
    /// <remarks>
    /// The lower bound includes the scaling factor, the maximum and minimum size and the
    /// minimum node edge distance.
    /// </remarks>
    /// <param name="graph">the layout graph</param>
    /// <param name="node">the node</param>
    /// <returns>
    /// the lower bound of the node which accounts for the size scaling factor, the minimum and maximum
    /// node height and the minimum node edge distance.
    /// </returns>
    /// <seealso cref="QY3G(LqyC, rAp6)" />
    protected virtual double DY3P([NotNull] LqyC graph, [NotNull] rAp6 node) {
      vAxE bounds = graph.QjaU(node);
      double height = Math.Max(minimumNodeSize, Math.Min(maximumNodeHeight, ((minimumNodeEdgeDistance * 2) + (bounds.Height * scalingFactor))));
      return bounds.Y + (0.5 * (bounds.Height + height));
    }
    
    /// <summary>
    /// Assigns the nodes of the given graph to the given layers.
    /// </summary>
    /// <param name="graph">the layout graph</param>
    /// <param name="layers">the layers</param>
    /// <param name="ldp">the layer data provider</param>
    public virtual void qjrj([NotNull] LqyC graph, [NotNull] TVhJ layers, [NotNull] pVhg ldp) {
      new NqUY(this).qjrj(graph, layers, ldp);
    }
    
    private sealed class UpperBoundComparer : IComparer<object> {
      private readonly LqyC graph;
      private readonly Rlt9 owner;
      
      public UpperBoundComparer(Rlt9 owner, LqyC graph) {
        this.owner = owner;
        this.graph = graph;
      }
      
      public int Compare(object x, object y) {
        return aA0I.uA6H(owner.QY3G(graph, (rAp6)x), owner.QY3G(graph, (rAp6)y));
      }
    }
  }
}
