/*
 * Displays only the active signature. When there is more than one, a text navigation control sits
 * at its left edge. GetDesiredSize measures the signature and the navigation control together.
 * LayoutControls sets their bounds from the resulting size. PaintInvocables paints just the active
 * signature.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.Controls;
using JetBrains.MelbeTra.Feature.Services.ParameterInfo;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.Controls.Utils;
using JetBrains.UI.Extensions;
using JetBrains.Util.NetFX.Interop.GraphicsContainers;

namespace JetBrains.PsiFeatures.UIInteractive.Core.ParameterInfo
{
  [View(ViewKind.PopupWindow)]
  public class ParameterInfoControlWithOneCandidate :
    ParameterInfoControlBase,
    IView<ParameterInfoViewModelWithOneCandidate>
  {

    /// <summary>
    /// The cast throws if myNavControl is not a NavigationControlWithText. CreateNavControl below
    /// builds that type.
    /// </summary>
    private NavigationControlWithText NavControl => (NavigationControlWithText) myNavControl;

    public ParameterInfoControlWithOneCandidate([NotNull] ParameterInfoViewModelWithOneCandidate viewModel, [NotNull] IColorThemeManager themeManager,
                                                [NotNull] IUIApplicationSimple uiApplication, [NotNull] IShellLocks shellLocks)
      : base(viewModel, themeManager, uiApplication, shellLocks)
    {
      Name = GetType().FullName;

      // Anchoring and docking are turned off because LayoutControls sets the navigation control's
      // bounds by hand.
      myNavControl.Anchor = AnchorStyles.None;
      myNavControl.Dock = DockStyle.None;
      Controls.Add(myNavControl);
    }

    public override Size GetDesiredSize(IGraphicsContainer gc, Size limit)
    {
      var constraint = (SizeConstraint)limit;
      // A MaxWidth of 0 or int.MaxValue means there is no width limit. In that case the DPI-based
      // maximum width is used instead.
      var maxWidth = constraint.MaxWidth > 0 && constraint.MaxWidth != int.MaxValue ? constraint.MaxWidth : GetMaximumWidthPhysical(gc.Dpi());

      Size desiredSize;
      if (InvocablesCount == 1)
        desiredSize = GetInvocable(ActiveInvocable.Value).GetPreferredSize(gc, maxWidth, myRenderParams, true);
      else
      {
        var navigationControlSize = NavControl.GetMaximumSize(InvocablesCount);
        // The signature gets whatever width the navigation control leaves. For example, maxWidth
        // 500 and a 60-pixel control leave 440. An empty constraint keeps the full width.
        var invocableWidthLimit = constraint.IsEmpty ? maxWidth : maxWidth - navigationControlSize.Width;
        var invocableDesiredSize = GetInvocable(ActiveInvocable.Value).GetPreferredSize(gc, invocableWidthLimit, myRenderParams, true);
        // The height is the taller of the signature and the navigation control, capped at
        // MaxHeight.
        desiredSize = new Size(invocableDesiredSize.Width + navigationControlSize.Width, Math.Min(Math.Max(invocableDesiredSize.Height, navigationControlSize.Height), constraint.MaxHeight));
      }

      // A size that fits is returned as is. Otherwise each dimension is clamped separately to the
      // constraint.
      if (constraint.IsEmpty || (desiredSize.Width <= constraint.MaxWidth && desiredSize.Height < constraint.MaxHeight))
        return desiredSize;

      var width = Math.Min(desiredSize.Width, constraint.MaxWidth);
      var height = Math.Min(desiredSize.Height, constraint.MaxHeight);
      return new Size(width, height);
    }

    protected override void PaintInvocables(IGraphicsContainer gc)
    {
      GetInvocable(ActiveInvocable.Value).Paint(gc, false, false, myRenderParams);
    }

    protected override NavigationControlBase CreateNavControl()
    {
      return new NavigationControlWithText(Shell.Instance.GetComponent<JetBrains.Application.UI.Actions.ActionManager.IActionManager>(),
        Shell.Instance.GetComponent<IUIApplication>());
    }

    protected override void LayoutControls(IGraphicsContainer gc)
    {
      // Layout is skipped until the control has been given a size.
      if (Size == Size.Empty)
        return;

      var currentInvocable = GetInvocable(ActiveInvocable.Value);
      if (InvocablesCount == 1)
      {
        myNavControl.Hide();
        currentInvocable.Rectangle = new Rectangle(new Point(0, 0), Size);
        return;
      }

      NavControl.SetText(ActiveInvocable.Value, InvocablesCount);
      // The navigation control's width depends on whether the active signature is first or last.
      // It spans the full height, and the signature fills the remaining width to its right.
      myNavControl.SetControlBounds(new Point(0, 0),
        new Size(myNavControl.GetPreferredSize(ActiveInvocable.Value == 0, ActiveInvocable.Value == InvocablesCount - 1).Width,
          Height));
      currentInvocable.Rectangle = new Rectangle(new Point(myNavControl.Right, 0), new Size(Width - myNavControl.Width, Height));
      // Show receives the signature's height so the navigation control can size itself against it.
      myNavControl.Show(currentInvocable.GetSignatureHeight(gc, currentInvocable.Width, myRenderParams, true));
    }
  }
}
