/*
 * Places one label along an edge's routed path and lists candidate positions for it. A position is
 * described by an OlGP model: a segment index, a ratio between the segment's two ends, and an
 * opposite-side flag. HjEM turns a model into label geometry, ejEi generates every candidate
 * together with its model, and GjEb maps an existing label back to the model of the nearest
 * candidate. All three share the same anchor logic. A label goes beside a segment end through
 * PlaceBesideSegment, or, when that end lies within 5 units of the adjacent node's box, through
 * PlaceNearNode, which picks a side of the node from the segment's angle. The settings in the
 * fields are read on every call, so changing them changes the results of all three.
 */
using System;

namespace qAP9
{
	public class GlRw : DqSw
	{
		private bool autoFlip;

		private double angle;

		/// <summary>
		/// Holds a Dqzt value as sbyte. Center gives a zero offset, and Both makes ejEi add
		/// mirrored candidates on the opposite side.
		/// </summary>
		private sbyte placement = 0;

		/// <summary>
		/// Gap kept between the label's nearest corner and the segment's line. It is negated for
		/// opposite-side placement.
		/// </summary>
		private double distance = 5.0;

		/// <summary>
		/// When true, the offset's sign picks a side relative to the segment's direction. When
		/// false, it picks by the normal's absolute angle, as done in PlaceBesideSegment.
		/// </summary>
		private bool distanceRelativeToEdge = true;

		private bool autoRotation = true;

		/// <summary>
		/// Reference direction for every angle measured here with nhpx.Angle.
		/// </summary>
		private static readonly nhpx XAxis = new nhpx(1.0, 0.0);

		public GlRw(Dqzt side)
		{
			this.placement = (sbyte)side;
		}

		public virtual Dqzt Djw6
		{
			get
			{
				return (Dqzt)this.placement;
			}
		}

		public virtual bool CjwE()
		{
			return this.distanceRelativeToEdge;
		}

		public virtual void ojwe(bool value)
		{
			this.distanceRelativeToEdge = value;
		}

		public virtual double vjaQ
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

		public virtual bool Fja8()
		{
			return this.autoRotation;
		}

		public virtual void MjaI(bool value)
		{
			this.autoRotation = value;
		}

		public virtual bool Bjaw()
		{
			return this.autoFlip;
		}

		public virtual void VjaZ(bool value)
		{
			this.autoFlip = value;
		}

		public virtual double hjay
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
		/// Default model: first segment, ratio 0 (the start anchor), not opposite. GjEb also
		/// returns it when no candidate matches.
		/// </summary>
		public virtual object ujE2()
		{
			return new GlRw.OlGP(0, 0.0, false);
		}

