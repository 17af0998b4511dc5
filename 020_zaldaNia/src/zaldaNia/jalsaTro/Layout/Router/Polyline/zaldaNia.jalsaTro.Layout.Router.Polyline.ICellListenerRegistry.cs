/*
 * Registry for adding and removing cell event listeners, whose interface is nested in the
 * CellEvents static class.
 */
using CellEvents = zaldaNia.jalsaTro.Layout.Router.Polyline.CellEvents;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	public interface ICellListenerRegistry
	{
		void AddListener(CellEvents.ICellEventListener listener);

		void RemoveListener(CellEvents.ICellEventListener listener);
	}
}
