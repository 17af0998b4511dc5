using System;
using System.Collections.Generic;

namespace zaldaNia.Algorithms
{
	/// <summary>
	/// This class deals with the styling of the orthogonal edges, including calculation of their internal paths.
	/// </summary>
	internal abstract class AbstractOrthogonalRouter : OrthogonalRouter
	{
		private bool useRounding;
		private double minimalDistance = 25;
		private double minimalBendAngle = 5;
		private double minCos;
		protected bool KeepHandover = true;

		/// <summary>
		/// Creates a new instance of <see cref="AbstractOrthogonalRouter"/>.
		/// </summary>
		public AbstractOrthogonalRouter()
		{
			minCos = Math.Cos(minimalBendAngle*Math.PI/180.0);
		}

		#region Public methods
		/// <summary>
		/// Calculates the path of the polyline edge in the
		/// new positions given in <code>ports</code>.
		/// </summary>
		/// <param name="path">The polyline path holding the relative bend coordinates.</param>
		/// <param name="ports">The port assignments for the edges.</param>
		/// <returns>A new path specifying the new endpoints of each segment.</returns>
		public abstract IList<object> CalculatePath(IList<object> path, EdgePort[] ports);

		/// <summary>
		/// Indicates whether the corners of the path are rounded using the radii of the ports.
		/// </summary>
		public virtual bool UseRounding
		{
			get
			{
				return useRounding;
			}
			set
			{
			useRounding = value;
			}
		}


		/// <summary>
		/// Gets or set the minimal distance used when inserting bends at a node.
		/// </summary>
		public virtual double MinimalDistance
		{
			get
			{
				return minimalDistance;
			}
			set
			{
				minimalDistance = value;
			}
		}

		/// <summary>
		/// Gets or sets the minimal bend angle. Points whose adjacent segments enclose an angle
		/// smaller than this value are removed from the path.
		/// </summary>
		public virtual double MinimalBendAngle
		{
			get
			{
				return minimalBendAngle;
			}
			set
			{
				if (value < 0)
				{
					throw new ArgumentException("Minimal Bend Angle must be positive");
				}
				if (value > 90)
				{
					throw new ArgumentException("Minimal Bend Angle must not be bigger the 90");
				}
				minimalBendAngle = value;
				minCos = Math.Cos(minimalBendAngle * Math.PI / 180.0);
			}
		}
		#endregion