		/// <summary>
		/// Builds the label for a model, and a null parameter means the default model. The result
		/// blends a label anchored at the chosen segment's start with one anchored at its end, so
		/// ratio 0.5 lands halfway between the two anchor positions.
		/// </summary>
		public virtual nhmK HjEM(Bhm5 labelSize, RAY7 edge, eAYX sourceNode, eAYX targetNode, object parameter)
		{
			GlRw.OlGP model = (parameter == null) ? ((GlRw.OlGP)this.ujE2()) : ((GlRw.OlGP)parameter);
			int segmentIndex = model.a();
			double ratio = model.b();
			bool opposite = model.c();
			nhmK label = new nhmK(new fhpl(0.0, 0.0), labelSize);
			// Fixed rotation used when autoRotation is off. It is overwritten below when
			// autoRotation is on.
			label.hjay = 6.283185307179586 - this.angle;
			mhpm path = VlAI.VlVT(edge, sourceNode, targetNode, 0.0);
			// A path with fewer than two points, or with two points closer than 0.0001, has no
			// usable direction, so the model is ignored. The label goes at the first point or,
			// with no points, offset from the source node's X/Y by half its size.
			if (path.EhpF() < 2 || (path.EhpF() == 2 && fhpl.Distance(path.UhpB, path.ihpe) < 0.0001))
			{
				if (path.EhpF() >= 2)
				{
					fhpl start = path.UhpB;
					label.djKu(start.rhp3, start.LhpO);
				}
				else
				{
					vAxE size = label.Oje4;
					label.djKu(sourceNode.X + size.EhmX * 0.5, sourceNode.Y + size.rhmJ * 0.5);
				}
				if (this.Bjaw())
				{
					VlAI.JlVW(label);
				}
				return label;
			}
			int index;
			// Non-negative indices count from the start and are clamped to the last segment (point
			// count minus 2), while negative ones count from the end. With 4 points, 5 gives
			// min(2, 5) = 2, -1 gives 4 - 1 - 1 = 2, and -9 clamps to 0. This decodes the scheme
			// ejEi uses when it stores indices.
			if (segmentIndex >= 0)
			{
				index = Math.Min(path.EhpF() - 2, segmentIndex);
			}
			else
			{
				index = Math.Max(0, path.EhpF() - 1 + segmentIndex);
			}
			AA4F segment = path.chp0(index);
			// When chp0 yields null, the label falls back to the same source-node placement as the
			// degenerate path.
			if (segment == null)
			{
				vAxE size = label.Oje4;
				label.djKu(sourceNode.X + size.EhmX * 0.5, sourceNode.Y + size.rhmJ * 0.5);
				if (this.Bjaw())
				{
					VlAI.JlVW(label);
				}
				return label;
			}
			fhpl first = segment.mjxT;
			fhpl second = segment.djx6;
			// A zero-length segment has no direction, so its end is nudged 1E-06 along the vector
			// from the target's center-plus-port point toward the source's, or along +X when those
			// coincide. This gives the rotation and the normal a direction to work with.
			if (segment.bjxM() == 0.0)
			{
				double dx = sourceNode.X + sourceNode.Aj2A * 0.5 + edge.SourcePoint.rhp3 - (targetNode.X + targetNode.Aj2A * 0.5 + edge.TargetPoint.rhp3);
				double dy = sourceNode.Y + sourceNode.Vj2V * 0.5 + edge.SourcePoint.LhpO - (targetNode.Y + targetNode.Vj2V * 0.5 + edge.TargetPoint.LhpO);
				if (dx != 0.0 || dy != 0.0)
				{
					double length = Math.Sqrt(dx * dx + dy * dy);
					second = new fhpl(first.rhp3 + 1E-06 * dx / length, first.LhpO + 1E-06 * dy / length);
				}
				else
				{
					second = new fhpl(first.rhp3 + 1E-06, first.LhpO);
				}
				segment = new AA4F(first, second);
			}
			if (this.autoRotation)
			{
				// Rotation follows the segment's angle to the X axis minus the configured angle,
				// brought into 0..2π.
				label.hjay = GlRw.NormalizeAngle(nhpx.Angle(segment.Bjx7(), GlRw.XAxis) - this.angle);
			}
			double offset = 0.0;
			// Center labels sit on the line. Otherwise the sign of offset chooses the side, and it
			// is negative when the model's opposite flag is set.
			if (this.placement != (sbyte)Dqzt.Center)
			{
				offset = opposite ? (-this.distance) : this.distance;
			}
			nhmK startLabel = new nhmK(label);
			// Only the first segment's start can hug the source node, and only when that point
			// lies within 5 units of the node box.
			if (index == 0 && GlRw.IsInside(sourceNode, first, 5.0))
			{
				this.PlaceAtSourceNode(startLabel, segment, sourceNode, offset);
			}
			else
			{
				this.PlaceBesideSegment(startLabel, segment, first, offset);
			}
			nhmK endLabel = new nhmK(label);
			// Likewise, only the last segment's end (index at least point count minus 2) is placed
			// against the target node.
			if (index >= path.EhpF() - 2 && GlRw.IsInside(targetNode, second, 5.0))
			{
				this.PlaceAtTargetNode(endLabel, segment, targetNode, offset);
			}
			else
			{
				this.PlaceBesideSegment(endLabel, segment, second, offset);
			}
			// Linear blend of the two anchors by ratio: 0 gives startLabel's position, 1 gives
			// endLabel's, and 0.25 lies a quarter of the way from start to end.
			label.NYv9 = new fhpl(startLabel.qYv6() * (1.0 - ratio) + endLabel.qYv6() * ratio, startLabel.QYvB() * (1.0 - ratio) + endLabel.QYvB() * ratio);
			// Flipping comes last, after position and rotation are final, and is applied on every
			// return path.
			if (this.Bjaw())
			{
				VlAI.JlVW(label);
			}
			return label;
		}

