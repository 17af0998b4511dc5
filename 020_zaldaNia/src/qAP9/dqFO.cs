/*
 * Collects the labels placed at one end of an edge next to its owner node, sorts them into a
 * centered group and two side groups, and computes a packed arrangement for them. The constructor
 * derives a direction from the edge style and end, then builds the groups and a cache of three
 * layouts. Adding a label records its inverted flag, passes it to the label handler with the
 * direction, invalidates the cached layouts and files it into a group. Layouts are arranged lazily
 * on first query and reused until reset. Placing the group stores its offset from the node center
 * and moves every label by its layout position.
 */
using System;
using zaldaNia.Algorithms;

namespace qAP9
{
	internal class dqFO
	{
		/// <summary>
		/// Set by a(x, y) as the placed position minus the owner's center, so it is stored relative
		/// to the node.
		/// </summary>
		private double offsetX;

		private double offsetY;

		/// <summary>
		/// Replaced with a new instance rather than edited when regrouping or changing direction,
		/// because the side a label lands on is fixed when it is added.
		/// </summary>
		private dqFO.LabelGroups labelGroups;

		private readonly LqyC graph;

		private readonly rAp6 owner;

		private readonly zaldaNia.Algorithms.Edge edge;

		private fhpl referencePoint;

		/// <summary>
		/// Chooses the layout in LayoutCache.Current: 0 or 2 select the centered layout, 3 the
		/// first side layout, and any other value the second side layout.
		/// </summary>
		private sbyte placementMode;

		private hqSe direction;

		private readonly NAB6 labelHandler;

		private dqFO.LayoutCache layoutCache;

		private bool registered;

		/// <summary>
		/// Once a(bool) sets this, nothing here clears it; it changes how LabelGroups.Add picks a
		/// side for non-vertical directions.
		/// </summary>
		private bool separateSides;

		private readonly bool atSource;

		/// <summary>
		/// Per-label inverted flag, read again when the direction changes and when a label is
		/// sorted into a side group.
		/// </summary>
		private readonly CAMh invertedLabels;

		private bool enabled = true;

		/// <summary>
		/// All four insets are zero, so the inset terms in the bounds calculations add nothing.
		/// </summary>
		private static readonly Insets NoInsets = new Insets(0.0, 0.0, 0.0, 0.0);

		/// <summary>
		/// The direction must be set before the groups, whose mirrored flag depends on it, and
		/// invertedLabels must exist before the first label is added, because adding both writes
		/// and reads it.
		/// </summary>
		internal dqFO(YlAN label, rAp6 node, zaldaNia.Algorithms.Edge edge, LqyC graph, pVhg styles, bool atSource)
		{
			this.graph = graph;
			this.edge = edge;
			this.owner = node;
			this.atSource = atSource;
			this.labelHandler = KqGK.c(graph);
			EqhX style = styles.Ajgf(edge);
			this.direction = dqFO.DetermineDirection(edge, style, atSource);
			this.labelGroups = new dqFO.LabelGroups(this, object.ReferenceEquals(this.direction, hqSe.cqSx));
			this.layoutCache = new dqFO.LayoutCache(this, style);
			this.invertedLabels = uhOT.ehOg();
			if (label != null)
			{
				this.b(label);
			}
		}

		/// <summary>
		/// Edges where gAy7() is false take the choice from njtM(); otherwise the source or target
		/// end style decides, and a missing end style yields nqSg.
		/// </summary>
		private static hqSe DetermineDirection(zaldaNia.Algorithms.Edge edge, EqhX style, bool atSource)
		{
			if (!edge.gAy7())
			{
				return style.njtM() ? hqSe.cqSx : hqSe.nqSg;
			}
			if (atSource)
			{
				return (style.yjt7() != null && style.yjt7().JjIa()) ? hqSe.cqSx : hqSe.nqSg;
			}
			return (style.yjtk() != null && style.yjtk().XjI8()) ? hqSe.cqSx : hqSe.nqSg;
		}

		public virtual bool b()
		{
			return this.labelGroups.mirrored;
		}

		public virtual bool c()
		{
			return this.atSource;
		}

		public virtual zaldaNia.Algorithms.Edge d()
		{
			return this.edge;
		}

		public virtual rAp6 e()
		{
			return this.owner;
		}

		/// <summary>
		/// Like g, h and i, this may arrange the current layout first if the cache was reset.
		/// </summary>
		public virtual double f()
		{
			return this.layoutCache.Current().Bounds().Width;
		}

