/*
 * Indexed list of ghorrn layers supporting lookup, positional insert, removal and creating a new
 * list.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface ILayerList
	{
		int Size();

		ghorrn GetLayer(int i);

		ghorrn Insert(LayoutNodeType type, int position);
		
		void Remove(int index);

		ILayerList CreateInstance();
	}
}
