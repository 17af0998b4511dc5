/*
 * Computes a group node's bounds: it takes the base result, grows it to a minimum width and
 * height, then combines it through DqDb.zqDM with the span of the node's columns and rows. The
 * minimum comes from a data provider looked up by key for that node when one yields a value, else
 * from the stored width and height. The alignment factors, each limited to 0 to 1, decide which
 * side the growth goes to.
 */
using System;

namespace qAP9
{
	public class dVl0 : DAvm
	{
		private object minSizeKey;
		private double minimumWidth;
		private double minimumHeight;
		public dVl0() : this((object)LlQv.YlQb)
		{
		}
		/// <summary>
		/// The default 0.5 splits any growth evenly between both sides.
		/// </summary>
		private double xAlignment = 0.5;
		private double yAlignment = 0.5;
		public dVl0([CanBeNull] object minSizeDataProviderKey) : base(null, null)
		{
			minSizeKey = minSizeDataProviderKey;
		}

		[NotNull]
		public override DqDb mjMG([NotNull] LqyC graph, [NotNull] rAp6 groupNode, [NotNull] Cqsf children)
		{
			double minWidth = minimumWidth;
			double minHeight = minimumHeight;
			if (minSizeKey != null)
			{
				IDataProvider minSizeProvider = graph.ijb7(minSizeKey);
				if (minSizeProvider != null)
				{
					// A per-node size overrides the stored minimum; a missing provider or a null
					// value keeps the stored one.
					Bhm5 minSize = (Bhm5)minSizeProvider.Get(groupNode);
					if (minSize != null)
					{
						minWidth = minSize.EhmX;
						minHeight = minSize.rhmJ;
					}
				}
			}
			DqDb bounds = base.mjMG(graph, groupNode, children);
			double x = bounds.X;
			double y = bounds.Y;
			double width = bounds.Aj2A;
			double height = bounds.Vj2V;
			if (width < minWidth)
			{
				double missing = minWidth - width;
				// Example: width 80, minimum 100, alignment 0.5 gives missing 20 and shift 10, so
				// x moves left 10 and width becomes 100; alignment 0 keeps the left edge fixed, 1
				// the right edge.
				double shift = xAlignment * missing;
				x -= shift;
				width = minWidth;
			}
			if (height < minHeight)
			{
				double missing = minHeight - height;
				double shift = yAlignment * missing;
				y -= shift;
				height = minHeight;
			}
			bounds.Mjsp(x, y, width, height);
			IDataProvider gridProvider = graph.ijb7(Qlmf.nlmS);
			if (gridProvider != null)
			{
				TlzK grid = (TlzK)gridProvider.Get(groupNode);
				if (grid != null)
				{
					// Start values are set so the first column or row replaces them.
					double minX = double.MaxValue;
					double maxX = double.MinValue;
					double maxY = double.MinValue;
					double minY = double.MaxValue;
					IIterator columnCursor = grid.DYFa().b();
					while (columnCursor.HasNext())
					{
						alzP column = (alzP)columnCursor.Next();
						minX = Math.Min(minX, column.IYFi());
						maxX = Math.Max(maxX, column.IYFi() + column.wYFT());
					}
					IIterator rowCursor = grid.eYFs().b();
					while (rowCursor.HasNext())
					{
						zhHu row = (zhHu)rowCursor.Next();
						minY = Math.Min(minY, row.IYFi());
						maxY = Math.Max(maxY, row.IYFi() + row.aYTj());
					}
					// Spans from the smallest start to the largest start plus extent over all
					// columns and rows.
					DqDb gridBounds = new DqDb(minX, minY, maxX - minX, maxY - minY);
					DqDb.zqDM(bounds, gridBounds, bounds);
				}
			}
			return bounds;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double yjxs()
		{
			return xAlignment;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void Kjxa(double alignment)
		{
			// Written as a negation so NaN, which fails both comparisons, is rejected too.
			if (!(alignment >= 0.0 && alignment <= 1.0))
			{
				throw new ArgumentException("xAlignment must be between 0 and 1. Given alignment is: " + alignment);
			}
			xAlignment = alignment;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double cjx8()
		{
			return yAlignment;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void bjxI(double alignment)
		{
			if (!(alignment >= 0.0 && alignment <= 1.0))
			{
				throw new ArgumentException("yAlignment must be between 0 and 1. Given alignment is: " + alignment);
			}
			yAlignment = alignment;
		}

		[CanBeNull]
		public virtual object Wjxf
		{
			get
			{
				return minSizeKey;
			}
			set
			{
				minSizeKey = value;
			}
		}

		[NotNull]
		public virtual Bhm5 fjxy
		{
			get
			{
				// Returns a new object, so changing it does not alter this instance.
				return new Bhm5(minimumWidth, minimumHeight);
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentException("The given minimum size is null.");
				}
				minimumWidth = value.EhmX;
				minimumHeight = value.rhmJ;
			}
		}
	}
}