		#region Template methods
		/// <summary>
		/// Calculates the full path from relative points.
		/// </summary>
		/// <remarks>
		/// Each section is placed at the offset of its port. Depending on the rounding settings
		/// additional points are inserted, and overlapping points are removed afterwards.
		/// </remarks>
		protected virtual OrthogonalPath ToAbsolutePath(IList<object> path, EdgePort[] ports)
		{
			OrthogonalPath newPath = new OrthogonalPath();
			EdgeSection last = null;
			System.Collections.IEnumerator coords = path.GetEnumerator();
			while (coords.MoveNext()) {
				EdgeSection c = (EdgeSection) coords.Current;
				int portIndex = c.sourcePort;
				double offset = ports[portIndex].Offset;
				double y = c.getY();
				double radii = UseRounding ? ports[portIndex].Radii : 0;
				if (last != null)
				{
				  if (UseRounding && (!KeepHandover || last.sourcePort > 0) && System.Math.Abs(y - last.getY()) > 0.0001)
				  {
					// absolute position of the previous segment
					double lastPortOffset = ports[last.sourcePort].Offset;
					double lastRadii = ports[last.sourcePort].Radii;
					double lastX = (last.sourcePort > portIndex) ? (lastPortOffset - lastRadii) : (lastPortOffset + lastRadii);
					newPath.Add(new QuadTree.Tuple(lastX, last.getY()));
				  }
				  // if the segment is a vertical segment then we add another point for the
				  // hand over to the next edge
				  if (last.sourcePort == portIndex)
				  {
					double nextX;
					if (portIndex + 1 < ports.Length)
					{
					  double nextRadii = UseRounding ? ports[portIndex + 1].Radii : 0;
					  double nextOffset = ports[portIndex + 1].Offset;
					  nextX = (offset + radii + nextOffset - nextRadii) / 2;
					}
					else if (portIndex > 0)
					{
					  double laststRadii = UseRounding ? ports[portIndex - 1].Radii : 0;
					  double laststOffset = ports[portIndex - 1].Offset;
					  nextX = offset + radii + (offset - radii - laststOffset - laststRadii) / 2;
					}
					else
					{
					  nextX = offset + radii + MinimalDistance;
					}
					double lasty = last.getY();

					bool down = QuadTree.Tuple.lessThanYOrRoughlyEqual(lasty, y);
					double mid = QuadTree.Tuple.distanceY(lasty, y, down) / 2;
					double midy = QuadTree.Tuple.yFromDistance(lasty + mid);

					newPath.Add(new QuadTree.Tuple(nextX, midy));
				  }
				  // if the segment is not the same as the previous segment then two points
				  // of the last segment need to deal with the rounding
				  if (UseRounding && System.Math.Abs(y - last.getY()) > 0.0001)
				  {
					if ((portIndex == last.sourcePort))
					{
						newPath.Add(new QuadTree.Tuple(offset + radii, y));
					}
					else
					{
					  if (!KeepHandover || (last.sourcePort > 0 && portIndex > 0))
					  {
					// we have to find out whether this segment is to the right or to the
					// left of the edge node(s)
					  double xCoord = (last.sourcePort < portIndex) ? (offset - radii) : (offset + radii);
					  newPath.Add(new QuadTree.Tuple(xCoord, y));
					}
				  }
				}
			  }
			  newPath.Add(new QuadTree.Tuple(offset, y));
			  last = c;
			}

			// 2nd pass: check for / remove overlapping segments
			if (newPath.Count > 2)
			{
			  ListCell node = newPath.First;
			  double anY = ((QuadTree.Tuple) node.Info).Y;
			  double anX = ((QuadTree.Tuple) node.Info).X;

			  ListCell last1 = node.Next();
			  double lastY = ((QuadTree.Tuple) last1.Info).Y;

			  if (anX == 0) {
				anY = lastY;
			  }

			  for (ListCell act = last1.Next(); act != null; act = act.Next())
			  {
				double actY = ((QuadTree.Tuple) act.Info).Y;
				  if (System.Math.Abs(anY - lastY) < 0.0001 && (System.Math.Abs(lastY - actY) < 0.0001))
				  {
					// both overlap
					newPath.Remove(last1);
				  }
				  else
				  {
					anY = lastY;
				  }

				last1 = act;
				lastY = actY;
			  }
			}

			return newPath;
		  }

		  /// <summary>
		  /// Removes the points of the given path whose adjacent segments are (nearly) collinear.
		  /// </summary>
		  /// <remarks>
		  /// A point is removed if the cosine of the angle between its incoming and outgoing segment
		  /// is bigger than the cosine of <see cref="MinimalBendAngle"/>.
		  /// </remarks>
		protected virtual void RemoveCollinearPoints(OrthogonalPath path)
		{
			if (path.Count > 2)
			{
			ListCell firstCell = path.First;
			PathPoint first = (PathPoint) firstCell.Info;
			ListCell middleCell = firstCell.Next();
			PathPoint middle = (PathPoint) middleCell.Info;
			double xCoord = first.X - middle.X;
			double yCoord = first.Y - middle.Y;

			for (ListCell lastCell = middleCell.Next(); lastCell != null; lastCell = lastCell.Next())
			{
				PathPoint last = (PathPoint) lastCell.Info;
				double x1 = middle.X - last.X;
				double y1 = middle.Y - last.Y;

				// check if the segments are collinear enough to drop the point between them.
				double cos = (x1 * xCoord + y1 * yCoord)/(Math.Sqrt(x1 * x1 + y1 * y1) * Math.Sqrt(xCoord * xCoord + yCoord * yCoord));
				if (cos > minCos)
				{
					// remove unnecessary point
					path.Remove(middleCell);
					xCoord = first.X - last.X;
					yCoord = first.Y - last.Y;
				}
				else
				{
					first = middle;
					xCoord = x1;
					yCoord = y1;
				}

				middleCell = lastCell;
				middle = last;
			}
		  }
		}
		#endregion
	}
}
