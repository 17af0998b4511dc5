/*
 * Stands in for the tooltip manager in tests: no popup is ever created, and each request is
 * reported through a static signal.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.Tooltips;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.TestFramework.UI.Tooltips
{
  public class TestImplTooltipManagerComponent : TooltipManagerComponent
  {
    /// <summary>
    /// Static, so one signal is shared by every instance; tests subscribe to it to see which
    /// automation would have been shown.
    /// </summary>
    public static readonly ISignal<IAutomation> TooltipShown = new Signal<IAutomation>("TooltipShown");

    public TestImplTooltipManagerComponent(JetBrains.Application.UI.Components.IUIApplication uiapp) : base(uiapp)
    {
    }

    /// <summary>
    /// Terminates the tooltip's lifetime at once, fires TooltipShown, and returns null in place of
    /// a window.
    /// </summary>
    protected override IPopupWindow ShowCore([NotNull] LifetimeDefinition lifetimeDefinition, IAutomation automation, IPopupWindowContext context, HideFlags hideflags, TimeSpan timeout)
    {
      lifetimeDefinition.Terminate();
      
      TooltipShown.Fire(automation);
      
      return null;
    }
  }
}
