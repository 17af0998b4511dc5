/*
 * Internal source of ICompoundEdit objects, built from a name and a description and optionally
 * from items.
 */
using System.Collections.Generic;
namespace jhp8
{
	internal interface ehD7
	{
		/// <summary>
		/// The selector defaults to null and maps each item to eh87.
		/// </summary>
		[Lh03]
		ICompoundEdit hYiy<Ru9X>(string name, string description, IEnumerable<Ru9X> items, cRPt<Ru9X> selector = null);

		void BYiS(DhDx item);

		[Lh03]
		ICompoundEdit SYi4(string name, string description);
	}
}
