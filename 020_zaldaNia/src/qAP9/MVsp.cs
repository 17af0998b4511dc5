/*
 * Base class holding a replaceable item list and two settable references, sVae and nVaL, for
 * subclasses that implement YjJq.
 */
using System.Collections.Generic;

namespace qAP9
{
	internal abstract class MVsp : nVsT
	{
		protected IList<object> MVs9 = new Lqf3();

		protected sVae gVsU;

		protected nVaL YVsF;

		public abstract void YjJq(fVsQ p0);

		public virtual IList<object> c()
		{
			return Eqfc.a(MVs9);
		}

		public virtual void SjXz(IList<object> items)
		{
			// Refills the existing list instead of swapping the instance, so the field keeps its
			// identity.
			MVs9.Clear();
			mqf8.b<object>(MVs9, items);
		}

		public virtual sVae d()
		{
			return gVsU;
		}

		public virtual void jjJH(sVae value)
		{
			gVsU = value;
		}

		public virtual nVaL e()
		{
			return YVsF;
		}

		public virtual void SjJA(nVaL value)
		{
			YVsF = value;
		}

		public virtual void jjJV()
		{
		}
	}
}
