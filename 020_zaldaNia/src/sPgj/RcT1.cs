namespace sPgj
{
	/// <summary>
	/// An internal interface with one method that consumes an object list and one that takes
	/// nothing.
	/// </summary>
	internal interface RcT1
	{
		// Methods
		void SSTg(System.Collections.Generic.IList<object> param0);

		void ySTS();
	}
}
