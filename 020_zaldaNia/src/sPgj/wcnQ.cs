/*
 * An internal object set. Through ISet<object>, its Add must return false for an element already
 * present. It adds members that return an IComparer<object> and two objects.
 */
namespace sPgj
{
	internal interface wcnQ : System.Collections.Generic.ISet<object>, System.Collections.Generic.ICollection<object>, System.Collections.Generic.IEnumerable<object>, System.Collections.IEnumerable
	{
		// Methods

		[System.Runtime.CompilerServices.SpecialName]
		System.Collections.Generic.IComparer<object> r8();

		// Properties

		[System.Runtime.CompilerServices.SpecialName]
		object r9();

		[System.Runtime.CompilerServices.SpecialName]
		object sa();
	}
}
