/*
 * Widens the left and right node borders that a wrapped coordinate assignment reads, so that each
 * node's label boxes fit inside them. During DoLayout the graph's two border data providers are
 * swapped for BorderOffsetMap wrappers. Each wrapper combines the original border value with the
 * label overhang computed by GetBorderOffset. The original providers are put back once the wrapped
 * layout returns or throws. The graph field is set only for that call, because GetBorderOffset
 * reads from it, and the property setters only forward to the wrapped instance.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
/// <summary>
/// Enlarges the left and right node borders seen by the decorated coordinate assignment
/// so that the labels of each node fit within them.
/// </summary>
public class BorderDistanceDecorator : ICoordinateAssignment
{
	private ICoordinateAssignment decoratedInstance;
	/// <summary>
	/// Holds the graph only while DoLayout runs; GetBorderOffset fails if it is called at any other
	/// time.
	/// </summary>
	private LayoutGraph graph;

	public BorderDistanceDecorator(
		ICoordinateAssignment inner
	)
	{
		decoratedInstance = inner;
	}

	/// <summary>
	/// Replaces the node border providers for the time of the decorated layout
	/// and restores them afterwards.
	/// </summary>
	public virtual void DoLayout(LayoutGraph graph, NodeList[] layerList, IDataAccessor layerID)
	{
		IDataAccessor leftSegment;
		IDataAccessor rightSegment;
		// The original providers are kept so the finally block can restore them. Either may be
		// null, which GetDouble treats as a border of 0.
		IDataAccessor leftNeeded = new BorderOffsetMap(this, leftSegment = graph.GetDataProvider(HierarchicDrawerKeys.NodeBorderLeft), true);
		IDataAccessor rightNeeded = new BorderOffsetMap(this, rightSegment = graph.GetDataProvider(HierarchicDrawerKeys.NodeBorderRight), false);

		// Must be set before the wrapped layout runs, because the wrappers call GetBorderOffset
		// through this instance.
		this.graph = graph;
		graph.AddDataProvider(HierarchicDrawerKeys.NodeBorderLeft, leftNeeded);
		graph.AddDataProvider(HierarchicDrawerKeys.NodeBorderRight, rightNeeded);
		try
		{
			decoratedInstance.DoLayout(graph, layerList, layerID);
		}
		finally
		{
			this.graph = null;
			graph.AddDataProvider(HierarchicDrawerKeys.NodeBorderLeft, leftSegment);
			graph.AddDataProvider(HierarchicDrawerKeys.NodeBorderRight, rightSegment);
		}
	}

	/// <summary>
	/// Returns how far the label boxes reach beyond the node box on one side, never below 0.
	/// Example: a node at X 100 with width 50 and a label at X 80 with width 100 give 20 on the
	/// left and 180 − 150 = 30 on the right. With no labels the result is 0.
	/// </summary>
	protected internal virtual double GetBorderOffset(Node node, bool left)
	{
		NodeLayout box = this.graph.GetNodeLayout(node);
		NodeBorder[] subs = this.graph.GetLabelLayouts(node);
		if (subs != null && subs.Length > 0)
		{
			double neededSpace = 0;
			for (int i = 0; i < subs.Length; i++)
			{
				NodeBorder sub = subs[i];
				RectangleD geo = sub.Box;
				if (left)
				{
					neededSpace = Math.Max(neededSpace, box.X - geo.X);
				}
				else
				{
					neededSpace = Math.Max(neededSpace, (geo.X + geo.Width) - (box.X + box.Width));
				}
			}
			return neededSpace;
		}
		return 0;
	}

	#region Properties
	public virtual INodeMap DummyMap
	{
		set
		{
			decoratedInstance.DummyMap = value;
		}
	}



	public virtual double MinimalEdgeDistance
	{
		set
		{
			decoratedInstance.MinimalEdgeDistance = value;
		}
	}



	public virtual double MinimalLayerDistance
	{
		set
		{
			decoratedInstance.MinimalLayerDistance = value;
		}
	}



	public virtual double MinimalMultiEdgeDistance
	{
		set
		{
			decoratedInstance.MinimalMultiEdgeDistance = value;
		}
	}



	public virtual double MinimalNodeDistance
	{
		set
		{
			decoratedInstance.MinimalNodeDistance = value;
		}
	}

	#endregion

	internal sealed class BorderOffsetMap : IDataAccessor
	{
		internal IDataAccessor inner;
		internal bool isLeft;
		private readonly BorderDistanceDecorator owner;

		internal BorderOffsetMap(BorderDistanceDecorator owner, IDataAccessor inner, bool isLeft)
		{
			this.owner = owner;
			this.inner = inner;
			this.isLeft = isLeft;
		}

		public object Get(object dataHolder)
		{
			return inner.Get(dataHolder);
		}

		public bool GetBool(object dataHolder)
		{
			return inner.GetBool(dataHolder);
		}

		public double GetDouble(object dataHolder)
		{
			// The larger of the original border and the label overhang wins, so borders only grow.
			// Only this getter is adjusted; the other getters pass straight through.
			return Math.Max(inner != null ? inner.GetDouble(dataHolder) : 0, owner.GetBorderOffset((Node) dataHolder, isLeft));
		}

		public int GetInt(object dataHolder)
		{
			return inner.GetInt(dataHolder);
		}
	}
}
}
