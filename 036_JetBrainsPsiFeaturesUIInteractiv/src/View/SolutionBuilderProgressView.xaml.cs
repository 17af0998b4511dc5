/*
 * Code-behind marked, by the View attribute and IView, as the item view for
 * SolutionBuilderProgressViewModel2; InitializeComponent loads its content from XAML.
 */
using JetBrains.Application.UI.Automation;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.ViewModel;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.View
{
  /// <summary>
  /// Interaction logic for SolutionBuilderProgressView.xaml
  /// </summary>
  [View(ViewKind.Item)]
  public partial class SolutionBuilderProgressView : IView<SolutionBuilderProgressViewModel2>
  {
    public SolutionBuilderProgressView()
    {
      InitializeComponent();
    }
  }
}