		public virtual double g()
		{
			return this.layoutCache.Current().LeadingExtent();
		}

		public virtual double h()
		{
			return this.layoutCache.Current().TrailingExtent();
		}

		public virtual double i()
		{
			return this.layoutCache.Current().Bounds().Height;
		}

		public virtual sbyte j()
		{
			return this.placementMode;
		}

		public virtual void a(sbyte mode)
		{
			this.placementMode = mode;
		}

		public virtual int Kj26()
		{
			return this.labelGroups.Count();
		}

		public virtual IIterator fjbI()
		{
			return this.labelGroups.Labels();
		}

		public virtual void b(YlAN label)
		{
			this.a(label, false);
		}

		/// <summary>
		/// The inverted flag is stored before Add, because Add reads it to choose the side; an
		/// inverted label gets the direction's HqSk value instead of the direction itself.
		/// </summary>
		public virtual void a(YlAN label, bool inverted)
		{
			this.invertedLabels.SetBool(label, inverted);
			this.labelHandler.cjMW(this.graph, label, inverted ? this.direction.HqSk : this.direction);
			this.layoutCache.Reset();
			this.labelGroups.Add(label);
		}

		/// <summary>
		/// Rebuilds the groups with the mirrored flag flipped, re-adding labels in their original
		/// order, then drops the cached layouts since the side groups changed.
		/// </summary>
		private void Regroup()
		{
			qqOh allLabels = this.labelGroups.all;
			this.labelGroups = new dqFO.LabelGroups(this, !this.labelGroups.mirrored);
			for (HhGx cell = allLabels.kqOD; cell != null; cell = cell.ShGg())
			{
				this.labelGroups.Add((YlAN)cell.AhGX);
			}
			this.layoutCache.Reset();
		}

		/// <summary>
		/// Example: node center (100, 50), group placed at (120, 40) and a label at layout position
		/// (5, 2); the offset becomes (20, -10) and the label is moved to (25, -8). Because layout
		/// positions start at the bounds' top-left, (x, y) is that corner.
		/// </summary>
		public virtual void a(double x, double y)
		{
			fhpl center = this.graph.JjK9(this.owner);
			this.offsetX = x - center.X;
			this.offsetY = y - center.Y;
			dqFO.LabelLayout layout = this.layoutCache.Current();
			IIterator labels = this.labelGroups.Labels();
			while (labels.HasNext())
			{
				YlAN label = (YlAN)labels.Next();
				fhpl position = layout.Position(label);
				label.Hje1(x + position.X - center.X, y + position.Y - center.Y);
			}
		}

		public virtual double m()
		{
			return this.offsetX;
		}

		public virtual double n()
		{
			return this.offsetY;
		}

		public virtual fhpl o()
		{
			return this.referencePoint;
		}

		/// <summary>
		/// Stored relative to the owner's center, like the offsets.
		/// </summary>
		public virtual void a(fhpl location)
		{
			fhpl center = this.graph.JjK9(this.owner);
			this.referencePoint = new fhpl(location.X - center.X, location.Y - center.Y);
		}

		/// <summary>
		/// Gap between a side label and the edge: 0 unless Ujfc or Gjf5 holds, otherwise ejf0
		/// clamped at zero, so -4 gives 0 and 6 gives 6.
		/// </summary>
		internal static double a(YlAN label)
		{
			YlRY style = label.mj2H;
			if (!style.Ujfc() && !style.Gjf5())
			{
				return 0.0;
			}
			return Math.Max(0.0, style.ejf0());
		}

		/// <summary>
		/// Registers under the owner node and remembers that it did so, which p reports.
		/// </summary>
		public virtual void a(KqGK registry)
		{
			registry.a(this.e(), this);
			this.registered = true;
		}

		public virtual bool p()
		{
			return this.registered;
		}

		/// <summary>
		/// Labels are first passed to QjMX, then handed back with the new direction, keeping each
		/// label's inverted choice. The groups are rebuilt with the same mirrored flag because
		/// Add's side choice depends on direction.Vertical.
		/// </summary>
		public virtual void a(hqSe newDirection)
		{
			this.NjeW();
			this.direction = newDirection;
			IIterator labels = this.labelGroups.Labels();
			while (labels.HasNext())
			{
				YlAN label = (YlAN)labels.Next();
				bool inverted = this.invertedLabels.GetBool(label);
				this.labelHandler.cjMW(this.graph, label, inverted ? newDirection.HqSk : newDirection);
			}
			qqOh allLabels = this.labelGroups.all;
			this.labelGroups = new dqFO.LabelGroups(this, this.labelGroups.mirrored);
			for (HhGx cell = allLabels.kqOD; cell != null; cell = cell.ShGg())
			{
				this.labelGroups.Add((YlAN)cell.AhGX);
			}
			this.layoutCache.Reset();
		}

