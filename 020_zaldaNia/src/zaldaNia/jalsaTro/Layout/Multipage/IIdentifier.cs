/*
 * Has the same shape as IIdentified: one getter-only object Id property.
 */
namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public interface IIdentifier
	{
		object Id
		{
			get;
		}
	}
}
