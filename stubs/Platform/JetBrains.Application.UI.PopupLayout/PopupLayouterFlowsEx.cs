// Stand-in for the platform's size and layout of a popup's layouter: the size the popup wants, and the layout the host
// gave it (kept for each layouter).
using System.Drawing;
using System.Runtime.CompilerServices;
using JetBrains.DataFlow;

namespace JetBrains.Application.UI.PopupLayout
{
  public static class PopupLayouterFlowsEx
  {
    private static readonly ConditionalWeakTable<IPopupLayouter, IProperty<Size>> ourSizes = new ConditionalWeakTable<IPopupLayouter, IProperty<Size>>();
    private static readonly ConditionalWeakTable<IPopupLayouter, IProperty<LayoutResult>> ourLayouts = new ConditionalWeakTable<IPopupLayouter, IProperty<LayoutResult>>();

    extension(IPopupLayouter layouter)
    {
      public IProperty<Size> Size => ourSizes.GetValue(layouter, _ => new Property<Size>("PopupLayouter.Size"));

      public IProperty<LayoutResult> Layout => ourLayouts.GetValue(layouter, _ => new Property<LayoutResult>("PopupLayouter.Layout"));
    }
  }
}
