/*
 * Supplies MVap's child forces by asking the subclass's LjJ9 for a provider built from the graph's
 * nodes and reading that provider with the grid's lr() key. A null provider or a null value yields
 * Eqfc.sqfd; a non-null value must be an IList<object>, or the cast throws.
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
	using XLayoutContainer = XV8d;
	using ProcessingData   = fVsQ;
	
	internal abstract class jVam : MVap
	{
		protected abstract IDataProvider LjJ9(LqyC nodes);

		protected override IList<object> ojJp(XLayoutContainer grid, ProcessingData context)
		{
			vV8G graph = context.ne();
			
			LqyC nodes = graph.k5();
			
			IDataProvider ofos = LjJ9(nodes);
			if(ofos == null) 
			{
				return Eqfc.sqfd;
			}
			
			IList<object> result = (IList<object>)ofos.Get(grid.lr());
			if(result == null) return Eqfc.sqfd;
			return result;
		}
	}
}
