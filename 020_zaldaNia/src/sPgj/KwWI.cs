/*
 * Declares one method that takes a zP0v and four doubles and returns a YxG3.
 */
namespace sPgj
{
	public interface KwWI
	{
		// Methods
		[TxGp]
		YxG3 pSlK([GxGX] zP0v nodeLayout, double param1, double param2, double param3, double param4);
	}
}
