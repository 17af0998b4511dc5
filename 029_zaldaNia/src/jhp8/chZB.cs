/*
 * ghTs extended with port locations: GetLocation turns a port and an ihED parameter into a point,
 * and CreateParameter builds an ihED from an owner and a point.
 */
using zaldaNia.Geometry;
namespace jhp8
{
	public interface chZB : ghTs
	{
		PointD GetLocation([Lh03] ohEX port, [Lh03] ihED locationParameter);

		[Lh03]
		ihED CreateParameter([Lh03] WhNV owner, PointD location);

		[Lh03]
		ghTs GetContext([Lh03] ohEX port, [Lh03] ihED locationParameter);
	}
}
