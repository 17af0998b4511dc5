/*
 * A single callback given the current entrance, the entered cell, their common interval, the list
 * of all entering intervals, and a context.
 */
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	public interface IEntranceCellHandler
	{
		void ProcessEntrance(rqjtdpecnnmg currentEntrance, mcqtgdiiqjisc enteredCell, rbfrppqmcdrsseedfd commonInterval, IList allEnterIntervals, ecpbofjrgstftnspe context);
	}
}
