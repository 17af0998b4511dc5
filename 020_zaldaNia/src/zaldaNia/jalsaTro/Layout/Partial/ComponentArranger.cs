using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Partial
{
	/// <summary>
	/// Moves one component of the partial layouter to a free place near where it is meant to go: the center its placer
	/// proposed (the first point of its <see cref="RouteResult"/>), else its current center. Placed nodes marked as
	/// obstacles (grown by the minimal node distance) and the placement's obstacle rectangles must not be overlapped,
	/// the placement's area must hold the component, and with a flow direction the component does not move up (the
	/// layouter runs in the top-to-bottom orientation). Candidate centers are tried nearest first: the wanted center,
	/// then for each obstacle a candidate overlaps, the centers that touch that obstacle on its four sides. Of the
	/// candidates tried (at most the sample count and the maximal iterations, within the maximal duration) the one
	/// with the fewest overlapped obstacles wins, then one that keeps the wanted x or y where node alignment is
	/// considered, then one whose bounds no fixed edge's route crosses, then the nearest. With packing the winner is
	/// moved back towards the wanted center as far as it stays as good. Only the component's nodes move (with the
	/// bends of the edges between them); fixed nodes never move. Written from its caller, PartialLayouter.
	/// </summary>
	public class ComponentArranger
	{
		private const double Epsilon = 0.000001;

		private int minimalNodeDistance;
		private bool considerNodeAlignment;
		private bool incremental;
		private bool packComponents;
		private bool respectFixedNodes = true;
		private int maximalIterations = int.MaxValue;
		private int sampleCount = 500;
		private long maximalDuration = long.MaxValue;

		public virtual void SetMinimalNodeDistance(int distance)
		{
			this.minimalNodeDistance = distance;
		}

		public virtual void SetConsiderNodeAlignment(bool considerNodeAlignment)
		{
			this.considerNodeAlignment = considerNodeAlignment;
		}

		/// <summary>Whether the component starts from where it is (the only mode the layouter sets).</summary>
		public virtual void SetIncremental(bool incremental)
		{
			this.incremental = incremental;
		}

		public virtual void SetPackComponents(bool packComponents)
		{
			this.packComponents = packComponents;
		}

		/// <summary>Whether the placed nodes marked as obstacles are kept clear of.</summary>
		public virtual void SetRespectFixedNodes(bool respectFixedNodes)
		{
			this.respectFixedNodes = respectFixedNodes;
		}

		public virtual void SetMaximalIterations(int maximalIterations)
		{
			this.maximalIterations = maximalIterations;
		}

		public virtual void SetSampleCount(int sampleCount)
		{
			this.sampleCount = sampleCount;
		}

		/// <summary>The time in milliseconds the search for one component may take.</summary>
		public virtual void SetMaximalDuration(long maximalDuration)
		{
			this.maximalDuration = maximalDuration;
		}

		/// <summary>
		/// The arranger itself never grows a group to make room (nothing in this version enables it); the layouter's
		/// own fixed group resizing does.
		/// </summary>
		public virtual bool IsGroupResizingAllowed()
		{
			return false;
		}

		public virtual void PlaceComponent(LayoutGraph graph, IDataAccessor obstacleNodes, IDataAccessor fixedEdges, NodeList component, ComponentPlacement placement, RouteResult route, bool considerDirection)
		{
			long start = MathUtils.CurrentTimeMillis();
			INodeMap members = MapFactory.CreateHashedNodeMap();
			INodeCursor memberCursor = component.Nodes();
			while (memberCursor.Ok)
			{
				members.SetBool(memberCursor.Node, true);
				memberCursor.Next();
			}
			RectangleBase bounds = LayoutHelper.GetBoundingBox(graph, component.Nodes());
			double width = bounds.Width;
			double height = bounds.Height;
			RectangleD area = placement != null ? placement.Area : null;
			Point2D wanted = new Point2D(bounds.CenterX, bounds.CenterY);
			if (incremental && route != null && route.Count > 0)
			{
				wanted = ((LineSegment)route.First).FirstEndPoint;
			}
			wanted = Clamp(wanted, width, height, area);

			ObjectList obstacles = new ObjectList();
			if (respectFixedNodes)
			{
				INodeCursor nodeCursor = graph.GetNodeCursor();
				while (nodeCursor.Ok)
				{
					Node node = nodeCursor.Node;
					if (!members.GetBool(node) && obstacleNodes.GetBool(node))
					{
						RectangleD nodeBounds = graph.GetBounds(node);
						obstacles.Add(new RectangleD(nodeBounds.X - minimalNodeDistance, nodeBounds.Y - minimalNodeDistance, nodeBounds.Width + 2 * minimalNodeDistance, nodeBounds.Height + 2 * minimalNodeDistance));
					}
					nodeCursor.Next();
				}
			}
			if (placement != null)
			{
				obstacles.AddAll(placement.Obstacles);
			}
			ObjectList segments = new ObjectList();
			IEdgeCursor edgeCursor = graph.GetEdgeCursor();
			while (edgeCursor.Ok)
			{
				Edge edge = edgeCursor.Edge;
				if (fixedEdges != null && fixedEdges.GetBool(edge) && !members.GetBool(edge.Source) && !members.GetBool(edge.Target))
				{
					ILineSegmentCursor segmentCursor = graph.GetPath(edge).GetLineSegments();
					while (segmentCursor.Ok)
					{
						segments.Add(segmentCursor.LineSegment);
						segmentCursor.Next();
					}
				}
				edgeCursor.Next();
			}

			System.Collections.Generic.List<Point2D> open = new System.Collections.Generic.List<Point2D>();
			System.Collections.Generic.HashSet<Point2D> seen = new System.Collections.Generic.HashSet<Point2D>();
			open.Add(wanted);
			seen.Add(wanted);
			Point2D best = wanted;
			int[] bestScore = null;
			int limit = Math.Max(1, Math.Min(sampleCount, maximalIterations));
			for (int tried = 0; tried < limit && open.Count > 0; tried++)
			{
				if (tried > 0 && MathUtils.CurrentTimeMillis() - start > maximalDuration)
				{
					break;
				}
				int nearest = 0;
				for (int i = 1; i < open.Count; i++)
				{
					if (open[i].DistanceTo(wanted) < open[nearest].DistanceTo(wanted))
					{
						nearest = i;
					}
				}
				Point2D candidate = open[nearest];
				open.RemoveAt(nearest);
				ObjectList overlapped = new ObjectList();
				int[] score = Score(candidate, wanted, width, height, obstacles, segments, overlapped);
				if (bestScore == null || Compare(score, bestScore) < 0)
				{
					best = candidate;
					bestScore = score;
					if (score[0] == 0 && score[1] == 0 && score[2] == 0)
					{
						break;
					}
				}
				ICursor cursor = overlapped.Cursor();
				while (cursor.Ok)
				{
					RectangleD obstacle = (RectangleD)cursor.Current;
					Point2D[] next =
					{
						new Point2D(obstacle.X - width / 2d, candidate.Y),
						new Point2D(obstacle.X + obstacle.Width + width / 2d, candidate.Y),
						new Point2D(candidate.X, obstacle.Y - height / 2d),
						new Point2D(candidate.X, obstacle.Y + obstacle.Height + height / 2d)
					};
					foreach (Point2D point in next)
					{
						Point2D clamped = Clamp(point, width, height, area);
						if ((!considerDirection || clamped.Y >= wanted.Y - Epsilon) && seen.Add(clamped))
						{
							open.Add(clamped);
						}
					}
					cursor.Next();
				}
			}
			if (packComponents && bestScore != null)
			{
				// Halves the way back to the wanted center while the place stays as good.
				double low = 0d;
				double high = 1d;
				for (int step = 0; step < 10; step++)
				{
					double middle = (low + high) / 2d;
					Point2D point = new Point2D(best.X + (wanted.X - best.X) * middle, best.Y + (wanted.Y - best.Y) * middle);
					if (Compare(Score(point, wanted, width, height, obstacles, segments, null), bestScore) <= 0)
					{
						low = middle;
					}
					else
					{
						high = middle;
					}
				}
				best = new Point2D(best.X + (wanted.X - best.X) * low, best.Y + (wanted.Y - best.Y) * low);
			}
			LayoutHelper.MoveSubgraph(graph, component.Nodes(), best.X - bounds.CenterX, best.Y - bounds.CenterY);
		}

		/// <summary>Overlapped obstacles, whether alignment is lost, and crossed fixed edge segments, in this order of weight.</summary>
		private int[] Score(Point2D center, Point2D wanted, double width, double height, ObjectList obstacles, ObjectList segments, ObjectList overlapped)
		{
			double x = center.X - width / 2d;
			double y = center.Y - height / 2d;
			int overlaps = 0;
			ICursor cursor = obstacles.Cursor();
			while (cursor.Ok)
			{
				RectangleD obstacle = (RectangleD)cursor.Current;
				if (x < obstacle.X + obstacle.Width - Epsilon && obstacle.X < x + width - Epsilon
					&& y < obstacle.Y + obstacle.Height - Epsilon && obstacle.Y < y + height - Epsilon)
				{
					overlaps++;
					if (overlapped != null)
					{
						overlapped.Add(obstacle);
					}
				}
				cursor.Next();
			}
			int misaligned = considerNodeAlignment && Math.Abs(center.X - wanted.X) > Epsilon && Math.Abs(center.Y - wanted.Y) > Epsilon ? 1 : 0;
			int crossings = 0;
			RectangleD box = new RectangleD(x, y, width, height);
			ICursor segmentCursor = segments.Cursor();
			while (segmentCursor.Ok)
			{
				if (((LineSegment)segmentCursor.Current).Intersects(box))
				{
					crossings++;
				}
				segmentCursor.Next();
			}
			return new[] { overlaps, misaligned, crossings };
		}

		private static int Compare(int[] first, int[] second)
		{
			for (int i = 0; i < first.Length; i++)
			{
				if (first[i] != second[i])
				{
					return first[i] < second[i] ? -1 : 1;
				}
			}
			return 0;
		}

		/// <summary>The center nearest to the given one at which the component lies inside the area (as far as it fits).</summary>
		private static Point2D Clamp(Point2D center, double width, double height, RectangleD area)
		{
			if (area == null)
			{
				return center;
			}
			double x = Math.Max(area.X + width / 2d, Math.Min(center.X, area.X + area.Width - width / 2d));
			double y = Math.Max(area.Y + height / 2d, Math.Min(center.Y, area.Y + area.Height - height / 2d));
			return new Point2D(x, y);
		}
	}
}
