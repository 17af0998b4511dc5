/*
 * Pairs an obstacle rectangle with its data object and a cost that starts at 0.
 */
using System;

namespace qAP9 
{
	public class YlMA 
	{
		internal readonly vAxE LlMV;
		internal readonly object JlMq;
		private double cost;
		public YlMA(vAxE bounds, object data) 
		{
			LlMV = bounds;
			JlMq = data;
		}

		public virtual vAxE hj80() 
		{
			return LlMV;
		}

		public virtual object tYlv() 
		{
			return JlMq;
		}

		public virtual double EjIW() 
		{
			return cost;
		}

		/// <summary>
		/// A negative value throws ArgumentException and leaves the old cost.
		/// </summary>
		public virtual void HYlB(double value) 
		{
			if (value < 0) 
			{
				throw new ArgumentException("specified cost has to be >= 0");
			}
			cost = value;
		}
	}
}
