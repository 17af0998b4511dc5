/*
 * Tests a location in a given context, returning true or false.
 */
namespace jhp8
{
	public delegate bool LocationPredicate(qhNH context, zaldaNia.Geometry.PointD location);
}
