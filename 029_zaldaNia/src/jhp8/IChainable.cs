/*
 * An element that can be given a next element to link to.
 */
namespace jhp8
{
	public interface IChainable : GhFB
	{
		void SetNext([Lh03] GhFB next);
	}
}
