/*
 * Computes where a label sits along an edge path, choosing among nine positions (tail, middle or
 * head segment, each on the line or to its left or right) and returning rotated, placed bounds.
 * Settings held in the instance (allowed-position mask, angle, distance, auto-rotation, auto-flip,
 * edge-relative sides) steer every placement. ejEi builds one candidate per allowed position by
 * calling the protected HjEM, and GjEb hands those candidates to dAuc.a to pick one. HjEM picks a
 * segment of the path and then either lays the label beside that segment or, near a node, runs
 * PlaceAtNode. PlaceAtNode tries a side of the node box, may try a second side, and keeps
 * whichever location gives the better gap.
 */
using System;

namespace qAP9
{
    public class VqSo : DqSw
    {
        /// <summary>
        /// Label angle in radians. Without auto-rotation the bounds get 2π minus this value; with
        /// it, this value is subtracted from the segment's direction.
        /// </summary>
        private double angle;
        private bool autoFlip = false;
        /// <summary>
        /// Bit set of allowed positions, tested with &amp; against single SqQj values by ujE2, WjDV
        /// and ejEi. Both constructors overwrite the initializer value.
        /// </summary>
        private int candidateMask = 63;
        /// <summary>
        /// Clearance kept between the label and the edge line. PlaceBesideSegment and
        /// CalculateNodeSidePosition both offset by it.
        /// </summary>
        private double distance = 2;
        private bool autoRotation = true;
        /// <summary>
        /// True makes left and right follow the edge direction. False makes PlaceBesideSegment and
        /// the side-0/1 cases of CalculateNodeSidePosition decide them from absolute orientation
        /// instead.
        /// </summary>
        private bool edgeRelativeSides = false;

        /// <summary>
        /// The default mask allows only the six left/right positions, not Tail, Center or Head.
        /// </summary>
        public VqSo() : this(SqQj.TailLeft | SqQj.Left | SqQj.HeadLeft | SqQj.TailRight | SqQj.Right | SqQj.HeadRight)
        {
        }

        public VqSo(SqQj c)
        {
            candidateMask = (int)c;
        }

        public virtual SqQj GjaL()
        {
            return (SqQj)candidateMask;
        }

        public virtual bool Ljas()
        {
            return edgeRelativeSides;
        }

        public virtual void Jjaa(bool c)
        {
            edgeRelativeSides = c;
        }

        public virtual bool Fja8()
        {
            return autoRotation;
        }

        public virtual void MjaI(bool c)
        {
            autoRotation = c;
        }

        public virtual bool Bjaw()
        {
            return autoFlip;
        }

        public virtual void VjaZ(bool c)
        {
            autoFlip = c;
        }

        public virtual double hjay
        {
            get
            {
                return angle;
            }
            set
            {
                angle = value;
            }
        }


        public virtual double vjaQ
        {
            get
            {
                return distance;
            }
            set
            {
                distance = value;
            }
        }

        /// <summary>
        /// Default parameter: the first of Center, Tail, Right, TailRight whose bit is set in the
        /// mask. When none is set it still returns Center, even though Center is then not allowed.
        /// </summary>
        public virtual object ujE2()
        {
            if ((candidateMask & (int)SqQj.Center) != 0)
            {
                return new ModelParameter((int)SqQj.Center);
            }
            if ((candidateMask & (int)SqQj.Tail) != 0)
            {
                return new ModelParameter((int)SqQj.Tail);
            }
            if ((candidateMask & (int)SqQj.Right) != 0)
            {
                return new ModelParameter((int)SqQj.Right);
            }
            if ((candidateMask & (int)SqQj.TailRight) != 0)
            {
                return new ModelParameter((int)SqQj.TailRight);
            }
            return new ModelParameter((int)SqQj.Center);
        }

        /// <summary>
        /// All nine positions in a fixed order. ejEi walks this array, so candidates come out in
        /// the same order.
        /// </summary>
        private object[] CreateAllParameters()
        {
            return new object[] { new ModelParameter((int)SqQj.TailLeft), new ModelParameter((int)SqQj.Left), new ModelParameter((int)SqQj.HeadLeft), new ModelParameter((int)SqQj.TailRight), new ModelParameter((int)SqQj.Right), new ModelParameter((int)SqQj.HeadRight), new ModelParameter((int)SqQj.Tail), new ModelParameter((int)SqQj.Center), new ModelParameter((int)SqQj.Head) };
        }

