/*
 * Supplies positions along a run of edges, spacing them by gVzl plus half the thickness of each
 * neighbouring edge, taken from layout data; turning thickness off makes every thickness term
 * zero. ljCy resets the walk to the first edge of FjrA(), and each ajCS call returns the current
 * position and then advances it.
 */
using zaldaNia.Algorithms;

namespace qAP9
{
	internal class yq2l : qqjk
	{
		internal readonly pVhg Rq2h;

		private HhGx currentCell;

		private double currentPosition;

		private bool considerThickness = true;

		internal yq2l(eAYX owner, int index, bool flag, pVhg layoutData)
			: base(owner, index, flag)
		{
			Rq2h = layoutData;
		}

		/// <summary>
		/// With spacing 2 and thicknesses 4 then 6, ljCy starts at EVzq+2, and the next call
		/// returns EVzq+9, the centre of the second edge.
		/// </summary>
		public override double ajCS()
		{
			double result = currentPosition;
			if (currentCell != null)
			{
				currentPosition += gVzl + GetThickness((Edge)currentCell.AhGX, Rq2h) * 0.5 + (currentCell.ShGg() != null ? (GetThickness((Edge)currentCell.ShGg().AhGX, Rq2h) * 0.5) : 0.0);
				currentCell = currentCell.ShGg();
			}
			return result;
		}

		public override double cjCw()
		{
			return base.cjCw() + GetTotalThickness(FjrA(), Rq2h) - GetTotalThickness(FjrA().RhhD(), Rq2h) * 0.5;
		}

		public override double ujCZ()
		{
			return base.ujCZ() + GetTotalThickness(FjrA(), Rq2h);
		}

		private double GetTotalThickness(Phhn edges, pVhg layoutData)
		{
			double total = 0.0;
			fqJR cursor = edges.thhs();
			while (cursor.vj5N())
			{
				Edge edge = cursor.SjnK;
				total += GetThickness(edge, layoutData);
				cursor.fj57();
			}
			return total;
		}

		private double GetThickness(Edge edge, pVhg layoutData)
		{
			if (!IsThicknessConsidered())
			{
				return 0.0;
			}
			return layoutData.Ajgf(edge).Thickness;
		}

		public override void ljCy()
		{
			yq2l self = this;
			double offset = 0.0;
			// A null list leaves currentCell null, so every ajCS call returns EVzq.
			self.currentCell = ((FjrA() != null) ? FjrA().kqOD : null);
			if (currentCell != null)
			{
				offset = GetThickness((Edge)currentCell.AhGX, Rq2h) * 0.5;
			}
			double startOffset = offset;
			currentPosition = EVzq + startOffset;
		}

		internal virtual void a(bool value)
		{
			considerThickness = value;
		}

		private bool IsThicknessConsidered()
		{
			return considerThickness;
		}
	}
}
