/*
 * Abstract force that combines child forces: the subclass's ojJp supplies the children, and cjJl
 * runs each child against one shared scratch vector, calling MjJM on it before each child and
 * passing each child's result to force.SjJN. The loop is skipped when the list is null or mqf8.b
 * returns true.
 */
using System.Collections;
using System.Collections.Generic;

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
	abstract class MVap : XVsv
	{
		protected abstract IList<object> ojJp(XV8d grid, fVsQ context);
		
		public virtual iVIq cjJl(XV8d grid, fVsQ context, DVIV force)
		{
			IList<object> ofos = ojJp(grid, context);
			if( ofos != null && !mqf8.b(ofos) )
			{
				DVIV tmp_force = new zVy9();
				for(int i = 0; i < ofos.Count; i++)
				{
					// Each element must be an XVsv; any other type throws InvalidCastException
					// here.
					XVsv ofo = (XVsv)ofos[i];
					tmp_force.MjJM();
					force.SjJN(ofo.cjJl(grid, context, tmp_force));
				}
			}
			return force;
		}
	}
}
