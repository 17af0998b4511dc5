using qAP9;
using sqF6;

namespace qAP9
{

	/// <summary>
	/// Class that holds an edge together with its polyline, its shifted
	/// polyline and a crossing point.
	/// </summary>
	internal class EdgeCrossing
	{
		internal EdgeCrossing(zaldaNia.Algorithms.Edge edge, rAp6 path, rAp6 shiftedPath, Phhn crossingPoint)
		{
			this.edge = edge;
			this.path = path;
			this.shiftedPath = shiftedPath;
			this.crossingPoint = crossingPoint;
		}

		/// <summary>
		/// Returns the edge.
		/// </summary>
		internal virtual zaldaNia.Algorithms.Edge GetEdge()
		{
			return this.edge;
		}

		/// <summary>
		/// Returns the polyline.
		/// </summary>
		internal virtual rAp6 GetPath()
		{
			return this.path;
		}

		/// <summary>
		/// Returns the shifted polyline.
		/// </summary>
		internal virtual rAp6 GetShiftedPath()
		{
			return this.shiftedPath;
		}

		/// <summary>
		/// Returns the point where the edges cross each other (if any).
		/// </summary>
		internal virtual Phhn GetCrossingPoint()
		{
			return this.crossingPoint;
		}

		/// <summary>
		/// The edge.
		/// </summary>
		private zaldaNia.Algorithms.Edge edge;
		/// <summary>
		/// The edge polyline.
		/// </summary>
		private readonly rAp6 path;
		/// <summary>
		/// The shifted edge polyline.
		/// </summary>
		private readonly rAp6 shiftedPath;
		/// <summary>
		/// The point where the two edges intersect (if any).
		/// </summary>
		private Phhn crossingPoint;
	}
}
