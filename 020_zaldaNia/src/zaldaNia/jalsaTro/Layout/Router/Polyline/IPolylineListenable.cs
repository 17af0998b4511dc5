/*
 * Lets ICellListener instances be registered and unregistered.
 */
namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	public interface IPolylineListenable
	{
		void AddListener(PolylineCellEvents.ICellListener listener);

		void RemoveListener(PolylineCellEvents.ICellListener listener);
	}
}
