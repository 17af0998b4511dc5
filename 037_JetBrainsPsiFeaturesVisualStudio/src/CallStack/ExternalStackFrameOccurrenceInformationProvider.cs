/*
 * Supplies occurrence information for StackFrameOccurrence values, which IsApplicable selects by
 * type. It reports no type member, type element, namespace or project element, an invalid text
 * range and the fake source file pointer, so these frames carry no code-model context. Merging
 * uses a context built from the occurrence alone.
 */
using JetBrains.Application.Parts;
using JetBrains.Metadata.Reader.API;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Feature.Services.Occurrences.OccurrenceInformation;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Pointers;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.CallStack
{
  [SolutionFeaturePart(Instantiation.DemandAnyThreadUnsafe)]
  public class ExternalStackFrameOccurrenceInformationProvider : IOccurrenceInformationProvider
  {
    public IDeclaredElementEnvoy GetTypeMember(IOccurrence occurrence)
    {
      return null;
    }

    public IDeclaredElementEnvoy GetTypeElement(IOccurrence occurrence)
    {
      return null;
    }

    public IDeclaredElementEnvoy GetNamespace(IOccurrence occurrence)
    {
      return null;
    }

    public OccurrenceMergeContext GetMergeContext(IOccurrence occurrence)
    {
      return new OccurrenceMergeContext(occurrence);
    }

    public TextRange GetTextRange(IOccurrence occurrence)
    {
      // InvalidRange marks that there is no text position to report.
      return TextRange.InvalidRange;
    }

    public ProjectModelElementEnvoy GetProjectModelElementEnvoy(IOccurrence occurrence)
    {
      return null;
    }

    public SourceFilePtr GetSourceFilePtr(IOccurrence occurrence)
    {
      return SourceFilePtr.Fake;
    }

    public bool IsApplicable(IOccurrence occurrence)
    {
      return occurrence is StackFrameOccurrence;
    }
  }
}
