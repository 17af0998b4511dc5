/*
 * Declares one layer whose nodes and edges can be added or removed, identified by Index and Type,
 * with contents exposed through List and SetList.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
  /// <summary>
  /// A layer of the layered graph.
  /// </summary>
  public interface ILayer
  {
    void Add(Node node);

    void AddEdge(Edge edge);

    ectbh SameLayerEdges { get; }

    void Remove(Node node);

    void Remove();

    kkqhsnat List { get; }

    void SetList(ectbh list);

    LayerType Type { get; }

    int Index { get; }

    gqidaalsslomh Row { get; set; }
  }
}
