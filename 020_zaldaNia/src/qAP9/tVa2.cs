/*
 * Termination criterion like kVaY, with defaults 0.03/0.02, a 30000 cap on data.nj() and smoothed
 * progress. hjJ1 blends three ratios, squares the blend, and takes the larger of that square and
 * the iteration and time fractions. It then keeps an exponential average across calls in
 * _smoothedQuality, which lives on the instance and is reset only when the iteration count is
 * below 1.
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

	internal class tVa2 : XVak
	{
		protected double _qualityLimit;
		protected double _stabilityLimit;
		private double _smoothedQuality;
		protected int _maxIterations = Int32.MaxValue;
		protected long _maxDuration = 30000;

		public tVa2() : this(.03, .02)
		{
			_maxDuration = 30000;
		}

		public tVa2(double qualityLimit, double stabilityLimit)
		{
			_qualityLimit = qualityLimit;
			_stabilityLimit = stabilityLimit;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public virtual double a()
		{
			return _qualityLimit;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(double A_0)
		{
			_qualityLimit = A_0;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double b()
		{
			return _stabilityLimit;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void b(double A_0)
		{
			_stabilityLimit = A_0;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual int c()
		{
			return _maxIterations;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(int A_0)
		{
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
		public virtual long d()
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
		
		public virtual double hjJ1(ProcessingData data)
		{
			if(OjJm(data))
			{
				return 1;
			}
			if(data.ng() < 1)
			{
				_smoothedQuality = 0;
			}

			vV8G graph = data.ne();
			// Each ratio is 1 when its measure sits at its limit, and the weights are 0.4/0.5/0.1.
			// With the defaults and k6() = kw() = 0.5, the ratios are 0.515, 0 and 0.510, giving
			// 0.257 and a square of about 0.066.
			double qualityMeasure = (1 - graph.k6()) / (1 - _qualityLimit);
			double combinedMeasure = (1 - (graph.k6() + graph.kw())) / (1 - (_qualityLimit + _stabilityLimit));
			double stabilityMeasure = (1 - graph.kw()) / (1 - _stabilityLimit);
			double weighted = qualityMeasure * .4 + combinedMeasure * .5 + stabilityMeasure * .1;
			double squared = weighted * weighted;

			double iter = 0;
			if(_maxIterations > 0 && _maxIterations < Int32.MaxValue)
			{
				iter = (double)data.ng() / (double)_maxIterations;
			}

			double quality = Math.Max(squared, iter);
			// Elapsed time counts only while the algorithm's ac() is false.
			if(!data.OjJR().ac())
			{
				double time = 0;
				if(_maxDuration > 0 && _maxDuration < Int64.MaxValue)
				{
					time = (double)data.nj() / (double)_maxDuration;
				}
				quality = Math.Max(quality, time);
			}

			// Each call moves 40 percent of the way to the new value: starting from 0, a value of
			// 0.066 gives about 0.026, so reported progress lags the raw measure.
			_smoothedQuality = _smoothedQuality * .6 + quality * .4;
			quality = _smoothedQuality;
			if(quality < 0)
			{
				quality = 0;
			}
			if(quality > 1)
			{
				// Values above 1 become 0.9999999; exactly 1 comes only from the finished case.
				quality = 0.9999999;
			}
			return quality;
		}

		public virtual bool OjJm(ProcessingData data)
		{
			if(data.ne().k5().qAm8() < 2)
			{
				return true;
			}
			// Unlike kVaY, elapsed time comes from data.nj() and not from the algorithm.
			if(data.nj() > _maxDuration || data.ng() >= _maxIterations)
			{
				return true;
			}
			return data.ne().k6() < _qualityLimit && data.ne().kw() < _stabilityLimit;
		}
	}
}
