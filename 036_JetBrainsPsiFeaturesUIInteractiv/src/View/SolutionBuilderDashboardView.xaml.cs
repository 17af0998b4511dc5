/*
 * Code-behind marked, by the View attribute and IView, as the item view for
 * SolutionBuilderDashboardViewModel; InitializeComponent loads its content from XAML.
 */
using JetBrains.Application.UI.Automation;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.ViewModel;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.View
{
  /// <summary>
  /// Interaction logic for SolutionBuilderDashboardView.xaml
  /// </summary>
  [View(ViewKind.Item)]
  public partial class SolutionBuilderDashboardView : IView<SolutionBuilderDashboardViewModel>
  {
    public SolutionBuilderDashboardView()
    {
      InitializeComponent();
    }
  }
}
