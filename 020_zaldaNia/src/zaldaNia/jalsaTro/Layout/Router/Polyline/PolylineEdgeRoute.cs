using System;
using System.Text;
using zaldaNia.jalsaTro.Algorithms;
namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	/// <summary> Describes how an edge crosses a cell.</summary>
	public class PolylineEdgeRoute
	{

		private const sbyte SPANNING_TYPE_UNKNOWN = - 1;
		private readonly Edge edge;

		private readonly PartitionCell cell;
		private CellInterval enterInfo;
		private CellInterval exitInfo;
		private readonly Direction enterDirection;
		private readonly Direction exitDirection;
		private int exitSegmentNo;
		private int enterSegmentNo;
		private readonly Direction[] directionSequence;
		private sbyte type;
		private PolylineRouteInfo crossingGraphUnit;
		private DoublyLinkedList segments;
		private FixedLocationSegmentGroup enterSegment;
		private FixedLocationSegmentGroup exitSegment;
		private SegmentGroupPair orderKey;
		internal DoublyLinkedList resultSegments;


		public PolylineEdgeRoute(Edge edge, PartitionCell cell, CellInterval enterInterval, CellInterval exitInterval,
		                             Direction enterDirection, Direction exitDirection, int enterSegmentNo)
		{
			type = SPANNING_TYPE_UNKNOWN;

			this.edge = edge;
			this.cell = cell;
			this.enterInfo = enterInterval;
			this.exitInfo = exitInterval;
			this.enterDirection = enterDirection;
			this.exitDirection = exitDirection;
			this.enterSegmentNo = enterSegmentNo;
			// This must run last, because GetDirectionSquence reads the enter and exit intervals
			// and directions assigned above.
			this.directionSequence = GetDirectionSquence();
		}


		/// <summary>
		/// Return the crossing's segment info encapsulation for the graph of the crossing's cell.
		/// </summary>
		internal virtual PolylineRouteInfo GetGraphCrossing()
		{
			if (this.crossingGraphUnit == null) {
				this.crossingGraphUnit = new PolylineRouteInfo(this);
			}
			return this.crossingGraphUnit;
		}


		/// <summary>
		/// Gets the number of bends the crossing comprises.
		/// </summary>
		public virtual int BendCount
		{
			get
			{
				// Each change of direction is one bend. For example, a U-turn sequence of three
				// directions gives 2 bends.
				return this.directionSequence.Length - 1;
			}
		}

		/// <summary>
		/// Called when the route for an edge has been modified after segmentation.
		/// </summary>
		internal virtual void EdgeRouteModified(PolylineEdgeRoute2 edgeInfo)
		{
			// The segment indices stored here only make sense against this crossing's own edge.
			if (edgeInfo.Edge != edge) {
				throw new Exception("edgeInfo does not match edge!");
			}

			// Adjust begin approximation
			if (enterInfo != null)
			{
				// The approximate range collapses to the single fixed location of the routed
				// segment, for example [loc, loc], while the cell-side location and orientation
				// stay the same.
				double enterLoc = edgeInfo.GetSegment(enterSegmentNo).Location;
				enterInfo = new CellInterval(enterLoc, enterLoc, enterInfo.Location, enterInfo.Vertical);
			}

			// Adjust end approximation if needed
			if (exitInfo != null)
			{
				double exitLoc = edgeInfo.GetSegment(exitSegmentNo).Location;
				exitInfo = new CellInterval(exitLoc, exitLoc, exitInfo.Location, exitInfo.Vertical);
			}

			// Force reconsiderations of this crossing
			this.crossingGraphUnit = new PolylineRouteInfo(this);
		}

		/// <summary>
		/// Compute crossing direction sequence from enter&amp;exit approximations and
		/// enter&amp;exit directions.
		/// </summary>
		private Direction[] GetDirectionSquence()
		{
			Direction[] newDirectionSeq;
			// A missing direction means the edge starts or ends inside this cell, so only the
			// other direction is kept and the bend count is 0.
			if (enterDirection == Direction.None)
			{
				newDirectionSeq = new Direction[]{exitDirection};
			}
			else if (exitDirection == Direction.None)
			{
				newDirectionSeq = new Direction[]{enterDirection};
			}
			else if (enterDirection.Mirror == exitDirection)
			{
				// Opposite directions - U-turn
				if (AreLeftOfCenter(enterInfo, enterDirection, exitInfo))
				{
					Direction turnCCW = enterDirection.TurnCCW;
					newDirectionSeq = new Direction[]{enterDirection, turnCCW, exitDirection};
				}
				else
				{
					Direction turnCW = enterDirection.TurnCW;
					newDirectionSeq = new Direction[]{enterDirection, turnCW, exitDirection};
				}
			}
			else if (enterDirection == exitDirection)
			{
				// Same direction
				if (exitInfo.Intersects(enterInfo))
				{
					// Enter and exit ranges overlap
					// -> straight through
					newDirectionSeq = new Direction[]{enterDirection};
				}
				else
				{
					// exitInfo vs. enterInfo decides turn direction
					if (AreLeftOfCenter(enterInfo, enterDirection, exitInfo))
					{
						Direction turnCCW = enterDirection.TurnCCW;
						newDirectionSeq = new Direction[]{enterDirection, turnCCW, exitDirection};
					}
					else
					{
						Direction turnCW = enterDirection.TurnCW;
						newDirectionSeq = new Direction[]{enterDirection, turnCW, exitDirection};
					}
				}
			}
			else
			{
				// Orthogonal
				newDirectionSeq = new Direction[]{enterDirection, exitDirection};
			}
			return newDirectionSeq;
		}

		/// <summary> Give a nice string guide</summary>
		public override System.String ToString()
		{
			System.Text.StringBuilder itb = new System.Text.StringBuilder();
			for (int i = 0; i < this.directionSequence.Length; i++)
			{
				itb.Append(this.directionSequence[i].ToString());
			}
			return itb.ToString();
		}

		internal virtual Direction[] GetDirections()
		{
			return directionSequence;
		}

		/// <summary>
		/// Gets the classification of this cell crossing.
		/// </summary>
		public virtual BendKind Type
		{
			get
			{
				if (type == SPANNING_TYPE_UNKNOWN)
				{
					// Classify from segments
					DoublyLinkedList cSegs = CellSegmentInfos;
				}

				return (BendKind) type;
			}
		}


		/// <summary>
		/// Gets or sets the enter segment's index.
		/// </summary>
		/// <returns>
		/// Returns a zero-based index.
		/// </returns>
		public virtual int EnterSegmentNo
		{
			get
			{
				return this.enterSegmentNo;
			}

			set
			{
				this.enterSegmentNo = value;
			}
		}


		/// <summary>
		/// Gets or sets the exit segment's index.
		/// </summary>
		/// <returns>
		/// Returns a zero-based index.
		/// </returns>
		public virtual int ExitSegmentNo
		{
			get
			{
				return this.exitSegmentNo;
			}

			set
			{
				this.exitSegmentNo = value;
			}
		}


		/// <summary>
		/// Gets or sets the segment group where the edge enters the cell. 
		/// </summary>
		public virtual FixedLocationSegmentGroup EnterSegmentGroup
		{
			get
			{
				return this.enterSegment;
			}

			set
			{
				this.enterSegment = value;
				// Narrows the enter interval to the group's common range. enterInfo must already
				// be non-null, and value must not be null.
				enterInfo = new CellInterval(value.CommonLocationRange, enterInfo.Location, enterInfo.Vertical);
				// Force reevaluation
				this.orderKey = null;
			}
		}


		/// <summary>
		/// Gets or sets the segment group where the edge exits the cell. 
		/// </summary>
		public virtual FixedLocationSegmentGroup ExitSegmentGroup
		{
			get
			{
				return this.exitSegment;
			}

			set
			{
				this.exitSegment = value;
				this.exitInfo = new CellInterval(value.CommonLocationRange, this.exitInfo.Location, this.exitInfo.Vertical);
				// Force reevaluation
				this.orderKey = null;
			}
		}


		/// <summary> Collects some information used when ordering crossings. Lazy evalutation</summary>
		/// <returns>The orderKeyInfo value.
		/// </returns>
		internal virtual SegmentGroupPair GetOrderKeyInfo()
		{
			if (this.orderKey == null)
			{
				// With neither group set, the key stays null and is recomputed on the next call.
				if (this.enterSegment != null || this.exitSegment != null)
				{
					this.orderKey = new SegmentGroupPair(this.enterSegment, this.exitSegment);
				}
			}
			return this.orderKey;
		}

		public virtual Edge Edge
		{
			get
			{
				return edge;
			}
		}

		public virtual PartitionCell Cell
		{
			get
			{
				return this.cell;
			}
		}

		public virtual CellInterval EnterInterval
		{
			get
			{
				return enterInfo;
			}
		}

		public virtual CellInterval ExitInterval
		{
			get
			{
				return exitInfo;
			}
		}

		public virtual Direction EnterDirection
		{
			get
			{
				return this.enterDirection;
			}
		}

		public virtual Direction ExitDirection
		{
			get
			{
				return this.exitDirection;
			}
		}

		/// <summary>
		/// Gets a list of <see cref="CellSegmentInfo"/> instances that describe
		/// all pieces of the edge that are inside the cell.
		/// </summary>
		public virtual DoublyLinkedList CellSegmentInfos
		{
			get
			{
				if (segments == null)
				{
					this.segments = ComputeSegmentSequence();
				}
				return segments;
			}
		}

		private DoublyLinkedList ComputeSegmentSequence()
		{
			DoublyLinkedList itv = new DoublyLinkedList();
			int segNo = enterSegmentNo;
			// With an open end there are no in-cell pieces. The exit index equals the enter index
			// and the type is set to 4 so Type no longer reads it as unknown.
			if (enterInfo == null || exitInfo == null)
			{
				ExitSegmentNo = segNo;
				this.type = 4;
				return itv;
			}

			if (enterInfo.Vertical != exitInfo.Vertical)
			{
				// Orthogonal: enter segment and exit segment
				this.type = 2;
				// Orthogonal crossing: the enter segment runs from the enter location to the point
				// of the exit range closest to it, so it ends where it meets the exit segment.
				Interval s = Interval.CalcUnion(exitInfo.Range, enterInfo.Location);
				Interval s1 = new Interval(enterInfo.Location, exitInfo.Range.GetClosest(enterInfo.Location));
				// segNo++ gives the exit segment the next index, so the orthogonal case always
				// spans exactly two consecutive segment numbers.
				CellSegmentInfo enterSeg_p = new CellSegmentInfo(edge, segNo++, enterDirection, enterInfo.Range, s1, s, this.cell);
				itv.Add(enterSeg_p);
				Interval s_2 = Interval.CalcUnion(enterInfo.Range, exitInfo.Location);
				Interval s1_3 = new Interval(exitInfo.Location, enterInfo.Range.GetClosest(exitInfo.Location));
				CellSegmentInfo seg_4 = new CellSegmentInfo(edge, segNo, exitDirection, exitInfo.Range, s1_3, s_2, this.cell);
				itv.Add(seg_4);
				ExitSegmentNo = segNo;
				return itv;
			}

			Interval commonSegmentRangeSE = Interval.CalcUnion(enterInfo.Range, exitInfo.Range);
			Interval cellSegmentRange;
			if (enterDirection.Vertical)
			{
				cellSegmentRange = new Interval(cell.MinY, cell.MaxY);
			}
			else
			{
				cellSegmentRange = new Interval(cell.MinX, cell.MaxX);
			}
			Interval gapRange = Interval.CalcGap(enterInfo.Range, exitInfo.Range);
			// Both ends share an axis here, so any difference in direction can only mean opposite
			// directions, which is a U-turn.
			bool uTurn = enterDirection != exitDirection;
			bool disjoint = !exitInfo.Range.Intersects(enterInfo.Range);

			if (!uTurn && !disjoint)
			{
				// Straight through edge
				this.type = 0;
				CellSegmentInfo seg = new CellSegmentInfo(edge, segNo, enterDirection, Interval.Intersection(enterInfo.Range, exitInfo.Range), cellSegmentRange, cellSegmentRange, this.cell);
				itv.Add(seg);
				ExitSegmentNo = segNo;
				return itv;
			}

			// Type codes stored here are 0 for straight, 1 for a same-direction jog, 2 for
			// orthogonal, 3 for a U-turn and 4 when an interval is missing. Type reads them back
			// by casting to BendKind.
			this.type = (sbyte) (uTurn ? 3 : 1);

			// Enter segment
			CellSegmentInfo enterSeg = new CellSegmentInfo(edge, segNo++, enterDirection, enterInfo.Range, new Interval(enterInfo.Location, enterInfo.Location), cellSegmentRange, this.cell);
			itv.Add(enterSeg);

			// Middle segment
			Direction turn;
			// This must use the same left/right test as GetDirectionSquence, so the middle
			// segment's turn matches the stored direction sequence.
			if (AreLeftOfCenter(enterInfo, enterDirection, exitInfo))
			{
				turn = enterDirection.TurnCCW;
			}
			else
			{
				turn = enterDirection.TurnCW;
			}
			CellSegmentInfo middleSeg = new CellSegmentInfo(edge, segNo++, turn, cellSegmentRange, gapRange, commonSegmentRangeSE, this.cell);
			itv.Add(middleSeg);

			// Exit segment
			CellSegmentInfo exitSeg = new CellSegmentInfo(edge, segNo, exitDirection, exitInfo.Range, new Interval(exitInfo.Location, exitInfo.Location), cellSegmentRange, this.cell);
			itv.Add(exitSeg);

			ExitSegmentNo = segNo;
			return itv;
		}

		/// <summary>
		/// Determine if the center of range A is left of the center of range B if the
		/// range A has the given direction. B must have the direction Direction.getMirror(direction) or
		/// the result will be nonsense.
		/// </summary>
		/// <param name="direction">A given direction.
		/// </param>
		/// <returns> <code>true</code> if A.center is left of B.center
		/// </returns>
		private static bool AreLeftOfCenter(CellInterval first, Direction direction, CellInterval second)
		{
			double ct1 = first.Range.Center;
			double ct2 = second.Range.Center;
			// For Down and Left, "left" in travel direction means a smaller or equal coordinate,
			// so equal centers count as left. For Up and Right a strictly greater center is
			// required.
			if (Direction.Down == direction || Direction.Left == direction)
			{
				return ct1 <= ct2;
			}
			return ct1 > ct2;
		}
	}
}
