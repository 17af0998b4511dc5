/*
 * Code-behind for the test counters view: it gives the two counters automation ids and, while the
 * view is loaded, pushes tooltip handlers onto the main counter, the additional counter and that
 * counter's icon. Each handler takes the matching tooltip from a TestCountersViewModel data
 * context. It shows that tooltip docked above or below the element only when the pointer lies
 * within the element. When the loaded lifetime ends, the handlers are removed and the data context
 * is cleared.
 */
using System;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.DataFlow;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Indicator.ViewModels;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI;
using JetBrains.UI.Extensions;
using JetBrains.UI.PopupLayout;
using JetBrains.UI.RichText;
using JetBrains.UI.SrcView.Tooltips;
using JetBrains.UI.SrcView.Tooltips.Avalon;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Indicator.Views
{
  [View]
  public partial class TestCountersView : UserControl, IView<TestCountersViewModel>
  {
    public TestCountersView()
    {
      InitializeComponent();
      // Fixed automation ids let UI automation find each counter.
      myAdditionalCounter.SetValue(AutomationProperties.AutomationIdProperty, "ContinuousTestingAdditionalCounter");
      myMainCounter.SetValue(AutomationProperties.AutomationIdProperty, "ContinuousTestingMainCounter");

      // WhenLoaded gives one lifetime per load, so the handlers are pushed again on each load and
      // removed on each unload.
      this.WhenLoaded(lifetime =>
      {
        myMainCounter.PushHandler(lifetime, AvalonTooltipManagerComponent.GetJetTooltipEvent,
          new GetJetTooltipEventHandler(OnGetMainCounterTooltip));
        myAdditionalCounter.PushHandler(lifetime, AvalonTooltipManagerComponent.GetJetTooltipEvent,
          new GetJetTooltipEventHandler(OnGetAdditionalCounterTooltip));
        myAdditionalCounterIcon.PushHandler(lifetime, AvalonTooltipManagerComponent.GetJetTooltipEvent,
          new GetJetTooltipEventHandler(OnGetAdditionalCounterIconTooltip));
        // Clearing DataContext on unload detaches the view from its view model until a new one is
        // assigned.
        lifetime.AddAction(() => DataContext = null);
      });
    }

    /// <summary>
    /// A null data context, or one of another type, skips the action, so no tooltip is produced.
    /// </summary>
    private void TryExecuteWithViewModel(Action<TestCountersViewModel> action)
    {
      if ((DataContext as TestCountersViewModel) is { } viewModel)
        action(viewModel);
    }

    private void OnGetMainCounterTooltip(object sender, GetJetTooltipEventArgs args) =>
      TryExecuteWithViewModel(viewModel =>
        HandleGetJetTooltipEvent(args, myMainCounter, viewModel.MainCounterTooltip));

    private void OnGetAdditionalCounterTooltip(object sender, GetJetTooltipEventArgs args) =>
      TryExecuteWithViewModel(viewModel => HandleGetJetTooltipEvent(args, myAdditionalCounter,
        viewModel.AdditionalCounterTooltip));

    private void OnGetAdditionalCounterIconTooltip(object sender, GetJetTooltipEventArgs args) =>
      TryExecuteWithViewModel(viewModel => HandleGetJetTooltipEvent(args, myAdditionalCounterIcon,
        viewModel.AdditionalCounterIconTooltip));

    private static void HandleGetJetTooltipEvent(GetJetTooltipEventArgs eventArgs, UIElement element,
      RichTextBlock tooltip)
    {
      // The point is converted into the element's own coordinates; for a 40-by-16 element, a point
      // at (45,5) is outside the bounds, so nothing is set.
      var visualBounds = new Rect(element.RenderSize);
      if (!visualBounds.Contains(eventArgs.GetPointInVisual(element)))
        return;

      var tooltipText = new TooltipInfo(tooltip, visualBounds)
      {
        Layouter = new DockingLayouter(eventArgs.Lifetime,
          new AvalonAnchoringRect(eventArgs.Lifetime, element, Shell.Instance.GetComponent<IWindowsHookManager>()),
          Anchoring2D.AnchorTopOrBottom)
      };
      eventArgs.SetTooltip(element, tooltipText);
    }
  }
}
