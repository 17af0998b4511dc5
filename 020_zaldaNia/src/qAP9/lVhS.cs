using System;
using zaldaNia.Algorithms;
using zaldaNia.Layout.Router.Polyline;

namespace qAP9
{
	internal class lVhS
	{
		public lVhS()
		{
			pVhQ = new qqOh();
			obstacleRects = new qqOh();
		}
		/// <summary> The maximum length of all result paths. </summary>
		internal double TVRH = System.Double.MaxValue;
		/// <summary> The concentrator rectangle that will be used for the next push-stub search. </summary>
		internal vAxE WVh4;
		/// <summary> The rectangles that result paths must not enter. </summary>
		internal qqOh pVhQ;
		/// <summary> Whether a line inside the concentrator rectangle may be used if the node does not fit into it. </summary>
		internal bool fVhz;
		
		private qqOh obstacleRects;
		private vAxE busRect;
		private int lengthLimit;
		internal bool NVRA = true;
		internal bool GVRh;
		
		internal virtual void  a(vAxE nodeSize, double gridSpacing)
		{
			double halfWidth = nodeSize.Width/2.0;
			double halfHeight = nodeSize.Height/2.0;
			if (WVh4 != null)
			{
				if (nodeSize.Width <= WVh4.Width && nodeSize.Height <= WVh4.Height)
				{
					// the node fits into the concentrator rectangle
					vAxE area = new vAxE(WVh4.X + halfWidth, WVh4.Y + halfHeight, WVh4.Width - nodeSize.Width, WVh4.Height - nodeSize.Height);
					busRect = ToGridRect(area, gridSpacing, false);
				}
				else if (fVhz && nodeSize.Width <= WVh4.Width)
				{
					// the node fits only horizontally
					vAxE area = new vAxE(WVh4.X + halfWidth, WVh4.Y + WVh4.Height / 2,WVh4.Width - nodeSize.Width, 0.0);
					busRect = ToGridRect(area, gridSpacing, false);
				}
				else if (fVhz && nodeSize.Height <= WVh4.Height)
				{
					// the node fits only vertically
					vAxE area = new vAxE(WVh4.X + WVh4.Width / 2, WVh4.Y + halfHeight, 0.0,WVh4.Height - nodeSize.Height);
					busRect = ToGridRect(area, gridSpacing, false);
				}
				else
				{
					busRect = null;
				}
			}
			obstacleRects = new qqOh();
			if (pVhQ != null)
			{
				WVYw cursor = pVhQ.Cursor();
				while (cursor.vj5N())
				{
					var rect = (vAxE)cursor.sj55;
					var enlarged = new vAxE(rect.X - halfWidth, rect.Y - halfHeight, rect.Width + nodeSize.Width,rect.Height + nodeSize.Height);
					obstacleRects.Add(ToGridRect(enlarged, gridSpacing, true));
					cursor.fj57();
				}
			}
			int limit;
			if (TVRH != System.Double.MaxValue)
			{
				limit = gqw7.a(System.Math.Ceiling(TVRH/gridSpacing));
			}
			else
			{
				limit = System.Int32.MaxValue;
			}

			lengthLimit = limit;
		}
		private static vAxE ToGridRect(vAxE rect, double gridSpacing, bool enclosing)
		{
			if (rect == null)
				return null;
			if (enclosing)
				return new vAxE(gqw7.a(System.Math.Floor(rect.BAxN / gridSpacing)),gqw7.a(System.Math.Floor(rect.cAx7 / gridSpacing)),gqw7.a(System.Math.Ceiling(rect.EhmX / gridSpacing)) + 1, gqw7.a(System.Math.Ceiling(rect.rhmJ / gridSpacing)) + 1);
			return new vAxE(gqw7.a(System.Math.Ceiling(rect.BAxN / gridSpacing)),gqw7.a(System.Math.Ceiling(rect.cAx7 / gridSpacing)),System.Math.Max(1, gqw7.a(System.Math.Floor(rect.EhmX / gridSpacing)) - 1),System.Math.Max(1, gqw7.a(System.Math.Floor(rect.rhmJ / gridSpacing)) - 1));
		}
		
		/// <summary> Returns <code>true</code> if a concentrator rectangle is set but no target area
		/// could be determined for it.
		/// </summary>
		internal virtual bool a()
		{
			return WVh4 != null && busRect == null;
		}
		
		/// <summary> Gets the maximum length that is still tolerated for a path to expand.
		/// 
		/// </summary>
		/// <returns>  the length limit in grid coordinates.
		/// </returns>
		internal virtual int b()
		{
			if (NVRA)
			{
				if (busRect != null)
				{
					int diagonal = gqw7.a(System.Math.Ceiling(System.Math.Sqrt(busRect.Width * busRect.Width + busRect.Height * busRect.Height)));
					return System.Math.Min(lengthLimit, diagonal);
				}
			}
			return lengthLimit;
		}
		
		/// <summary> Checks if the specified point is valid to add to the current found result.</summary>
		/// <param name="point">the point to test.
		/// </param>
		/// <returns>  <code>true</code> if point valid; <code>false</code> otherwise.
		/// </returns>
		internal virtual bool a(fhpl point)
		{
			if (obstacleRects != null)
			{
				WVYw cursor = obstacleRects.Cursor();
				while (cursor.vj5N())
				{
					// blocked by an obstacle
					if (Contains((vAxE)cursor.sj55, point))
						return false;
					cursor.fj57();
				}
			}
			if (NVRA && busRect != null)
				return Contains(busRect, point);
			return true;
		}
		private static bool Contains(vAxE rect, fhpl point)
		{
			// valid, if point lies inside the rectangle
			if (point.rhp3 >= rect.BAxN)
				if (point.rhp3 - rect.BAxN <= rect.EhmX)
					if (point.LhpO >= rect.cAx7)
						return point.LhpO - rect.cAx7 <= rect.rhmJ;
			return false;
		}
	}
}
