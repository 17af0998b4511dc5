/*
 * Supplies occurrence details only for build event nodes, since IsApplicable accepts nothing but
 * BuildEventNodeValue instances. For those it exposes the node's text range and, when the node has
 * a project file, a project model envoy for it. Type member, type element and namespace lookups
 * all return null, merging uses the empty context and the source file pointer is the fake one, so
 * these occurrences carry no code-element context.
 */
using JetBrains.Annotations;
using JetBrains.Application.Parts;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Feature.Services.Occurrences.OccurrenceInformation;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Pointers;
using JetBrains.Util;


namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  [SolutionFeaturePart(Instantiation.DemandAnyThreadSafe)]
  public class BuildEventOccurrenceInfoProvider2 : IOccurrenceInformationProvider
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
      return OccurrenceMergeContext.Empty;
    }

    public TextRange GetTextRange(IOccurrence occurrence)
    {
      if (occurrence is BuildEventNodeValue node)
        return node.TextRange;
      // Other occurrence kinds get the invalid range rather than an empty range.
      return TextRange.InvalidRange;
    }

    public ProjectModelElementEnvoy GetProjectModelElementEnvoy(IOccurrence occurrence)
    {
      if(occurrence is BuildEventNodeValue node)
      {
        var file = node.File;
        if (file != null)
          return new ProjectModelElementEnvoy(file);
      }
      return null;
    }

    public SourceFilePtr GetSourceFilePtr(IOccurrence occurrence)
    {
      return SourceFilePtr.Fake;
    }

    public bool IsApplicable(IOccurrence occurrence)
    {
      return occurrence is BuildEventNodeValue;
    }
  }
}