		public virtual void NjeW()
		{
			IIterator labels = this.labelGroups.Labels();
			while (labels.HasNext())
			{
				this.labelHandler.QjMX(this.graph, (YlAN)labels.Next());
			}
		}

		/// <summary>
		/// Passing false only marks sides as separate; labels already grouped keep their sides
		/// until the next regroup or direction change.
		/// </summary>
		public virtual void a(bool regroup)
		{
			this.separateSides = true;
			if (regroup)
			{
				this.Regroup();
			}
		}

		/// <summary>
		/// Passes every label to GjMJ, then marks this group disabled, which s reports.
		/// </summary>
		public virtual void DjeX()
		{
			IIterator labels = this.labelGroups.Labels();
			while (labels.HasNext())
			{
				YlAN label = (YlAN)labels.Next();
				this.labelHandler.GjMJ(label);
			}
			this.enabled = false;
		}

		public virtual bool s()
		{
			return this.enabled;
		}

		/// <summary>
		/// Holds one instance of each layout with its own validity flag, so switching placement
		/// mode reuses an already arranged layout.
		/// </summary>
		private class LayoutCache
		{
			public LayoutCache(dqFO parent, EqhX style)
			{
				this.parent = parent;
				double thickness = style.Thickness;
				this.centeredLayout = new dqFO.CenteredLayout(thickness);
				this.firstSideLayout = new dqFO.SideLayout(thickness, true, this.parent.c());
				this.secondSideLayout = new dqFO.SideLayout(thickness, false, this.parent.atSource);
			}

			public virtual dqFO.LabelLayout Current()
			{
				if (this.parent.placementMode == 0 || this.parent.placementMode == 2)
				{
					if (!this.centeredValid)
					{
						this.centeredLayout.Arrange(this.parent.labelGroups);
						this.centeredValid = true;
					}
					return this.centeredLayout;
				}
				if (this.parent.placementMode == 3)
				{
					if (!this.firstSideValid)
					{
						this.firstSideLayout.Arrange(this.parent.labelGroups);
						this.firstSideValid = true;
					}
					return this.firstSideLayout;
				}
				if (!this.secondSideValid)
				{
					this.secondSideLayout.Arrange(this.parent.labelGroups);
					this.secondSideValid = true;
				}
				return this.secondSideLayout;
			}

			/// <summary>
			/// Must run after any change to labels or groups; otherwise Current would return
			/// positions for the old grouping.
			/// </summary>
			public virtual void Reset()
			{
				this.centeredValid = false;
				this.firstSideValid = false;
				this.secondSideValid = false;
			}

			private dqFO.LabelLayout centeredLayout;

			private dqFO.LabelLayout firstSideLayout;

			private dqFO.LabelLayout secondSideLayout;

			private bool centeredValid;

			private bool firstSideValid;

			private bool secondSideValid;

			private readonly dqFO parent;
		}

		/// <summary>
		/// After Arrange, positions are relative to the bounds' top-left corner, and the extents
		/// give how far the bounds reach on each side of the edge line.
		/// </summary>
		private abstract class LabelLayout
		{
			public LabelLayout(double thickness)
			{
				this.positions = uhOT.ehOg();
				this.thickness = thickness;
			}

			public virtual fhpl Position(YlAN label)
			{
				return (fhpl)this.positions.Get(label);
			}

			public virtual Bhm5 Bounds()
			{
				return this.bounds;
			}

			public virtual double LeadingExtent()
			{
				return this.leadingExtent;
			}

			public virtual double TrailingExtent()
			{
				return this.trailingExtent;
			}

			internal abstract void Arrange(dqFO.LabelGroups groups);

			protected vAxE bounds;

			protected CAMh positions;

			protected double leadingExtent;

			protected double trailingExtent;

			protected double thickness;
		}

		private class SideLayout : dqFO.LabelLayout
		{
			public SideLayout(double thickness, bool primarySide, bool atSource) : base(thickness)
			{
				this.primarySide = primarySide;
				this.atSource = atSource;
			}

			/// <summary>
			/// Decides which side group goes above the edge: when primarySide differs from
			/// atSource, the positive side goes above.
			/// </summary>
			private bool IsSwapped()
			{
				return this.primarySide != this.atSource;
			}

