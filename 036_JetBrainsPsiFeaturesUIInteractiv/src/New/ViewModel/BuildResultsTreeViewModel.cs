using JetBrains.Application.UI.UIAutomation;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New.ViewModel
{
  /// <summary>
  /// The tree of the build results, by its descriptor.
  /// </summary>
  public class BuildResultsTreeViewModel : AAutomation
  {
    public BuildResultsTreeViewModel(BuilderTreeDescriptor descriptor)
    {
      Descriptor = descriptor;
    }

    public BuilderTreeDescriptor Descriptor { get; }
  }
}
