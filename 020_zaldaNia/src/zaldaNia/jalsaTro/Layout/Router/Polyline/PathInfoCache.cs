/*
 * Caches route objects for edges, keyed either by a search path or by the edge itself. SetEdgePath
 * links an edge to a path, so later lookups for that edge return the route shared by that path.
 * SetEdgePathInfo stores a route for an edge directly. Unselected edges with neither get a route
 * built from the edge on first request. The overlapping-segments flag is only stored and read back
 * here.
 */
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	/// <summary>
	/// Helper object that holds the edge specific layout data.
	/// </summary>
	public class PathInfoCache
	{
		private readonly PolylineRoutingContext configuration;
		private readonly IEdgeMap paths;
		private readonly HashMapping edgeInfos;
		private readonly IEdgeMap actualInfos;
		private readonly IEdgeMap selectedInfos;
	
		private bool hasOverlappingSegments;

		public PathInfoCache(PolylineRoutingContext configuration)
		{
			this.configuration = configuration;
			this.paths = MapFactory.CreateHashedEdgeMap();
			this.edgeInfos = new HashMapping();
			this.actualInfos = MapFactory.CreateHashedEdgeMap();
			this.selectedInfos = MapFactory.CreateHashedEdgeMap();
		}


		public virtual PolylineEdgeRoute2 GetPathInfo(Path path)
		{
			// Routes are created lazily and reused, so repeated calls with the same path return
			// the same object.
			PolylineEdgeRoute2 edgeInfo = (PolylineEdgeRoute2) edgeInfos.Get(path);
			if (edgeInfo == null)
			{
				edgeInfo = new PolylineEdgeRoute2(path, this.configuration);
				edgeInfos.Put(path, edgeInfo);
			}
			return edgeInfo;
		}

		public virtual PolylineEdgeRoute2 GetPathInfo(Edge edge)
		{
			// A path registered via SetEdgePath takes precedence over a route stored with
			// SetEdgePathInfo.
			Path path = GetPath(edge);
			PolylineEdgeRoute2 edgeInfo = null;
			if (path != null)
			{
				edgeInfo = (PolylineEdgeRoute2)edgeInfos.Get(path);
				if (edgeInfo == null)
				{
					edgeInfo = new PolylineEdgeRoute2(path, this.configuration);
					edgeInfos.Put(path, edgeInfo);
				}
			}
			else if (this.actualInfos.Get(edge) != null)
			{
				return (PolylineEdgeRoute2)this.actualInfos.Get(edge);
			}
			else if (!this.configuration.Edgerouter.IsSelected(edge, edge.Graph))
			{
				edgeInfo = (PolylineEdgeRoute2)this.selectedInfos.Get(edge);
				if (edgeInfo != null)
				{
					return edgeInfo;
				}
				else
				{
					// Built from the edge itself and cached, so later calls for this edge return
					// this same object.
					edgeInfo = new PolylineEdgeRoute2(edge, this.configuration);
					this.selectedInfos.Set(edge, edgeInfo);
				}
			}

			return edgeInfo; 
	
		}

		public virtual void SetEdgePath(Edge edge, Path path)
		{
			paths.Set(edge, path);
		}

		public virtual Path GetPath(Edge edge)
		{
			return (Path)paths.Get(edge);
		}

		/// <summary>
		/// Stores the general edge information for the given edge.
		/// </summary>
		internal virtual void SetEdgePathInfo(Edge edge, PolylineEdgeRoute2 edgeInfo)
		{
			this.actualInfos.Set(edge, edgeInfo);
		}

		internal virtual bool HasOverlappingSegments()
		{
			return this.hasOverlappingSegments;
		}

		internal virtual void SetHasOverlappingSegments(bool hasOverlappingSegments)
		{
			this.hasOverlappingSegments = hasOverlappingSegments;
		}
	}
}
