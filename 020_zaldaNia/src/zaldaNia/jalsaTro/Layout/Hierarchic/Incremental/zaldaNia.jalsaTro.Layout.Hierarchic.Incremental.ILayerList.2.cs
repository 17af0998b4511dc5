/*
 * An indexed list of layers that supports typed insertion at a position, removal by index and
 * creation of a new list instance.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
	public interface ILayerList {
		int Size();

		ILayer GetLayer(int i);

		ILayer Insert(LayerType type, int position);

		void Remove(int index);

		ILayerList CreateInstance();
	}
}
