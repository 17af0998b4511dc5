using System;
using System.Collections.Generic;
using IS;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Utils;

namespace zxGs
{
	/// <summary>
	/// Contains useful extension methods for <see cref="MxHz"/>
	/// </summary>
	public static class nx1A
	{
		/// <summary>
		/// Gets whether this row is the root row of its table.
		/// </summary>
		internal static bool ex1T(this uxTH row)
		{
			// A stripe counts as the root only when it has no parent and is also the root type. A
			// detached ordinary row is not a root.
			return row.x05n == null && row is JxJW.SxXM;
		}

		/// <summary>
		/// Gets whether this column is the root column of its table.
		/// </summary>
		internal static bool kx1p(this kxHu column)
		{
			return column.D0o6 == null && column is JxJW.SxXM;
		}

		/// <summary>
		/// Gets the left insets of this stripe.
		/// </summary>
		internal static double lx1X(this MxHz stripe)
		{
			switch ( stripe )
			{
				case uxTH row:
					return row.Insets.Left;

				case kxHu column:
					return column.Insets.Top;

				default:
					return 0.0d;
			}
		}

		/// <summary>
		/// Gets the right insets of this stripe.
		/// </summary>
		internal static double e(this MxHz stripe)
		{
			switch ( stripe )
			{
				case uxTH row:
					return row.Insets.Right;

				case kxHu column:
					return column.Insets.Bottom;

				default:
					return 0.0d;
			}
		}

		/// <summary>
		/// Gets the upper insets of this stripe.
		/// </summary>
		internal static double d(this MxHz stripe)
		{
			switch ( stripe )
			{
				case uxTH row:
					return row.Insets.Top;

				case kxHu column:
					return column.Insets.Left;

				default:
					return 0.0d;
			}
		}

		/// <summary>
		/// Gets the lower insets of this stripe.
		/// </summary>
		internal static double Ox1D(this MxHz stripe)
		{
			switch ( stripe )
			{
				case uxTH row:
					return row.Insets.Bottom;

				case kxHu column:
					return column.Insets.Right;

				default:
					return 0.0d;
			}
		}

		/// <summary>
		/// Gets whether this stripe is the root stripe of its table.
		/// </summary>
		/// <remarks>
		/// If it is neither a row nor a column, <c>true</c> will be returned.
		/// </remarks>
		public static bool Fx1m([Fxfb] this MxHz stripe)
		{
			switch ( stripe )
			{
				case kxHu column:
					return kx1p(column);
				case uxTH row:
					return ex1T(row);
				default:
					// Stripes that are neither rows nor columns are treated as roots.
					return true;
			}
		}

		/// <summary>
		/// Gets this stripe's index within its parent.
		/// </summary>
		public static int yx1s([Fxfb] this MxHz stripe)
		{
			// A stripe without a parent has no index, which is reported by an exception rather
			// than -1.
			MxHz parent = Bx1h(stripe);
			if ( parent == null )
			{
				throw new ArgumentException("Can't determine index of a table item without a parent");
			}

			// This is compared by reference, so the first identical instance in sibling order
			// determines the index.
			IEnumerable<MxHz> siblings = gx1F(parent);
			int index = 0;
			using ( IEnumerator<MxHz> enumerator = siblings.GetEnumerator() )
			{
				while ( enumerator.MoveNext() )
				{
					if ( enumerator.Current == stripe )
					{
						return index;
					}

					index++;
				}
			}

			// Reached only if the parent's child list does not contain this stripe.
			return -1;
		}

		/// <summary>
		/// Gets the size of this stripe.
		/// </summary>
		public static double gx1n([Fxfb] this MxHz stripe)
		{
			// The size is never smaller than the sum of the stripe's insets across its own axis.
			// For example, a row with size 10 and top and bottom insets of 8 and 6 reports 14.
			switch ( stripe )
			{
				case kxHu column:
				{
					double size = column.xSnA;
					var insets = column.Insets;
					return Math.Max(size, insets.HorizontalInsets);
				}
				case uxTH row:
				{
					double size = row.xSnA;
					var insets = row.Insets;
					return Math.Max(size, insets.VerticalInsets);
				}
				default:
					return stripe.xSnA;
			}
		}

