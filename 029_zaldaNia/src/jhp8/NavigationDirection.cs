/*
 * Navigation directions; Left is 1, Right 2, Parent 5, Child 6.
 */
namespace jhp8
{
	public enum NavigationDirection
	{
		None = 0,
		Left,
		Right,
		Parent = 5,
		Child
	}
}
