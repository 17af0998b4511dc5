/*
 * Adds and removes cell lifecycle listeners; IPartitionCellBuilder is itself such a listener.
 */
namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	public interface ICellListenerRegistry
	{
		void AddCellListener(CellLifecycle.ICellLifecycleListener listener);
		void RemoveCellListener(CellLifecycle.ICellLifecycleListener listener);
	}
}
