using System;

using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
namespace zaldaNia.jalsaTro.Layout
{
	/// <summary>
	/// An <see cref="IEdgeLabelModel"/> that provides label model parameter 
	/// candidates that make a label appear along the natural 
	/// path of an edge.
	/// </summary>
	/// <remarks>
	/// <para>
	/// For each edge segment, candidates are placed at the start of the segment,
	/// at its end and at intermediate positions in between. Depending on the mode,
	/// the labels lie on the edge or keep the distance <see cref="LabelDistance"/>
	/// on one or both sides of it.
	/// </para>
	/// </remarks>
	public class EdgeLabelModel2 : IEdgeLabelModel
	{
		private const double NodeMargin = 5d;
		private const double Epsilon = 0.0001;
		private const double TinyEpsilon = 1e-06;
		private const sbyte SideTop = 0;
		private const sbyte SideBottom = 1;
		private const sbyte SideLeft = 2;
		private const sbyte SideRight = 3;

		private bool autoFlipping;
		private double angle;
		private sbyte mode;
		private double distance = 5d;
		private bool distanceRelativeToEdge = true;
		private bool autoRotationEnabled = true;

		/// <summary>
		/// Initializes a new instance of the <see cref="EdgeLabelModel2"/> class.
		/// </summary>
		/// <param name="mode">the side mode of the model.</param>
		public EdgeLabelModel2(LabelSideMode mode)
		{
			this.mode = (sbyte)mode;
		}

		/// <summary>
		/// Returns the <see cref="LabelSideMode"/> of this <see cref="IEdgeLabelModel"/>.
		/// </summary>
		public virtual LabelSideMode Mode
		{
			get
			{
				return (LabelSideMode)this.mode;
			}
		}

		/// <summary>
		/// Gets or sets whether the sign of the label distance selects the side
		/// relative to the direction of the edge rather than relative to the
		/// coordinate axes.
		/// </summary>
		public virtual bool DistanceRelativeToEdge
		{
			get
			{
				return this.distanceRelativeToEdge;
			}

			set
			{
				this.distanceRelativeToEdge = value;
			}
		}

		/// <summary>
		/// Gets or sets the distance the label should have from its edge.
		/// </summary>
		public virtual double LabelDistance
		{
			get
			{
				return this.distance;
			}

			set
			{
				this.distance = value;
			}
		}

		/// <summary>
		/// Gets or sets whether or not the label should be rotated to go
		/// with its edge.
		/// </summary>
		public virtual bool AutoRotationEnabled
		{
			get
			{
				return this.autoRotationEnabled;
			}

			set
			{
				this.autoRotationEnabled = value;
			}
		}

		/// <summary>
		/// Gets or sets whether or not the calculated label box is flipped
		/// so that it stays upright.
		/// </summary>
		public virtual bool AutoFlipping
		{
			get
			{
				return this.autoFlipping;
			}

			set
			{
				this.autoFlipping = value;
			}
		}

		/// <summary>
		/// Gets or sets the rotation angle of the label in radians.
		/// </summary>
		public virtual double Angle
		{
			get
			{
				return this.angle;
			}

			set
			{
				this.angle = value;
			}
		}

		/// <summary>
		/// Gets the model's default parameter.
		/// </summary>
		public virtual object DefaultParameter
		{
			get
			{
				return new PlacementParameter(0, 0.0, false);
			}
		}

