/*
 * Supplies the insets of a given node.
 */
namespace jhp8
{
	public interface IInsetsProvider
	{
		zaldaNia.Geometry.InsetsD GetInsets([Lh03] zaldaNia.Graph.INode node);
	}
}