        /// <summary>
        /// Rejects bounds that VlAI.a flags and wraps the rest in a DAYT for ejEi. If kqOp reports
        /// the candidate set as empty, the result is ujE2's default. Otherwise dAuc.a chooses among
        /// the candidates using the bounds' NYl1 point, and the chosen candidate's djeQ is
        /// returned.
        /// </summary>
        public virtual object GjEb(nhmK c, RAY7 d, eAYX e, eAYX f)
        {
            if (VlAI.a(c))
            {
                throw new ArgumentException("Invalid label bounds: " + c);
            }
            DAYT labelGeometry = new DAYT();
            labelGeometry.aje6(c);
            qqOh candidates = this.ejEi(labelGeometry, d, e, f);
            if (candidates.kqOp())
            {
                return ujE2();
            }
            dAuc best = dAuc.a(candidates, c.NYl1);
            return best.djeQ;

        }

        [NotNull]
        public static object WqSW(int c)
        {
            // Accepts only the nine single position values. Any other integer, including a
            // combination of flags, throws.
            if (c == (int)SqQj.TailLeft || c == (int)SqQj.Left || c == (int)SqQj.HeadLeft || c == (int)SqQj.TailRight || c == (int)SqQj.Right || c == (int)SqQj.HeadRight || c == (int)SqQj.Tail || c == (int)SqQj.Center || c == (int)SqQj.Head)
            {
                return new ModelParameter(c);
            }
            throw new ArgumentException("Invalid position: " + c);
        }

        /// <summary>
        /// Immutable holder for one position value. It is the only parameter type the other methods
        /// recognise.
        /// </summary>
        internal class ModelParameter
        {
            internal readonly int position;

            public ModelParameter(int position)
            {
                this.position = position;
            }

            public virtual int GetPosition()
            {
                return position;
            }
        }

        /// <summary>
        /// Casts and unwraps a parameter. A wrong type surfaces as ArgumentException rather than
        /// InvalidCastException.
        /// </summary>
        public static int WqSX([NotNull] object parameter)
        {
            try
            {
                return ((ModelParameter)parameter).GetPosition();
            }
            catch (InvalidCastException)
            {
                throw new ArgumentException("Invalid model parameter type.");
            }
        }

        /// <summary>
        /// True only for a ModelParameter whose position bit is in the current mask. Null or any
        /// other type yields false.
        /// </summary>
        public virtual bool WjDV([CanBeNull] object parameter)
        {
            if (parameter is ModelParameter)
            {
                int position = ((ModelParameter)parameter).GetPosition();
                return ((int)GjaL() & position) != 0;
            }
            return false;
        }

        private static readonly nhpx xAxis = new nhpx(1, 0);

        /// <summary>
        /// A parameter that is not a ModelParameter, including null, is replaced by ujE2's default
        /// before delegating to the protected overload.
        /// </summary>
        public virtual nhmK HjEM(Bhm5 c, RAY7 d, eAYX e, eAYX f, object g)
        {
            ModelParameter modelParameter = (ModelParameter)(!(g is ModelParameter) ? ujE2() : g);
            return this.HjEM(c, d, e, f, (SqQj)modelParameter.position);
        }

        /// <summary>
        /// For each of the nine positions whose bit is in the mask, computes bounds with the label
        /// size taken from c.CjeS.lj5o. The result is wrapped in an Nq41 together with its
        /// parameter and the on-edge flag. An empty mask yields an empty set, which GjEb turns into
        /// the default parameter.
        /// </summary>
        public virtual qqOh ejEi(PAYe c, RAY7 d, eAYX e, eAYX f)
        {
            qqOh candidates = new qqOh();
            object[] parameters = this.CreateAllParameters();
            for (int i = 0; i < parameters.Length; i++)
            {
                int position = ((ModelParameter)parameters[i]).position;
                if ((candidateMask & position) == 0)
                {
                    continue;
                }
                // Tail, Center and Head sit on the line itself, so they are flagged on-edge; the
                // six side positions are not.
                bool onEdge;
                switch (position)
                {
                    case (int)SqQj.Tail:
                    case (int)SqQj.Center:
                    case (int)SqQj.Head:
                        {
                            onEdge = true;
                            break;
                        }

                    default:
                        {
                            onEdge = false;
                            break;
                        }
                }
                Bhm5 labelSize = c.CjeS.lj5o;
                nhmK bounds = this.HjEM(labelSize, d, e, f, (SqQj)position);
                candidates.Add(new Nq41(bounds, parameters[i], c, onEdge));
            }
            return candidates;
        }

