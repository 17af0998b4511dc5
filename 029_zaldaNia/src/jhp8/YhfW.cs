/*
 * Yields two SizeD values and one RectD for each node.
 */
using zaldaNia.Geometry;
using zaldaNia.Graph;
namespace jhp8
{
	public interface YhfW
	{
		SizeD yYMC([Lh03] INode node);

		SizeD aYMr([Lh03] INode node);

		RectD VYMt([Lh03] INode node);
	}
}
