/*
 * Computes a per-item value from a history of each item's lp() readings, returning 0 whenever ls()
 * is exactly 1. Each item keeps a 10-slot ring of readings across calls; once the ring is full and
 * its spread is below 0.1, the result is 0.9 times the latest reading, clamped to [0,1]. Until
 * then the fallback decides.
 */
using System;

namespace qAP9
{
	internal class eVI4 : nVaL
	{
		private nVaL fallback;
		private Vqa3 histories;

		public eVI4()
		{
			fallback = new AVac();
			histories = new Vqa3();
		}

		/// <summary>
		/// The AVac default is replaced at once by the given fallback.
		/// </summary>
		public eVI4(nVaL fallback)
		{
			this.fallback = new AVac();
			histories = new Vqa3();
			this.fallback = fallback;
		}

		public virtual double TjJ0(XV8d item, fVsQ context)
		{
			double ls = item.ls();
			if (ls != 1.0)
			{
				double lp = item.lp();
				eVI4.zVfV history = a(item);
				history.a(lp);
				if (history.a())
				{
					return Math.Max(0.0, Math.Min(lp * 0.9, 1.0));
				}

				return fallback.TjJ0(item, context);
			}

			return 0.0;
		}

		/// <summary>
		/// Histories are created on first use and kept for as long as this instance lives.
		/// </summary>
		internal virtual eVI4.zVfV a(XV8d item)
		{
			eVI4.zVfV history = (eVI4.zVfV) histories.b((object) item);
			if (history == null)
			{
				history = new eVI4.zVfV();
				histories.a((object) item, (object) history);
			}

			return history;
		}

		internal class zVfV
		{
			internal int index;
			internal readonly double[] values;
			internal bool full;

			public zVfV()
			{
				values = new double[10];
			}

			/// <summary>
			/// Ring buffer: the index wraps at 10, and full stays true after the first wrap, so
			/// older readings are overwritten in turn.
			/// </summary>
			public virtual void a(double value)
			{
				values[index] = value;
				index++;
				if (index == 10)
				{
					full = true;
					index = 0;
				}
			}

			/// <summary>
			/// Example: readings 0.50 to 0.58 span 0.08, which counts as stable; a span of 0.1 or
			/// more, or fewer than 10 readings, does not.
			/// </summary>
			public virtual bool a()
			{
				double pos;
				double num;
				int num2;
				if (full)
				{
					pos = double.MinValue;
					num = double.MaxValue;
					num2 = 0;
					while (num2 < 10)
					{
						pos = Math.Max(pos, values[num2]);
						num = Math.Min(num, values[num2]);
						num2++;
					}

					return pos - num < 0.1;
				}

				return false;
			}
		}
	}
}