		/// <summary>
		/// Lists candidate labels for every segment of the path, each paired with the model that
		/// HjEM turns back into the same spot. Per segment it adds a start anchor (ratio 0), an end
		/// anchor (ratio 1) and evenly spaced intermediates. With Both placement it adds the same
		/// set again on the opposite side.
		/// </summary>
		public virtual qqOh ejEi(PAYe label, RAY7 edge, eAYX sourceNode, eAYX targetNode)
		{
			qqOh candidates = new qqOh();
			fhpl[] points = VlAI.VlVT(edge, sourceNode, targetNode, 0.0).Fhp9();
			bool centered = this.placement == (sbyte)Dqzt.Center;
			// A degenerate path yields a single candidate with the default model, placed like the
			// fallback in HjEM.
			if (points.Length < 2 || (points.Length == 2 && fhpl.Distance(points[0], points[1]) < 0.0001))
			{
				nhmK fallback = new nhmK(label.CjeS);
				if (points.Length >= 2)
				{
					fallback.djKu(points[0].rhp3, points[0].LhpO);
				}
				else
				{
					fallback.djKu(sourceNode.X + fallback.Aj2A * 0.5, sourceNode.Y + fallback.Vj2V * 0.5);
				}
				candidates.Add(new Nq41(fallback, this.ujE2(), label, centered));
				return candidates;
			}
			for (int i = 0; i < points.Length - 1; i++)
			{
				fhpl first = points[i];
				fhpl second = points[i + 1];
				// Coincident points get the same nudge as in HjEM, but with a step of 0.0001.
				if (first.Equals(second))
				{
					double dx = sourceNode.X + sourceNode.Aj2A * 0.5 + edge.SourcePoint.rhp3 - (targetNode.X + targetNode.Aj2A * 0.5 + edge.TargetPoint.rhp3);
					double dy = sourceNode.Y + sourceNode.Vj2V * 0.5 + edge.SourcePoint.LhpO - (targetNode.Y + targetNode.Vj2V * 0.5 + edge.TargetPoint.LhpO);
					if (dx != 0.0 || dy != 0.0)
					{
						double length = Math.Sqrt(dx * dx + dy * dy);
						second = new fhpl(first.rhp3 + 0.0001 * dx / length, first.LhpO + 0.0001 * dy / length);
					}
					else
					{
						second = new fhpl(first.rhp3 + 0.0001, first.LhpO);
					}
				}
				AA4F segment = new AA4F(first, second);
				double labelAngle = 6.283185307179586 - this.angle;
				if (this.autoRotation)
				{
					labelAngle = GlRw.NormalizeAngle(nhpx.Angle(segment.Bjx7(), GlRw.XAxis) - this.angle);
				}
				// Segments in the first half keep their index, and later ones are stored counted
				// from the end. With 5 points (4 segments) the cut is (5-2)/2 = 1, so i = 0, 1, 2,
				// 3 are stored as 0, 1, -2, -1. HjEM decodes -2 back to 5 - 1 - 2 = 2.
				int segmentIndex = (i > (points.Length - 2) / 2) ? (i + 1 - points.Length) : i;
				double offset = 0.0;
				// Primary candidates always use +distance, and the opposite ones below use
				// -distance.
				if (this.placement != (sbyte)Dqzt.Center)
				{
					offset = this.distance;
				}
				nhmK startLabel = new nhmK(label.CjeS);
				startLabel.hjay = labelAngle;
				if (i == 0 && GlRw.IsInside(sourceNode, first, 5.0))
				{
					this.PlaceAtSourceNode(startLabel, segment, sourceNode, offset);
				}
				else
				{
					this.PlaceBesideSegment(startLabel, segment, first, offset);
				}
				candidates.Add(new Nq41(startLabel, new GlRw.OlGP(segmentIndex, 0.0, false), label, centered));
				nhmK endLabel = new nhmK(label.CjeS);
				endLabel.hjay = labelAngle;
				if (i == points.Length - 2 && GlRw.IsInside(targetNode, second, 5.0))
				{
					this.PlaceAtTargetNode(endLabel, segment, targetNode, offset);
				}
				else
				{
					this.PlaceBesideSegment(endLabel, segment, second, offset);
				}
				candidates.Add(new Nq41(endLabel, new GlRw.OlGP(segmentIndex, 1.0, false), label, centered));
				this.AddIntermediateCandidates(candidates, label, startLabel, endLabel, segment, segmentIndex, false);
				// Opposite-side candidates are given false for the centered flag, unlike the
				// primary ones.
				if (this.placement == (sbyte)Dqzt.Both)
				{
					nhmK oppositeStart = new nhmK(label.CjeS);
					oppositeStart.hjay = labelAngle;
					if (i == 0 && GlRw.IsInside(sourceNode, first, 5.0))
					{
						this.PlaceAtSourceNode(oppositeStart, segment, sourceNode, -this.distance);
					}
					else
					{
						this.PlaceBesideSegment(oppositeStart, segment, first, -this.distance);
					}
					candidates.Add(new Nq41(oppositeStart, new GlRw.OlGP(segmentIndex, 0.0, true), label, false));
					nhmK oppositeEnd = new nhmK(label.CjeS);
					oppositeEnd.hjay = labelAngle;
					if (i == points.Length - 2 && GlRw.IsInside(targetNode, second, 5.0))
					{
						this.PlaceAtTargetNode(oppositeEnd, segment, targetNode, -this.distance);
					}
					else
					{
						this.PlaceBesideSegment(oppositeEnd, segment, second, -this.distance);
					}
					candidates.Add(new Nq41(oppositeEnd, new GlRw.OlGP(segmentIndex, 1.0, true), label, false));
					this.AddIntermediateCandidates(candidates, label, oppositeStart, oppositeEnd, segment, segmentIndex, true);
				}
			}
			return candidates;
		}

