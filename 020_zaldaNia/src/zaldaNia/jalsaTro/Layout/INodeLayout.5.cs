/*
 * Node box given by X, Y, Width and Height, changed only through SetLocation and SetSize.
 */
using zaldaNia.jalsaTro.Algorithms;
namespace zaldaNia.jalsaTro.Layout
{
	public interface INodeLayout
	{
		double X
		{ get; }
		double Y
		{ get; }
		double Width
		{ get; }
		double Height
		{ get; }
		void SetLocation(double x, double y);
		void SetSize(double width, double height);
	}
}