		/// <summary>
		/// Returns the oriented label box that the given model parameter describes.
		/// The parameter encodes a segment index, the ratio on that segment and
		/// whether the label lies on the reversed side.
		/// </summary>
		/// <returns>An oriented bounding box.</returns>
		/// <param name="labelSize">the current label size.</param>
		/// <param name="edgeLayout">the current edge layout.</param>
		/// <param name="sourceNode">the current source node.</param>
		/// <param name="targetNode">the current target node.</param>
		/// <param name="para">the model parameter, or <c>null</c> for the default parameter.</param>
		public virtual OrientedRectangle CalculateLabelBox(Dimension2D labelSize, dlnsbikeset edgeLayout, INodeLayout sourceNode, INodeLayout targetNode, object para)
		{
			PlacementParameter util;

			if (para != null)
			{
				util = (PlacementParameter)para;
			}
			else
			{
				util = (PlacementParameter)DefaultParameter;
			}

			int segmentIndex = util.GetSegmentIndex();
			double segmentRatio = util.GetRatio();
			bool reversed = util.IsReversed();

			OrientedRectangle result = new OrientedRectangle(new Point2D(0.0d, 0.0d), labelSize);
			// With auto rotation off, the box is turned by the negated angle, expressed in [0, 2π)
			// for angles in [0, 2π].
			result.neaif = 2 * System.Math.PI - this.angle;

			PointPath backbone = tfbdsorste.cdrerckjfblctibgor(edgeLayout, sourceNode, targetNode, 0d);
			// A backbone with fewer than two points, or whose two points coincide within Epsilon,
			// has no usable direction. The label is then centered on that point, or else offset
			// from the source node's corner.
			if (backbone.Length() < 2 || (backbone.Length() == 2 && Point2D.Distance(backbone.First, backbone.Last) < Epsilon))
			{
				if (backbone.Length() >= 2)
				{
					Point2D anchorPoint = backbone.First;
					result.SetCenter(anchorPoint.XValue, anchorPoint.YValue);
				}
				else
				{
					RectangleD bounds = result.BoundingBox;
					result.SetCenter(sourceNode.X + bounds.WidthValue * 0.5, sourceNode.Y + bounds.HeightValue * 0.5);
				}

				if (AutoFlipping)
				{
					tfbdsorste.FlipRectUp(result);
				}
				return result;
			}

			int index;
			if (segmentIndex >= 0)
			{
				// A positive index beyond the last segment clamps to the last one, so a parameter
				// from a longer edge still yields a box.
				index = Math.Min(backbone.Length() - 2, segmentIndex);
			}
			else
			{
				// A negative index counts back from the last segment: -1 maps to the last segment
				// (Length - 2), -2 to the one before it. Indices that reach past the first segment
				// clamp to 0.
				index = Math.Max(0, backbone.Length() - 1 + segmentIndex);
			}

			LineSegment segment = backbone.GetLineSegment(index);
			if (segment == null)
			{
				RectangleD bounds = result.BoundingBox;
				result.SetCenter(sourceNode.X + bounds.WidthValue * 0.5, sourceNode.Y + bounds.HeightValue * 0.5);
				if (AutoFlipping)
				{
					tfbdsorste.FlipRectUp(result);
				}
				return result;
			}

			Point2D start = segment.FirstEndPoint;
			Point2D end = segment.SecondEndPoint;
			// A zero-length segment has no direction. A tiny end point is made along the vector
			// from the target center to the source center, or along +x if both centers coincide,
			// so the rotation and the normals are defined.
			if (segment.Length() == 0d)
			{
				double x = sourceNode.X + sourceNode.Width * 0.5 + edgeLayout.SourcePoint.XValue - (targetNode.X + targetNode.Width * 0.5 + edgeLayout.TargetPoint.XValue);
				double y = sourceNode.Y + sourceNode.Height * 0.5 + edgeLayout.SourcePoint.YValue - (targetNode.Y + targetNode.Height * 0.5 + edgeLayout.TargetPoint.YValue);
				if (x == 0d && y == 0d)
				{
					end = new Point2D(start.XValue + TinyEpsilon, start.YValue);
				}
				else
				{
					double d = Math.Sqrt(x * x + y * y);
					end = new Point2D(start.XValue + TinyEpsilon * x / d, start.YValue + TinyEpsilon * y / d);
				}
				segment = new LineSegment(start, end);
			}

			if (this.autoRotationEnabled)
			{
				result.neaif = NormalizeAngle(mbrlotg.neaif(segment.dmadorsqn(), XAxis) - this.angle);
			}

			double offset = 0d;
			// Mode 0 places the label on the edge with no offset. Any other mode uses the
			// distance, negated for the reversed side.
			if (this.mode != 0)
			{
				offset = reversed ? -this.distance : this.distance;
			}

			OrientedRectangle startBox = new OrientedRectangle(result);
			// Only the first segment can start inside the source node (enlarged by NodeMargin).
			// There the box is pushed out beside the node instead of being centered on the port.
			if (index == 0 && IsInsideEnlargedNode(sourceNode, start, NodeMargin))
			{
				PlaceAtSourceNode(startBox, segment, sourceNode, offset);
			}
			else
			{
				PlaceAtPoint(startBox, segment, start, offset);
			}

			OrientedRectangle endBox = new OrientedRectangle(result);
			// Only the last segment can end at the target node. The >= also covers an index
			// clamped past the last segment.
			if (index >= backbone.Length() - 2 && IsInsideEnlargedNode(targetNode, end, NodeMargin))
			{
				PlaceAtTargetNode(endBox, segment, targetNode, offset);
			}
			else
			{
				PlaceAtPoint(endBox, segment, end, offset);
			}

			// The anchor is linearly interpolated between the start and end boxes. Ratio 0 is the
			// start box, 1 is the end box, and values outside that range extrapolate.
			result.Anchor = new Point2D(startBox.AnchorX * (1d - segmentRatio) + endBox.AnchorX * segmentRatio, startBox.AnchorY * (1d - segmentRatio) + endBox.AnchorY * segmentRatio);
			if (AutoFlipping)
			{
				tfbdsorste.FlipRectUp(result);
			}
			return result;
		}


