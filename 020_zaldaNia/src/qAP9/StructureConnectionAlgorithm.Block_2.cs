/*
 * Provides axis-parallel routing segments and static helpers that choose which side of a node a
 * connection should leave or enter by. OrthogonalSegment holds two end points and a vertical flag,
 * and every range and other-axis getter switches on that flag. RoutingSegment adds an adjustable
 * position, bounds, neighbour lists on its lower and upper side, and a list of edge entries sorted
 * by coordinate that only accepts coordinates inside the segment's range. PortSideHelper works
 * with side codes 1, 2, 4 and 8, which its tallies pair with North, South, East and West, and
 * returns 15 when no single side applies.
 */
using System;
using zaldaNia.Algorithms;
namespace qAP9
{
	internal class RoutingSegment : OrthogonalSegment
	{
		private int index;

		/// <summary>
		/// Stays null until the first in-range AddEdgeEntry call, so HasEdgeEntries is false before
		/// then; once created, entries are kept in ascending Coordinate order.
		/// </summary>
		protected qqOh edgeEntries;

		public qqOh LowerNeighbors;

		public qqOh UpperNeighbors;

		protected bool locked;

		protected double minCoordinate;

		protected double maxCoordinate;

		protected double position;

		protected double width;

		public qqOh LowerGroup;

		public qqOh UpperGroup;

		/// <summary>
		/// Only the neighbour lists are created here; edgeEntries, the groups and the numeric
		/// fields keep their defaults until set.
		/// </summary>
		public RoutingSegment(double startX, double startY, double endX, double endY, bool vertical) : base(startX, startY, endX, endY, vertical)
		{
			LowerNeighbors = new qqOh();
			UpperNeighbors = new qqOh();
		}

		public virtual bool IsLocked()
		{
			return locked;
		}

		public virtual void SetLocked(bool value)
		{
			locked = value;
		}

		public virtual double GetMinCoordinate()
		{
			return minCoordinate;
		}

		public virtual void SetMinCoordinate(double value)
		{
			minCoordinate = value;
		}

		public virtual double GetMaxCoordinate()
		{
			return maxCoordinate;
		}

		public virtual void SetMaxCoordinate(double value)
		{
			maxCoordinate = value;
		}

		public virtual void SetLowerGroup(qqOh value)
		{
			LowerGroup = value;
		}

		public virtual void SetUpperGroup(qqOh value)
		{
			UpperGroup = value;
		}

		public virtual double GetPosition()
		{
			return position;
		}

		public virtual void SetPosition(double value)
		{
			position = value;
		}

		public virtual double GetWidth()
		{
			return width;
		}

		public virtual void SetWidth(double value)
		{
			width = value;
		}

		public virtual int GetIndex()
		{
			return index;
		}

		public virtual void SetIndex(int value)
		{
			index = value;
		}

		public virtual qqOh GetEdgeEntries()
		{
			return edgeEntries;
		}

		public virtual bool HasEdgeEntries()
		{
			return edgeEntries != null;
		}

		/// <summary>
		/// Appends every segment from the given list to the chosen side; nothing is removed when a
		/// segment is added twice.
		/// </summary>
		public virtual void AddNeighbors(bool lower, qqOh segments)
		{
			if (lower)
			{
				LowerNeighbors.sqOo(segments);
			}
			else
			{
				UpperNeighbors.sqOo(segments);
			}
		}

		public virtual void AddNeighbor(bool lower, RoutingSegment segment)
		{
			if (lower)
			{
				LowerNeighbors.Add(segment);
			}
			else
			{
				UpperNeighbors.Add(segment);
			}
		}

		/// <summary>
		/// Matches by reference and removes only the first occurrence, so a segment that was added
		/// twice stays listed once.
		/// </summary>
		public virtual void RemoveNeighbor(bool lower, RoutingSegment segment)
		{
			qqOh neighbors;
			if (lower)
			{
				neighbors = LowerNeighbors;
			}
			else
			{
				neighbors = UpperNeighbors;
			}
			WVYw cursor = neighbors.Cursor();
			while (cursor.vj5N())
			{
				if (cursor.sj55 == segment)
				{
					neighbors.GqON(cursor);
					break;
				}
				cursor.fj57();
			}
		}

