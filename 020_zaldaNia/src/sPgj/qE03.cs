namespace sPgj
{
	/// <summary>
	/// An internal interface with one void member that takes a long.
	/// </summary>
	internal interface qE03
	{
		// Methods

		[System.Runtime.CompilerServices.SpecialName]
		void ep(long param0);
	}
}
