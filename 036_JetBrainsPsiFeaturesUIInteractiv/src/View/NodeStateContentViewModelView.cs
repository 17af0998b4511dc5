/*
 * Shows a view model's text in a Viewbox and fits it into whatever space layout grants.
 * OnRenderView builds the label and keeps it in step with Text for the lifetime. MeasureOverride
 * asks for no space, and ArrangeOverride then centres the Viewbox, shrinking the whole control
 * with a render transform when it does not fit.
 */
using System;
using JetBrains.Application.UI.Automation;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Legacy;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.ViewModel;
using JetBrains.UI.SrcView.Automation;
using JetBrains.Util.NetFX.Interop;
using JetBrains.UI.Extensions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.View
{
  [View(ViewKind.Item)]
  public class NodeStateContentViewModelView : ViewControl<NodeStateContentViewModel>
  {
    private Viewbox myView;

    protected override UIElement OnRenderView(Lifetime lifetime, NodeStateContentViewModel automation)
    {
      var label = Dim.CreateIndicatorLabelTextBlock();
      label.Text = automation.Text.Value;
      label.VerticalAlignment = VerticalAlignment.Stretch;
      label.HorizontalAlignment = HorizontalAlignment.Stretch;
      // Copies the text again on each change until the lifetime ends.
      automation.Text.Change.Advise_NoAcknowledgement(lifetime, () =>
      {
        label.Text = automation.Text.Value;
      });

      myView = new Viewbox
              {
                Margin = new Thickness(2.0),
                Stretch = Stretch.UniformToFill,
                MaxHeight = 30,
                Child = label
              };

      return myView;
    }

    protected override Size ArrangeOverride(Size arrangeSize)
    {
      // Before OnRenderView has run there is nothing to place.
      if (myView == null)
        return arrangeSize;

      // In case arrangeSize is unconstrained, prevent the content of the view from being stretching strongly
      try
      {
        // Infinite width lets the Viewbox report the width it wants at the granted height.
        myView.Measure(new Size(Double.PositiveInfinity, arrangeSize.Height));
        var containerSize = myView.DesiredSize;
        if (containerSize.IsConstrained(arrangeSize))
        {
          myView.Arrange(containerSize.AlignedCenter(new Rect(new Point(), arrangeSize)));
          RenderTransform = Transform.Identity;
          return arrangeSize;
        }
        var factor = new Vector(1.0, 1.0);
        // Example: desired 200x40 in 50x20 gives factor 0.5 on both axes, so the scaled size is
        // 100x20; the width still exceeds 50, so X becomes 0.5 * 50 / 100 = 0.25.
        if (containerSize.Mul(factor).Height > arrangeSize.Height)
          factor.X = factor.Y = arrangeSize.Height / containerSize.Height;

        if (containerSize.Mul(factor).Width > arrangeSize.Width)
          factor.X = factor.X * (arrangeSize.Width / containerSize.Mul(factor).Width);

        var r = containerSize.Mul(factor).AlignedCenter(new Rect(new Point(), arrangeSize));
        // The Viewbox is arranged at its unscaled size at the centred spot, and the render
        // transform on this control then shrinks it by the factor.
        myView.Arrange(new Rect(r.Location, containerSize));
        RenderTransform = new ScaleTransform(factor.X, factor.Y);
      }
      catch (Exception)
      {
      }

      return arrangeSize;
    }

    /// <summary>
    /// Reporting zero desired size leaves the choice of space to the parent, and ArrangeOverride
    /// fits the content into whatever it gets.
    /// </summary>
    protected override Size MeasureOverride(Size constraint)
    {
      return new Size(0, 0);
    }
  }
}
