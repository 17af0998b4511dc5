/*
 * Geometry and layout helpers. BVRK builds candidate horizontal and vertical lines through a graph
 * by shifting the selection's bounds by the coordinate offsets between selected and unselected
 * nodes, and prices each line by its distance to a reference point. SVRC passes a value from its
 * source to a wrapped target, and dVRt wraps a preconfigured router that runs on each njxJ call.
 * yVRn orders items by a bounds coordinate chosen by direction. DVRa is a circle value built from
 * a chord and radius or from three points; it intersects lines and rectangles and orders by
 * center, then radius.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace qAP9 
{
	class BVRK
	{
		internal static ISortedSet a(LqyC graph, kVHG selection, WVqK.UVqD area, fhpl reference, bool useAxisDistance, double margin)
		{
			ISortedSet pathsAlongLine = new vqZ3(XVH0.qVHw.hVHZ);

			DqDb selectionBounds = VlAI.slVu(graph, selection.c());
			// Box around every unselected node only. If every node is selected, the minimums stay
			// at MaxValue and the extents overflow to negative infinity.
			DqDb graphBounds = ComputeBounds(graph, selection);

			oqwb horizontals = new oqwb();
			oqwb verticals = new oqwb();

			// The lines span the unselected nodes' box, widened on each side by graph.yAmf() times
			// the selection's extent plus margin. For example, yAmf 2, extent 10 and margin 5 push
			// the edge 25 units outward.
			double minX = graphBounds.Ajs6() - graph.yAmf() * selectionBounds.Aj2A - margin;
			double maxX = graphBounds.rjse() + graph.yAmf() * selectionBounds.Aj2A + margin;
			double minY = graphBounds.ojsB() - graph.yAmf() * selectionBounds.Vj2V - margin;
			double maxY = graphBounds.sjsb() + graph.yAmf() * selectionBounds.Vj2V + margin;

			// Records whether any horizontal line passed the area test; the fallback after the
			// loops depends on it.
			bool horizontalAdded = false;

			for (gqJh selected = selection.c(); selected.vj5N(); selected.fj57())
			{
				rAp6 selectedNode = selected.qjnJ;
				for (gqJh others = graph.Vjbm(); others.vj5N(); others.fj57())
				{
					rAp6 node = others.qjnJ;
					// Selected nodes are skipped, so offsets are always measured from a selected
					// node to an unselected one.
					if (selection.a(node)) {
						continue;
					}

					// Example: a selected node at 10 and an unselected node at 40 give offsetY 30.
					// With selectionBounds.pjsN at 100, the candidate line lies at 130 and is kept
					// only if it falls within area.Y to area.Y + Height.
					double offsetY = graph.EjKF(node) - graph.EjKF(selectedNode);
					// A line is added only when horizontals.Add returns true, so offsets it
					// rejects make no line.
					if (horizontals.Add(offsetY))
					{
						double curY = selectionBounds.pjsN + offsetY;
						if (curY >= area.Y && curY <= area.Y + area.Height)
						{
							int cost;
							// With useAxisDistance the cost uses only the vertical gap to the
							// reference point; otherwise it uses the full point distance.
							if (useAxisDistance) {
								cost = gqw7.a(System.Math.Abs(graph.EjKF(node) - reference.Y));
							}
							else
							{
								cost = gqw7.a(fhpl.Distance(graph.JjK9(node), reference));
							}
							horizontalAdded = true;
							pathsAlongLine.Add(new XVH0.qVHw(new fhpl(minX, curY), new fhpl(maxX, curY), cost));
						}
					}

					// Vertical candidates always use the full point distance, whatever
					// useAxisDistance says.
					double offsetX = graph.ajKU(node) - graph.ajKU(selectedNode);
					if (verticals.Add(offsetX))
					{
						double curX = selectionBounds.djsi + offsetX;
						if (curX >= area.X && curX <= area.X + area.Width)
						{
							pathsAlongLine.Add(new XVH0.qVHw(new fhpl(curX, minY), new fhpl(curX, maxY), gqw7.a(fhpl.Distance(graph.JjK9(node), reference))));
						}
					}
				}
			}

			// Ensures at least one horizontal line exists in axis-distance mode, placed at
			// area.a().Y and priced by its vertical gap to the reference.
			if (!horizontalAdded && useAxisDistance)
			{
				double fallbackY = area.a().Y;
				pathsAlongLine.Add(new XVH0.qVHw(new fhpl(minX, fallbackY), new fhpl(maxX, fallbackY), gqw7.a(System.Math.Abs(fallbackY - reference.Y))));
			}

			return pathsAlongLine;
		}

		private static DqDb ComputeBounds(LqyC graph, kVHG selection)
		{
			double minX = double.MaxValue;
			double minY = double.MaxValue;
			double maxX = double.MinValue;
			double maxY = double.MinValue;

			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node = nodes.qjnJ;
				if (selection.a(node))
				{
					continue;
				}

				eAYX curNode = graph.OjLx(node);
				minX = System.Math.Min(minX, curNode.X);
				minY = System.Math.Min(minY, curNode.Y);
				maxX = System.Math.Max(maxX, curNode.X + curNode.Aj2A);
				maxY = System.Math.Max(maxY, curNode.Y + curNode.Vj2V);
			}

			// Width and height come from the spans, and the right and bottom edges include each
			// node's extent.
			return new DqDb(minX, minY, maxX - minX, maxY - minY);
		}
	}

	class SVRC : hVqg
	{
		private readonly wl5v target;

		internal SVRC(wl5v target)
		{
			this.target = target;
		}

		public virtual void xjxt(JVAE source)
		{
			// Each call reads source.a() and hands the result to the target given to the
			// constructor.
			target.bjcK(source.a());
		}
	}

	class dVRt : LAzs
	{
		private readonly blek router;

		/// <summary>
		/// The router is set up once with wAnP.OAnF and a scope limited to affected edges. The same
		/// instance is reused on every run.
		/// </summary>
		internal dVRt()
		{
			router = new blek(null);
			router.PjkK = wAnP.OAnF;
			router.Qjkg = zaldaNia.Layout.Router.Scope.RouteAffectedEdges;
		}

		public virtual void tjxX(QVAM context) { }

		public virtual void njxJ(QVAM context, IDataProvider state)
		{
			router.ApplyLayout(context.h());
		}

		/// <summary>
		/// Returns the live router, so changes made through it affect later njxJ runs.
		/// </summary>
		public virtual jAYF bjxC()
		{
			return router;
		}
	}

	class yVRn : System.Collections.Generic.IComparer<object>
	{
		private readonly hqSe direction;

		internal yVRn(hqSe direction)
		{
			this.direction = direction;
		}

		/// <summary>
		/// Both items are cast to pAuO, so any other type throws an InvalidCastException.
		/// </summary>
		public virtual int Compare(object first, object second)
		{
			return aA0I.uA6H(GetCoordinate(first), GetCoordinate(second));
		}

		private double GetCoordinate(object item)
		{
			vAxE bounds = ((pAuO)item).Oje4;
			// Right and the nqSg case use the leading edge. Left and cqSx negate the far edge,
			// which reverses the order: far edges 50 and 80 become keys -50 and -80.
			if (direction == hqSe.Right) {
				return bounds.X;
			} else if (direction == hqSe.Left) {
				return -(bounds.X + bounds.Width);
			} else if (direction == hqSe.nqSg) {
				return bounds.Y;
			} else if (direction == hqSe.cqSx) {
				return -(bounds.Y + bounds.Height);
			}
			// Direction values other than these four are rejected.
			throw new System.ArgumentException("Unknown direction: " + direction);
		}
	}

	/// <summary>
	/// A circle stored as center VVRD and radius PVR8. The constructors derive the center, and the
	/// methods below solve circle-line intersections as quadratics.
	/// </summary>
	class DVRa : System.IComparable
	{
		[NotNull]
		public readonly fhpl VVRD;
		public readonly double PVR8;

		public DVRa(double radius)
		{
			VVRD = fhpl.qhp1;
			PVR8 = radius;
		}

		/// <summary>
		/// The center lies off the chord's midpoint, along normal scaled by the Pythagorean
		/// distance. For a chord of length 6 and radius 5, halfLength is 3 and distance is 4. A
		/// radius shorter than halfLength makes the square root NaN.
		/// </summary>
		public DVRa([NotNull] fhpl start, [NotNull] fhpl end, double radius)
		{
			var half = new nhpx(end, start);
			half.EjfS(0.5);
			fhpl middle = nhpx.Add(start, half);
			nhpx normal = nhpx.whpo(half);
			double halfLength = half.bjxM();
			double distance = System.Math.Sqrt(radius * radius - halfLength * halfLength);
			normal.EjfS(distance);
			VVRD = nhpx.Add(middle, normal);
			PVR8 = radius;
		}

		public DVRa([NotNull] fhpl first, [NotNull] fhpl second, [NotNull] fhpl third)
		{
			double x = first.X;
			double y = first.Y;
			double x2 = second.X;
			double y2 = second.Y;
			double x3 = third.X;
			double y3 = third.Y;
			// Circumcenter formula. For (0,0), (2,0) and (0,2), both numerators are 8 and the
			// denominator is 8, which gives center (1,1) and radius √2.
			double numeratorX = (x * x + y * y) * (y2 - y3) + (x2 * x2 + y2 * y2) * (y3 - y) + (x3 * x3 + y3 * y3) * (y - y2);
			double numeratorY = -(x * x + y * y) * (x2 - x3) - (x2 * x2 + y2 * y2) * (x3 - x) - (x3 * x3 + y3 * y3) * (x - x2);
			double denominator = 2.0 * ((x2 - x) * (y3 - y) - (x3 - x) * (y2 - y));
			// The denominator is twice the cross product of the two edge vectors, and it is
			// exactly zero for collinear or repeated points. Only an exact zero is rejected.
			if (denominator == 0.0) {
				throw new System.ArgumentException("Points are collinear");
			}
			VVRD = new fhpl(numeratorX / denominator, numeratorY / denominator);
			PVR8 = fhpl.Distance(VVRD, first);
		}

		public DVRa([NotNull] fhpl center, double radius)
		{
			VVRD = center;
			PVR8 = radius;
		}

		/// <summary>
		/// Getter of property <code>Center</code>. </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual fhpl a()
		{
			return VVRD;
		}

		/// <summary>
		/// Getter of property <code>Radius</code>. </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public double b()
		{
			return PVR8;
		}

		/// <summary>
		/// Intersects the circle with the horizontal line at y. Substituting y leaves a monic
		/// quadratic in X, with roots -linear/2 ± √discriminant. Returns null for a miss, one point
		/// for an exact tangent, else two points with the smaller X first. Example: center (0,0),
		/// radius 5 and y 3 give constant -16, discriminant 16 and X = ±4.
		/// </summary>
		[CanBeNull]
		public virtual fhpl[] a(double y)
		{
			double linear = -2.0 * VVRD.X;
			double constant = VVRD.X * VVRD.X + y * y - 2.0 * VVRD.Y * y + VVRD.Y * VVRD.Y - PVR8 * PVR8;
			double discriminant = linear * linear / 4.0 - constant;
			if (discriminant < 0.0) {
				return null;
			} else if (discriminant == 0.0) {
				return new fhpl[] { new fhpl(-linear / 2.0, y) };
			}
			fhpl[] array = new fhpl[2];
			discriminant = System.Math.Sqrt(discriminant);
			array[0] = new fhpl(-linear / 2.0 - discriminant, y);
			array[1] = new fhpl(-linear / 2.0 + discriminant, y);
			return array;
		}

		/// <summary>
		/// Mirror of the horizontal case for the vertical line at x. Points come with the smaller Y
		/// first.
		/// </summary>
		[CanBeNull]
		public virtual fhpl[] b(double x)
		{
			double linear = -2.0 * VVRD.Y;
			double constant = VVRD.Y * VVRD.Y + x * x - 2.0 * VVRD.X * x + VVRD.X * VVRD.X - PVR8 * PVR8;
			double discriminant = linear * linear / 4.0 - constant;
			if (discriminant < 0.0) {
				return null;
			} else if (discriminant == 0.0) {
				return new fhpl[] { new fhpl(x, -linear / 2.0) };
			}
			fhpl[] array = new fhpl[2];
			discriminant = System.Math.Sqrt(discriminant);
			array[0] = new fhpl(x, -linear / 2.0 - discriminant);
			array[1] = new fhpl(x, -linear / 2.0 + discriminant);
			return array;
		}

		/// <summary>
		/// Treats the coefficients as A·x + B·y + C = 0 with A = zY6o, B = tY6X and C = OY6K.
		/// Returns null, one point or two points.
		/// </summary>
		[CanBeNull]
		public virtual fhpl[] a([NotNull] ph1F line)
		{
			double lineA = line.zY6o;
			double lineB = line.tY6X;
			double lineC = line.OY6K;
			double centerX = VVRD.X;
			double centerY = VVRD.Y;
			// With A zero the line is horizontal at y = -C/B and is solved for x as above. If B is
			// also zero, the division is by zero.
			if (line.zY6o == 0.0) {
				double lineY = -lineC / lineB;
				double linear = -2.0 * centerX;
				double constant = (lineC / lineB + centerY) * (lineC / lineB + centerY) - PVR8 * PVR8 + centerX * centerX;
				double discriminant = linear * linear / 4.0 - constant;
				if (discriminant < 0.0) {
					return null;
				} else if (discriminant == 0.0) {
					double pointX = -linear / 2.0;
					return new fhpl[] { new fhpl(pointX, lineY) };
				}
				fhpl[] array = new fhpl[2];
				discriminant = System.Math.Sqrt(discriminant);
				double resultX = -linear / 2.0 - discriminant;
				array[0] = new fhpl(resultX, lineY);
				resultX = -linear / 2.0 + discriminant;
				array[1] = new fhpl(resultX, lineY);
				return array;
			}
			// Substitutes x = -(B·y + C)/A and divides by factor = 1 + B²/A², which makes the
			// quadratic in y monic. Each root's x then comes back from the line equation, with the
			// smaller y first.
			double factor = 1.0 + lineB * lineB / (lineA * lineA);
			double linearY = ((2.0 * lineB * lineC + 2.0 * lineB * lineA * centerX) / (lineA * lineA) - 2.0 * centerY) / factor;
			double constantY = (lineC * lineC / (lineA * lineA) + 2.0 * lineC * centerX / lineA + centerX * centerX + centerY * centerY - PVR8 * PVR8) / factor;
			double discriminantY = linearY * linearY / 4.0 - constantY;
			if (discriminantY < 0.0) {
				return null;
			} else if (discriminantY == 0.0) {
				double singleY = -linearY / 2.0;
				double singleX = (-lineB * singleY - lineC) / lineA;
				return new fhpl[] { new fhpl(singleX, singleY) };
			}
			discriminantY = System.Math.Sqrt(discriminantY);
			double pointY = -linearY / 2.0 - discriminantY;
			double pointX2 = (-lineB * pointY - lineC) / lineA;
			fhpl[] array2 = new fhpl[2];
			array2[0] = new fhpl(pointX2, pointY);
			pointY = -linearY / 2.0 + discriminantY;
			pointX2 = (-lineB * pointY - lineC) / lineA;
			array2[1] = new fhpl(pointX2, pointY);
			return array2;
		}

		/// <summary>
		/// Collects crossings of the four edge lines of the rectangle at origin with the given
		/// size. Top and bottom hits are kept when their X lies within the width, and side hits
		/// when their Y lies within the height. Returns null when nothing remains.
		/// </summary>
		[CanBeNull]
		public virtual fhpl[] a([NotNull] fhpl origin, [NotNull] Bhm5 size)
		{
			fhpl[] array = null;

			Lqf3 inside = new Lqf3(2);
			Lqf3 intersections = new Lqf3(4);

			fhpl[] top = this.a(origin.Y);
			if (top != null) {
				for (int i = 0; i < top.Length; i++) {
					intersections.Add(top[i]);
				}
			}

			fhpl[] bottom = this.a(origin.Y + size.Height);
			if (bottom != null) {
				for (int i = 0; i < bottom.Length; i++) {
					intersections.Add(bottom[i]);
				}
			}

			IIterator horizontalCursor = intersections.ri();
			while (horizontalCursor.HasNext()) {
				fhpl point = (fhpl)horizontalCursor.Next();
				if (point.X >= origin.X && point.X <= origin.X + size.Width) {
					inside.Add(point);
				}
			}

			Lqf3 verticalIntersections = new Lqf3(4);

			fhpl[] left = this.b(origin.X);
			if (left != null) {
				for (int i = 0; i < left.Length; i++) {
					verticalIntersections.Add(left[i]);
				}
			}

			fhpl[] right = this.b(origin.X + size.Width);
			if (right != null) {
				for (int i = 0; i < right.Length; i++) {
					verticalIntersections.Add(right[i]);
				}
			}

			IIterator verticalCursor = verticalIntersections.ri();
			while (verticalCursor.HasNext()) {
				fhpl point = (fhpl)verticalCursor.Next();
				if (point.Y >= origin.Y && point.Y <= origin.Y + size.Height) {
					inside.Add(point);
				}
			}

			if (inside.get_Count() != 0) {
				array = new fhpl[inside.get_Count()];
				// Two points are ordered by nhpx.JhpX of each point's angle against the negated
				// angle of the rectangle's center. All angles come from nhpx.Angle, measured from
				// the x axis for position vectors.
				if (inside.get_Count() == 2) {
					fhpl first = (fhpl)inside.get_Item(0);
					fhpl second = (fhpl)inside.get_Item(1);
					nhpx axis = new nhpx(1.0, 0.0);
					nhpx center = new nhpx(origin.X + size.Width / 2.0, origin.Y + size.Height / 2.0);
					nhpx firstVector = new nhpx(first.X, first.Y);
					nhpx secondVector = new nhpx(second.X, second.Y);
					double centerAngle = nhpx.Angle(axis, center);
					double firstAngle = nhpx.Angle(axis, firstVector);
					double secondAngle = nhpx.Angle(axis, secondVector);
					if (nhpx.JhpX(firstAngle, -centerAngle) < nhpx.JhpX(secondAngle, -centerAngle)) {
						array[0] = first;
						array[1] = second;
					} else {
						array[0] = second;
						array[1] = first;
					}
				} else {
					// Any other count keeps the order of collection: top, bottom, left, then
					// right.
					int l = 0;
					int count = inside.get_Count();
					while (l < count) {
						array[l] = (fhpl)inside.get_Item(l);
						l++;
					}
				}
			}

			return array;
		}

		public override bool Equals([CanBeNull] object o)
		{
			if (this == o) return true;
			if (!(o is DVRa)) return false;

			DVRa c = (DVRa)o;

			// Equality needs an exact radius match and an equal center; no tolerance applies.
			if (c.PVR8 != this.PVR8) return false;

			return c.VVRD.Equals(this.VVRD);
		}

		public override int GetHashCode()
		{
			// Mixes the center's hash with gqw7.f of the radius. Circles that are Equal share a
			// hash.
			return VVRD.GetHashCode() ^ (int)gqw7.f(PVR8);
		}

		public virtual int CompareTo([NotNull] object o)
		{
			// Orders by the center's rhp3, then LhpO, then radius. A non-DVRa argument throws on
			// the cast.
			DVRa c = (DVRa)o;
			if (this.VVRD.rhp3 < c.VVRD.rhp3) { return -1; }
			else if (this.VVRD.rhp3 > c.VVRD.rhp3) { return 1; }
			else if (this.VVRD.LhpO < c.VVRD.LhpO) { return -1; }
			else if (this.VVRD.LhpO > c.VVRD.LhpO) { return 1; }
			else if (this.PVR8 < c.PVR8) { return -1; }
			else if (this.PVR8 > c.PVR8) { return 1; }
			else { return 0; } // Don't use subtraction, potential overflow problem.
		}
	}
}
