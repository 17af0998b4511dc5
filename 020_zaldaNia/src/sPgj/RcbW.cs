namespace sPgj
{
	/// <summary>
	/// A public interface whose methods take object ids and return Bcfv values, plus two void
	/// methods.
	/// </summary>
	public interface RcbW
	{
		// Methods
		void bSlT();

		[GxGX]
		Bcfv USlp([GxGX] object referenceId, [GxGX] object belowId);

		/// <summary>
		/// USlp and USlX each have an overload adding two ints, the last of which defaults to 0, so
		/// callers may pass three or four arguments.
		/// </summary>
		[GxGX]
		Bcfv USlp([GxGX] object referenceId, [GxGX] object belowId, int param2, int param3 = 0);

		[GxGX]
		Bcfv USlX([GxGX] object referenceId, [GxGX] object aboveId);

		[GxGX]
		Bcfv USlX([GxGX] object referenceId, [GxGX] object aboveId, int param2, int param3 = 0);

		[GxGX]
		Bcfv lSlD([GxGX] object referenceId, [GxGX] object sameLayerId);

		[GxGX]
		Bcfv DSlm([GxGX] object nodeId);

		[GxGX]
		Bcfv CSls([GxGX] object nodeId);

		void eSln([GxGX] object nodeId);
	}
}