        /// <summary>
        /// Starts from a box of the label size at the origin, with angle 2π − angle. It then
        /// handles the degenerate paths, picks a segment from the position, rotates the box to that
        /// segment if autoRotation is set, and places it. Each path that returns applies VlAI.JlVW
        /// when Bjaw is true.
        /// </summary>
        [NotNull]
        protected virtual nhmK HjEM([NotNull] Bhm5 labelSize, [NotNull] RAY7 edgeLayout, [NotNull] eAYX sourceLayout, [NotNull] eAYX targetLayout, SqQj c)
        {
            nhmK bounds = new nhmK(new fhpl(0, 0), labelSize);
            bounds.hjay = 2 * System.Math.PI - this.angle;
            // Point list of the edge between source and target layouts; all placement below is
            // measured on it.
            fhpl[] path = VlAI.VlVT(edgeLayout, sourceLayout, targetLayout, 0).Fhp9();
            // With fewer than two points there is no direction. The label goes at source X plus
            // half its width and source Y minus half its height.
            if (path.Length < 2)
            {
                vAxE size = bounds.Oje4;
                bounds.djKu(sourceLayout.X + size.EhmX / 2, sourceLayout.Y - size.rhmJ / 2);
                if (this.Bjaw())
                {
                    VlAI.JlVW(bounds);
                }
                return bounds;
            }
            // Two nearly equal points (closer than 0.0001) also give no usable direction, so the
            // label is placed at the first point.
            if (path.Length == 2 && fhpl.Distance(path[0], path[1]) < 0.0001)
            {
                bounds.djKu(path[0].rhp3, path[0].LhpO);
                if (this.Bjaw())
                {
                    VlAI.JlVW(bounds);
                }
                return bounds;
            }
            double totalLength = 0;
            for (int i = 0; i < path.Length - 1; i++)
            {
                totalLength += fhpl.Distance(path[i], path[i + 1]);
            }
            double halfLength = totalLength / 2;
            double length = 0;
            int middleSegment = 0;
            // Finds the first segment whose cumulative length passes half the total. Example:
            // segment lengths 3 and 5 give total 8 and half 4; after segment 0 the sum is 3, not
            // above 4, and after segment 1 it is 8, so middleSegment = 1. If no sum exceeds half,
            // it stays 0.
            for (int i = 0; i < path.Length - 1; i++)
            {
                length += fhpl.Distance(path[i], path[i + 1]);
                if (length > halfLength)
                {
                    middleSegment = i;
                    break;
                }
            }
            // Left, Center and Right use the middle segment, the three head positions use the last
            // segment (index Length − 2), and the tail positions keep segment 0.
            int segment = 0;
            if (c == SqQj.Left || c == SqQj.Center || c == SqQj.Right)
            {
                segment = middleSegment;
            }
            else if (c == SqQj.HeadLeft || c == SqQj.Head || c == SqQj.HeadRight)
            {
                segment = path.Length - 2;
            }
            fhpl start = path[segment];
            fhpl end = path[segment + 1];
            // A zero-length segment would give no direction for rotation or normals. End is nudged
            // 0.0001 from start along source centre plus SourcePoint minus target centre plus
            // TargetPoint, or along +x when that difference is zero.
            if (start.Equals(end))
            {
                double dx = sourceLayout.X + sourceLayout.Aj2A * 0.5 + edgeLayout.SourcePoint.rhp3 - (targetLayout.X + targetLayout.Aj2A * 0.5 + edgeLayout.TargetPoint.rhp3);
                double dy = sourceLayout.Y + sourceLayout.Vj2V * 0.5 + edgeLayout.SourcePoint.LhpO - (targetLayout.Y + targetLayout.Vj2V * 0.5 + edgeLayout.TargetPoint.LhpO);
                if (dx != 0 || dy != 0)
                {
                    double norm = System.Math.Sqrt(dx * dx + dy * dy);
                    end = new fhpl(start.rhp3 + 0.0001 * dx / norm, start.LhpO + 0.0001 * dy / norm);
                }
                else
                {
                    end = new fhpl(start.rhp3 + 0.0001, start.LhpO);
                }
            }
            // Rotation is the angle from the x axis to the vector built from end and start, minus
            // the configured angle. NormalizeAngle brings it into range.
            if (this.autoRotation)
            {
                double rotation = nhpx.Angle(new nhpx(end, start), new nhpx(1, 0)) - this.angle;
                bounds.hjay = NormalizeAngle(rotation);
            }
            AA4F line = new AA4F(start, end);
            // Tail positions are anchored at start. PlaceAtNode logic is used only when start lies
            // within 5 units of the source box; otherwise the label goes beside the segment.
            if (c == SqQj.TailLeft || c == SqQj.Tail || c == SqQj.TailRight)
            {
                if (IsNear(sourceLayout, start, 5))
                {
                    this.PlaceAtSource(bounds, line, sourceLayout, (int)c, segment == middleSegment);
                }
                else
                {
                    this.PlaceBesideSegment(bounds, line, start, (int)c);
                }
            }
            else if (c == SqQj.HeadLeft || c == SqQj.Head || c == SqQj.HeadRight)
            {
                if (IsNear(targetLayout, end, 5))
                {
                    this.PlaceAtTarget(bounds, line, targetLayout, (int)c, segment == middleSegment);
                }
                else
                {
                    this.PlaceBesideSegment(bounds, line, end, (int)c);
                }
            }
            else
            {
                // Middle positions are placed around the segment's midpoint.
                fhpl middle = new fhpl((start.rhp3 + end.rhp3) / 2, (start.LhpO + end.LhpO) / 2);
                this.PlaceBesideSegment(bounds, line, middle, (int)c);
            }
            if (this.Bjaw())
            {
                VlAI.JlVW(bounds);
            }
            return bounds;
        }