			/// <summary>
			/// Labels run along the x axis with a 3.0 gap. Example: thickness 2, a centered label
			/// 10x6, one below 8x4 and one above 5x4, both with gap 0. Centered y = -3 and along =
			/// 13; below y = 1 and along = 24; above y = -5 and aboveAlong = 21. Width = 24 - 3 =
			/// 21, bounds (0, -5, 21, 10), both extents 5, and all positions shift down by 5.
			/// </summary>
			internal override void Arrange(dqFO.LabelGroups groups)
			{
				double halfThickness = this.thickness * 0.5;
				// Starting from the edge's half-thickness keeps the edge line inside the bounds
				// even when all labels are small.
				double top = -halfThickness;
				double bottom = halfThickness;
				double along = 0.0;
				double baseline = 0.0;
				WVYw cursor = groups.Centered().Cursor();
				while (cursor.vj5N())
				{
					YlAN label = (YlAN)cursor.sj55;
					double y = baseline - label.Vj2V * 0.5;
					fhpl position = new fhpl(along, y);
					top = Math.Min(top, y);
					bottom = Math.Max(bottom, y + label.Vj2V);
					this.positions.Set(label, position);
					along += label.Aj2A + 3.0;
					cursor.fj57();
				}
				qqOh aboveLabels = this.IsSwapped() ? groups.PositiveSide() : groups.NegativeSide();
				qqOh belowLabels = this.IsSwapped() ? groups.NegativeSide() : groups.PositiveSide();
				// The above run starts where the below run starts, right after the centered
				// labels, so the two rows overlap along the edge instead of following each other.
				double aboveAlong = along;
				WVYw belowCursor = belowLabels.Cursor();
				while (belowCursor.vj5N())
				{
					YlAN label = (YlAN)belowCursor.sj55;
					double y = baseline + dqFO.a(label) + halfThickness;
					fhpl position = new fhpl(along, y);
					bottom = Math.Max(bottom, y + label.Vj2V);
					this.positions.Set(label, position);
					along += label.Aj2A + 3.0;
					belowCursor.fj57();
				}
				WVYw aboveCursor = aboveLabels.Cursor();
				while (aboveCursor.vj5N())
				{
					YlAN label = (YlAN)aboveCursor.sj55;
					double y = baseline - label.Vj2V - dqFO.a(label) - halfThickness;
					fhpl position = new fhpl(aboveAlong, y);
					top = Math.Min(top, y);
					this.positions.Set(label, position);
					aboveAlong += label.Aj2A + 3.0;
					aboveCursor.fj57();
				}
				// Subtracts the trailing 3.0 gap added after the last label of the longer run.
				double width = Math.Max(along, aboveAlong) - 3.0 + dqFO.NoInsets.Right;
				this.bounds = new vAxE(-dqFO.NoInsets.Left, top - dqFO.NoInsets.Top, width, bottom - top + dqFO.NoInsets.Top + dqFO.NoInsets.Bottom);
				this.leadingExtent = Math.Abs(this.bounds.Y);
				this.trailingExtent = this.bounds.Y + this.bounds.Height;
				double originX = this.bounds.X;
				double originY = this.bounds.Y;
				// Shifts every position so the bounds' top-left becomes the origin, which a(x, y)
				// relies on.
				IIterator labels = groups.Labels();
				while (labels.HasNext())
				{
					YlAN label = (YlAN)labels.Next();
					fhpl position = (fhpl)this.positions.Get(label);
					fhpl shifted = new fhpl(position.X - originX, position.Y - originY);
					this.positions.Set(label, shifted);
				}
			}

			private readonly bool primarySide;

			private readonly bool atSource;
		}

		private class CenteredLayout : dqFO.LabelLayout
		{
			public CenteredLayout(double thickness) : base(thickness)
			{
			}

