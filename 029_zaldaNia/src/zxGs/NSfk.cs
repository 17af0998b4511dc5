/*
 * Represents a snap line along one segment of an edge and records the segment's endpoints, its
 * unit direction, a distance and the segment index. The base SnapLine receives the Center snap
 * type, the edge-segment resource key and the segment midpoint as its coordinates. The from and to
 * points bound the line separately from the segment. SegmentCount and the two optional points
 * start unset and are filled in later through their setters.
 */
namespace zxGs
{
	using System.Windows;
	using System.Windows.Media;
	using zaldaNia.Canvas;
	using zaldaNia.Controls;
	using zaldaNia.Controls.Input;
	using zaldaNia.Geometry;
	using zaldaNia.Graph;
	using zaldaNia.Graph.LabelModels;
	using zaldaNia.Graph.Styles;

	public class NSfk : zaldaNia.Controls.Input.SnapLine
	{
		private txO9 edge;

		private zaldaNia.Geometry.PointD direction;

		private double distance;

		private int segmentIndex;

		private int segmentCount;

		private zaldaNia.Geometry.PointD segmentStart;

		private zaldaNia.Geometry.PointD segmentEnd;

		/// <summary>
		/// These stay null until jSdw and PSdV assign them.
		/// </summary>
		private zaldaNia.Geometry.PointD? firstPoint;

		private zaldaNia.Geometry.PointD? secondPoint;

		/// <summary>
		/// Short form: the segment is from-to itself, with no tag and weight 1.0.
		/// </summary>
		public NSfk([Fxfb] txO9 edge, zaldaNia.Geometry.PointD from, zaldaNia.Geometry.PointD to, double distance, int segmentIndex) : this(edge, from, to, from, to, distance, segmentIndex, null, 1.0)
		{
		}

		/// <summary>
		/// For example, start (0,0) and end (10,0) give base coordinates (5,0) and direction (1,0).
		/// </summary>
		public NSfk([Fxfb] txO9 edge, zaldaNia.Geometry.PointD from, zaldaNia.Geometry.PointD to, zaldaNia.Geometry.PointD start, zaldaNia.Geometry.PointD end, double distance, int segmentIndex, [CanBeNull] object tag, double weight) : base(fV7G.Center, zaldaNia.Controls.Input.SnapLine.SnapLineEdgeSegmentKey, (start + end) / 2.0, from, to, tag, weight)
		{
			Edge = edge;
			SetSegmentStart(start);
			SetSegmentEnd(end);
			SetDirection((end - start).Normalized);
			Distance = distance;
			SegmentIndex = segmentIndex;
			// -1 marks the count as not yet known; only code in the same assembly can set it.
			SegmentCount = -1;
		}

		[Fxfb]
		public txO9 Edge
		{
			get
			{
				return edge;
			}
			private set
			{
				edge = value;
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public zaldaNia.Geometry.PointD ESfp()
		{
			return direction;
		}

		[System.Runtime.CompilerServices.SpecialName]
		private void SetDirection(zaldaNia.Geometry.PointD value)
		{
			direction = value;
		}

		public double Distance
		{
			get
			{
				return distance;
			}
			private set
			{
				distance = value;
			}
		}

		public int SegmentIndex
		{
			get
			{
				return segmentIndex;
			}
			private set
			{
				segmentIndex = value;
			}
		}

		internal int SegmentCount
		{
			get
			{
				return segmentCount;
			}
			set
			{
				segmentCount = value;
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public zaldaNia.Geometry.PointD mSft()
		{
			return segmentStart;
		}

		[System.Runtime.CompilerServices.SpecialName]
		private void SetSegmentStart(zaldaNia.Geometry.PointD value)
		{
			segmentStart = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public zaldaNia.Geometry.PointD ASdW()
		{
			return segmentEnd;
		}

		[System.Runtime.CompilerServices.SpecialName]
		private void SetSegmentEnd(zaldaNia.Geometry.PointD value)
		{
			segmentEnd = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public zaldaNia.Geometry.PointD? oSdc()
		{
			return firstPoint;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void jSdw(zaldaNia.Geometry.PointD? value)
		{
			firstPoint = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public zaldaNia.Geometry.PointD? YSd3()
		{
			return secondPoint;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void PSdV(zaldaNia.Geometry.PointD? value)
		{
			secondPoint = value;
		}
	}
}
