/*
 * Internal callback that receives the old and the new iG0K value.
 */
namespace jhp8
{
	internal delegate void dGW2(iG0K oldValue, iG0K newValue);
}
