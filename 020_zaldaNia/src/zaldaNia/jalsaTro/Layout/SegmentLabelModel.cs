/*
 * Computes where an edge label goes for one of nine named positions along an edge path, and maps a
 * label's current bounds back to the nearest enabled position. GetParameter and CreateCandidates
 * call the protected GetLabelLayout once for each enabled position. It recomputes the edge path,
 * picks the first, center or last segment and orients the label. It then centers the label on the
 * segment, pushes it sideways with calculateLabelAnchor, or, when the segment end lies at a node,
 * fits it beside the node through placeLabelNearNode and calculateNodeAnchor. Positions are
 * PortSiteSet values wrapped in ModelParameter, and candidateMask enables them by bitwise AND.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout
{
	public class SegmentLabelModel : ILabelModel
	{
		private const double SEGMENT_EPS = 5;

		private const sbyte UNKNOWN = 0;

		private const sbyte UP = 1;

		private const sbyte DOWN = 2;

		private const sbyte MIDDLE = 3;

		/// <summary>
		/// Tolerance for treating two points as equal, and the length of the artificial direction
		/// given to a zero-length segment.
		/// </summary>
		private const double EPS = 0.0001;

		private static readonly Vector2D X_UNIT = new Vector2D(1, 0);

		/// <summary>
		/// Bit set of enabled positions, tested against each PortSiteSet value with bitwise AND;
		/// both constructors overwrite this initial value.
		/// </summary>
		private int candidateMask = 63;

		/// <summary>
		/// Radians subtracted from the label angle: without auto-rotation the label angle becomes
		/// 2π minus this value, and with it the segment angle minus this value.
		/// </summary>
		private double rotationAngle = 0;

		private bool alignLabelToSegment = true;

		/// <summary>
		/// Gap kept between the label and the segment line or the node.
		/// </summary>
		private double distanceToNode = 2;

		/// <summary>
		/// When true, head and tail sides follow the segment's own direction; when false, each
		/// keeps the same side on screen whichever way the segment runs.
		/// </summary>
		private bool positionRelativeToSegment = false;
		
		public SegmentLabelModel() : this(EdgePortSites.SixPos)
		{
		}
		
		public SegmentLabelModel(EdgePortSites candidateMask)
		{
			this.candidateMask = (int) candidateMask;
		}

		public virtual EdgePortSites CandidateMask
		{
			get { return (EdgePortSites) candidateMask; }
		}

		public virtual bool PositionRelativeToSegment
		{
			get { return positionRelativeToSegment; }
			set { this.positionRelativeToSegment = value; }
		}

		public virtual bool AutoRotationEnabled
		{
			get { return alignLabelToSegment; }
			set { this.alignLabelToSegment = value; }
		}

		public virtual double RotationOffset
		{
			get { return rotationAngle; }
			set { this.rotationAngle = value; }
		}

		public virtual double Distance
		{
			get { return distanceToNode; }
			// Negative input is stored as its absolute value, so setting -3 keeps 3.
			set { distanceToNode = Math.Abs(value); }
		}

		/// <summary>
		/// Tries Center, Scenter, Tail and Stail in that order and returns the first one the mask
		/// enables; if none of these four is enabled it still returns Center, which
		/// IsParameterEnabled may then reject.
		/// </summary>
		public virtual object DefaultParameter
		{
			get
			{
				if ((candidateMask & (int) PortSiteSet.Center) != 0)
				{
					return new ModelParameter((int) PortSiteSet.Center);
				}
				else if ((candidateMask & (int) PortSiteSet.Scenter) != 0)
				{
					return new ModelParameter((int) PortSiteSet.Scenter);
				}
				else if ((candidateMask & (int) PortSiteSet.Tail) != 0)
				{
					return new ModelParameter((int) PortSiteSet.Tail);
				}
				else if ((candidateMask & (int) PortSiteSet.Stail) != 0)
				{
					return new ModelParameter((int) PortSiteSet.Stail);
				}
				else
				{
					return new ModelParameter((int) PortSiteSet.Center);
				}
			}
		}

		/// <summary>
		/// Provides the possible positions
		/// </summary>
		/// <returns> The possible positions </returns>
		private object[] createLabelModelParameters()
		{
			// The order of this list sets the order of the candidates that CreateCandidates
			// produces.
			ObjectList positions = new ObjectList();

			positions.Add(new ModelParameter((int) PortSiteSet.Shead));
			positions.Add(new ModelParameter((int) PortSiteSet.Head));
			positions.Add(new ModelParameter((int) PortSiteSet.Thead));
			positions.Add(new ModelParameter((int) PortSiteSet.Stail));
			positions.Add(new ModelParameter((int) PortSiteSet.Tail));
			positions.Add(new ModelParameter((int) PortSiteSet.Ttail));
			positions.Add(new ModelParameter((int) PortSiteSet.Scenter));
			positions.Add(new ModelParameter((int) PortSiteSet.Center));
			positions.Add(new ModelParameter((int) PortSiteSet.Tcenter));

			return positions.ToArray();
		}

		/// <summary>
		/// Builds the candidates for a label of the given bounds and returns the parameter of the
		/// one LabelLayoutLookup.FindClosest picks for the bounds' center, or DefaultParameter when
		/// the mask enables no position.
		/// </summary>
		public virtual object GetParameter(OrientedRectangle labelBounds, IEdgeLayout edgeLayout, INodeLayout sourceNode, INodeLayout targetNode)
		{
			if (EdgePathHelper.HasInvalidBounds(labelBounds))
			{
				throw new ArgumentException("Invalid label bounds: " + labelBounds);
			}

			// CreateCandidates takes an IEdgeLabelLayout: it reads the size from it and stores it
			// in each entry.
			SimpleLabel box = new SimpleLabel();
			box.OrientedBox = labelBounds;

			PointPath candidates = CreateCandidates(box, edgeLayout, sourceNode, targetNode);

			if (candidates.Empty)
			{
				return DefaultParameter;
			}

			return LabelLayoutLookup.FindClosest(candidates, labelBounds.Center).ModelParameter;
		}

		/// <summary>
		/// Accepts only the nine positions that createLabelModelParameters lists; any other value
		/// throws ArgumentException.
		/// </summary>
		public static object CreateParameter(int position)
		{
			switch (position)
			{
				case (int) PortSiteSet.Shead:
				case (int) PortSiteSet.Head:
				case (int) PortSiteSet.Thead:
				case (int) PortSiteSet.Stail:
				case (int) PortSiteSet.Tail:
				case (int) PortSiteSet.Ttail:
				case (int) PortSiteSet.Scenter:
				case (int) PortSiteSet.Center:
				case (int) PortSiteSet.Tcenter:
				{
					return new ModelParameter(position);
				}
			}
			throw new System.ArgumentException("Invalid position: " + position);
		}

		/// <summary>
		/// Only a failed cast is turned into ArgumentException; the returned int is the PortSiteSet
		/// value the parameter was created with.
		/// </summary>
		public static int GetPosition(object parameter)
		{
			try
			{
				return ((ModelParameter) parameter).GetId();
			}
			catch (System.InvalidCastException)
			{
				throw new System.ArgumentException("Invalid model parameter type.");
			}
		}

		/// <summary>
		/// Any object that is not a ModelParameter, null included, counts as disabled.
		/// </summary>
		public virtual bool IsParameterEnabled(object parameter)
		{
			if (parameter is ModelParameter)
			{
				int position = ((ModelParameter) parameter).GetId();
				return ((int) CandidateMask & position) != 0;
			}
			return false;
		}

		public virtual OrientedRectangle GetLabelLayout(Size2D labelSize, IEdgeLayout edgeLayout, INodeLayout sourceNode, INodeLayout targetNode, object param)
		{
			// Parameters of any other type, null included, fall back to DefaultParameter instead
			// of throwing.
			ModelParameter position = (ModelParameter) (param is ModelParameter ? param : DefaultParameter);
			return GetLabelLayout(labelSize, edgeLayout, sourceNode, targetNode, (PortSiteSet) position.Id);
		}

		/// <summary>
		/// Creates the label candidates for all enabled positions. </summary>
		/// <param name="label"> The label whose candidates are calculating. </param>
		/// <param name="edgeLayout"> Used to get locations of previous and next bends. </param>
		/// <param name="sourceNode"> Used to get node bounds. </param>
		/// <param name="targetNode"> Used to get node bounds. </param>
		/// <returns> The candidates. </returns>
		public virtual PointPath CreateCandidates(IEdgeLabelLayout label, IEdgeLayout edgeLayout, INodeLayout sourceNode, INodeLayout targetNode)
		{
			PointPath pq = new PointPath();

			object[] modelParameters = createLabelModelParameters();

			for (int i = 0; i < modelParameters.Length; i++)
			{
				int position = ((ModelParameter) modelParameters[i]).Id;
				// Positions whose bit is off are skipped, so an empty mask yields an empty path.
				if ((candidateMask & position) == 0)
				{
					continue;
				}
				// Only the three on-edge center positions are flagged as preferred in their entry.
				bool isPreferred;
				switch (position)
				{
					case (int) PortSiteSet.Center:
					case (int) PortSiteSet.Scenter:
					case (int) PortSiteSet.Tcenter:
					{
						isPreferred = true;
						break;
					}
					default:
					{
						isPreferred = false;
						break;
					}
				}
				Size2D labelSize = label.OrientedBox.Size;
				// Each call recomputes the edge path from scratch.
				OrientedRectangle candidateBounds = GetLabelLayout(labelSize, edgeLayout, sourceNode, targetNode, (PortSiteSet) position);
				pq.Add(new LabelLayoutEntry(candidateBounds, modelParameters[i], label, isPreferred));
			}
			return pq;
		}

		/// <summary>
		/// Provides the bounds of the label for the given position
		/// </summary>
		/// <param name="labelSize"> Label size </param>
		/// <param name="edgeLayout"> The layout of the edge the label should be
		/// placed </param>
		/// <param name="sourceNode"> The layout of the source node </param>
		/// <param name="targetNode"> The layout of the target node </param>
		/// <param name="pos"> The position where to place the label </param>
		/// <returns> The calculated label bounds </returns>
		protected virtual OrientedRectangle GetLabelLayout(Size2D labelSize, IEdgeLayout edgeLayout, INodeLayout sourceNode, INodeLayout targetNode, PortSiteSet pos)
		{
			// The rectangle keeps labelSize; the branches below only set its angle and position.
			OrientedRectangle testingLabelBounds = new OrientedRectangle(new Point2D(0, 0), labelSize);

			// Used as is when auto-rotation is off; the auto-rotation branch overwrites it.
			testingLabelBounds.Angle = (System.Math.PI * 2) - rotationAngle;

			Point2D[] pts = EdgePathHelper.CalculatePath(edgeLayout, sourceNode, targetNode, 0).ToArray();

			// With fewer than two path points the label goes by the source node: its bounding
			// box's left edge on node.X and its larger-y edge on node.Y.
			if (pts.Length < 2)
			{
				RectD bounds = testingLabelBounds.BoundingBox;
				testingLabelBounds.SetCenter(sourceNode.X + bounds.Width * 0.5, sourceNode.Y - bounds.Height * 0.5);
				return testingLabelBounds;
			}

			// Two points closer than EPS give no usable direction, so the label is centered on the
			// first point without being aligned to a segment.
			if (pts.Length == 2 && Point2D.Distance(pts[0], pts[1]) < EPS)
			{
				testingLabelBounds.SetCenter(pts[0].X, pts[0].Y);
				return testingLabelBounds;
			}

			/*
			 * Finding the segment that holds the center of the edge length:
			 * the first run finds the edge length,
			 * the second run goes on till half of it is reached
			 */
			double edgeLength = 0;
			for (int j = 0; j < (pts.Length - 1); ++j)
			{
				edgeLength = edgeLength + Point2D.Distance(pts[j], pts[j + 1]);
			}

			double halfLength = edgeLength / 2;
			edgeLength = 0;
			int centerIndex = 0;
			// Example: segment lengths 10, 30 and 20 give a half length of 30, and the running
			// sums 10 then 40 stop at index 1. The test is strict, so a half length falling
			// exactly on a bend selects the later segment, and a path of zero total length keeps
			// index 0.
			for (int ccnt = 0; ccnt < (pts.Length - 1); ++ccnt)
			{
				edgeLength = edgeLength + Point2D.Distance(pts[ccnt], pts[ccnt + 1]);
				if (edgeLength > halfLength)
				{
					centerIndex = ccnt;
					break;
				}
			}

			// S positions keep index 0, the first segment; plain Head, Center and Tail use the
			// center segment; T positions use the last segment.
			int index = 0;
			if (pos == PortSiteSet.Head || pos == PortSiteSet.Center || pos == PortSiteSet.Tail)
			{
				index = centerIndex;
			}
			else if (pos == PortSiteSet.Thead || pos == PortSiteSet.Tcenter || pos == PortSiteSet.Ttail)
			{
				index = pts.Length - 2;
			}

			Point2D startPoint = pts[index];
			Point2D endPoint = pts[index + 1];
			// A zero-length segment has no angle or normal, so endPoint is moved EPS away. The
			// direction runs from the target node's center offset by TargetPoint toward the source
			// node's center offset by SourcePoint, or along +x when those two coincide.
			if (startPoint.Equals(endPoint))
			{
				double dirDifferenceX = sourceNode.X + sourceNode.Width * 0.5 + edgeLayout.SourcePoint.X - (targetNode.X + targetNode.Width * 0.5 + edgeLayout.TargetPoint.X);
				double dirDifferenceY = sourceNode.Y + sourceNode.Height * 0.5 + edgeLayout.SourcePoint.Y - (targetNode.Y + targetNode.Height * 0.5 + edgeLayout.TargetPoint.Y);
				if (dirDifferenceX != 0 || dirDifferenceY != 0)
				{
					double norm = System.Math.Sqrt(dirDifferenceX * dirDifferenceX + dirDifferenceY * dirDifferenceY);
					endPoint = new Point2D(startPoint.X + EPS * dirDifferenceX / norm, startPoint.Y + EPS * dirDifferenceY / norm);
				}
				else
				{
					endPoint = new Point2D(startPoint.X + EPS, startPoint.Y);
				}
			}

			// The label follows the segment angle minus the offset, normalized into [0, 2π].
			if (alignLabelToSegment)
			{
				double dirAngle = Vector2D.Angle(new Vector2D(endPoint, startPoint), new Vector2D(1, 0)) - rotationAngle;
				testingLabelBounds.Angle = normalize_angle(dirAngle);
			}

			LineSegment eSegment = new LineSegment(startPoint, endPoint);

			// Source positions use the segment's start point. Only when that point lies within 5
			// units of the source node's bounds is the label fitted against the node; otherwise it
			// is offset from the segment at that point.
			if (pos == PortSiteSet.Shead || pos == PortSiteSet.Scenter || pos == PortSiteSet.Stail)
			{
				if (hitsBounds(sourceNode, startPoint, 5))
				{
					placeLabelAtSource(testingLabelBounds, eSegment, sourceNode, (int) pos, index == centerIndex);
				}
				else
				{
					calculateLabelAnchor(testingLabelBounds, eSegment, startPoint, (int) pos);
				}
			}
			else if (pos == PortSiteSet.Thead || pos == PortSiteSet.Tcenter || pos == PortSiteSet.Ttail)
			{
				// Target positions mirror this with the end point and the target node.
				if (hitsBounds(targetNode, endPoint, 5))
				{
					placeLabelAtTarget(testingLabelBounds, eSegment, targetNode, (int) pos, index == centerIndex);
				}
				else
				{
					calculateLabelAnchor(testingLabelBounds, eSegment, endPoint, (int) pos);
				}
			}
			else
			{
				// Plain Head, Center and Tail are placed at the midpoint of the center segment.
				Point2D testPoint = new Point2D((startPoint.X + endPoint.X) / 2, (startPoint.Y + endPoint.Y) / 2);
				calculateLabelAnchor(testingLabelBounds, eSegment, testPoint, (int) pos);
			}
			return testingLabelBounds;
		}

		/// <summary>
		/// True only when the point lies strictly inside the node's bounds grown by tol on every
		/// side; a point exactly on the grown border counts as outside.
		/// </summary>
		private static bool hitsBounds(INodeLayout node, Point2D point, double tol)
		{
			return ((node.X - tol) < point.X && (node.X + node.Width + tol) > point.X) && ((node.Y - tol) < point.Y && (node.Y + node.Height + tol) > point.Y);
		}

		/// <summary>
		/// A normalization by deleting rotations that are greater than 2 pi
		/// </summary>
		/// <param name="a_angle"> The angle to normailize </param>
		/// <returns> A normalizes angle in 0 &lt;= angle &lt;= Math.Pi * 2 </returns>
		 private static double normalize_angle(double a_angle)
		 {
			 // Example: -π/2 becomes 3π/2 and 5π becomes π; each pass removes one full turn, and
			 // exactly 2π is kept as is.
			 while (a_angle < 0)
			 {
				 a_angle = 6.283185307179586 + a_angle;
			 }

			 while (a_angle > 6.283185307179586)
			 {
				 a_angle = a_angle - 6.283185307179586;
			 }

			 return a_angle;
		 }

		 /// <summary>
		 /// Sorts the segment's angle to the x axis into quarter-turn sectors: [π/4, 3π/4) gives 0,
		 /// [3π/4, 5π/4) gives 2, [5π/4, 7π/4) gives 1 and every other angle gives 3.
		 /// calculateNodeAnchor places the label beyond the node's smaller-y side for 0, its
		 /// larger-y side for 1, its smaller-x side for 2 and its larger-x side for 3.
		 /// </summary>
		 private static sbyte byte_segment_position(LineSegment seg)
		 {
			 double angle = Vector2D.Angle(seg.ToVector(), X_UNIT);
			 if (angle >= Math.PI * .25 && angle < Math.PI * .75)
			 {
				 return 0;
			 }
			 if (angle >= Math.PI * .75 && angle < Math.PI * 1.25)
			 {
				 return 2;
			 }
			 if (angle >= Math.PI * 1.25 && angle < Math.PI * 1.75)
			 {
				 return 1;
			 }
			 return 3;
		 }

		 /// <summary>
		 /// Returns a direction on the other axis, chosen by which half of the sector the angle
		 /// falls in. Within [π/4, 3π/4), angles up to π/2 give 3 and larger ones 2; within [3π/4,
		 /// 5π/4), up to π gives 0, else 1. Within [5π/4, 7π/4), up to 3π/2 gives 2, else 3; the
		 /// remaining angles give 0 up to π and 1 above.
		 /// </summary>
		 private static sbyte byte_down_segment_position(LineSegment seg)
		 {
			 double angle = Vector2D.Angle(seg.ToVector(), X_UNIT);
			 if (angle >= Math.PI * .25 && angle < Math.PI * .75)
			 {
				 if (angle <= Math.PI * .5)
				 {
					 return 3;
				 }
				 return 2;
			 }
			 if (angle >= Math.PI * .75 && angle < Math.PI * 1.25)
			 {
				 if (angle <= Math.PI)
				 {
					 return 0;
				 }
				 return 1;
			 }
			 if (angle >= Math.PI * 1.25 && angle < Math.PI * 1.75)
			 {
				 if (angle <= Math.PI * 1.5)
				 {
					 return 2;
				 }
				 return 3;
			 }
			 if (angle <= Math.PI)
			 {
				 return 0;
			 }
			 return 1;
		 }

		/// <summary>
		/// Places the label at the given position. Labels on the edge are centered
		/// there, all others are moved to the side of the segment so that their
		/// closest corner keeps the distance to the segment.
		/// </summary>
		/// <param name="testingRotatedRectangle"> The rotated rectangle which surounds
		/// the label </param>
		/// <param name="eSegment"> The segment to calculate the anchor along </param>
		/// <param name="position"> The point on the segment to place the label at </param>
		/// <param name="label_type"> The kind of position </param>
		private void calculateLabelAnchor(OrientedRectangle testingRotatedRectangle, LineSegment eSegment, Point2D position, int label_type)
		{
			if (label_type == (int) PortSiteSet.Center || label_type == (int) PortSiteSet.Tcenter || label_type == (int) PortSiteSet.Scenter)
			{
				testingRotatedRectangle.SetCenter(position.X, position.Y);
				return;
			}

			// Unit normal of the segment; flipping it chooses the side the label goes to.
			Vector2D orthogonalDirection = Vector2D.OrthoNormal(eSegment.ToVector());
			bool flip;
			if (this.positionRelativeToSegment)
			{
				// Head positions use the normal as returned and tail positions the flipped one, so
				// the sides follow the segment's direction.
				flip = label_type == (int) PortSiteSet.Tail || label_type == (int) PortSiteSet.Stail || label_type == (int) PortSiteSet.Ttail;
			}
			else
			{
				// Head positions always end on the normal whose angle to the x axis is at least π,
				// and tail positions on the opposite one, whichever way the segment points.
				double angle = Vector2D.Angle(X_UNIT, orthogonalDirection);
				if (angle >= Math.PI)
				{
					flip = label_type == (int) PortSiteSet.Tail || label_type == (int) PortSiteSet.Ttail || label_type == (int) PortSiteSet.Stail;
				}
				else
				{
					flip = label_type == (int) PortSiteSet.Head || label_type == (int) PortSiteSet.Shead || label_type == (int) PortSiteSet.Thead;
				}
			}
			if (flip)
			{
				orthogonalDirection = new Vector2D(-orthogonalDirection.X, -orthogonalDirection.Y);
			}

			// The push of distance plus width plus height exceeds the half-diagonal, so every
			// corner lands on the far side; the center then moves back so the nearest corner sits
			// exactly distanceToNode from the line. Example: a 20 by 10 label with its height
			// across a horizontal segment and distance 2 is pushed out 32. Its nearest corner is
			// then 27 away, so it moves back 25 and the center ends 7 from the line.
			orthogonalDirection.Scale(distanceToNode + testingRotatedRectangle.Width + testingRotatedRectangle.Height);
			Point2D testPointB = Vector2D.Add(position, orthogonalDirection);
			testingRotatedRectangle.SetCenter(testPointB.X, testPointB.Y);
			Point2D[] edgeRelPoints = OrientedRectangle.GetCorners(testingRotatedRectangle);
			double minLength = double.MaxValue;
			for (int h = 0; h < edgeRelPoints.Length; ++h)
			{
				minLength = Math.Min(minLength, distanceFromLineSegmentTo(eSegment, edgeRelPoints[h]));
			}
			Vector2D moveDirectionBack = new Vector2D(-orthogonalDirection.X, -orthogonalDirection.Y);
			moveDirectionBack.Normalize();
			moveDirectionBack.Scale(minLength - distanceToNode);
			testPointB = Vector2D.Add(testPointB, moveDirectionBack);
			testingRotatedRectangle.SetCenter(testPointB.X, testPointB.Y);
		}

		private void placeLabelAtTarget(OrientedRectangle labelBounds, LineSegment eSegment, INodeLayout node, int label_type, bool centerSegment)
		{
			// Reverses the segment so that its first point is the end at the target node.
			this.placeLabelNearNode(labelBounds, eSegment.SecondEndPoint, eSegment.FirstEndPoint, node, label_type, false, centerSegment);
		}

		private void placeLabelAtSource(OrientedRectangle labelBounds, LineSegment eSegment, INodeLayout node, int label_type, bool centerSegment)
		{
			// Keeps the segment as is, its first point being the end at the source node.
			this.placeLabelNearNode(labelBounds, eSegment.FirstEndPoint, eSegment.SecondEndPoint, node, label_type, true, centerSegment);
		}

		private void placeLabelNearNode(OrientedRectangle labelBounds, Point2D firstPoint, Point2D secondPoint, INodeLayout node, int label_type, bool atSource, bool centerSegment)
		{
			// firstPoint is the end at the node and secondPoint the far end. The label is first
			// anchored for the segment's primary direction. The alternative direction is also
			// tried when three things hold: the segment is oblique, the first distance to the node
			// is under 2.5 or over 6, and the far end lies more than 5 plus half the label's
			// extent past the node along the checked axis.
			RectD nodeBounds = new RectD(node.X, node.Y, node.Width, node.Height);
			LineSegment segment = new LineSegment(firstPoint, secondPoint);
			sbyte direction = byte_segment_position(segment);
			Point2D anchor = this.calculateNodeAnchor(direction, segment, labelBounds, node, label_type, atSource, centerSegment);
			labelBounds.Anchor = anchor;
			double nodeDistance = BoxDistance.Calculate(nodeBounds, labelBounds);
			RectD bounds = labelBounds.BoundingBox;

			bool tryOtherSide = false;
			if (Math.Abs(firstPoint.X - secondPoint.X) > EPS && Math.Abs(firstPoint.Y - secondPoint.Y) > EPS && (nodeDistance < 2.5 || nodeDistance > 6))
			{
				if (direction == 0 || direction == 1)
				{
					tryOtherSide = secondPoint.X < nodeBounds.X - 5 - bounds.Width * 0.5 || secondPoint.X > nodeBounds.X + nodeBounds.Width + 5 + bounds.Width * 0.5;
				}
				else if (direction == 2 || direction == 3)
				{
					tryOtherSide = secondPoint.Y < nodeBounds.Y - 5 - bounds.Height * 0.5 || secondPoint.Y > nodeBounds.Y + nodeBounds.Height + 5 + bounds.Height * 0.5;
				}
			}

			if (tryOtherSide)
			{
				sbyte otherDirection = byte_down_segment_position(segment);
				Point2D otherAnchor = this.calculateNodeAnchor(otherDirection, segment, labelBounds, node, label_type, atSource, centerSegment);
				labelBounds.Anchor = otherAnchor;
				double otherDistance = BoxDistance.Calculate(nodeBounds, labelBounds);
				// The alternative is kept if it stays at least 2.5 from the node and is no farther
				// than the first try, or if the first try was within 2.5. Example: first 1 and
				// alternative 8 keeps the alternative; first 10 and alternative 12 restores the
				// first anchor.
				if (otherDistance < 2.5 || (otherDistance > nodeDistance && nodeDistance > 2.5))
				{
					labelBounds.Anchor = anchor;
				}
			}
		}

		private Point2D calculateNodeAnchor(sbyte direction, LineSegment eSegment, OrientedRectangle labelBounds, INodeLayout node, int label_type, bool atSource, bool centerSegment)
		{
			// Works on a copy, so labelBounds supplies only size and angle; the caller applies the
			// returned anchor.
			OrientedRectangle testingRotatedRectangle = new OrientedRectangle(labelBounds);
			Point2D firstPoint = eSegment.FirstEndPoint;
			Point2D secondPoint = eSegment.SecondEndPoint;
			Ray2D segmentRay = eSegment.ToRay();
			double segmentAngle = Vector2D.Angle(eSegment.ToVector(), X_UNIT);
			RectD bounds = testingRotatedRectangle.BoundingBox;
			bool onEdge = label_type == (int) PortSiteSet.Scenter || label_type == (int) PortSiteSet.Tcenter;
			bool headSide = label_type == (int) PortSiteSet.Shead || label_type == (int) PortSiteSet.Thead;
			bool tailSide = label_type == (int) PortSiteSet.Stail || label_type == (int) PortSiteSet.Ttail;

			if (direction == 0)
			{
				bool placeBefore;
				if (this.positionRelativeToSegment)
				{
					// In relative mode only the head position at its own node goes before, meaning
					// to the smaller x; in screen mode heads and tails swap sides once the segment
					// angle passes π/2.
					placeBefore = atSource && label_type == (int) PortSiteSet.Shead || !atSource && label_type == (int) PortSiteSet.Thead;
				}
				else
				{
					placeBefore = headSide && segmentAngle <= Math.PI * 0.5 || tailSide && segmentAngle > Math.PI * 0.5;
				}
				// The center starts 5 units beyond the node's smaller-y side, is raised to
				// secondPoint.Y if it would pass the far end, and sits one label width to the left
				// or right of the segment's x range.
				double base_y = node.Y - 5 - bounds.Height * 0.5;
				if (base_y < secondPoint.Y)
				{
					base_y = secondPoint.Y;
				}
				double base_x = placeBefore ? Math.Min(firstPoint.X, secondPoint.X) - bounds.Width : Math.Max(firstPoint.X, secondPoint.X) + bounds.Width;
				testingRotatedRectangle.SetCenter(base_x, base_y);
				Point2D reference = onEdge ? testingRotatedRectangle.Center : get_closest_vertex(OrientedRectangle.GetCorners(testingRotatedRectangle), eSegment);
				// A horizontal ray from the reference point (the center for on-edge positions,
				// otherwise the corner nearest the segment line) meets the segment ray; shifting
				// by the x difference puts that point on it, and side positions then step
				// distanceToNode further on their side.
				Point2D anchorLine = Ray2D.Intersection(segmentRay, new Ray2D(reference, new Vector2D(1, 0)));
				testingRotatedRectangle.MoveBy(anchorLine.X - reference.X, 0);
				if (!onEdge)
				{
					testingRotatedRectangle.MoveBy(placeBefore ? -distanceToNode : distanceToNode, 0);
				}
			}
			else if (direction == 1)
			{
				bool placeBefore;
				if (this.positionRelativeToSegment)
				{
					placeBefore = atSource && label_type == (int) PortSiteSet.Stail || !atSource && label_type == (int) PortSiteSet.Ttail;
				}
				else
				{
					placeBefore = tailSide && segmentAngle > Math.PI * 1.5 || headSide && segmentAngle <= Math.PI * 1.5;
				}
				// Mirrors direction 0 on the node's larger-y side, capped at secondPoint.Y.
				double base_y = node.Y + node.Height + 5 + bounds.Height * 0.5;
				if (base_y > secondPoint.Y)
				{
					base_y = secondPoint.Y;
				}
				double base_x = placeBefore ? Math.Min(firstPoint.X, secondPoint.X) - bounds.Width : Math.Max(firstPoint.X, secondPoint.X) + bounds.Width;
				testingRotatedRectangle.SetCenter(base_x, base_y);
				Point2D reference = onEdge ? testingRotatedRectangle.Center : get_closest_vertex(OrientedRectangle.GetCorners(testingRotatedRectangle), eSegment);
				Point2D anchorLine = Ray2D.Intersection(segmentRay, new Ray2D(reference, new Vector2D(1, 0)));
				testingRotatedRectangle.MoveBy(anchorLine.X - reference.X, 0);
				if (!onEdge)
				{
					testingRotatedRectangle.MoveBy(placeBefore ? -distanceToNode : distanceToNode, 0);
				}
			}
			else if (direction == 2)
			{
				bool placeBelow;
				if (this.positionRelativeToSegment)
				{
					placeBelow = atSource && label_type == (int) PortSiteSet.Shead || !atSource && label_type == (int) PortSiteSet.Thead;
				}
				else
				{
					// In screen mode tail positions go to the larger-y side whatever the segment
					// angle.
					placeBelow = tailSide;
				}
				// Directions 2 and 3 swap the axes: the center starts 5 units beyond the node's
				// smaller-x or larger-x side, capped by secondPoint.X, one label height above or
				// below the segment's y range, and is then shifted vertically onto the segment.
				double base_x = node.X - 5 - bounds.Width * 0.5;
				if (base_x < secondPoint.X)
				{
					base_x = secondPoint.X;
				}
				double base_y = placeBelow ? Math.Max(firstPoint.Y, secondPoint.Y) + bounds.Height : Math.Min(firstPoint.Y, secondPoint.Y) - bounds.Height;
				testingRotatedRectangle.SetCenter(base_x, base_y);
				Point2D reference = onEdge ? testingRotatedRectangle.Center : get_closest_vertex(OrientedRectangle.GetCorners(testingRotatedRectangle), eSegment);
				Point2D anchorLine = Ray2D.Intersection(segmentRay, new Ray2D(reference, new Vector2D(0, 1)));
				testingRotatedRectangle.MoveBy(0, anchorLine.Y - reference.Y);
				if (!onEdge)
				{
					testingRotatedRectangle.MoveBy(0, placeBelow ? distanceToNode : -distanceToNode);
				}
			}
			else if (direction == 3)
			{
				bool placeBelow;
				if (this.positionRelativeToSegment)
				{
					placeBelow = atSource && label_type == (int) PortSiteSet.Stail || !atSource && label_type == (int) PortSiteSet.Ttail;
				}
				else
				{
					placeBelow = tailSide;
				}
				double base_x = node.X + node.Width + 5 + bounds.Width * 0.5;
				if (base_x > secondPoint.X)
				{
					base_x = secondPoint.X;
				}
				double base_y = placeBelow ? Math.Max(firstPoint.Y, secondPoint.Y) + bounds.Height : Math.Min(firstPoint.Y, secondPoint.Y) - bounds.Height;
				testingRotatedRectangle.SetCenter(base_x, base_y);
				Point2D reference = onEdge ? testingRotatedRectangle.Center : get_closest_vertex(OrientedRectangle.GetCorners(testingRotatedRectangle), eSegment);
				Point2D anchorLine = Ray2D.Intersection(segmentRay, new Ray2D(reference, new Vector2D(0, 1)));
				testingRotatedRectangle.MoveBy(0, anchorLine.Y - reference.Y);
				if (!onEdge)
				{
					testingRotatedRectangle.MoveBy(0, placeBelow ? distanceToNode : -distanceToNode);
				}
			}

			// If this segment is also the edge's center segment and the label ended closer to the
			// far end than to the node end, calculateLabelAnchor re-places it at the midpoint. By
			// numeric comparison, values up to Thead become Head, those up to Ttail become Tail
			// and the rest Center.
			if (centerSegment && Point2D.Distance(testingRotatedRectangle.Center, firstPoint) > Point2D.Distance(testingRotatedRectangle.Center, secondPoint))
			{
				int forced_position = (int) PortSiteSet.Center;
				if (label_type <= (int) PortSiteSet.Thead)
				{
					forced_position = (int) PortSiteSet.Head;
				}
				else if (label_type <= (int) PortSiteSet.Ttail)
				{
					forced_position = (int) PortSiteSet.Tail;
				}
				Point2D mid = new Point2D((firstPoint.X + secondPoint.X) / 2, (firstPoint.Y + secondPoint.Y) / 2);
				this.calculateLabelAnchor(testingRotatedRectangle, eSegment, mid, forced_position);
			}
			return testingRotatedRectangle.Anchor;
		}

		/// <summary>
		/// Calculates the closest vertex out of the indicated ones
		/// </summary>
		/// <param name="vertices"> The vertices to calculate the closest
		/// distance to the line </param>
		/// <param name="seg"> The line segment to use to calculate the closest
		/// distance to a given point </param>
		/// <returns> The vertex of the indicated list which has the
		/// closest distance to the line </returns>
		private static Point2D get_closest_vertex(Point2D[] vertices, LineSegment seg)
		{
			// Returns the first vertex with the smallest distance, keeping the earlier one on
			// ties, and null for an empty array.
			double min = double.MaxValue;
			Point2D tmp = null;

			for (int i = 0; i < vertices.Length; i++)
			{
				double dist = distanceFromLineSegmentTo(seg, vertices[i]);
				if (dist < min)
				{
					tmp = vertices[i];
					min = dist;
				}
			}
			return tmp;
		}

		/// <summary>
		/// A helper method to calculate the distance from a single point (on a plane)
		/// to the line through the given segment
		/// </summary>
		/// <param name="segment"> The segment to calculate the distance to the
		/// point </param>
		/// <param name="node"> The point to calculate the closest distance to the
		/// line </param>
		/// <returns> The distance between the point and the closest point on the
		/// line </returns>
		private static double distanceFromLineSegmentTo(LineSegment segment, Point2D node)
		{
			// Squared distance to the first end point minus the squared projection onto the
			// segment gives the squared distance to the infinite line. Example: segment
			// (0,0)-(10,0) and point (3,4) give dot 30, len2 100, r2 9 and s2 16, so the result is
			// 4. Rounding can make s2 slightly negative, hence the clamp; len2 must be nonzero,
			// which GetLabelLayout ensures by replacing equal end points.
			Point2D v1 = segment.FirstEndPoint;
			Point2D v2 = segment.SecondEndPoint;
			double v1v2X = v2.X - v1.X;
			double v1v2Y = v2.Y - v1.Y;
			double v1NodeX = node.X - v1.X;
			double v1NodeY = node.Y - v1.Y;
			double dot = v1NodeX * v1v2X + v1NodeY * v1v2Y;
			double len2 = v1v2X * v1v2X + v1v2Y * v1v2Y;
			double r2 = dot * dot / len2;
			double s2 = v1NodeX * v1NodeX + v1NodeY * v1NodeY - r2;
			if (s2 < 0)
			{
				s2 = 0;
			}
			return Math.Sqrt(s2);
		}

		/// <summary>
		/// Wraps one PortSiteSet value; Id and GetId return the same number.
		/// </summary>
		internal class ModelParameter
		{
			internal readonly int Id;

			public ModelParameter(int id)
			{
				Id = id;
			}

			public virtual int GetId()
			{
				return Id;
			}
		}
	}
}
