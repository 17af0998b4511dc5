namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.View
{
  /// <summary>
  /// Interaction logic for SolutionBuilderRequestView.xaml
  /// </summary>
  public partial class SolutionBuilderRequestView
  {
    public SolutionBuilderRequestView()
    {
      InitializeComponent();
    }
  }
}
