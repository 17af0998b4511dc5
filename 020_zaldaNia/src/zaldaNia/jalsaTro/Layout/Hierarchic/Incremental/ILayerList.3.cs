/*
 * Indexed list of layer sequences. Insert creates a sequence of a given item type at a position,
 * and CreateInstance returns another list.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface ILayerList
	{
		int Size();
		ILayerSequence GetLayer(int i);
		ILayerSequence Insert(SequenceItemType type, int position);
		void Remove(int index);
		ILayerList CreateInstance();
	}
}
