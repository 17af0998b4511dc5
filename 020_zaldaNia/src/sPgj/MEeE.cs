namespace sPgj
{
	/// <summary>
	/// An internal interface extending QE0F with one parameterless member that returns a JE0u.
	/// </summary>
	internal interface MEeE : QE0F
	{
		// Properties

		[System.Runtime.CompilerServices.SpecialName]
		JE0u eu();
	}
}
