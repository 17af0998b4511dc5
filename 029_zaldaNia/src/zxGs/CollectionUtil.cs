/*
 * Supplies snapping for a label being dragged: the result provider tests the pointer location
 * against nearby orthogonal snap lines and, under some conditions, the grid, adding a result for
 * each close line. The owner snap-line provider adds two lines through the center of a node-owned
 * label, spanning the node's bounds. The provider collection returns the label's own looked-up
 * sxO6 provider, or an empty sequence. SingleItemList wraps exactly one item as a list.
 */
namespace zxGs
{
	using System;
	using System.Collections.Generic;

	using zaldaNia.Graph;
	using zaldaNia.Algorithms;
	using zaldaNia.Geometry;
	using zaldaNia.Graph.Styles;
	using zaldaNia.Controls.Input;

	sealed class
	LabelSnapResultProvider : xxFX
	{

		public void J0yU(Tx9x snapContext, QxOc args, PointD location, YxZ2 label)
		{
			double x = location.X,
				   y = location.Y;

			// The query area's size uses args.uxO0() for both sides, the same value
			// AddSnapLineResult later uses as its distance threshold.
			RectD area = RectD.Kxrp(location, new SizeD(args.uxO0(), args.uxO0()));

			foreach (OrthogonalSnapLine line
				in snapContext.Kx94(eVO7.Horizontal, fV7G.Top |
								fV7G.Bottom |
								fV7G.Left |
								fV7G.Right |
								fV7G.Center, area))
			{
				// Both skip flags are false here and in the three loops below, so every returned
				// line is tested along its own orientation.
				AddSnapLineResult(line, false, false, x, y, args, label);
			}

			foreach (OrthogonalSnapLine line
				in snapContext.Kx94(eVO7.Vertical, fV7G.Top |
								fV7G.Bottom |
								fV7G.Left |
								fV7G.Right |
								fV7G.Center, area))
			{
				AddSnapLineResult(line, false, false, x, y, args, label);
			}

			foreach (OrthogonalSnapLine line
				in snapContext.tx99(eVO7.Horizontal, fV7G.Top |
								fV7G.Bottom |
								fV7G.Left |
								fV7G.Right |
								fV7G.Center, area))
			{
				AddSnapLineResult(line, false, false, x, y, args, label);
			}

			foreach (OrthogonalSnapLine line
				in snapContext.tx99(eVO7.Vertical, fV7G.Top |
								fV7G.Bottom |
								fV7G.Left |
								fV7G.Right |
								fV7G.Center, area))
			{
				AddSnapLineResult(line, false, false, x, y, args, label);
			}

			// A grid result is only attempted when FxCs is not its default and vxQ1() returns
			// zero.
			if (snapContext.FxCs != default)
			{
				if (snapContext.vxQ1() == 0)
					AddGridSnapResult(snapContext, args, location, label);
			}
		}

		
		private void
		AddGridSnapResult(Tx9x snapContext, QxOc args, PointD location, YxZ2 label)
		{
			PxrR snappedLocation = new PxrR();
			cxou.Jxoz(snappedLocation, location);

			// The provider from the snap context takes precedence; the lookup on args.Context is
			// only the fallback.
			Ex9P<YxZ2> gridProvider =
				snapContext.UxQ9 ??
				PxaH.TxaJ<Ex9P<YxZ2>>(args.Context);

			// Nothing is added when no provider is found or when SnapToGrid returns false.
			if (gridProvider != null)
			if
			(
				gridProvider.SnapToGrid(
					args.Context,
					label,
					snappedLocation,
					ExOf.Always, ExOf.Always
				)
			)
			dxD5.
			cxDq<YxZ2>
			(
				snappedLocation,
				location,
				snapContext,
				args,
				gridProvider,
				label,
				this
			);
		}


		/// <summary>
		/// Adds a result only if the point's coordinate along the line lies within [from, to]
		/// inclusive and its perpendicular distance is strictly below the snap distance. Example:
		/// horizontal line at Y=50 from 0 to 100, point (40,47), distance 5: deltaY=3, so the
		/// result is snapped to (40,50).
		/// </summary>
		private void
		AddSnapLineResult
		(
			OrthogonalSnapLine line,
			bool skipVertical,
			bool skipHorizontal,
			double x,
			double y,
			QxOc args,
			YxZ2 label
		)
		{
			double
				snapDistance = args.uxO0(),

				from = line.zVOQ(),
				to = line.CVOC();

			switch (line.Orientation)
			{
				case eVO7.Horizontal:
				if ( skipHorizontal ) break;
				if (from <= x && x <= to)
				{
					double deltaY = line.rVCg().Y - y;

					if (Math.Abs(deltaY) < snapDistance)
						args.A0ZZ
						(
							new dVOy
							(
								0.1,
								deltaY,
								line.Tag,
								line,
								new PointD
								(
									x,
									line.rVCg().Y
								),
								label,
								nx2X.V
							)
						);
				}
				break;

				// Every orientation other than Horizontal is handled as vertical.
				default:
				if ( skipVertical ) break;
				if (from <= y && y <= to)
				{
				double deltaX = line.rVCg().X - x;

				if (Math.Abs(deltaX) < snapDistance)

					args.A0ZZ
					(
						new dVOy
						(
							0.1,
							deltaX,
							line.Tag,
							line,
							new PointD
							(
								line.rVCg().X,
								y
							),
							label,
							nx2X.H
						)
					);
				}
				break;
			}
		}

		/// <summary>
		/// Shared stateless instance.
		/// </summary>
		internal static readonly xxFX Instance = new LabelSnapResultProvider();
	}