		/// <summary>
		/// Gets the child stripes of this stripe.
		/// </summary>
		/// <remarks>
		/// If this stripe is a row, the result is a collection of rows.
		/// If this stripe is a column, the result is a collection of columns.
		/// Otherwise, the collection is empty.
		/// </remarks>
		[Fxfb]
		public static IEnumerable<MxHz> gx1F([Fxfb] this MxHz stripe)
		{
			return stripe switch
			{
				kxHu column => new v3tg<kxHu, MxHz>(column.F0ov),
				uxTH row => new v3tg<uxTH, MxHz>(row.g05F),
				_ => xxDX<MxHz>.YxDD
			};
		}

		/// <summary>
		/// Gets the parent of this stripe.
		/// </summary>
		/// <remarks>
		/// If this stripe is a row, its parent is a row; if it is a column, its parent is a column.
		/// If this stripe is not attached to a parent, <c>null</c> is returned.
		/// </remarks>
		[CanBeNull]
		public static MxHz Bx1h([Fxfb] this MxHz stripe)
		{
			switch ( stripe )
			{
				case kxHu column:
					return column.D0o6;
				case uxTH row:
					return row.x05n;
				default:
					return null;
			}
		}

		/// <summary>
		/// Gets the siblings of this stripe.
		/// </summary>
		/// <remarks>
		/// The result includes this stripe.
		/// </remarks>
		internal static IEnumerable<uxTH> vx1Y(this uxTH row)
		{
			// A parentless stripe has no siblings, not even itself, so the result is empty.
			uxTH parent = row.x05n;
			if ( parent == null )
			{
				return xxDX<uxTH>.YxDD;
			}

			return parent.g05F;
		}

		/// <summary>
		/// Gets the siblings of this stripe.
		/// </summary>
		/// <remarks>
		/// The result includes this stripe.
		/// </remarks>
		internal static IEnumerable<kxHu> bx1t(this kxHu column)
		{
			// Without a parent the result is empty and does not contain this column.
			kxHu parent = column.D0o6;
			if ( parent == null )
			{
				return xxDX<kxHu>.YxDD;
			}

			return parent.F0ov;
		}

		/// <summary>
		/// Gets the siblings of this stripe.
		/// </summary>
		/// <remarks>
		/// The result includes this stripe.
		/// </remarks>
		internal static IEnumerable<MxHz> bx1u(this MxHz stripe)
		{
			return stripe switch
			{
				kxHu column => new v3tg<kxHu, MxHz>(bx1t(column)),
				uxTH row => new v3tg<uxTH, MxHz>(vx1Y(row)),
				_ => xxDX<MxHz>.YxDD
			};
		}

		/// <summary>
		/// Gets the leaf rows of the table this row belongs to.
		/// </summary>
		internal static IEnumerable<uxTH> e(this uxTH row)
		{
			// The result is null-dependent on the root lookup, which yields null when the topmost
			// ancestor is not a table root.
			return jxkc(d(row));
		}

		/// <summary>
		/// Gets the leaf columns of the table this column belongs to.
		/// </summary>
		internal static IEnumerable<kxHu> e(this kxHu column)
		{
			return YxkV(d(column));
		}

		/// <summary>
		/// Gets the leaf stripes of the table this stripe belongs to.
		/// </summary>
		internal static IEnumerable<MxHz> hx1z(this MxHz stripe)
		{
			return stripe switch
			{
				kxHu column => new v3tg<kxHu, MxHz>(e(column)),
				uxTH row => new v3tg<uxTH, MxHz>(e(row)),
				_ => xxDX<MxHz>.YxDD
			};
		}

		/// <summary>
		/// Gets the root row above this row.
		/// </summary>
		/// <remarks>
		/// If the topmost ancestor is not a table root, <c>null</c> is returned.
		/// </remarks>
		internal static uxTH d(this uxTH row)
		{
			// The walk climbs parent links until none is left. The topmost stripe counts only if
			// it is the table's root type.
			uxTH row1 = row;
			uxTH row2 = row.x05n;
			while ( row2 != null )
			{
				row1 = row2;
				row2 = row2.x05n;
			}

			return row1.ex1T() ? row1 : null;
		}

