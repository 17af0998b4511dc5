// Stand-in for the refactoring engine's view model of a page of usages to check (the engine is not rebuilt): the
// provider of the usages found and their browser's descriptor, and the references and declarations checked.
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Feature.Services.Refactorings
{
  public class CheckUsageViewModel : JetBrains.Application.UI.UIAutomation.IAutomation
  {
    public CheckUsageViewModel(IUsagesProvider usagesProvider, CheckUsagesDescriptorBase descriptor)
    {
      UsagesProvider = usagesProvider;
      Descriptor = descriptor;
    }

    public IUsagesProvider UsagesProvider { get; }

    public CheckUsagesDescriptorBase Descriptor { get; }

    public ICollection<RefactoringReferenceOccurrence> References { get; } = new List<RefactoringReferenceOccurrence>();

    public ICollection<RefactoringDeclarationOccurrence> Declarations { get; } = new List<RefactoringDeclarationOccurrence>();
  }
}