		/// <summary>
		/// Returns the candidates of this model.
		/// For each edge segment, the returned <see cref="DoublyLinkedList"/> holds
		/// candidates at the start and at the end of the segment as well as
		/// candidates in between.
		/// </summary>
		/// <returns> a <see cref="DoublyLinkedList"/> of candidates.</returns>
		/// <param name="label">the label to be positioned.</param>
		/// <param name="edgeLayout">the current edge layout.</param>
		/// <param name="sourceNode">the current source node.</param>
		/// <param name="targetNode">the current target node.</param>
		public virtual DoublyLinkedList CreatePlacements(ILabelLayout label, dlnsbikeset edgeLayout, INodeLayout sourceNode, INodeLayout targetNode)
		{
			DoublyLinkedList result = new DoublyLinkedList();

			Point2D[] backbone = tfbdsorste.cdrerckjfblctibgor(edgeLayout, sourceNode, targetNode, 0d).ToArray();

			if (backbone.Length < 2 || (backbone.Length == 2 && Point2D.Distance(backbone[0], backbone[1]) < Epsilon))
			{
				OrientedRectangle box = new OrientedRectangle(label.OrientedBox);
				if (backbone.Length >= 2)
				{
					box.SetCenter(backbone[0].XValue, backbone[0].YValue);
				}
				else
				{
					box.SetCenter(sourceNode.X + box.Width * 0.5, sourceNode.Y + box.Height * 0.5);
				}
				result.Add(new PlacedLabelWithOwner(box, DefaultParameter, label, false));
				return result;
			}

			for (int segmentIndex = 0; segmentIndex < backbone.Length - 1; segmentIndex++)
			{
				Point2D start = backbone[segmentIndex];
				Point2D end = backbone[segmentIndex + 1];

				if (start.Equals(end))
				{
					double x = sourceNode.X + sourceNode.Width * 0.5 + edgeLayout.SourcePoint.XValue - (targetNode.X + targetNode.Width * 0.5 + edgeLayout.TargetPoint.XValue);
					double y = sourceNode.Y + sourceNode.Height * 0.5 + edgeLayout.SourcePoint.YValue - (targetNode.Y + targetNode.Height * 0.5 + edgeLayout.TargetPoint.YValue);
					// Same degenerate-segment handling as in CalculateLabelBox, but the step here
					// is Epsilon rather than TinyEpsilon.
					if (x == 0d && y == 0d)
					{
						end = new Point2D(start.XValue + Epsilon, start.YValue);
					}
					else
					{
						double d = Math.Sqrt(x * x + y * y);
						end = new Point2D(start.XValue + Epsilon * x / d, start.YValue + Epsilon * y / d);
					}
				}

				LineSegment segment = new LineSegment(start, end);

				double labelAngle = 2 * System.Math.PI - this.angle;
				if (this.autoRotationEnabled)
				{
					labelAngle = NormalizeAngle(mbrlotg.neaif(segment.dmadorsqn(), XAxis) - this.angle);
				}

				// Segments in the second half are addressed from the end of the edge.
				int parameterIndex;
				// Segments past the middle get a negative index counted from the end, so with 5
				// points (4 segments) segment indices 0,1,2,3 become 0,1,-2,-1. A stored parameter
				// then stays attached to the same end of the edge when bends are added or removed
				// in the middle.
				if (segmentIndex > (backbone.Length - 2) / 2)
				{
					parameterIndex = segmentIndex + 1 - backbone.Length;
				}
				else
				{
					parameterIndex = segmentIndex;
				}

				// Non-reversed candidates always use the positive distance. Only mode 1 also adds
				// the mirrored side with the negative distance.
				double offset = this.mode == 0 ? 0d : this.distance;

				OrientedRectangle startBox = new OrientedRectangle(label.OrientedBox);
				startBox.neaif = labelAngle;
				if (segmentIndex == 0 && IsInsideEnlargedNode(sourceNode, start, NodeMargin))
				{
					PlaceAtSourceNode(startBox, segment, sourceNode, offset);
				}
				else
				{
					PlaceAtPoint(startBox, segment, start, offset);
				}
				result.Add(new PlacedLabelWithOwner(startBox, new PlacementParameter(parameterIndex, 0d, false), label));

				OrientedRectangle endBox = new OrientedRectangle(label.OrientedBox);
				endBox.neaif = labelAngle;
				if (segmentIndex == backbone.Length - 2 && IsInsideEnlargedNode(targetNode, end, NodeMargin))
				{
					PlaceAtTargetNode(endBox, segment, targetNode, offset);
				}
				else
				{
					PlaceAtPoint(endBox, segment, end, offset);
				}
				result.Add(new PlacedLabelWithOwner(endBox, new PlacementParameter(parameterIndex, 1d, false), label));
				// The intermediate candidates are added after the start and end candidates, so
				// list order is start, end, then the ones in between.
				AddIntermediateCandidates(result, label, startBox, endBox, segment, parameterIndex, false);

				if (this.mode == 1)
				{
					OrientedRectangle reversedStartBox = new OrientedRectangle(label.OrientedBox);
					reversedStartBox.neaif = labelAngle;
					if (segmentIndex == 0 && IsInsideEnlargedNode(sourceNode, start, NodeMargin))
					{
						PlaceAtSourceNode(reversedStartBox, segment, sourceNode, -this.distance);
					}
					else
					{
						PlaceAtPoint(reversedStartBox, segment, start, -this.distance);
					}
					result.Add(new PlacedLabelWithOwner(reversedStartBox, new PlacementParameter(parameterIndex, 0d, true), label));

					OrientedRectangle reversedEndBox = new OrientedRectangle(label.OrientedBox);
					reversedEndBox.neaif = labelAngle;
					if (segmentIndex == backbone.Length - 2 && IsInsideEnlargedNode(targetNode, end, NodeMargin))
					{
						PlaceAtTargetNode(reversedEndBox, segment, targetNode, -this.distance);
					}
					else
					{
						PlaceAtPoint(reversedEndBox, segment, end, -this.distance);
					}
					result.Add(new PlacedLabelWithOwner(reversedEndBox, new PlacementParameter(parameterIndex, 1d, true), label));
					AddIntermediateCandidates(result, label, reversedStartBox, reversedEndBox, segment, parameterIndex, true);
				}
			}

			return result;
		}

