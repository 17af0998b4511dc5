/*
 * An item that carries labels and supports type lookup.
 */
namespace jhp8
{
	public interface ILabelOwner : mhE5, ILookup, ShB5
	{
		[Lh03]
		zaldaNia.Utils.IListEnumerable<HhBW> Labels { get; }
	}
}
