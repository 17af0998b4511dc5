/*
 * Five plain values from 0 to 4, with None as the default; it is not a Flags enum.
 */
namespace jhp8
{
	public enum ejRH
	{
		None = 0,
		Maximum = 1,
		Minimum = 2,
		Horizontal = 3,
		Vertical = 4
	}
}