		public virtual void ClearNeighbors(bool lower)
		{
			qqOh neighbors;
			if (lower)
			{
				neighbors = LowerNeighbors;
			}
			else
			{
				neighbors = UpperNeighbors;
			}
			neighbors.Clear();
		}

		/// <summary>
		/// Edits only the neighbours' back-links, never this segment's own lists: each neighbour on
		/// the chosen side has its opposite-side list searched for this segment. Those entries are
		/// pointed at the replacement, or deleted when the replacement is null.
		/// </summary>
		public virtual void ReplaceInNeighbors(bool lower, RoutingSegment replacement)
		{
			qqOh neighbors;
			if (lower)
			{
				neighbors = LowerNeighbors;
			}
			else
			{
				neighbors = UpperNeighbors;
			}
			if (replacement != null)
			{
				WVYw cursor = neighbors.Cursor();
				while (cursor.vj5N())
				{
					RoutingSegment neighbor = (RoutingSegment)cursor.sj55;
					// A lower neighbour lists this segment among its upper neighbours and vice
					// versa, so the opposite list is the one to search.
					qqOh backLinks = lower ? neighbor.UpperNeighbors : neighbor.LowerNeighbors;
					for (HhGx cell = backLinks.kqOD; cell != null; cell = backLinks.QqO6(cell))
					{
						if ((RoutingSegment)cell.AhGX == this)
						{
							backLinks.oqO2(cell, replacement);
						}
					}
					cursor.fj57();
				}
			}
			else
			{
				WVYw cursor = neighbors.Cursor();
				while (cursor.vj5N())
				{
					RoutingSegment neighbor = (RoutingSegment)cursor.sj55;
					qqOh backLinks = lower ? neighbor.UpperNeighbors : neighbor.LowerNeighbors;
					WVYw backCursor = backLinks.Cursor();
					while (backCursor.vj5N())
					{
						if ((RoutingSegment)backCursor.sj55 == this)
						{
							backLinks.GqON(backCursor);
						}
						backCursor.fj57();
					}
					cursor.fj57();
				}
			}
		}

		/// <summary>
		/// Ignores coordinates outside GetRangeStart..GetRangeEnd, both ends included. Otherwise it
		/// inserts before the first entry with a larger coordinate, so equal coordinates keep
		/// arrival order. Example: entries at 2, 5, 9 and a new entry at 5 give 2, 5, 5(new), 9.
		/// </summary>
		public virtual void AddEdgeEntry(Edge edge, double coordinate, sbyte side, bool sourceEnd)
		{
			if (coordinate < GetRangeStart())
			{
				return;
			}
			if (!(coordinate > GetRangeEnd()))
			{
				EdgeEntry entry = null;
				if (edgeEntries != null)
				{
					bool inserted = false;
					for (HhGx cell = edgeEntries.kqOD; cell != null; cell = edgeEntries.QqO6(cell))
					{
						// The negated test matches only entries with a strictly larger coordinate,
						// which places the new entry after any existing equal ones.
						if (!(((EdgeEntry)cell.AhGX).Coordinate <= coordinate))
						{
							entry = new EdgeEntry(edge, coordinate, side, sourceEnd);
							cell = edgeEntries.qqO3(entry, cell);
							inserted = true;
							break;
						}
					}
					if (!inserted)
					{
						entry = new EdgeEntry(edge, coordinate, side, sourceEnd);
						edgeEntries.Add(entry);
					}
				}
				else
				{
					edgeEntries = new qqOh();
					entry = new EdgeEntry(edge, coordinate, side, sourceEnd);
					edgeEntries.Add(entry);
				}
			}
		}

