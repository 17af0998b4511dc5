/*
 * Restricts which entrances a segment may use when the bounds of its two end nodes overlap. FjNU
 * decides whether they overlap, caches the x and y ranges of the pYhk bounds, and registers the
 * object with context.wYhY. KjNN and GjN7 unregister it again. While it is registered, c, tjkm and
 * ijNM use the cached flag and ranges to accept entrances or mark them with kYVl.
 */
using zaldaNia.Layout.Router.Polyline;
namespace qAP9
{
	internal class LAsi : qAoN, dAtN
	{
		/// <summary>
		/// Set in FjNU. When false, c returns false and tjkm marks every entrance.
		/// </summary>
		private bool nodesOverlap;

		private vliw xRange;

		private vliw yRange;

		protected internal override void ajeM()
		{
			base.ajeM();
			xRange = null;
			yRange = null;
		}

		protected internal override void FjNU(DlNB context)
		{
			iACM segment = context.gYh9();
			// An excluded segment never counts as overlapping.
			nodesOverlap = !IsExcluded(segment) && NodeBoundsOverlap(segment);
			if (nodesOverlap)
			{
				vAxE bounds = context.pYhk().hj80();
				xRange = new vliw(bounds.X, bounds.X + bounds.Width);
				yRange = new vliw(bounds.Y, bounds.Y + bounds.Height);
			}
			context.wYhY.mYlD(this);
		}

		protected internal override void KjNN(DlNB context)
		{
			base.KjNN(context);
			HjNB.wYhY.BYl8(this);
		}

		protected internal override void GjN7(Path path)
		{
			base.GjN7(path);
			HjNB.wYhY.BYl8(this);
		}

		internal virtual bool c(JleK entrance)
		{
			if (nodesOverlap)
			{
				// An entrance whose predecessor reports TYVq is rejected even inside the overlap.
				if (entrance.sYAs() != null && entrance.sYAs().TYVq())
				{
					return false;
				}
				return IsTargetCell(entrance.HYAt) && IsNotPastRange(entrance) && OverlapsCrossRange(entrance);
			}
			return false;
		}

		private bool IsNotPastRange(JleK entrance)
		{
			hqSe direction = entrance.VYAw();
			vliw range = direction.Horizontal ? xRange : yRange;
			// The travel axis picks the range. For Right or nqSg the NjDB coordinate must not
			// exceed range.BYlO(). For the other directions it must not fall below range.fYlu().
			if (direction == hqSe.Right || direction == hqSe.nqSg)
			{
				return entrance.PYA8().NjDB <= range.BYlO();
			}
			return entrance.PYA8().NjDB >= range.fYlu();
		}

		private bool OverlapsCrossRange(JleK entrance)
		{
			vliw range = entrance.VYAw().Horizontal ? yRange : xRange;
			// The range on the other axis must meet the entrance interval wYlE, within 1E-06.
			return entrance.PYA8().wYlE.jYl9(range, 1E-06);
		}

		public virtual void tjkm(JleK entrance, DlNB context, lAtU type)
		{
			if (!nodesOverlap)
			{
				entrance.kYVl(true);
				return;
			}
			if (type == lAtU.Source || type == lAtU.Target)
			{
				JleK previous = entrance.sYAs();
				if (previous != null && previous.TYVq())
				{
					entrance.kYVl(true);
					return;
				}
				if (!IsTargetCell(entrance.HYAt))
				{
					entrance.kYVl(true);
				}
			}
		}

		protected internal override bool ijNM(JleK entrance)
		{
			return entrance.sYV3() != null && (!nodesOverlap || entrance.TYVq());
		}

		private bool NodeBoundsOverlap(iACM segment)
		{
			if (segment.Xj78 != segment.Target)
			{
				vAxE sourceBounds = HjNB.wYh2().hj80();
				vAxE targetBounds = HjNB.pYhk().hj80();
				// This is an interval test on both axes, widened by 1E-06, so touching boxes
				// count: a source with BAxN 0 and EhmX 10 against a target with BAxN 10 gives 10 >
				// 9.999999, which is true.
				if (sourceBounds.BAxN + sourceBounds.EhmX > targetBounds.BAxN - 1E-06 && sourceBounds.BAxN < targetBounds.BAxN + targetBounds.EhmX + 1E-06 && sourceBounds.cAx7 + sourceBounds.rhmJ > targetBounds.cAx7 - 1E-06 && sourceBounds.cAx7 < targetBounds.cAx7 + targetBounds.rhmJ + 1E-06)
				{
					return true;
				}
			}
			return false;
		}

		private bool IsExcluded(iACM segment)
		{
			return segment.Xj78 != segment.Target && segment.rjkY();
		}

		private bool IsTargetCell(wlMu cell)
		{
			iACM segment = HjNB.gYh9();
			// When FjkG holds, the cell must list the target's tYlv object. Otherwise HjNB.yYhN
			// decides.
			if (segment.FjkG())
			{
				rAp6 target = (rAp6)segment.Target.tYlv();
				return wlMu.a(cell).Contains(target);
			}
			return HjNB.yYhN(cell);
		}
	}
}
