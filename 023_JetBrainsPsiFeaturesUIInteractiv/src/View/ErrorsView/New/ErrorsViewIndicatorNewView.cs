/*
 * Renders the newer indicator layout: the same left-docked round progress and single-line label as
 * the original view, both driven by the wrapped original automation. They sit inside a border with
 * a 1-unit bottom edge. The background is the difference: it follows the scroll-bar track theme
 * color through a live color subscription rather than a dynamic resource.
 */
using System.Windows;
using System.Windows.Controls;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.UI.Controls;
using JetBrains.UI.DataFlow;
using JetBrains.UI.Extensions;
using JetBrains.UI.SrcView.Automation;
using JetBrains.Util.NetFX.Media.Colors;
using JetBrains.Util.Special;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView.New;

[View(ViewKind.Embedded)]
public class ErrorsViewIndicatorNewView : ViewControl<ErrorsViewIndicatorNewAutomation>
{
  protected override UIElement OnRenderView(Lifetime lifetime,
    ErrorsViewIndicatorNewAutomation automation)
  {
    var border = new Border { BorderThickness = new Thickness(0.0, 0.0, 0.0, 1.0) };

    // ForEachValue applies the current color and each later one for the lifetime, so the
    // background tracks theme switches.
    automation.Theming.CreateLiveColor(ThemeColor.ScrollBarTrack).ForEachValue(lifetime,
      (lt, val) => border.Background = val.ToAvalonBrush());

    // The label binds to the original automation's Label, so text rebuilt there appears here as
    // well.
    border.Child = new DockPanel()
      .AddChild(
        automation.Original.RoundProgress.CreateView().Dock(Dock.Left)
          .With(o => o.Margin = new Thickness(1.0)))
      .AddChild(new RichTextPresenter
      {
        Margin = new Thickness(5.0, 2.0, 5.0, 2.0),
        VerticalAlignment = VerticalAlignment.Center,
        TextWrapping = TextWrapping.NoWrap,
        TextTrimming = TextTrimming.WordEllipsis
      }.With(o => automation.Original.Label.FlowInto(lifetime, o, RichTextPresenter.RichTextProperty)));
    return border;
  }
}