		/// <summary>
		/// Appends candidates between the given start and end boxes to result.
		/// Their number depends on how many label boxes fit between both boxes.
		/// </summary>
		private void AddIntermediateCandidates(DoublyLinkedList result, ILabelLayout label, OrientedRectangle startBox,
			OrientedRectangle endBox, LineSegment segment, int segmentIndex, bool reversed)
		{
			Point2D[] corners = OrientedRectangle.GetCorners(startBox);
			int cornerIndex = GetClosestPointIndex(corners, segment);

			Point2D previousCorner = cornerIndex > 0 ? corners[cornerIndex - 1] : corners[3];
			LineSegment previousSide = new LineSegment(corners[cornerIndex], previousCorner);
			Point2D nextCorner = cornerIndex < 3 ? corners[cornerIndex + 1] : corners[0];
			LineSegment nextSide = new LineSegment(corners[cornerIndex], nextCorner);

			Point2D[] endCorners = OrientedRectangle.GetCorners(endBox);
			Point2D previousProjection = IntersectPerpendicular(endCorners[cornerIndex], previousSide, corners[cornerIndex]);
			double previousSpan = Point2D.Distance(corners[cornerIndex], previousProjection);
			// Counts how many further label widths fit between the start and end boxes along this
			// side, after one box's width is taken off. MathUtils.a turns the floored value into
			// an int, so a span shorter than one box gives zero or a negative count.
			int previousCount = MathUtils.a(Math.Floor((previousSpan - nextSide.Length()) / nextSide.Length()));
			Point2D nextProjection = IntersectPerpendicular(endCorners[cornerIndex], nextSide, corners[cornerIndex]);
			double nextSpan = Point2D.Distance(corners[cornerIndex], nextProjection);
			int nextCount = MathUtils.a(Math.Floor((nextSpan - previousSide.Length()) / previousSide.Length()));

			// The side whose direction fits more boxes becomes the stepping direction. On a tie
			// the previous side wins.
			bool usePrevious = previousCount >= nextCount;
			double span = usePrevious ? previousSpan : nextSpan;
			LineSegment stepSide = usePrevious ? previousSide : nextSide;
			LineSegment sizeSide = usePrevious ? nextSide : previousSide;
			int count = usePrevious ? previousCount : nextCount;

			// An odd count puts one candidate in the middle.
			if (count > 0 && count % 2 == 0)
			{
				count++;
			}

			// The gap is the free space spread evenly over count + 1 intervals. Example: span 100,
			// box length 20 and count 3 give a gap of (100 - 80) / 4 = 5, so each step is 25.
			double gap = (span - (count + 1) * sizeSide.Length()) / (count + 1);
			mbrlotg direction = segment.dmadorsqn();
			direction.Normalize();
			mbrlotg step = sizeSide.dmadorsqn();
			step.Normalize();
			step.Scale(gap + sizeSide.Length());
			Point2D shifted = mbrlotg.Add(startBox.Anchor, step);
			// The step is measured along the box side, but anchors must move along the segment.
			// The shifted point is projected back onto the segment along the stepping side. If the
			// lines are parallel, no intersection is found and the unprojected point is used.
			Point2D stepEnd = IntersectLines(shifted, stepSide, startBox.Anchor, segment);
			if (stepEnd == null)
			{
				stepEnd = shifted;
			}

			direction.Scale(Point2D.Distance(startBox.Anchor, stepEnd));
			Point2D current = startBox.Anchor;
			double totalDistance = Point2D.Distance(startBox.Anchor, endBox.Anchor);

			// When nothing fits, a single candidate at ratio 0.5 is placed halfway between the
			// start and end box centers.
			if (count <= 0)
			{
				OrientedRectangle middle = new OrientedRectangle(startBox);
				middle.Center = Point2D.Midpoint(endBox.Center, startBox.Center);
				result.Add(new PlacedLabelWithOwner(middle, new PlacementParameter(segmentIndex, 0.5, reversed), label));
				return;
			}

			for (int i = 0; i < count; i++)
			{
				OrientedRectangle candidate = new OrientedRectangle(startBox);
				Point2D anchor = mbrlotg.Add(current, direction);
				double anchorDistance = Point2D.Distance(startBox.Anchor, anchor);
				candidate.Anchor = anchor;
				// The ratio is the anchor's distance from the start anchor divided by the distance
				// between the start and end anchors. This matches the linear interpolation in
				// CalculateLabelBox.
				result.Add(new PlacedLabelWithOwner(candidate, new PlacementParameter(segmentIndex, anchorDistance / totalDistance, reversed), label));
				current = anchor;
			}
		}

		/// <summary>
		/// Returns whether the point lies inside the node bounds enlarged by the given margin.
		/// </summary>
		private static bool IsInsideEnlargedNode(INodeLayout node, Point2D point, double margin)
		{
			if (node.X - margin < point.XValue && node.X + node.Width + margin > point.XValue && node.Y - margin < point.YValue)
			{
				return node.Y + node.Height + margin > point.YValue;
			}
			return false;
		}


		/// <summary>
		/// Returns the label anchor/model parameter that realizes the 
		/// given label box defined by an oriented bounding box.
		/// The returned <see cref="PlacementParameter"/> encodes segment
		/// and ratio on that segment.
		/// </summary>
		/// <returns> the model parameter.</returns>
		/// <param name="labelBounds">the current oriented label bounds.</param>
		/// <param name="edgeLayout">the current edge layout.</param>
		/// <param name="sourceNode">the current source node.</param>
		/// <param name="targetNode">the current target node.</param>
		public virtual object GetParameter(OrientedRectangle labelBounds, dlnsbikeset edgeLayout,
																						INodeLayout sourceNode, INodeLayout targetNode)
		{
			// Bounds rejected by tfbdsorste.a throw here before any candidates are built.
			if (tfbdsorste.a(labelBounds))
			{
				throw new System.ArgumentException("Invalid label bounds: " + labelBounds);
			}

			PlacementLabel rotatedLabel = new PlacementLabel();
			rotatedLabel.OrientedBox = labelBounds;
			DoublyLinkedList candidates = CreatePlacements(rotatedLabel, edgeLayout, sourceNode, targetNode);

			if (candidates.Empty)
			{
				return DefaultParameter;
			}

			// For center of label find the corresponding candidate
			PlacedLabel candy = CandidateSelector.a(candidates, labelBounds.Center);

			if (candy == null)
			{
				return DefaultParameter;
			}

			object parameter = candy.UserData;
			return parameter;
		}

