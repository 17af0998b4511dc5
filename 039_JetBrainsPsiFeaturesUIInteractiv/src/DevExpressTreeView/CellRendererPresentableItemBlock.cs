/*
 * Does the same adapter work for PresentableItemBlock data, delegating to the static
 * PresentableItemBlockRenderer with the injected theming. Text bounds still use the gap from
 * PresentableItemRenderer, so both item renderers pad text in the same way. Render ignores the
 * animation flag and always draws a static frame.
 */
using System.Collections.Generic;
using System.Drawing;
using JetBrains.Annotations;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Application.UI.Controls;
using JetBrains.Application.Icons;
using JetBrains.UI;
using JetBrains.UI.Controls.Utils;
using JetBrains.UI.Extensions;
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;
using JetBrains.Util.NetFX.Interop.GraphicsContainers;
using JetBrains.Util.NetFX.Interop;

namespace JetBrains.PsiFeatures.UIInteractive.Core.DevExpressTreeView;

public class CellRendererPresentableItemBlock : ICellRenderer
{
  [NotNull] private readonly IUIApplication myEnvironment;

  public CellRendererPresentableItemBlock([NotNull] IUIApplication environment)
  {
    myEnvironment = environment;
  }

  public IEnumerable<IconId> GetImages(object data)
  {
    var item = (PresentableItemBlock) data;
    foreach (var image in item.Images)
      yield return image.Icon;
  }

  public Rectangle GetTextBounds(IGraphicsContainer gc, Rectangle bounds, object data, RenderParams renderParams)
  {
    var item = (PresentableItemBlock) data;
    var textBounds = PresentableItemBlockRenderer.GetTextBounds(gc, bounds, item, renderParams, myEnvironment.Theming);
    // Half the DPI-scaled gap per side, rounded down. A 6 px gap gives Inflate(3, 0), making the
    // box 6 px wider.
    textBounds.Inflate(PresentableItemRenderer.Gap.ToWinFormsSize(gc.Dpi()).Width / 2, 0);
    return textBounds;
  }

  public void Render(IGraphicsContainer gc, Rectangle bounds, object data, RenderParams renderParams, bool isAnimationSupported = false)
  {
    var item = (PresentableItemBlock) data;
    // isAnimationSupported is not used here, so block items never animate.
    PresentableItemBlockRenderer.Render(gc, item, bounds, renderParams, myEnvironment.Theming);
  }

  public Size Measure(IGraphicsContainer gc, object data, RenderParams renderParams)
  {
    var item = (PresentableItemBlock) data;
    return PresentableItemBlockRenderer.Measure(gc, item, renderParams, myEnvironment.Theming);
  }

  public object HitTest(IGraphicsContainer gc, Point point, Rectangle bounds, object data, RenderParams renderParams, out Rectangle hitRect)
  {
    var item = (PresentableItemBlock) data;
    return PresentableItemBlockRenderer.HitTest(gc, point, bounds, item, renderParams, myEnvironment.Theming, out hitRect);
  }

  public Rectangle GetToolTipRectangle(IGraphicsContainer gc, Rectangle bounds, object data, RenderParams renderParams)
  {
    var item = (PresentableItemBlock) data;
    return PresentableItemBlockRenderer.GetRichTextRectangle(gc, bounds, item, renderParams, myEnvironment.Theming);
  }

  public IAutomation GetToolTipPainter(object data, RenderParams renderParams)
  {
    // RichText is used here without a cast, unlike the IPresentableItem renderer, which must cast
    // to RichTextBlock.
    var richTextBlock = ((PresentableItemBlock) data).RichText;
    return WindowlessControlAutomation.Create(richTextBlock, renderParams.Clone());
  }

  public string GetText(object data)
  {
    var richTextBlock = ((PresentableItemBlock) data).RichText;
    return richTextBlock.Text;
  }
}
