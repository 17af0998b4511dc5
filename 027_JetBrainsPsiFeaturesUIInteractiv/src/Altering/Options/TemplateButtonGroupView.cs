/*
 * Builds the default view for one template button group by asking each item view model for its
 * view and stacking the results vertically, in the order TemplateButtonItems enumerates.
 */
using System.Windows;
using System.Windows.Controls;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Features.Altering.Options.ViewModel;
using JetBrains.UI.Extensions;
using JetBrains.UI.SrcView.Automation;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Altering.Options
{
  [ViewAttribute(ViewKind.Default)]
  public class TemplateButtonGroupView : ViewControl<TemplateButtonGroupViewModel>
  {
    protected override UIElement OnRenderView(Lifetime lifetime, TemplateButtonGroupViewModel automation)
    {

      var stackPanel = new StackPanel();

      // An empty TemplateButtonItems collection yields an empty panel rather than null.
      foreach (TemplateButtonItemViewModel itemViewModel in automation.TemplateButtonItems)
      {
        stackPanel.AddChild(itemViewModel.CreateView());
      }

      return stackPanel;

    }

  }
}