		/// <summary>
		/// Adds candidates strictly between one segment's start and end anchors, spaced so
		/// successive labels step by equal amounts measured across one side of the label box.
		/// Labels with zero width or height get none.
		/// </summary>
		private void AddIntermediateCandidates(qqOh candidates, PAYe label, nhmK first, nhmK last, AA4F segment, int segmentIndex, bool opposite)
		{
			Bhm5 labelSize = label.CjeS.lj5o;
			if (labelSize.Height == 0.0 || labelSize.Width == 0.0)
			{
				return;
			}
			// Finds the corner of the start label nearest the segment's line and its two
			// neighbouring sides, wrapping index 0 to 3 and 3 to 0.
			fhpl[] corners = nhmK.uhmC(first);
			int cornerIndex = GlRw.GetClosestCornerIndex(corners, segment);
			fhpl previousCorner = (cornerIndex > 0) ? corners[cornerIndex - 1] : corners[3];
			AA4F previousSide = new AA4F(corners[cornerIndex], previousCorner);
			fhpl nextCorner = (cornerIndex < 3) ? corners[cornerIndex + 1] : corners[0];
			AA4F nextSide = new AA4F(corners[cornerIndex], nextCorner);
			fhpl[] lastCorners = nhmK.uhmC(last);
			// Projecting the start corner onto the line through the end label's matching corner,
			// parallel to previousSide, gives previousLength: how far apart the labels are across
			// that side, that is along nextSide. Dividing by nextSide's length, after removing one
			// length, counts how many labels fit. The next side is measured the same way, and the
			// larger count wins, with ties going to previousSide.
			fhpl previousFoot = GlRw.IntersectPerpendicular(lastCorners[cornerIndex], previousSide, corners[cornerIndex]);
			double previousLength = fhpl.Distance(corners[cornerIndex], previousFoot);
			int previousCount = gqw7.a(Math.Floor((previousLength - nextSide.bjxM()) / nextSide.bjxM()));
			fhpl nextFoot = GlRw.IntersectPerpendicular(lastCorners[cornerIndex], nextSide, corners[cornerIndex]);
			double nextLength = fhpl.Distance(corners[cornerIndex], nextFoot);
			int nextCount = gqw7.a(Math.Floor((nextLength - previousSide.bjxM()) / previousSide.bjxM()));
			bool usePrevious = previousCount >= nextCount;
			double length = usePrevious ? previousLength : nextLength;
			AA4F alongSide = usePrevious ? previousSide : nextSide;
			AA4F stepSide = usePrevious ? nextSide : previousSide;
			int count = usePrevious ? previousCount : nextCount;
			// Even positive counts become odd, e.g. 4 becomes 5.
			if (count > 0 && count % 2 == 0)
			{
				count++;
			}
			// gap plus the step side's length equals length / (count + 1), so the steps cut the
			// distance into count + 1 equal parts. Example: length 100 and a step side of 20 give
			// floor((100-20)/20) = 4, raised to 5, and each step is 100/6 ≈ 16.7.
			double gap = (length - (count + 1) * stepSide.bjxM()) / (count + 1);
			nhpx direction = segment.Bjx7();
			direction.tYvc();
			nhpx step = stepSide.Bjx7();
			step.tYvc();
			step.EjfS(gap + stepSide.bjxM());
			fhpl stepped = nhpx.Add(first.NYv9, step);
			// Turns the step across the box into a move along the segment. A line through the
			// stepped point, parallel to alongSide, meets the segment's line through the start
			// center. If no intersection comes back, the stepped point itself is used.
			fhpl projected = GlRw.IntersectLines(stepped, alongSide, first.NYv9, segment);
			if (projected == null)
			{
				projected = stepped;
			}
			direction.EjfS(fhpl.Distance(first.NYv9, projected));
			fhpl position = first.NYv9;
			double totalDistance = fhpl.Distance(first.NYv9, last.NYv9);
			bool centered = this.placement == (sbyte)Dqzt.Center;
			if (count > 0)
			{
				for (int i = 0; i < count; i++)
				{
					nhmK candidate = new nhmK(first);
					fhpl next = nhpx.Add(position, direction);
					// Each candidate's ratio is its distance from the start center over the
					// distance between the two anchor centers, so HjEM's blend reproduces the same
					// spot.
					double ratio = fhpl.Distance(first.NYv9, next) / totalDistance;
					candidate.NYv9 = next;
					candidates.Add(new Nq41(candidate, new GlRw.OlGP(segmentIndex, ratio, opposite), label, centered));
					position = next;
				}
				return;
			}
			// With no room for stepped labels, one candidate with ratio 0.5 is built from both
			// anchors' NYl1 through fhpl.WhpP.
			nhmK middle = new nhmK(first);
			middle.NYl1 = fhpl.WhpP(last.NYl1, first.NYl1);
			candidates.Add(new Nq41(middle, new GlRw.OlGP(segmentIndex, 0.5, opposite), label, centered));
		}

		/// <summary>
		/// Strict test of whether point lies inside bounds grown by margin on every side. Points
		/// exactly on the grown border count as outside.
		/// </summary>
		private static bool IsInside(eAYX bounds, fhpl point, double margin)
		{
			return bounds.X - margin < point.rhp3
				&& bounds.X + bounds.Aj2A + margin > point.rhp3
				&& bounds.Y - margin < point.LhpO
				&& bounds.Y + bounds.Vj2V + margin > point.LhpO;
		}

		/// <summary>
		/// Inverse of HjEM: returns the model of the candidate that dAuc.a picks as closest to the
		/// label's NYl1. Throws ArgumentException when VlAI.a rejects the label. Returns the
		/// default model when there are no candidates or none is picked.
		/// </summary>
		public virtual object GjEb(nhmK label, RAY7 edge, eAYX sourceNode, eAYX targetNode)
		{
			if (VlAI.a(label))
			{
				throw new ArgumentException("Invalid label bounds: " + label);
			}
			DAYT descriptor = new DAYT();
			descriptor.aje6(label);
			qqOh candidates = this.ejEi(descriptor, edge, sourceNode, targetNode);
			if (candidates.kqOp())
			{
				return this.ujE2();
			}
			dq4m closest = dAuc.a(candidates, label.NYl1);
			if (closest == null)
			{
				return this.ujE2();
			}
			return closest.djeQ;
		}