		/// <summary>
		/// Adds a full turn to a negative angle and removes full turns while the angle exceeds 2 * PI.
		/// </summary>
		/// <param name="value">the angle.</param>
		/// <returns> the normalized angle.</returns>
		private static double NormalizeAngle(double value)
		{
			// Only one full turn is added, so angles below -2π stay negative. The result for
			// inputs of at least -2π lies in [0, 2π].
			if (value < 0)
			{
				value += 2 * System.Math.PI;
			}
			while (value > 2 * System.Math.PI)
			{
				value -= 2 * System.Math.PI;
			}
			return value;
		}

		/// <summary>
		/// Returns the node side through which the segment leaves, judged by the segment's angle.
		/// </summary>
		/// <param name="segment">the current segment.</param>
		/// <returns> the node side.</returns>
		private static sbyte GetSide(LineSegment segment)
		{
			// The side is chosen from the angle relative to the x-axis in quarter-turn sectors
			// centered on the axes. Angles from 7π/4 up to π/4 fall through to the right side.
			double angle = mbrlotg.neaif(segment.dmadorsqn(), XAxis);

			if (angle >= System.Math.PI * 0.25 && angle < System.Math.PI * 0.75)
			{
				return SideTop;
			}
			if (angle >= System.Math.PI * 0.75 && angle < System.Math.PI * 1.25)
			{
				return SideLeft;
			}
			if (angle >= System.Math.PI * 1.25 && angle < System.Math.PI * 1.75)
			{
				return SideBottom;
			}
			return SideRight;
		}

		/// <summary>
		/// Returns the node side to try if the side from <see cref="GetSide"/> gives a poor placement.
		/// </summary>
		/// <param name="segment">the current segment.</param>
		/// <returns> the alternative node side.</returns>
		private static sbyte GetAlternativeSide(LineSegment segment)
		{
			double angle = mbrlotg.neaif(segment.dmadorsqn(), XAxis);

			if (angle >= System.Math.PI * 0.25 && angle < System.Math.PI * 0.75)
			{
				// The alternative is the neighbouring side that lies toward the angle, split at
				// the middle of the sector.
				return angle <= System.Math.PI * 0.5 ? SideRight : SideLeft;
			}
			if (angle >= System.Math.PI * 0.75 && angle < System.Math.PI * 1.25)
			{
				return angle <= System.Math.PI ? SideTop : SideBottom;
			}
			if (angle >= System.Math.PI * 1.25 && angle < System.Math.PI * 1.75)
			{
				return angle <= System.Math.PI * 1.5 ? SideLeft : SideRight;
			}
			// In the right sector, angles just below 2π are greater than π and map to the bottom
			// side; those just above 0 map to the top side.
			return angle <= System.Math.PI ? SideTop : SideBottom;
		}

		/// <summary>
		/// Places the box at the given point, either centered on it or moved
		/// to the side of the segment so that it keeps the given distance.
		/// </summary>
		private void PlaceAtPoint(OrientedRectangle box, LineSegment segment, Point2D point, double offset)
		{
			if (Mode == LabelSideMode.Center)
			{
				box.SetCenter(point.XValue, point.YValue);
				return;
			}

			// With distanceRelativeToEdge set, the sign of the offset picks the side relative to
			// the segment's direction. Otherwise it picks the side relative to the axes, using the
			// normal's angle from the x-axis.
			mbrlotg normal = mbrlotg.Perpendicular(segment.dmadorsqn());
			if (this.distanceRelativeToEdge)
			{
				if (IsNegative(offset))
				{
					normal = new mbrlotg(-normal.X, -normal.Y);
				}
			}
			else
			{
				double normalAngle = mbrlotg.neaif(XAxis, normal);
				// An angle of exactly 2π is treated as 0, so it falls in the lower half-turn.
				if (normalAngle == 2 * System.Math.PI)
				{
					normalAngle = 0d;
				}
				if ((normalAngle >= System.Math.PI && IsNegative(offset)) || (normalAngle < System.Math.PI && IsPositive(offset)))
				{
					normal = new mbrlotg(-normal.X, -normal.Y);
				}
			}

			// Move the box far away, then back until it keeps the distance.
			normal.Scale(Math.Abs(offset) + box.Width + box.Height);
			Point2D center = mbrlotg.Add(point, normal);
			box.SetCenter(center.XValue, center.YValue);
			Point2D[] corners = OrientedRectangle.GetCorners(box);
			double minDistance = double.MaxValue;
			for (int i = 0; i < corners.Length; i++)
			{
				minDistance = Math.Min(minDistance, GetLineDistance(segment, corners[i]));
			}

			mbrlotg back = new mbrlotg(-normal.X, -normal.Y);
			back.Normalize();
			back.Scale(minDistance - Math.Abs(offset));
			center = mbrlotg.Add(center, back);
			box.SetCenter(center.XValue, center.YValue);
		}

		private void PlaceAtTargetNode(OrientedRectangle box, LineSegment segment, INodeLayout node, double offset)
		{
			this.PlaceNearNode(box, segment.SecondEndPoint, segment.FirstEndPoint, node, false, offset);
		}

		private void PlaceAtSourceNode(OrientedRectangle box, LineSegment segment, INodeLayout node, double offset)
		{
			this.PlaceNearNode(box, segment.FirstEndPoint, segment.SecondEndPoint, node, true, offset);
		}

