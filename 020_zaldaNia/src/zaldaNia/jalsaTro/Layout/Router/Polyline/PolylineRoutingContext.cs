using zaldaNia.jalsaTro.Util;
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout.Grouping;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	/// <summary>
	/// Stores the dynamic data of a layout run.
	/// </summary>
	public class PolylineRoutingContext
	{
		private readonly EdgeRouter edgeRouter;
		
		private readonly LayoutGraph graph;

		private readonly GroupHierarchy grouping;

		private IEdgeMap edgeInfoMap;

		private long startTime;

		/// <summary>
		/// Creates a new PolylineRoutingContext instance for the given input data.
		/// </summary>
		/// <param name="graph">the given graph.</param>
		/// <param name="grouping">the given grouping information.</param>
		/// <param name="edgeRouter">the configuration of the edge routing.</param>
		public PolylineRoutingContext(LayoutGraph graph, GroupHierarchy grouping, EdgeRouter edgeRouter)
		{
			this.graph = graph;
			this.grouping = grouping;
			this.edgeRouter = edgeRouter;
		}
		

		/// <summary>
		/// Returns the input graph to be routed.
		/// </summary>
		/// <value>a <code>LayoutGraph</code> instance.</value>
		public virtual LayoutGraph Graph
		{
			get { return this.graph; }
		}

		
		/// <summary>
		/// Returns the grouping of the input graph.
		/// </summary>
		/// <value> a <code>GroupHierarchy</code> instance.</value>
		public virtual GroupHierarchy Grouping
		{
			get { return this.grouping; }
		}

		/// <summary>
		/// Returns the <code>EdgeRouter</code> configuration instance.
		/// </summary>
		public virtual EdgeRouter Edgerouter
		{
			get { return this.edgeRouter; }
		}

		
		/// <summary>
		/// Stores the time at the beginning of the layout run.
		/// </summary>
		/// <param name="startTime">time at the beginning of the layout run in millis.</param>
		internal virtual void SetStartTime(long startTime)
		{
			this.startTime = startTime;
		}
		
		/// <summary>
		/// Returns the amount of time left before the routing process must be terminated.
		/// </summary>
		/// <value>the upper bound for the routing time in ms.</value>
		public virtual long RestOfComputingTime
		{
			get
			{
				// Elapsed time since SetStartTime; if SetStartTime was never called the start is
				// zero, so the elapsed value is the whole clock reading and the budget comes out
				// as zero.
				long executionDuration = MathUtils.CurrentTimeMillis() - this.startTime;
				// Clamped at zero so callers never see a negative budget once the maximum duration
				// is exceeded, e.g. maximum 500 and elapsed 620 gives 0, not -120.
				return Math.Max(0, this.edgeRouter.MaximumDuration - executionDuration);
			}
		}

		/// <summary>
		/// Returns the general edge information for the given edge.
		/// </summary>
		internal virtual CellLocator GetEdgeInfo(Edge edge)
		{
			// Triggers the one-time fill of the map on the first call.
			return (CellLocator)this.EdgeInfoMap.Get(edge);
		}



		private IEdgeMap EdgeInfoMap
		{
			get
			{
				// Built lazily on first access and never rebuilt, so edges added to the graph
				// after this point get no entry and GetEdgeInfo returns null for them.
				if (edgeInfoMap == null)
				{
					// An index map is keyed by edge index, so the edge indices must stay stable
					// for the lifetime of this context.
					this.edgeInfoMap = MapFactory.CreateHashedEdgeMap();
					IEdgeCursor ec = this.graph.GetEdgeCursor();
					while (ec.Ok)
					{
						Edge edge = ec.Edge;
						// One CellLocator per edge, created up front so later lookups only read
						// the map.
						this.edgeInfoMap.Set(edge, new CellLocator(edge));
						ec.Next();
					}
				}

				return this.edgeInfoMap;
			}
		}
		
	}
}
