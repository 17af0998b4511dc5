/*
 * Exposes only an id object; IMultipageItemMap returns it for edge label layouts.
 */
namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public interface IPageItemIdentity
	{
		object Id{get;}
	}
}
