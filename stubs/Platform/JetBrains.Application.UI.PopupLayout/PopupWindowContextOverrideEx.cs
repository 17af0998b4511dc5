// Stand-in for the platform's context of a popup whose layouter is another one: the context, with the layouter made by
// the function for as long as the lifetime lasts.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.PopupLayout
{
  public static class PopupWindowContextOverrideEx
  {
    public static PopupWindowContext OverrideLayouter(this PopupWindowContext context, Lifetime lifetime, Func<Lifetime, IPopupLayouter> createLayouter) =>
      new LayouterContext(context.Lifetime, createLayouter);

    private sealed class LayouterContext : PopupWindowContext
    {
      private readonly Func<Lifetime, IPopupLayouter> myCreateLayouter;

      public LayouterContext(Lifetime lifetime, Func<Lifetime, IPopupLayouter> createLayouter) : base(lifetime)
      {
        myCreateLayouter = createLayouter;
      }

      public override IPopupLayouter CreateLayouter(Lifetime lifetime) => myCreateLayouter(lifetime);
    }
  }
}
