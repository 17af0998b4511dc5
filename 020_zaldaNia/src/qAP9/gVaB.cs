/*
 * Per-cell force whose strength factor is (1 - cell.ls()) * sqrt(cell.lp()) * _friction, with a
 * default friction of 100.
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
	using XLayoutContainer = XV8d;
	using ProcessingData   = fVsQ;
	
	internal class gVaB : sVae
	{
		private double _friction;
		
		internal gVaB() : this(100)
		{
		}

		internal gVaB(double friction) 
		{
			_friction = friction;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public virtual double a()
		{
			return _friction;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(double A_0)
		{
			_friction = A_0;
		}
		
		public virtual void njJT(iVD8.DV8p cell, ProcessingData data, DVIV force)
		{
			// Cells with lp() of zero, ls() of exactly 1, or a grid vector for which m3() holds
			// are skipped, and force is left unchanged for them.
			if(cell.lp() == 0)
			{
				return;
			}
			
			double l = Math.Sqrt(cell.lp());
			if(l == 0)
			{
				return;
			}
			if(cell.ls() == 1)
			{
				return;
			}
			
			iVIq grid = cell.lq();
			if(grid.m3()) 
				return;
			
			// The passed vector is reused: it is loaded from the grid vector, passed through tjJc,
			// scaled and handed to cell.c. For example, lp 4, ls 0.5 and friction 100 give a
			// factor of 100.
			DVIV dM = force;
			dM.WjJx(grid.l5(), grid.l6(), grid.l7());
			dM.tjJc();
			dM.ejJg((1 - cell.ls()) * l * _friction);
			
			cell.c(dM);
		}
	}
}