		/// <summary>
		/// Gets the root column above this column.
		/// </summary>
		/// <remarks>
		/// If the topmost ancestor is not a table root, <c>null</c> is returned.
		/// </remarks>
		internal static kxHu d(this kxHu column)
		{
			// Climbs to the topmost column, then accepts it only if it is the table's root type.
			kxHu column1 = column;
			kxHu column2 = column.D0o6;
			while ( column2 != null )
			{
				column1 = column2;
				column2 = column2.D0o6;
			}

			return column1.kx1p() ? column1 : null;
		}

		/// <summary>
		/// Gets the root stripe above this stripe.
		/// </summary>
		/// <remarks>
		/// If this stripe is a row, the result is a row; if it is a column, the result is a column.
		/// </remarks>
		[CanBeNull]
		public static MxHz xxkW([Fxfb] this MxHz stripe)
		{
			return stripe switch
			{
				kxHu column => d(column),
				uxTH row => d(row),
				_ => null
			};
		}

		/// <summary>
		/// Adds the given child at the given index.
		/// </summary>
		internal static void CxkP(this MxHz parent, MxHz child, int index)
		{
			// Insertion goes through the owning table. Nothing happens if the parent is not in a
			// table, or if parent and child are not both rows or both columns.
			WxkL table = parent.O0o2;
			switch ( parent )
			{
				case kxHu column when child is kxHu childColumn:
				{
					table?.f0o9(column, childColumn, index);
					break;
				}
				case uxTH row when child is uxTH childRow:
				{
					table?.f0o9(row, childRow, index);
					break;
				}
			}
		}

		/// <summary>
		/// Gets the leaf descendants of this stripe in order.
		/// </summary>
		[Fxfb]
		public static IEnumerable<MxHz> LxkE([Fxfb] this MxHz stripe)
		{
			return stripe switch
			{
				kxHu column => new v3tg<kxHu, MxHz>(YxkV(column)),
				uxTH row => new v3tg<uxTH, MxHz>(jxkc(row)),
				_ => xxDX<MxHz>.YxDD
			};
		}

		/// <summary>
		/// Gets the leaf rows below this row in order.
		/// </summary>
		internal static IEnumerable<uxTH> jxkc(this uxTH row)
		{
			List<uxTH> list = new List<uxTH>();
			using ( IEnumerator<uxTH> enumerator = row.g05F.GetEnumerator() )
			{
				while ( enumerator.MoveNext() )
				{
					uxTH current = enumerator.Current;
					// A child with at least one child of its own is expanded recursively.
					// Otherwise it is itself a leaf, so leaves come out in depth-first,
					// left-to-right order.
					if ( current.g05F.GetEnumerator().MoveNext() )
					{
						list.AddRange(jxkc(current));
					}
					else
					{
						list.Add(current);
					}
				}
			}

			return list;
		}

		/// <summary>
		/// Gets all descendant rows of this row in an arbitrary order.
		/// </summary>
		internal static IEnumerable<uxTH> Hxkw(this uxTH root)
		{
			// This uses an explicit stack instead of recursion. Popping from the end reverses
			// sibling order, so callers must not rely on document order. The root itself is not
			// included.
			List<uxTH> list = new List<uxTH>();
			List<uxTH> list2 = new List<uxTH>();
			list2.AddRange(root.g05F);
			while ( list2.Count > 0 )
			{
				uxTH row = list2[list2.Count - 1];
				list2.RemoveAt(list2.Count - 1);
				list.Add(row);
				IEnumerable<uxTH> g05F = row.g05F;
				if ( g05F.GetEnumerator().MoveNext() )
				{
					list2.AddRange(g05F);
				}
			}

			return list;
		}

		/// <summary>
		/// Gets all descendant columns of this column in an arbitrary order.
		/// </summary>
		internal static IEnumerable<kxHu> jxkx(this kxHu root)
		{
			// Uses the same stack walk as for rows, so the root is excluded and the order is not
			// document order.
			List<kxHu> list = new List<kxHu>();
			List<kxHu> list2 = new List<kxHu>();
			list2.AddRange(root.F0ov);
			while ( list2.Count > 0 )
			{
				kxHu column = list2[list2.Count - 1];
				list2.RemoveAt(list2.Count - 1);
				list.Add(column);
				IEnumerable<kxHu> f0ov = column.F0ov;
				if ( f0ov.GetEnumerator().MoveNext() )
				{
					list2.AddRange(f0ov);
				}
			}

			return list;
		}