		/// <summary>
		/// Applies the same range check and sorted insertion as the other overload, except that an
		/// entry whose coordinate, Edge and SourceEnd all equal an existing one is dropped. Equal
		/// coordinates with a different edge or end are passed over, so the new entry lands after
		/// them.
		/// </summary>
		public virtual void AddEdgeEntry(EdgeEntry entry)
		{
			if (entry.Coordinate < GetRangeStart())
			{
				return;
			}
			if (!(entry.Coordinate > GetRangeEnd()))
			{
				if (edgeEntries == null)
				{
					edgeEntries = new qqOh();
					edgeEntries.Add(entry);
					return;
				}
				bool done = false;
				for (HhGx cell = edgeEntries.kqOD; cell != null; cell = edgeEntries.QqO6(cell))
				{
					EdgeEntry current = (EdgeEntry)cell.AhGX;
					if (current.Coordinate < entry.Coordinate)
					{
						continue;
					}
					if (current.Coordinate > entry.Coordinate)
					{
						edgeEntries.qqO3(entry, cell);
						done = true;
						break;
					}
					// A duplicate for the same edge end at the same coordinate ends the loop with
					// done set, so nothing is added.
					if (current.Edge == entry.Edge && current.SourceEnd == entry.SourceEnd)
					{
						done = true;
						break;
					}
				}
				if (!done)
				{
					edgeEntries.Add(entry);
				}
			}
		}

		/// <summary>
		/// Needs an exact double match on the coordinate, and removes only the first entry that
		/// matches.
		/// </summary>
		public virtual void RemoveEdgeEntry(Edge edge, double coordinate, bool sourceEnd)
		{
			if (edgeEntries == null)
			{
				return;
			}
			WVYw cursor = edgeEntries.Cursor();
			while (cursor.vj5N())
			{
				EdgeEntry entry = (EdgeEntry)cursor.sj55;
				if (entry.Edge == edge && entry.Coordinate == coordinate && entry.SourceEnd == sourceEnd)
				{
					edgeEntries.GqON(cursor);
					break;
				}
				cursor.fj57();
			}
		}

		public virtual void RemoveEdgeEntry(EdgeEntry entry)
		{
			if (edgeEntries == null)
			{
				return;
			}
			WVYw cursor = edgeEntries.Cursor();
			while (cursor.vj5N())
			{
				if ((EdgeEntry)cursor.sj55 == entry)
				{
					edgeEntries.GqON(cursor);
					break;
				}
				cursor.fj57();
			}
		}

		/// <summary>
		/// Widens the chosen bound back to the segment's full range end on that side.
		/// </summary>
		public virtual void ResetBound(bool lower)
		{
			if (lower)
			{
				minCoordinate = GetRangeStart();
			}
			else
			{
				maxCoordinate = GetRangeEnd();
			}
		}

		/// <summary>
		/// One edge end attached to a routing segment: the edge, where along the segment it lies,
		/// its side code and whether it is the source end.
		/// </summary>
		internal class EdgeEntry
		{
			public Edge Edge;

			public double Coordinate;

			public sbyte Side;

			public bool SourceEnd;

			internal EdgeEntry(Edge edge, double coordinate, sbyte side, bool sourceEnd)
			{
				Edge = edge;
				Coordinate = coordinate;
				Side = side;
				SourceEnd = sourceEnd;
			}

			public override string ToString()
			{
				return "[e=" + Edge?.ToString() + "; coord=" + Coordinate.ToString() + "; side=" + Side.ToString() + "; sourceEnd=" + SourceEnd.ToString() + "]";
			}
		}
	}

	/// <summary>
	/// Stores two end points and an orientation flag. The Range getters read the axis picked by
	/// that flag: LhpO when vertical is false and rhp3 when it is true. The Other getters read the
	/// remaining axis.
	/// </summary>
	internal class OrthogonalSegment
	{
		public fhpl Start;

		public fhpl End;

		private fA5r[] cells;

		protected bool vertical;

		private bool marked;

		internal bool Tagged;

		/// <summary>
		/// LowerLimit starts at float.MaxValue and UpperLimit at float.MinValue, an empty interval,
		/// so the first value compared against either one replaces it.
		/// </summary>
		internal float LowerLimit = 3.4028235E+38f;

		internal float UpperLimit = -3.4028235E+38f;

		public OrthogonalSegment(double startX, double startY, double endX, double endY, bool vertical)
		{
			Start = new fhpl(startX, startY);
			End = new fhpl(endX, endY);
			cells = new fA5r[2];
			this.vertical = vertical;
		}

		public virtual void SetCells(fA5r first, fA5r second)
		{
			cells[0] = first;
			cells[1] = second;
		}

		public virtual void Mark()
		{
			marked = true;
		}

		public virtual fA5r GetFirstCell()
		{
			return cells[0];
		}

