/*
 * Registers and removes listeners of the nested CellLifecycle listener type.
 */
namespace zaldaNia.jalsaTro.Layout.Router.Polyline {
	public interface ICellListenerRegistry {
		void AddListener(CellLifecycle.ICellLifecycleListener listener);

		void RemoveListener(CellLifecycle.ICellLifecycleListener listener);
	}
}