		/// <summary>
		/// Adds one full turn to a negative value, then subtracts turns while the value is above
		/// 2π, so exactly 2π stays as it is. Example: 7.0 becomes about 0.717.
		/// </summary>
		private static double NormalizeAngle(double value)
		{
			if (value < 0.0)
			{
				value += 6.283185307179586;
			}
			while (value > 6.283185307179586)
			{
				value -= 6.283185307179586;
			}
			return value;
		}

		/// <summary>
		/// Maps the segment's angle to the X axis into 90° sectors: [π/4, 3π/4) gives 0, [3π/4,
		/// 5π/4) gives 2, [5π/4, 7π/4) gives 1, and anything else gives 3. CalculateSidePosition
		/// treats 0 and 1 as the node's low-Y and high-Y sides, and 2 and 3 as its low-X and high-X
		/// sides.
		/// </summary>
		private static sbyte GetPrimarySide(AA4F segment)
		{
			double segmentAngle = nhpx.Angle(segment.Bjx7(), GlRw.XAxis);
			if (segmentAngle >= 0.7853981633974483 && segmentAngle < 2.356194490192345)
			{
				return 0;
			}
			if (segmentAngle >= 2.356194490192345 && segmentAngle < 3.9269908169872414)
			{
				return 2;
			}
			if (segmentAngle >= 3.9269908169872414 && segmentAngle < 5.497787143782138)
			{
				return 1;
			}
			return 3;
		}

		/// <summary>
		/// Second choice, taken from whichever half of the primary sector the angle falls in.
		/// Example: 60° lies in sector 0 at or below 90° and gives 3, while 120° gives 2. Angles
		/// outside the three tested ranges give 0 up to π and 1 above it.
		/// </summary>
		private static sbyte GetSecondarySide(AA4F segment)
		{
			double segmentAngle = nhpx.Angle(segment.Bjx7(), GlRw.XAxis);
			if (segmentAngle >= 0.7853981633974483 && segmentAngle < 2.356194490192345)
			{
				if (segmentAngle <= 1.5707963267948966)
				{
					return 3;
				}
				return 2;
			}
			if (segmentAngle >= 2.356194490192345 && segmentAngle < 3.9269908169872414)
			{
				if (segmentAngle <= 3.141592653589793)
				{
					return 0;
				}
				return 1;
			}
			if (segmentAngle >= 3.9269908169872414 && segmentAngle < 5.497787143782138)
			{
				if (segmentAngle <= 4.71238898038469)
				{
					return 2;
				}
				return 3;
			}
			if (segmentAngle <= 3.141592653589793)
			{
				return 0;
			}
			return 1;
		}

		/// <summary>
		/// Puts the label beside the segment's line at point, with its nearest corner |offset| away
		/// from that line. With Center placement the label simply goes at point.
		/// </summary>
		private void PlaceBesideSegment(nhmK label, AA4F segment, fhpl point, double offset)
		{
			if (this.Djw6 == Dqzt.Center)
			{
				label.djKu(point.rhp3, point.LhpO);
				return;
			}
			nhpx normal = nhpx.whpo(segment.Bjx7());
			// Relative mode flips the normal for negative offsets, so the side follows the
			// segment's direction. Absolute mode flips by the normal's angle to the X axis,
			// counting 2π as 0, so the side stays fixed on screen whichever way the segment runs.
			if (this.distanceRelativeToEdge)
			{
				if (GlRw.IsNegative(offset))
				{
					normal = new nhpx(-normal.X, -normal.Y);
				}
			}
			else
			{
				double normalAngle = nhpx.Angle(GlRw.XAxis, normal);
				if (normalAngle == 6.283185307179586)
				{
					normalAngle = 0.0;
				}
				if ((normalAngle >= 3.141592653589793 && GlRw.IsNegative(offset)) || (normalAngle < 3.141592653589793 && GlRw.IsPositive(offset)))
				{
					normal = new nhpx(-normal.X, -normal.Y);
				}
			}
			// First pushes the label well clear, by |offset| plus its width plus its height, then
			// measures the corner nearest the line and pulls back by the excess. Example: offset 5
			// with the nearest corner 30 away gives a pull-back of 25, leaving that corner 5 from
			// the line.
			normal.EjfS(Math.Abs(offset) + label.Aj2A + label.Vj2V);
			fhpl position = nhpx.Add(point, normal);
			label.djKu(position.rhp3, position.LhpO);
			fhpl[] corners = nhmK.uhmC(label);
			double closest = double.MaxValue;
			for (int i = 0; i < corners.Length; i++)
			{
				closest = Math.Min(closest, GlRw.DistanceToLine(segment, corners[i]));
			}
			nhpx back = new nhpx(-normal.X, -normal.Y);
			back.tYvc();
			back.EjfS(closest - Math.Abs(offset));
			position = nhpx.Add(position, back);
			label.djKu(position.rhp3, position.LhpO);
		}

