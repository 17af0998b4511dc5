/*
 * Renders the errors-view indicator as a bordered strip, with the round progress control docked
 * left and a single-line rich-text label filling the rest. The border's background, text
 * foreground and separator brushes come from theme dynamic resources, so they follow theme
 * changes. The label text is bound to the automation's Label property for the render lifetime.
 */
using System.Windows;
using System.Windows.Controls;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Theming;
using JetBrains.UI.Controls;
using JetBrains.UI.DataFlow;
using JetBrains.UI.Extensions;
using JetBrains.UI.SrcView.Automation;
using JetBrains.Util.Special;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView;

[View(ViewKind.Embedded)]
public class ErrorsViewIndicatorView : ViewControl<ErrorsViewIndicatorAutomation>
{
  protected override UIElement OnRenderView(Lifetime lifetime, ErrorsViewIndicatorAutomation automation)
  {
    // Only the bottom edge has a 1-unit thickness, drawing the separator line under the strip.
    var border = new Border { BorderThickness = new Thickness(0.0, 0.0, 0.0, 1.0) };
    border.SetValue(Border.BackgroundProperty,
      new DynamicResourceExtension(SweaThemeColor.SolutionWideAnalysisErrorsIndicatorBackground.BrushKey)
        .ProvideValue(null));
    // TextBlock.Foreground is an inherited property, so setting it on the border lets the
    // presenter inside pick up the theme foreground without setting it directly.
    border.SetValue(TextBlock.ForegroundProperty,
      new DynamicResourceExtension(SweaThemeColor.SolutionWideAnalysisErrorsIndicatorForeground.BrushKey)
        .ProvideValue(null));
    border.SetValue(Border.BorderBrushProperty,
      new DynamicResourceExtension(SweaThemeColor.SolutionWideAnalysisErrorsIndicatorSeparator.BrushKey)
        .ProvideValue(null));

    // The progress view is added first and docked left. The presenter, added last, takes the
    // remaining width because a DockPanel's last child fills by default. WordEllipsis trims
    // overlong text instead of wrapping it.
    border.Child = new DockPanel()
      .AddChild(
        automation.RoundProgress.CreateView().Dock(Dock.Left)
          .With(o => o.Margin = new Thickness(1.0)))
      .AddChild(new RichTextPresenter
      {
        Margin = new Thickness(5.0, 2.0, 5.0, 2.0),
        VerticalAlignment = VerticalAlignment.Center,
        TextWrapping = TextWrapping.NoWrap,
        TextTrimming = TextTrimming.WordEllipsis
      }.With(o => automation.Label.FlowInto(lifetime, o, RichTextPresenter.RichTextProperty)))
      ;
    return border;
  }
}
