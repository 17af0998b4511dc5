using System.Windows;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.View
{
  /// <summary>
  /// Interaction logic for SolutionRequestAdaptedView.xaml
  /// </summary>
  public partial class SolutionRequestAdaptedView
  {
    public SolutionRequestAdaptedView()
    {
      InitializeComponent();
    }
  }
}