		/// <summary>
		/// Swaps the endpoints so that from is always the end touching the node.
		/// </summary>
		private void PlaceAtTargetNode(nhmK label, AA4F segment, eAYX node, double offset)
		{
			this.PlaceNearNode(label, segment.djx6, segment.mjxT, node, false, offset);
		}

		private void PlaceAtSourceNode(nhmK label, AA4F segment, eAYX node, double offset)
		{
			this.PlaceNearNode(label, segment.mjxT, segment.djx6, node, true, offset);
		}

		/// <summary>
		/// Places the label on the side chosen by GetPrimarySide and keeps it in most cases. It
		/// retries only when three things all hold: the segment is diagonal (both coordinate
		/// differences above 0.0001), the bAuN.a score against the node box is below 2.5 or above
		/// 6.0, and to lies outside the node's span on that side plus 5 and half the label size.
		/// The secondary side is then kept unless its score is below 2.5, or it is higher than a
		/// primary score above 2.5.
		/// </summary>
		private void PlaceNearNode(nhmK label, fhpl from, fhpl to, eAYX node, bool atSource, double offset)
		{
			vAxE nodeBox = new vAxE(node.X, node.Y, node.Aj2A, node.Vj2V);
			AA4F segment = new AA4F(from, to);
			sbyte side = GlRw.GetPrimarySide(segment);
			fhpl primary = this.CalculateSidePosition(side, segment, label, node, atSource, offset);
			label.NYv9 = primary;
			double primaryScore = bAuN.a(nodeBox, label);
			vAxE size = label.Oje4;
			bool retry = false;
			if (Math.Abs(from.rhp3 - to.rhp3) > 0.0001 && Math.Abs(from.LhpO - to.LhpO) > 0.0001 && (primaryScore < 2.5 || primaryScore > 6.0))
			{
				if (side == 0 || side == 1)
				{
					retry = to.rhp3 < nodeBox.X - 5.0 - size.EhmX * 0.5 || to.rhp3 > nodeBox.X + nodeBox.Width + 5.0 + size.EhmX * 0.5;
				}
				else if (side == 2 || side == 3)
				{
					retry = to.LhpO < nodeBox.Y - 5.0 - size.rhmJ * 0.5 || to.LhpO > nodeBox.Y + nodeBox.Height + 5.0 + size.rhmJ * 0.5;
				}
			}
			if (!retry)
			{
				return;
			}
			sbyte secondarySide = GlRw.GetSecondarySide(segment);
			label.NYv9 = this.CalculateSidePosition(secondarySide, segment, label, node, atSource, offset);
			double secondaryScore = bAuN.a(nodeBox, label);
			if (secondaryScore < 2.5 || (secondaryScore > primaryScore && primaryScore > 2.5))
			{
				label.NYv9 = primary;
			}
		}

