using System.Collections.Generic;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace zaldaNia.Canvas.Drawing {
  /// <summary>
  /// Provides premade brushes with pattern typical to monochrome prints.
  /// </summary>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public static class HatchBrushes {
    /// <summary>
    /// Gets a single-colored brush with hatch pattern suitable for fills with 50% opaque color.
    /// The color is determined by the owning shape instance.
    /// </summary>
    public static Brush Hatch50 {
      get {
        return hatchBrush;
      }
    }

    /// <summary>
    /// Brush builder method for premade <see cref="Hatch50" /> brush.
    /// </summary>
    internal static readonly Brush hatchBrush = CreateHatchBrush50();

    /// <summary>
    /// Builds an 8x8 one-bit checkerboard: alternating rows of 10101010 and 01010101 give each
    /// pixel a differently colored neighbor on every side.
    /// </summary>
    private static Brush CreateHatchBrush50() {
      byte[] pixels = new byte[8];
      for (int i = 0; i<pixels.Length; ++i) {
        // Stride is one byte per row, so each byte is a whole 8-pixel row; 170 and 85 are mutually
        // inverted bit patterns.
        pixels[i] = (i & 1) == 0 ? (byte)170 : (byte)85;
      }
      List<Color> colors = new List<Color>();
      colors.Add(Colors.Black);
      colors.Add(Colors.White);
      // Index 0 maps to black and index 1 to white in the Indexed1 format.
      BitmapPalette palette = new BitmapPalette(colors);
      BitmapSource source = BitmapSource.Create(8, 8,
                                     96, 96,
                                     PixelFormats.Indexed1,
                                     palette,
                                     pixels, 1);

      ImageBrush hatch = new ImageBrush(source);
      hatch.TileMode = TileMode.Tile;
      // Absolute viewport and viewbox of 8 units tile the bitmap one pixel per unit, independent
      // of the filled shape's size.
      hatch.ViewportUnits = BrushMappingMode.Absolute;
      hatch.Viewport = new System.Windows.Rect(0, 0, 8, 8);
      hatch.ViewboxUnits = BrushMappingMode.Absolute;
      hatch.Viewbox = new System.Windows.Rect(0, 0, 8, 8);
      // Frozen so the shared static brush can be used across threads and cannot be modified by
      // callers.
      hatch.Freeze();
      return hatch;
    }
  }
}
