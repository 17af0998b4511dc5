/*
 * Declares the shared contracts of the graph algorithms. Cursors walk nodes and edges one step at
 * a time. Maps and accessors read and write int, double, bool or object values keyed by a graph
 * element. A listener receives graph events. A host exposes node and edge objects, their
 * endpoints, and data accessors looked up by key. None of these types holds code: implementers
 * supply the behavior and callers depend only on these signatures.
 */
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Algorithms
{
	public interface IDataAccessor
	{
		object Get(object dataHolder);
		int GetInt(object dataHolder);
		double GetDouble(object dataHolder);
		bool GetBool(object dataHolder);
	}

	/// <summary>
	/// After has the value 0, so a default-initialized RelativePlacement is After, not Before.
	/// </summary>
	public enum RelativePlacement : int
	{
		Before = 1,
		After = 0,
	}

	public interface IEdgeCursor : ICursor
	{
		Edge Edge { get; }
		void NextCyclic();
		void PreviousCyclic();
	}

	/// <summary>
	/// The pre and post variants of one change sit on adjacent numbers, for example PreNodeRemoval
	/// 2 and PostNodeRemoval 3, and the sbyte base keeps every value in one byte.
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

	public interface IGraphListener
	{
		void OnGraphEvent(GraphEvent e);
	}

	public interface IDataWriter
	{
		void Set(object dataHolder, object value);
		void SetInt(object dataHolder, int value);
		void SetDouble(object dataHolder, double value);
		void SetBool(object dataHolder, bool value);
	}

	public enum AdjacencyType : sbyte
	{
		Predecessor = 1,
		Successor = 2,
		/// <summary>
		/// Both equals Predecessor | Successor, since 1 | 2 = 3, even though the enum has no Flags
		/// attribute.
		/// </summary>
		Both = 3,
	}

	public interface IEdgeMap : DoubleDataProvider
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

	public interface ICursor
	{
		/// <summary>
		/// Current and the typed properties of derived cursors are only meaningful while Ok is
		/// true, which is why walks test Ok before each step.
		/// </summary>
		bool Ok { get; }
		void Next();
		void Previous2();
		void Reset2();
		void SeekToEnd();
		object Current { get; }
		int Size { get; }
	}

	public interface INodeCursorProvider
	{
		INodeCursor Nodes(Graph graph);
	}

	public interface INodeCursor : ICursor
	{
		Node Node { get; }
		void NextCyclic();
		void PreviousCyclic();
	}

	public interface INodeMap : DoubleDataProvider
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

	public interface IDataProviderHost
	{
		IIterator GetNodeObjects();
		IIterator GetEdgeObjects();
		object GetSource(object edgeObject);
		object GetTarget(object edgeObject);
		IDataAccessor GetDataProvider(object dataKey);
		object[] DataProviderKeys { get; }
	}
}
