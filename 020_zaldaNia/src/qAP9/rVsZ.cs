/*
 * Force that yields a vector from the container's lj() position toward _location, but only once
 * the distance reaches _range - _scale. Beyond that distance the length grows by one per _scale of
 * extra distance.
 */
using System;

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
	internal class rVsZ : XVsv
	{
		private double _scale;
		private double _range;
		private iVIq _location;
		
		/// <summary>
		/// Scale and range start at 0, so no force results until both are set.
		/// </summary>
		public rVsZ()
		{
			_location = new zVy9();
		}

		public rVsZ(iVIq loc, double scale, double range) 
		{
			_location = new zVy9();
			_scale = scale;
			_range = range;
			_location = loc;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public virtual double a()
		{
			return _scale;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(double A_0)
		{
			_scale = A_0;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public virtual double b()
		{
			return _range;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void b(double A_0)
		{
			_range = A_0;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public virtual iVIq c()
		{
			return _location;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(iVIq A_0)
		{
			_location = A_0;
		}
		
		public virtual iVIq cjJl(XV8d container, fVsQ data, DVIV force)
		{
			iVIq si = container.lj();
			double dx = _location.l5() - si.l5();
			double dy = _location.l6() - si.l6();
			double DIST = Math.Sqrt(dx*dx + dy*dy);
			double TDx = _range - _scale;

			// Nothing is written when _scale or _range - _scale is not positive, or when the
			// position is closer than that threshold. Reaching the else branch implies DIST >= TDx
			// > 0, so the division below is by a positive number.
			if(_scale <= 0) {}
			else if(TDx <= 0) {}
			else if(DIST < TDx) {}
			else
			{
				// Range 100 and scale 20 give a threshold of 80. At DIST 100 with dx 60 and dy 80,
				// T is 1 and the components are 0.6 and 0.8.
				double T = (DIST - TDx)/_scale;
				double nx = dx/DIST*T;
				double ny = dy/DIST*T;
				force.m6(nx);
				force.m7(ny);
				force.m8(0.0);
				return force;
			}
			return force;
		}
	}
}
