namespace sPgj
{
	/// <summary>
	/// An internal interface extending EEbF with object-consuming void methods, a bool member, two
	/// int methods and an object getter.
	/// </summary>
	internal interface UcmT : EEbF
	{
		// methods

		void dSTi(object param0);

		// properties

		[System.Runtime.CompilerServices.SpecialName]
		bool q4();

		int BST6();

		object qST2();

		int GSTv();
		void xSTH(object param0);
	}
}