		/// <summary>
		/// Places the box beside the node side where the segment leaves and tries
		/// an alternative side if the box overlaps the node badly.
		/// </summary>
		private void PlaceNearNode(OrientedRectangle box, Point2D from, Point2D to, INodeLayout node, bool atSource, double offset)
		{
			RectangleD nodeBounds = new RectangleD(node.X, node.Y, node.Width, node.Height);
			LineSegment segment = new LineSegment(from, to);
			sbyte side = GetSide(segment);
			Point2D anchor = this.CalculateNodeSideAnchor(side, segment, box, node, atSource, offset);
			box.Anchor = anchor;
			double overlap = OverlapMeasure.a(nodeBounds, box);
			RectangleD labelBounds = box.BoundingBox;

			bool tryAlternative = false;
			// The alternative side is only tried for diagonal segments, and only when the overlap
			// measure lies outside 2.5 to 6. It is tried only if the segment's far point lies
			// beyond the node bounds plus margin plus half the label extent.
			if (Math.Abs(from.XValue - to.XValue) > Epsilon && Math.Abs(from.YValue - to.YValue) > Epsilon && (overlap < 2.5 || overlap > 6d))
			{
				if (side == SideTop || side == SideBottom)
				{
					tryAlternative = to.XValue < nodeBounds.X - NodeMargin - labelBounds.WidthValue * 0.5
						|| to.XValue > nodeBounds.X + nodeBounds.Width + NodeMargin + labelBounds.WidthValue * 0.5;
				}
				else if (side == SideLeft || side == SideRight)
				{
					tryAlternative = to.YValue < nodeBounds.Y - NodeMargin - labelBounds.HeightValue * 0.5
						|| to.YValue > nodeBounds.Y + nodeBounds.Height + NodeMargin + labelBounds.HeightValue * 0.5;
				}
			}

			if (tryAlternative)
			{
				sbyte alternativeSide = GetAlternativeSide(segment);
				box.Anchor = this.CalculateNodeSideAnchor(alternativeSide, segment, box, node, atSource, offset);
				double alternativeOverlap = OverlapMeasure.a(nodeBounds, box);
				// The first anchor is restored when the alternative overlaps less than 2.5, or
				// worse than an already poor first placement.
				if (alternativeOverlap < 2.5 || (alternativeOverlap > overlap && overlap > 2.5))
				{
					box.Anchor = anchor;
				}
			}
		}

		/// <summary>
		/// Returns the anchor of a box placed beside the given node side and aligned with the segment.
		/// </summary>
		private Point2D CalculateNodeSideAnchor(sbyte side, LineSegment segment, OrientedRectangle box, INodeLayout node, bool atSource, double offset)
		{
			bool centered = LabelSideMode.Center == Mode;
			OrientedRectangle rect = new OrientedRectangle(box);
			Point2D first = segment.FirstEndPoint;
			Point2D second = segment.SecondEndPoint;
			double segmentAngle = mbrlotg.neaif(segment.dmadorsqn(), XAxis);
			RectangleD bounds = rect.BoundingBox;

			if (side == SideTop)
			{
				bool leftOfSegment;
				if (this.distanceRelativeToEdge)
				{
					leftOfSegment = atSource ? IsNegative(offset) : IsPositive(offset);
				}
				else
				{
					leftOfSegment = (IsPositive(offset) && segmentAngle <= System.Math.PI * 0.5) || (IsNegative(offset) && segmentAngle > System.Math.PI * 0.5);
				}

				// The box is put above the node, but its center may not go above the segment's
				// second point.
				double centerY = node.Y - NodeMargin - bounds.Height * 0.5;
				if (centerY < second.YValue)
				{
					centerY = second.YValue;
				}
				double centerX = leftOfSegment
					? Math.Min(first.XValue, second.XValue) - bounds.WidthValue
					: Math.Max(first.XValue, second.XValue) + bounds.WidthValue;
				rect.SetCenter(centerX, centerY);

				Point2D reference = centered ? rect.Center : GetClosestPoint(OrientedRectangle.GetCorners(rect), segment);
				Point2D onSegment = IntersectWithDirection(segment, reference, 1d, 0d);
				// The box slides horizontally until its reference point (center, or nearest
				// corner) sits on the segment line. The projected shift then adds the
				// perpendicular distance.
				rect.engocd(onSegment.XValue - reference.XValue, 0d);
				if (!centered)
				{
					double shift = ProjectedDistance(segment, new mbrlotg(1d, 0d), Math.Abs(offset));
					if (leftOfSegment)
					{
						shift = -shift;
					}
					rect.engocd(shift, 0d);
				}
			}
			else if (side == SideBottom)
			{
				bool leftOfSegment;
				if (this.distanceRelativeToEdge)
				{
					leftOfSegment = atSource ? IsPositive(offset) : IsNegative(offset);
				}
				else
				{
					leftOfSegment = (IsPositive(offset) && segmentAngle <= System.Math.PI * 1.5) || (IsNegative(offset) && segmentAngle > System.Math.PI * 1.5);
				}

				double centerY = node.Y + node.Height + NodeMargin + bounds.Height * 0.5;
				if (centerY > second.YValue)
				{
					centerY = second.YValue;
				}
				double centerX = leftOfSegment
					? Math.Min(first.XValue, second.XValue) - bounds.WidthValue
					: Math.Max(first.XValue, second.XValue) + bounds.WidthValue;
				rect.SetCenter(centerX, centerY);

				Point2D reference = centered ? rect.Center : GetClosestPoint(OrientedRectangle.GetCorners(rect), segment);
				Point2D onSegment = IntersectWithDirection(segment, reference, 1d, 0d);
				rect.engocd(onSegment.XValue - reference.XValue, 0d);
				if (!centered)
				{
					double shift = ProjectedDistance(segment, new mbrlotg(1d, 0d), Math.Abs(offset));
					if (!leftOfSegment)
					{
						shift = -shift;
					}
					rect.engocd(shift, 0d);
				}
			}
			else if (side == SideLeft)
			{
				bool belowSegment;
				if (this.distanceRelativeToEdge)
				{
					belowSegment = atSource ? IsNegative(offset) : IsPositive(offset);
				}
				else
				{
					belowSegment = IsNegative(offset);
				}

				double centerX = node.X - NodeMargin - bounds.Width * 0.5;
				if (centerX < second.XValue)
				{
					centerX = second.XValue;
				}
				double centerY = belowSegment
					? Math.Max(first.YValue, second.YValue) + bounds.HeightValue
					: Math.Min(first.YValue, second.YValue) - bounds.HeightValue;
				rect.SetCenter(centerX, centerY);

				Point2D reference = centered ? rect.Center : GetClosestPoint(OrientedRectangle.GetCorners(rect), segment);
				// For left and right sides the box slides vertically instead of horizontally.
				Point2D onSegment = IntersectWithDirection(segment, reference, 0d, 1d);
				rect.engocd(0d, onSegment.YValue - reference.YValue);
				if (!centered)
				{
					double shift = ProjectedDistance(segment, new mbrlotg(0d, 1d), Math.Abs(offset));
					if (belowSegment)
					{
						shift = -shift;
					}
					rect.engocd(0d, shift);
				}
			}
			else if (side == SideRight)
			{
				bool belowSegment;
				if (this.distanceRelativeToEdge)
				{
					belowSegment = atSource ? IsPositive(offset) : IsNegative(offset);
				}
				else
				{
					belowSegment = IsNegative(offset);
				}

				double centerX = node.X + node.Width + NodeMargin + bounds.Width * 0.5;
				if (centerX > second.XValue)
				{
					centerX = second.XValue;
				}
				double centerY = belowSegment
					? Math.Max(first.YValue, second.YValue) + bounds.HeightValue
					: Math.Min(first.YValue, second.YValue) - bounds.HeightValue;
				rect.SetCenter(centerX, centerY);

				Point2D reference = centered ? rect.Center : GetClosestPoint(OrientedRectangle.GetCorners(rect), segment);
				Point2D onSegment = IntersectWithDirection(segment, reference, 0d, 1d);
				rect.engocd(0d, onSegment.YValue - reference.YValue);
				if (!centered)
				{
					double shift = ProjectedDistance(segment, new mbrlotg(0d, 1d), Math.Abs(offset));
					if (!belowSegment)
					{
						shift = -shift;
					}
					rect.engocd(0d, shift);
				}
			}

			// If the box ended up nearer to the far end point, place it at the segment's middle instead.
			if (Point2D.Distance(rect.Center, first) > Point2D.Distance(rect.Center, second))
			{
				Point2D middle = new Point2D((first.XValue + second.XValue) / 2d, (first.YValue + second.YValue) / 2d);
				if (atSource)
				{
					this.PlaceAtPoint(rect, segment, middle, offset);
				}
				else
				{
					LineSegment reversedSegment = new LineSegment(segment.SecondEndPoint, segment.FirstEndPoint);
					this.PlaceAtPoint(rect, reversedSegment, middle, offset);
				}
			}

			return rect.Anchor;
		}

