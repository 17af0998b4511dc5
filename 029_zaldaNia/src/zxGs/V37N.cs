/*
 * Draws and hit-tests a port by reusing the node style held in a NodeStylePortStyleAdapter, and
 * flows items through the inside of an outline. V37N computes a rectangle around the port's
 * location from the adapter's render size and offset, and copies it into a dummy node's layout.
 * That dummy node gives shape geometry for hit tests, and a separate node kept with each created
 * visual is used for rendering. The Get... methods, Lookup, IsVisible and UpdateBounds store the
 * adapter, port and rectangle that the other members read, so one of them must run first. h371
 * asks the outline for the free horizontal span at a given height, and a strategy object places
 * the items line by line.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using zaldaNiaSystemDrawingPointDAlias = zaldaNia.Geometry.PointD;

namespace zxGs
{
	/// <summary>
	/// Renders NodeStyle
	/// </summary>
	internal class V37N : hxhd, MxnN, Lx1I, v3CP, ixDF, DxDI, ix1k, VxaX, mx2Q
	{
		/// <summary>
		/// The dummy node is created once and reused for every port. UpdateBounds restyles it and
		/// moves it so geometry queries match the current port.
		/// </summary>
		internal V37N()
		{
			dummyNode = new S3Co { Layout = new SxoS() };
		}

		protected zaldaNia.Graph.Styles.NodeStylePortStyleAdapter Adapter
		{
			get
			{
				return adapter;
			}
			set
			{
				adapter = value;
			}
		}

		protected YxZ2 Port
		{
			get
			{
				return currentPort;
			}
			set
			{
				currentPort = value;
			}
		}

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public virtual mx2Q GetVisualCreator(YxZ2 port, uxZs style)
		{
			// Any other style type yields the fallback instance instead of this object, and the
			// stored adapter and port stay unchanged.
			if (style is zaldaNia.Graph.Styles.NodeStylePortStyleAdapter nodeStylePortStyleAdapter)
			{
				Adapter = nodeStylePortStyleAdapter;
				Port = port;
				UpdateBounds();
				return this;
			}
			return fx2C.Ex2q;
		}

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public virtual Lx1I GetBoundsProvider(YxZ2 port, uxZs style)
		{
			if (style is zaldaNia.Graph.Styles.NodeStylePortStyleAdapter nodeStylePortStyleAdapter)
			{
				Adapter = nodeStylePortStyleAdapter;
				Port = port;
				UpdateBounds();
				return this;
			}
			return kxT5.QxT9;
		}

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public virtual ix1k GetHitTestable(YxZ2 port, uxZs style)
		{
			if (style is zaldaNia.Graph.Styles.NodeStylePortStyleAdapter nodeStylePortStyleAdapter)
			{
				Adapter = nodeStylePortStyleAdapter;
				Port = port;
				UpdateBounds();
				return this;
			}
			return Vxka.Yxkf;
		}

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public virtual ixDF GetMarqueeTestable(YxZ2 port, uxZs style)
		{
			if (style is zaldaNia.Graph.Styles.NodeStylePortStyleAdapter nodeStylePortStyleAdapter)
			{
				Adapter = nodeStylePortStyleAdapter;
				Port = port;
				UpdateBounds();
				return this;
			}
			return i37l.Q37o;
		}

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public virtual v3CP GetVisibilityTestable(YxZ2 port, uxZs style)
		{
			// Unlike the Get... methods above, this one leaves the rectangle as it is; IsVisible
			// recomputes it itself.
			if (style is zaldaNia.Graph.Styles.NodeStylePortStyleAdapter nodeStylePortStyleAdapter)
			{
				Adapter = nodeStylePortStyleAdapter;
				Port = port;
				return this;
			}
			return B375.p379;
		}

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public virtual VxaX GetContext(YxZ2 port, uxZs style)
		{
			if (style is zaldaNia.Graph.Styles.NodeStylePortStyleAdapter nodeStylePortStyleAdapter)
			{
				Adapter = nodeStylePortStyleAdapter;
				Port = port;
				return this;
			}
			return hx8r.ix82;
		}

		/// <inheritdoc />
		public virtual object Lookup(System.Type c)
		{
			// Returns this for any interface the class implements, after refreshing the rectangle
			// for the adapter and port stored last.
			if (c.IsInstanceOfType(this))
			{
				UpdateBounds();
				return this;
			}
			return null;
		}

		/// <inheritdoc />
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public virtual bool IsVisible(rxOl context, zaldaNia.Geometry.RectD rectangle)
		{
			UpdateBounds();
			return rectangle.Pxrv(GetBounds(context));
		}

		public bool IsHit(ex9E c, zaldaNiaSystemDrawingPointDAlias f)
		{
			// A point outside the rectangle is rejected before asking for shape geometry. When
			// D09b gives no path, being inside the rectangle counts as a hit.
			if (!bounds.ExrU(f, c.R0Zr)) return false;
			var p = D09b();
			return p == null || p.Nxds(f, c.R0Zr) || p.nxLV(f, c.R0Zr);
		}

		private static MxnN GetShapeGeometry(zaldaNia.Graph.INode node, Fxkm style)
		{
			// Asks the node style's renderer for the shape geometry of a node laid out like the
			// port.
			return style.Renderer.a04t(node, style);
		}

		/// <inheritdoc />
		public System.Nullable<zaldaNiaSystemDrawingPointDAlias> v09M(zaldaNiaSystemDrawingPointDAlias p, zaldaNiaSystemDrawingPointDAlias v)
		{
			// Depends on UpdateBounds having moved dummyNode to the current port rectangle;
			// otherwise the answer belongs to the previous port.
			return GetShapeGeometry(dummyNode, adapter.NodeStyle).v09M(p, v);
		}

		public bool V09B(zaldaNiaSystemDrawingPointDAlias c)
		{
			return GetShapeGeometry(dummyNode, adapter.NodeStyle).V09B(c);
		}

		public dxfu D09b()
		{
			return GetShapeGeometry(dummyNode, adapter.NodeStyle).D09b();
		}

		/// <inheritdoc />
		public bool IsInBox(ex9E c, zaldaNia.Geometry.RectD f)
		{
			// Tests only the rectangle and not the node style's shape.
			return bounds.Pxrv(f);
		}

		public bool IsInPath(ex9E c, dxfu f)
		{
			return f.DxLx(bounds, c.R0Zr);
		}

		/// <inheritdoc />
		public zaldaNia.Geometry.RectD GetBounds(rxOl c)
		{
			// Returns the rectangle cached by the last UpdateBounds and ignores the context.
			return bounds;
		}

		protected void UpdateBounds()
		{
			location = Xx6i.yxvw(currentPort);
			var sizeD = GetRenderSize();
			var pointD = GetOffset();
			// Centres the render size on the port location and then shifts it by the offset.
			// Location (100, 50), size 20x10 and offset (2, 0) give a rectangle at (92, 45) of
			// size 20x10.
			bounds = new zaldaNia.Geometry.RectD(location.X - sizeD.Width * 0.5 + pointD.X, location.Y - sizeD.Height * 0.5 + pointD.Y, sizeD.Width, sizeD.Height);
			// Keeps the dummy node's style and layout in step with the rectangle so v09M, V09B and
			// D09b describe this port.
			dummyNode.Style = adapter.NodeStyle;
			mxor.nxoQ((cxkp)dummyNode.Layout, bounds);
		}

		/// <summary>
		/// Returns the render size of the adapted node style
		/// </summary>
		protected virtual zaldaNia.Geometry.SizeD GetRenderSize()
		{
			// Subclasses can override this to change the size used by UpdateBounds.
			return adapter.RenderSize;
		}

		/// <summary>
		/// Returns the port offset of the adapted node style
		/// </summary>
		protected virtual zaldaNiaSystemDrawingPointDAlias GetOffset()
		{
			return adapter.Offset;
		}

		/// <inheritdoc />
		public System.Windows.Media.Visual CreateVisual(BxAn c)
		{
			double width = bounds.Width, height = bounds.Height;
			// A negative width or height means nothing is drawn.
			if (width < 0 || height < 0) return null;
			var style = adapter.NodeStyle;
			var container = new lxAF();
			// Uses a fresh node rather than dummyNode, because this node stays with the container
			// and UpdateVisual reads it back with dxTS.RxTB.
			var node = new S3Co { Layout = new SxoS(), Style = adapter.NodeStyle, Tag = currentPort.Tag };
			mxor.nxoQ((cxkp)node.Layout, bounds);
			var visual = style.Renderer.GetVisualCreator(node, style).CreateVisual(c);
			if (visual == null)
			{
				// An empty Canvas stands in for a missing visual, so the container always has
				// exactly one child, which UpdateVisual requires.
				container.Add(new Canvas());
			}
			else
			{
				container.Add(visual);
			}
			dxTS.NxTe(container, new Rect(0, 0, bounds.Width, bounds.Height));
			dxTS.axTM(container, node);
			gxTG.TxT8(c, container, new wxTR(container.hxAh));
			return container;
		}

		/// <inheritdoc />
		public System.Windows.Media.Visual UpdateVisual(BxAn c, System.Windows.Media.Visual f)
		{
			double height = this.bounds.Height;
			if (this.bounds.Width < 0 || height < 0)
			{
				// The old visual, if any, goes to gxTG.JxTj and nothing is returned while the size
				// is negative.
				if (f == null) return null;
				gxTG.JxTj(c, f);
				return null;
			}

			S3Co node;
			// A container made somewhere else, one without exactly one child, or one without a
			// stored node is handed to JxTj and replaced by a new visual.
			if (!(f is lxAF container) || container.pxT3.Count != 1 || (node = dxTS.RxTB<S3Co>(container)) == null)
			{
				gxTG.JxTj(c, f);
				return this.CreateVisual(c);
			}

			var style = adapter.NodeStyle;
			mxor.nxoQ((cxkp)node.Layout, bounds);
			node.Tag = currentPort.Tag;
			var visualCreator = style.Renderer.GetVisualCreator(node, style);
			var block = container.pxT3[0];
			// The Canvas placeholder or a changed node style calls for a new visual from the
			// style's renderer. Otherwise the renderer updates the existing child.
			if (block is Canvas || node.Style != style)
			{
				node.Style = style;
				block = visualCreator.CreateVisual(c);
			}
			else
			{
				block = visualCreator.UpdateVisual(c, block);
			}
			if (block == null)
			{
				block = new Canvas();
			}
			// Only a new child instance replaces the old one, and the replaced visual is then
			// handed to JxTj.
			if (block != container.pxT3[0])
			{
				var old = container.pxT3[0];
				container.pxT3[0] = block;
				gxTG.JxTj(c, old);
			}
			dxTS.NxTe(container, new Rect(0, 0, bounds.Width, bounds.Height));
			gxTG.TxT8(c, container, new wxTR(container.hxAh));
			return container;
		}

		private readonly S3Co dummyNode;
		private zaldaNia.Geometry.PointD location;
		private zaldaNia.Geometry.RectD bounds;
		private zaldaNia.Graph.Styles.NodeStylePortStyleAdapter adapter;
		private YxZ2 currentPort;
	}

	internal static class h371
	{
		/// <summary>
		/// Does nothing for null or empty items. Width and height are capped by both the given size
		/// and the outline's extent, and the second pass runs only when strategy.to() returns true.
		/// </summary>
		internal static void K37k<T>([Fxfb] M35m<T> strategy, [Fxfb] T[] items, zaldaNia.Geometry.SizeD size, [Fxfb] dxfu outline)
			where T : class
		{
			if (items == null || items.Length == 0)
			{
				return;
			}
			var rectD = outline.gxdp();
			var left = rectD.X;
			var maxWidth = Math.Min(size.Width, rectD.QxrF);
			var maxHeight = Math.Min(size.Height, rectD.kxrY);
			// Gives the usable span at height y, clipped to 0 and maxWidth. Returns null above
			// maxHeight, when the left border is past maxWidth, or when no span exists. Borders -5
			// and 120 with maxWidth 100 give (0, 100).
			y3Op rangeAt = y =>
			{
				if (y > maxHeight)
					return null;
				var min = FindLeftBorder(outline, left, y, rectD.Width);
				var max = FindRightBorder(outline, left, y, rectD.Width);
				if (min > maxWidth || min > max)
					return null;
				return Tuple.Create(Math.Max(0d, min), Math.Min(max, maxWidth));
			};
			r37A(strategy, items, new zaldaNia.Geometry.SizeD(maxWidth, maxHeight), rangeAt);
			if (strategy.to())
			{
				r37A(strategy, items, new zaldaNia.Geometry.SizeD(maxWidth, maxHeight), rangeAt);
			}
		}

		internal static void r37A<T>([Fxfb] M35m<T> strategy, [Fxfb] T[] items, zaldaNia.Geometry.SizeD size, [Fxfb] y3Op rangeAt)
			where T : class
		{
			var y = 0d;
			var maxY = size.Height;
			Tuple<double, double> range = null;
			// Items are placed top to bottom, each possibly split over several lines. Processing
			// stops once y passes the height limit or no span exists at an item's bottom edge.
			for (var index = 0; index < items.Length; index++)
			{
				if (y > maxY)
				{
					return;
				}
				var item = items[index];
				var next = index + 1 < items.Length ? items[index + 1] : default(T);
				var itemHeight = strategy.E07Y(item);
				var offset = 0;
				var remaining = strategy.d07F(item);
				do
				{
					// Reuses the span found at the previous line's bottom as this line's top span;
					// it is reset to null after X07h moves y.
					var top = range ?? rangeAt(y);
					if (top != null)
					{
						var bottomY = y + itemHeight;
						range = rangeAt(bottomY);
						if (range == null)
						{
							return;
						}
						// The usable span is the overlap of the spans at the line's top and
						// bottom, so the part fits the outline along its full height.
						var start = Math.Max(top.Item1, range.Item1);
						var width = Math.Min(top.Item2, range.Item2) - start;
						if (width > 0.00001)
						{
							var part = strategy.W07t(item, offset, width, next);
							var partHeight = part.d();
							var count = Math.Min(remaining, part.c());
							bool isLast;
							// When this part finishes the item, it is last only if a next item
							// exists and would not fit below. Otherwise it is last if another line
							// of the same item would not fit. With bottomY 80, partHeight 10, next
							// height 15 and limit 100, 105 > 100 makes it last.
							if (remaining <= count)
							{
								isLast = next != null && bottomY + partHeight + strategy.E07Y(next) > maxY;
							}
							else
							{
								isLast = bottomY + partHeight + itemHeight > maxY;
							}
							if (count > 0 || isLast)
							{
								y = strategy.i07u(part, start, y, width, itemHeight, isLast);
								offset += count;
								remaining -= count;
								// In a do-while, continue jumps to the remaining > 0 test, so the
								// item goes on with its next part on a new line.
								continue;
							}
						}
					}
					// When no span exists or nothing fits, X07h decides the next y and the span is
					// looked up again there.
					y = strategy.X07h(item, y);
					range = null;
					if (y > maxY)
					{
						return;
					}
				}
				while (remaining > 0);
			}
		}

		private static double FindLeftBorder([Fxfb] dxfu outline, double x, double y, double width)
		{
			// Casts a horizontal segment one unit beyond each side and reads mxdg's result as a
			// fraction of its length. With x 0, width 100 and fraction 0.1, the border is -1 + 102
			// * 0.1 = 9.2.
			var num = outline.mxdg(new zaldaNia.Geometry.PointD(x - 1, y), new zaldaNia.Geometry.PointD(x + width + 1, y), 0);
			if (double.IsInfinity(num))
			{
				// Positive infinity makes rangeAt's min > maxWidth test return null.
				return double.PositiveInfinity;
			}
			return x - 1 + ((width + 2) * num);
		}

		private static double FindRightBorder([Fxfb] dxfu outline, double x, double y, double width)
		{
			// The segment runs right to left, so the fraction is measured from the right end. A
			// fraction of 0.1 with x 0 and width 100 gives -1 + 102 * 0.9 = 90.8. Negative
			// infinity makes rangeAt's min > max test return null.
			var num = outline.mxdg(new zaldaNia.Geometry.PointD(x + width + 1, y), new zaldaNia.Geometry.PointD(x - 1, y), 0);
			if (double.IsInfinity(num))
			{
				return double.NegativeInfinity;
			}
			return x - 1 + ((width + 2) * (1 - num));
		}
	}
}
