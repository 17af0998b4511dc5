/*
 * Three sbyte placement choices: Random at 0, Zero at 1 and AsIs at 2.
 */
namespace zaldaNia.jalsaTro.Layout.Organic
{
	public enum InitialPlacement : sbyte
	{
		Random = 0,
		Zero = 1,
		AsIs = 2,
	}
}
