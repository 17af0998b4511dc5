/*
 * Internal callback invoked with a single argument.
 */
namespace jhp8
{
	internal delegate void LayoutCallback(OGFy argument);
}
