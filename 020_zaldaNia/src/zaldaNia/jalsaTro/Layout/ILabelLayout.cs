/*
 * Label geometry as a RectangleD Box and an OrientedBox, with a settable UserData slot.
 */
namespace zaldaNia.jalsaTro.Layout
{
  using zaldaNia.jalsaTro.Algorithms.Geometry;

  public interface ILabelLayout
  {
    RectangleD Box { get; }

    OrientedRectangle OrientedBox { get; }

    object UserData { get; set; }
  }
}
