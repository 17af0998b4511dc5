/*
 * Declares the core graph-algorithm contracts: cursors over nodes and edges, typed per-node and
 * per-edge data maps, data accessors and writers, and a data provider. Cursors are walked by
 * testing Ok and advancing, maps and accessors read values keyed by a graph element, and the enums
 * classify graph events and neighbor direction.
 */
namespace zaldaNia.jalsaTro.Algorithms
{
    public interface IEdgeVisitor
    {
        void Visit(GraphEventArgs e);
    }

    /// <summary>
    /// Resolves an edge object's two endpoints and hands out one IDataAccessor for each data key.
    /// </summary>
    public interface IDataProvider
    {
        zaldaNia.jalsaTro.Util.IIterator GetNodeDataKeys();
        zaldaNia.jalsaTro.Util.IIterator GetEdgeDataKeys();
        object GetSource(object edgeObject);
        object GetTarget(object edgeObject);
        IDataAccessor GetDataAccessor(object dataKey);
        object[] DataProviderKeys { get; }
    }

    public interface INodeCursor : ICursor
    {
        Node Node { get; }
        void SeekFirst();
        void SeekLast();
    }

    /// <summary>
    /// A loop tests Ok before each read of Current and moves on with Next or Previous, as the
    /// transformer's node loops do with Node.
    /// </summary>
    public interface ICursor
    {
        bool Ok { get; }
        void Next();
        void Rewind();
        void Invalidate();
        void Previous();
        object Current { get; }
        int Size { get; }
    }

    public interface IEdgeMap : IDataMap
    {
        void Set(object edge, object value);
        object Get(object edge);
        void SetBool(object edge, bool value);
        bool GetBool(object edge);
        void SetDouble(object edge, double value);
        double GetDouble(object edge);
        void SetInt(object edge, int value);
        int GetInt(object edge);
    }

    /// <summary>
    /// After has the value 0 and Before has 1, so the default value of this enum is After.
    /// </summary>
    public enum RelativePosition : int
    {
        Before = 1,
        After = 0,
    }

    /// <summary>
    /// Both is numerically Predecessor | Successor (1 | 2 = 3), even though the enum has no Flags
    /// attribute.
    /// </summary>
    public enum NeighborDirection : sbyte
    {
        Predecessor = 1,
        Successor = 2,
        Both = 3,
    }

    public interface IDataAccessor
    {
        object Get(object dataHolder);
        int GetInt(object dataHolder);
        double GetDouble(object dataHolder);
        bool GetBool(object dataHolder);
    }

    public interface INodeProvider
    {
        INodeCursor Nodes(Graph graph);
    }

    public interface IDataWriter
    {
        void Set(object dataHolder, object value);
        void SetInt(object dataHolder, int value);
        void SetDouble(object dataHolder, double value);
        void SetBool(object dataHolder, bool value);
    }

    /// <summary>
    /// The removal, edge-change and general events come in Pre/Post pairs with consecutive values,
    /// and the Pre member of each pair is the even one.
    /// </summary>
    public enum GraphEventType : sbyte
    {
        NodeCreation = 0,
        EdgeCreation = 1,
        PreNodeRemoval = 2,
        PostNodeRemoval = 3,
        PreEdgeRemoval = 4,
        PostEdgeRemoval = 5,
        NodeReinsertion = 6,
        EdgeReinsertion = 7,
        PreEdgeChange = 8,
        PostEdgeChange = 9,
        SubgraphInsertion = 10,
        SubgraphRemoval = 11,
        PreEvent = 12,
        PostEvent = 13,
    }

    public interface INodeMap : IDataMap
    {
        void Set(object node, object value);
        object Get(object node);
        void SetBool(object node, bool value);
        bool GetBool(object key);
        void SetDouble(object node, double value);
        double GetDouble(object node);
        void SetInt(object node, int value);
        int GetInt(object node);
    }

    public interface IEdgeCursor : ICursor
    {
        Edge Edge { get; }
        void SeekFirst();
        void SeekLast();
    }
}
