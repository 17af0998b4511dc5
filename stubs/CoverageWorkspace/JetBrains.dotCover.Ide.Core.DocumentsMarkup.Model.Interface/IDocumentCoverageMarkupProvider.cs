// Stand-in for the coverage tool's provider of the coverage markup of the solution's documents.
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface
{
  public interface IDocumentCoverageMarkupProvider
  {
    /// <summary>The markup of the document, made for the lifetime when there is none yet; null when coverage doesn't
    /// reach the document.</summary>
    IDocumentCoverageMarkup TryGetOrCreateCoverageMarkup(IDocument document, Lifetime lifetime);

    /// <summary>The markup made for the document; null when none is.</summary>
    IDocumentCoverageMarkup TryGetCoverageMarkup(IDocument document);
  }
}
