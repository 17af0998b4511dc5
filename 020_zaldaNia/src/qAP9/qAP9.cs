/*
 * Computes candidate placements for a node next to its successors on integer grids and records the
 * chosen one. Each zA9V subclass fills row and column profiles in pjbs, marking every cell it
 * lowers with its own code from ujb8 (4, 5 or 6). It later reads the marker at the chosen cell in
 * ijbD and stores the marker and position in the DA9c context. tA9R keeps rectangular rA91 bounds
 * and moves the current point of its jl1W path to their edges. WApz pairs a DqDb element with an
 * optional data object.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
	/// <summary>
	/// Pairs a DqDb element with an optional payload; the one-argument constructor leaves the
	/// payload null.
	/// </summary>
	internal class WApz
	{
		private readonly object data;
		private readonly DqDb element;

		internal WApz(DqDb element) : this(element, null)
		{
		}

		internal WApz(DqDb element, object data)
		{
			this.element = element;
			this.data = data;
		}

		internal virtual object a()
		{
			return data;
		}

		internal virtual DqDb b()
		{
			return element;
		}
	}

	internal abstract class zA9V
	{
		/// <summary>
		/// When true, a(DA9c, rAp6, IComparer) registers nothing unless the context's data provider
		/// supplies a comparer for the node.
		/// </summary>
		private bool requireComparer;
		/// <summary>
		/// Index into the markers array for cells changed in the row profile; sA9l (default 0) is
		/// the index for the column profile.
		/// </summary>
		internal int oA9h = 1;
		internal int sA9l;

		public abstract void pjbs(rAp6 node, IntArray rowProfile, IntArray columnProfile, IntArray[] markers, DA9c context);

		public abstract void ijbD(rAp6 node, Bhm5 size, DA9c context);

		public abstract int ujb8();

		public virtual bool c()
		{
			return requireComparer;
		}

		public virtual void a(bool value)
		{
			requireComparer = value;
		}

		/// <summary>
		/// A comparer from the context's provider for this node takes precedence over the argument;
		/// zA9N passes null, so without a provided comparer null is registered unless c() is true.
		/// </summary>
		protected virtual void a(DA9c context, rAp6 node, IComparer<object> comparer)
		{
			IDataProvider provider = context.i();
			IComparer<object> providedComparer = null;
			if (provider != null && provider.Get(node) != null)
			{
				providedComparer = (IComparer<object>) provider.Get(node);
			}
			if (providedComparer == null && c())
			{
				return;
			}

			context.BjeZ().vj4U(node, null, providedComparer != null ? providedComparer : comparer);
		}

		/// <summary>
		/// Each loop lowers a contiguous run of profile entries to the given row or column and
		/// stamps this subclass's code at the same indices, stopping at the first entry already at
		/// or below the bound. Example: columnProfile values 9, 7, 3 from index column, row 5:
		/// entries become 5, 5 and the loop stops at 3.
		/// </summary>
		public virtual void mjba(int row, int column, IntArray columnProfile, IntArray rowProfile, IntArray[] markers)
		{
			for (int i = column; i < columnProfile.a() && row < columnProfile.a(i); i++)
			{
				markers[sA9l].a(i, ujb8());
				columnProfile.a(i, Math.Min(row, columnProfile.a(i)));
			}
			for (int i = row; i < rowProfile.a() && column < rowProfile.a(i); i++)
			{
				markers[oA9h].a(i, ujb8());
				rowProfile.a(i, Math.Min(column, rowProfile.a(i)));
			}
		}
	}

	/// <summary>
	/// Bounds are stored in insertion order and addressed by index; the d, e, f and g methods move
	/// the path's current point to a bound's right, left, bottom or top edge, keeping the other
	/// coordinate.
	/// </summary>
	internal abstract class tA9R
	{
		protected IList<object> CA93;
		protected jl1W fA9O;

		protected tA9R(jl1W path)
		{
			CA93 = new Lqf3();
			fA9O = path;
		}

		/// <summary>
		/// Only bounds holding at least one point are accepted, because the extent methods read
		/// point0 without a null check.
		/// </summary>
		internal virtual void c(rA91 bound)
		{
			if (!bound.a())
			{
				throw new System.ArgumentException("RoutingBound is not complete " + bound);
			}
			CA93.Add(bound);
		}

		internal virtual rA91 a(int index)
		{
			return (rA91) CA93[index];
		}

		/// <summary>
		/// An enlarged bound is a copy with margin 20; the copy constructor sets that margin rather
		/// than adding to the existing one.
		/// </summary>
		private rA91 GetBound(int index, bool enlarged)
		{
			rA91 bound = a(index);
			if (enlarged)
			{
				bound = bound.a(20);
			}
			return bound;
		}

		internal virtual int e()
		{
			return CA93.Count;
		}

		public virtual zh1E b(int index)
		{
			return CreateLowerSegment(a(index));
		}

		/// <summary>
		/// Arguments are the bound's minimum Y, the path's current Y from g() and its current X
		/// from f().
		/// </summary>
		private zh1E CreateLowerSegment(rA91 bound)
		{
			return new zh1E(bound.BjeZ(), g(), f());
		}

		public virtual zh1E c(int index)
		{
			return CreateUpperSegment(a(index));
		}

		/// <summary>
		/// Arguments are the path's current Y, the bound's maximum Y and the current X.
		/// </summary>
		private zh1E CreateUpperSegment(rA91 bound)
		{
			return new zh1E(g(), bound.Vjew(), f());
		}

		internal virtual void d(int index)
		{
			d(GetBound(index, false));
		}

		internal virtual void b(int index, bool enlarged)
		{
			d(GetBound(index, enlarged));
		}

		internal virtual void d(rA91 bound)
		{
			MoveToX(bound.d());
		}

		internal virtual void e(int index)
		{
			e(GetBound(index, false));
		}

		internal virtual void c(int index, bool enlarged)
		{
			e(GetBound(index, enlarged));
		}

		internal virtual void e(rA91 bound)
		{
			MoveToX(bound.e());
		}

		internal virtual void f(int index)
		{
			f(GetBound(index, false));
		}

		internal virtual void d(int index, bool enlarged)
		{
			f(GetBound(index, enlarged));
		}

		internal virtual void f(rA91 bound)
		{
			MoveToY(bound.BjeZ());
		}

		internal virtual void g(int index)
		{
			g(GetBound(index, false));
		}

		internal virtual void e(int index, bool enlarged)
		{
			g(GetBound(index, enlarged));
		}

		internal virtual void g(rA91 bound)
		{
			MoveToY(bound.Vjew());
		}

		/// <summary>
		/// f() supplies X and g() supplies Y, as the two move helpers show.
		/// </summary>
		private void MoveToY(double y)
		{
			fA9O.sjSF(f(), y);
		}

		private void MoveToX(double x)
		{
			fA9O.sjSF(x, g());
		}

		protected virtual double f()
		{
			return fA9O.hjS2();
		}

		protected virtual double g()
		{
			return fA9O.EjSb();
		}

		/// <summary>
		/// Holds up to two points plus a margin; every extent widens the points' box by the margin
		/// on each side.
		/// </summary>
		internal class rA91
		{
			private fhpl point0;
			private fhpl point1;
			private double margin;

			internal rA91()
			{
			}

			internal rA91(rA91 other, double margin)
			{
				this.margin = margin;
				point0 = other.point0;
				point1 = other.point1;
			}

			internal rA91(fhpl first, fhpl second)
			{
				point0 = first;
				point1 = second;
			}

			internal rA91(fhpl first)
			{
				point0 = first;
			}

			/// <summary>
			/// Fills point0 first and ignores a repeat of point0; a third distinct point throws, as
			/// does a repeat of point1, since only point0 is checked for equality.
			/// </summary>
			internal virtual void a(fhpl point)
			{
				if (point0 == null)
				{
					point0 = point;
					return;
				}
				if (point0.Equals(point))
				{
					return;
				}
				if (point1 != null)
				{
					throw new System.InvalidOperationException("RoutingBound still has two points assigned");
				}
				point1 = point;
			}

			internal virtual rA91 a(double margin)
			{
				return new rA91(this, margin);
			}

			internal virtual bool a()
			{
				return point0 != null;
			}

			internal virtual double b()
			{
				return margin;
			}

			/// <summary>
			/// Example: points (0,0) and (10,4) with margin 20 give X from -20 to 30 (width 50) and
			/// Y from -20 to 24 (height 44).
			/// </summary>
			internal virtual double c()
			{
				return d() - e();
			}

			internal virtual double d()
			{
				if (point1 == null)
				{
					return point0.X + margin;
				}
				return Math.Max(point0.X + margin, point1.X + margin);
			}

			internal virtual double e()
			{
				if (point1 == null)
				{
					return point0.X - margin;
				}
				return Math.Min(point0.X - margin, point1.X - margin);
			}

			internal virtual double f()
			{
				return Vjew() - BjeZ();
			}

			internal virtual double Vjew()
			{
				if (point1 == null)
				{
					return point0.Y + margin;
				}
				return Math.Max(point0.Y + margin, point1.Y + margin);
			}

			internal virtual double BjeZ()
			{
				if (point1 == null)
				{
					return point0.Y - margin;
				}
				return Math.Min(point0.Y - margin, point1.Y - margin);
			}

			internal virtual fhpl i()
			{
				return point1;
			}

			internal virtual fhpl sj2T()
			{
				return point0;
			}

			/// <summary>
			/// Compares points only, so an enlarged copy equals its source; GetHashCode likewise
			/// ignores the margin, keeping the two consistent.
			/// </summary>
			public override bool Equals(object obj)
			{
				if (this == obj)
				{
					return true;
				}
				if (obj == null)
				{
					return false;
				}
				if (GetType() != obj.GetType())
				{
					return false;
				}
				rA91 other = (rA91) obj;
				if (point0 == null ? other.point0 != null : !point0.Equals(other.point0))
				{
					return false;
				}
				return !(point1 == null ? other.point1 != null : !point1.Equals(other.point1));
			}

			public override int GetHashCode()
			{
				int hash = point0 != null ? point0.GetHashCode() : 0;
				hash = 29 * hash + (point1 != null ? point1.GetHashCode() : 0);
				return hash;
			}

			public override string ToString()
			{
				return "RoutingBound{point0=" + point0 + ", point1=" + point1 + " | width=" + c() + ", height=" + f() + "}";
			}
		}

		/// <summary>
		/// Routing for one edge: the first bound is a copy of the start point that KAFY.iAFu
		/// derives from the layout and the graph's value for the edge.
		/// </summary>
		internal class pA9U : tA9R
		{
			private fhpl startPoint;
			private RAY7 targetPoints;
			private bool targetPointsAppended;

			internal pA9U(KAFY.Ql1F layout, LqyC graph, Edge edge, jl1W path) : base(path)
			{
				targetPoints = graph.Pj2h(edge);
				targetPoints.tjeT();
				startPoint = KAFY.iAFu(layout, graph.ajbS(edge));

				rA91 bound = new rA91();
				bound.a(new fhpl(startPoint.X, startPoint.Y));
				c(bound);
			}

			internal virtual fhpl a()
			{
				return startPoint;
			}

			/// <summary>
			/// Target points can be appended once per instance; a second call throws, so d() also
			/// works only once.
			/// </summary>
			internal virtual void b()
			{
				if (targetPointsAppended)
				{
					throw new System.InvalidOperationException("TargetPoints already have beend appended");
				}
				fA9O.WjSr();
				fA9O.njSC().plpr(targetPoints);
				targetPointsAppended = true;
			}

			public virtual void c()
			{
				fA9O.sjSF(startPoint.X, startPoint.Y);
			}

			/// <summary>
			/// Moves to the start, appends the targets, then calls ljSd and WjSr on the path.
			/// </summary>
			public virtual void d()
			{
				c();
				b();
				fA9O.ljSd();
				fA9O.WjSr();
			}
		}

		internal class VA96 : tA9R
		{
			internal VA96() : base(null)
			{
			}

			/// <summary>
			/// Each bound spans two corner points of one jl1W; moves act on the second path.
			/// </summary>
			internal VA96(jl1W first, jl1W second) : base(second)
			{
				rA91 bound = new rA91();
				bound.a(new fhpl(first.KjSN(), first.rjS7()));
				bound.a(new fhpl(first.PjSM(), first.PjSi()));
				c(bound);

				bound = new rA91();
				bound.a(new fhpl(second.KjSN(), second.rjS7()));
				bound.a(new fhpl(second.PjSM(), second.PjSi()));
				c(bound);
			}
		}
	}

	/// <summary>
	/// Places the node against the profiles of a temporary dummy node that takes over the edges of
	/// successors not flagged by the tlPe.DlPb provider. Code 4.
	/// </summary>
	internal class lA9v : zA9V
	{
		private rAp6 dummyNode;
		private rAp6 currentNode;
		private DA9c context;
		private IDataProvider excludedNodes;

		/// <summary>
		/// Nothing happens when the provider is absent. The successor array is filled after the
		/// dummy is attached, so Arrange skips the dummy if it appears there.
		/// </summary>
		public override void pjbs(rAp6 node, IntArray rowProfile, IntArray columnProfile, IntArray[] markers, DA9c context)
		{
			this.context = context;
			currentNode = node;
			// Replaces any provider set through a(IDataProvider), so that setter's value does not
			// survive this call.
			excludedNodes = context.Vjew().ijb7(tlPe.DlPb);
			if (AddDummyNode(node.LApb()))
			{
				rAp6[] successors = new rAp6[node.XApW()];
				int index = 0;
				for (gqJh cursor = node.LApb(); cursor.vj5N(); cursor.fj57())
				{
					rAp6 successor = (rAp6)cursor.qjnJ;
					successors[index] = successor;
					index++;
				}
				Arrange(successors, rowProfile, columnProfile, markers);
				RemoveDummyNode();
			}
		}

		/// <summary>
		/// The cursor argument is consumed here. Each collected edge is reattached to start at the
		/// dummy, which is sized 1x1 at the origin and linked from the current node.
		/// </summary>
		private bool AddDummyNode(gqJh successors)
		{
			Phhn edges = new Phhn();
			if (excludedNodes == null)
			{
				return false;
			}
			for (; successors.vj5N(); successors.fj57())
			{
				rAp6 successor = successors.qjnJ;
				if (!excludedNodes.GetBool(successor))
				{
					edges.Add(successor.EApM(currentNode));
				}
			}
			zaldaNia.Algorithms.Edge[] edgeArray = edges.QhhI();
			dummyNode = context.Vjew().tjbA();
			eAYX layout = context.Vjew().OjLx(dummyNode);
			layout.Mjem(1.0d, 1.0d);
			layout.Hje1(0.0d, 0.0d);
			for (int i = 0; i < edgeArray.Length; i++)
			{
				context.Vjew().xjbG(edgeArray[i], dummyNode, edgeArray[i].Target);
			}
			context.Vjew().fjbV(currentNode, dummyNode);
			return true;
		}

		/// <summary>
		/// Scans positions from the smallest column-profile entry of the dummy's first successor.
		/// For each, it starts from that successor's row and column values, adds each real
		/// successor's offset to the row and widens the column to that successor's profile plus the
		/// node width, then marks the cell if it lies inside the grid.
		/// </summary>
		private void Arrange(rAp6[] successors, IntArray rowProfile, IntArray columnProfile, IntArray[] markers)
		{
			int start = GetStartColumn();
			Bhm5 size = context.f(currentNode);

			for (int position = start; position < context.d(); position++)
			{
				int row = GetRowAt(position);
				if (row > context.e())
				{
					continue;
				}
				// A row of 0 is replaced by the node height rounded by gqw7.a.
				if (row == 0)
				{
					row = gqw7.a(size.Height);
				}
				int column = GetColumnAt(row);
				if (column >= context.e())
				{
					continue;
				}
				for (int i = 0; i < successors.Length; i++)
				{
					rAp6 successor = successors[i];
					if (successor == dummyNode)
					{
						continue;
					}
					IntArray profile = context.c(successor);
					row += context.b(successor, position, null);
					if (row < context.d())
					{
						column = gqw7.a(Math.Max((double) column, profile.a(row) + size.Width));
					}
				}
				if (row < context.d() && column < context.e())
				{
					mjba(row, column, columnProfile, rowProfile, markers);
				}
			}
		}

		/// <summary>
		/// Row comes from the node's row profile at its rounded width and column from its column
		/// profile at that row; marker 3 additionally assigns each successor the value that the
		/// column's mapping holds for it.
		/// </summary>
		public override void ijbD(rAp6 node, Bhm5 size, DA9c context)
		{
			IntArray rows = context.d(node);
			IntArray columns = context.c(node);
			int width = gqw7.a(size.Width);
			int row = rows.a(width);
			int column = columns.a(row);
			int marker = context.e(node)[sA9l].a(column);
			context.a(node, marker);
			context.a(node, new Bhm5(column, row));
			if (marker == 3)
			{
				NqCc mapping = context.b(column, node);
				for (gqJh cursor = node.LApb(); cursor.vj5N(); cursor.fj57())
				{
					rAp6 successor = (rAp6)cursor.qjnJ;
					context.b(successor, mapping.GetInt(successor));
				}
			}
		}

		public override int ujb8()
		{
			return 4;
		}

		/// <summary>
		/// int.MaxValue in the row profile means no entry and maps to context.e(), so the caller's
		/// row &gt; e() check does not skip that position.
		/// </summary>
		private int GetRowAt(int position)
		{
			int row = 0;
			if (dummyNode.LApb().vj5N())
			{
				rAp6 successor = (rAp6)dummyNode.LApb().qjnJ;
				row = context.d(successor).a(position);
			}
			if (row != int.MaxValue)
			{
				return row;
			}
			return context.e();
		}

		/// <summary>
		/// Returns the dummy's outgoing edges to the current node, then deletes the linking edge
		/// and the dummy, undoing AddDummyNode.
		/// </summary>
		private void RemoveDummyNode()
		{
			Edge connection;
			fqJR cursor;
			if (dummyNode != null)
			{
				cursor = dummyNode.BApE(null);
			}
			else
			{
				return;
			}
			while (cursor.vj5N())
			{
				Edge edge = (Edge)cursor.SjnK;
				context.Vjew().xjbG(edge, currentNode, edge.Target);
				cursor.fj57();
			}
			connection = currentNode.MApN(dummyNode);
			context.Vjew().kjbl(connection);
			context.Vjew().ejbq(dummyNode);
		}

		/// <summary>
		/// Returns the minimum over the first dummy successor's column profile, or 0 when the dummy
		/// has no successors.
		/// </summary>
		private int GetStartColumn()
		{
			int minimum = int.MaxValue;
			if (dummyNode.LApb().vj5N())
			{
				rAp6 successor = (rAp6)dummyNode.LApb().qjnJ;
				IntArray profile = context.c(successor);
				for (int i = 0; i < profile.a(); i++)
				{
					minimum = Math.Min(minimum, profile.a(i));
				}
				return minimum;
			}
			return 0;
		}

		private int GetColumnAt(int row)
		{
			if (dummyNode.LApb().vj5N())
			{
				int column;
				rAp6 successor = (rAp6)dummyNode.LApb().qjnJ;
				column = context.c(successor).a(row);
				return column;
			}
			return 0;
		}

		public virtual void a(rAp6 node)
		{
			currentNode = node;
		}

		public virtual void a(IDataProvider provider)
		{
			excludedNodes = provider;
		}
	}

	/// <summary>
	/// Places the node against the profiles of its first successor only; at least one successor is
	/// needed, since index 0 is read unconditionally. Code 5.
	/// </summary>
	internal class eA9b : zA9V
	{
		private rAp6 node;
		private DA9c context;

		public override void pjbs(rAp6 node, IntArray rowProfile, IntArray columnProfile, IntArray[] markers, DA9c context)
		{
			this.node = node;
			this.context = context;
			rAp6[] successors = (new Cqsf(node.LApb())).Mqs4();
			Arrange(successors, rowProfile, columnProfile, markers);
			context.a(true);
		}

		/// <summary>
		/// Positions range from max(width, last primary entry) to max(width, first non-empty
		/// entry). Example: width 3, primary MaxValue, 8, 5, 2: start 3, first value 8, positions 3
		/// through 8.
		/// </summary>
		private void Arrange(rAp6[] successors, IntArray rowProfile, IntArray columnProfile, IntArray[] markers)
		{
			IntArray[] primaryProfiles = new IntArray[successors.Length];
			IntArray[] secondaryProfiles = new IntArray[successors.Length];
			context.a(successors, secondaryProfiles, primaryProfiles);
			Bhm5 size = context.f(node);
			int width = gqw7.a(size.Width);
			int height = gqw7.a(size.Height);
			IntArray primary = primaryProfiles[0];
			IntArray secondary = secondaryProfiles[0];
			int start = Math.Max(width, primary.a(primary.a() - 1));
			int firstValue = GetFirstValue(primary);
			int end = Math.Max(width, firstValue) + 1;

			for (int position = start; position < end; position++)
			{
				int row = height;
				int column = width;

				// The offset shifts the row below the node and also indexes the primary profile
				// for the column.
				int offset = context.b(successors[0], position, secondary);
				row += offset;
				if (row < context.e())
				{
					column = Math.Max(column, primary.a(offset));
				}

				// A cell is marked only when it fits the grid and its column does not exceed the
				// scanned position.
				if (row < context.e() && column < context.d() && column <= position)
				{
					mjba(row, column, columnProfile, rowProfile, markers);
				}
			}
		}

		/// <summary>
		/// Returns the first entry that is not int.MaxValue, raised to 0 if negative; 0 when every
		/// entry is empty.
		/// </summary>
		private static int GetFirstValue(IntArray profile)
		{
			int result = 0;
			for (int i = 0; i < profile.a(); i++)
			{
				if (profile.a(i) == int.MaxValue)
				{
					continue;
				}
				result = Math.Max(result, profile.a(i));
				return result;
			}
			return result;
		}

		/// <summary>
		/// The column is the rounded larger of this node's width and the width of the first node
		/// from cAp2(); the row is read from the row profile at that column.
		/// </summary>
		public override void ijbD(rAp6 node, Bhm5 size, DA9c context)
		{
			IntArray[] allMarkers = context.e(node);
			IntArray rows = context.d(node);
			Bhm5 firstSize = context.f(node.cAp2().qjnJ);
			int column = gqw7.a(Math.Max(size.Width, firstSize.Width));
			int marker = allMarkers[sA9l].a(column);
			if (marker == 3)
			{
				NqCc mapping = context.b(column, node);
				for (gqJh cursor = node.LApb(); cursor.vj5N(); cursor.fj57())
				{
					rAp6 successor = (rAp6) cursor.qjnJ;
					context.b(successor, mapping.GetInt(successor));
				}
			}
			context.a(node, marker);
			context.a(node, new Bhm5(column, rows.a(column)));
		}

		public override int ujb8()
		{
			return 5;
		}
	}

	/// <summary>
	/// Measures the node with a star layout: a center sized like the node plus one copy per
	/// successor sized by its recorded size, or its plain size when none is recorded. Code 6.
	/// </summary>
	internal class zA9N : zA9V
	{
		private DA9c context;
		private cAUo layouter;

		public virtual cAUo a()
		{
			return layouter;
		}

		public virtual void a(cAUo value)
		{
			layouter = value;
		}

		public override void pjbs(rAp6 node, IntArray rowProfile, IntArray columnProfile, IntArray[] markers, DA9c context)
		{
			this.context = context;
			LqyC graph = new vqgT();
			rAp6 center = graph.tjbA();
			Bhm5 nodeSize = context.f(node);
			graph.Mjem(center, context.b(nodeSize));
			a(context, node, null);
			rAp6[] successors = (new Cqsf(node.LApb())).Mqs4();
			int index = 0;
			for (int count = successors.Length; index < count; index++)
			{
				rAp6 successor = successors[index];
				Bhm5 successorSize = context.sj2T(successor);
				if (successorSize == null)
				{
					successorSize = context.f(successor);
				}
				rAp6 copy = graph.tjbA();

				graph.Mjem(copy, context.b(successorSize));
				graph.fjbV(center, copy);
			}
			// Uses the configured layouter, or a new WlYV when none is set.
			IlmA layout = new IlmA();
			cAUo coreLayouter;
			if (layouter == null)
			{
				coreLayouter = new WlYV();
			}
			else
			{
				coreLayouter = layouter;
			}
			layout.zj4d = coreLayouter;
			layout.ApplyLayout(graph);
			Bhm5 bounds = context.a(graph.Njax());
			int limit = context.Kj26(node);
			// Each dimension of the laid-out bounds is capped at the node's limit minus one before
			// rounding, so exactly one cell is marked.
			int row = gqw7.a(Math.Min((double)(limit - 1), bounds.rhmJ));
			int column = gqw7.a(Math.Min((double)(limit - 1), bounds.EhmX));
			mjba(row, column, columnProfile, rowProfile, markers);
			context.a(node, new Bhm5(column, row));
		}

		/// <summary>
		/// The position was already stored by pjbs, so only the marker code is recorded here.
		/// </summary>
		public override void ijbD(rAp6 node, Bhm5 size, DA9c context)
		{
			context.a(node, ujb8());
		}

		public override int ujb8()
		{
			return 6;
		}
	}
}
