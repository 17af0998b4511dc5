/*
 * Declares a read-only identity that exposes only an object Id.
 */
using zaldaNia.jalsaTro.Algorithms;



namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public interface INodeIdentity
	{

		object Id
		{
			get;
		}
	}
}
