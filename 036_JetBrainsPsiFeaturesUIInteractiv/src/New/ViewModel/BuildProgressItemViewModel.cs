using System.Windows.Media;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.ViewModel;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New.ViewModel
{
  /// <summary>
  /// A segment of the stacked progress bar: the colour of the projects that share an icon and their share of all projects;
  /// a click on it shows the build results.
  /// </summary>
  public class BuildProgressItemViewModel : IClickCommandExecutor
  {
    private readonly ISmartProgressClickHandler myClickHandler;

    public BuildProgressItemViewModel(Color color, double fraction, bool isRunning, ISmartProgressClickHandler clickHandler)
    {
      Color = color;
      Fraction = fraction;
      IsRunning = isRunning;
      myClickHandler = clickHandler;
    }

    public Color Color { get; }

    /// <summary>From 0 to 1.</summary>
    public double Fraction { get; }

    /// <summary>Whether the segment is that of the projects being built.</summary>
    public bool IsRunning { get; }

    public void ExecuteClickCommand()
    {
      myClickHandler.Clicked.Fire();
    }
  }
}
