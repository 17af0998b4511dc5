/*
 * Exposes BuildEventOccurrence data through the generic occurrence-information interface as a
 * solution part. Each accessor casts the occurrence and answers null or the empty merge context
 * for other occurrence types, and IsApplicable limits the provider to build events. No source-file
 * pointer exists for a build event, so GetSourceFilePtr returns the fake pointer for every
 * occurrence.
 */
using JetBrains.Application.Parts;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Feature.Services.Occurrences.OccurrenceInformation;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Pointers;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Legacy
{
  [SolutionFeaturePart(Instantiation.DemandAnyThreadUnsafe)]
  public class BuildEventOccurrenceInfoProvider : IOccurrenceInformationProvider
  {
    public IDeclaredElementEnvoy GetTypeMember(IOccurrence occurrence)
    {
      var buildOcc = occurrence as BuildEventOccurrence;
      return buildOcc?.GetTypeMember();
    }

    public IDeclaredElementEnvoy GetTypeElement(IOccurrence occurrence)
    {
      var buildOcc = occurrence as BuildEventOccurrence;
      return buildOcc?.GetTypeElement();
    }

    public IDeclaredElementEnvoy GetNamespace(IOccurrence occurrence)
    {
      var buildOcc = occurrence as BuildEventOccurrence;
      return buildOcc?.GetNamespace();
    }

    public OccurrenceMergeContext GetMergeContext(IOccurrence occurrence)
    {
      var buildOcc = occurrence as BuildEventOccurrence;
      return buildOcc == null ? OccurrenceMergeContext.Empty : buildOcc.MergeContext;
    }

    public TextRange GetTextRange(IOccurrence occurrence)
    {
      return (occurrence as BuildEventOccurrence).TextRange;
    }

    public ProjectModelElementEnvoy GetProjectModelElementEnvoy(IOccurrence occurrence)
    {
      var buildOcc = occurrence as BuildEventOccurrence;
      return buildOcc == null ? null : buildOcc.GetProjectModelElementEnvoy();
    }

    public SourceFilePtr GetSourceFilePtr(IOccurrence occurrence)
    {
      return SourceFilePtr.Fake;
    }

    public bool IsApplicable(IOccurrence occurrence)
    {
      return occurrence is BuildEventOccurrence;
    }
  }
}
