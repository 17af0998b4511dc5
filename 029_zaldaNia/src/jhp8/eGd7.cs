/*
 * Two-valued enum in which Horizontal is 0 and therefore the default.
 */
namespace jhp8
{
	public enum eGd7
	{
		Horizontal = 0,
		Vertical
	}
}
