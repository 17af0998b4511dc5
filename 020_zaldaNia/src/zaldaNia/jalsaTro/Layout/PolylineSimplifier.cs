using System;

using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout
{
	/// <summary>
	/// This algorithm removes unnecessary bends from edges.
	/// </summary>
	/// <remarks>
	/// <para>
	/// The main idea is this: a bend point can be removed
	/// if it is collinear with its predecessor and successor, either with the
	/// original coordinates or with coordinates rounded according to <see cref="Scale"/>.
	/// If <see cref="RemoveStraightOnly"/> is set, the predecessor, bend and successor
	/// coordinates must also be in a monotonic sequence.
	/// </para>
	/// </remarks>
	public class PolylineSimplifier : CoreDelegatingLayouter
	{
		private bool removeStraightOnly = false;
		private double scale = 2.0;

		/// <summary>
		/// Determines the applicability of this algorithm.
		/// </summary>
		/// <returns>true</returns>
		public override bool CanLayout(LayoutGraph graph)
		{
			return true;
		}
		
		/// <summary>
		/// Removes unnecessary bends from edges.
		/// </summary>
		public override void PerformLayout(LayoutGraph graph)
		{
			ApplyCoreLayout(graph);

			Edge edge;
			DoublyLinkedList bends;
			LinkedNode current;
			for(IEdgeCursor ec = graph.GetEdgeCursor(); ec.Ok; ec.Next())
			{
				edge = ec.Edge;
				var path = graph.GetLayout(edge);

				// Edges without bends have nothing to simplify.
				if(path.GetPointCount()>0)
				{
					//iterate over bends of an edge
					bends = new DoublyLinkedList();
					bends.Add(graph.GetSourcePoint(edge));
					for(int i=0,count=path.GetPointCount(); i<count;i++)
					{
						bends.Add(path.GetPoint(i));
					}
					
					bends.Add(graph.GetTargetPoint(edge));
					int maxNum = bends.Count;				
					current = bends.FirstCell;
					
					Point2D p0 = (Point2D) current.Info;
					LinkedNode e0 = current.Previous();
					Point2D p1 = (Point2D) e0.Info;
					LinkedNode e1 = e0.Previous();

					while(e1 != null)
					{
						Point2D p2 = (Point2D) e1.Info;
						LinkedNode next = e1.Previous();
						// The exact coordinates are tested first; the rounded test also catches
						// bends that are off the line only by tiny floating-point noise.
						if(testMonotonic(p0, p1, p2) || testMonotonic(transform(p0), transform(p1), transform(p2)))
						{
							// The removed point is never used as an anchor later, because p0 stays
							// unchanged.
							bends.RemoveCell(e0);
						}
						else
						{
							// The anchor p0 moves only when the middle point is kept, so a run of
							// collinear bends is tested against the same start and collapses to
							// one segment.
							p0 = p1;
						}

						p1 = p2;
						e0 = e1;
						e1 = next;
					}

					// The path is rewritten only when a bend was removed, so unchanged edges keep
					// their path.
					if(maxNum != bends.Count)
					{
						//do not connect to the original source and target so that ports are not
						//changed during undoing that action
						bends.Pop();        //remove original source coord.
						bends.RemoveLast(); //remove original target coord.
						graph.SetPath(edge, bends);	
					}

				}

			}
      
		}

		private bool testMonotonic(Point2D p0, Point2D p1, Point2D p2)
		{
			if (AngleConverter.AreCollinear(p0, p1, p2))
				return YPointAlmostCollinear(p0, p1, p2);
			else
				return false;
		}

		private bool YPointAlmostCollinear(Point2D p0, Point2D p1, Point2D p2)
		{
			if (!removeStraightOnly)
				return true;
			else
				return (p0.XValue > p1.XValue == p1.XValue > p2.XValue && p0.YValue > p1.YValue == p1.YValue > p2.YValue);
		}

		/// <summary>
		/// Rounds the given point according to the current value of <see cref="Scale"/>.
		/// </summary>
		private Point2D transform(Point2D p0)
		{
			//round to a precision that depends on scale
			double multiplier = Math.Pow(10, scale);
			// Scale is the number of decimal digits kept: with Scale 2 the multiplier is 100, so
			// 3.14159 becomes 314.159, rounds to 314 and returns as 3.14.
			double x = MathUtils.Round(p0.X * multiplier) / multiplier;
			double y = MathUtils.Round(p0.Y * multiplier) / multiplier;
			return new Point2D(x, y);
		}

		/// <summary>
		/// Specifies the precision of the algorithm. 
		/// </summary>
		virtual public double Scale
		{
			get
			{
				return scale;
			}
			set
			{
				scale = value;
			}
		}

		virtual public bool RemoveStraightOnly
		{
			get
			{
				return removeStraightOnly;
			}
			set
			{
				removeStraightOnly = value;
			}
		}
	}
}
