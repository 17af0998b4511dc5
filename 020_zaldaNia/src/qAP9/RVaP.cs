/*
 * Termination criterion driven by one factor: b(k) stores k, sets the quality limit to 0.5 - 0.48k
 * and sets the stability limit to 0.2 - 0.18k. So k = 1 gives 0.02 for both and k = 0 gives 0.5
 * and 0.2. The constructor keeps duration uncapped and applies k = 1.
 */
using System;

using qAw7;
using qAx7;
using qAD2;
using qAF7;
using qABP;
using qABp;
using qAcN;

using zaldaNia.Algorithms.Util;

namespace qAP9
{
	using ProcessingData = fVsQ;
	
	internal class RVaP : kVaY
	{
		public RVaP()
		{
			base.a(Int64.MaxValue);
			b(1);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public virtual double a()
		{
			return _factor;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void b(double A_0)
		{
			_factor = A_0;
			a(A_0);
		}
		
		private void a(double k)
		{
			double m1 = .02;
			double m2 = .5;
			double m3 = m2 - m1;
			double qShift = m2 - m3*k;

			double m4 = .02;
			double m5 = .2;
			double m6 = m5 - m4;
			double dQShift = m5 - m6*k;
			
			c(qShift);
			d(dQShift);
		}
		
		private double _factor;
	}
}
