/*
 * Builds a new graph that mirrors another graph. It keeps two dictionaries: originals maps each
 * new node and edge to its source, and copies maps the other way. The a/b lookups and the
 * value-transfer methods use these maps to move data between the two graphs.
 */
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
  /// <summary>
  /// A copy of a graph that maps its nodes and edges to those of the original graph
  /// and the nodes and edges of the original graph to their copies.
  /// </summary>
  class GraphCopy : Graph
  {
    internal IDictionary<object, object> copies;
    internal IDictionary<object, object> originals;

    public GraphCopy(Graph graph) : base()
    {
      this.originals = new Bqwq();
      this.copies = new Bqwq();
      // All nodes are created first because each edge copy below looks up the copies of its end
      // nodes.
      for (gqJh nc = graph.Vjbm(); nc.vj5N(); nc.fj57())
      {
        rAp6 v = tjbA();
        originals[v] = nc.qjnJ;
        copies[nc.qjnJ] = v;
      }
      for (fqJR ed = graph.Cjbp(); ed.vj5N(); ed.fj57())
      {
        Edge edge = ed.SjnK;
        Edge newEdge = fjbV((rAp6)copies[edge.Source], ((rAp6)copies[edge.Target]));
        originals[newEdge] = edge;
        copies[edge] = newEdge;
      }
    }

    /// <summary>
    /// a overloads map copied elements back to originals; b overloads map originals to copies.
    /// </summary>
    public virtual rAp6 a(rAp6 node) { return (rAp6)originals[node]; }

    public virtual rAp6 b(rAp6 node) { return (rAp6)copies[node]; }

    public virtual Edge a(Edge edge) { return (Edge)originals[edge]; }

    public virtual Edge b(Edge edge) { return (Edge)copies[edge]; }
    
    public virtual void a(WVYw keys, IDataProvider source, CAMh target) {
      // The loop advances the given cursor to its end, so the caller cannot reuse it. Each key
      // must be a copied element.
      while (keys.vj5N()) 
      {
        object key = keys.sj55;
        target.SetInt(key, source.GetInt(originals[key]));
        keys.fj57();
      }
    }

    public virtual void b(WVYw keys, IDataProvider source, CAMh target) {
      while (keys.vj5N())
      {
        object key = keys.sj55;
        target.SetDouble(key, source.GetDouble(originals[key]));
        keys.fj57();
      }
    }

    /// <summary>
    /// Here each key is an original element, and its value is read from that element's copy.
    /// </summary>
    public virtual void c(WVYw keys, IDataProvider source, CAMh target) {
      while (keys.vj5N()) 
      {
        object key = keys.sj55;
        target.SetInt(key, source.GetInt(copies[key]));
        keys.fj57();
      }
    }

    public virtual Phhn a(Phhn edges) {
      Phhn res = new Phhn();
      for (fqJR ec = edges.thhs(); ec.vj5N(); ec.fj57()) {
        Edge e = ec.SjnK;
        res.Add(a(e));
      }
      return res;
    }

  }
}