		/// <summary>
		/// Computes a label position beside the node on the given side. The label starts 5 units
		/// plus half its size past the node's edge, clamped at second's coordinate, and to one side
		/// of the segment. The corner nearest the line, or the center when centered, is then slid
		/// along the side's axis onto the segment and shifted by GetOffset so that the gap across
		/// the line equals |offset|.
		/// </summary>
		private fhpl CalculateSidePosition(sbyte side, AA4F segment, nhmK label, eAYX node, bool atSource, double offset)
		{
			bool centered = this.Djw6 == Dqzt.Center;
			nhmK result = new nhmK(label);
			fhpl first = segment.mjxT;
			fhpl second = segment.djx6;
			double segmentAngle = nhpx.Angle(segment.Bjx7(), GlRw.XAxis);
			vAxE size = result.Oje4;
			if (side == 0)
			{
				bool leftSide;
				if (this.distanceRelativeToEdge)
				{
					// leftSide picks the smaller-X side of the segment. In relative mode the sign
					// is read reversed at the source end. In absolute mode the choice also depends
					// on whether the angle is past 90°.
					leftSide = atSource ? GlRw.IsNegative(offset) : GlRw.IsPositive(offset);
				}
				else
				{
					leftSide = (GlRw.IsPositive(offset) && segmentAngle <= 1.5707963267948966) || (GlRw.IsNegative(offset) && segmentAngle > 1.5707963267948966);
				}
				double y = node.Y - 5.0 - size.Height * 0.5;
				// y is raised to second's Y when it is smaller, so the label is not placed beyond
				// that point.
				if (y < second.LhpO)
				{
					y = second.LhpO;
				}
				double x = leftSide ? (Math.Min(first.rhp3, second.rhp3) - size.EhmX) : (Math.Max(first.rhp3, second.rhp3) + size.EhmX);
				result.djKu(x, y);
				fhpl corner = centered ? result.NYl1 : GlRw.GetClosestCorner(nhmK.uhmC(result), segment);
				fhpl intersection = GlRw.IntersectWithDirection(segment, corner, 1.0, 0.0);
				result.MjaF(intersection.rhp3 - corner.rhp3, 0.0);
				if (!centered)
				{
					double shift = GlRw.GetOffset(segment, new nhpx(1.0, 0.0), Math.Abs(offset));
					if (leftSide)
					{
						shift = -shift;
					}
					result.MjaF(shift, 0.0);
				}
			}
			else if (side == 1)
			{
				bool leftSide;
				if (this.distanceRelativeToEdge)
				{
					leftSide = atSource ? GlRw.IsPositive(offset) : GlRw.IsNegative(offset);
				}
				else
				{
					leftSide = (GlRw.IsPositive(offset) && segmentAngle <= 4.71238898038469) || (GlRw.IsNegative(offset) && segmentAngle > 4.71238898038469);
				}
				double y = node.Y + node.Vj2V + 5.0 + size.Height * 0.5;
				if (y > second.LhpO)
				{
					y = second.LhpO;
				}
				double x = leftSide ? (Math.Min(first.rhp3, second.rhp3) - size.EhmX) : (Math.Max(first.rhp3, second.rhp3) + size.EhmX);
				result.djKu(x, y);
				fhpl corner = centered ? result.NYl1 : GlRw.GetClosestCorner(nhmK.uhmC(result), segment);
				fhpl intersection = GlRw.IntersectWithDirection(segment, corner, 1.0, 0.0);
				result.MjaF(intersection.rhp3 - corner.rhp3, 0.0);
				if (!centered)
				{
					double shift = GlRw.GetOffset(segment, new nhpx(1.0, 0.0), Math.Abs(offset));
					if (!leftSide)
					{
						shift = -shift;
					}
					result.MjaF(shift, 0.0);
				}
			}
			else if (side == 2)
			{
				bool belowSide;
				if (this.distanceRelativeToEdge)
				{
					belowSide = atSource ? GlRw.IsNegative(offset) : GlRw.IsPositive(offset);
				}
				else
				{
					belowSide = GlRw.IsNegative(offset);
				}
				double x = node.X - 5.0 - size.Width * 0.5;
				if (x < second.rhp3)
				{
					x = second.rhp3;
				}
				double y = belowSide ? (Math.Max(first.LhpO, second.LhpO) + size.rhmJ) : (Math.Min(first.LhpO, second.LhpO) - size.rhmJ);
				result.djKu(x, y);
				fhpl corner = centered ? result.NYl1 : GlRw.GetClosestCorner(nhmK.uhmC(result), segment);
				fhpl intersection = GlRw.IntersectWithDirection(segment, corner, 0.0, 1.0);
				result.MjaF(0.0, intersection.LhpO - corner.LhpO);
				if (!centered)
				{
					double shift = GlRw.GetOffset(segment, new nhpx(0.0, 1.0), Math.Abs(offset));
					if (belowSide)
					{
						shift = -shift;
					}
					result.MjaF(0.0, shift);
				}
			}
			else if (side == 3)
			{
				bool belowSide;
				if (this.distanceRelativeToEdge)
				{
					belowSide = atSource ? GlRw.IsPositive(offset) : GlRw.IsNegative(offset);
				}
				else
				{
					belowSide = GlRw.IsNegative(offset);
				}
				double x = node.X + node.Aj2A + 5.0 + size.Width * 0.5;
				if (x > second.rhp3)
				{
					x = second.rhp3;
				}
				double y = belowSide ? (Math.Max(first.LhpO, second.LhpO) + size.rhmJ) : (Math.Min(first.LhpO, second.LhpO) - size.rhmJ);
				result.djKu(x, y);
				fhpl corner = centered ? result.NYl1 : GlRw.GetClosestCorner(nhmK.uhmC(result), segment);
				fhpl intersection = GlRw.IntersectWithDirection(segment, corner, 0.0, 1.0);
				result.MjaF(0.0, intersection.LhpO - corner.LhpO);
				if (!centered)
				{
					double shift = GlRw.GetOffset(segment, new nhpx(0.0, 1.0), Math.Abs(offset));
					if (!belowSide)
					{
						shift = -shift;
					}
					result.MjaF(0.0, shift);
				}
			}
			// If the resulting center ends up nearer second than first, the node-side placement is
			// dropped and the label goes beside the segment's midpoint instead. At the target end
			// the segment is reversed for this call.
			if (fhpl.Distance(result.NYl1, first) > fhpl.Distance(result.NYl1, second))
			{
				fhpl middle = new fhpl((first.rhp3 + second.rhp3) / 2.0, (first.LhpO + second.LhpO) / 2.0);
				if (atSource)
				{
					this.PlaceBesideSegment(result, segment, middle, offset);
				}
				else
				{
					AA4F reversed = new AA4F(segment.djx6, segment.mjxT);
					this.PlaceBesideSegment(result, reversed, middle, offset);
				}
			}
			return result.NYv9;
		}

		/// <summary>
		/// Counts +0.0 as positive and -0.0 as negative, using the sign of 1/value. With distance
		/// 0, opposite candidates carry -0.0 and so still land on the other side.
		/// </summary>
		private static bool IsPositive(double value)
		{
			bool positiveZero = false;
			if (value == 0.0)
			{
				positiveZero = double.IsPositiveInfinity(1.0 / value);
			}
			return value > 0.0 | positiveZero;
		}

		private static bool IsNegative(double value)
		{
			bool negativeZero = false;
			if (value == 0.0)
			{
				negativeZero = double.IsNegativeInfinity(1.0 / value);
			}
			return value < 0.0 | negativeZero;
		}

