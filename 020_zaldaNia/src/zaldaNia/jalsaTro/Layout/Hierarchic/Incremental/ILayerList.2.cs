/*
 * An indexed list of layers that supports counting, lookup, typed insertion at a position, removal
 * by index, and creating another instance of the list.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface ILayerList
	{
		int Size();

		ILayer GetLayer(int i);

		ILayer Insert(IncrementalNodeType type, int position);

		void Remove(int index);

		ILayerList CreateInstance();
	}
}
