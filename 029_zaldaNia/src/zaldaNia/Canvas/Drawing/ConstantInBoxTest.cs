using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.Canvas.Drawing
{
  /// <summary>
  /// Specialized constant instances of <see cref="IBoxHitTester"/> interface.
  /// </summary>
  public sealed class ConstantInBoxTest : IBoxHitTester
  {
    /// <summary>
    /// Fixed at construction; the box and context are never looked at.
    /// </summary>
    private readonly bool value;

    private ConstantInBoxTest(bool value)
    {
      this.value = value;
    }

    /// <summary>
    /// Implemented explicitly, so callers reach IsInBox only through an IBoxHitTester reference.
    /// </summary>
    bool IBoxHitTester.IsInBox(RectD box, ICanvasContext ctx)
    {
      return value;
    }

    /// <summary>
    /// <b>True</b> in every case.
    /// </summary>
    public static readonly IBoxHitTester Always = new ConstantInBoxTest(true);

    /// <summary>
    /// <b>False</b> in every case.
    /// </summary>
    public static readonly IBoxHitTester Never = new ConstantInBoxTest(false);
  }
}
