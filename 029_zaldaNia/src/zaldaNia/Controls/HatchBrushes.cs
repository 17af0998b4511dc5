using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace zaldaNia.Controls;

/// <summary>
/// Provides precreated brushes for common visual styles
/// which are not available in WPF.
/// </summary>
[Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
internal static class HatchBrushes
{
  /// <summary>
  /// Returns a <see cref="Brush"/> instance specifying
  /// the <see cref="HatchStyle.Percent50"/> hatch style.
  /// </summary>
  /// <returns>
  /// a <see cref="Brush"/> instance specifying
  /// the <see cref="HatchStyle.Percent50"/> hatch style.
  /// </returns>
  public static Brush Hatch50 => hatch50;

  private static readonly Brush hatch50;

  static HatchBrushes()
  {
    const int s = 8;
    byte[] data = new byte[s];
    for (int i = 0; i < data.Length; i++)
    {
      // Alternating rows of 0xAA and 0x55 shift the bit pattern by one pixel each row, giving a
      // checkerboard of the two palette colors.
      data[i] = (i & 1) == 0 ? (byte)0xAA : (byte)0x55;
    }
    BitmapPalette? palette = new BitmapPalette(new List<Color>(2) { Colors.Black, Colors.White });
    // The stride is 1 byte because a row of 8 one-bit pixels fills exactly one byte.
    ImageBrush brush = new ImageBrush(BitmapSource.Create(s, s, 96, 96, PixelFormats.Indexed1, palette, data, 1))
    {
      TileMode = TileMode.Tile,
      ViewportUnits = BrushMappingMode.Absolute,
      Viewport = new Rect(0, 0, s, s),
      ViewboxUnits = BrushMappingMode.Absolute,
      Viewbox = new Rect(0, 0, s, s)
    };
    // A frozen brush can be shared by all callers and across threads.
    brush.Freeze();
    hatch50 = brush;
  }
}
