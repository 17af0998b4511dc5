using System.Drawing;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.PsiFeatures.UIInteractive.Core.DevExpressTreeView;
using JetBrains.UI.RichText;
using JetBrains.Util.NetFX.Interop.GraphicsContainers;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Tests
{
  public class CellRendererTests
  {
    [Test]
    public void ACellsTextBoundsTakeTheCellsPlaceAndTheTextsWidth()
    {
      using (var bitmap = new Bitmap(300, 20))
      using (var graphics = Graphics.FromImage(bitmap))
      using (var gc = GraphicsContainers.FromGraphics(graphics, graphics.Dpi()))
      {
        var renderParams = new RenderParams();
        var cell = new Rectangle(10, 2, 280, 16);
        var text = new RichText("Orders.Save");
        var width = RichTextPainter.GetSize(text, gc, renderParams).Width;

        Assert.That(new CellRendererRichText().GetTextBounds(gc, cell, text, renderParams), Is.EqualTo(new Rectangle(10, 2, width, 16)));

        // An item's text bounds reach half the gap between its images and its text into the room on each side.
        var item = new PresentableItem {RichText = text};
        var bounds = new CellRendererPresentableItem(new UIApplication()).GetTextBounds(gc, cell, item, renderParams);
        Assert.That((bounds.Left, bounds.Width), Is.EqualTo((9, width + 2)));
      }
    }

    private sealed class UIApplication : IUIApplication
    {
      public IShellLocks ShellLocks => null;
    }
  }
}