		/// <summary>
		/// Gets all descendant stripes of this stripe in an arbitrary order.
		/// </summary>
		[Fxfb]
		public static IEnumerable<MxHz> vxk3([Fxfb] this MxHz stripe)
		{
			return stripe switch
			{
				kxHu column => new v3tg<kxHu, MxHz>(jxkx(column)),
				uxTH row => new v3tg<uxTH, MxHz>(Hxkw(row)),
				_ => xxDX<MxHz>.YxDD
			};
		}

		/// <summary>
		/// Gets the leaf columns below this column in order.
		/// </summary>
		internal static IEnumerable<kxHu> YxkV(this kxHu column)
		{
			List<kxHu> list = new List<kxHu>();
			using ( IEnumerator<kxHu> enumerator = column.F0ov.GetEnumerator() )
			{
				while ( enumerator.MoveNext() )
				{
					kxHu current = enumerator.Current;
					// A child is expanded only if it has children, which gives the same
					// depth-first leaf order as for rows.
					if ( current.F0ov.GetEnumerator().MoveNext() )
					{
						list.AddRange(YxkV(current));
					}
					else
					{
						list.Add(current);
					}
				}
			}

			return list;
		}

		/// <summary>
		/// Gets whether <c>item</c> is this <see cref="MxHz">stripe</see> or a (direct or indirect) descendant of it.
		/// </summary>
		internal static bool Nxkg(this MxHz ancestor, MxHz item)
		{
			// The stripe counts as its own descendant. Otherwise the parent chain of the item is
			// walked up to the top.
			if ( ancestor == item )
			{
				return true;
			}

			for ( item = Bx1h(item); item != null; item = Bx1h(item) )
			{
				if ( item == ancestor )
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Gets the bounds of the given <see cref="MxHz">stripe</see> according to the style that is applied.
		/// </summary>
		/// <remarks>
		/// The bounds include only the area that is painted by the stripe style.
		/// </remarks>
		internal static RectD gxkS([Fxfb] this MxHz stripe, [Fxfb] ex9E context)
		{
			// A style-supplied bounds provider takes precedence, so the result covers only what
			// the style paints; without one, the stripe's own layout rectangle is used.
			if ( PxaH.TxaJ<Lx1I>(stripe) is { } obj )
			{
				// A null canvas context is passed through when the context has none.
				return obj.GetBounds(context.Q0Zo != null ? context.Q0Zo.CanvasContext : null);
			}

			return mxor.cxoI(stripe.Layout);
		}

		/// <summary>
		/// Gets the bounds of the given stripe relative to the given node in the given context.
		/// </summary>
		/// <remarks>
		/// The bounds include only the area that is painted by the stripe style.
		/// </remarks>
		internal static RectD sxk0([Fxfb] this MxHz stripe, [Fxfb] INode node, ex9E context)
		{
			// Turns the absolute bounds into coordinates relative to the node's origin.
			return gxkS(stripe, context).oxrq(mxor.Rxoi(node.Layout));
		}

		/// <summary>
		/// Gets the bounds of this table item in absolute coordinates.
		/// </summary>
		public static RectD mxke([Fxfb] this MxHz stripe, [Fxfb] INode node)
		{
			// The stripe layout is relative to the node, so only the position is offset by the
			// node's origin and the size is kept.
			GxoV layout = stripe.Layout;
			GxoV layout2 = node.Layout;
			return new RectD(layout.X + layout2.X, layout.Y + layout2.Y, layout.Width, layout.Height);
		}

		/// <summary>
		/// Return the insets of a stripe that are extended to enclose the accumulated insets of its table.
		/// </summary>
		public static InsetsD LxkM([Fxfb] this MxHz stripe)
		{
			WxkL table = stripe.O0o2;
			if ( table == null )
			{
				return stripe.Insets;
			}

			// The table's accumulated insets are reduced by the stripe's distance from the
			// matching table edge, and the stripe's own insets win when they are larger. For
			// example, with an accumulated left inset of 10 and a stripe starting 4 to the right
			// of the table, the left result is max(own, 6). A stripe 10 or more inside gets its
			// own inset.
			InsetsD collectedInsets = Txky.hxk1(table);
			GxoV itemLayout = table.Layout;
			GxoV stripeLayout = stripe.Layout;
			InsetsD stripeInsets = stripe.Insets;
			var left = Math.Max(stripeInsets.Left, collectedInsets.Left - (stripeLayout.X - itemLayout.X));
			var right = Math.Max(stripeInsets.Right, collectedInsets.Right - (mxor.hxo2(itemLayout) - mxor.hxo2(stripeLayout)));
			var up = Math.Max(stripeInsets.Top, collectedInsets.Top - (stripeLayout.Y - itemLayout.Y));
			var down = Math.Max(stripeInsets.Bottom, collectedInsets.Bottom - (mxor.Exo1(itemLayout) - mxor.Exo1(stripeLayout)));
			return new InsetsD(left, up, right, down);
		}

		/// <summary>
		/// Gets the minimum size of this <see cref="MxHz">stripe</see>.
		/// </summary>
		public static double PxkB([Fxfb] this MxHz stripe)
		{
			// -1 signals a stripe that is neither a row nor a column.
			return stripe switch
			{
				uxTH row => Hxkb(row),
				kxHu column => bxkR(column),
				_ => -1.0d
			};
		}

		/// <summary>
		/// Gets the minimum size of this <see cref="uxTH">stripe</see>.
		/// </summary>
		internal static double Hxkb([Fxfb] this uxTH row)
		{
			// A leaf stripe reports its own minimum size. A stripe with children reports the sum
			// of its children's minimums plus its own insets, and its own minimum is ignored. For
			// example, children of 20 and 30 with insets of 5 and 5 give 60.
			IEnumerator<uxTH> enumerator = row.g05F.GetEnumerator();
			if ( !enumerator.MoveNext() )
			{
				return row.HSNJ;
			}

			// The first child seeds the sum, so an empty child list never reaches the insets
			// addition.
			double num = Hxkb(enumerator.Current);
			while ( enumerator.MoveNext() )
			{
				num += Hxkb(enumerator.Current);
			}

			return num + row.Insets.VerticalInsets;
		}

		/// <summary>
		/// Gets the minimum size of this <see cref="kxHu">stripe</see>.
		/// </summary>
		internal static double bxkR([Fxfb] this kxHu column)
		{
			// Follows the same rule as rows, but uses the horizontal insets.
			IEnumerator<kxHu> enumerator = column.F0ov.GetEnumerator();
			if ( !enumerator.MoveNext() )
			{
				return column.HSNJ;
			}

			double num = bxkR(enumerator.Current);
			while ( enumerator.MoveNext() )
			{
				num += bxkR(enumerator.Current);
			}

			return num + column.Insets.HorizontalInsets;
		}
	}

	/// <summary>
	/// Contains method to create instances of <see cref="ix1k"/>.
	/// </summary>
	public static class Vxka
	{
		[Fxfb]
		public static ix1k Create([Fxfb] Txk8 handler)
		{
			// Every hit query is forwarded to the handler unchanged.
			return new DelegateHitTest(handler);
		}

		[Fxfb]
		public static readonly ix1k Yxkf = new ConstantHitTest(false);

		[Fxfb]
		public static readonly ix1k Uxkd = new ConstantHitTest(true);

		private class DelegateHitTest : ix1k
		{
			[Fxfb]
			private readonly Txk8 handler;

			public DelegateHitTest([Fxfb] Txk8 handler)
			{
				this.handler = handler;
			}

			public bool IsHit(ex9E context, PointD location)
			{
				return handler(context, location);
			}
		}

		private class ConstantHitTest : ix1k
		{
			private readonly bool result;

			public ConstantHitTest(bool result)
			{
				this.result = result;
			}

			public bool IsHit(ex9E context, PointD location)
			{
				// Context and location are ignored.
				return result;
			}
		}
	}
}
