/*
 * Indexed list of layers; Insert creates a layer of a given cell type at a position.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface ILayerCollection
	{
		int Size();
		ILayer GetLayer(int i);
		ILayer Insert(CellType type, int position);
		void Remove(int index);
		ILayerCollection CreateInstance();
	}
}