			/// <summary>
			/// Mirror of SideLayout with the axes swapped: labels stack downward, negative side to
			/// the left of the edge and positive to the right. Example: thickness 2, a left label
			/// 6x4 with gap 1 gets x = -8 and along = 7; a right label 5x3 with gap 0 gets x = 1
			/// and right = 6. Height = 7 - 3 = 4, bounds (-8, 0, 14, 4).
			/// </summary>
			internal override void Arrange(dqFO.LabelGroups groups)
			{
				double halfThickness = this.thickness * 0.5;
				double left = -halfThickness;
				double right = halfThickness;
				double along = 0.0;
				double baseline = 0.0;
				WVYw cursor = groups.Centered().Cursor();
				while (cursor.vj5N())
				{
					YlAN label = (YlAN)cursor.sj55;
					double x = baseline - label.Aj2A * 0.5;
					fhpl position = new fhpl(x, along);
					left = Math.Min(left, x);
					right = Math.Max(right, x + label.Aj2A);
					this.positions.Set(label, position);
					along += label.Vj2V + 3.0;
					cursor.fj57();
				}
				// The right column starts at the same y as the left column.
				double rightAlong = along;
				WVYw leftCursor = groups.NegativeSide().Cursor();
				while (leftCursor.vj5N())
				{
					YlAN label = (YlAN)leftCursor.sj55;
					double x = baseline - label.Aj2A - dqFO.a(label) - halfThickness;
					fhpl position = new fhpl(x, along);
					left = Math.Min(left, x);
					this.positions.Set(label, position);
					along += label.Vj2V + 3.0;
					leftCursor.fj57();
				}
				WVYw rightCursor = groups.PositiveSide().Cursor();
				while (rightCursor.vj5N())
				{
					YlAN label = (YlAN)rightCursor.sj55;
					double x = baseline + dqFO.a(label) + halfThickness;
					fhpl position = new fhpl(x, rightAlong);
					right = Math.Max(right, x + label.Aj2A);
					this.positions.Set(label, position);
					rightAlong += label.Vj2V + 3.0;
					rightCursor.fj57();
				}
				double height = Math.Max(along, rightAlong) - 3.0 + dqFO.NoInsets.Bottom;
				this.bounds = new vAxE(left - dqFO.NoInsets.Left, -dqFO.NoInsets.Top, right - left + dqFO.NoInsets.Left + dqFO.NoInsets.Right, height);
				// Here the extents measure to the left and right of the edge center, 8 and 6 in
				// the example above.
				this.leadingExtent = Math.Abs(this.bounds.X);
				this.trailingExtent = this.bounds.X + this.bounds.Width;
				double originX = this.bounds.X;
				double originY = this.bounds.Y;
				IIterator labels = groups.Labels();
				while (labels.HasNext())
				{
					YlAN label = (YlAN)labels.Next();
					fhpl position = (fhpl)this.positions.Get(label);
					fhpl shifted = new fhpl(position.X - originX, position.Y - originY);
					this.positions.Set(label, shifted);
				}
			}
		}

		private class LabelGroups
		{
			internal LabelGroups(dqFO parent, bool mirrored)
			{
				this.parent = parent;
				this.mirrored = mirrored;
				this.centered = new qqOh();
				this.positiveSide = new qqOh();
				this.negativeSide = new qqOh();
				this.all = new qqOh();
			}

			public virtual qqOh Centered()
			{
				return this.centered;
			}

			public virtual qqOh PositiveSide()
			{
				return this.positiveSide;
			}

			public virtual qqOh NegativeSide()
			{
				return this.negativeSide;
			}

			public virtual IIterator Labels()
			{
				return this.all.b();
			}

			/// <summary>
			/// Every label goes into all in add order; Ljfx labels are centered. Otherwise sameSide
			/// is compared with the inverted flag, and a mismatch sends the label to the negative
			/// side. Example: sides not separate, mirrored false, Ujfc false gives sameSide true,
			/// so a non-inverted label goes negative and an inverted one positive.
			/// </summary>
			public virtual void Add(YlAN label)
			{
				this.all.Add(label);
				YlRY style = label.mj2H;
				if (style.Ljfx())
				{
					this.centered.Add(label);
					return;
				}
				bool inverted = this.parent.invertedLabels.GetBool(label);
				bool sameSide;
				if (!this.parent.separateSides || this.parent.direction.Vertical)
				{
					sameSide = style.Ujfc() == this.mirrored;
				}
				else
				{
					sameSide = !style.Ujfc();
				}
				if (sameSide != inverted)
				{
					this.negativeSide.Add(label);
				}
				else
				{
					this.positiveSide.Add(label);
				}
			}

			public virtual int Count()
			{
				return this.all.Count;
			}

			/// <summary>
			/// Starts true only when the direction is cqSx; Regroup flips it.
			/// </summary>
			internal readonly bool mirrored;

			private readonly qqOh centered;

			private readonly qqOh positiveSide;

			private readonly qqOh negativeSide;

			internal readonly qqOh all;

			private readonly dqFO parent;
		}
	}
}
