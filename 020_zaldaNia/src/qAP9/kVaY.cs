/*
 * Termination criterion: OjJm stops on fewer than two nodes, on the duration or iteration cap, or
 * when the graph's k6() and kw() are both below the quality and stability limits. hjJ1 reports
 * progress as the largest of a quality ratio, the iteration fraction and the time fraction.
 * Elapsed time comes from the algorithm cast to tVI9, so the algorithm must be one.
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
	internal class kVaY : XVak
	{
		protected int _maxIterations = Int32.MaxValue;
		protected long _maxDuration = Int64.MaxValue;
		protected double _qualityLimit;
		protected double _stabilityLimit;

		/// <summary>
		/// Defaults are a quality limit of 0.05, a stability limit of 0.03, and no iteration or
		/// duration cap.
		/// </summary>
		public kVaY() : this(.05, .03)
		{
		}
		
		public kVaY(double qualityLimit, double stabilityLimit)
		{
			_qualityLimit = qualityLimit;
			_stabilityLimit = stabilityLimit;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double b()
		{
			return _qualityLimit;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void c(double A_0)
		{
			_qualityLimit = A_0;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public virtual double c()
		{
			return _stabilityLimit;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void d(double A_0)
		{
			_stabilityLimit = A_0;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public virtual int d()
		{
			return _maxIterations;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(int A_0)
		{
			// Zero means no cap, and hjJ1 also treats the stored Int32.MaxValue as no cap.
			if(A_0 == 0)
			{
				_maxIterations = Int32.MaxValue;
			}
			else
			{
				_maxIterations = A_0;
			}
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public virtual long e()
		{
			return _maxDuration;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(long A_0)
		{
			if(A_0 == 0)
			{
				_maxDuration = Int64.MaxValue;
			}
			else
			{
				_maxDuration = A_0;
			}
		}
		
		public virtual double hjJ1(fVsQ data)
		{
			if(OjJm(data)) {
				return 1;
			}
			else
			{
				double qualityQuotient = (1 - _qualityLimit);
				// The ratio reaches 1 when k6() equals the limit: with limit 0.05, a k6() of 0.525
				// gives 1 - 0.475/0.95 = 0.5.
				double qualityMeasure = (1 - (data.ne().k6() - _qualityLimit) / qualityQuotient);

				double iter = 0;
				if(_maxIterations > 0 && _maxIterations < Int32.MaxValue)
				{
					iter = (double)data.ng() / (double)_maxIterations;
				}

				double quality = Math.Max(qualityMeasure, iter);

				double time = 0;
				if(_maxDuration > 0 && _maxDuration < Int64.MaxValue)
				{
					time = (double)((tVI9)(object)data.OjJR()).n() / (double)_maxDuration;
				}
				
				quality = Math.Max(quality, time);
				if(quality < 0)
				{
					quality = 0;
				}
				// Capping below 1 keeps exactly 1 for the finished case returned above.
				if(quality > 1)
				{
					quality = 0.9999999;
				}
				return quality;
			}
		}
		
		public virtual bool OjJm(fVsQ data)
		{
			// This check comes first, so a graph with 0 or 1 nodes stops before the tVI9 cast.
			if(data.ne().k5().qAm8() < 2)
			{
				return true;
			}
			if(((tVI9)(object)data.OjJR()).n() > _maxDuration || data.ng() >= _maxIterations)
			{
				return true;
			}
			return data.ne().k6() < _qualityLimit && data.ne().kw() < _stabilityLimit;
		}
	}
}
