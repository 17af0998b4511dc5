/*
 * Port whose owner may be null, with a style.
 */
namespace jhp8
{
	public interface IPort : ILabelOwner, mhE5, ILookup, ShB5
	{
		[CanBeNull]
		WhNV Owner { get; }

		[Lh03]
		YhE8 Style { get; }
	}
}