	class LabelSnapProviderCollection : Rxmr
	{
		[Fxfb]
		private readonly YxZ2 label;

		public LabelSnapProviderCollection([Fxfb] YxZ2 label) => this.label = label;

		public IEnumerable<sxO6> V04y(ex9E context)
		{
			sxO6 provider = label.Lookup(typeof(sxO6)) as sxO6;

			// A found provider is returned alone; otherwise the empty sequence.
			if (provider != null)
			    return new SingleItemList<sxO6>(provider);

			return xxDX<sxO6>.YxDD;
		}
	}


	sealed class LabelOwnerSnapLineProvider : qxDu
	{
		public void F04K(Tx9x snapContext, sV7j snapLines, GxZi item)
		{
			// Only labels owned by a node get snap lines.
			YxZ2 label = item as YxZ2;

			if (label != null
			&& label.Owner is INode node)
			{
				// The lines extend past the node by this distance on both ends. Example: node
				// X=10, Width=30, distance 5 gives a horizontal span of 5 to 45.
				double distance = snapContext.JxQq;

				object
					horizontalTag = xV7r.pV7o(label, true),
					verticalTag = xV7r.pV7o(label, false);

				PointD labelCenter = Xx6i.yxvw(label);

				GxoV
					nodeLayout = node.Layout;

				double
					left = nodeLayout.X - distance,
					right = nodeLayout.X + nodeLayout.Width + distance;

				OrthogonalSnapLine
					horizontalLine = new
					OrthogonalSnapLine
					(
						eVO7.Horizontal,
						fV7G.Bottom,
						SnapLine.SnapLineVariableLineKey,
						labelCenter,
						left,
						right,
						horizontalTag,
						0.90
					),

					verticalLine = new
					OrthogonalSnapLine
					(
						eVO7.Vertical,
						fV7G.Bottom,
						SnapLine.SnapLineVariableLineKey,
						labelCenter,
						nodeLayout.Y - distance,
						nodeLayout.Y + nodeLayout.Height + distance,
						verticalTag,
						0.90
					);

				snapLines.jV7f(horizontalLine);
				snapLines.jV7f(verticalLine);
			}
		}

		internal static readonly LabelOwnerSnapLineProvider Instance = new LabelOwnerSnapLineProvider();
	}

}


namespace zxGs
{
	using System;
	using System.Collections;

	using System.Collections.Generic;


	class SingleItemList<T>
	: zaldaNia.Utils.IListEnumerable<T>
	{
		internal readonly T item;

		public SingleItemList(T item) => this.item = item;

		public IEnumerator<T>
		GetEnumerator() => new SingleItemEnumerator<T>(item);


		IEnumerator
		IEnumerable.GetEnumerator() => new SingleItemEnumerator<T>(item);


		public int Count => 1;


		public T this[int index]
		{
			// Only index 0 is valid, since Count is always 1; any other index throws.
			get => index == 0 ?
				item :
				throw new IndexOutOfRangeException(
					"Index must be '0'."
				);
		}
	}

}
