/*
 * Core graph contracts: graph event kinds and their listener, and per-element data read and
 * written as object, int, double or bool through IDataProvider, IDataAcceptor and the disposable
 * INodeMap and IEdgeMap. Cursors step over nodes and edges, and IGraphAdapter presents foreign
 * node and edge objects through iterators, source and target lookups, and keyed data providers.
 */
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Algorithms
{
  /// <summary>
  /// Members have no explicit values, so they get 0 through 13 in declared order; inserting a
  /// member shifts the value of every later one.
  /// </summary>
  public enum GraphEventType : sbyte
  {
    NodeCreation,
    EdgeCreation,
    PreNodeRemoval,
    PostNodeRemoval,
    PreEdgeRemoval,
    PostEdgeRemoval,
    NodeReinsertion,
    EdgeReinsertion,
    PreEdgeChange,
    PostEdgeChange,
    SubgraphInsertion,
    SubgraphRemoval,
    PreEvent,
    PostEvent
  }

  public interface IGraphEventListener
  {
    void OnGraphChanged( GraphEventArgs e );
  }

  public interface IDataProvider
  {
    object Get(object dataHolder);
    int GetInt(object dataHolder);
    double GetDouble(object dataHolder);
    bool GetBool(object dataHolder);
  }

  public interface IDataAcceptor
  {
    void Set(object dataHolder, object value);
    void SetInt(object dataHolder, int value);
    void SetDouble(object dataHolder, double value);
    void SetBool(object dataHolder, bool value);
  }

  public enum RelativePosition : int
  {
    /// <summary>
    /// Before is 1 and After is 0, so the zero default of a field of this type reads as After.
    /// </summary>
    Before = 1,
    After = 0
  }

  public enum NeighborDirection : sbyte
  {
    Predecessor = 1,
    Successor = 2,
    /// <summary>
    /// Both is 3, the sum of Predecessor (1) and Successor (2), although the enum has no Flags
    /// attribute.
    /// </summary>
    Both = 3
  }
  
  public interface INodeMap : Disposable {
    void Set(object node, object value);
    object Get(object node);
    void SetBool(object node, bool value);
    bool GetBool(object key);
    void  SetDouble(object node, double value);
    double GetDouble(object node);
    void SetInt(object node, int value);
    int GetInt(object node);
  };
  
  public interface IEdgeMap : Disposable {
    void Set(object edge, object value);
    object Get(object edge);
    void  SetBool(object edge, bool value);
    bool GetBool(object edge);
    void  SetDouble(object edge, double value);
    double GetDouble(object edge);
    void SetInt(object edge, int value);
    int GetInt(object edge);
  };

  /// <summary>
  /// RadialZoomLayouter walks a cursor by testing Ok, reading the current node and calling Next,
  /// and repeats until Ok is false.
  /// </summary>
  public interface ICursor
  {
    bool Ok { get; }
    void Next();
    void ToFirst();
    void ToLast();
    void Prev();
    object Current { get; }
    int Size { get; }
  }

  public interface INodeCursor : ICursor
  {
    Node Node { get; }
    void Reset();
    void Invalidate();
  }

  public interface IEdgeCursor : ICursor
  {
    Edge Edge { get; }
    void Reset();
    void Invalidate();
  }

  public interface INodeCursorProvider
  {
    INodeCursor Nodes(Graph graph);
  }

  public interface IGraphAdapter
  {
    IIterator GetNodeItems();
    IIterator GetEdgeItems();
    object GetSource(object edgeObject);
    object GetTarget(object edgeObject);
    IDataProvider GetDataProvider(object dataKey);
    object[] DataProviderKeys { get; }
  }
}