		public virtual fA5r GetSecondCell()
		{
			return cells[1];
		}

		/// <summary>
		/// End minus start along the range axis; the sign depends on how the end points were passed
		/// in.
		/// </summary>
		public virtual double GetRangeLength()
		{
			if (!vertical)
			{
				return End.LhpO - Start.LhpO;
			}
			return End.rhp3 - Start.rhp3;
		}

		public virtual double GetOtherLength()
		{
			if (!vertical)
			{
				return End.rhp3 - Start.rhp3;
			}
			return End.LhpO - Start.LhpO;
		}

		public virtual double GetCenterX()
		{
			return (Start.rhp3 + End.rhp3) / 2.0;
		}

		public virtual double GetCenterY()
		{
			return (Start.LhpO + End.LhpO) / 2.0;
		}

		public virtual double GetRangeStart()
		{
			if (!vertical)
			{
				return Start.LhpO;
			}
			return Start.rhp3;
		}

		public virtual double GetRangeEnd()
		{
			if (!vertical)
			{
				return End.LhpO;
			}
			return End.rhp3;
		}

		public virtual double GetOtherStart()
		{
			if (!vertical)
			{
				return Start.rhp3;
			}
			return Start.LhpO;
		}

		public virtual double GetOtherEnd()
		{
			if (!vertical)
			{
				return End.rhp3;
			}
			return End.LhpO;
		}

		public virtual bool IsVertical()
		{
			return vertical;
		}

		public virtual bool IsMarked()
		{
			return marked;
		}

		public override string ToString()
		{
			return "[" + (vertical ? "vertical" : "horizontal") + ";(" + Start + ")(" + End + ")]";
		}
	}

	/// <summary>
	/// All side codes are bit values; 15 is all four bits set and stands for "no single side".
	/// </summary>
	internal class PortSideHelper
	{
		/// <summary>
		/// Checks the rhp3 axis before the LhpO axis, so a point that is both left of and above the
		/// box gets 8, not 1. Points inside the box or on its border get 15.
		/// </summary>
		public static sbyte GetSideOfPoint(LqyC graph, rAp6 node, fhpl point)
		{
			eAYX bounds = graph.OjLx(node);
			double x = bounds.X;
			double y = bounds.Y;
			double maxX = x + bounds.Aj2A;
			double maxY = y + bounds.Vj2V;
			if (point.rhp3 < x)
			{
				return 8;
			}
			if (point.rhp3 > maxX)
			{
				return 4;
			}
			if (point.LhpO < y)
			{
				return 1;
			}
			if (point.LhpO > maxY)
			{
				return 2;
			}
			return 15;
		}

		/// <summary>
		/// First finds which side of node the point lies on, then compares the point with other's
		/// bounds. For sides 1 and 2 it prefers a sideways direction when other lies wholly to one
		/// side of the point. For sides 4 and 8 it prefers a vertical one. If neither applies, it
		/// falls back to the rhp3 tests after the switch. A point inside node returns 15 at once.
		/// </summary>
		public static sbyte GetDirectionTowards(LqyC graph, rAp6 node, fhpl point, rAp6 other)
		{
			eAYX bounds = graph.OjLx(other);
			double x = bounds.X;
			double y = bounds.Y;
			double maxX = x + bounds.Aj2A;
			double maxY = y + bounds.Vj2V;
			switch (GetSideOfPoint(graph, node, point))
			{
			case 1:
			case 2:
				if (x < point.rhp3 && maxX < point.rhp3)
				{
					return 8;
				}
				if (x > point.rhp3 && maxX > point.rhp3)
				{
					return 4;
				}
				if (maxY < point.LhpO)
				{
					return 1;
				}
				if (y > point.LhpO)
				{
					return 2;
				}
				break;
			case 4:
			case 8:
				if (y < point.LhpO && maxY < point.LhpO)
				{
					return 1;
				}
				if (y > point.LhpO && maxY > point.LhpO)
				{
					return 2;
				}
				break;
			default:
				return 15;
			}
			if (maxX < point.rhp3)
			{
				return 8;
			}
			if (x > point.rhp3)
			{
				return 4;
			}
			return 15;
		}

