namespace sPgj
{
	/// <summary>
	/// An internal interface that maps an object list and a kPuJ array to another object list.
	/// </summary>
	internal interface NPu2
	{
		// methods
		System.Collections.Generic.IList<object> RS7H(System.Collections.Generic.IList<object> param0, kPuJ[] param1);
	}
}
