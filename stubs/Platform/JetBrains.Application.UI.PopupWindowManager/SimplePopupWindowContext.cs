// Stand-in for the platform's context of a popup whose layouter the function makes, for the layouter's lifetime.
using System;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.PopupWindowManager
{
  public class SimplePopupWindowContext : PopupWindowContext
  {
    private readonly Func<Lifetime, IPopupLayouter> myCreateLayouter;

    public SimplePopupWindowContext(Lifetime lifetime, Func<Lifetime, IPopupLayouter> createLayouter) : base(lifetime)
    {
      myCreateLayouter = createLayouter;
    }

    public override IPopupLayouter CreateLayouter(Lifetime lifetime) => myCreateLayouter(lifetime);
  }
}
