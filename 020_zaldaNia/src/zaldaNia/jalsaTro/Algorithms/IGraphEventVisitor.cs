/*
 * Receives a dlmsnljqkq event through a single Visit callback.
 */
namespace zaldaNia.jalsaTro.Algorithms
{
	public interface IGraphEventVisitor
	{
		void Visit(dlmsnljqkq e);
	}
}
