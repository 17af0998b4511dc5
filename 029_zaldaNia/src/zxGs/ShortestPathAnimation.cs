using System;
using System.Windows;
using zaldaNia.Geometry;

namespace zxGs
{
	/// <summary>
	/// Implements <see cref="jVVj"/> to interpolate a node's position along a path.
	/// <remarks>
	///	 The position is interpolated by arc length along the flattened path.
	/// </remarks>
	/// <seealso cref="SlowInSlowOutAnimationUnit"/>
	/// </summary>
	internal class ShortestPathAnimation : jVVj
	{
		readonly dxfu path;
		readonly jxOa node;

		/// <summary>
		///	Initializes a new instance of the <see cref="ShortestPathAnimation"/> class.
		/// </summary>
		/// <param name="node">The node to animate.</param>
		/// <param name="path">The target path of the animation.</param>
		/// <param name="animationDuration">
		///		The total duration of the animation.
		/// </param>
		public ShortestPathAnimation(jxOa node, dxfu path, TimeSpan animationDuration)
		{
			this.node = node;
			this.path = path;
			PreferredDuration = animationDuration;
		}

		/// <inheritdoc />
		public virtual void Initialize()
		{
		}

		/// <inheritdoc />
		public virtual void Animate(double x)
		{
			PointD p = GetPoint(path, x);
			node.X = p.X;
			node.Y = p.Y;
		}

		/// <inheritdoc />
		public virtual void CleanUp()
		{
		}

		/// <inheritdoc />
		public TimeSpan PreferredDuration { get; }

		private static PointD GetPoint(dxfu path, double progress)
		{
			// The length is computed again on every frame, so each call flattens the path twice.
			double totalLength = GetPathLength(path);
			double progressLength = totalLength*progress;

			var segmentIt = new PathIterator(path, 1.0);
			if (!segmentIt.IsDone)
			{
				var source = segmentIt.Source;
				var target = segmentIt.Target;
	  
				double temp = 0.0;
				double accuLength = 0.0;

				while (segmentIt.IsNotDone)
				{
					PointD diff = target - source;
					double l = diff.VectorLength;

					accuLength += l;
					// The first segment whose cumulative share reaches the requested progress
					// contains the point, so progress 0 lands on the path start.
					if (accuLength/totalLength >= progress)
					{
						// temp holds the length before this segment, so this is the fraction of
						// the segment still to walk; a zero-length segment here divides by zero.
						double segmentProgress = (progressLength - temp)/l;
						diff *= segmentProgress;
						return source + diff;
					}

					temp = accuLength;
					segmentIt.Next();
					if (segmentIt.IsNotDone)
					{
						source = segmentIt.Source;
						target = segmentIt.Target;
					}
				}
				// Reached only when rounding leaves the accumulated share below progress, and then
				// yields the last point of the path.
				return target;
			}
			// An empty path has no point to move to, so this is treated as an error.
			throw new Exception("path without any coordinates");
		}


		private static double GetPathLength(dxfu path)
		{
			double length = 0.0;
			PathIterator it = new PathIterator(path, 1.0);
			while (it.IsNotDone)
			{
				length += it.Diff.VectorLength;
				it.Next();
			}
			return length;
		}


		private class PathIterator
		{
			/// <summary>
			/// Holds source x, y at 0 and 1 and target x, y at 2 and 3; null marks that no segment
			/// is left.
			/// </summary>
			private double[] coords = null; // the current and next point - interpreted as a linear segment
			private bool nextOK;
			private readonly dxfu flatPath;
			private readonly dxfu.kx5y pathIterator;


			public PathIterator(dxfu path, double flatness)
			{
				// Curves are flattened to line segments with a flatness of 1.0, so arc length is
				// measured along the polyline.
				this.flatPath = path.PxdZ(flatness);
				pathIterator = flatPath.wxdq();

				coords = null; 
				SetupIterator();
			}

			public bool IsNotDone => coords != null;

			public bool IsDone => !IsNotDone;

			public PointD Source => IsNotDone ? new PointD(coords[0], coords[1]) : PointD.Origin;

			public PointD Target => IsNotDone ? new PointD(coords[2], coords[3]) : PointD.Origin;

			/// <summary>
			/// The non-zero fallback keeps callers dividing by the length away from zero once
			/// iteration has ended.
			/// </summary>
			public PointD Diff => IsNotDone ? Target - Source : new PointD(1.0, 0.0);

			public void Next()
			{
				if (nextOK)
				{
					var space = new double[2];

					// The old target becomes the new source, so consecutive segments share their
					// end points.
					coords[0] = coords[2];
					coords[1] = coords[3];

					pathIterator.GetCurrent(space);
					coords[2] = space[0];
					coords[3] = space[1];

					nextOK = pathIterator.Ox5l();
				}
				else
				{
					coords = null; //no more segments
				}
			}
      
			private void SetupIterator()
			{
				var space = new double[2];

				nextOK = pathIterator.Ox5l();
				if (nextOK)
				{
					coords = new double[4];
					pathIterator.GetCurrent(space);
					coords[0] = space[0];
					coords[1] = space[1];
					// A single coordinate gives no segment, so a second one is needed before
					// coords counts as valid.
					nextOK = pathIterator.Ox5l();
				}
				if (nextOK)
				{
					pathIterator.GetCurrent(space);
					coords[2] = space[0];
					coords[3] = space[1];

					nextOK = pathIterator.Ox5l();

					return;
				}

				//no segments in path, i.e. no coordinates
				coords = null;
			}
		};
	}
}
