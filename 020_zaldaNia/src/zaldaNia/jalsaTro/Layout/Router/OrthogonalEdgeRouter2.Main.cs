// Plain stand-in for the orthogonal edge router's main body and its routing run. Its pieces
// (OrthogonalEdgeRouter2.cs, its .EdgePorts, .EdgePaths, .RouteSearch, .ReroutingAndGridLines,
// .SegmentPlacement, .SegmentSplitting, .GapPatchesAndPathRouting and .HelpersAndNestedClasses
// pieces, Layout.Router.OrthogonalEdgeRouter2.cs) stay out of the
// build: they need the main body's fields and settings and four types (EdgeRouteInfo,
// BendPenaltyInfo, EdgeRouteRequest, NodeSideLists) that no file holds. This file keeps only the
// settings that the built callers (the channel edge router's selective router, the group node
// router stage, the partition layout stage and the stages that find an orthogonal router among
// their cores) read and set; a run lays out the core and leaves the edges' routes as they are.
using System.Reflection;

namespace zaldaNia.jalsaTro.Layout.Router
{
	public partial class OrthogonalEdgeRouter2 : CoreDelegatingLayouter
	{
		private RoutingScope scope = RoutingScope.RouteAllEdges;
		private object selectedEdgesDpKey = LayouterKeys.SelectedEdgesDpKey;
		private object selectedNodesDpKey = LayouterKeys.SelectedNodesDpKey;
		private int minimumDistance;
		private double crossingCost;
		private bool localCrossingMinimization;
		private double centerToSpaceRatio;
		private RouteStrategy bendStrategy;

		/// <summary>Which edges are routed: all, the selected ones, or those at selected nodes.</summary>
		public virtual RoutingScope Scope
		{
			get { return scope; }
			set { scope = value; }
		}

		/// <summary>The key of the data provider that marks the selected edges.</summary>
		public virtual object SelectedEdgesDpKey
		{
			get { return selectedEdgesDpKey; }
			set { selectedEdgesDpKey = value; }
		}

		/// <summary>The key of the data provider that marks the selected nodes.</summary>
		public virtual object SelectedNodesDpKey
		{
			get { return selectedNodesDpKey; }
			set { selectedNodesDpKey = value; }
		}

		/// <summary>The least distance of segments to the other elements of the layout.</summary>
		public virtual int MinimumDistance
		{
			get { return minimumDistance; }
			set { minimumDistance = value; }
		}

		/// <summary>The cost of an edge crossing.</summary>
		public virtual double CrossingCost
		{
			get { return crossingCost; }
			set { crossingCost = value; }
		}

		/// <summary>Whether crossings are reduced locally after routing.</summary>
		public virtual bool LocalCrossingMinimization
		{
			get { return localCrossingMinimization; }
			set { localCrossingMinimization = value; }
		}

		/// <summary>The share of a channel's width kept for the segments routed through its centre, from 0 to 1.</summary>
		public virtual double CenterToSpaceRatio
		{
			get { return centerToSpaceRatio; }
			set { centerToSpaceRatio = System.Math.Max(0.0, System.Math.Min(1.0, value)); }
		}

		/// <summary>How the routes place their bends.</summary>
		public virtual RouteStrategy BendStrategy
		{
			get { return bendStrategy; }
			set { bendStrategy = value; }
		}

		/// <summary>
		/// Sets the public writable property of the given name, if this router has one that takes
		/// the value; returns whether it did.
		/// </summary>
		public virtual bool TrySetProperty(string name, object value)
		{
			PropertyInfo property = GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
			if (property == null || !property.CanWrite || (value != null && !property.PropertyType.IsInstanceOfType(value)))
			{
				return false;
			}
			property.SetValue(this, value, null);
			return true;
		}

		public override bool CanLayout(LayoutGraph graph)
		{
			return CanApplyCoreLayout(graph);
		}

		public override void PerformLayout(LayoutGraph graph)
		{
			ApplyCoreLayout(graph);
		}
	}
}
