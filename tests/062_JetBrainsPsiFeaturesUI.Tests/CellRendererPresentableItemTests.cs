using System.Drawing;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Psi.Features.UI.DevExpressTreeView;
using JetBrains.UI.RichText;
using NUnit.Framework;

namespace JetBrains.Psi.Features.UI.Tests
{
  public class CellRendererPresentableItemTests
  {
    private sealed class UIApplication : IUIApplication
    {
      public IShellLocks ShellLocks => null;
    }

    [Test]
    public void APresentedItemsCellIsMeasuredDrawnAndHitTestedByItsText()
    {
      // The tree view draws a cell of a presented item through its renderer, with the theming of the IDE's UI application.
      ICellRenderer renderer = new CellRendererPresentableItem(new UIApplication());
      var item = new PresentableItem {RichText = new RichText("Controllers")};
      var renderParams = new RenderParams {Font = SystemFonts.DefaultFont, Padding = 6};
      var cell = new Rectangle(10, 0, 300, 24);
      using (var bitmap = new Bitmap(320, 24))
      using (var graphics = Graphics.FromImage(bitmap))
      {
        graphics.Clear(Color.White);
        var size = renderer.Measure(graphics, item, renderParams);
        Assert.That(size.Width, Is.GreaterThan(0));

        // The text's bounds reach half the padding into the room on each side of the text.
        var text = renderer.GetTextBounds(graphics, cell, item, renderParams);
        Assert.That((text.Left, text.Width), Is.EqualTo((cell.Left - 3, size.Width + 6)));
        Assert.That(renderer.GetText(item), Is.EqualTo("Controllers"));

        Assert.That(renderer.HitTest(graphics, new Point(cell.Left + size.Width / 2, 12), cell, item, renderParams, out _), Is.Not.Null);
        Assert.That(renderer.HitTest(graphics, new Point(cell.Right - 1, 12), cell, item, renderParams, out _), Is.Null);

        renderer.Render(graphics, cell, item, renderParams, false);
        var drawn = false;
        for (var x = cell.Left; x < cell.Left + size.Width && !drawn; x++)
          for (var y = 0; y < bitmap.Height && !drawn; y++)
            drawn = bitmap.GetPixel(x, y).ToArgb() != Color.White.ToArgb();
        Assert.That(drawn, Is.True);
        Assert.That(bitmap.GetPixel(cell.Right - 1, 12).ToArgb(), Is.EqualTo(Color.White.ToArgb()));
      }
    }
  }
}
