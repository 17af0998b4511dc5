/*
 * Exposes only an id object; IMultipageItemMap returns it for node label layouts.
 */
namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public interface IPageNodeIdentity
	{
		object Id{get;}
	}
}