		/// <summary>
		/// Returns whether the value is greater than zero or positive zero.
		/// </summary>
		private static bool IsPositive(double value)
		{
			if (value > 0d)
			{
				return true;
			}
			if (value != 0d)
			{
				return false;
			}
			// MathUtils.f is compared like a raw bit pattern: +0.0 gives 0 and counts as positive,
			// -0.0 has the sign bit set and counts as negative. A zero offset therefore still
			// selects a side.
			return MathUtils.f(value) == 0L;
		}

		/// <summary>
		/// Returns whether the value is less than zero or negative zero.
		/// </summary>
		private static bool IsNegative(double value)
		{
			if (value < 0d)
			{
				return true;
			}
			if (value != 0d)
			{
				return false;
			}
			return MathUtils.f(value) < 0L;
		}

		/// <summary>
		/// Returns the distance along the given axis that corresponds to the given
		/// distance perpendicular to the segment.
		/// </summary>
		private static double ProjectedDistance(LineSegment segment, mbrlotg axis, double offset)
		{
			double angle = mbrlotg.neaif(segment.dmadorsqn(), axis);
			// Dividing by the sine converts a perpendicular distance into a distance along the
			// axis. Example: offset 5 at 30° gives 10. Near 0° the result grows without bound.
			if (angle == System.Math.PI / 2)
			{
				return offset;
			}
			if (angle > System.Math.PI / 2)
			{
				angle = System.Math.PI - angle;
			}
			return offset / System.Math.Sin(angle);
		}

		/// <summary>
		/// Returns the point of <paramref name="points"/> that lies closest to
		/// the line through <paramref name="segment"/>.
		/// </summary>
		/// <param name="points">points.</param>
		/// <param name="segment">segment.</param>
		/// <returns>the closest point.</returns>
		private static Point2D GetClosestPoint(Point2D[] points, LineSegment segment)
		{
			return points[GetClosestPointIndex(points, segment)];

		}

		/// <summary>
		/// Returns the index of the point of <paramref name="points"/> that lies
		/// closest to the line through <paramref name="segment"/>.
		/// </summary>
		/// <param name="points">points.</param>
		/// <param name="segment">segment.</param>
		/// <returns>the index, or -1 if there are no points.</returns>
		private static int GetClosestPointIndex(Point2D[] points, LineSegment segment)
		{
			double bestDistance = double.MaxValue;
			// With no points -1 is returned, and GetClosestPoint would then index out of range.
			int bestIndex = -1;
			for (int distIndex = 0; distIndex < points.Length; distIndex++)
			{
				double distance = GetLineDistance(segment, points[distIndex]);
				if (distance < bestDistance)
				{
					bestIndex = distIndex;
					bestDistance = distance;
				}
			}

			return bestIndex;
		}

