// Stand-in for the IDE's tooltip manager (a host, not rebuilt): ShowCore shows a tooltip; here there is no window to
// show it in, so nothing is shown.
using System;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.Tooltips
{
  public class TooltipManagerComponent
  {
    public TooltipManagerComponent(IUIApplication uiapp)
    {
    }

    protected virtual IPopupWindow ShowCore(LifetimeDefinition lifetimeDefinition, IAutomation automation, IPopupWindowContext context, HideFlags hideflags, TimeSpan timeout) => null;
  }
}
