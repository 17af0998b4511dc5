/*
 * Builds five nVyo-wrapped forces around objects from overridable factory methods, registers them
 * with the algorithm in MjXK, and exposes their settings. Most accessors forward to the wrapped
 * nVyo's c/d and a members. g(k) maps one number, in steps, to the pressure setting and to the
 * integer settings of the inner and outer forces, which l4 and l2 reach through casts to WVfY and
 * LVfP.
 */
using qAw7;
using qAx7;
using qAD2;
using qAF7;
using qABP;
using qABp;
using qAcN;

using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Util;

namespace qAP9
{
	using XLayoutContainer = XV8d;
	using ProcessingData   = fVsQ;
	
	internal class cVa9 : OVsH
	{
		internal nVyo _innerForce;
		internal nVyo _outerForce;
		internal nVyo _centerForce;
		internal nVyo _cancelForce;
		internal nVyo _pressureForce;
		
		public cVa9()
		{
			// Inner and outer are given nVyo.bVyJ with 1, center gets fVyr with 0.3, pressure gets
			// bVyJ with 0, and cancel gets VVy8 with 0.01.
			_innerForce = new nVyo(DjJU(), nVyo.aVyW, 0d, 50d);
			_innerForce.a(nVyo.bVyJ);
			_innerForce.c(1);
			_outerForce = new nVyo(EjJF(), nVyo.aVyW, 0d, 50d);
			_outerForce.a(nVyo.bVyJ);
			_outerForce.c(1);
			_centerForce = new nVyo(c(), nVyo.aVyW, 0d, 200d);
			_centerForce.a(nVyo.fVyr);
			_centerForce.c(.3);
			_pressureForce = new nVyo(d(), nVyo.aVyW, 0d, 10000d);
			_pressureForce.a(nVyo.bVyJ);
			_pressureForce.c(0);
			_cancelForce = new nVyo(new BVy5(), nVyo.aVyW, 0d, 1d);
			_cancelForce.a(nVyo.VVy8);
			_cancelForce.c(.01);
		}

		internal virtual gVSp.DVSU c()
		{
			return new gVSp.DVSU();
		}

		/// <summary>
		/// A subclass may override these factories, but l1 to l4 still cast the objects held by the
		/// outer and inner forces to LVfP and WVfY.
		/// </summary>
		internal virtual XVsv DjJU()
		{
			return new WVfY();
		}

		internal virtual XVsv EjJF()
		{
			return new LVfP();
		}

		internal virtual XVsv d()
		{
			return new QV8x();
		}
		
		/// <summary>
		/// The base registration runs first, then the forces are added in the order inner, outer,
		/// cancel, center, pressure.
		/// </summary>
		public override void MjXK(SVDe algorithm)
		{
			base.MjXK(algorithm);
			algorithm.a(_innerForce);
			algorithm.a(_outerForce);
			algorithm.a(_cancelForce);
			algorithm.a(_centerForce);
			algorithm.a(_pressureForce);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public virtual double e()
		{
			return _outerForce.d();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void b(double A_0)
		{
			_outerForce.c(A_0);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual nVyo.YVSA f()
		{
			return _outerForce.a();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(nVyo.YVSA A_0)
		{
			_outerForce.a(A_0);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double g()
		{
			return _innerForce.d();
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void c(double A_0)
		{
			_innerForce.c(A_0);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual nVyo.YVSA h()
		{
			return _innerForce.a();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void b(nVyo.YVSA A_0)
		{
			_innerForce.a(A_0);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double i()
		{
			return _cancelForce.d();
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void d(double A_0)
		{
			_cancelForce.c(A_0);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public virtual nVyo.YVSA j()
		{
			return _cancelForce.a();
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void c(nVyo.YVSA A_0)
		{
			_cancelForce.a(A_0);
		}
		
		public virtual double Kj26()
		{
			return _centerForce.d();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double l()
		{
			return _pressureForce.d();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void e(double A_0)
		{
			_pressureForce.c(A_0);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void f(double A_0)
		{
			_centerForce.c(A_0);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual nVyo.YVSA m()
		{
			return _centerForce.a();
		}
		
		public virtual void d(nVyo.YVSA A_0)
		{
			_centerForce.a(A_0);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual int l1()
		{
			// The cast throws InvalidCastException unless _outerForce.f() returns an LVfP; l3 and
			// l4 likewise need a WVfY from the inner force.
			return ((LVfP)(object)_outerForce.f()).a();
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void l2(int k)
		{
			((LVfP)(object)_outerForce.f()).a(k);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual int l3()
		{
			return ((WVfY)(object)_innerForce.f()).a();
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void l4(int k)
		{
			((WVfY)(object)_innerForce.f()).a(k);
		}

		/// <summary>
		/// Each band runs up to, but not including, its upper bound. Exactly 0 gives
		/// pressure/inner/outer 0/1/1, any other k under 0.2 (negative values included) gives
		/// 0/2/1, and 1 or more gives 2/3/3. For example, k = 0.75 gives 0.1, 3, 3. Below 0.7 only
		/// the integer settings rise; from 0.7 they stay at 3 and pressure grows.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void g(double k)
		{
			if(k == 0)
			{
				e(0);
				l4(1);
				l2(1);
			}
			else if(k < .2)
			{
				e(0);
				l4(2);
				l2(1);
			}
			else if(k < .4)
			{
				e(0);
				l4(1);
				l2(2);
			}
			else if(k < .5)
			{
				e(0);
				l4(2);
				l2(2);
			}
			else if(k < .6)
			{
				e(0);
				l4(3);
				l2(2);
			}
			else if(k < .7) 
			{
				e(0);
				l4(3);
				l2(3);
			}
			else if(k < .8)  
			{
				e(.1);
				l4(3);
				l2(3);
			}
			else if(k < .9) 
			{
				e(0.3);
				l4(3);
				l2(3);
			}
			else if(k < 1) 
			{
				e(.6);
				l4(3);
				l2(3);
			}
			else	
			{
				e(2);
				l4(3);
				l2(3); 
			}
		}
	}
}
