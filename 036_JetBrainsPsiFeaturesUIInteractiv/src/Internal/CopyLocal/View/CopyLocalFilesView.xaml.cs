/*
 * Code-behind for the WPF view bound to CopyLocalFilesViewModel; its constructor only loads the
 * XAML-defined content through InitializeComponent.
 */
using JetBrains.Application.UI.Automation;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.CopyLocal.ViewModel;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.CopyLocal.View
{
  [ViewAttribute]
  public partial class CopyLocalFilesView : IView<CopyLocalFilesViewModel>
  {
    public CopyLocalFilesView()
    {
      InitializeComponent();
    }
  }
}
