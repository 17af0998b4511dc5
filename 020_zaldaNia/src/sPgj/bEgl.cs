namespace sPgj
{
	/// <summary>
	/// An internal interface with an AEf4-taking member, a parameterless void method and an int
	/// member.
	/// </summary>
	internal interface bEgl
	{
		// Methods

		[System.Runtime.CompilerServices.SpecialName]
		void eb(AEf4 param0);

		void dSNK();

		// Properties

		[System.Runtime.CompilerServices.SpecialName]
		int ea();
	}
}
