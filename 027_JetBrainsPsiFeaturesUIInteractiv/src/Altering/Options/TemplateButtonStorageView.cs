/*
 * Builds the default view for the whole template button storage: each group view model creates its
 * view, which is wrapped in its own Grid and stacked vertically in collection order. The Grid
 * exists only to carry the spacing margin.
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
  public class TemplateButtonStorageView : ViewControl<TemplateButtonStorageViewModel>
  {
    protected override UIElement OnRenderView(Lifetime lifetime, TemplateButtonStorageViewModel automation)
    {

      var stackPanel = new StackPanel();
      // The margin is 3 on the left, top and right and 15 below, so adjacent groups sit 15 + 3 =
      // 18 apart. Thickness is a struct, so each Grid gets its own copy.
      var margin = new Thickness(3.0, 3.0, 3.0, 15.0);

      foreach (TemplateButtonGroupViewModel groupViewModel in automation.TemplateButtonGroups)
      {

        ContentPresenter groupView = groupViewModel.CreateView();

        Grid grid = new Grid()
        {
          Margin = margin
        };

        grid.AddChild(groupView);
        stackPanel.AddChild(grid);

      }

      return stackPanel;

    }

  }
}
