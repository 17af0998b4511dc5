/*
 * Code-behind for the failed build details view, which answers tooltip requests with the view
 * model's LabelTooltip, docked above or below the control. It sets a tooltip only when the data
 * context is a FailedBuildDetailsViewModel, the pointer lies inside the control and the label
 * tooltip is not null.
 */
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Indicator.ViewModels;
using JetBrains.UI;
using JetBrains.UI.PopupLayout;
using System.Windows;
using System.Windows.Controls;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.Extensions;
using JetBrains.UI.SrcView.Tooltips;
using JetBrains.UI.SrcView.Tooltips.Avalon;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Indicator.Views
{
  [View]
  public partial class FailedBuildDetailsView : UserControl, IView<FailedBuildDetailsViewModel>
  {
    public FailedBuildDetailsView()
    {
      InitializeComponent();
      // The handler is attached to the control itself for as long as the control exists, not per
      // load.
      AddHandler(AvalonTooltipManagerComponent.GetJetTooltipEvent, new GetJetTooltipEventHandler(OnGetJetTooltip));
    }

    private void OnGetJetTooltip(object sender, GetJetTooltipEventArgs args)
    {
      if ((DataContext as FailedBuildDetailsViewModel) is not { } viewModel)
        return;

      var visualBounds = new Rect(RenderSize);
      // The bounds are local, from (0,0) to RenderSize; if the point falls outside them, no
      // tooltip is set.
      if (!visualBounds.Contains(args.GetPointInVisual(this)))
        return;

      var labelTooltip = viewModel.LabelTooltip;
      if (labelTooltip == null)
        return;

      // The anchoring rectangle follows the control through the shell's window hook manager, so
      // the tooltip docks to it.
      var tooltipText = new TooltipInfo(labelTooltip, visualBounds)
      {
        Layouter = new DockingLayouter(args.Lifetime,
          new AvalonAnchoringRect(args.Lifetime, this, Shell.Instance.GetComponent<IWindowsHookManager>()),
          Anchoring2D.AnchorTopOrBottom)
      };
      args.SetTooltip(this, tooltipText);
    }
  }
}
