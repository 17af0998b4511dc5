/*
 * Node geometry whose read-only X, Y, Width and Height change through SetLocation and SetSize.
 */
namespace zaldaNia.jalsaTro.Layout {
	public interface INodeLayout {
		double X { get; }

		double Y { get; }

		double Width { get; }

		double Height { get; }

		void SetLocation(double x, double y);

		void SetSize(double width, double height);
	}
}
