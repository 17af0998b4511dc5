// Stand-in for the rename refactoring's view model of its textual changes (the engine, which finds them, is not
// rebuilt): the solution, whether names in comments and string literals are renamed too, and the occurrences found.
using System.Collections.Generic;
using JetBrains.DataFlow;
using JetBrains.MelbeTra.Feature.Services.Refactorings;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Refactorings.Rename
{
  public class TextualChangesViewModel : JetBrains.Application.UI.UIAutomation.IAutomation
  {
    public TextualChangesViewModel(ISolution solution, List<TextOccurrenceRenameMarker> actualOccurrences)
    {
      Solution = solution;
      ActualOccurrences = actualOccurrences;
    }

    public ISolution Solution { get; }

    public IProperty<bool> ChangeTextOccurrences { get; } = new Property<bool>("TextualChangesViewModel.ChangeTextOccurrences", true);

    public List<TextOccurrenceRenameMarker> ActualOccurrences { get; }
  }
}
