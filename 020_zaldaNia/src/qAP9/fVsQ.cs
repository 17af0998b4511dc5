/*
 * Carries per-run state for forces and criteria: the gridding (returned both as iVD8 and as vV8G),
 * the algorithm, a random source, the start time, an iteration count, a value and two movers. nj()
 * derives elapsed time from the stored start. FjJO releases the movers and must be called at most
 * once, because it dereferences _mover before clearing it.
 */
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
	internal class fVsQ
	{
		private hqDO _random;
		private long _startTime;
		private iVD8 _dissection;
		private SVDe _algorithm;
		private int _iterations;

		private double _value;
		private Lqsr _baseMover;

		private Lqsr _mover;
		
		/// <summary>
		/// Leaves every field at its default for subclasses.
		/// </summary>
		protected fVsQ()
		{
		}

		internal fVsQ(iVD8 dissection, SVDe algorithm) : this(dissection, algorithm, true, true)
		{
		}
		
		internal fVsQ(iVD8 dissection, SVDe algorithm, bool setRandom, bool useAttractionRepulsions)
		{
			_dissection = dissection;
			_algorithm = algorithm;
			
			_startTime = gqw7.d();

			// When setRandom is true, the hqDO constructor taking the constant 1337L is used;
			// otherwise the parameterless one is used.
			if(setRandom)
			{
				_random = new hqDO(1337L);
			} else
			{
				_random = new hqDO();
			}
			
			_baseMover = rqag.vqa5.njsl();
			// Without attraction/repulsion, both fields refer to the same mover object.
			_mover = useAttractionRepulsions ? rqag.a().njsl() : _baseMover;
		}

		internal virtual SVDe OjJR()
		{
			return _algorithm;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual long nb()
		{
			return _startTime;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double nc()
		{
			return _value;
		}

		internal virtual void xjJG(double a)
		{
			_value = a;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual vV8G ne()
		{
			return _dissection;
		}

		internal virtual void IjJP(iVD8 d)
		{
			_dissection = d;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual int ng()
		{
			return _iterations;
		}

		internal virtual void tjJj(int a)
		{
			_iterations = a;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual hqDO ni()
		{
			return _random;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual long nj()
		{
			return gqw7.d() - _startTime;
		}

		internal virtual iVD8 fjJY()
		{
			return _dissection;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double nl()
		{
			return _algorithm.ab();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double nm()
		{
			return _algorithm.aa();
		}

		internal virtual Lqsr kjJu()
		{
			return _baseMover;
		}

		internal virtual Lqsr UjJ3()
		{
			return _mover;
		}

		internal virtual void FjJO()
		{
			_baseMover = null;
			// When both fields share one mover, qjsq still runs on it only once, through _mover.
			_mover.qjsq();
			_mover = null;
		}
	}
}
