/*
 * A public interface of six lookups, each mapping one object to an object. Four take a parameter
 * named forNodeId and two one named forItemId.
 */
namespace sPgj
{
	public interface xwmI
	{
		// Methods

		[GxGX]
		object R0Rr([GxGX] object forNodeId);

		[GxGX]
		object v0Ro([GxGX] object forItemId);

		[GxGX]
		object d0R5([GxGX] object forItemId);

		[GxGX]
		object x0R4([GxGX] object forNodeId);

		[GxGX]
		object u0R9([GxGX] object forNodeId);

		[GxGX]
		object M0RQ([GxGX] object forNodeId);
	}
}
