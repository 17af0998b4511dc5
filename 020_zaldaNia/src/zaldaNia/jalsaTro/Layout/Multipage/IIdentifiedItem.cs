/*
 * Same shape as IIdentifiedElement; IPageItemMapper.MapGroupItem returns one.
 */
namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public interface IIdentifiedItem
	{
		object Id { get; }
	}
}
