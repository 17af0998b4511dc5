/*
 * Element that exposes only an object Id; IPageItemMapper.MapLabelItem returns one.
 */
namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public interface IIdentifiedElement
	{
		object Id { get; }
	}
}
