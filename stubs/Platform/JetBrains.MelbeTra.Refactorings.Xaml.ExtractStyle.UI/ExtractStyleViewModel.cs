// Stand-in for the refactoring engine's view model of the extract style's page: the properties to check, the existing
// styles to choose from, and whether a new style is made.
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.MelbeTra.Refactorings.Xaml.ExtractStyle.UI
{
  public class ExtractStyleViewModel
  {
    public ExtractStyleViewModel(ExtractStyleDrivenWorkflow workflow) => Workflow = workflow;

    public ExtractStyleDrivenWorkflow Workflow { get; }

    public IList<StyleablePropertyViewModel> Setters { get; } = new List<StyleablePropertyViewModel>();

    public IList<StyleTargetViewModel> Targets { get; } = new List<StyleTargetViewModel>();

    public StyleTargetViewModel TargetResource { get; set; }

    public bool CreateNewResource { get; set; } = true;

    /// <summary>Lists the workflow's properties (all checked) and styles; false when the element is gone.</summary>
    public bool Initialize()
    {
      if (Workflow.Element.GetTreeNode() == null)
        return false;
      Setters.Clear();
      foreach (var property in Workflow.StyleableProperties)
        Setters.Add(new StyleablePropertyViewModel(property) {IsChecked = true});
      Targets.Clear();
      foreach (var style in Workflow.ExistingStyles)
        Targets.Add(new StyleTargetViewModel(style));
      TargetResource = Targets.FirstOrDefault();
      return true;
    }
  }
}
