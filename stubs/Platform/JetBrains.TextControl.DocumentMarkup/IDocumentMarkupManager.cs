// Stand-in for the platform's manager of the documents' markups.
using JetBrains.DocumentModel;

namespace JetBrains.TextControl.DocumentMarkup
{
  public interface IDocumentMarkupManager
  {
    IDocumentMarkup GetMarkupModel(IDocument document);
  }
}
