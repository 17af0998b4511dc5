/*
 * Counts how often one project's code uses elements from other projects while a referenced-code
 * search runs. Build turns each search hit into at most one Increment on a
 * ProjectReferencesCoupling for the scanned project. Build always returns null, so no occurrences
 * are collected; only the counts in CalculatedCoupling remain.
 */
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Navigation;
using JetBrains.MelbeTra.Feature.Services.Navigation.ReferencedCode;
using JetBrains.MelbeTra.Feature.Services.Navigation.Requests;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Resolve;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.Search;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.CodeMetrics
{
  public class ReferencesWeightConsumer : SearchResultsConsumer
  {
    private readonly IProject myProject;
    private readonly ProjectReferencesCoupling myCalculatedCoupling;
    /// <summary>
    /// The lock serializes Build, so concurrent calls cannot interleave their Increment on the
    /// shared dictionary.
    /// </summary>
    private readonly object myLockObj = new object();

    public ReferencesWeightConsumer(IProject project) :
      base(null, null)
    {
      this.myProject = project;
      this.myCalculatedCoupling = new ProjectReferencesCoupling(project);
    }

    public ProjectReferencesCoupling CalculatedCoupling
    {
      get
      {
        return this.myCalculatedCoupling;
      }
    }

    public override IOccurrence Build(FindResult result)
    {
      lock (this.myLockObj)
      {
        if (result is FindResultReferencedCode findResultReferencedCode)
        {
          // Quick-fix and rewriting hits and references in doc comments are not counted.
          if (findResultReferencedCode.Kind == ReferencedCodeKind.QUICKFIX || findResultReferencedCode.Kind == ReferencedCodeKind.REWRITING || findResultReferencedCode.Reference is IDocCommentReference)
            return null;
          // A hit is counted only when its target is a CLR element whose module belongs to a
          // project and its reference has a valid document range. A target inside the scanned
          // project itself is counted under the owner's own key.
          if (findResultReferencedCode.TargetElement is IClrDeclaredElement clrDeclaredElement && clrDeclaredElement.Module.ContainingProjectModule is IProject containingProjectModule && findResultReferencedCode.Reference != null && findResultReferencedCode.Reference.GetDocumentRange().IsValid())
              this.myCalculatedCoupling.Increment(containingProjectModule);
        }
      }
      return null;
    }
  }
}