		/// <summary>
		/// Computes the distance of the point from the line through the segment.
		/// </summary>
		/// <param name="segment">the segment.</param>
		/// <param name="point">the point.</param>
		/// <returns>the distance.</returns>
		private static double GetLineDistance(LineSegment segment, Point2D point)
		{
			Point2D first = segment.FirstEndPoint;
			Point2D second = segment.SecondEndPoint;
			double dx = second.XValue - first.XValue;
			double dy = second.YValue - first.YValue;

			double px = point.XValue - first.XValue, py = point.YValue - first.YValue;
			// compute projection of the point on the segment
			double inner = px * dx + py * dy;
			// This is the squared length of the point's projection onto the line direction.
			// Subtracting it from the squared distance to the first point leaves the squared
			// perpendicular distance.
			double band = inner * inner / (dx * dx + dy * dy);

			// subtract result from the squared length to get the distance from the point to the line
			double length = px * px + py * py - band;

			// Rounding can make the difference slightly negative for points on the line, and Sqrt
			// would return NaN for that.
			if (length < 0)
			{
				length = 0;
			}

			return System.Math.Sqrt(length);
		}

		/// <summary>
		/// Returns the intersection point of the line through <paramref name="point1"/>
		/// in the direction of <paramref name="direction"/> and the line through
		/// <paramref name="point2"/> perpendicular to it.
		/// </summary>
		/// <param name="point1">Supporting vector of first line.</param>
		/// <param name="direction">Direction of first line.</param>
		/// <param name="point2">Supporting vector of second line.</param>
		/// <returns>The intersection point.</returns>
		private static Point2D IntersectPerpendicular(Point2D point1, LineSegment direction, Point2D point2)
		{
			double x1 = point1.X;
			double y1 = point1.Y;

			Point2D firstEndPoint = direction.FirstEndPoint;
			Point2D secondEndPoint = direction.SecondEndPoint;
			double dx = secondEndPoint.X - firstEndPoint.X;
			double dy = secondEndPoint.Y - firstEndPoint.Y;

			double x2 = point2.X;
			double y2 = point2.Y;

			double perpendicularX = -dy;
			double perpendicularY = dx;
			return AngleConverter.marlcajriiarosoj(x1, y1, x1 + dx, y1 + dy, x2, y2, x2 + perpendicularX, y2 + perpendicularY);
		}

		/// <summary>
		/// Returns intersection point between two lines of infinite length defined by their 
		/// supporting vectors and two segments that describe their directions.
		/// </summary>
		/// <param name="point1">Supporting vector of first line.</param>
		/// <param name="direction1">Direction of first line.</param>
		/// <param name="point2">Supporting vector of second line.</param>
		/// <param name="direction2">Direction of second line.</param>
		/// <returns>The intersection point.</returns>
		private static Point2D IntersectLines(Point2D point1, LineSegment direction1, Point2D point2, LineSegment direction2)
		{
			double x1 = point1.X;
			double y1 = point1.Y;

			Point2D firstStart = direction1.FirstEndPoint, firstEnd = direction1.SecondEndPoint;
			double firstX = firstEnd.X - firstStart.X;
			double firstY = firstEnd.Y - firstStart.Y;

			double x2 = point2.X;
			double y2 = point2.Y;

			Point2D secondStart = direction2.FirstEndPoint;
			Point2D secondEnd = direction2.SecondEndPoint;
			double secondX = secondEnd.X - secondStart.X;
			double secondY = secondEnd.Y - secondStart.Y;

			return AngleConverter.marlcajriiarosoj(x1, y1, x1 + firstX, y1 + firstY, x2, y2, x2 + secondX, y2 + secondY);
		}

		/// <summary>
		/// Returns the intersection point of the line through the segment and the line
		/// through <paramref name="point"/> in the direction (<paramref name="dx"/>, <paramref name="dy"/>).
		/// </summary>
		/// <param name="segment">the segment.</param>
		/// <param name="point">Supporting vector of second line.</param>
		/// <param name="dx">X component of the direction of the second line.</param>
		/// <param name="dy">Y component of the direction of the second line.</param>
		/// <returns>The intersection point.</returns>
		private static Point2D IntersectWithDirection(LineSegment segment, Point2D point, double dx, double dy)
		{
			Point2D second = segment.SecondEndPoint;
			Point2D first = segment.FirstEndPoint;
			double originX = point.X;
			double originY = point.Y;

			return AngleConverter.marlcajriiarosoj(second.X, second.Y, first.X, first.Y, originX, originY, originX + dx, originY + dy);
		}


		/// <summary>
		/// The reference direction for all angle measurements in this model.
		/// </summary>
		private static readonly mbrlotg XAxis = new mbrlotg(1.0, 0.0);

		/// <summary>
		/// Model parameter that encodes a segment index, the ratio on that segment
		/// and whether the label lies on the reversed side.
		/// </summary>
		internal class PlacementParameter
		{
			private readonly int segmentIndex;
			private readonly double ratio;
			private readonly bool reversed;

			public PlacementParameter(int segmentIndex, double ratio, bool reversed)
			{
				this.segmentIndex = segmentIndex;
				this.ratio = ratio;
				this.reversed = reversed;
			}

			public virtual int GetSegmentIndex()
			{
				return this.segmentIndex;
			}

			public virtual double GetRatio()
			{
				return this.ratio;
			}

			public virtual bool IsReversed()
			{
				return this.reversed;
			}
		}
	}
}