		/// <summary>
		/// Length to move along direction so that the perpendicular gap to the segment's line
		/// equals distance, computed as distance / sin of the acute angle between them. Example: at
		/// 30° a gap of 5 needs a move of 10, and at exactly 90° the distance comes back unchanged.
		/// </summary>
		private static double GetOffset(AA4F segment, nhpx direction, double distance)
		{
			double between = nhpx.Angle(segment.Bjx7(), direction);
			if (between == 1.5707963267948966)
			{
				return distance;
			}
			if (between > 1.5707963267948966)
			{
				between = 3.141592653589793 - between;
			}
			return distance / Math.Sin(between);
		}

		private static fhpl GetClosestCorner(fhpl[] corners, AA4F segment)
		{
			return corners[GlRw.GetClosestCornerIndex(corners, segment)];
		}

		/// <summary>
		/// Index of the corner nearest the segment's infinite line. Earlier corners win ties, and
		/// -1 is returned when no distance is below double.MaxValue.
		/// </summary>
		private static int GetClosestCornerIndex(fhpl[] corners, AA4F segment)
		{
			double best = double.MaxValue;
			int index = -1;
			for (int i = 0; i < corners.Length; i++)
			{
				double current = GlRw.DistanceToLine(segment, corners[i]);
				if (current < best)
				{
					index = i;
					best = current;
				}
			}
			return index;
		}

		/// <summary>
		/// Perpendicular distance to the infinite line through the segment, by Pythagoras on the
		/// offset from the start. Example: for segment (0,0)-(10,0) and point (3,4), dot is 30,
		/// projected is 900/100 = 9, squared is 25 - 9 = 16, and the result is 4. Rounding below
		/// zero is clamped to 0.
		/// </summary>
		private static double DistanceToLine(AA4F segment, fhpl point)
		{
			fhpl start = segment.mjxT;
			fhpl end = segment.djx6;
			double dx = end.rhp3 - start.rhp3;
			double dy = end.LhpO - start.LhpO;
			double px = point.rhp3 - start.rhp3;
			double py = point.LhpO - start.LhpO;
			double dot = px * dx + py * dy;
			double projected = dot * dot / (dx * dx + dy * dy);
			double squared = px * px + py * py - projected;
			if (squared < 0.0)
			{
				squared = 0.0;
			}
			return Math.Sqrt(squared);
		}

		/// <summary>
		/// Intersects the line through point, parallel to line, with the line through other along
		/// line's normal, which gives the foot of other on the first line. ih1s.Yh14 takes each
		/// line as two points.
		/// </summary>
		private static fhpl IntersectPerpendicular(fhpl point, AA4F line, fhpl other)
		{
			double x = point.X;
			double y = point.Y;
			fhpl start = line.mjxT;
			fhpl end = line.djx6;
			double dx = end.X - start.X;
			double dy = end.Y - start.Y;
			double otherX = other.X;
			double otherY = other.Y;
			double normalX = -dy;
			double normalY = dx;
			return ih1s.Yh14(x, y, x + dx, y + dy, otherX, otherY, otherX + normalX, otherY + normalY);
		}

		/// <summary>
		/// Intersects the line through point, parallel to line, with the line through other,
		/// parallel to otherLine.
		/// </summary>
		private static fhpl IntersectLines(fhpl point, AA4F line, fhpl other, AA4F otherLine)
		{
			double x = point.X;
			double y = point.Y;
			fhpl start = line.mjxT;
			fhpl end = line.djx6;
			double dx = end.X - start.X;
			double dy = end.Y - start.Y;
			double otherX = other.X;
			double otherY = other.Y;
			fhpl otherStart = otherLine.mjxT;
			fhpl otherEnd = otherLine.djx6;
			double otherDx = otherEnd.X - otherStart.X;
			double otherDy = otherEnd.Y - otherStart.Y;
			return ih1s.Yh14(x, y, x + dx, y + dy, otherX, otherY, otherX + otherDx, otherY + otherDy);
		}

		/// <summary>
		/// Intersects the segment's line with the line through point along (dx, dy).
		/// </summary>
		private static fhpl IntersectWithDirection(AA4F line, fhpl point, double dx, double dy)
		{
			fhpl end = line.djx6;
			fhpl start = line.mjxT;
			double x = point.X;
			double y = point.Y;
			return ih1s.Yh14(end.X, end.Y, start.X, start.Y, x, y, x + dx, y + dy);
		}

		/// <summary>
		/// Immutable label model. a() is the segment index, negative when counted from the path's
		/// end; b() is the ratio from the start anchor (0) to the end anchor (1); c() tells whether
		/// the opposite side is used.
		/// </summary>
		internal class OlGP
		{
			private readonly int segmentIndex;

			private readonly double ratio;

			private readonly bool opposite;

			public OlGP(int segmentIndex, double ratio, bool opposite)
			{
				this.segmentIndex = segmentIndex;
				this.ratio = ratio;
				this.opposite = opposite;
			}

			public virtual int a()
			{
				return this.segmentIndex;
			}

			public virtual double b()
			{
				return this.ratio;
			}

			public virtual bool c()
			{
				return this.opposite;
			}
		}
	}
}