		/// <summary>
		/// Builds the strip between node and the box that VlAI.slVu gives for nodes on the chosen
		/// side. Across the side, the strip spans the union of both extents. Along the side, it
		/// runs from one facing edge to the other. Any side other than 1, 2, 4 or 8 returns the new
		/// DqDb untouched.
		/// </summary>
		public static DqDb GetGapRectangle(LqyC graph, rAp6 node, Cqsf nodes, sbyte side)
		{
			DqDb bounds = VlAI.slVu(graph, nodes.iqsw());
			DqDb result = new DqDb();
			switch (side)
			{
			case 4:
			{
				double x = graph.nja3(node) + graph.rjam(node);
				double y = Math.Min(bounds.Y, graph.rjaO(node));
				double w = bounds.X - x;
				double h = Math.Max(graph.rjaO(node) + graph.Cjap(node), bounds.Y + bounds.Vj2V) - y;
				result.Mjsp(x, y, w, h);
				break;
			}
			case 1:
			{
				double x = Math.Min(graph.nja3(node), bounds.X);
				double y = bounds.Y + bounds.Vj2V;
				double w = Math.Max(graph.nja3(node) + graph.rjam(node), bounds.X + bounds.Aj2A) - x;
				double h = graph.rjaO(node) - y;
				result.Mjsp(x, y, w, h);
				break;
			}
			case 8:
			{
				double x = bounds.X + bounds.Aj2A;
				double y = Math.Min(bounds.Y, graph.rjaO(node));
				double w = graph.nja3(node) - (bounds.X + bounds.Aj2A);
				double h = Math.Max(graph.rjaO(node) + graph.Cjap(node), bounds.Y + bounds.Vj2V) - y;
				result.Mjsp(x, y, w, h);
				break;
			}
			case 2:
			{
				double x = Math.Min(graph.nja3(node), bounds.X);
				double y = graph.rjaO(node) + graph.Cjap(node);
				double w = Math.Max(graph.nja3(node) + graph.rjam(node), bounds.X + bounds.Aj2A) - x;
				double h = bounds.Y - y;
				result.Mjsp(x, y, w, h);
				break;
			}
			}
			return result;
		}

