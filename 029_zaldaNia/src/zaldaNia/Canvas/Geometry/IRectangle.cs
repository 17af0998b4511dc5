using System.Reflection;

namespace zaldaNia.Canvas.Geometry
{
  /// <summary>
  /// A read-only axis-parallel rectangle: its top left corner and its size.
  /// </summary>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  public interface IRectangle : IPoint, ISize
  {
  }
}
