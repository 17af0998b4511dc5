/*
 * Declares a read-only key that exposes only an object Id, the same shape as INodeIdentity.
 */
using zaldaNia.jalsaTro.Algorithms;



namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public interface INodeKey
	{

		object Id
		{
			get;
		}
	}
}