        /// <summary>
        /// Strict test that the point lies inside the layout box grown by tolerance on every side.
        /// Example: X=10, width 20, tolerance 5 accepts x in (5, 35); x = 5 itself is rejected.
        /// </summary>
        private static bool IsNear(eAYX layout, fhpl point, double tolerance)
        {
            return layout.X - tolerance < point.rhp3 && layout.X + layout.Aj2A + tolerance > point.rhp3 && (layout.Y - tolerance < point.LhpO && layout.Y + layout.Vj2V + tolerance > point.LhpO);
        }

        /// <summary>
        /// Adds 2π once when negative, then subtracts 2π while above 2π. Example: −π/2 becomes 3π/2
        /// and 5π becomes π. An input of exactly 2π is kept as 2π.
        /// </summary>
        private static double NormalizeAngle(double value)
        {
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
        /// Maps the line's angle against the x axis to four quarter-turn sectors: [π/4, 3π/4) gives
        /// 0, [3π/4, 5π/4) gives 2, [5π/4, 7π/4) gives 1, and the rest gives 3. In
        /// CalculateNodeSidePosition, 0 and 1 place the label above or below the node, and 2 and 3
        /// place it left or right.
        /// </summary>
        private static sbyte GetSide(AA4F line)
        {
            double lineAngle = nhpx.Angle(line.Bjx7(), xAxis);
            if (lineAngle >= System.Math.PI / 4 && lineAngle < 3 * System.Math.PI / 4)
            {
                return (sbyte)0;
            }
            if (lineAngle >= 3 * System.Math.PI / 4 && lineAngle < 5 * System.Math.PI / 4)
            {
                return (sbyte)2;
            }
            if (lineAngle >= 5 * System.Math.PI / 4 && lineAngle < 7 * System.Math.PI / 4)
            {
                return (sbyte)1;
            }
            return 3;
        }

        /// <summary>
        /// Splits the circle into eight eighths and returns the side next to the one GetSide picks
        /// for that half of its sector. Example: π/3 gets side 0 from GetSide and 3 here; an angle
        /// of 0.1 gets side 3 from GetSide and 0 here.
        /// </summary>
        private static sbyte GetAlternativeSide(AA4F line)
        {
            double lineAngle = nhpx.Angle(line.Bjx7(), xAxis);
            if (lineAngle < System.Math.PI / 4)
            {
                return (sbyte)0;
            }
            if (lineAngle <= System.Math.PI / 2)
            {
                return (sbyte)3;
            }
            if (lineAngle < 3 * System.Math.PI / 4)
            {
                return (sbyte)2;
            }
            if (lineAngle <= System.Math.PI)
            {
                return (sbyte)0;
            }
            if (lineAngle < 5 * System.Math.PI / 4)
            {
                return (sbyte)1;
            }
            if (lineAngle <= 3 * System.Math.PI / 2)
            {
                return (sbyte)2;
            }
            if (lineAngle < 7 * System.Math.PI / 4)
            {
                return (sbyte)3;
            }
            return 1;
        }

        /// <summary>
        /// On-line positions are centred on the point. Side positions are pushed out along the
        /// segment normal, and the nearest corner is then pulled back so it ends up exactly
        /// distance from the line.
        /// </summary>
        private void PlaceBesideSegment(nhmK label, AA4F line, fhpl point, int position)
        {
            if (position == (int)SqQj.Center || position == (int)SqQj.Head || position == (int)SqQj.Tail)
            {
                label.djKu(point.rhp3, point.LhpO);
            }
            else
            {
                nhpx normal = nhpx.whpo(line.Bjx7());
                // Edge-relative: right positions use the negated normal, so left and right swap
                // when the edge is reversed.
                if (edgeRelativeSides)
                {
                    if (position == (int)SqQj.Right || position == (int)SqQj.TailRight || position == (int)SqQj.HeadRight)
                    {
                        normal = new nhpx(-normal.X, -normal.Y);
                    }
                }
                else
                {
                    // Absolute: the normal is flipped according to whether its angle from the x
                    // axis is at least π. The label therefore stays on a fixed screen side
                    // whatever the edge direction.
                    double normalAngle = nhpx.Angle(xAxis, normal);
                    if (normalAngle >= System.Math.PI)
                    {
                        if (position == (int)SqQj.Right || position == (int)SqQj.HeadRight || position == (int)SqQj.TailRight)
                        {
                            normal = new nhpx(-normal.X, -normal.Y);
                        }
                    }
                    else if (normalAngle < System.Math.PI)
                    {
                        if (position == (int)SqQj.Left || position == (int)SqQj.TailLeft || position == (int)SqQj.HeadLeft)
                        {
                            normal = new nhpx(-normal.X, -normal.Y);
                        }
                    }
                }
                // The offset of distance + width + height is chosen so the pushed-out box is fully
                // clear of the line before the corner distances are measured.
                normal.EjfS(distance + label.Aj2A + label.Vj2V);
                fhpl location = nhpx.Add(point, normal);
                label.djKu(location.rhp3, location.LhpO);
                fhpl[] corners = nhmK.uhmC(label);
                double minDistance = double.MaxValue;
                for (int i = 0; i < corners.Length; i++)
                {
                    minDistance = System.Math.Min(minDistance, GetDistanceToLine(line, corners[i]));
                }
                // Moves back along the unit normal by the nearest corner's distance minus
                // distance. Example: distance 2 and nearest corner 9 away: it moves back 7,
                // leaving that corner 2 from the line.
                nhpx back = new nhpx(-normal.X, -normal.Y);
                back.tYvc();
                back.EjfS(minDistance - distance);
                location = nhpx.Add(location, back);
                label.djKu(location.rhp3, location.LhpO);
            }
        }

        /// <summary>
        /// The node is at the line's djx6 end, so that end becomes the node point and the other end
        /// the far point.
        /// </summary>
        private void PlaceAtTarget(nhmK label, AA4F line, eAYX nodeLayout, int position, bool isMiddleSegment)
        {
            this.PlaceAtNode(label, line.djx6, line.mjxT, nodeLayout, position, false, isMiddleSegment);
        }

        /// <summary>
        /// The node is at mjxT, the segment start.
        /// </summary>
        private void PlaceAtSource(nhmK label, AA4F line, eAYX nodeLayout, int position, bool isMiddleSegment)
        {
            this.PlaceAtNode(label, line.mjxT, line.djx6, nodeLayout, position, true, isMiddleSegment);
        }

        /// <summary>
        /// Sets label.NYv9 to the position for GetSide's side, then measures the gap to the node
        /// box with bAuN.a. If the segment is diagonal (both coordinate differences above 0.0001),
        /// the gap falls outside [2.5, 6], and the far point lies beyond the node box plus 5 and
        /// half the label size along the relevant axis, it tries GetAlternativeSide's side. It
        /// reverts to the first location when the alternative gap is below 2.5, or when it is
        /// larger than a first gap that was already above 2.5.
        /// </summary>
        private void PlaceAtNode(nhmK label, fhpl nodePoint, fhpl farPoint, eAYX nodeLayout, int position, bool atSource, bool isMiddleSegment)
        {
            vAxE nodeBounds = new vAxE(nodeLayout.X, nodeLayout.Y, nodeLayout.Aj2A, nodeLayout.Vj2V);
            AA4F line = new AA4F(nodePoint, farPoint);
            sbyte side = GetSide(line);
            fhpl location = this.CalculateNodeSidePosition(side, line, label, nodeLayout, position, atSource, isMiddleSegment);
            label.NYv9 = location;
            double gap = bAuN.a(nodeBounds, label);
            vAxE size = label.Oje4;
            if (System.Math.Abs(nodePoint.rhp3 - farPoint.rhp3) > 0.0001 && System.Math.Abs(nodePoint.LhpO - farPoint.LhpO) > 0.0001 && (gap < 2.5 || gap > 6))
            {
                bool outside = false;
                // Sides 0 and 1 (above and below) check the far point's x; sides 2 and 3 check its
                // y.
                if (side == 0 || side == 1)
                {
                    outside = farPoint.rhp3 < nodeBounds.X - 5 - size.EhmX / 2 || farPoint.rhp3 > nodeBounds.X + nodeBounds.Width + 5 + size.EhmX / 2;
                }
                else if (side == 2 || side == 3)
                {
                    outside = farPoint.LhpO < nodeBounds.Y - 5 - size.rhmJ / 2 || farPoint.LhpO > nodeBounds.Y + nodeBounds.Height + 5 + size.rhmJ / 2;
                }
                if (outside)
                {
                    sbyte alternativeSide = GetAlternativeSide(line);
                    fhpl alternativeLocation = this.CalculateNodeSidePosition(alternativeSide, line, label, nodeLayout, position, atSource, isMiddleSegment);
                    label.NYv9 = alternativeLocation;
                    double alternativeGap = bAuN.a(nodeBounds, label);
                    if (alternativeGap < 2.5 || alternativeGap > gap && gap > 2.5)
                    {
                        label.NYv9 = location;
                    }
                }
            }
        }

        /// <summary>
        /// Works on a copy of the label, so trying a side does not move the caller's bounds, and
        /// returns only the copy's NYv9. Start is the node point and end the far point. The box is
        /// first set beside the node on the given side, clamped so it does not pass the far point.
        /// It is then slid along one axis until its anchor touches the line, and side positions are
        /// shifted a further distance away.
        /// </summary>
        private fhpl CalculateNodeSidePosition(sbyte side, AA4F line, nhmK label, eAYX nodeLayout, int position, bool atSource, bool isMiddleSegment)
        {
            nhmK bounds = new nhmK(label);
            fhpl start = line.mjxT;
            fhpl end = line.djx6;
            double lineAngle = nhpx.Angle(line.Bjx7(), xAxis);
            vAxE size = bounds.Oje4;
            if (side == 0)
            {
                bool before;
                if (edgeRelativeSides)
                {
                    // With edge-relative sides, "before" (to the left of the line's x range) holds
                    // for the left position at the matching end. Otherwise it is chosen from the
                    // position and whether the line angle is at most π/2.
                    before = atSource && position == (int)SqQj.TailLeft || !atSource && position == (int)SqQj.HeadLeft;
                }
                else
                {
                    before = (position == (int)SqQj.TailLeft || position == (int)SqQj.HeadLeft) && lineAngle <= System.Math.PI / 2 || (position == (int)SqQj.TailRight || position == (int)SqQj.HeadRight) && lineAngle > System.Math.PI / 2;
                }
                // Centre y is 5 above the node top plus half the label height. It is raised back
                // to the far point's y if it would pass it.
                double y = nodeLayout.Y - 5 - size.Height / 2;
                if (y < end.LhpO)
                {
                    y = end.LhpO;
                }
                // The starting x is a full label width outside the segment's x range, so the box
                // starts clear of the line before being slid back.
                double x = before ? (System.Math.Min(start.rhp3, end.rhp3) - size.EhmX) : (System.Math.Max(start.rhp3, end.rhp3) + size.EhmX);
                bounds.djKu(x, y);
                // Tail and Head slide their centre onto the line; side positions slide the corner
                // closest to the line.
                fhpl anchor = position == (int)SqQj.Tail || position == (int)SqQj.Head ? bounds.NYl1 : GetClosestPoint(nhmK.uhmC(bounds), line);
                // Intersects the edge line with a horizontal line through the anchor. The shift
                // moves the anchor onto the edge horizontally.
                fhpl projected = IntersectLine(line, anchor, 1, 0);
                bounds.MjaF(projected.rhp3 - anchor.rhp3, 0);
                if (position != (int)SqQj.Tail && position != (int)SqQj.Head)
                {
                    // Side positions then step distance away from the line, left when before and
                    // right otherwise.
                    double offset = before ? -distance : distance;
                    bounds.MjaF(offset, 0);
                }
            }
            else if (side == 1)
            {
                bool before;
                if (edgeRelativeSides)
                {
                    before = atSource && position == (int)SqQj.TailRight || !atSource && position == (int)SqQj.HeadRight;
                }
                else
                {
                    // The same choice as side 0, but tested against 3π/2.
                    before = (position == (int)SqQj.TailRight || position == (int)SqQj.HeadRight) && lineAngle > 3 * System.Math.PI / 2 || (position == (int)SqQj.TailLeft || position == (int)SqQj.HeadLeft) && lineAngle <= 3 * System.Math.PI / 2;
                }
                // Mirror of side 0: 5 below the node bottom, clamped so it does not go past the
                // far point's y.
                double y = nodeLayout.Y + nodeLayout.Vj2V + 5 + size.Height / 2;
                if (y > end.LhpO)
                {
                    y = end.LhpO;
                }
                double x = before ? (System.Math.Min(start.rhp3, end.rhp3) - size.EhmX) : (System.Math.Max(start.rhp3, end.rhp3) + size.EhmX);
                bounds.djKu(x, y);
                fhpl anchor = position == (int)SqQj.Tail || position == (int)SqQj.Head ? bounds.NYl1 : GetClosestPoint(nhmK.uhmC(bounds), line);
                fhpl projected = IntersectLine(line, anchor, 1, 0);
                bounds.MjaF(projected.rhp3 - anchor.rhp3, 0);
                if (position != (int)SqQj.Tail && position != (int)SqQj.Head)
                {
                    double offset = before ? -distance : distance;
                    bounds.MjaF(offset, 0);
                }
            }
            else if (side == 2)
            {
                bool below;
                if (edgeRelativeSides)
                {
                    below = atSource && position == (int)SqQj.TailLeft || !atSource && position == (int)SqQj.HeadLeft;
                }
                else
                {
                    below = position == (int)SqQj.TailRight || position == (int)SqQj.HeadRight;
                }
                // Left of the node by 5 plus half the width, but not left of the far point's x.
                // Vertical slides replace the horizontal ones used for sides 0 and 1.
                double x = nodeLayout.X - 5 - size.Width / 2;
                if (x < end.rhp3)
                {
                    x = end.rhp3;
                }
                double y = below ? (System.Math.Max(start.LhpO, end.LhpO) + size.rhmJ) : (System.Math.Min(start.LhpO, end.LhpO) - size.rhmJ);
                bounds.djKu(x, y);
                fhpl anchor = position == (int)SqQj.Tail || position == (int)SqQj.Head ? bounds.NYl1 : GetClosestPoint(nhmK.uhmC(bounds), line);
                fhpl projected = IntersectLine(line, anchor, 0, 1);
                bounds.MjaF(0, projected.LhpO - anchor.LhpO);
                if (position != (int)SqQj.Tail && position != (int)SqQj.Head)
                {
                    double offset = below ? distance : -distance;
                    bounds.MjaF(0, offset);
                }
            }
            else if (side == 3)
            {
                bool below;
                if (edgeRelativeSides)
                {
                    below = atSource && position == (int)SqQj.TailRight || !atSource && position == (int)SqQj.HeadRight;
                }
                else
                {
                    // Without edge-relative sides, right positions always go below and left
                    // positions above, whatever the angle.
                    below = position == (int)SqQj.TailRight || position == (int)SqQj.HeadRight;
                }
                // Right of the node by 5 plus half the width, but not beyond the far point's x.
                double x = nodeLayout.X + nodeLayout.Aj2A + 5 + size.Width / 2;
                if (x > end.rhp3)
                {
                    x = end.rhp3;
                }
                double y = below ? (System.Math.Max(start.LhpO, end.LhpO) + size.rhmJ) : (System.Math.Min(start.LhpO, end.LhpO) - size.rhmJ);
                bounds.djKu(x, y);
                fhpl anchor = position == (int)SqQj.Tail || position == (int)SqQj.Head ? bounds.NYl1 : GetClosestPoint(nhmK.uhmC(bounds), line);
                fhpl projected = IntersectLine(line, anchor, 0, 1);
                bounds.MjaF(0, projected.LhpO - anchor.LhpO);
                if (position != (int)SqQj.Tail && position != (int)SqQj.Head)
                {
                    double offset = below ? distance : -distance;
                    bounds.MjaF(0, offset);
                }
            }
            // On the middle segment, a label that ended up nearer the far point than the node is
            // re-placed beside the segment's midpoint instead.
            if (isMiddleSegment && fhpl.Distance(bounds.NYl1, start) > fhpl.Distance(bounds.NYl1, end))
            {
                int middlePosition = (int)SqQj.Center;
                // Comparing the numeric value against HeadLeft and then HeadRight relies on SqQj's
                // value order. Values up to HeadLeft map to Left, values up to HeadRight map to
                // Right, and the rest map to Center.
                if (position <= (int)SqQj.HeadLeft)
                {
                    middlePosition = (int)SqQj.Left;
                }
                else if (position <= (int)SqQj.HeadRight)
                {
                    middlePosition = (int)SqQj.Right;
                }
                fhpl middle = new fhpl((start.rhp3 + end.rhp3) / 2, (start.LhpO + end.LhpO) / 2);
                this.PlaceBesideSegment(bounds, line, middle, middlePosition);
            }
            return bounds.NYv9;
        }

        /// <summary>
        /// Returns the point with the smallest distance to the infinite line; on ties the first one
        /// wins. An empty array returns null.
        /// </summary>
        private static fhpl GetClosestPoint(fhpl[] points, AA4F line)
        {
            double minDistance = double.MaxValue;
            fhpl closest = null;
            for (int i = 0; i < points.Length; i++)
            {
                double pointDistance = GetDistanceToLine(line, points[i]);
                if (pointDistance < minDistance)
                {
                    closest = points[i];
                    minDistance = pointDistance;
                }
            }
            return closest;
        }

        /// <summary>
        /// Perpendicular distance to the infinite line through start and end, found by Pythagoras:
        /// squared length of the point offset minus the squared projection onto the line. Example:
        /// line (0,0)–(4,0) and point (1,3): dot 4, projection² 16/16 = 1, distance² 10 − 1 = 9,
        /// result 3.
        /// </summary>
        private static double GetDistanceToLine(AA4F line, fhpl point)
        {
            fhpl start = line.mjxT;
            fhpl end = line.djx6;
            double lineX = end.rhp3 - start.rhp3;
            double lineY = end.LhpO - start.LhpO;
            double pointX = point.rhp3 - start.rhp3;
            double pointY = point.LhpO - start.LhpO;
            double dotProduct = pointX * lineX + pointY * lineY;
            double projectedSquared = dotProduct * dotProduct / (lineX * lineX + lineY * lineY);
            double distanceSquared = pointX * pointX + pointY * pointY - projectedSquared;
            // Rounding can make the difference slightly negative, and Sqrt of a negative would
            // give NaN.
            if (distanceSquared < 0)
            {
                distanceSquared = 0;
            }
            return System.Math.Sqrt(distanceSquared);
        }

        /// <summary>
        /// Intersection of the edge line with the line through the point in direction (dx, dy).
        /// Callers pass (1,0) for a horizontal probe or (0,1) for a vertical one.
        /// </summary>
        private static fhpl IntersectLine(AA4F line, fhpl point, double dx, double dy)
        {
            fhpl end = line.djx6;
            fhpl start = line.mjxT;
            double x = point.X;
            double y = point.Y;
            return ih1s.Yh14(end.X, end.Y, start.X, start.Y, x, y, x + dx, y + dy);
        }
    }
}