		/// <summary>
		/// Keeps the nodes that lie wholly beyond node's edge on the given side by at least
		/// distance. Example: side 1, node top at 100, distance 10: another node qualifies only if
		/// its Y plus Vj2V is at most 90.
		/// </summary>
		public static Cqsf GetNodesBeyond(LqyC graph, rAp6 node, Cqsf nodes, sbyte side, double distance)
		{
			eAYX bounds = graph.OjLx(node);
			double x = bounds.X;
			double y = bounds.Y;
			double maxX = x + bounds.Aj2A;
			double maxY = y + bounds.Vj2V;
			Cqsf result = new Cqsf();
			for (gqJh cursor = nodes.iqsw(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 other = cursor.qjnJ;
				eAYX otherBounds = graph.OjLx(other);
				switch (side)
				{
				case 1:
					if (y - distance >= otherBounds.Y + otherBounds.Vj2V)
					{
						result.Add(other);
					}
					break;
				case 2:
					if (maxY + distance <= otherBounds.Y)
					{
						result.Add(other);
					}
					break;
				case 8:
					if (x - distance >= otherBounds.X + otherBounds.Aj2A)
					{
						result.Add(other);
					}
					break;
				case 4:
					if (maxX + distance <= otherBounds.X)
					{
						result.Add(other);
					}
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Counts, per side, the far-end nodes that lie strictly beyond node's bounds on that side;
		/// a diagonal node counts for two sides. The strict comparisons keep the earlier side on
		/// ties, in the order 1, 2, 8, 4, so empty input returns 1.
		/// </summary>
		public static sbyte GetDominantSide(LqyC graph, rAp6 node, Phhn edges, bool useSource)
		{
			eAYX bounds = graph.OjLx(node);
			double x = bounds.X;
			double y = bounds.Y;
			double maxX = x + bounds.Aj2A;
			double maxY = y + bounds.Vj2V;
			double[] counts = new double[4];
			for (fqJR cursor = edges.thhs(); cursor.vj5N(); cursor.fj57())
			{
				Edge edge = cursor.SjnK;
				rAp6 other = ((!useSource) ? edge.Target : edge.Source);
				eAYX otherBounds = graph.OjLx(other);
				if (otherBounds.Y + otherBounds.Vj2V < y)
				{
					counts[0] += 1.0;
				}
				if (otherBounds.Y > maxY)
				{
					counts[1] += 1.0;
				}
				if (otherBounds.X + otherBounds.Aj2A < x)
				{
					counts[2] += 1.0;
				}
				if (otherBounds.X > maxX)
				{
					counts[3] += 1.0;
				}
			}
			double max = counts[0];
			sbyte side = 1;
			if (counts[1] > max)
			{
				max = counts[1];
				side = 2;
			}
			if (counts[2] > max)
			{
				max = counts[2];
				side = 8;
			}
			if (counts[3] > max)
			{
				max = counts[3];
				side = 4;
			}
			return side;
		}

		/// <summary>
		/// Adds up three kinds of votes. The port candidate of the edge from edges.Vhha() votes for
		/// its own allowed sides. Each edge's target-end candidate votes for the opposite sides.
		/// Each source node's position votes as in GetDominantSide. A candidate that allows all
		/// four sides carries no preference and is skipped.
		/// </summary>
		public static sbyte GetPreferredSide(LqyC graph, rAp6 node, Phhn edges)
		{
			eAYX bounds = graph.OjLx(node);
			double x = bounds.X;
			double y = bounds.Y;
			double maxX = x + bounds.Aj2A;
			double maxY = y + bounds.Vj2V;
			double[] counts = new double[4];
			LllN ownCandidate = GetPortCandidate(edges.Vhha(), false, (zaldaNia.Algorithms.Graph)graph);
			if (ownCandidate != null && !AllowsAllSides(ownCandidate))
			{
				if (ownCandidate.WjIM(lqzF.North))
				{
					counts[0] += 1.0;
				}
				if (ownCandidate.WjIM(lqzF.South))
				{
					counts[1] += 1.0;
				}
				if (ownCandidate.WjIM(lqzF.West))
				{
					counts[2] += 1.0;
				}
				if (ownCandidate.WjIM(lqzF.East))
				{
					counts[3] += 1.0;
				}
			}
			for (fqJR cursor = edges.thhs(); cursor.vj5N(); cursor.fj57())
			{
				Edge edge = cursor.SjnK;
				LllN candidate = GetPortCandidate(edge, true, (zaldaNia.Algorithms.Graph)graph);
				if (candidate != null && !AllowsAllSides(candidate))
				{
					// A target-end candidate that allows South votes for side 1, the mirror of the
					// source-side mapping above.
					if (candidate.WjIM(lqzF.South))
					{
						counts[0] += 1.0;
					}
					if (candidate.WjIM(lqzF.North))
					{
						counts[1] += 1.0;
					}
					if (candidate.WjIM(lqzF.East))
					{
						counts[2] += 1.0;
					}
					if (candidate.WjIM(lqzF.West))
					{
						counts[3] += 1.0;
					}
				}
				eAYX otherBounds = graph.OjLx(edge.Source);
				if (otherBounds.Y + otherBounds.Vj2V < y)
				{
					counts[0] += 1.0;
				}
				if (otherBounds.Y > maxY)
				{
					counts[1] += 1.0;
				}
				if (otherBounds.X + otherBounds.Aj2A < x)
				{
					counts[2] += 1.0;
				}
				if (otherBounds.X > maxX)
				{
					counts[3] += 1.0;
				}
			}
			// The 0.5 bias goes to sides 8 and 4 when the sources are spread more along EjKF than
			// ajKU, and to 1 and 2 otherwise. Example: no other votes and a vertical spread give
			// 8, because 0.5 beats counts[0] and counts[3] only ties it.
			if (IsVerticallySpread(graph, edges))
			{
				counts[2] += 0.5;
				counts[3] += 0.5;
			}
			else
			{
				counts[0] += 0.5;
				counts[1] += 0.5;
			}
			double max = counts[0];
			sbyte side = 1;
			if (counts[1] > max)
			{
				max = counts[1];
				side = 2;
			}
			if (counts[2] > max)
			{
				max = counts[2];
				side = 8;
			}
			if (counts[3] > max)
			{
				max = counts[3];
				side = 4;
			}
			return side;
		}

		/// <summary>
		/// Compares the sums of squared deviations of the source nodes' ajKU and EjKF values. With
		/// no edges, neither loop body runs, both sums stay 0.0 and the result is false, even
		/// though the means become NaN.
		/// </summary>
		internal static bool IsVerticallySpread(LqyC graph, Phhn edges)
		{
			double meanX = 0.0;
			double meanY = 0.0;
			double varianceX = 0.0;
			double varianceY = 0.0;
			for (fqJR cursor = edges.thhs(); cursor.vj5N(); cursor.fj57())
			{
				Edge edge = cursor.SjnK;
				meanX += graph.ajKU(edge.Source);
				meanY += graph.EjKF(edge.Source);
			}
			meanX /= (double)edges.Count;
			meanY /= (double)edges.Count;
			for (fqJR cursor = edges.thhs(); cursor.vj5N(); cursor.fj57())
			{
				Edge edge = cursor.SjnK;
				double delta = meanX - graph.ajKU(edge.Source);
				varianceX += delta * delta;
				delta = meanY - graph.EjKF(edge.Source);
				varianceY += delta * delta;
			}
			return varianceY > varianceX;
		}

		/// <summary>
		/// Swaps 1 with 2 and 4 with 8; any other value, 15 included, returns 15.
		/// </summary>
		public static sbyte GetOppositeSide(sbyte side)
		{
			switch (side)
			{
			case 1:
				return 2;
			case 2:
				return 1;
			case 4:
				return 8;
			case 8:
				return 4;
			default:
				return 15;
			}
		}

		public static bool HaveSameX(fhpl first, fhpl second)
		{
			return first.rhp3 == second.rhp3;
		}

		public static bool HaveSameY(fhpl first, fhpl second)
		{
			return first.LhpO == second.LhpO;
		}

		/// <summary>
		/// Reads only the first two points, so the list needs at least two. Equal rhp3 values mean
		/// a run along LhpO, which is answered with 1 or 2 from the first point's LhpO against
		/// EjKF(node). Otherwise the first point's rhp3 against ajKU(node) gives 8 or 4.
		/// </summary>
		public static sbyte GetSideOfSegment(LqyC graph, rAp6 node, qqOh points)
		{
			fhpl first = (fhpl)points.nqO0(0);
			fhpl second = (fhpl)points.nqO0(1);
			if (first.rhp3 == second.rhp3)
			{
				if (first.LhpO < graph.EjKF(node))
				{
					return 1;
				}
				return 2;
			}
			if (first.rhp3 < graph.ajKU(node))
			{
				return 8;
			}
			return 4;
		}

		/// <summary>
		/// Uses the dllK key for the target end and sllC for the source end. It returns null when
		/// the graph has no provider for that key or the provider has no value for the edge.
		/// Otherwise it returns the first candidate whose XjIk is false, or the first candidate if
		/// all have it set, or null if there are none.
		/// </summary>
		private static LllN GetPortCandidate(Edge edge, bool atTarget, zaldaNia.Algorithms.Graph graph)
		{
			phhg<System.Collections.Generic.ICollection<LllN>> key = (atTarget ? LllN.dllK : LllN.sllC);
			object keyObject = key;
			IDataProvider provider = graph.ijb7(keyObject);
			if (provider == null)
			{
				return null;
			}
			if (provider.Get(edge) != null)
			{
				System.Collections.IEnumerable candidates = mqfE.a(provider.Get(edge));
				LllN result = null;
				for (IIterator enumerator = mqf8.b(candidates); enumerator.HasNext(); )
				{
					LllN candidate = (LllN)enumerator.Next();
					if (result == null)
					{
						result = candidate;
					}
					if (!candidate.XjIk)
					{
						result = candidate;
						break;
					}
				}
				return result;
			}
			return null;
		}

		/// <summary>
		/// True only when all four directions are allowed.
		/// </summary>
		private static bool AllowsAllSides(LllN candidate)
		{
			return candidate.WjIM(lqzF.East) && candidate.WjIM(lqzF.West) && candidate.WjIM(lqzF.North) && candidate.WjIM(lqzF.South);
		}
	}
}
