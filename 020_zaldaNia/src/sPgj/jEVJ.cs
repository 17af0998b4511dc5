namespace sPgj
{
	/// <summary>
	/// An internal interface with a parameterless void method and two void members taking an AEf4
	/// and an int.
	/// </summary>
	internal interface jEVJ
	{
		// methods

		void vSNb();

		// properties

		[System.Runtime.CompilerServices.SpecialName]
		void d1(AEf4 param0);

		[System.Runtime.CompilerServices.SpecialName]
		void d2(int param0);
	}
}
