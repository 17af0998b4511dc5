namespace sPgj
{
	/// <summary>
	/// An internal interface with a void method taking an IENR and a parameterless int member,
	/// whose @ prefix lets the keyword in serve as a name.
	/// </summary>
	internal interface PEU1
	{
		void JSif(IENR param0);

		// Properties

		[System.Runtime.CompilerServices.SpecialName]
		int @in();
	}
}
