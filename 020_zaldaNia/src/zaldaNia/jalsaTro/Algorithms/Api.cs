/*
 * Declares the core graph-access contracts: cursors that walk nodes or edges, typed read and write
 * access to data attached to nodes and edges, a graph event listener, and enums for change kinds,
 * edge directions and insertion side. These types carry no behavior of their own. A cursor is
 * driven by testing IsValid and calling Next, as the zoom transformer's loops do. Maps, acceptors
 * and providers share one accessor set for object, int, double and bool values, so data can be
 * read or written by type.
 */
namespace zaldaNia.jalsaTro.Algorithms {
    public interface ICursor {
        bool IsValid {
            get;
        }

        void Next();

        void Reset();

        void Release();

        void Previous();

        object Current {
            get;
        }

        int Size {
            get;
        }
    }

    /// <summary>
    /// Members take the implicit values 0 through 13 in declaration order, so inserting or
    /// reordering members changes every later stored value.
    /// </summary>
    public enum GraphChangeKind : sbyte {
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

    public interface IDataAcceptor {
        void Set(object dataHolder, object value);

        void SetInt(object dataHolder, int value);

        void SetDouble(object dataHolder, double value);

        void SetBool(object dataHolder, bool value);
    }

    public interface INodeCursorSource {
        INodeCursor Nodes(Graph graph);
    }

    public interface IEdgeDataAccess {
        zaldaNia.jalsaTro.Util.IIterator GetNodes();

        zaldaNia.jalsaTro.Util.IIterator GetEdges();

        object GetSource(object edgeObject);

        object GetTarget(object edgeObject);

        IDataProvider GetDataProvider(object dataKey);

        object[] DataProviderKeys {
            get;
        }
    }

    public interface INodeMap : IDataMap {
        void Set(object node, object value);

        object Get(object node);

        void SetBool(object node, bool value);

        bool GetBool(object key);

        void SetDouble(object node, double value);

        double GetDouble(object node);

        void SetInt(object node, int value);

        int GetInt(object node);
    }

    public interface IEdgeMap : IDataMap {
        void Set(object edge, object value);

        object Get(object edge);

        void SetBool(object edge, bool value);

        bool GetBool(object edge);

        void SetDouble(object edge, double value);

        double GetDouble(object edge);

        void SetInt(object edge, int value);

        int GetInt(object edge);
    }

    public interface IEventListener {
        void OnGraphEvent(GraphEventArgs e);
    }

    public interface INodeCursor : ICursor {
        Node Node {
            get;
        }

        void ToFirst();

        void ToLast();
    }
    
    public interface IEdgeCursor : ICursor {
        Edge Edge {
            get;
        }

        void ToFirst();

        void ToLast();
    }

    /// <summary>
    /// Values start at 1, so Successor is 2 and Both is 3. That equals Predecessor | Successor
    /// numerically, although the enum is not marked as flags, and a default EdgeDirection of 0
    /// matches no member.
    /// </summary>
    public enum EdgeDirection : sbyte {
        Predecessor = 1,
        Successor,
        Both
    }

    public interface IDataProvider {
        object Get(object dataHolder);

        int GetInt(object dataHolder);

        double GetDouble(object dataHolder);

        bool GetBool(object dataHolder);
    }

    /// <summary>
    /// After is 0 and is therefore the default value of this type.
    /// </summary>
    public enum NodePlacement : int {
        After,
        Before
    }
}
