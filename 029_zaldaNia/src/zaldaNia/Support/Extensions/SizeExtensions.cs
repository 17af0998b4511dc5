using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
namespace zaldaNia.Support.Extensions
{
  /// <summary>
  /// Extension methods for sizes.
  /// </summary>
  public static class SizeExtensions
  {
    /// <summary>
    /// Converts the supplied <see cref="ISize"/> to its <see cref="SizeD"/> representation.
    /// </summary>
    public static SizeD ToSizeD( this ISize size )
    {
      // Width and height are read once; the result does not follow later changes to the source
      // size.
      return new SizeD( size.Width, size.Height );
    }
  }
}
