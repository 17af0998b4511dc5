using System.Windows;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.View
{
  /// <summary>
  /// Interaction logic for ProjectRequestAdaptedView.xaml
  /// </summary>
  public partial class ProjectRequestAdaptedView
  {
    private bool myStyleAttached;

    public ProjectRequestAdaptedView()
    {
      InitializeComponent();

      // Attach style aftder constructor to avoid XamlParseExceception on calls from constructors
      Loaded += (sender, args) =>
      {
        if (myStyleAttached) return;
        var gridStyle = FindResource("ProjectElementGridStyle") as Style;
        myGrid.Style = gridStyle;
        myStyleAttached = true;
      };
    }
  }
}
