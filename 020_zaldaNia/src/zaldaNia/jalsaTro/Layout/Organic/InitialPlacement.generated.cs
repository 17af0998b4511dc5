/*
 * Lists initial placement choices with explicit sbyte values; Random is zero, the default.
 */
namespace zaldaNia.jalsaTro.Layout.Organic
{
	public enum InitialPlacement : sbyte
	{
		Random = 0,
		Zero = 1,
		AsIs = 2
	}
}
