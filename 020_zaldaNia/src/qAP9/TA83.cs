/*
 * Charges a routing cost for moving from an entrance's cell into a cell whose obstacle list
 * differs. The cost is the sum of EjIW() over the new cell's obstacles that the entrance's cell
 * does not already hold. VjNF passes a positive sum to Mqfm.b with f and leaves f alone otherwise.
 * Nothing is charged when the lists are equal, when HjNB.pj7n() accepts the list, or when the list
 * involves the source or target obstacle of HjNB.gYh9().
 */
using zaldaNia.Layout;

namespace qAP9
{
	internal class TA83 : qAoN
	{
		internal override void VjNF(JleK b, wlMu c, QlMh[] d, ulb3[] e, double[] f, double[] g)
		{
			var num = GetEnteredObstacleCost(b, c);
			if (num > 0)
			{
				Mqfm.b(f, num);
			}
		}

		private double GetEnteredObstacleCost(JleK entrance, wlMu cell)
		{
			var dataProvider = XjNv().AjcI.ijcp;
			System.Collections.Generic.IList<object> list = dataProvider.HYq3(cell);
			System.Collections.Generic.IList<object> list2 = dataProvider.HYq3(entrance.HYAt);
			if (mqf8.b<object>(list))
			{
				return 0.0;
			}
			if (list.Equals(list2))
			{
				return 0.0;
			}
			if (HjNB.pj7n().a(list))
			{
				return 0.0;
			}
			if (ContainsEndObstacle(list))
			{
				return 0.0;
			}
			// Only newly entered obstacles count: with entrance cell {A} and cell {A, B}, the
			// result is B's EjIW().
			double num = 0.0;
			var hashSet = new oqwb(list2);
			IIterator iterator = mqf8.c<object>(list);
			while (iterator.HasNext())
			{
				var obstacle = (YlMA)iterator.Next();
				if (!hashSet.Contains(obstacle))
				{
					num += obstacle.EjIW();
				}
			}
			return num;
		}

		private bool ContainsEndObstacle(System.Collections.Generic.IList<object> obstacles)
		{
			var sourceObstacle = HjNB.gYh9().Xj78;
			var targetObstacle = HjNB.gYh9().Target;
			if (obstacles.Contains(sourceObstacle) || obstacles.Contains(targetObstacle))
			{
				return true;
			}
			// A negative margin shrinks the bounds: 10 by 10 at (0,0) becomes 9.82 by 9.82 at
			// (0.09,0.09).
			var sourceBounds = GetEnlargedBounds(sourceObstacle, -0.09);
			var targetBounds = GetEnlargedBounds(targetObstacle, -0.09);
			for (var i = 0; i < obstacles.Count; i++)
			{
				var bounds = ((YlMA)obstacles[i]).hj80();
				if (vAxE.jAx2(bounds, sourceBounds) || vAxE.jAx2(bounds, targetBounds))
				{
					return true;
				}
			}
			return false;
		}

		private static vAxE GetEnlargedBounds(YlMA obstacle, double margin)
		{
			var bounds = obstacle.hj80();
			var location = bounds.Location;
			return new vAxE(location.X - margin, location.Y - margin, bounds.Width + 2.0 * margin, bounds.Height + 2.0 * margin);
		}
	}
}
