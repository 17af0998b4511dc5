// Stand-in for WPF's formatted text (PresentationCore; test-only WPF under Mono): the size of a text set in a typeface
// at a size (WPF's units, 1/96 inch), measured by the drawing library's fonts; it is not drawn here.
using System.Drawing;
using System.Globalization;

namespace System.Windows.Media
{
  public class FormattedText
  {
    public FormattedText(string textToFormat, CultureInfo culture, FlowDirection flowDirection, Typeface typeface, double emSize,
      Brush foreground)
    {
      using (var bitmap = new Bitmap(1, 1))
      using (Graphics graphics = Graphics.FromImage(bitmap))
      using (var font = new Font(typeface.FontFamily.Source, (float)emSize, GraphicsUnit.Pixel))
      {
        SizeF size = graphics.MeasureString(textToFormat, font, PointF.Empty, StringFormat.GenericTypographic);
        Width = size.Width;
        Height = Math.Max(size.Height, font.GetHeight(graphics));
      }
    }

    public double Width { get; }

    public double Height { get; }

    public TextAlignment TextAlignment { get; set; }
  }
}
