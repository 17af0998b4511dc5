/*
 * Declares adding and removing PolylineRouting.ICellListener instances on a registry.
 */
namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	public interface ICellListenerRegistry
	{
		void AddCellListener(PolylineRouting.ICellListener listener);
		void RemoveCellListener(PolylineRouting.ICellListener listener);
	}
}
