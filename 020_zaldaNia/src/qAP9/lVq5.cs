/*
 * Passes max(source.a(), source.b()) to the held rlDQ's IjXY, then source.a() to KY35.
 */
using System;

namespace qAP9
{
	internal class lVq5 : hVqg
	{
		private readonly rlDQ target;

		internal lVq5(rlDQ a)
		{
			target = a;
		}

		public virtual void xjxt(JVAE source)
		{
			target.IjXY(Math.Max((double) source.a(), source.b()));
			target.KY35(source.a());
		}
	}
}
