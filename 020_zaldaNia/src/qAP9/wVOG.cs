/*
 * Picks, per structure, between uVOh and a required handler given at construction. Dj53 asks uVOh
 * first and passes the structure on to the handler only when that check fails; e() then returns
 * the result from whichever was used.
 */
using System;
namespace qAP9
{
	internal class wVOG : VVjk
	{
		internal VVjk tVOP;

		private int mode;
		private uVOh simpleCase;

		public wVOG(VVjk handler)
		{
			tVOP = null;
			if (handler == null)
				throw new System.ArgumentException("You must specify a handler for non-planar graphs!");
			tVOP = handler;
			simpleCase = new uVOh();
		}

		public virtual void Dj53(XV3n structure)
		{
			if (simpleCase.a(structure))
			{
				mode = 1;
				return ;
			}
			tVOP.Dj53(structure);
			mode = 2;
		}

		public virtual Phhn e()
		{
			// mode 0 means Dj53 has not run yet.
			if (mode == 0)
				throw new System.Exception("Invalid Execution Order: call 'createPlanarization' first!");
			if (mode == 1)
				return simpleCase.a();
			return tVOP.e();
		}
	}
}
