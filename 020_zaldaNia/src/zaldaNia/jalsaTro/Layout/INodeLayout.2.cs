/*
 * Node geometry with readable X, Y, Width and Height. The only mutators are SetCenter and SetSize.
 */
namespace zaldaNia.jalsaTro.Layout
{
  public interface INodeLayout
  {
    double X { get; }

    double Y { get; }

    double Width { get; }

    double Height { get; }

    void SetCenter(double x, double y);

    void SetSize(double width, double height);
  }
}
