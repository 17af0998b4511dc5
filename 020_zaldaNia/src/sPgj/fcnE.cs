namespace sPgj
{
	/// <summary>
	/// An internal interface that redeclares Equals and GetHashCode along with two object members.
	/// Under the .NET contract, equal instances must return equal hash codes.
	/// </summary>
	internal interface fcnE
	{
		bool Equals(object param0);

		[System.Runtime.CompilerServices.SpecialName]
		object rz();

		[System.Runtime.CompilerServices.SpecialName]
		object r0();

		int GetHashCode();
	}
}
